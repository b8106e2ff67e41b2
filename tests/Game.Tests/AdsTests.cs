// Jobs 25-26: rewarded video and native banner.
using System;
using TapsellPlusSDK;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    VideoAdsBtnHandler OpenDailyReward(params string[] settings)
    {
        StartNew(settings);
        Run("click DailyRewardMenu.InitAndShowMenu -");
        return Get<VideoAdsBtnHandler>();
    }

    [Fact]
    public void J25_RewardedVideo()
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

    [Theory]
    [InlineData(true, "برای دریافت جایزه باید ویدیو را>تا انتها ببینید")]
    [InlineData(false, "در حال حاضر ویدیویی موجود نیست.>لطفا بعدا تلاش کنید")]
    public void J25_VideoErrors(bool early, string text)
    {
        var btn = OpenDailyReward();
        int before = Coins;
        TapsellPlus.CloseBeforeReward = early;
        TapsellPlus.NoFill = !early;
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Assert.Equal(text.FaConvertWithLine(), Dialog);
        Assert.Equal(before, Coins);
        Assert.True(btn.VideoAdsBt.interactable);
    }

    [Fact]
    public void J25_OverLimitLocksWithCountdown()
    {
        var btn = OpenDailyReward("--adsLimit", "2");
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        int before = Coins;
        Run("click VideoAdsBtnHandler.OnVideoAdClick");
        Assert.Equal(before, Coins);
        Assert.True(btn.TimerLabel.gameObject.activeSelf);
        Assert.Matches(@"^\d+:\d+:\d+$", btn.TimerLabel.text);
        Assert.False(btn.VideoAdsBt.interactable);
        Assert.Contains("UnlockAdsTimestamp", StorageManager.Load(StorageManager.Gift, ""));
        GameManager.Profile.Gift.UnlockAdsTimestamp = VideoAdsManager.ConvertToUnixTimestamp(DateTime.UtcNow) + 3;
        btn.Check();
        Run("wait 3");
        Assert.False(btn.TimerLabel.gameObject.activeSelf);
        Assert.True(btn.VideoAdsBt.interactable);
    }

    [Fact]
    public void J26_NativeBanner()
    {
        StartNew();
        var handler = Get<NativeBannerHandler>();
        var menu = Get<BannerMenu>();
        var ad = new TapsellNativeBannerAd { adId = "x", title = "عنوان", description = "d", callToAction = "باز کن" };
        Assert.False(menu.CheckAd(ad));
        Assert.Contains("design tapsell:nativeBanner:noIcon:id_x:v1.8", GameAnalyticsSDK.GameAnalytics.Events);
        ad.icon = new Texture2D();
        Assert.False(menu.CheckAd(ad));
        Assert.Contains("design tapsell:nativeBanner:noBanner:id_x:v1.8", GameAnalyticsSDK.GameAnalytics.Events);
        ad.portraitBannerImage = new Texture2D();
        Assert.True(menu.CheckAd(ad));
        handler.Ad = ad;
        menu.InitAndShow(handler);
        Assert.IsType<BannerMenu>(Top);
        Assert.Equal(Fa("عنوان"), menu.Title.text);
        Assert.Equal(Fa("باز کن"), menu.BtnLabel.text);
        Assert.Same(ad.portraitBannerImage, menu.Banner.texture);
        Assert.Same(ad.icon, menu.Icon.texture);
        Assert.Equal(470, menu.CloseBtn.localPosition.y, 3);
        Run("click BannerMenu.OnBannerClick");
        Assert.Contains("design tapsell:nativeBanner:click:id_x:v1.8", GameAnalyticsSDK.GameAnalytics.Events);
        Run("back");
        Assert.Null(handler.Ad);
        Assert.IsType<MainMenu>(Top);
    }
}
