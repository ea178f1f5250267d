using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down from the seconds it was given and shows what is left on its text.
/// </summary>
public class Timer : MonoBehaviour
{
    public Text timerText;
    private float secondsLeft;
    private bool running;

    public void Init(int seconds)
    {
        secondsLeft = seconds;
        ShowTime();
    }

    public void StartTimer()
    {
        running = true;
    }

    void Update()
    {
        if (running)
        {
            secondsLeft = Mathf.Max(0f, secondsLeft - Time.deltaTime);
            ShowTime();
        }
    }

    void ShowTime()
    {
        timerText.text = Functions.FormatToTime(Mathf.RoundToInt(secondsLeft), true, true, true);
    }
}
