using UnityEngine;

public class CheckingInternetPopup : Singleton<CheckingInternetPopup>
{
    public GameObject popup;

    /// <summary>
    /// Shows the popup while there is no connection, and hides it when there is one.
    /// </summary>
    public void CheckInternetStatus()
    {
        popup.SetActive(!ConnectivityCheck.Instance.InternetAvailable);
    }
}
