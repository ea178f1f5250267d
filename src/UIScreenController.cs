using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one menu screen at a time.
/// </summary>
public class UIScreenController : Singleton<UIScreenController>
{
    /// <summary>
    /// One screen per UIScreenType, in the order of the enum.
    /// </summary>
    public MonoBehaviour[] screens;
    public Image blurImage;
    private UIScreenType currentScreen;
    private UIScreenType nextScreen;

    public T GetScreen<T>(UIScreenType type) where T : MonoBehaviour
    {
        return screens[(int)type] as T;
    }

    /// <summary>
    /// The screen is next while it turns on, and current once it is on.
    /// </summary>
    public void SwitchToScreen(UIScreenType type)
    {
        nextScreen = type;
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].gameObject.SetActive(i == (int)type);
        }
        currentScreen = type;
    }

    public static bool IsCurrentScreen(UIScreenType type)
    {
        return Instance.currentScreen == type;
    }

    public static bool IsNextScreen(UIScreenType type)
    {
        return Instance.nextScreen == type;
    }

    /// <summary>
    /// Turns the blur on or off: the given image's, or this controller's own.
    /// </summary>
    public void SetBlur(bool on, Image image = null)
    {
        (image ? image : blurImage).enabled = on;
    }
}
