/*
 * Checks that menu audio plays its clips through the AudioManager's music and effects sources,
 * where each source's played list records them, and that a band controller sets its Restart
 * trigger.
 */
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
    [Fact]
    public void AudioMenuStartsTheLoopingMusicAndPlaysTheDefaultClick()
    {
        AudioManager manager = Add<AudioManager>();
        AudioMenu menu = Add<AudioMenu>();
        // One engine step lets the components start up before the music source is read.
        EngineHost.Step();

        Assert.Equal(new[] { menu.music.clip }, manager.musicSource.played);
        Assert.True(manager.musicSource.loop);

        menu.PlayDefaultClick();
        Assert.Equal(new[] { menu.buttonTap.clip }, manager.effectsSource.played);
    }

    [Fact]
    public void ChestAnimationEventsPlayTheChestSoundsAndNothingWithoutAnAudioMenu()
    {
        AudioManager manager = Add<AudioManager>();
        AudioMenu menu = Add<AudioMenu>();
        GameObject chest = new GameObject("Chest");
        chest.AddComponent<ChestSoundController>();

        // The second pass runs after the AudioMenu is destroyed. The played list must still hold
        // only the first pass's three clips, and nothing may log an error.
        foreach (bool withMenu in new[] { true, false })
        {
            chest.SendMessage("StepSound");
            chest.SendMessage("UhmSound");
            chest.SendMessage("DropSound");
            Assert.Equal(new[] { menu.chestStep.clip, menu.chestUhm.clip, menu.chestDrop.clip }, manager.effectsSource.played);
            Object.Destroy(menu.gameObject);
        }
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void RestartAnimationSetsTheRestartTrigger()
    {
        BandController band = Add<BandController>();

        band.RestartAnimation();

        Assert.True(band.GetComponentInChildren<Animator>().parameters["Restart"]);
    }
}
