// Shop and payments.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the shop and payment flows end to end: each test starts a game through GameTest helpers,
/// sends UI commands with Run, and checks scene objects, stored keys, logged side effects and the
/// fake Server. A purchase leaves the game as a logged payment URL. Pausing and then resuming
/// triggers the purchase check, and the tests steer its result by marking orders paid or clearing
/// GAME_SERVER. Other tests seed storage or pass startup flags to set up discounts, pending store
/// tokens and a special offer, then advance time with "wait".
/// </summary>
public class ShopTests : GameTest
{
    [Fact]
    public void ShopSlidesInAndOut()
    {
        StartNew();
        var shop = Get<ShopMenu>();
        Linker.Link.UiButton.ShopBtn();
        // After 0.2 seconds the slide-in is only partway done: the first item has started to scale
        // while the sixth is still at zero, and the menu is above its resting y of 0.
        SceneBuilder.Wait(0.2f);
        Assert.True(shop.shopsItem[0].transform.localScale.x > 0);
        Assert.Equal(0, shop.shopsItem[5].transform.localScale.x);
        Assert.True(shop.transform.localPosition.y > 1);
        SceneBuilder.Settle();
        Assert.IsType<ShopMenu>(Top);
        Assert.All(shop.shopsItem, i => Assert.Equal(1, i.transform.localScale.x, 3));
        Assert.Equal(0, shop.transform.localPosition.y, 3);
        // Going back hides the shop and leaves it at y -800.
        Run("back");
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal(-800, shop.transform.localPosition.y, 3);
        Run("click UiBtnHandler.Play");
        // With a level started and finished, the shop button must leave LevelManager on top
        // instead of opening the shop.
        Get<GameManager>().StartNewLevel(1);
        Get<LevelManager>().LevelFinished = true;
        Run("click UiBtnHandler.ShopBtn");
        Assert.IsType<LevelManager>(Top);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BuyOpensPaymentPage(bool registered)
    {
        if (registered)
            StartRegistered();
        else
            StartNew();
        Run("click ShopItem2.Buy");
        var u = Server.Users.Single();
        var url = OutsideEffects.Log.Single(e => e.StartsWith("[url]"));
        // Both cases must produce exactly one server user, whose id and device go into the URL
        // with pt=Normal.
        Assert.Contains("/app/play/1/payment/request.php?order=buy&ui=" + u.Id + "&di=" + u.Device + "&itemId=item_2&ver=1.8&pt=Normal", url);
    }

    [Fact]
    public void PaymentCheckOnResume()
    {
        StartRegistered();
        Run("click ShopItem2.Buy");
        Run("pause");
        // Resuming with no paid order shows the failure dialog.
        Run("resume");
        Assert.Equal(Fa("خرید انجام نشد."), Dialog);
        Run("click MessageMenu.OnYes");
        Run("click ShopItem2.Buy");
        Server.MarkPaid(Server.Users[0].Id, "item_2");
        int before = Coins;
        Run("pause");
        Run("resume");
        // Marking item_2 paid before resuming makes the check succeed and add 1280 coins.
        Assert.Equal(before + 1280, Coins);
        Assert.Equal(Fa("خرید موفق"), Get<MessageMenu>().Title);
        Assert.Equal(Fa("سکه اضافه شد ") + 1280, Dialog);
        Run("click MessageMenu.OnYes");
        Run("click ShopItem2.Buy");
        // With GAME_SERVER cleared, the check fails with a retry message. The order is then paid
        // and the server restored, so confirming retries the check and adds a second 1280, giving
        // before + 2560.
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Run("pause");
        Run("resume");
        Assert.Equal("بررسی خرید انجام نشد.>لطفا مجددا تلاش کنید".FaConvertWithLine(), Dialog);
        Server.MarkPaid(Server.Users[0].Id, "item_2");
        Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
        Run("click MessageMenu.OnYes");
        Assert.Equal(before + 2560, Coins);
    }

    [Fact]
    public void DiscountEnds()
    {
        StartRegistered("--discount", "2:900:1280", "--discountMinutes", "1");
        Restart();
        var shop = Get<ShopMenu>();
        var item = shop.shopsItem.First(i => i.idItem == 2);
        // Item 2 shows 900 with the old price visible, and item 3 has no discount.
        Assert.Equal("900", item.PriceLabel.text);
        Assert.True(item.OldPriceLabel.gameObject.activeSelf);
        Assert.False(shop.shopsItem.First(i => i.idItem == 3).Discount);
        // Some of the one-minute window is already used up by startup and restart.
        Assert.InRange(Linker.Link.DiscountTimer.SecondsLeft, 50, 57.1);
        // After 60 seconds the discount is over, so the price label is cleared and the old-price
        // label and discount icon are hidden.
        Run("wait 60");
        Assert.False(item.Discount);
        Assert.True(string.IsNullOrEmpty(item.PriceLabel.text));
        Assert.False(item.OldPriceLabel.gameObject.activeSelf);
        Assert.False(shop.DiscountIcon.activeSelf);
    }

    [Fact]
    public void PendingPurchaseChecks()
    {
        Start(() =>
        {
            StorageManager.Save(StorageManager.ProfileVersion, "1.8");
            StorageManager.Encode(StorageManager.EnCoin, "2000");
            // Two tokens are unchecked ("bad", "good") and one is already checked; only "good" is
            // marked valid.
            StorageManager.Save(StorageManager.UserTokens, "{\"SerializableList\":[" +
                "{\"Sku\":\"amirza_coin_5000t\",\"PT\":\"bad\",\"PurchaseType\":0,\"Ver\":\"1.8\"}," +
                "{\"Sku\":\"amirza_coin_2000t\",\"PT\":\"good\",\"PurchaseType\":0,\"Ver\":\"1.8\"}," +
                "{\"Sku\":\"amirza_coin_2000t\",\"PT\":\"old\",\"PurchaseType\":0,\"Ver\":\"1.8\",\"IsCheck\":true}]}");
            Server.MarkTokenValid("good");
        });
        // Two hits mean only the unchecked tokens are sent to the checker.
        Assert.Equal(2, Hits("/iapChecker.php"));
        Assert.Equal(720, Coins);
        // Every token ends up flagged IsCheck, including the one that failed.
        Assert.All(GameManager.Profile.Wallet.UserTokens, t => Assert.True(t.IsCheck));
        Assert.True(Logged("[push] StorePurchase="));
        Assert.True(Logged("[push] amirza_coin_2000t=2"));
        Assert.Contains("\"PT\":\"good\",\"PurchaseType\":0,\"Ver\":\"1.8\",\"IsCheck\":true", StorageManager.Load(StorageManager.UserTokens, ""));
    }

    [Fact]
    public void SpecialOffer()
    {
        StartRegistered("--newUserOffer", "item_9", "--offerMinutes", "1");
        Assert.True(StorageManager.HasKey("0"));
        Restart();
        // After the restart, going back exposes the offer panel, whose timer shows between 50 and
        // 57 seconds.
        Run("back");
        var panel = UnityEngine.Object.FindObjectOfType<SpecialOfferMenu>(true);
        Assert.Equal("1680", panel.CoinLabel.text);
        Assert.Equal("7000", panel.PriceLabel.text);
        Assert.Equal(Fa("خرید"), Get<MessageMenu>().YesLabel);
        Assert.Matches("^0:00:5[0-7]$", Get<SpecialOfferManager>().SpMenuTimer.Label.text);
        Run("click MessageMenu.OnYes");
        // Accepting the offer opens the payment page with pt=SpecialOffer instead of Normal.
        Assert.True(Logged("itemId=item_9&ver=1.8&pt=SpecialOffer"));
        // Once the minute passes, both the current-offer key and key "0" are removed.
        Run("wait 60");
        Assert.False(StorageManager.HasKey(StorageManager.SpOfferCurKey));
        Assert.False(StorageManager.HasKey("0"));
    }
}
