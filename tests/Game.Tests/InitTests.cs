// The init reply.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test here starts the game against the test server, whose settings arguments shape the init
/// reply the client reads at start.
/// </summary>
public class InitTests : GameTest
{
    [Fact]
    public void RegisteredReplyQueuesMessagesDiscountAndAds()
    {
        // The settings give two messages split by '|', a campaign with its text, and a discount
        // that the shop asserts below read as item 2 at 900, formerly 1280.
        StartRegistered("--msg", "a|b", "--campaign", "c1|camp", "--discount", "2:900:1280");
        // The gift is set on the server only after the first start, so it reaches the client
        // through the next start's init reply.
        Server.Users[0].PendingGift = 50;
        int before = Coins;
        Restart();
        Assert.Equal(before + 50, Coins);
        Assert.EndsWith(Fa("سکه هدیه اضافه شد ") + " 50", Dialog);
        // The gift dialog comes first; closing it shows the daily reward menu, and only after that
        // is closed do the queued messages appear, followed by the campaign text.
        Run("click MessageMenu.OnYes");
        Assert.IsType<DailyRewardMenu>(Top);
        Run("back");
        Assert.Equal(Fa("a"), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.Equal(Fa("b"), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.Equal(Fa("camp"), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.Null(Dialog);
        var item = Get<ShopMenu>().shopsItem.First(i => i.idItem == 2);
        Assert.Equal("900", item.PriceLabel.text);
        Assert.Equal("1280", item.OldPriceLabel.text);
        Assert.True(Get<ShopMenu>().DiscountIcon.activeSelf);
        Assert.True(Get<TopBarHandler>().ShopBtn.interactable);
        var video = Get<VictoryPanel>().GetComponent<VideoAdsBtnHandler>();
        Assert.True(video.IsActive);
        Assert.Equal(5, video.AdsLimition);
        Assert.NotNull(Get<TapsellBannerHandler>().Ads);
    }

    [Fact]
    public void PaymentsOff()
    {
        Start(null, true, "--iapStatus", "0");
        Assert.False(Get<TopBarHandler>().ShopBtn.interactable);
        Assert.Equal(0, StorageManager.Load(StorageManager.IAPstatus, -1));
        Assert.False(SoomlaAccess.SoomlaInit);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ExpiredVersion(bool force)
    {
        // The '>' in the expiry text becomes a line break. After Yes a rate request is logged, and
        // only a forced expiry keeps a dialog up, even through back.
        Start(null, true, force ? "--forceExpired" : "--expired", "1.8", "--expiredText", "x>y");
        Assert.True(Get<GameManager>().IsExpire);
        Assert.Equal("x".faConvert() + "\n" + "y".faConvert(), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.True(Logged("rate " + GameManager.GamePackageName));
        Assert.Equal(force, Dialog != null);
        if (force)
        {
            Run("back");
            Assert.NotNull(Dialog);
        }
    }

    [Fact]
    public void ForbiddenLogsOut()
    {
        StartRegistered();
        // With the server's token changed, the stored one no longer matches, so the next start
        // unregisters the player; the replaces let a null or empty token pass the check.
        Server.Users[0].Token = "other";
        Restart();
        Assert.False(GameManager.Profile.NewOnline.IsRegister);
        Assert.DoesNotContain("token", StorageManager.Load(StorageManager.NewOnlineProfile, "") .Replace("\"token\":null", "").Replace("\"token\":\"\"", ""));
    }

    [Fact]
    public void NoServerGoesOnOffline()
    {
        Start(null, false);
        Assert.IsType<Onboarding>(Top);
        Assert.False(Get<NetworkManager>().StartRequestIsRunning);
        Assert.False(Get<NetworkManager>().ClientConfigInit);
    }
}
