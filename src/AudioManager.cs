using UnityEngine;

/// <summary>
/// Plays music and sound effects on their own sources.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public AudioSource musicSource;
    public AudioSource effectsSource;

    /// <summary>
    /// Loops the item on the music source in place of what played there.
    /// </summary>
    public void PlayMusic(AudioItem item)
    {
        musicSource.clip = item.clip;
        musicSource.volume = item.volume;
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// A one shot plays over what the effects source plays; otherwise the item takes its place.
    /// </summary>
    public void PlayEffect(AudioItem item, bool oneShot = true)
    {
        if (oneShot)
        {
            effectsSource.PlayOneShot(item.clip, item.volume);
        }
        else
        {
            effectsSource.clip = item.clip;
            effectsSource.volume = item.volume;
            effectsSource.Play();
        }
    }
}
