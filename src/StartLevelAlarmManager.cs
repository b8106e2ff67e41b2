/*
 * At level start, shows at most one prompt for each configured season and level: either a rate-us
 * dialog or a one-time coin pack offer. The first time a configured level is reached it is added
 * to the profile's rate log, so it never triggers again. The caller's continuation is held in
 * CallBack and released through OnFinish. That happens when a dialog is declined, when an offer is
 * bought, when there is no pack, or when the player returns from the store after rating. The class
 * also shows an invite prompt the first time certain crossy levels start.
 */
using System;
using System.Collections.Generic;
using Soomla.Store.GameAssets;
using UnityEngine;
using GameAnalyticsSDK;
using Linker;

public class StartLevelAlarmManager : MonoBehaviour
{
    [HideInInspector]
    public string CurLevelNum;
    private Action CallBack;
    /// <summary>
    /// Number of coins granted after rating, also used for the gift text.
    /// </summary>
    public int RateGiftCount = 20;
    /// <summary>
    /// Configured levels; Find returns the first entry matching the season and level.
    /// </summary>
    public List<LevelAlarmItemClass> Levels = new List<LevelAlarmItemClass>();
    string StartFrom = string.Empty;

    /// <returns>Is alarm on</returns>
    public bool CheckLevel(int seasonId, int levelId, string levelNum, Action callBack)
    {
        CurLevelNum = levelNum;
        bool showPromt = false;
        LevelAlarmItemClass levelAlarmItem = Levels.Find(x => x.SeasonId == seasonId && x.LevelId == levelId);
        if (levelAlarmItem != null)
        {
            LevelAddressClass levelAddress = GameManager.Profile.RateLog.RateShowPromtLog.Find(x => x.SeasonId == seasonId && x.LevelId == levelId);
            if (levelAddress == null)
            {
                if (levelAlarmItem.Type == DialogBoxTypeEnum.RateUs && !GameManager.Profile.RateLog.Rated)
                {
                    showPromt = true;
                    ShowRateUs(callBack);
                }
                else if (levelAlarmItem.Type == DialogBoxTypeEnum.OneTimeOffer)
                {
                    showPromt = true;
                    ShowOneTimeOffer(seasonId, levelId, callBack);
                }
                // Logged for any configured level reached for the first time, including a RateUs
                // entry skipped because Rated is already true, so the entry is used up either way.
                SaveAlarmViewLog(seasonId, levelId);
            }
        }
        return showPromt;
    }
    void SaveAlarmViewLog(int seasonId, int levelId)
    {
        GameManager.Profile.RateLog.RateShowPromtLog.Add(new LevelAddressClass(seasonId, levelId));
        ProfileHelper.SaveLevelAlarmLog();
        GameManager.SaveUserProfile();
    }

