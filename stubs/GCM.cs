// Stand-in for the push notification plug-in: registration only logs the sender ids it was given.
using UnityEngine;

public static class GCM
{
    public static void Register(string[] senderIds)
    {
        Debug.Log("GCM.Register: " + string.Join(", ", senderIds));
    }
}
