using DTA;
using UnityEngine;

/// <summary>
/// The challenge level being played: DcIsActive while a challenge level runs, IsDC when it is the
/// daily challenge.
/// </summary>
public class ChallengeLevelManager : MonoBehaviour
{
    [HideInInspector]
    public bool DcIsActive;
    [HideInInspector]
    public bool IsDC;

    public DCHelper CurManager
    {
        get { return Linker.Link.DCHelper; }
    }

    /// <summary>
    /// Records a finished step: today's step count and stars (one at step 1, two at 3, three at
    /// 5) go into the month log.
    /// </summary>
    public void ClearStep()
    {
        DCHelper dc = CurManager;
        dc.CurStepId++;
        string key = dc.TodayMonthKey;
        DCLogMonthModel log = dc.LoadMonth(key);
        DCDayLogModel day = log.Days.Find(x => x.Date == dc.TodayDate);
        if (day == null)
        {
            day = new DCDayLogModel();
            day.Date = dc.TodayDate;
            log.Days.Add(day);
        }
        day.StepCount = dc.CurStepId;
        day.StarCount = dc.CurStepId >= 5 ? 3 : dc.CurStepId >= 3 ? 2 : 1;
        ProfileHelper.SaveDCLog(key, log);
    }
}