    #region ALT RATE
    /// <summary>
    /// Set when the player leaves for the store while not yet rated, so the next resume grants the
    /// gift once.
    /// </summary>
    bool PauseForRate = false;
    bool AlarmByMessageSystem = false;
    public void ShowRateUs(Action callBack)
    {
        Link.DialogBox.Show(
            Fa.faConvert("به ما رای بدید"), DialogBoxTypeEnum.RateUs, (stat) =>
            {
                if (stat)
                {
                    StartRateIntent(false, "startLevel", callBack);
                }
                else
                {
                    CallBack = callBack;
                    OnFinish();
                }
            });
    }
    /// <summary>
    /// Opens the store rating page. If Rated is already true, PauseForRate stays false, no resume
    /// handling runs, and CallBack stays stored until some later OnFinish call.
    /// </summary>
    public void StartRateIntent(bool alarmByMsgSystem, string startFrom, Action callBack = null)
    {
        StartFrom = startFrom;
        if (!GameManager.Profile.RateLog.Rated)
        {
            PauseForRate = true;
        }
        CallBack = callBack;
        AlarmByMessageSystem = alarmByMsgSystem;
        IntentManager.RateToApp(GameManager.GamePackageName);
    }
    /// <summary>
    /// Runs when the app comes back after StartRateIntent. Any return counts as rated: it grants
    /// RateGiftCount coins, sets Rated, saves, and sends a design event tagged with StartFrom.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause && PauseForRate)
        {
            PauseForRate = false;
            SoomlaAccess.SetCoin(RateGiftCount, true, true, true);
            GameManager.Profile.RateLog.Rated = true;
            ProfileHelper.SaveLevelAlarmLog();
            GameManager.SaveUserProfile();

            GameAnalytics.NewDesignEvent("rate:" + StartFrom);

            // With IAPstatus 0 or missing, it continues at once. Otherwise the gift text is shown
            // in a dialog, or queued as a message when the flow was started from the message
            // system.
            if (StorageManager.Load(StorageManager.IAPstatus, 0) == 0)
            {
                OnFinish();
                return;
            }

            if (!AlarmByMessageSystem)
            {
                Link.DialogBox.Show(
                    Link.UiButton.GetGiftTxt(RateGiftCount), DialogBoxTypeEnum.Message, (popUp) => 
                    {
                        OnFinish();
                    });
            }
            else
            {
                Link.Message.AddNewMessage(new MsgClass(-1, string.Empty, Link.UiButton.GetGiftTxt(RateGiftCount), null, DialogBoxTypeEnum.Message, delegate (bool stat)
                {
                    OnFinish();
                }));
                Link.Message.CheckAndShow();
            }
        }
    }
    /// <summary>
    /// The callback is cleared before it runs, so each one fires once. A CallBack set from inside
    /// the callback is kept for its own flow.
    /// </summary>
    public void OnFinish()
    {
        if (null != CallBack)
        {
            Action callBack = CallBack;
            CallBack = null;
            callBack();
        }
    }
    #endregion





    #region ONE TIME OFFER
    /// <summary>
    /// CallBack is set before the pack lookup, so a level without a pack finishes right away.
    /// Accepting starts the purchase and leaves CallBack for OnOneTimeOfferPurchase; declining
    /// finishes at once.
    /// </summary>
    public void ShowOneTimeOffer(int seasonId, int levelId, Action callBack)
    {
        CallBack = callBack;
        OneTimeOfferPackClass purchase = PrepareOneTimeOffer(seasonId, levelId);
        if (purchase == null)
        {
            OnFinish();
            return;
        }
        Link.OneTimeOfferMenu.Prepare(purchase.CoinCount, purchase.Price);
        Link.DialogBox.Show(
            Fa.faConvert(string.Empty), DialogBoxTypeEnum.OneTimeOffer, (stat) =>
            {
                if (stat)
                {
                    purchase.Callback();
                }
                else
                {
                    OnFinish();
                }
            }, null, string.Empty, null, null, false);
    }
    /// <summary>
    /// First maps the season and level to a purchase action, then to display strings for coins and
    /// price. It returns null when nothing matches, for example season 4 level 15. A pair added to
    /// the first chain also needs a branch in the second, or the pack comes back with null
    /// CoinCount and Price.
    /// </summary>
    public OneTimeOfferPackClass PrepareOneTimeOffer(int seasonId, int levelId)
    {
        OneTimeOfferPackClass temp = new OneTimeOfferPackClass();
        if (seasonId == 4 && levelId == 14)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_14.ItemId, PurchaseTypeEnum.OneTimeOffer); };
        else if (seasonId == 9 && levelId == 1)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_15.ItemId, PurchaseTypeEnum.OneTimeOffer); };
        else if (seasonId == 11 && levelId == 6)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_16.ItemId, PurchaseTypeEnum.OneTimeOffer); };
        else if (seasonId == 14 && levelId == 14)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_17.ItemId, PurchaseTypeEnum.OneTimeOffer); };
        else if (seasonId == 19 && levelId == 1)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_18.ItemId, PurchaseTypeEnum.OneTimeOffer); };
        else if (seasonId == 6 && levelId == 4)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_20.ItemId, PurchaseTypeEnum.OneTimeOffer); };

        // Checked after the chain, so season 0 level 0 always gets the test pack. The seasonId ==
        // 0 text branch below therefore applies only to level 0.
        if (seasonId == 0 && levelId == 0)
            temp.Callback = () => { SoomlaAccess.BuyItem(MirzaAssets.PACK_Test.ItemId, PurchaseTypeEnum.OneTimeOffer); };

        if (temp.Callback == null)
            return null;

        if (seasonId == 14 && levelId == 14)//پک 17
        {
            temp.CoinCount = "24300";
            temp.Price = "75000";
        }
        else if (seasonId == 19 && levelId == 1)//پک 18
        {
            temp.CoinCount = "27400";
            temp.Price = "86000";
        }
        else if (seasonId == 4 && levelId == 14)//پک 14
        {
            temp.CoinCount = "1536";
            temp.Price = "4000";
        }
        else if (seasonId == 6 && levelId == 4)//پک 20
        {
            temp.CoinCount = "2450";
            temp.Price = "8500";
        }
        else if (seasonId == 9 && levelId == 1)//پک 15
        {
            temp.CoinCount = "6200";
            temp.Price = "17000";
        }
        else if (seasonId == 11 && levelId == 6)//پک 16
        {
            temp.CoinCount = "11650";
            temp.Price = "35000";
        }
        else if (seasonId == 0)// test
        {
            temp.CoinCount = "1536";
            temp.Price = "4000";
        }

        return temp;
    }
    /// <summary>
    /// Resumes the continuation that ShowOneTimeOffer stored.
    /// </summary>
    public void OnOneTimeOfferPurchase()
    {
        OnFinish();
    }
    #endregion







    #region IN LEVEL INVITE PROMT
    /// <summary>
    /// For crossy levels 9, 29, 64, 104 and 144, shows the invite menu once per level. The level is
    /// recorded and the profile saved before the menu opens. Every other path calls callBack
    /// directly; on accept, callBack is handed to ShareBtnClick.
    /// </summary>
    public void CheckOnStartCrossyLevel(int levelId, Action callBack)
    {
        // A profile stored without this list comes back with it null, so it is created before use.
        if (GameManager.Profile.Crossy.InLevelPromtLog == null)
            GameManager.Profile.Crossy.InLevelPromtLog = new List<int>();

        if (levelId == 9
             || levelId == 29
             || levelId == 64
             || levelId == 104
             || levelId == 144)

            if (!GameManager.Profile.Crossy.InLevelPromtLog.Contains(levelId))
            {
                GameManager.Profile.Crossy.InLevelPromtLog.Add(levelId);
                ProfileHelper.SaveCrossyProfile();
                PopUpDialogBoxMenu<InviteMessageMenu>.InitAndShowMenu((stat) =>
                {
                    if (stat)
                    {
                        Link.InviteMg.ShareBtnClick("crossyInLvl", callBack, true);
                    }
                    else
                    {
                        Menu<InviteMessageMenu>.Instance.CloseMenu(null, true);
                        callBack();
                    }
                });
                // Called after InitAndShowMenu, so the menu instance already exists when it is
                // prepared with the level.
                Menu<InviteMessageMenu>.Instance.Prepare(levelId);
            }
            else
                callBack();
        else
            callBack();
    }
    #endregion

    [Serializable]
    public class LevelAlarmItemClass: LevelAddressClass
    {
        public DialogBoxTypeEnum Type;
    }
}
/// <summary>
/// CoinCount and Price are display strings passed to OneTimeOfferMenu.Prepare, and Callback starts
/// the purchase.
/// </summary>
public class OneTimeOfferPackClass
{
    public Action Callback;
    public string CoinCount;
    public string Price;
}
