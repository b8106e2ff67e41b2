// The daily challenge.
using System;
using System.Globalization;
using DTA;
using Xunit;

public class DailyTests : GameTest
{
    /// <summary>
    /// Month names in calendar order, indexed by PersianCalendar's month minus one.
    /// </summary>
    static readonly string[] Months = "فروردین اردیبهشت خرداد تیر مرداد شهریور مهر آبان آذر دی بهمن اسفند".Split(' ');

    DCHelper Dc { get { return Linker.Link.DCHelper; } }

    /// <summary>Today's log: steps done (and their stars) saved, then the calendar opened.</summary>
    void OpenCalendar(int steps)
    {
        StartNew();
        var log = new DCLogMonthModel();
        log.Days.Add(new DCDayLogModel { Date = Dc.TodayDate, StepCount = steps, StarCount = 2 });
        ProfileHelper.SaveDCLog(Dc.TodayMonthKey, log);
        // CurStepId matches the saved log, so the next step to play is stps[steps].
        Dc.CurStepId = steps;
        Run("click DcCalendarMenu.Active");
    }

    [Fact]
    public void Calendar()
    {
        OpenCalendar(3);
        var pc = new PersianCalendar();
        var today = VideoAdsManager.ConvertFromUnixTimestamp(Dc.TodayChallange.Ts);
        var cal = Get<DcCalendarMenu>();
        Assert.Equal(Fa(Months[pc.GetMonth(today) - 1]), cal.MonthLabel.text);
        // This is the grid column of day 1, so the grid starts on Saturday. A month starting on
        // Friday (DayOfWeek 5) gives column 6; one starting on Saturday (6) gives column 0.
        int first = ((int)pc.GetDayOfWeek(pc.ToDateTime(pc.GetYear(today), pc.GetMonth(today), 1, 0, 0, 0, 0)) + 1) % 7;
        var day = cal.Days[first + pc.GetDayOfMonth(today) - 1];
        Assert.Equal(pc.GetDayOfMonth(today).ToString(), day.DayNumber.text);
        Assert.Equal(cal.TwoStar, day.Star.sprite);
        // The cell just past the month's last day shows no number.
        Assert.False(cal.Days[first + pc.GetDaysInMonth(pc.GetYear(today), pc.GetMonth(today))].DayNumber.enabled);
        Assert.True(cal.TodaySign.gameObject.activeSelf);
        // With 3 steps done, 3 of the 5 step images are lit; the saved 2 stars light 2 of the 3
        // star images.
        Assert.Equal(new[] { true, true, true, false, false }, Array.ConvertAll(cal.StepImg, i => i.enabled));
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(cal.TodayStarsImg, i => i.enabled));
        // First visit: the welcome came after 3 s; the menu stayed locked until it closed.
        Assert.Equal("به بازی روزانه خوش آمدید".FaConvertWithLine(), Get<MessageMenu>().Title);
        Assert.False(cal.PlayBtn.interactable);
        Run("click MessageMenu.OnYes");
        Assert.True(cal.PlayBtn.interactable);
        // In another month the today sign is hidden. Two steps back from the next month land one
        // month before today.
        Run("click DcCalendarMenu.NextMonthBtn");
        Assert.Equal(Fa(Months[pc.GetMonth(pc.AddMonths(today, 1)) - 1]), cal.MonthLabel.text);
        Assert.False(cal.TodaySign.gameObject.activeSelf);
        Run("click DcCalendarMenu.PastMonthBtn");
        Run("click DcCalendarMenu.PastMonthBtn");
        Assert.Equal(Fa(Months[pc.GetMonth(pc.AddMonths(today, -1)) - 1]), cal.MonthLabel.text);
        Run("click DcCalendarMenu.PlayTodayEventBtn");
        Assert.IsType<LevelManager>(Top);
        // Play resumes at stps[3], the step after the 3 already done.
        Assert.Equal(Dc.TodayChallange.stps[3].ToString(), Get<LevelManager>().LevelNumber.text);
        Assert.True(Linker.Link.ChallengeLevelMg.IsDC);
    }

    /// <summary>
    /// With all 5 steps done, the play button is gray and playing shows the completion dialog. The
    /// shop button is hidden in the calendar and comes back on MainMenu.
    /// </summary>
    [Fact]
    public void AllDoneAndBack()
    {
        OpenCalendar(5);
        Run("click MessageMenu.OnYes");
        Assert.Equal(Get<DcCalendarMenu>().PlayGray, Get<DcCalendarMenu>().PlayBtn.image.sprite);
        Run("click DcCalendarMenu.PlayTodayEventBtn");
        Assert.StartsWith("شما مراحل امروز را با موفقیت".faConvert(), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.False(Get<TopBarHandler>().ShopBtn.gameObject.activeSelf);
        Run("back");
        Assert.IsType<MainMenu>(Top);
        Assert.True(Get<TopBarHandler>().ShopBtn.gameObject.activeSelf);
    }

    /// <summary>
    /// Starts with step-1 steps done and wins step `step`. The animation lights one more step
    /// image, adds 25 coins once (not again on back) and saves StepCount = step. Below 5 the next
    /// level is stps[step]; after step 5 the calendar returns. Stars are only checked when star is
    /// above zero.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 0)]
    [InlineData(5, 3)]
    public void StepWon(int step, int star)
    {
        OpenCalendar(step - 1);
        Run("click MessageMenu.OnYes");
        Run("click DcCalendarMenu.PlayTodayEventBtn");
        var p = UnityEngine.Object.FindObjectOfType<DailyChallengeVictoryPanel>(true);
        int before = Coins;
        p.PopUpDailyChallengeVictory(step, 25, "today");
        Assert.Equal("+25", p.CoinAmount.text);
        Assert.Equal(step - 1, Array.FindAll(p.StepImg, i => i.enabled).Length);
        p.StartAnimationManager();
        SceneBuilder.Wait(4);
        // The 4 s wait runs the animation, which must raise no exception.
        Assert.Empty(UnityEngine.PlayerLoop.Exceptions);
        Assert.Equal(step, Array.FindAll(p.StepImg, i => i.enabled).Length);
        Assert.Equal(before + 25, Coins);
        var sprites = new[] { p.NoneStar, p.OneStar, p.TwoStar, p.ThreeStar };
        if (star > 0)
            Assert.Equal(sprites[star], p.StarImg.sprite);
        Run("click DailyChallengeVictoryPanel.BackFinishBtn");
        Assert.Equal(before + 25, Coins);
        Assert.Equal(step, Dc.LoadMonth(Dc.TodayMonthKey).Days.Find(d => d.Date == Dc.TodayDate).StepCount);
        if (step < 5)
            Assert.Equal(Dc.TodayChallange.stps[step].ToString(), Get<LevelManager>().LevelNumber.text);
        else
            Assert.IsType<DcCalendarMenu>(Top);
    }
}
