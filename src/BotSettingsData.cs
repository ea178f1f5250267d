/// <summary>
/// One row of the BotSettings table.
/// </summary>
public class BotSettingsData
{
    public string setting;
    public float value;
}
