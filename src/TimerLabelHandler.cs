using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a TimerHandler's remaining time as H:MM:SS.
/// </summary>
public class TimerLabelHandler : MonoBehaviour
{
    public Text Label;
    private TimerHandler Timer;

    public void Init(TimerHandler timer)
    {
        Timer = timer;
        Refresh();
    }

    void Update()
    {
        if (Timer != null)
            Refresh();
    }

    private void Refresh()
    {
        // The cast drops the fraction: 59.9 seconds left shows 0:00:59.
        int seconds = (int)Timer.SecondsLeft;
        // Hours are not wrapped at 24: 90061 seconds shows 25:01:01.
        Label.text = string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
