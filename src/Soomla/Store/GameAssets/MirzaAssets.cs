using System.Collections.Generic;

namespace Soomla.Store.GameAssets
{
    /// <summary>
    ///  This class defines the Mirza game's assets, or, the in-game economy.
    ///  It initializes all of Mirza's virtual goods, currencies,
    ///  currency packs and virtual item categories.
    /// </summary>
    public class MirzaAssets : IStoreAssets
    {
        /// <summary>
        /// Item ids are the keys the store uses for balances, so changing one detaches every saved
        /// balance held under the old id.
        /// </summary>
        public const string COIN_CURRENCY_ITEM_ID = "currency_coin";
        public const string POINT_SCORE_ITEM_ID = "score_point";
        public const string LEVEL_SCORE_ITEM_ID = "score_level";


        /// <summary>
        /// Each store pack below picks its SKU by index into this list, so reordering or removing
        /// entries silently changes which product a pack sells.
        /// </summary>
        public static readonly List<string> StoreSKU = new List<string>
        {
        "amirza_coin_2000t",
        "amirza_coin_5000t",
        "amirza_coin_10000t",
        "amirza_coin_20000t",
        "amirza_coin_50000t",
        "amirza_coin_100000t"
};

        /// <summary>
        /// Indexed by position from the special offer packs (PACK_8 to PACK_13); keep order in step
        /// with them. GetBestPurchaseSKU also treats a later position as a better offer.
        /// </summary>
        public static readonly List<string> SpecialOfferSKU = new List<string>
{
        "amirza_coin_spo_30000t",
        "amirza_coin_spo_7000t",
        "amirza_coin_spo_75000t",
        "amirza_coin_spo_14000t",
        "amirza_coin_spo_16000t"
        };

        /// <summary>
        /// Indexed by position from the one-time offer packs (PACK_14 to PACK_20); the order here
        /// decides which pack each SKU maps to.
        /// </summary>
        public static readonly List<string> OneTimeOfferSKU = new List<string>
{
        "amirza_coin_ono_4000t",
        "amirza_coin_ono_17000t",
        "amirza_coin_ono_35000t",
        "amirza_coin_ono_75000t",
        "amirza_coin_ono_86000t",
        "amirza_coin_ono_8500t"
};


        /// <summary>
        /// Product id of the test pack; it sits outside the three SKU lists, so offer and purchase
        /// counts by section never include it.
        /// </summary>
        public const string TEST_PACK_PRODUCT_ID = "amirzaTest_coin_100t";
        
        // Virtual Currencies
        public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
            "Coin",  // name
            string.Empty,  // description
            COIN_CURRENCY_ITEM_ID  // item id
        );
        
        /// <summary>
        /// Points and levels are kept as virtual currencies so they share the store's balance
        /// storage with coins.
        /// </summary>
        public static VirtualCurrency POINT_SCORE = new VirtualCurrency(
            "Point",  // name
            string.Empty,  // description
            POINT_SCORE_ITEM_ID  // item id
        );
        public static VirtualCurrency LEVEL_SCORE = new VirtualCurrency(
            "Level",  // name
            string.Empty,  // description
            LEVEL_SCORE_ITEM_ID  // item id
        );
        
