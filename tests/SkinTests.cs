/*
 * Checks how the unit card panel switches, previews and saves skins for unit 100, and how it runs
 * the level-up animation. A local GameServer records the saved skin choice for each unit ID. The
 * unit has six cards and skin 1 unlocked besides skin 0, so skin 2 stays locked for the preview
 * and popup case.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static UnitMenuSettings;

public class SkinTests : PanelTest
{
    private readonly GameServer server = new GameServer(Path.Combine(AppContext.BaseDirectory, "Data"));
    private readonly UnitData jordan;

    public SkinTests()
    {
        WebSettings.serverUrl = server.url;
        jordan = settings.GetUnitData(100);
        jordan.cards = 6;
        jordan.unlockedSkins.Add(1);
    }

    /// <summary>
    /// Stops the server before EngineTest resets the engine.
    /// </summary>
    public override void Dispose()
    {
        server.Dispose();
        base.Dispose();
    }

    [Fact]
    public void SetSkinShowsThatSkinAloneAndSavesIt()
    {
        panel.Init(jordan, InitType.unitSelection);
        panel.SetSkin(1);

        Assert.Equal(new[] { false, true, false }, new[] { Model(0).activeSelf, Model(1).activeSelf, Model(2).activeSelf });
        // Skin index 1 shows as Skin 2 because the label counts from one.
        Assert.Equal("Skin 2", panel.usSkinText.text);
        Animator idle = Model(1).GetComponent<Animator>();
        Assert.Same(panel.idleSkinnyController, idle.runtimeAnimatorController);
        Assert.True(idle.parameters["Skinny"]);
        Assert.True(idle.enabled);
        Assert.Equal(1, server.skins[100]);
        Assert.Equal(1, settings.GetUnitData(100).skinIndex);

        // Index 3 is past the last of the three skins, so the panel shows skin 0 and saves 0.
        panel.SetSkin(3);
        Assert.True(Model(0).activeSelf);
        Assert.Equal(0, server.skins[100]);

        // A locked unit of ID 200 or more: its prefab is missing, so the fallback model shows.
        panel.Deinitialize();
        panel.Init(settings.GetUnitData(210), InitType.unitSelection);
        // The fallback unit still reports three skins.
        Assert.Equal(3, panel.GetSkinCount());
        Assert.Same(panel.idleController, panel.MyIdleManager.GetComponent<Animator>().runtimeAnimatorController);
        Assert.False(panel.MyIdleManager.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void ChangeSkinButtonPreviewsALockedSkinThenOpensItsPopup()
    {
        panel.Init(jordan, InitType.upgradeScreen);

        panel.ChangeSkinButton();
        Assert.Equal(1, jordan.skinIndex);

        // Skin 2 is locked, so it is shown but neither stored on the unit nor sent to the server.
        panel.ChangeSkinButton();
        Assert.True(Model(2).activeSelf);
        Assert.Equal(1, jordan.skinIndex);
        Assert.Equal(1, server.skins[100]);

        // A third press on the locked skin opens its popup instead of moving on to the next skin.
        panel.ChangeSkinButton();
        Assert.True(PopupManager.Instance.skinPopup.activeSelf);
        Assert.Equal(2, PopupManager.Instance.skinIndex);
        Assert.Equal(100, PopupManager.Instance.unitID);
        Assert.Equal(1, jordan.skinIndex);
    }

    [Theory]
    [InlineData(UIScreenType.UnitSelection)]
    [InlineData(UIScreenType.UpgradeScreen)]
    public void LevelUpAnimationPlaysOnceThenShowsTheNewLevel(UIScreenType screen)
    {
        jordan.Level = 2;
        jordan.playUpgradeAnim = true;
        panel.transform.SetParent(screens.screens[(int)screen].transform);
        screens.SwitchToScreen(screen);
        panel.Init(jordan, InitType.unitSelection);
        // Both are cleared so that the later StartsWith shows the animation wrote the new attack
        // value, which is 18 at level 2.
        panel.ussAttackValue.text = panel.usAttackValue.text = null;

        panel.PlayLevelUpAnimation(0.5f);
        Frames(0.25f);
        // Called again 0.25 s in. At 0.6 s after the first call the flag is still set, and by 0.55
        // s after the second call it is clear, so the second call restarts the 0.5 s wait.
        panel.PlayLevelUpAnimation(0.5f);
        Frames(0.35f);
        Assert.True(settings.GetUnitData(100).playUpgradeAnim);

        Frames(0.2f);
        Assert.False(panel.unitData.playUpgradeAnim);
        Assert.False(settings.GetUnitData(100).playUpgradeAnim);
        Assert.Equal("Level up!", panel.messageText.messageText.text);
        // The level text stays empty until the animation shows the new level.
        Assert.Null(panel.levelText.text);

        Frames(4f);
        Assert.Equal("2", panel.levelText.text);
        Assert.StartsWith("18", screen == UIScreenType.UnitSelection ? panel.ussAttackValue.text : panel.usAttackValue.text);
        Assert.Equal(2, audio.effectsSource.played.FindAll(clip => clip == menu.charLevelUp.clip).Count);

        panel.gameObject.SendMessage("PlayUpgradeSound");
        Assert.Equal(menu.upgrade.clip, audio.effectsSource.played[^1]);
    }
}
