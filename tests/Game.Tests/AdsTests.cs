// Rewarded video and native banner.
using System;
using TapsellPlusSDK;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// Starts a new player with the given server arguments, opens the daily reward menu and returns
    /// its video button.
    /// </summary>
    VideoAdsBtnHandler OpenDailyReward(params string[] settings)
    {
        StartNew(settings);
        Run("click DailyRewardMenu.InitAndShowMenu -");
        return Get<VideoAdsBtnHandler>();
    }

    /// <summary>
    /// The reward is paid only after Settle. While the video is being checked, the label changes
    /// and the button is disabled. Afterwards coins rise by the 20 shown in CoinLabel, the seen
    /// callback fires once and the button is restored.
    /// </summary>
    [Fact]
    public void RewardedVideo()
    {
        var btn = OpenDailyReward();
        Assert.Equal(AdsTypeEnum.DailyReward, btn.AdsType);
        Assert.Equal("20", btn.CoinLabel.text);
        int seen = 0, before = Coins;
        Linker.Link.VideoAdsHandler.OnVideoSeenCallback += () => seen++;
        btn.OnVideoAdClick();
        Assert.Equal(Fa("در حال بررسی ویدیو"), btn.BtnLabel.text);
        Assert.False(btn.VideoAdsBt.interactable);
        SceneBuilder.Settle();
        Assert.Equal(before + 20, Coins);
        Assert.Equal(1, seen);
        Assert.Equal(Fa("مشاهده ویدیو"), btn.BtnLabel.text);
        Assert.True(btn.VideoAdsBt.interactable);
    }

    /// <summary>
    /// Closing the video early and having no video available each show their own dialog, pay
    /// nothing and leave the button usable.
    /// </summary>
    [Theory]
    [InlineData(true, "برای دریافت جایزه باید ویدیو را>تا انتها ببینید")]
    [InlineData(false, "در حال حاضر ویدیویی موجود نیست.>لطفا بعدا تلاش کنید")]
    public void VideoErrors(bool early, string text)
    {
        var btn = OpenDailyReward();
        int before = Coins;
        // The two flags are set as opposites, so each case triggers exactly one failure.
        TapsellPlus.CloseBeforeReward = early;
        TapsellPlus.NoFill = !early;
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Assert.Equal(text.FaConvertWithLine(), Dialog);
        Assert.Equal(before, Coins);
        Assert.True(btn.VideoAdsBt.interactable);
    }

    /// <summary>
    /// With adsLimit 2, the view at the first click and the one after the restart both count. The
    /// third click is over the limit: no coins, an h:m:s countdown, a locked button and
    /// UnlockAdsTimestamp saved to Gift storage.
    /// </summary>
    [Fact]
    public void OverLimitLocksWithCountdown()
    {
        OpenDailyReward("--adsLimit", "2");
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Restart();
        Run("click DailyRewardMenu.InitAndShowMenu -");
        var btn = Get<VideoAdsBtnHandler>();
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        int before = Coins;
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Assert.Equal(before, Coins);
        Assert.True(btn.TimerLabel.gameObject.activeSelf);
        Assert.Matches(@"^\d+:\d+:\d+$", btn.TimerLabel.text);
        Assert.False(btn.VideoAdsBt.interactable);
        Assert.Contains("UnlockAdsTimestamp", StorageManager.Load(StorageManager.Gift, ""));
        // The unlock time is moved to 3 s from now, and Check picks it up, so the countdown ends
        // within the following wait 3.
        GameManager.Profile.Gift.UnlockAdsTimestamp = VideoAdsManager.ConvertToUnixTimestamp(DateTime.UtcNow) + 3;
        btn.Check();
        Run("wait 3");
        Assert.False(btn.TimerLabel.gameObject.activeSelf);
        Assert.True(btn.VideoAdsBt.interactable);
    }

    /// <summary>
    /// The banner handler is active after start. BannerMenu shows the ad's title, banner and icon
    /// and puts its close button at y 295. A click logs an analytics event with the ad id, and back
    /// clears the ad and hides the handler.
    /// </summary>
    [Fact]
    public void NativeBanner()
    {
        StartNew();
        var handler = Get<NativeBannerHandler>();
        var menu = Get<BannerMenu>();
        Assert.True(handler.gameObject.activeSelf);
        var ad = handler.Ad;
        Run("click BannerMenu.InitAndShow BannerBtn");
        Assert.IsType<BannerMenu>(Top);
        Assert.Equal(Fa("Ad title"), menu.Title.text);
        Assert.Same(ad.landscapeBannerImage, menu.Banner.texture);
        Assert.Same(ad.icon, menu.Icon.texture);
        Assert.Equal(295, menu.CloseBtn.localPosition.y, 3);
        Run("click BannerMenu.OnBannerClick");
        Assert.Contains("design tapsell:nativeBanner:click:id_" + ad.adId + ":v1.8", GameAnalyticsSDK.GameAnalytics.Events);
        Run("back");
        Assert.Null(handler.Ad);
        Assert.False(handler.gameObject.activeSelf);
        Assert.IsType<MainMenu>(Top);
    }

    /// <summary>
    /// NoImages is set before start, so the handler logs noIcon and stays hidden. CheckAd refuses
    /// an ad with only an icon, logging noBanner with id_notSet because adId is unset, and accepts
    /// it once a portrait banner is added.
    /// </summary>
    [Fact]
    public void IncompleteAdsRefused()
    {
        Start(() => TapsellPlus.NoImages = true);
        Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events, e => e.StartsWith("design tapsell:nativeBanner:noIcon:id_ad-"));
        Assert.Null(Get<NativeBannerHandler>().Ad);
        Assert.False(Get<NativeBannerHandler>().gameObject.activeSelf);
        var ad = new TapsellNativeBannerAd { icon = new Texture2D() };
        Assert.False(Get<BannerMenu>().CheckAd(ad));
        Assert.Contains("design tapsell:nativeBanner:noBanner:id_notSet:v1.8", GameAnalyticsSDK.GameAnalytics.Events);
        ad.portraitBannerImage = new Texture2D();
        Assert.True(Get<BannerMenu>().CheckAd(ad));
    }
}
