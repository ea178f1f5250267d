// The start: plays the host's part for the loading scene. With --offline it runs without the
// server stand-in; with --testServerLoad the loader is set for the server load test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Makes a temporary persistent data folder, starts a local GameServer on the Data folder next to
// the program unless told not to, then builds the loading scene and runs its frames. Afterwards it
// prints what the loader left behind: the table counts, the posted actions, the popup states, the
// bar widths, and the loaded scene with the selections.
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent-data");
Directory.CreateDirectory(Application.persistentDataPath);
// With no server, WebSettings.serverUrl keeps its default, so the loader's requests go to that
// address.
GameServer server = args.Contains("--offline") ? null : new GameServer(Path.Combine(AppContext.BaseDirectory, "Data"));
if (server != null)
{
    WebSettings.serverUrl = server.url;
}

// serverUrl is set before the scene is built, so every request the managers make reads the local
// server's address.
AppLoader loader = LoadingScene.Build();
// The flag is set after Build and before Play, so it is in place before any frame runs.
loader.testServerLoad = args.Contains("--testServerLoad");
LoadingScene.Play();

GameSettings settings = GameSettings.Instance;
Console.WriteLine();
// The ?. prints a blank count for any table the loader never populated, while unitsData starts as
// an empty list and so always prints a number.
Console.WriteLine("units: " + settings.unitsData.Count + ", bosses: " + settings.bossesData?.Count + ", consumables: " + settings.consumablesData?.Count
    + ", challenge consumables: " + settings.challengeConsumablesData?.Count + ", saves: " + settings.areaSavesData?.Count
    + ", bot settings: " + settings.botSettingsData?.Count + ", ranks: " + settings.ranksData?.Count + ", news: " + settings.newsData?.Length);
Console.WriteLine("requests: " + (server == null ? "(no server)" : string.Join(", ", server.requests)));
Console.WriteLine("no-internet popup: " + CheckingInternetPopup.Instance.popup.activeSelf + ", maintenance popup: " + StartChecks.Instance.maintenancePopup.activeSelf);
Console.WriteLine("progress bar: " + loader.progressBar.sizeDelta.x + ", remaining bar: " + loader.remainingBar.sizeDelta.x);
Console.WriteLine("scene loaded: " + (SceneManager.loadedScene ?? "none") + ", unit " + settings.selectedUnitUniqueID + ", area " + settings.selectedArea
    + ", tournament " + settings.selectedTournament + ", local game only: " + settings.isLocalGameOnly);
// Closing the listener makes GetContextAsync fail, which ends the server's Serve loop.
server?.Dispose();
