using UnityEngine;

public static class Functions
{
    /// <summary>
    /// Formats seconds as "1:05:09", or "1h 05m 09s" with letters; without hours the minutes hold
    /// them, and without padding the numbers keep their own width.
    /// </summary>
    public static string FormatToTime(int seconds, bool showHours, bool withLetters, bool padZeros)
    {
        string format = padZeros ? "00" : "0";
        string[] units = withLetters ? new[] { "h ", "m ", "s" } : new[] { ":", ":", "" };
        int hours = showHours ? seconds / 3600 : 0;
        string time = ((seconds - hours * 3600) / 60).ToString(format) + units[1] + (seconds % 60).ToString(format) + units[2];
        return showHours ? hours.ToString(format) + units[0] + time : time;
    }

    public static string ColorToHexString(Color color)
    {
        return "#" + Mathf.RoundToInt(color.r * 255).ToString("X2") + Mathf.RoundToInt(color.g * 255).ToString("X2") + Mathf.RoundToInt(color.b * 255).ToString("X2");
    }

    public static void SetLayerRecursive(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        for (int i = 0; i < root.childCount; i++)
        {
            SetLayerRecursive(root.GetChild(i), layer);
        }
    }
}
