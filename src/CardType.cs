/// <summary>
/// Card kinds a chest holds; Count, being last, equals their number.
/// </summary>
public enum CardType
{
    Common,
    Rare,
    Epic,
    Coins,
    Gems,
    Consumable,
    Multiplayer,
    Count
}
