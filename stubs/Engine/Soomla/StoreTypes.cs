// Stand-in for the Soomla store SDK types (namespace Soomla.Store) that the game's store assets
// are declared with. They only hold the declared items' ids; no store or billing runs here.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price) { }
    }

    public abstract class VirtualItem
    {
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCurrencyPack : VirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId) { }
    }

    public abstract class VirtualGood : VirtualItem
    {
        protected VirtualGood(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCategory { }
}
