/// <summary>
/// Where the game server is, and the file names of the tables it serves.
/// </summary>
public static class WebSettings
{
    /// <summary>
    /// The game server's address; a setting that points at this machine unless the host sets it.
    /// </summary>
    public static string serverUrl = "http://localhost:8080/";

    public const string unitsDataPath = "units.csv";
    public const string bossesDataPath = "bosses.csv";
    public const string consumablesDataPath = "consumables.csv";
    public const string challengeConsumablesDataPath = "challengeConsumables.csv";
    public const string savesDataPath = "saves.csv";
    public const string botSettingsDataPath = "botSettings.csv";
    public const string ranksDataPath = "ranks.csv";
    public const string newsDataPath = "news.txt";
}
