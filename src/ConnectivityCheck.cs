/*
 * On Start it begins a loop that requests the server's root URL and records in InternetAvailable
 * whether the answer came without error. It then waits checkInterval seconds before asking again,
 * and StopChecking ends the loop.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Checks now and then whether the game server answers.
/// </summary>
public class ConnectivityCheck : Singleton<ConnectivityCheck>
{
    public float checkInterval = 5f;
    private Coroutine checking;

    public bool InternetAvailable { get; private set; }

    void Start()
    {
        checking = StartCoroutine(IE_CheckPeriodically());
    }

    public void StopChecking()
    {
        if (checking != null)
        {
            StopCoroutine(checking);
            checking = null;
        }
    }

    public IEnumerator IE_CheckInternet()
    {
        WWW www = new WWW(WebSettings.serverUrl);
        yield return www;
        // Any error leaves InternetAvailable false until a later check succeeds.
        InternetAvailable = string.IsNullOrEmpty(www.error);
    }

    private IEnumerator IE_CheckPeriodically()
    {
        while (true)
        {
            yield return StartCoroutine(IE_CheckInternet());
            yield return new WaitForSeconds(checkInterval);
        }
    }
}
