using System;

/// <summary>
/// What a unit needs to reach a level, and its stats there.
/// </summary>
[Serializable]
public class UnitLevelData
{
    public int requiredCards;
    public int requiredExp;
    public float damage;
    public float health;
    public float shieldDuration;
}
