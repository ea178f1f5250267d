/*
 * Drives the startup loading screen. A coroutine checks connectivity, downloads data files and
 * feeds them into GameSettings, then runs a fixed sequence of DatabaseHandler requests, raising a
 * target percentage at each stage. Update eases the bar widths toward that target every frame, and
 * the coroutine waits until the bar is nearly full before changing scene. When offline, it loads
 * previously downloaded unit data if any exists and stops there. isLoginOk is a static flag that
 * Awake resets and that the coroutine checks after the starting-data request, so other code must
 * set it true for loading to go on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class AppLoader : MonoBehaviour
{
    public bool testServerLoad;

    public RectTransform progressBar;
    public RectTransform remainingBar;

    public UIFollow loadingFollow;
    public Text progressText;

    public GameObject loadingGO;

    /// <summary>
    /// Target fill as a percentage from 0 to 100; Update turns it into a pixel width using width.
    /// </summary>
    private float _targetProgess = 0f; // in percentage

    private void Awake()
    {
        // Reset on every load because a static field keeps its value across scene loads.
        isLoginOk = false;
    }

    private float TargetProgress
    {
        get { return _targetProgess; }
        set { _targetProgess = value; }
    }

    private void Start()
    {
        // Starts the filled bar at 30 pixels so Update's lerp grows it from there.
        progressBar.sizeDelta = new Vector2(30, progressBar.sizeDelta.y);
        StartCoroutine(WaitForLoad());
    }

    /// <summary>
    /// Static so code outside this component can set it; WaitForLoad stops after the starting-data
    /// request unless it is true.
    /// </summary>
    public static bool isLoginOk = false;

    /// <summary>
    /// Each stage either yields the request coroutine directly or starts it and polls a flag every
    /// 0.1 s. Every failure path ends with yield break, which leaves the loading screen up with no
    /// scene change.
    /// </summary>
    private IEnumerator WaitForLoad()
    {
        // Waits 0.1 s between polls of the download and request flags.
        WaitForSeconds WFS100ms = new WaitForSeconds(0.1f);

        TargetProgress = 5;

        // Stops periodic checking and runs one check to completion before InternetAvailable is
        // read.
        ConnectivityCheck.Instance.StopChecking();
        yield return StartCoroutine(ConnectivityCheck.Instance.IE_CheckInternet());
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
        watch.Start();

        // Offline with no cached units file, only the popup is shown; with one, the cached units
        // are loaded, and loading ends here without a scene change.
        if (!ConnectivityCheck.Instance.InternetAvailable)
        {
                if (!WebDataDownloader.DownloadedDataExists(WebSettings.unitsDataPath))
                {
                    CheckingInternetPopup.Instance.CheckInternetStatus();
                    yield break;
                }
                Debug.Log("No internet - Local Multiplayer Only");
            CheckingInternetPopup.Instance.CheckInternetStatus();
            GameSettings.Instance.PopulateUnitsData(CSVReader.ReadUnitsData(WebDataDownloader.LoadDownloadedData(WebSettings.unitsDataPath)));

            yield break;
        }

        GCM.Register(new string[] {"YOUR_GCM_SENDER_ID"});

        // Started without yielding; completion is detected by polling downloadFinished.
        StartCoroutine(WebDataDownloader.DownloadData());

        while (!WebDataDownloader.downloadFinished)
        {
            yield return WFS100ms;
        }

        // Any download error shows the maintenance check and stops loading.
        if (WebDataDownloader.downloadWithErrors)
        {
            StartChecks.Instance.ShowMaintenanceCheck();
            yield break;
        }

        // Units data is the only file whose absence is logged as an error; each other file is
        // skipped when missing.
        if (WebDataDownloader.DownloadedDataExists(WebSettings.unitsDataPath))
        {
            GameSettings.Instance.PopulateUnitsData(CSVReader.ReadUnitsData(WebDataDownloader.LoadDownloadedData(WebSettings.unitsDataPath)));
        } 
        else
        {
            Debug.LogError("No data on disk! .. No internet maybe?");
        }
        if (WebDataDownloader.DownloadedDataExists(WebSettings.bossesDataPath)) 
        {
            GameSettings.Instance.PopulateBossesData(CSVReader.ReadBossesData(WebDataDownloader.LoadDownloadedData(WebSettings.bossesDataPath)));
        } 
        if (WebDataDownloader.DownloadedDataExists(WebSettings.consumablesDataPath)) 
        {
            GameSettings.Instance.PopulateConsumablesData(CSVReader.ReadConsumablesData(WebDataDownloader.LoadDownloadedData(WebSettings.consumablesDataPath)));
        }
        if (WebDataDownloader.DownloadedDataExists(WebSettings.challengeConsumablesDataPath)) 
        {
            GameSettings.Instance.PopulateChallengeConsumablesData(CSVReader.ReadConsumablesData(WebDataDownloader.LoadDownloadedData(WebSettings.challengeConsumablesDataPath)));
        }
        if (WebDataDownloader.DownloadedDataExists(WebSettings.savesDataPath)) 
        {
            GameSettings.Instance.PopulateAreaSavesData(CSVReader.ReadSavesData(WebDataDownloader.LoadDownloadedData(WebSettings.savesDataPath)));
        }
        if (WebDataDownloader.DownloadedDataExists(WebSettings.botSettingsDataPath)) 
        {
            GameSettings.Instance.PopulateBotSettingsData(CSVReader.ReadBotSettingsData(WebDataDownloader.LoadDownloadedData(WebSettings.botSettingsDataPath)));
        }
        if (WebDataDownloader.DownloadedDataExists(WebSettings.ranksDataPath)) 
        {
            GameSettings.Instance.PopulateRanksData(CSVReader.ReadRankData(WebDataDownloader.LoadDownloadedData(WebSettings.ranksDataPath)));
        }
        // News goes through its own per-line loader rather than a CSV reader.
        if (WebDataDownloader.DownloadedDataExists(WebSettings.newsDataPath)) 
        {
            GameSettings.Instance.PopulateNewsData(WebDataDownloader.LoadNewsPerLine());
        }

        // Integer Random.Range excludes its max, so this stage targets 10 to 19; the random bands
        // make the bar advance in uneven steps.
        TargetProgress = Random.Range(10, 20);

        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestGlobalSettings());

        // Not yielded; requestFinished is polled below instead.
        StartCoroutine(DatabaseHandler.Instance.IE_RequestStartingData());

        while (!DatabaseHandler.Instance.requestFinished)
        {
            yield return WFS100ms;
        }

        if (!isLoginOk)
        {
            yield break;
        }

        if (!DatabaseHandler.Instance.validResponse)
        {
            Debug.Log("FUCKED INTERNET");
            yield break;
        }


        TargetProgress = Random.Range(20, 40);
        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestPurchasesData());

        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestSkinOffers());

        TargetProgress = Random.Range(40, 70);
        // Reuses the same requestFinished flag, so it is polled again after this request starts.
        StartCoroutine(DatabaseHandler.Instance.IE_RequestPoolCleanup());

        while (!DatabaseHandler.Instance.requestFinished)
        {
            yield return WFS100ms;
        }

        // Not a coroutine; the loop below waits until waitingForReceiveBossRewards becomes true.
        DatabaseHandler.Instance.RequestBossRewards();

        while (!DatabaseHandler.Instance.waitingForReceiveBossRewards)
        {
            yield return WFS100ms;
        }

        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestChestData());
        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestUnclaimedChestReward());

        TargetProgress = Random.Range(70, 80);
        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestBattleResults());
        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestChallengeLeaderboardResults());

        // Set to 100 before the last request so the bar can fill while that request runs.
        TargetProgress = 100;
        yield return StartCoroutine(DatabaseHandler.Instance.IE_RequestChallengesData());

        yield return null;
        
        // Marks the session as online only once every request above has completed.
        GameSettings.Instance.isLocalGameOnly = false;

        // Holds the scene change until the bar reaches 99.8% of full width, about 1170.65 of 1173
        // pixels.
        while (progressBar.sizeDelta.x / width < 0.998f)
        {
            yield return null;      // Let that Vector2.Lerp finish the job
        }

        // The test flag sends loading to a load-test scene instead of the game.
        if (testServerLoad)
        {
            SceneManager.LoadScene("WLoadTest");
        }
        else 
        {
            // A player who has not done the tutorial goes straight into a fixed level with unit
            // 100, area 0 and tournament 0 selected; everyone else goes to the menu.
            if (GameSettings.Instance.saveData.tutorialState == TutorialState.NotDone)
            {
                yield return DatabaseHandler.Instance.IE_RequestTournamentData(0, 0);
                GameSettings.Instance.selectedUnitUniqueID = 100;
                GameSettings.Instance.SelectArea(0);
                GameSettings.Instance.SelectTournament(0);
                GameSettings.Instance.LoadLevel("Wildlands_Cliff");
            } else 
            {
                SceneManager.LoadScene("Menu");
            }
        }

        // Elapsed seconds, measured from just after the connectivity check.
        Debug.Log("Loadingtime: " + watch.ElapsedMilliseconds / 1000.0f);
        watch.Stop();

        GC.Collect();
        yield return null;
    }

    /// <summary>
    /// Full bar width in pixels that percentages are scaled against, e.g. 40% gives 469.2.
    /// </summary>
    private const float width = 1173f;
    private void Update()
    {
        // Each frame closes 15% of the remaining gap to the target width, so the bar eases toward
        // the target and never snaps.
        progressBar.sizeDelta = Vector2.Lerp(progressBar.sizeDelta, new Vector2(_targetProgess / 100 * width, progressBar.sizeDelta.y), .15f);
        // The remaining bar holds the complement, width minus filled width, and eases only its
        // width component.
        remainingBar.sizeDelta = Vector2.Lerp(remainingBar.sizeDelta, new Vector2(width - (_targetProgess / 100 * width), remainingBar.sizeDelta.y), .15f);
        progressBar.sizeDelta = Vector2.Lerp(progressBar.sizeDelta, new Vector2(_targetProgess / 100 * width, progressBar.sizeDelta.y), .15f);
        // Called after the resizing so it works from this frame's sizes.
        loadingFollow.ForceUpdate();
    }
}
