using System;

/// <summary>
/// Keeps the server's clock: the device clock corrected by the difference that global settings
/// gave.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    private long serverOffset;

    /// <summary>
    /// The server's time in Unix seconds.
    /// </summary>
    public int ServerTime
    {
        get { return (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + serverOffset); }
    }

    public void SetServerTime(long serverUnixSeconds)
    {
        serverOffset = serverUnixSeconds - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
