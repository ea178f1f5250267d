/// <summary>
/// One row of the AreaSave table.
/// </summary>
public class AreaSaveData
{
    public int area;
    public int stars;
}
