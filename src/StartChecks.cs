/*
 * Shows the maintenance popup on request; nothing here hides it.
 */
using UnityEngine;

public class StartChecks : Singleton<StartChecks>
{
    public GameObject maintenancePopup;

    public void ShowMaintenanceCheck()
    {
        maintenancePopup.SetActive(true);
    }
}
