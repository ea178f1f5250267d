/// <summary>
/// One row of the Rank table.
/// </summary>
public class RankData
{
    public int rank;
    public int requiredTrophies;
}
