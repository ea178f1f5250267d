/*
 * Drives the loading scene against a local GameServer that serves the test data tables, or against
 * no server at all, and checks which scene, popup and settings each case ends with. Every test
 * asserts right after Load returns, so the tests rely on LoadingScene.Play running the whole load
 * before it returns. The server's request list records which game-data calls were made and in what
 * order. The persistent data folder from EngineTest lets a test place a save file or earlier
 * tables there before loading.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests : EngineTest
{
    private static readonly string dataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

    private static AppLoader Load(GameServer server, bool testServerLoad = false)
    {
        // Without a server, the URL points at a port that no GameServer of these tests listens on,
        // which sends the loader down its offline path.
        WebSettings.serverUrl = server != null ? server.url : "http://localhost:1/";
        AppLoader loader = LoadingScene.Build();
        // Set after Build and before Play, so the flag is already in place when loading runs.
        loader.testServerLoad = testServerLoad;
        LoadingScene.Play();
        return loader;
    }

    [Fact]
    public void OnlineWithTutorialNotDoneDownloadsTheTablesAndStartsTheTutorialLevel()
    {
        using GameServer server = new GameServer(dataFolder);
        AppLoader loader = Load(server);

        GameSettings settings = GameSettings.Instance;
        Assert.Equal(new[] { 100, 210, 305 }, settings.unitsData.ConvertAll(u => u.uniqueID));
        Assert.Equal(3, settings.unitsData[0].levelData.Count);
        Assert.Equal(2, settings.bossesData.Count);
        Assert.Equal(2, settings.newsData.Length);
        // The order matters. The tutorial is not done, so the run ends with tournamentData, which
        // the tutorial-done case never requests.
        Assert.Equal(new[] { "globalSettings", "startingData", "purchasesData", "skinOffers", "poolCleanup", "bossRewards", "chestData",
            "unclaimedChestReward", "battleResults", "challengeLeaderboardResults", "challengesData", "tournamentData" }, server.requests);
        Assert.Equal("Wildlands_Cliff", SceneManager.loadedScene);
        Assert.Equal(100, settings.selectedUnitUniqueID);
        Assert.Equal(0, settings.selectedArea);
        Assert.Equal(0, settings.selectedTournament);
        Assert.False(settings.isLocalGameOnly);
        Assert.InRange(Math.Abs(TimeManager.Instance.ServerTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds()), 0, 2);

        // The bar is full; the remaining bar's width shrank with it while its height stayed.
        Assert.True(loader.progressBar.sizeDelta.x >= 0.998f * 1173f);
        Assert.InRange(loader.remainingBar.sizeDelta.x, 0f, 60f);
        Assert.Equal(40f, loader.remainingBar.sizeDelta.y);
    }

    [Theory]
    [InlineData(false, "Menu")]
    [InlineData(true, "WLoadTest")]
    public void OnlineWithTutorialDoneLoadsTheMenuOrTheServerLoadTest(bool testServerLoad, string scene)
    {
        // A saved Done tutorial state, written before loading, is what moves the result from the
        // tutorial level to Menu or WLoadTest.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.json"), JsonUtility.ToJson(new SaveData { tutorialState = TutorialState.Done }));
        using GameServer server = new GameServer(dataFolder);
        Load(server, testServerLoad);

        Assert.Equal(scene, SceneManager.loadedScene);
        Assert.DoesNotContain("tournamentData", server.requests);
    }

    [Fact]
    public void OfflineWithEarlierTablesLoadsTheUnitsFromDiskAndStops()
    {
        // Only the units table goes into the save folder, as an earlier online run would have left
        // it.
        File.Copy(Path.Combine(dataFolder, WebSettings.unitsDataPath), Path.Combine(Application.persistentDataPath, WebSettings.unitsDataPath));
        Load(null);

        Assert.Equal(3, GameSettings.Instance.unitsData.Count);
        Assert.True(CheckingInternetPopup.Instance.popup.activeSelf);
        Assert.Null(SceneManager.loadedScene);
        Assert.True(GameSettings.Instance.isLocalGameOnly);
    }

    [Fact]
    public void OfflineWithNoTablesShowsThePopupAndStopsWithoutAnError()
    {
        Load(null);

        Assert.True(CheckingInternetPopup.Instance.popup.activeSelf);
        Assert.Null(SceneManager.loadedScene);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void ATableMissingOnTheServerShowsTheMaintenancePopup()
    {
        // A copy of every served table except the bosses table.
        string served = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(dataFolder))
        {
            File.Copy(file, Path.Combine(served, Path.GetFileName(file)));
        }
        File.Delete(Path.Combine(served, WebSettings.bossesDataPath));
        using GameServer server = new GameServer(served);
        Load(server);

        Assert.True(StartChecks.Instance.maintenancePopup.activeSelf);
        Assert.False(CheckingInternetPopup.Instance.popup.activeSelf);
        Assert.Null(SceneManager.loadedScene);
        // No game-data request is made, because the missing table stops loading before any of
        // them.
        Assert.Empty(server.requests);
    }
}
