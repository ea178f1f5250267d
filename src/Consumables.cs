/// <summary>
/// Consumable item kinds; each value is its position, with Shield at 0.
/// </summary>
public enum Consumables
{
    Shield,
    Freeze,
    Barrel,
    Bomb,
    Heal,
    Speed,
    Magnet,
    Lightning
}
