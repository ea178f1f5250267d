using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>
/// Reads the data tables: a header line, then one row a line with plain commas.
/// </summary>
public static class CSVReader
{
    /// <summary>
    /// One row per unit level, in level order: uniqueID,unitName,unitRarity,area,prefab,level,
    /// requiredCards,requiredExp,damage,health,shieldDuration.
    /// </summary>
    public static List<UnitData> ReadUnitsData(string csv)
    {
        List<UnitData> units = new List<UnitData>();
        foreach (string[] row in ReadLines(csv))
        {
            UnitData unit = units.Find(u => u.uniqueID == int.Parse(row[0]));
            if (unit == null)
            {
                unit = new UnitData { uniqueID = int.Parse(row[0]), unitName = row[1], unitRarity = Enum.Parse<Rarity>(row[2]), area = int.Parse(row[3]), prefab = row[4] };
                units.Add(unit);
            }
            unit.levelData.Add(new UnitLevelData { requiredCards = int.Parse(row[6]), requiredExp = int.Parse(row[7]), damage = ParseFloat(row[8]), health = ParseFloat(row[9]), shieldDuration = ParseFloat(row[10]) });
        }
        return units;
    }

    public static List<BossData> ReadBossesData(string csv)
    {
        return ReadRows<BossData>(csv);
    }

    public static List<ConsumableData> ReadConsumablesData(string csv)
    {
        return ReadRows<ConsumableData>(csv);
    }

    public static List<AreaSaveData> ReadSavesData(string csv)
    {
        return ReadRows<AreaSaveData>(csv);
    }

    public static List<BotSettingsData> ReadBotSettingsData(string csv)
    {
        return ReadRows<BotSettingsData>(csv);
    }

    public static List<RankData> ReadRankData(string csv)
    {
        return ReadRows<RankData>(csv);
    }

    /// <summary>
    /// Fills the row type's fields in their declared order from the row's columns.
    /// </summary>
    private static List<T> ReadRows<T>(string csv) where T : new()
    {
        FieldInfo[] fields = typeof(T).GetFields();
        return ReadLines(csv).Select(row =>
        {
            T item = new T();
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].SetValue(item, Convert.ChangeType(row[i], fields[i].FieldType, CultureInfo.InvariantCulture));
            }
            return item;
        }).ToList();
    }

    /// <summary>
    /// The rows after the header, blank lines left out.
    /// </summary>
    private static IEnumerable<string[]> ReadLines(string csv)
    {
        return csv.Split('\n').Skip(1).Select(line => line.Trim()).Where(line => line.Length > 0).Select(line => line.Split(','));
    }

    private static float ParseFloat(string value)
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }
}
