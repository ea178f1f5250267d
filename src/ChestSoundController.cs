/*
 * Plays the chest step, uhm and drop effects from AudioMenu, and does nothing when no AudioMenu
 * instance exists.
 */
using UnityEngine;

public class ChestSoundController : MonoBehaviour
{
    void StepSound()
    {
        if (AudioMenu.Instance != null)
            AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestStep);
    }

    void UhmSound()
    {
        if (AudioMenu.Instance != null)
            AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestUhm);
    }

    void DropSound()
    {
        if (AudioMenu.Instance != null)
            AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestDrop);
    }
}
