using System;
using System.Collections.Generic;
using System.Globalization;
using DTA;
using UnityEngine;

/// <summary>
/// Today's daily challenge from the play server, the player's step in it and the month logs the
/// calendar reads. StartSeason and StartLevel mark the level after which the challenge unlocks.
/// </summary>
public class DCHelper : MonoBehaviour
{
    public const string MonthLogPrefix = "DcMonthLog";

    public int StartSeason;
    public int StartLevel;

    [HideInInspector]
    public DailyChallangeModel TodayChallange;
    [HideInInspector]
    public int CurStepId;

    private PersianCalendar Pc = new PersianCalendar();

    void Start()
    {
        Linker.Link.Server.PhpRequest<DailyChallangeModel>(NetworkConfig.DailyChallangeUrl, 30, OnChallangeRecive);
    }

    void OnChallangeRecive(DailyChallangeModel result, bool status, bool httpError)
    {
        if (!status)
            return;
        TodayChallange = result;
        DCDayLogModel today = LoadMonth(TodayMonthKey).Days.Find(x => x.Date == TodayDate);
        CurStepId = today == null ? 0 : today.StepCount;
    }

    /// <summary>
    /// The challenge's day as "yyyy-MM-dd", the form the calendar matches.
    /// </summary>
    public string TodayDate
    {
        get { return VideoAdsManager.ConvertFromUnixTimestamp(TodayChallange.Ts).Date.ToString("yyyy-MM-dd"); }
    }

    /// <summary>
    /// Month logs are kept per Persian year and month, as the calendar asks for them.
    /// </summary>
    public string TodayMonthKey
    {
        get
        {
            DateTime today = VideoAdsManager.ConvertFromUnixTimestamp(TodayChallange.Ts);
            return MonthLogPrefix + Pc.GetYear(today) + "-" + Pc.GetMonth(today);
        }
    }

    public DCLogMonthModel LoadMonth(string key)
    {
        return StorageManager.FromJson<DCLogMonthModel>(StorageManager.Decode(key, JsonUtility.ToJson(new DCLogMonthModel())));
    }

    public List<DCDayLogModel> LoadMonthLog(int year, int month)
    {
        return LoadMonth(MonthLogPrefix + year + "-" + month).Days;
    }

    /// <summary>
    /// Starts today's next step as a level, or opens the calendar when every step is done.
    /// </summary>
    public void CheckForStartNewStep()
    {
        if (CurStepId < TodayChallange.stps.Count)
        {
            int number = TodayChallange.stps[CurStepId];
            Linker.Link.InGameAnimCtrl.ThisLevelAmount = number.ToString();
            int seasonId = 0;
            while (number > SeasonDb.Load(seasonId).Levels.Count)
            {
                number -= SeasonDb.Load(seasonId).Levels.Count;
                seasonId++;
            }
            GameManager.SelectedSeasonDb = SeasonDb.Load(seasonId);
            Linker.Link.GameMg.StartNewLevel(GameManager.SelectedSeasonDb.Levels[number - 1].LevelId);
            Linker.Link.ChallengeLevelMg.DcIsActive = true;
            Linker.Link.ChallengeLevelMg.IsDC = true;
        }
        else
        {
            Menu<DcCalendarMenu>.Instance.Active();
        }
    }
}
