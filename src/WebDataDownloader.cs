using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Fetches the data tables from the server into persistentDataPath and reads them back from there.
/// </summary>
public static class WebDataDownloader
{
    public static bool downloadFinished;
    public static bool downloadWithErrors;

    /// <summary>
    /// Downloads every table in turn; a table that fails keeps its old file, if any, and sets
    /// downloadWithErrors.
    /// </summary>
    public static IEnumerator DownloadData()
    {
        downloadFinished = false;
        downloadWithErrors = false;
        string[] files = { WebSettings.unitsDataPath, WebSettings.bossesDataPath, WebSettings.consumablesDataPath, WebSettings.challengeConsumablesDataPath,
            WebSettings.savesDataPath, WebSettings.botSettingsDataPath, WebSettings.ranksDataPath, WebSettings.newsDataPath };
        foreach (string file in files)
        {
            WWW www = new WWW(WebSettings.serverUrl + file);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllText(LocalPath(file), www.text);
            }
            else
            {
                Debug.LogError("Download of " + file + " failed: " + www.error);
                downloadWithErrors = true;
            }
        }
        downloadFinished = true;
    }

    public static bool DownloadedDataExists(string file)
    {
        return File.Exists(LocalPath(file));
    }

    public static string LoadDownloadedData(string file)
    {
        return File.ReadAllText(LocalPath(file));
    }

    public static string[] LoadNewsPerLine()
    {
        return File.ReadAllLines(LocalPath(WebSettings.newsDataPath));
    }

    private static string LocalPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }
}
