/*
 * Static gateway between the game and in-app purchasing. InitIAP enables the ZarinPal SDK only
 * when a stored switch allows it, and BuyItem routes each purchase through ZarinPal once the
 * player is registered. Stored purchase tokens in the wallet are sent to the server by
 * PurchaseValidation; OnValidation marks each answered token as checked, takes back coins for an
 * invalid one, and sends push tags and analytics for a valid one. Checked tokens feed the purchase
 * counters, while the Offer flag lets offer sections tell which purchases are still unconsumed.
 * SetCoin, SetLevel and SetPoint change the profile and persist it.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;
using Soomla.Store;
using Soomla;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using Soomla.Store.GameAssets;

public static class SoomlaAccess
{
    /// <summary>
    /// Set by OnSoomlaStoreInitialized and tested by InitIAP and SoomlaInitCheck so that
    /// initialization runs only once.
    /// </summary>
    public static bool SoomlaInit = false;
    private static string PurchaseProductId = null;
    /// <summary>
    /// Invoked once per initialization attempt, with false when purchasing is switched off and true
    /// after ZarinPal is made active.
    /// </summary>
    public static Action<bool> OnZarinpalInit = null;

    #region Purchase Token
    [Serializable]
    class BazaarPurchaseTokenResponseClass
    {
        /// <summary>
        /// Fields are named to match the JSON keys of a store purchase record, so renaming them
        /// breaks deserialization.
        /// </summary>
        public string orderId;
        public string purchaseToken;
        public string developerPayload;
        public string packageName;
        public string purchaseState;
        public string purchaseTime;
        public string productId;
    }

    [Serializable]
    class CheckPurchaseResponseClass
    {
        /// <summary>
        /// Validation reply: IsValid decides between reporting and taking coins back, Amount is the
        /// coin count removed when invalid, and Token locates the wallet token.
        /// </summary>
        public bool IsValid;
        public int Amount;
        public string Token;
    }

    private static bool SameToken = false;
    private static bool SoomlaInitError = false;
    private static string PurchaseToken = null;
    private static PurchaseSDKEnum ActivePurchaseSDK;
    #endregion

    /// <summary>
    /// Remembers the type given to the last BuyItem call; OnFinish and OnClosePurchaseMessage
    /// branch on it.
    /// </summary>
    private static PurchaseTypeEnum PurchaseType = PurchaseTypeEnum.StoreRegular;

    /// <summary>
    /// Check store enable and get active store address from local storage and setup migs store
    /// </summary>
    public static void InitIAP()
    {
        // A second call after success only logs, so the SDK and repository update are not set up
        // twice.
        if (SoomlaInit)
        {
            Debug.Log("IAP inited before");
            return;
        }

        InitZarinPal();
    }

    private static void InitZarinPal()
    {
        // The stored status defaults to 0, so purchasing stays off until the value 1 has been
        // saved.
        int IAPstatus = StorageManager.Load(StorageManager.IAPstatus, 0);
        if (IAPstatus != 1)
        {
            Debug.Log("Zarinpal is disable");

            if (OnZarinpalInit != null)
            {
                OnZarinpalInit(false);
            }
            return;
        }

        // The SDK must be recorded before OnSoomlaStoreInitialized, which logs it.
        ActivePurchaseSDK = PurchaseSDKEnum.ZarinPal;
        OnSoomlaStoreInitialized();

        if (OnZarinpalInit != null)
        {
            OnZarinpalInit(true);
        }

        // Runs after listeners have been told that initialization succeeded.
        ZarinPalIAPManager.UpdateRepository(false);
    }

    /// <summary>
    /// On init iap sdk purchases and item manager
    /// </summary>
    public static void OnSoomlaStoreInitialized()
    {
        SoomlaInitError = false;
        SoomlaInit = true;

        Debug.Log("IAP SDK Inited: " + ActivePurchaseSDK);
    }

    /// <summary>
    /// Check soomla init and wait until iap init
    /// </summary>
    /// <returns>Return iap init status</returns>
    public static bool SoomlaInitCheck()
    {
        if (SoomlaInit)
        {
            return true;
        }

        // A pending error is cleared before the retry so only one retry starts per error; this
        // call still returns false, and a caller sees true on a later check.
        if (SoomlaInitError)
        {
            SoomlaInitError = false;

            InitIAP();
        }

        return false;
    }

    /// <summary>
    /// Iap buy request
    /// </summary>
    /// <param name="itemId">Bazzar service number</param>
    public static void BuyItem(string itemId, PurchaseTypeEnum purchaseType)
    {
        PurchaseType = purchaseType;
        // An unregistered player is pre-registered first; on success BuyItem calls itself again,
        // which now takes the registered branch, and on failure nothing is bought.
        if (GameManager.Profile.NewOnline.IsRegister)
        {
            ZarinPalIAPManager.BuyItem(itemId, purchaseType);
        }
        else
        {
            ProfileAPI.PreRegisterRequest("BuyItemZP", null, delegate (bool stat, bool err) {
                if (stat)
                {
                    BuyItem(itemId, purchaseType);
                }
            });
        }
    }

    /// <summary>
    ///  Add or decraised coin to user profile
    /// </summary>
    /// <param name="value">Coin Count</param>
    /// <param name="updateLabel">Update coin label</param>
    /// <param name="add">if False decress coin</param>
    public static void SetCoin(int value, bool updateLabel, bool add = true, bool save = true)
    {
        // The profile is refreshed before the wallet is changed, so the change applies to the
        // latest values.
        GameManager.RefreshUserProfile();

        if (add)
        {
            GameManager.Profile.Wallet.Coin += value;
        }
        else
        {
            // Removal is clamped at zero: with 30 coins, removing 50 leaves 0, not -20.
            GameManager.Profile.Wallet.Coin -= value;
            if (GameManager.Profile.Wallet.Coin < 0)
            {
                GameManager.Profile.Wallet.Coin = 0;
            }
        }

        ProfileHelper.SaveCoin();
        GameManager.SaveUserProfile();
        

        if (updateLabel)
        {
            // The label receives the requested change and the new total, not the actual difference
            // after clamping.
            Linker.Link.Coin.OnCoinValueChange(value, GameManager.Profile.Wallet.Coin);
        }

        if (save)
        {
            // Callers that change several values can pass save false and flush PlayerPrefs once
            // themselves.
            PlayerPrefs.Save();
        }
    }

    public static void SetLevel(int value)
    {
        // Adds the delta with no lower bound, then persists both the level and the profile.
        GameManager.Profile.Game.Level += value;
        ProfileHelper.SaveLevel();
        GameManager.SaveUserProfile();
    }

    public static void SetPoint(int value)
    {
        GameManager.Profile.Game.Point += value;
        ProfileHelper.SavePoint();
        GameManager.SaveUserProfile();
    }

    public static string GetUserInfo()
    {
        // Builds a pipe-separated string in which every part ends with " | ", starting with the
        // user id if registered and the profile version if set, then always the device id and
        // model.
        string data = string.Empty;
        if (GameManager.Profile != null)
        {
            if (GameManager.Profile.NewOnline != null && GameManager.Profile.NewOnline.IsRegister)
            {
                data = "uId: " + GameManager.Profile.NewOnline._id + " | ";
            }

            if (GameManager.Profile.ProfileVersion != null)
            {
                data += "pVer: " + GameManager.Profile.ProfileVersion + " | ";
            }
        }

        data += SystemInfo.deviceUniqueIdentifier + " | ";
        data += SystemInfo.deviceModel + " | ";
        return data;
    }

    /// <summary>
    /// Check purchase history in old versions
    /// </summary>
    public static void CheckPendingPurchases()
    {
        // Iterates a copy of the wallet tokens and requests validation for each one not yet
        // checked; each reply is handled on its own by OnValidation.
        var UserTokens = new List<TokenClass>(GameManager.Profile.Wallet.UserTokens);
        if (UserTokens.Count == 0)
        {
            return;
        }

        for (int i = 0; i < UserTokens.Count; i++)
        {
            if (!UserTokens[i].IsCheck)
            {
                PurchaseValidation(UserTokens[i].Sku, UserTokens[i].PT, (PurchaseTypeEnum)UserTokens[i].PurchaseType, UserTokens[i].Ver);
            }
        }
    }

    /// <summary>
    /// Get single purchase count by PurchaseTypeEnum
    /// </summary>
    /// <param name="purchaseType">Purcahse type</param>
    /// <returns>Coin purchase Count</returns>
    public static int GetPurchaseCount(PurchaseTypeEnum purchaseType)
    {
        // Counts only tokens the server has answered for, so purchases still awaiting validation
        // are left out.
        var tokens = GameManager.Profile.Wallet.UserTokens.FindAll(x => x.IsCheck && x.PurchaseType == ((int)purchaseType));
        return tokens.Count;
    }

    /// <summary>
    /// Get multi purchase count by Sku List
    /// </summary>
    /// <param name="skus">Sku</param>
    /// <returns>Coin purchase Count</returns>
    public static string[] GetPurchaseCount(List<string> skus)
    {
        // The result is index-aligned with skus: result[i] is the count for skus[i].
        string[] result = new string[skus.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = GetPurchaseCount(skus[i]);
        }

        return result;
    }

    /// <summary>
    /// Get purchase count by sku
    /// </summary>
    /// <param name="sku">sku</param>
    /// <returns>Coin purchase Count in string</returns>
    public static string GetPurchaseCount(string sku)
    {
        var tokens = GameManager.Profile.Wallet.UserTokens.FindAll(x => x.IsCheck && x.Sku == sku);
        return tokens.Count.ToString();
    }

    /// <summary>
    /// Get all purchase count
    /// </summary>
    /// <returns>Get all purchases count in string</returns>
    public static string GetAllPurchaseCount()
    {
        var tokens = GameManager.Profile.Wallet.UserTokens.FindAll(x => x.IsCheck);
        return tokens.Count.ToString();
    }

    /// <summary>
    /// Get all old purchase count
    /// </summary>
    /// <returns>Get all old purchase count in string</returns>
    public static string GetOldPurchaseCount()
    {
        // Counts tokens whose sku is the literal "na", whether checked or not.
        var tokens = GameManager.Profile.Wallet.UserTokens.FindAll(x => x.Sku == "na");
        return tokens.Count.ToString();
    }

    /// <summary>
    /// Get best offer sku
    /// </summary>
    /// <param name="refSku">Offer section</param>
    /// <returns>Get best option sku</returns>
    public static string GetBestPurchaseSKU(List<string> refSku)
    {
        // Picks, among unconsumed purchases in the section, the one whose sku appears latest in
        // refSku. Example: with StoreSKU and pending tokens for StoreSKU[1] and StoreSKU[3], the
        // result is StoreSKU[3]. Equal indexes keep the first match, and with no match the result
        // is an empty string.
        var allStorePur = GetAllActiveOfferPurBySection(refSku);
        int level = -1;
        string sku = string.Empty;
        for (int i = 0; i < allStorePur.Count; i++)
        {
            int index = refSku.FindIndex(x => x == allStorePur[i].Sku);
            if (index > level)
            {
                level = index;
                sku = allStorePur[i].Sku;
            }
        }

        return sku;
    }

    /// <summary>
    /// for set available offer in pool offer to purchased (confirm real purchased)
    /// </summary>
    /// <param name="refSku">Offer section</param>
    public static void SetOfferChecked(List<string> refSku)
    {
        // Marking these tokens as offered removes them from later GetAllActiveOfferPurBySection
        // and GetBestPurchaseSKU results; the change is then persisted.
        var allStorePur = GetAllActiveOfferPurBySection(refSku);
        foreach (TokenClass item in allStorePur)
        {
            item.Offer = true;
        }

        ProfileHelper.SaveUserToken();
    }

    /// <summary>
    /// all active offer purchase
    /// </summary>
    /// <param name="refSku">offerSection</param>
    /// <returns>offer available</returns>
    private static List<TokenClass> GetAllActiveOfferPurBySection(List<string> refSku)
    {
        // A token qualifies when its sku belongs to the section and its Offer flag is still false,
        // whether or not it has been checked.
        var allPur = GameManager.Profile.Wallet.UserTokens.FindAll(x => refSku.Contains(x.Sku) && !x.Offer);
        return allPur;
    }

    /// <summary>
    /// Send purchase to server for validation
    /// </summary>
    /// <param name="purchaseProductId">Product sku</param>
    /// <param name="purchaseToken"></param>
    /// <param name="purchaseType">Purchase type coin normal/special</param>
    /// <param name="ver"></param>
    private static void PurchaseValidation(string purchaseProductId, string purchaseToken, PurchaseTypeEnum purchaseType, string ver)
    {
        // keys and values are parallel lists: the server reads values[i] under keys[i], so both
        // must be added in the same order.
        List<string> keys = new List<string>();
        List<string> values = new List<string>();

        keys.Add("ui"); //userId
        keys.Add("pr"); //purchaseId
        keys.Add("to"); //T-Token
        keys.Add("pt");

        keys.Add("verc");

        // An unregistered player is sent as the text "null".
        string userId = "null";
        if (GameManager.Profile.NewOnline != null && GameManager.Profile.NewOnline.IsRegister)
        {
            userId = GameManager.Profile.NewOnline._id.ToString();
        }

        values.Add(userId);
        values.Add(purchaseProductId);
        values.Add(purchaseToken);
        values.Add(purchaseType.ToString());

        values.Add(ver);

        // The reply is deserialized as CheckPurchaseResponseClass and delivered to OnValidation.
        Linker.Link.Server.PhpRequest<CheckPurchaseResponseClass>(NetworkConfig.IAPUrl, 30, OnValidation, false, keys.ToArray(), values.ToArray(), true);
        return;
    }

    /// <summary>
    /// On Result Loaded From Php Server
    /// </summary>
    /// <param name="result">Php Result</param>
    /// <param name="status">response status</param>
    /// <param name="httpError">Http Error if any</param>
    private static void OnValidation(CheckPurchaseResponseClass result, bool status, bool httpError)
    {
        if (status)
        {
            // The token is looked up by the token string the server echoes back, so a reply whose
            // token is not in the wallet gives index -1 and marks nothing.
            var index = GameManager.Profile.Wallet.UserTokens.FindIndex(x => x.PT == result.Token);
            if (index != -1)
            {
                GameManager.Profile.Wallet.UserTokens[index].IsCheck = true;
                ProfileHelper.SaveUserToken();
            }

            if (!result.IsValid)
            {
                GameAnalytics.NewDesignEvent("IAP:inValid:" + result.Token + ":v" + Application.version);
                // An invalid purchase takes back the server-given coin amount, clamped at zero,
                // and updates the coin label.
                SetCoin(result.Amount, true, false);
            }
            else
            {
                // The token is already marked as checked here, so the counts sent in the report
                // include this purchase.
                SendValidReport(index, result.Token);
            }
        }
        else
        {
            // With no usable reply the token stays unchecked, so a later CheckPendingPurchases
            // sends it again.
            GameAnalytics.NewDesignEvent("IAP:noValid:v" + Application.version);
        }

        PlayerPrefs.Save();
    }

    private static void SendValidReport(int id, string token)
    {
        // Does nothing when the validated token was not found in the wallet.
        if (id != -1)
        {
            PurchaseTypeEnum purType = (PurchaseTypeEnum)GameManager.Profile.Wallet.UserTokens[id].PurchaseType;

            string userTag = purType.ToString(); 
            int perchaseCount = GetPurchaseCount(((PurchaseTypeEnum)GameManager.Profile.Wallet.UserTokens[id].PurchaseType));
            // Sends push tags for this purchase type, for all purchases, for the sum of
            // StoreRegular and Discount purchases, and for this sku, each with its checked count.
            PushNotificationManager.SendTag(userTag, perchaseCount.ToString());
            PushNotificationManager.SendTag("AllPurchase", GetAllPurchaseCount());

            int storePurchase = GetPurchaseCount(PurchaseTypeEnum.StoreRegular) + GetPurchaseCount(PurchaseTypeEnum.Discount);
            PushNotificationManager.SendTag("StorePurchase", storePurchase.ToString());

            PushNotificationManager.SendTag(GameManager.Profile.Wallet.UserTokens[id].Sku, GetPurchaseCount(GameManager.Profile.Wallet.UserTokens[id].Sku));

            // The event text looks like "IAP:valid:SpecialOffer:oId_<offer id>:v<version>", where
            // "un" stands in when the offer or level number is missing.
            string iapAnalytics = "IAP:valid:" + ((PurchaseTypeEnum)GameManager.Profile.Wallet.UserTokens[id].PurchaseType);
            if (GameManager.Profile.Wallet.UserTokens[id].PurchaseType == (int)PurchaseTypeEnum.SpecialOffer)
            {
                iapAnalytics += ":oId_";
                if (Linker.Link.SpecialOfferHandler.Offer != null)
                {
                    iapAnalytics += Linker.Link.SpecialOfferHandler.Offer.oid;
                }
                else
                {
                    iapAnalytics += "un";
                }

            }
            else if (GameManager.Profile.Wallet.UserTokens[id].PurchaseType == (int)PurchaseTypeEnum.OneTimeOffer)
            {
                iapAnalytics += ":lvlNum_";
                if (!string.IsNullOrEmpty(Linker.Link.RateMg.CurLevelNum))
                {
                    iapAnalytics += Linker.Link.RateMg.CurLevelNum;
                }
                else
                {
                    iapAnalytics += "un";
                }
            }

            iapAnalytics += ":v" + Application.version;
            GameAnalytics.NewDesignEvent(iapAnalytics);
        }
    }

    private static void OnFinish(bool isReal)
    {
        // Only special offers react, passing on whether the purchase was real.
        if(PurchaseType == PurchaseTypeEnum.SpecialOffer)
        {
            Linker.Link.SpecialOfferHandler.OnOfferPurchase(isReal);
        }
       
    }

    private static void OnClosePurchaseMessage()
    {

        // Picks the follow-up UI from the type stored by the last BuyItem.
        if (PurchaseType == PurchaseTypeEnum.OneTimeOffer)
        {
            Linker.Link.RateMg.OnOneTimeOfferPurchase();
        }
        else if (PurchaseType == PurchaseTypeEnum.SpecialOffer)
        {
            Menu<MessageMenu>.Instance.CloseMenu();
        }
    }

    /// <summary>
    /// Send analytics about same purchase(bug report)
    /// </summary>
    /// <param name="from">Scene name as UI name</param>
    private static void SendSameTokenReport(string from)
    {
        try 
        {
            // A missing product id is replaced by an empty string before it is logged.
            if (string.IsNullOrEmpty(PurchaseProductId))
            {
                PurchaseProductId = string.Empty;
            }
            // Any exception while building or sending the warning is swallowed so the caller is
            // not interrupted.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, Application.version + " | DEV_REP SameToken (" + from + ") purchase:" + PurchaseProductId + "|" + GetUserInfo());
        }
        catch
        {
        }
    }
}
