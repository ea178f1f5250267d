using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The screen where the player picks a unit for the next game.
/// </summary>
public class UnitSelectionScreen : MonoBehaviour
{
    /// <summary>
    /// The scene that play loads.
    /// </summary>
    public string levelName;

    public void SelectUnit(int uniqueID)
    {
        Singleton<GameSettings>.Instance.selectedUnitUniqueID = uniqueID;
    }

    public void GoToGame()
    {
        Singleton<GameSettings>.Instance.LoadLevel(levelName);
    }

    /// <summary>
    /// Plays an ad, then goes to the game once it has finished.
    /// </summary>
    public void ShowAdBeforeGame()
    {
        Advertisement.Show(GoToGame);
    }
}
