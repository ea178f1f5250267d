/*
 * Each action goes as a form post to serverUrl plus the action name, one coroutine per request.
 * The IE_ methods return that coroutine for the caller to run or wait on, while RequestBossRewards
 * and RequestSkinUpdate start it themselves. requestFinished and validResponse are shared by every
 * request, so when requests overlap they describe whichever finished last.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Posts the game's actions to the server; each request clears requestFinished while it runs and
/// sets validResponse from its answer.
/// </summary>
public class DatabaseHandler : Singleton<DatabaseHandler>
{
    public bool requestFinished = true;
    public bool validResponse;
    public bool waitingForReceiveBossRewards;

    private IEnumerator IE_Request(string action, WWWForm form = null, Action<string> onAnswer = null)
    {
        requestFinished = false;
        // An empty form is used when none is given, so every action is sent as a POST with a body.
        WWW www = new WWW(WebSettings.serverUrl + action, form ?? new WWWForm());
        yield return www;
        validResponse = string.IsNullOrEmpty(www.error);
        // onAnswer runs only on a valid response, so a failed request leaves server time,
        // isLoginOk and the boss rewards flag unchanged.
        if (validResponse && onAnswer != null)
        {
            onAnswer(www.text);
        }
        requestFinished = true;
    }

    public IEnumerator IE_RequestGlobalSettings()
    {
        // The answer must be Unix seconds in digits. If long.Parse throws, the coroutine stops
        // before requestFinished is set back to true.
        return IE_Request("globalSettings", null, answer => Singleton<TimeManager>.Instance.SetServerTime(long.Parse(answer)));
    }

    public IEnumerator IE_RequestStartingData()
    {
        return IE_Request("startingData", null, answer => AppLoader.isLoginOk = answer == "OK");
    }

    public IEnumerator IE_RequestPurchasesData()
    {
        return IE_Request("purchasesData");
    }

    public IEnumerator IE_RequestSkinOffers()
    {
        return IE_Request("skinOffers");
    }

    public IEnumerator IE_RequestPoolCleanup()
    {
        return IE_Request("poolCleanup");
    }

    /// <summary>
    /// Sets waitingForReceiveBossRewards once the rewards arrive.
    /// </summary>
    public void RequestBossRewards()
    {
        // This is cleared first, so a caller polling the flag waits for this request's answer and
        // not an earlier one.
        waitingForReceiveBossRewards = false;
        StartCoroutine(IE_Request("bossRewards", null, answer => waitingForReceiveBossRewards = true));
    }

    public IEnumerator IE_RequestChestData()
    {
        return IE_Request("chestData");
    }

    public IEnumerator IE_RequestUnclaimedChestReward()
    {
        return IE_Request("unclaimedChestReward");
    }

    public IEnumerator IE_RequestBattleResults()
    {
        return IE_Request("battleResults");
    }

    public IEnumerator IE_RequestChallengeLeaderboardResults()
    {
        return IE_Request("challengeLeaderboardResults");
    }

    public IEnumerator IE_RequestChallengesData()
    {
        return IE_Request("challengesData");
    }

    public IEnumerator IE_RequestTournamentData(int area, int tournament)
    {
        WWWForm form = new WWWForm();
        form.AddField("area", area);
        form.AddField("tournament", tournament);
        return IE_Request("tournamentData", form);
    }

    public void RequestSkinUpdate(int unitID, int skinIndex)
    {
        WWWForm form = new WWWForm();
        form.AddField("unitID", unitID);
        form.AddField("skinIndex", skinIndex);
        StartCoroutine(IE_Request("skinUpdate", form));
    }
}