        // Virtual Currency Packs
        public static VirtualCurrencyPack PACK_0 = new VirtualCurrencyPack(
            "420 Coins",  // name
            "A pack of 420 coins",  // description
            "item_0",  // item id
            420,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[0] , 2000.0)); // Coin - 2000 toman

        public static VirtualCurrencyPack PACK_2 = new VirtualCurrencyPack(
            "1280 Coins",  // name
            "A pack of 1280 coins",  // description
            "item_2",  // item id
            1280,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[1] , 5000.0)); // Coin - 5000 toman

        public static VirtualCurrencyPack PACK_3 = new VirtualCurrencyPack(
            "2700 Coins",  // name
            "A pack of 2700 coins",  // description
            "item_3",  // item id
            2700,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[2] , 10000.0)); // Coin - 10000 toman

        public static VirtualCurrencyPack PACK_4 = new VirtualCurrencyPack(
            "5800 Coins",  // name
            "A pack of 5800 coins",  // description
            "item_4",  // item id
            5800,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[3] , 20000.0)); // Coin - 20000 toman

        public static VirtualCurrencyPack PACK_6 = new VirtualCurrencyPack(
            "15100 Coins",  // name
            "A pack of 15100 coins",  // description
            "item_6",  // item id
            15100,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[4] , 50000.0)); // Coin - 50000 toman

        /// <summary>
        /// The name says 15100 while the description and amount say 30400; the amount argument is
        /// what is credited.
        /// </summary>
        public static VirtualCurrencyPack PACK_7 = new VirtualCurrencyPack(
            "15100 Coins",  // name
            "A pack of 30400 coins",  // description
            "item_7",  // item id
            30400,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(StoreSKU[5] , 100000.0));// Coin - 100000 toman


        /// <summary>
        /// Special offer pack: 10100 coins for SpecialOfferSKU[0]; its SKU name differs from the
        /// coin count given.
        /// </summary>
        public static VirtualCurrencyPack PACK_8 = new VirtualCurrencyPack(
            "10100 Coins",  // name
            "A pack of 10100 coins",  // description
            "item_8",  // item id
            10100,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(SpecialOfferSKU[0] , 30000.0));// Coin - 30000 toman


        public static VirtualCurrencyPack PACK_9 = new VirtualCurrencyPack(
            "1680 Coins",  // name
            "A pack of 1680 coins",  // description
            "item_9",  // item id
            1680,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(SpecialOfferSKU[1] , 7000.0));// Coin - 7000 toman

        public static VirtualCurrencyPack PACK_10 = new VirtualCurrencyPack(
            "32000 Coins",  // name
            "A pack of 32000 coins",  // description
            "item_10",  // item id
            32000,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(SpecialOfferSKU[2] , 75000.0));// Coin - 75000 toman

        public static VirtualCurrencyPack PACK_11 = new VirtualCurrencyPack(
            "6050 Coins",  // name
            "A pack of 6050 coins",  // description
            "item_11",  // item id
            6050,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(SpecialOfferSKU[3] , 14000.0));// Coin - 14000 toman
            
        public static VirtualCurrencyPack PACK_13 = new VirtualCurrencyPack(
            "7500 Coins",  // name
            "A pack of 7500 coins",  // description
            "item_13",  // item id
            7500,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(SpecialOfferSKU[4] , 16000.0));// Coin - 16000 toman

        /// <summary>
        /// One-time offer pack: 1536 coins for OneTimeOfferSKU[0] at 4000.
        /// </summary>
        public static VirtualCurrencyPack PACK_14 = new VirtualCurrencyPack(
            "1536 Coins",  // name
            "A pack of 1536 coins",  // description
            "item_14",  // item id
            1536,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[0] , 4000.0)); //Coin - 4000 toman
            
        public static VirtualCurrencyPack PACK_15 = new VirtualCurrencyPack(
            "6200 Coins",  // name
            "A pack of 6200 coins",  // description
            "item_15",  // item id
            6200,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[1] , 17000.0)); //Coin - 17000 toman

        public static VirtualCurrencyPack PACK_16 = new VirtualCurrencyPack(
            "11650 Coins",  // name
            "A pack of 11650 coins",  // description
            "item_16",  // item id
            11650,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[2] , 35000.0)); //Coin - 35000 toman

        public static VirtualCurrencyPack PACK_17 = new VirtualCurrencyPack(
            "24300 Coins",  // name
            "A pack of 24300 coins",  // description
            "item_17",  // item id
            24300,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[3] , 75000.0)); //Coin - 75000 toman

        public static VirtualCurrencyPack PACK_18 = new VirtualCurrencyPack(
            "27400 Coins",  // name
            "A pack of 27400 coins",  // description
            "item_18",  // item id
            27400,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[4] , 86000.0)); //Coin - 86000 toman

        public static VirtualCurrencyPack PACK_20 = new VirtualCurrencyPack(
            "2450 Coins",  // name
            "A pack of 2450 coins",  // description
            "item_20",  // item id
            2450,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(OneTimeOfferSKU[5] , 8500.0)); //Coin - 8500 toman

        /// <summary>
        /// Test pack bound to TEST_PACK_PRODUCT_ID: 5 coins at 100.
        /// </summary>
        public static VirtualCurrencyPack PACK_Test = new VirtualCurrencyPack(
            "5 Coins",  // name
            "A pack of 5 coins",  // description
            "item_test",  // item id
            5,  // number of currencies in the pack
            COIN_CURRENCY_ITEM_ID,  // the currency associated with this pack
            new PurchaseWithMarket(TEST_PACK_PRODUCT_ID , 100.0)); // Coin - 100 toman
        
        /** IStoreAssets **/

        /// <summary>
        ///  see parent
        /// </summary>
        public int GetVersion() {
            // Asset version reported to the store; raise it when packs or currencies change so
            // stored metadata is rebuilt.
            return 3;
        }

        /// <summary>
        ///  see parent
        /// </summary>
        public VirtualCurrency[] GetCurrencies() {
            // All three values must be listed here, or packs and balances that refer to their item
            // ids have no currency to resolve.
            return new VirtualCurrency[]{COIN_CURRENCY, POINT_SCORE, LEVEL_SCORE};
        }

        /// <summary>
        ///  see parent
        /// </summary>
        public VirtualGood[] GetGoods() {
            return new VirtualGood[] {};
        }

        /// <summary>
        ///  see parent
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks() {
            // Every pack that can be bought must appear in this array; a pack left out has no
            // product for its SKU. Numbering gaps (no PACK_1, 5, 12, 19) are not used anywhere.
            return new VirtualCurrencyPack[] {PACK_0,PACK_2, PACK_3, PACK_4, PACK_6, PACK_7 , PACK_8, PACK_9, PACK_10, PACK_11, PACK_13, PACK_14 , PACK_15, PACK_16, PACK_17, PACK_18, PACK_20, PACK_Test };
        }

        /// <summary>
        ///  see parent
        /// </summary>
        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[]{};
        }
    }
}
