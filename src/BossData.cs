/// <summary>
/// One row of the Boss table.
/// </summary>
public class BossData
{
    public int area;
    public int unitID;
}
