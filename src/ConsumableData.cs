/// <summary>
/// One row of the Consumable table.
/// </summary>
public class ConsumableData
{
    public string consumable;
    public int price;
}
