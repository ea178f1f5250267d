using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's tables, the player's saved states and the choices made for the next game.
/// </summary>
public class GameSettings : Singleton<GameSettings>
{
    public List<UnitData> unitsData = new List<UnitData>();
    public List<BossData> bossesData;
    public List<ConsumableData> consumablesData;
    public List<ConsumableData> challengeConsumablesData;
    public List<AreaSaveData> areaSavesData;
    public List<BotSettingsData> botSettingsData;
    public List<RankData> ranksData;
    public string[] newsData;

    /// <summary>
    /// True until the loader reaches the server.
    /// </summary>
    public bool isLocalGameOnly = true;
    public bool isOnlineMultiplayerGame;
    public bool isLocalMultiplayerGame;
    public bool activeUpgradeScreenTutorial;

    public SaveData saveData = new SaveData();
    public bool shouldUpdateSavedStates;

    public int selectedUnitUniqueID;
    public int selectedArea;
    public int selectedTournament;

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    void Awake()
    {
        if (File.Exists(SavePath))
        {
            saveData = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
        }
    }

    /// <summary>
    /// Writes the saved states when they were marked as changed.
    /// </summary>
    public void SaveAll()
    {
        if (shouldUpdateSavedStates)
        {
            File.WriteAllText(SavePath, JsonUtility.ToJson(saveData));
            shouldUpdateSavedStates = false;
        }
    }

    public void PopulateUnitsData(List<UnitData> data)
    {
        unitsData = data;
    }

    public void PopulateBossesData(List<BossData> data)
    {
        bossesData = data;
    }

    public void PopulateConsumablesData(List<ConsumableData> data)
    {
        consumablesData = data;
    }

    public void PopulateChallengeConsumablesData(List<ConsumableData> data)
    {
        challengeConsumablesData = data;
    }

    public void PopulateAreaSavesData(List<AreaSaveData> data)
    {
        areaSavesData = data;
    }

    public void PopulateBotSettingsData(List<BotSettingsData> data)
    {
        botSettingsData = data;
    }

    public void PopulateRanksData(List<RankData> data)
    {
        ranksData = data;
    }

    public void PopulateNewsData(string[] data)
    {
        newsData = data;
    }

    /// <summary>
    /// The unit with this id, or null when there is none.
    /// </summary>
    public UnitData GetUnitData(int uniqueID)
    {
        return unitsData.Find(u => u.uniqueID == uniqueID);
    }

    public string GetUnitPrefab(int uniqueID)
    {
        return GetUnitData(uniqueID).prefab;
    }

    /// <summary>
    /// Puts the unit in place of the one with its id.
    /// </summary>
    public void SetUnitData(UnitData data)
    {
        unitsData[unitsData.FindIndex(u => u.uniqueID == data.uniqueID)] = data;
    }

    public void SetUnitSkin(int uniqueID, int skinIndex)
    {
        GetUnitData(uniqueID).skinIndex = skinIndex;
    }

    public void SelectArea(int area)
    {
        selectedArea = area;
    }

    public void SelectTournament(int tournament)
    {
        selectedTournament = tournament;
    }

    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
