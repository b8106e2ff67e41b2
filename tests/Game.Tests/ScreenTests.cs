// Other screens and parts.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void SoundAndSettings()
    {
        StartNew();
        var sound = SoundManager.Manager;
        // Music then sound are turned off: both sources mute, both buttons show mute sprites and
        // Music is stored as 0; the PlayerPrefs defaults are the opposite values, so a real write
        // is what is checked.
        Run("click UiBtnHandler.MusicSettingBtn");
        Run("click UiBtnHandler.SoundSettingBtn");
        Assert.True(sound.BackSound.mute && sound.EnvSound.mute);
        Assert.Equal(sound.MuteMusicSprite, sound.MusicBtnMenu.sprite);
        Assert.Equal(sound.MuteSoundSprite, sound.SoundBtnMenu.sprite);
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
        // A second sound click turns only the sound back on and stores Sound as 1.
        Run("click UiBtnHandler.SoundSettingBtn");
        Assert.False(sound.EnvSound.mute);
        Assert.Equal(sound.SoundSprite, sound.SoundBtnMenu.sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound", 0));
        var anim = Linker.Link.UiButton.Setting;
        Run("click UiBtnHandler.SettingBtn");
        Assert.Equal("SettingOn", anim.playedClip);
        Run("click UiBtnHandler.SettingBtn");
        Assert.Equal("SettingOff", anim.playedClip);
        // Opening the setting over the profile menu and pressing its back button plays SettingOff
        // and ends on the main menu.
        Run("click ProfileMenu.InitAndShowMenu");
        Run("click UiBtnHandler.SettingBtn");
        Run("click UiBtnHandler.BackSettingBtn");
        Assert.Equal("SettingOff", anim.playedClip);
        Assert.IsType<MainMenu>(Top);
        Run("click UiBtnHandler.Play");
        Run("click Level1.CallBtn");
        // No declines the one-time offer that comes before level 1, so the level opens.
        Run("click MessageMenu.OnNo");
        // Once the level is finished the setting button no longer opens the panel; the last clip
        // stays SettingOff.
        Get<LevelManager>().LevelFinished = true;
        Run("click UiBtnHandler.SettingBtn");
        Assert.Equal("SettingOff", anim.playedClip);
    }

    [Fact]
    public void TopBar()
    {
        StartNew();
        var bar = Get<TopBarHandler>();
        Assert.True(bar.ShopBtn.interactable);
        Assert.True(bar.ShopBtn.transform.GetChild(0).gameObject.activeSelf);
        // A failed payment init disables the shop button and hides its first child.
        SoomlaAccess.OnZarinpalInit(false);
        Assert.False(bar.ShopBtn.interactable);
        Assert.False(bar.ShopBtn.transform.GetChild(0).gameObject.activeSelf);
        // SetTopBar(true, false) closes an open setting panel, hides the shop and shows the
        // setting button; DisableTopBar switches both buttons' enabled state together.
        Linker.Link.UiButton.SettingBtn();
        bar.SetTopBar(true, false);
        Assert.Equal("SettingOff", Linker.Link.UiButton.Setting.playedClip);
        Assert.False(bar.ShopBtn.gameObject.activeSelf);
        Assert.True(bar.SettingBtn.gameObject.activeSelf);
        bar.DisableTopBar(true);
        Assert.False(bar.SettingBtn.enabled || bar.ShopBtn.enabled);
        bar.DisableTopBar(false);
        Assert.True(bar.SettingBtn.enabled && bar.ShopBtn.enabled);
    }

    [Fact]
    public void LoadingPanel()
    {
        StartNew();
        var panel = UnityEngine.Object.FindObjectOfType<LoadingPanel>(true);
        // A Show while already shown keeps the first label, and back while it is up opens no
        // dialog.
        panel.Show("صبر");
        Assert.Equal(Fa("صبر"), panel.Label.text);
        panel.Show("دیگر");
        Assert.Equal(Fa("صبر"), panel.Label.text);
        Run("back");
        Assert.Null(Dialog);
        panel.Hide();
        Assert.False(panel.gameObject.activeSelf);
        // Show with no text uses DefaultLabel; with the panel hidden, back brings the exit
        // question.
        panel.Show();
        Assert.Equal(Fa(panel.DefaultLabel), panel.Label.text);
        panel.Hide();
        Run("back");
        Assert.Equal(Fa("آیا قصد خروج از بازی را دارید؟"), Dialog);
    }

    [Theory]
    [InlineData(true, 42)]
    [InlineData(false, 42)]
    [InlineData(true, 0)]
    public void CampaignPopup(bool registered, int score)
    {
        if (registered)
            StartRegistered();
        else
            StartNew();
        Run("click CampaignMenu.InitAndShowMenu -");
        var camp = Get<CampaignMenu>();
        // The '>' in the message becomes a line break, and the score goes into the formatted
        // label.
        camp.Init("عنوان", "پیام>دوم", 30, score);
        Assert.Equal(Fa("عنوان"), camp.TitleLabel.text);
        Assert.Equal("پیام>دوم".FaConvertWithLine(), camp.MsgLabel.text);
        Assert.Equal(string.Format(Fa("امتیاز شما{0} :"), score), camp.ScoreLabel.text);
        // Sharing is offered only to a registered player with a score above 0, and the score row's
        // left padding is -229 with the button and -141 without.
        bool share = registered && score > 0;
        Assert.Equal(share, camp.ShareScoreBtn.activeSelf);
        Assert.Equal(share ? -229 : -141, camp.ScoreLabel.transform.parent.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>().padding.left);
        if (!share)
            return;
        // Sharing logs exactly one share entry holding the score and the game page link.
        Run("click CampaignMenu.OnShareScoreClick");
        var e = OutsideEffects.Log.Single(l => l.StartsWith("[share]"));
        Assert.Contains("42", e);
        Assert.Contains(GiftMenu.GamePageUrl, e);
    }

    static void SetCycles(params InviteByStepInfoClass[] cycles)
    {
        GameManager.Profile.NewOnline.vas_invite_status = new InviteByStepClass { cycle = cycles.ToList() };
    }

    /// <summary>
    /// Sprite of the step icon at index i in the open invite menu.
    /// </summary>
    static Sprite Icon(int i)
    {
        return Get<InviteByStepMenu>().StepIconsParent.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite;
    }

    [Fact]
    public void InviteByStepGiftMessage()
    {
        StartNew();
        // The menu is first opened and closed with the default status, then reopened after the
        // cycle is set.
        Run("click InviteByStepMenu.InitAndShowMenu -");
        Run("back");
        SetCycles(new InviteByStepInfoClass { step = 3, temp_step = 1, gift = 50 });
        Run("click InviteByStepMenu.InitAndShowMenu -");
        var m = Get<InviteByStepMenu>();
        // At step 3 the bar fills to 0.468 as in InviteBarFollowsSteps and icons 0 to 2 show
        // passed; after the 50 coin gift is confirmed icon 3 is current, icon 4 next and the menu
        // stays on top.
        Assert.Equal(0.468f, m.Bar.fillAmount, 3);
        Assert.Equal(new[] { m.PassIcon, m.PassIcon, m.PassIcon }, Enumerable.Range(0, 3).Select(Icon));
        Assert.Equal(Fa("سکه هدیه اضافه شد ") + " 50", Dialog);
        Run("click MessageMenu.OnYes");
        Assert.Equal(m.CurIcon, Icon(3));
        Assert.Equal(m.NextIcon, Icon(4));
        Assert.IsType<InviteByStepMenu>(Top);
    }

    [Fact]
    public void FullCycleOpensChestAndMovesOn()
    {
        StartNew();
        SetCycles(new InviteByStepInfoClass { step = 5, temp_step = 1, gift = 100 });
        Run("click InviteByStepMenu.InitAndShowMenu -");
        // After a second a completed step 5 has opened the chest and filled the bar to 0.901, with
        // the 100 coin gift shown.
        SceneBuilder.Wait(1);
        var m = Get<InviteByStepMenu>();
        Assert.Equal("ChestVasOpen", m.Chest.playedClip);
        Assert.Equal(0.901f, m.Bar.fillAmount, 3);
        Assert.Equal(Fa("سکه هدیه اضافه شد ") + " 100", Dialog);
        // Yes closes the chest and adds a second cycle; the bar empties and the first icon is
        // current again.
        Run("click MessageMenu.OnYes");
        Assert.Equal("ChestVasClose", m.Chest.playedClip);
        Assert.Equal(2, Linker.Link.InviteMg.InviteByStepResult.cycle.Count);
        Assert.Equal(0, m.Bar.fillAmount);
        Assert.Equal(m.CurIcon, Icon(0));
        Assert.Equal(m.NextIcon, Icon(1));
    }

    [Fact]
    public void InGameHelpers()
    {
        StartNew();
        // The side mode's main menu opens with its character playing the intro state.
        Run("click UiBtnHandler.PlayPriderelPlus");
        Assert.IsType<AmirzaPlusMainMenu>(Top);
        Assert.Equal("Intro_Anim", Get<PlusCharacter>().CharacterAnimator.playedState);
        Run("back");
        Run("click UiBtnHandler.Play");
        Run("click Level1.CallBtn");
        Run("click MessageMenu.OnNo");
        var a = Get<AnouncmentGame>();
        // The announcement shows one of its strings and hides itself within 2.6 seconds.
        a.ShowAnouncment();
        Assert.Contains(a.textAnouncment.text, a.AnouncmentString);
        Assert.True(a.anouncment.gameObject.activeSelf);
        SceneBuilder.Wait(2.6f);
        Assert.False(a.anouncment.gameObject.activeSelf);
        int done = 0;
        var msg = UnityEngine.Object.FindObjectOfType<LearnMessage>(true);
        // LearnMessage shows its texts in turn, one per continue click, and after the last runs
        // the callback once and hides.
        msg.Show(() => done++, 100, "a", "b");
        Assert.Equal("a", msg.Message.text);
        msg.OnContinueClick();
        Assert.Equal("b", msg.Message.text);
        msg.OnContinueClick();
        Assert.Equal(1, done);
        Assert.False(msg.gameObject.activeSelf);
        var level = Get<LevelManager>();
        // The second character is moved to x 5; after 1.5 s the hand must be on its way, strictly
        // between 0.5 and 4.9 on x.
        level.AllMainCharsObj[1].transform.position = new Vector3(5, 0, 0);
        var hand = UnityEngine.Object.FindObjectOfType<LearnHand>(true);
        hand.Show(0, 1);
        SceneBuilder.Wait(1.5f);
        Assert.InRange(hand.Trans.position.x, 0.5f, 4.9f);
        hand.Close();
        Assert.False(hand.gameObject.activeSelf);
        var pointer = UnityEngine.Object.FindObjectOfType<LearnPointerHand>(true);
        // The pointer hand shows on a target transform and Close hides it.
        pointer.Show(level.AllMainCharsObj[1].transform, 2, 90);
        Assert.True(pointer.gameObject.activeSelf);
        pointer.Close();
        Assert.False(pointer.gameObject.activeSelf);
    }

    [Fact]
    public void ButtonsPulse()
    {
        StartNew();
        var play = UnityEngine.Object.FindObjectsOfType<TweenerBtn>(true).Single(b => b.name == "PlayBtn");
        var banner = Get<BannerBtnAnimation>();
        Assert.False(banner.IconStage.enabled);
        float max = 0;
        // Over 60 frames the play button's scale passes 1.1 at least once; the banner icon is off
        // at first and on with its background after 3 seconds.
        for (int i = 0; i < 60; i++)
        {
            SceneBuilder.Frame();
            max = Math.Max(max, play.transform.localScale.x);
        }
        Assert.True(max > 1.1f);
        SceneBuilder.Wait(3);
        Assert.True(banner.IconStage.enabled);
        Assert.True(banner.IconStageBg.activeSelf);
    }

    [Fact]
    public void PersianText()
    {
        // The '>' turns into a line break; in mixed text the Latin words and the digits, in
        // Persian form, come ahead of the shaped letters.
        Assert.Equal("\uFE90\uFEE4\uFEB3\n\uFEFB", "سمب>لا".FaConvertWithLine());
        Assert.Equal("abc ۱۲ \uFEE1\uFEFC\uFEB3", Fa("سلام abc 12"));
        Assert.Equal(" ab   \uFE8F ", ArabicSupport.ArabicFixer.Fix(" ab  ب ", false));
    }

    [Fact]
    public void Downloads()
    {
        StartNew();
        DownloadResponseClass got = null;
        bool ok = false;
        // Download returns the requested id and exactly the bytes of the bundle file placed beside
        // the test binaries.
        Linker.Link.Server.Download(7, 10, NetworkConfig.CrossyBundleUrl + "crossy", (r, s, e) => { got = r; ok = s; });
        SceneBuilder.Settle();
        Assert.True(ok);
        Assert.Equal(7, got.Id);
        Assert.Equal(System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "bundle/android/crossy/crossy")), got.Res);
        var handler = Get<AssetBundleHandler>();
        var hash = Hash128.Parse("ab12");
        // No cache exists for this hash at first; DownloadBundle shows the loading panel until
        // done, and afterwards the bundle is cached under the same URL and hash.
        Assert.False(handler.BundleCacheExist(NetworkConfig.CrossyBundleUrl + "crossy", hash));
        AssetBundle bundle = null;
        handler.DownloadBundle(NetworkConfig.CrossyBundleUrl, "crossy", hash, 0, 10, true, (s, b) => { ok = s; bundle = b; });
        Assert.True(Get<LoadingPanel>().gameObject.activeSelf);
        SceneBuilder.Settle();
        Assert.True(ok && bundle != null);
        Assert.False(UnityEngine.Object.FindObjectOfType<LoadingPanel>(true).gameObject.activeSelf);
        Assert.True(handler.BundleCacheExist(NetworkConfig.CrossyBundleUrl + "crossy", hash));
        // An unknown bundle name fails and leaves nothing to load locally.
        handler.DownloadBundle(NetworkConfig.CrossyBundleUrl, "none", hash, 0, 10, false, (s, b) => ok = s);
        SceneBuilder.Settle();
        Assert.False(ok);
        Assert.Null(handler.LoadLocalBundle("none"));
    }

    [Fact]
    public void SmallParts()
    {
        StartNew();
        // SafeInt adds by value and prints the sum as plain digits.
        var sum = new SafeInt(40) + new SafeInt(2);
        Assert.Equal(42, sum.GetValue());
        Assert.Equal("42", sum.ToString());
        Assert.Null(UnityEngine.Object.FindObjectOfType<HamrahAvalManager>(true));
        Assert.Null(UnityEngine.Object.FindObjectOfType<IrancellSDKmanager>(true));
        Run("click DailyRewardMenu.InitAndShowMenu -");
        var reward = Get<DailyRewardMenu>();
        // LockCancelAndBack makes back leave the daily reward menu open; CloseMenu(null, true)
        // clears the flag.
        reward.LockCancelAndBack = true;
        Run("back");
        Assert.IsType<DailyRewardMenu>(Top);
        reward.CloseMenu(null, true);
        Assert.False(reward.LockCancelAndBack);
    }
}
