using System;
using UnityEngine;

/// <summary>
/// Countdown driven by frames; the callback runs once when it reaches zero. With checkOnPause the
/// time the app spent paused is taken off on resume.
/// </summary>
public class TimerHandler : MonoBehaviour
{
    public double SecondsLeft;
    private Action Callback;
    private bool Running;
    private bool CheckOnPause;
    private DateTime PauseTime;

    public virtual void StartTimer(double seconds, Action callback, bool checkOnPause = true)
    {
        SecondsLeft = seconds;
        Callback = callback;
        CheckOnPause = checkOnPause;
        Running = true;
    }

    void Update()
    {
        if (!Running)
            return;
        SecondsLeft -= Time.deltaTime;
        if (SecondsLeft <= 0)
        {
            SecondsLeft = 0;
            Running = false;
            if (Callback != null)
                Callback();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!Running || !CheckOnPause)
            return;
        if (pause)
            PauseTime = DateTime.UtcNow;
        else
            SecondsLeft -= (DateTime.UtcNow - PauseTime).TotalSeconds;
    }

    /// <summary>
    /// The coin count a new player starts with.
    /// </summary>
    public static int GetSoundVol()
    {
        return 200;
    }
}
