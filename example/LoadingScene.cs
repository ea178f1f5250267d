using System;
using UnityEngine;

/// <summary>
/// The loading scene as its scene file would build it, and the frames that play it.
/// </summary>
public static class LoadingScene
{
    public static AppLoader Build()
    {
        foreach (Type manager in new[] { typeof(GameSettings), typeof(TimeManager), typeof(ConnectivityCheck), typeof(DatabaseHandler), typeof(CheckingInternetPopup), typeof(StartChecks) })
        {
            EngineHost.Fill(new GameObject(manager.Name).AddComponent(manager));
        }
        CheckingInternetPopup.Instance.popup.SetActive(false);
        StartChecks.Instance.maintenancePopup.SetActive(false);

        AppLoader loader = new GameObject("AppLoader").AddComponent<AppLoader>();
        EngineHost.Fill(loader);
        loader.progressBar.sizeDelta = new Vector2(0f, 40f);
        loader.remainingBar.sizeDelta = new Vector2(1173f, 40f);
        return loader;
    }

    /// <summary>
    /// Runs frames until a scene loads or the loader stops.
    /// </summary>
    public static void Play()
    {
        for (int frame = 0; frame < 100000; frame++)
        {
            EngineHost.Step();
            if (UnityEngine.SceneManagement.SceneManager.loadedScene != null || EngineHost.runningCoroutines == 0)
            {
                return;
            }
        }
    }
}
