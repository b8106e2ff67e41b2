// The rules the game rests on: text shaping, storage, purchase counts, init branches, offers,
// the ad clock and the invite bar.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Each row gives input text and the exact string Fix returns, covering single and joined
    /// letters, parentheses, a number, {0} placeholders and Latin words.
    /// </summary>
    [Theory]
    [InlineData("ب", "\uFE8F")]
    [InlineData("ببب", "\uFE90\uFE92\uFE91")]
    [InlineData("بیب", "\uFE90\uFBFF\uFE91")]
    [InlineData("دب", "\uFE8F\uFEA9")]
    [InlineData("بلا", "\uFEFC\uFE91")]
    [InlineData("لأ", "\uFEF7")]
    [InlineData("گرم", "\uFEE1\uFEAE\uFB94")]
    [InlineData("بء", "\uFE80\uFE8F")]
    [InlineData("(ب)", "(\uFE8F)")]
    [InlineData("ب 2019", "۲۰۱۹ \uFE8F")]
    [InlineData("ب {0}", "{0} \uFE8F")]
    [InlineData("ب {0} ab cd", "ab cd {0} \uFE8F")]
    [InlineData("بَب", "\uFE90\uFE91")]
    public void ArabicFixerShapesAndOrders(string text, string shown)
    {
        Assert.Equal(shown, ArabicSupport.ArabicFixer.Fix(text));
    }

    [Fact]
    public void StorageEncodingsRoundTripAndDefaults()
    {
        StartNew();
        // Encode stores plain Base64 of the UTF-8 bytes, so the stored value can be rebuilt here;
        // En with a password stores something else that De reads back with the same password.
        StorageManager.Encode("k1", "سلام 12");
        Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("سلام 12")), PlayerPrefs.GetString("k1", null));
        Assert.Equal("سلام 12", StorageManager.Decode("k1", null));
        StorageManager.En("k2", "{\"a\":1}", "pw");
        Assert.NotEqual(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"a\":1}")), PlayerPrefs.GetString("k2", null));
        Assert.Equal("{\"a\":1}", StorageManager.De("k2", null, "pw"));
        // Missing keys give back the default passed in, and an empty JSON string gives null.
        Assert.Equal("d", StorageManager.Decode("none", "d"));
        Assert.Equal("d", StorageManager.De("none", "d", "pw"));
        Assert.Null(StorageManager.FromJson<Profile>(""));
        Assert.Equal(5, StorageManager.Load("none", 5));
        GameManager.Profile.Game.CurSeasonLog.SerializableList.Add(3);
        GameManager.SelectedSeasonDb = SeasonDb.Load(2);
        // SaveSeasonLog files the current log under the selected season, 2, so only season 2 reads
        // back [3].
        ProfileHelper.SaveSeasonLog();
        Assert.Equal(new List<int> { 3 }, ProfileHelper.GetSeasonLog(2).SerializableList);
        Assert.Empty(ProfileHelper.GetSeasonLog(1).SerializableList);
    }

    /// <summary>
    /// Builds a purchase token; the purchase type is kept as its int.
    /// </summary>
    static TokenClass T(string sku, bool check, bool offer = false, PurchaseTypeEnum type = PurchaseTypeEnum.StoreRegular)
    {
        return new TokenClass { Sku = sku, IsCheck = check, Offer = offer, PurchaseType = (int)type };
    }

    [Fact]
    public void PurchaseCountsAndBestSku()
    {
        StartNew();
        var refs = new List<string> { "a", "b", "c" };
        GameManager.Profile.Wallet.UserTokens = new List<TokenClass>
        {
            T("a", true), T("b", false), T("b", true, false, PurchaseTypeEnum.Discount), T("c", true, true), T("na", false), T("na", true)
        };
        // These counts match counting checked tokens only: one per ref although b has an unchecked
        // token too, and 4 in all; one token is of the discount type.
        Assert.Equal(new[] { "1", "1", "1" }, SoomlaAccess.GetPurchaseCount(refs));
        Assert.Equal("4", SoomlaAccess.GetAllPurchaseCount());
        Assert.Equal("2", SoomlaAccess.GetOldPurchaseCount());
        Assert.Equal(1, SoomlaAccess.GetPurchaseCount(PurchaseTypeEnum.Discount));
        // b is the best SKU among the refs and a SKU with no token gives an empty string; once
        // SetOfferChecked marks the refs none is left and Offer true is saved.
        Assert.Equal("b", SoomlaAccess.GetBestPurchaseSKU(refs));
        Assert.Equal("", SoomlaAccess.GetBestPurchaseSKU(new List<string> { "x" }));
        SoomlaAccess.SetOfferChecked(refs);
        Assert.Equal("", SoomlaAccess.GetBestPurchaseSKU(refs));
        Assert.Contains("\"Offer\":true", StorageManager.Load(StorageManager.UserTokens, ""));
        GameManager.Profile.Wallet.Coin = 300;
        // From 300 coins this call leaves 0, not a negative count, in the wallet, the label and
        // the encoded store.
        SoomlaAccess.SetCoin(500, true, false);
        Assert.Equal(0, Coins);
        Assert.Equal("0", Get<CoinsIngamePanel>().CoinLabel.text);
        Assert.Equal("0", StorageManager.Decode(StorageManager.EnCoin, null));
    }

    [Fact]
    public void InitRequestsShareOneReply()
    {
        StartNew();
        int a = 0, b = 0;
        Action<ResponseStatusClass> ca = s => a++;
        var net = Linker.Link.Network;
        // Three calls before the reply: the callback passed twice runs once, the other once, the
        // server sees two init requests, and afterwards none is running and the config is set.
        net.StartRequest(false, ca);
        net.StartRequest(true, s => b++);
        net.StartRequest(false, ca);
        SceneBuilder.Settle();
        Assert.Equal(2, Hits("/users/app/init"));
        Assert.Equal(1, a);
        Assert.Equal(1, b);
        Assert.False(net.StartRequestIsRunning);
        Assert.True(net.ClientConfigInit);
    }

    [Fact]
    public void NewUserOfferRemindersAndExpiry()
    {
        StartNew();
        var offers = Linker.Link.SpecialOfferHandler;
        var offer = new SpecialOfferClass { oid = "0", id = "item_9", et = 7200, cc = "1680", pr = "7000", ty = 5, ln = new[] { 3600, 600, 9000 } };
        // Now is 1000, so the relative expiry 7200 becomes 8200 and the stored expiry key is 1000
        // + 7200 + 432000. Each reminder falls ln seconds before the end: 7200 - 3600 = 3600 and
        // 7200 - 600 = 6600, while 9000 would give -1800 and is not scheduled.
        offers.AddNewUserOffer(1000, offer, true);
        Assert.Equal(8200, offer.et);
        Assert.Equal((1000 + 7200 + 432000).ToString(), StorageManager.Load(StorageManager.OffsetUserOfferExpireTimeKey, null));
        Assert.Contains("0", offers.GetSeenUserOfferKeys());
        Assert.True(Logged("in 3600s: فرصت استثنایی | تنها 1 ساعت تا پایان پیشنهاد ویژه باقیمانده است."));
        Assert.True(Logged("in 6600s: فرصت استثنایی | تنها 10 دقیقه تا پایان پیشنهاد ویژه باقیمانده است."));
        Assert.False(Logged("in -1800s"));
        Assert.Equal("0", StorageManager.Load(StorageManager.SpOfferCurKey, null));
        // At 9000 the offer, ending at 8200, is over: it stops and both its keys are removed.
        offers.CheckUserOfferExist(9000);
        Assert.False(offers.SpIsRunning);
        Assert.False(StorageManager.HasKey("0"));
        Assert.False(StorageManager.HasKey(StorageManager.SpOfferCurKey));
        offers.AddNewUserOffer(1000, new SpecialOfferClass { oid = "0", et = 7200, ty = 5, ln = new int[0], cc = "1" }, true);
        // A fresh offer added at 1000 ends at 8200, so at 2000 it runs with 6200 seconds left.
        offers.CheckUserOfferExist(2000);
        Assert.True(offers.SpIsRunning);
        Assert.Equal(6200, offers.SecondsLeft, 0);
        Assert.Equal("1", Linker.Link.SpecialOfferMenu.CoinLabel.text);
    }

    [Theory]
    [InlineData(0, 0, "1536", "4000")]
    [InlineData(4, 14, "1536", "4000")]
    [InlineData(6, 4, "2450", "8500")]
    [InlineData(9, 1, "6200", "17000")]
    [InlineData(11, 6, "11650", "35000")]
    [InlineData(14, 14, "24300", "75000")]
    [InlineData(19, 1, "27400", "86000")]
    [InlineData(0, 1, null, null)]
    [InlineData(4, 13, null, null)]
    public void OneTimeOfferPacks(int season, int level, string coins, string price)
    {
        // The manager is made with new, without starting the game; only listed season and level
        // pairs yield a pack, and others such as 0/1 and 4/13 give null.
        var pack = new StartLevelAlarmManager().PrepareOneTimeOffer(season, level);
        Assert.Equal(coins, pack == null ? null : pack.CoinCount);
        Assert.Equal(price, pack == null ? null : pack.Price);
    }

    [Theory]
    [InlineData(3725, "1:2:4")]
    [InlineData(59, "0:0:58")]
    [InlineData(86399, "23:59:58")]
    public void VideoLockClock(int seconds, string clock)
    {
        StartNew();
        Run("click DailyRewardMenu.InitAndShowMenu -");
        var btn = Get<VideoAdsBtnHandler>();
        // Waiting until the millisecond is 700 or less keeps a second boundary from passing before
        // the frame; the label then shows one second less than set, with unpadded fields: 3725 is
        // 1 h 2 m 5 s, shown 1:2:4.
        while (DateTime.UtcNow.Millisecond > 700)
            Thread.Sleep(20);
        GameManager.Profile.Gift.UnlockAdsTimestamp = VideoAdsManager.ConvertToUnixTimestamp(DateTime.UtcNow) + seconds;
        btn.Check();
        SceneBuilder.Frame();
        Assert.Equal(clock, btn.TimerLabel.text);
    }

    [Theory]
    [InlineData(1, 0.042f)]
    [InlineData(2, 0.25f)]
    [InlineData(3, 0.468f)]
    [InlineData(4, 0.686f)]
    public void InviteBarFollowsSteps(int step, float bar)
    {
        StartNew();
        // Only the first cycle's step is set; the icon before it shows passed and the icon at its
        // own index shows current.
        GameManager.Profile.NewOnline.vas_invite_status = new InviteByStepClass { cycle = { new InviteByStepInfoClass { step = step } } };
        Run("click InviteByStepMenu.InitAndShowMenu -");
        var m = Get<InviteByStepMenu>();
        Assert.Equal(bar, m.Bar.fillAmount, 3);
        Assert.Equal(m.PassIcon, m.StepIconsParent.GetChild(step - 1).GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal(m.CurIcon, m.StepIconsParent.GetChild(step).GetComponent<UnityEngine.UI.Image>().sprite);
    }
}
