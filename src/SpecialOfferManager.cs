/*
 * Runs at most one timed special offer and keeps its state in StorageManager: the offer JSON under
 * its own key, a pointer to the current offer key, a list of seen offer keys and a cool-down
 * timestamp for new-user offers. At startup CheckUserOfferExist restores a stored offer, and Init
 * then starts it unless it has expired. AddNewUserOffer turns an offer's relative duration into an
 * absolute expiry, schedules countdown notifications and records the offer as seen. When the timer
 * runs out, the stored offer and pointer are deleted, but the seen list stays, so the same
 * new-user offer is not created again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using GameAnalyticsSDK;


public class SpecialOfferManager : TimerHandler
{
    public TimerLabelHandler MenuTimer;
    public TimerLabelHandler SpMenuTimer;
    [HideInInspector]
    public SpecialOfferClass Offer = null;
    [HideInInspector]
    public bool SpIsRunning = false;
    /// <summary>
    /// Storage key of the offer in progress; OnOfferExpire deletes the stored value under this key.
    /// </summary>
    private string CurUserOfferKey;
    [HideInInspector]
    public readonly string NewUserSpecialOfferKey = "0";
    /// <summary>
    /// Offer ids already started; these block a new-user offer from being created again and set the
    /// number used by GetUniqueOfferId.
    /// </summary>
    private List<string> SeenUserOfferKeys = new List<string>();

    private void Awake()
    {
        SeenUserOfferKeys = LoadSeenUserOfferKeys();
    }

    public List<string> GetSeenUserOfferKeys()
    {
        return SeenUserOfferKeys;
    }

    public override void StartTimer(double seconds, Action callback, bool checkOnPause = true)
    {
        base.StartTimer(seconds, callback, checkOnPause);
        // Both menu timers are re-bound to this timer each time it starts.
        MenuTimer.Init(this);
        SpMenuTimer.Init(this);
    }

    public void CheckUserOfferExist(double nowTime)
    {
        CurUserOfferKey = LoadCurrentUserOfferKey();
        if (string.IsNullOrEmpty(CurUserOfferKey))
        {
            return;
        }
        SpecialOfferClass offer = LoadUserOffer(CurUserOfferKey);
        if (offer != null)
        {
            // The first restore of the new-user offer goes through AddNewUserOffer, which changes
            // offer.et from a duration to an absolute time before it is compared below.
            if (CurUserOfferKey == NewUserSpecialOfferKey && !SeenUserOfferKeys.Contains(NewUserSpecialOfferKey))
            {
                AddNewUserOffer(nowTime, offer, true);
            }

            if (offer.et - nowTime > 0)
            {
                Init(nowTime, true, offer);
            }
            else
            {
                OnOfferExpire();
            }
        }
    }

    /// <summary>
    /// Offers restored from storage pass true for cacheOffer; a new new-user offer is refused while
    /// nowTime has not passed the cool-down timestamp saved by AddNewUserOffer, and any offer is
    /// refused while one is already running.
    /// </summary>
    public void Init(double nowTime, bool cacheOffer, SpecialOfferClass offer)
    {
        if (SpIsRunning || (!cacheOffer && offer.ty == (int)PurchaseTypeEnum.NewUserSpecialOffer && nowTime - LoadOffsetUserOfferExpireTimestamp() <= 0))
        {
            return;
        }

        if (offer.ty == (int)PurchaseTypeEnum.NewUserSpecialOffer)
        {
            // A stored copy is used in place of the incoming one because its et is already
            // absolute.
            SpecialOfferClass currentOffer = LoadUserOffer(offer.oid);
            if (currentOffer == null)
            {
                if (!Linker.Link.SpecialOfferHandler.SeenUserOfferKeys.Contains(offer.oid))
                {
                    if (offer.ot == StoreSection.Normal)
                    {
                        // Before a new-user offer starts, earlier purchases in the matching store
                        // section are flagged as used.
                        SoomlaAccess.SetOfferChecked(Soomla.Store.GameAssets.MirzaAssets.StoreSKU);
                    }
                    else if (offer.ot == StoreSection.Offer)
                    {
                        SoomlaAccess.SetOfferChecked(Soomla.Store.GameAssets.MirzaAssets.SpecialOfferSKU);
                    }
                    AddNewUserOffer(nowTime, offer, true);
                }
                else
                {
                    // An offer already seen but no longer stored has expired and is not shown
                    // again.
                    return;
                }
            }
            else
            {
                offer = currentOffer;
            }
        }
        else if (offer.et - nowTime < 0)
        {
            return;        
        }

        Linker.Link.SpecialOfferMenu.Prepare(offer.cc, offer.pr);
        Linker.Link.SpecialOfferHandler.AddSPMessageToMsgSystem();

        // The timer runs for the time left until the absolute expiry; when it ends the running
        // flag is cleared before the stored offer is removed.
        StartTimer(offer.et - nowTime, () =>
        {
            SpIsRunning = false;
            OnOfferExpire();
        }
        );

        Offer = offer;

        MenuTimer.Init(this);
        SpMenuTimer.Init(this);

        // Set last, so a second Init call is refused once this one has finished.
        SpIsRunning = true;
    }

    public void AddNewUserOffer(double nowTime, SpecialOfferClass offer, bool setTime = false) //To Init TimerAlarms
    {
        if(setTime)
        {
            // With nowTime 1000 and et 7200, the cool-down ends at 1000 + 7200 + 432000 = 440200
            // and et becomes 8200.
            SaveOffsetUserOfferExpireTimestamp(nowTime + offer.et + 432000); // 5 days added to get user offer expire time
            SaveSeenUserOfferKeys(offer.oid);
            offer.et = nowTime + offer.et; // time belong to showing timer (time stamp for expire)
            // Each entry in ln is a number of seconds before the end. With 7200 seconds left, 3600
            // gives a notice 3600 seconds from now counting 1 in hours, and 1800 gives one after
            // 5400 seconds counting 30 in minutes. Entries not below the time left are skipped,
            // and integer division truncates, so 5400 counts as 1 hour.
            foreach (var item in offer.ln)
            {
                double timestamp = offer.et - nowTime;
                if (timestamp > item)
                {
                    string unit;
                    int timer = item / 3600;
                    if (timer > 0)
                    {
                        unit = "ساعت";
                    }
                    else
                    {
                        timer = item / 60;
                        unit = "دقیقه";
                    }

                    MessageStruct messageStruct = new MessageStruct();
                    messageStruct.Title = "فرصت استثنایی";
                    messageStruct.Message = string.Format("تنها {0} {1} تا پایان پیشنهاد ویژه باقیمانده است.", timer, unit);
                    Linker.Link.Notification.AddNotification(messageStruct, timestamp - item);
                }
            }
        }

        // Runs whether or not setTime is true, so the offer is always stored under its own id and
        // becomes the current offer.
        SaveUserOffer(offer, offer.oid);
        SaveCurrentUserOfferKey(offer.oid);
    }

    public void ShowSPMessage()
    {

        Linker.Link.DialogBox.Show(string.Empty, DialogBoxTypeEnum.SpecialOffer, OnMessageClick);

    }

    public void AddSPMessageToMsgSystem()
    {
        // Queues the special offer as a message so it can be shown with the other pending
        // messages.
        Linker.Link.Message.AddNewMessage(new MsgClass(-1, string.Empty, string.Empty, null, DialogBoxTypeEnum.SpecialOffer, OnMessageClick, true));
        Linker.Link.Message.CheckAndShow();
    }

    private void OnMessageClick(bool stat)
    {
        // Only a positive answer starts the purchase and logs the event with the offer's id and
        // oid.
        if (stat)
        {
            StartPurchase();
            GameAnalytics.NewDesignEvent(string.Format("msg:sp:{1}:{2}:click:v{0}", Application.version, Offer.id, Offer.oid));
        }
    }

    private void StartPurchase()
    {
        // Offer.id is used as the store product id for the purchase.
        SoomlaAccess.BuyItem(Offer.id, PurchaseTypeEnum.SpecialOffer);
    }

    public void OnOfferPurchase(bool isReal)
    {
        // Only a real purchase clears the inherited SecondsLeft value.
        if (!isReal)
        {
            return;
        }

        SecondsLeft = 0;
    }

    private void OnOfferExpire()
    {
        // Removes the current-offer pointer and the offer itself; the seen list and the cool-down
        // timestamp are kept.
        StorageManager.Delete(StorageManager.SpOfferCurKey);
        StorageManager.Delete(CurUserOfferKey);
        if (CurUserOfferKey == NewUserSpecialOfferKey)
        {
            StorageManager.Delete(StorageManager.FirstTimeSpOfferCheck);
        }
    }

    private void SaveUserOffer(SpecialOfferClass offer, string key)
    {
        StorageManager.Save(key, StorageManager.ToJson(offer));
    }

    private SpecialOfferClass LoadUserOffer(string key)
    {
        return StorageManager.FromJson<SpecialOfferClass>(StorageManager.Load(key, null));
    }

    private void SaveCurrentUserOfferKey(string key)
    {
        CurUserOfferKey = key;
        StorageManager.Save(StorageManager.SpOfferCurKey, CurUserOfferKey);
    }
    
    private string LoadCurrentUserOfferKey()
    {
        return StorageManager.Load(StorageManager.SpOfferCurKey, null);
    }

    private double LoadOffsetUserOfferExpireTimestamp()
    {
        // With no stored value this gives 0, so the cool-down check in Init passes for any
        // positive time.
        return double.Parse(StorageManager.Load(StorageManager.OffsetUserOfferExpireTimeKey, "0"));
    }

    private void SaveOffsetUserOfferExpireTimestamp(double timestamp)
    {
        StorageManager.Save(StorageManager.OffsetUserOfferExpireTimeKey, timestamp.ToString());
    }

    private List<string> LoadSeenUserOfferKeys()
    {
        // With nothing stored, the default JSON gives an empty list.
        string json = StorageManager.Load(StorageManager.SeenSpOfferKeys, "{\"SerializableList\":[]}");
        return StorageManager.FromJson<SerializableListClass<string>>(json).SerializableList;
    }

    private void SaveSeenUserOfferKeys(string id)
    {
        // Adds to the in-memory list with no duplicate check, then hands the storage key and the
        // full list to SerializableListClass.
        SeenUserOfferKeys.Add(id);
        new SerializableListClass<string>(StorageManager.SeenSpOfferKeys, SeenUserOfferKeys, false);
    }

    public string GetUniqueOfferId()
    {
        // The id is the prefix followed by the number of seen offers; with three seen it ends in
        // "3".
        return StorageManager.OfferIdPrefix + SeenUserOfferKeys.Count;
    }
}
