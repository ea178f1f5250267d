using System;
using UnityEngine;

/// <summary>
/// A clip with the volume it plays at.
/// </summary>
[Serializable]
public class AudioItem
{
    public AudioClip clip;
    public float volume = 1f;
}
