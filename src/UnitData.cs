using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit: its table data, one UnitLevelData per level, and the player's progress with it.
/// </summary>
[Serializable]
public class UnitData
{
    public int uniqueID;
    public string unitName;
    public Rarity unitRarity;
    public int area;
    /// <summary>
    /// The model's path under Units/, "Size/Name".
    /// </summary>
    public string prefab;
    public List<UnitLevelData> levelData = new List<UnitLevelData>();
    public int cards;
    public int exp;
    public int newLevel;
    public int upgradeCompleteTime;
    public int skinIndex;
    public List<int> unlockedSkins = new List<int>();
    public bool playUpgradeAnim;

    /// <summary>
    /// The level reached, from 1.
    /// </summary>
    public int Level { get; set; } = 1;

    public UnitLevelData GetCurrentLevelData()
    {
        return levelData[Level - 1];
    }

    /// <summary>
    /// The data of the level after this one; at the last level, that level's own data.
    /// </summary>
    public UnitLevelData GetNextLevelData()
    {
        return levelData[Mathf.Min(Level, levelData.Count - 1)];
    }
}
