// Map and levels.
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>
/// OpenMap starts a new player, sets the saved level id and opens the map, so each test begins on
/// the map with chosen progress.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Finds a level button by object name, inactive ones included; Single throws unless exactly
    /// one matches.
    /// </summary>
    static ButtonOnSeasonPanel Button(int n)
    {
        return UnityEngine.Object.FindObjectsOfType<ButtonOnSeasonPanel>(true).Single(b => b.name == "Level" + n);
    }

    void OpenMap(int levelId)
    {
        StartNew();
        // Set after StartNew and before Play, so the map draws its buttons from this id.
        GameManager.Profile.Game.LevelId = levelId;
        Run("click UiBtnHandler.Play");
    }

    [Theory]
    [InlineData(8, "بخش بازی روزانه فعال گردید.", StorageManager.DcStartState)]
    [InlineData(12, "بخش استاد میرزا فعال گردید.", StorageManager.CrossyStartState)]
    public void MapButtonsAndUnlockMessageOnce(int levelId, string text, string key)
    {
        // Reaching level id 8 or 12 opens a side mode: its message shows when the map opens, its
        // state key is saved as 1, and reopening the map shows no dialog again.
        OpenMap(levelId);
        Assert.Equal(Button(1).UnlockImg, Button(1).ButtonImg.sprite);
        // Level ids count from 0 while buttons count from 1, so with id n the button n+1 is
        // current and n+2 is locked; button 3 below opens id 2 and shows 3.
        Assert.True(Button(levelId + 1).Current);
        Assert.Equal(Button(levelId + 2).LockImg, Button(levelId + 2).ButtonImg.sprite);
        Assert.Equal(text.faConvert(), Dialog?.Split('\n')[0]);
        Assert.Equal(1, StorageManager.Load(key, 0));
        Run("click MessageMenu.OnYes");
        Run("back");
        Run("click UiBtnHandler.Play");
        Assert.Null(Dialog);
        Run("click Level3.CallBtn");
        Assert.IsType<LevelManager>(Top);
        Assert.Equal("3", Get<LevelManager>().LevelNumber.text);
        Assert.Equal(2, Get<LevelManager>().CurLevel.LevelId);
    }

    [Fact]
    public void LockedLevelDoesNotStart()
    {
        OpenMap(1);
        // With level id 1 button 5 lies past the current one, so clicking it leaves the map on
        // top.
        Run("click Level5.CallBtn");
        Assert.IsType<MapHandler>(Top);
    }

    [Fact]
    public void CurrentLevelKeepsOtherTweens()
    {
        OpenMap(0);
        bool done = false;
        // An unrelated tween started before CurrentLevel still finishes within a second, showing
        // that CurrentLevel leaves other objects' tweens running.
        new GameObject("other").transform.DOScale(2f, 0.5f).OnComplete(() => done = true);
        Button(1).CurrentLevel();
        Run("wait 1");
        Assert.True(done);
    }

    [Theory]
    [InlineData(-5, 2)]
    [InlineData(5, 0)]
    [InlineData(-0.5, 1)]
    public void SeasonSwipe(double to, int season)
    {
        OpenMap(0);
        // The first drag moves to season 1; the second drag's value then picks the season: -5 goes
        // on to 2, 5 back to 0, and -0.5 stays at 1. The first button reads 1, 16 or 31 for
        // seasons 0, 1 and 2.
        Run("drag SwapSystem 0 -5");
        Run("drag SwapSystem 0 " + to);
        Assert.Equal(season, GameManager.SelectedSeasonDb.SeasonId);
        Assert.Equal(season == 0 ? "1" : season == 1 ? "16" : "31", Button(1).numberLvl.text);
    }

    [Fact]
    public void DragWhileSlidingStays()
    {
        OpenMap(0);
        Run("drag SwapSystem 0 -5");
        // With the slide marked as still running, a further drag is ignored and season 1 stays.
        Run("type LevelMenu.AnimateRun true");
        Run("drag SwapSystem 0 0.2");
        Assert.Equal(1, GameManager.SelectedSeasonDb.SeasonId);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RatePrompt(bool rate)
    {
        OpenMap(5);
        int before = Coins;
        // Starting level 4 with level id 5 brings the rate prompt first; either answer still opens
        // the level afterwards.
        Run("click Level4.CallBtn");
        Assert.Equal(Fa("به ما رای بدید"), Dialog);
        Run(rate ? "click MessageMenu.OnYes" : "click MessageMenu.OnNo");
        if (rate)
        {
            Assert.True(Logged("[store] rate " + GameManager.GamePackageName));
            // The 20 coin reward comes only once the game is paused and resumed, as on returning
            // from the store, and Rated true is saved with it.
            Run("pause");
            Run("resume");
            Assert.Equal(before + 20, Coins);
            Assert.Contains("\"Rated\":true", StorageManager.Load(StorageManager.RateLog, ""));
            Assert.Equal(Fa("سکه دریافت شد ") + 20, Dialog);
            Run("click MessageMenu.OnYes");
        }
        Assert.IsType<LevelManager>(Top);
        Assert.Equal("4", Get<LevelManager>().LevelNumber.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OneTimeOffer(bool buy)
    {
        OpenMap(0);
        // A new player's first level brings the one-time offer; buying logs a purchase for its
        // item and keeps the level closed, and either way the showing is recorded for season 0,
        // level 0.
        Run("click Level1.CallBtn");
        Assert.Equal(Fa("خرید"), Get<MessageMenu>().YesLabel);
        var panel = UnityEngine.Object.FindObjectOfType<OneTimeOfferMenu>(true);
        Assert.Equal("1536", panel.CoinLabel.text);
        Assert.Equal("4000", panel.PriceLabel.text);
        Run(buy ? "click MessageMenu.OnYes" : "click MessageMenu.OnNo");
        Assert.Equal(buy, Logged("itemId=item_test&ver=1.8&pt=OneTimeOffer"));
        Assert.Equal(buy, !(Top is LevelManager));
        Assert.Contains(GameManager.Profile.RateLog.RateShowPromtLog, a => a.SeasonId == 0 && a.LevelId == 0);
    }

    [Fact]
    public void PromptStartedByFinishingCallbackResumes()
    {
        OpenMap(0);
        var alarms = Get<StartLevelAlarmManager>();
        bool done = false;
        // A second offer started from the first one's finishing callback must still run its own
        // callback once both are declined.
        alarms.ShowOneTimeOffer(4, 14, () => alarms.ShowOneTimeOffer(4, 14, () => done = true));
        Run("click MessageMenu.OnNo");
        Run("click MessageMenu.OnNo");
        Assert.True(done);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LevelWon(bool flight)
    {
        // Level 2 is won for 10 coins. With flight the coins are taken by CoinGetReward, otherwise
        // BackFinishBtn credits them; the total rises by exactly 10 either way, the encoded level
        // id becomes 2 and button 3 is current. Replaying shows the repeat view and pays nothing
        // more.
        OpenMap(1);
        Run("click Level2.CallBtn");
        int before = Coins;
        Run("click VictoryPanel.PopupVictory");
        var v = Get<VictoryPanel>();
        Assert.Equal("2", v.levelText.text);
        Assert.Equal("+10", v.CoinAmount.text);
        Assert.True(v.RewardAssetForLatestLevelWin.activeSelf);
        if (flight)
        {
            Run("click VictoryPanel.CoinGetReward");
            Assert.Equal(before + 10, Coins);
        }
        Run("click VictoryPanel.BackFinishBtn");
        Assert.Equal(before + 10, Coins);
        Assert.IsType<MapHandler>(Top);
        Assert.True(Button(3).Current);
        Assert.Equal("2", StorageManager.Decode(StorageManager.EnLevelId, null));
        Run("click Level2.CallBtn");
        Run("click VictoryPanel.PopupVictory");
        Assert.True(v.RepeatVictory.activeSelf);
        Run("click VictoryPanel.CoinGetReward");
        Run("click VictoryPanel.BackFinishBtn");
        Assert.Equal(before + 10, Coins);
        Assert.True(Button(3).Current);
    }

    [Theory]
    [InlineData("map")]
    [InlineData("dc")]
    [InlineData("campaign")]
    [InlineData("crossy")]
    public void Abandon(string mode)
    {
        OpenMap(1);
        Run("click Level2.CallBtn");
        // The first back opens the abandon popup settled at y 0, the second closes it, and a third
        // back comes before the abandon click.
        var popup = Get<LevelManager>().AnimationAnduiHandler.abandon;
        Run("back");
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(0, popup.transform.localPosition.y, 3);
        Run("back");
        Assert.False(popup.gameObject.activeSelf);
        Run("back");
        // The mode flags are set only after the level opened, so they change just where abandon
        // leads: map, daily calendar, main menu when the challenge is active but not daily, or the
        // side mode's main menu.
        Linker.Link.ChallengeLevelMg.DcIsActive = mode == "dc" || mode == "campaign";
        Linker.Link.ChallengeLevelMg.IsDC = mode == "dc";
        Linker.Link.CrossyLevelHandler.IsCrossy = mode == "crossy";
        Run("click AbandonInGame.AbandonBtn");
        Assert.False(popup.gameObject.activeSelf);
        var menu = mode == "map" ? typeof(MapHandler) : mode == "dc" ? typeof(DcCalendarMenu)
            : mode == "campaign" ? typeof(MainMenu) : typeof(AmirzaPlusMainMenu);
        Assert.True(Commands.FindComponent(menu).gameObject.activeInHierarchy);
        Assert.False(Get<LevelManager>().gameObject.activeSelf);
    }

    [Fact]
    public void CrossyInvitePrompt()
    {
        StartRegistered();
        int calls = 0;
        // At level 9 the invite prompt opens; accepting shares a text holding the user's invite
        // code and runs the callback once.
        Linker.Link.RateMg.CheckOnStartCrossyLevel(9, () => calls++);
        SceneBuilder.Settle();
        Assert.IsType<InviteMessageMenu>(Top);
        Run("click InviteMessageMenu.OnAcceptClick");
        Assert.True(Logged("[share]"));
        Assert.True(Logged(Server.Users[0].InviteCode));
        Assert.Equal(1, calls);
        // Later starts at 9 and 10 run the callback at once without a prompt, taking calls from 1
        // to 3.
        Linker.Link.RateMg.CheckOnStartCrossyLevel(9, () => calls++);
        Linker.Link.RateMg.CheckOnStartCrossyLevel(10, () => calls++);
        Assert.Equal(3, calls);
        // At 29 the prompt comes again; rejecting still runs the callback, returns to the main
        // menu, and 29 is found in the saved profile read with the MusicalName value.
        Linker.Link.RateMg.CheckOnStartCrossyLevel(29, () => calls++);
        Run("click InviteMessageMenu.OnRejectClick");
        Assert.Equal(4, calls);
        Assert.IsType<MainMenu>(Top);
        Assert.Contains("29", StorageManager.De(StorageManager.CrossyProfile, "", Linker.Link.Sound.MusicalName));
    }

    [Fact]
    public void PointsAndHats()
    {
        StartNew();
        var points = Get<PointManager>();
        // A new player gets no level-up; with 33 points in season 1 the first hat is reached, the
        // level is stored encoded as 1 and the last score reads 33.
        Assert.Null(points.LevelUpCheck());
        GameManager.Profile.Game.SeasonId = 1;
        GameManager.Profile.Game.Point = 33;
        Assert.Equal("Hat/Hat_1", points.LevelUpCheck().Hat.name);
        Assert.Equal(1, points.GetCurLevel());
        Assert.Equal("1", StorageManager.Decode(StorageManager.EnLevel, null));
        Assert.Equal("Hat/Hat_1", points.PLayerCurentPoint().Hat.name);
        Assert.Equal(33, points.GetLastScore());
    }
}
