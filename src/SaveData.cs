using System;

/// <summary>
/// The player's saved states, kept in a file in persistentDataPath.
/// </summary>
[Serializable]
public class SaveData
{
    public TutorialState tutorialState;
    public bool playPressedAtLeastOnce;
}
