/*
 * Sends the start-up request to the server and spreads the reply over the game's subsystems:
 * expiry notices, user services, special offers, campaigns, messages, discounts, purchase setup,
 * ads and partner data. StartRequest fills parallel name and value lists, which depend on whether
 * the new or the old online profile is registered, and passes them to
 * Linker.Link.NewServer.Request with OnStartRequestRecive as the reply handler. Calls made while a
 * request runs only add their callback to one shared delegate, which is invoked and cleared when
 * the handler reaches its end. When the start reply fails, GetConfig fetches the client config on
 * its own, and the ClientConfigInit flag keeps a second config from being applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla.Store.GameAssets;

public class NetworkManager : MonoBehaviour {

    /// <summary>
    /// Set once a successful start reply with a non-null result is being handled.
    /// </summary>
    [HideInInspector]
    public bool StartRequestRecived = false;
    /// <summary>
    /// True from the moment StartRequest sends until the reply handler reaches its end; while it is
    /// true, further StartRequest calls only join the waiting callbacks.
    /// </summary>
    [HideInInspector]
    public bool StartRequestIsRunning = false;
    [HideInInspector]
    public bool ClientConfigInit = false;
    /// <summary>
    /// Multicast delegate holding the callback of each StartRequest call made during one request;
    /// it is set to null after being invoked.
    /// </summary>
    public Action<ResponseStatusClass> StartRequestCustomCallback;
    /// <summary>
    /// While a request is already running, this only queues the callback, so one start request is
    /// in flight at a time.
    /// </summary>
    public void StartRequest(bool showLoading, Action<ResponseStatusClass> callback)
    {
        if (PendingRequestInProccess(showLoading, callback))
            return;

        StartRequestIsRunning = true;
        StartRequestCustomCallback += callback;

        // vars and values are parallel lists in which the n-th name pairs with the n-th value, so
        // every Add to one must be matched by an Add to the other.
        List<string> vars = new List<string>();
        List<string> values = new List<string>();
        if (GameManager.Profile.NewOnline.IsRegister || GameManager.Profile.Online.IsRegister)
        {
            if(StorageManager.HasKey("ou"))
            {
                vars.Add("ou");
                values.Add(SoomlaAccess.GetOldPurchaseCount());
            }

            // Registered only in the old online profile: the old user id and invite code are sent
            // together with a hash.
            if (!GameManager.Profile.NewOnline.IsRegister && GameManager.Profile.Online.IsRegister)
            {
                vars.Add("old_user_id");
                values.Add(GameManager.Profile.Online.UserId);
                vars.Add("invite_code");               
                values.Add(GameManager.Profile.Online.InvitionCode);
                vars.Add("hash");                
                values.Add(NewServerAccess.Sum(SystemInfo.deviceUniqueIdentifier + NewServerAccess.OsType + Linker.Link.Notification.LocalMessage));
            }
            else
            {
                // Registered in the new profile: a fixed hash plus purchase data from SoomlaAccess
                // are sent, with one pc[] entry per element of the purchase-count array.
                vars.Add("hash");                
                values.Add("abc");
                AddArrayToPostData(vars, values, "pc[]", (SoomlaAccess.GetPurchaseCount(MirzaAssets.StoreSKU)));
                vars.Add("bsp");
                values.Add(SoomlaAccess.GetBestPurchaseSKU(MirzaAssets.StoreSKU));
                vars.Add("apc");
                values.Add(SoomlaAccess.GetAllPurchaseCount());
                vars.Add("bop");
                values.Add(SoomlaAccess.GetBestPurchaseSKU(new List<string>(){"amirza_coin_spo_7000t", "amirza_coin_spo_14000t","amirza_coin_spo_16000t", "amirza_coin_spo_30000t", "amirza_coin_spo_75000t"}));
            }
        }
        else
        {
            // No registered profile: the device model and a hash are sent.
            vars.Add("dm");
            values.Add(SystemInfo.deviceModel);          
            vars.Add("hash");            
            values.Add(NewServerAccess.Sum(SystemInfo.deviceUniqueIdentifier + NewServerAccess.OsType + Linker.Link.Notification.LocalMessage));
		}
        // Every branch ends with the device id and OS type.
        vars.Add("device_id");
        values.Add(SystemInfo.deviceUniqueIdentifier);
        vars.Add("os_type");
        values.Add(NewServerAccess.OsType);

        Linker.Link.NewServer.Request<StartReqClass>(NewNetworkConfig.InitUrl, 15, OnStartRequestRecive, showLoading, vars.ToArray(), values.ToArray());
    }

    /// <summary>
    /// Handles the start reply in three branches: success, response code 403, and any other
    /// failure.
    /// </summary>
    private void OnStartRequestRecive(StartReqClass result, ResponseStatusClass status, ResponseErrorClass err)
    {
		if(status.Status)
		{
            if (result == null)
            {
                ReportLog("result is Null, IsRegister:" + GameManager.Profile.NewOnline.IsRegister, string.Empty);
                status.ResponseCode = 400;
                OnStartRequestRecive(result, status, err);
                return;
            }

            StartRequestRecived = true;
            
            // Server time comes from result.ts through VideoAdsManager.ConvertFromUnixTimestamp.
            Linker.Link.GameMg.TehranTime = VideoAdsManager.ConvertFromUnixTimestamp(result.ts);

            // Errors here, such as a missing exp or inf, are logged and the rest of the reply is
            // still processed.
            try
            {
                if (result.exp.exp)
                {
                    Linker.Link.GameMg.IsExpire = true;
                    if(!result.exp.inf.Force)
                        Linker.Link.Message.AddExpireMessage(result.exp.inf.Definition);
                    else
                    {
                        // A force expiry returns at once, skipping the rest of the reply, leaving
                        // StartRequestIsRunning true and not invoking the callbacks.
                        Linker.Link.Message.AddForceExpireMessage(result.exp.inf.Definition);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLog("exp:" + JsonUtility.ToJson(result) + " | " + (Linker.Link.Message == null).ToString(), ex.ToString());
            }

            // User services run only when the reply carries user info with a non-empty _id.
            if (result.ui != null && !string.IsNullOrEmpty(result.ui._id))
            {
                try
                {
                    if (GameManager.Profile.NewOnline.IsRegister)
                    {
                        if (result.ui.invite_coin_gifts != 0)
                        {
                            Linker.Link.Message.AddGiftMessage(result.ui.invite_coin_gifts);
                        }

                        InitUserServices(result);

                        // An existing user offer is checked only when the user did not register by
                        // an inviter, purchases are enabled (iapStatus 1) and
                        // PartnerHandler.DokanInit is false.
                        if (!ProfileAPI.RegisterByInviter && result.iapStatus == 1 && !PartnerHandler.DokanInit)
                            Linker.Link.SpecialOfferHandler.CheckUserOfferExist(result.ts);
                        if (result.so != null && result.so.Count > 0 && !PartnerHandler.DokanInit && result.iapStatus == 1)
                        {                                
                            // Only the first special offer is used, and it gets a new id from the
                            // handler before Init.
                            result.so[0].oid = Linker.Link.SpecialOfferHandler.GetUniqueOfferId();
                            Linker.Link.SpecialOfferHandler.Init(result.ts, false, result.so[0]);
                        }
                    }
                    else
                    {
                        // Without a new registration, user services wait for the pre-register
                        // check and run only if its callback reports stat as true.
                        ProfileAPI.CheckPreRegisterResponse(result.ui, "InitRequest", delegate (bool stat, bool errExist) {
                            if (stat)
                            {
                                InitUserServices(result);
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    if (GameManager.Profile == null)
                        ReportLog("profile is null | " + JsonUtility.ToJson(result), ex.ToString());
                    else if (GameManager.Profile.NewOnline == null)
                        ReportLog("NewOnline is null | " + JsonUtility.ToJson(result), ex.ToString());
                    else if (GameManager.Profile.NewOnline.IsRegister)
                        ReportLog("user regitered | " + JsonUtility.ToJson(result), ex.ToString());
                    else
                        ReportLog("user not regitered | " + JsonUtility.ToJson(result), ex.ToString());
                }
            }

            // The client config is applied only when ads data is present; otherwise the reply is
            // logged as an error and this reply leaves the config unapplied.
            if (result.ads != null)
            {
                InitClientConfig(result);
            }
            else
            {                
                ReportLog("ads is null", JsonUtility.ToJson(result));
            }
            // The "ou" key that added the ou field to the request is removed after a successful
            // reply.
            if (StorageManager.HasKey("ou"))
                StorageManager.Delete("ou");
		}
        else if (status.ResponseCode == 403)
        {
            // On 403 the user is logged out and the method returns, so StartRequestIsRunning stays
            // true and the waiting callbacks are not invoked.
            BackupHandler.LogOut("init");
            return;
        }
        else
        {
            // On other failures the client config is requested separately, unless it has already
            // been applied.
            if (!ClientConfigInit)
            {
                Debug.Log("Get config alter init req");
                GetConfig(false, null);
            }
        }

        // Clearing the flag before the callbacks lets a callback start a new request.
        StartRequestIsRunning = false;
        if (StartRequestCustomCallback != null)
        {
            StartRequestCustomCallback(status);
            StartRequestCustomCallback = null;
        }
    }

    /// <summary>
    /// Runs at most once while ClientConfigInit is true, whether it is called from the start reply
    /// or from GetConfig.
    /// </summary>
    private void InitClientConfig(StartReqClass config)
    {
        if (ClientConfigInit)
            return;

        ClientConfigInit = true;

        // An iapStatus of 1 starts in-app purchases through SoomlaAccess; any other value reports
        // false to the OnZarinpalInit handler, if one is set.
        ProfileHelper.SaveIAPstatus(config.iapStatus);
        if (config.iapStatus == 1)
        {            
            SoomlaAccess.InitIAP();
        }
        else
        {
            if (SoomlaAccess.OnZarinpalInit != null)
                SoomlaAccess.OnZarinpalInit(false);
        }

        Linker.Link.VideoAdsHandler.Init(config.ads);
        Linker.Link.TapsellBannerHandler.Init(config.ads, config.ts);
        
        // The tp value from the ads config is saved under the StorageManager.MetricxInit key.
        StorageManager.Save(StorageManager.MetricxInit, config.ads.tp);

        Linker.Link.Partner.Init(config.partner);
    }

    public Action<ResponseStatusClass> GetConfigCallback;
    public void GetConfig(bool showLoading, Action<ResponseStatusClass> callback)
    {
        // Assignment replaces any callback still waiting from an earlier GetConfig call.
        GetConfigCallback = callback;
        // Null arrays mean the request carries no post fields.
        Linker.Link.NewServer.Request<StartReqClass>(NetworkConfig.ClientConfigUrl, 15, OnGetConfigRecive, showLoading, null, null);
    }

    private void OnGetConfigRecive(StartReqClass result, ResponseStatusClass status, ResponseErrorClass err)
    {
        // A failed reply applies nothing but still reaches the callback.
        if (status.Status)
        {
            InitClientConfig(result);          
        }
        if (GetConfigCallback != null)
        {
            GetConfigCallback(status);
            GetConfigCallback = null;
        }
    }

    private bool PendingRequestInProccess(bool ShowLoading, Action<ResponseStatusClass> callback)
    {
        if (StartRequestIsRunning)
        {
            // Removing before adding keeps a callback that is passed again from being subscribed
            // twice.
            StartRequestCustomCallback -= callback;
            StartRequestCustomCallback += callback;
            if (ShowLoading)
                Linker.Link.LoadPanel.Show("در حال اتصال...");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Write Bug to game analytics
    /// </summary>
    private void ReportLog(string desc, string ex)
    {
        // Placeholders are filled out of order: with version V, desc "ads is null" and ex "E", the
        // text reads "V | DEV_REP OnStartRequestRecive: Desc: ads is null | Err: E".
        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, string.Format("{0} | DEV_REP OnStartRequestRecive: Desc: {2} | Err: {1}", Application.version, ex, desc));
    }

    private void InitUserServices(StartReqClass result)
    {
        // The daily reward message is queued only when DailyRewardExist reports one for the server
        // time.
        if (Linker.Link.DailyReward.DailyRewardExist(result.ts))
        {
            // A reply without ads leaves the daily reward's video off.
            Linker.Link.DailyReward.VideoAdsActive = result.ads != null && result.ads.stg.vid.dr.st == 1;
            Linker.Link.Message.AddDailyRewardMessage();
        }

        if (result.ca != null && !string.IsNullOrEmpty(result.ca.id))
        {
            // When InitNewCamp accepts the campaign, its message is added to the reply's message
            // list, which is created if null, so it goes out with the other messages below.
            if (Linker.Link.Camp.InitNewCamp(result.ca, result.ts))
            {
                if(result.ca.msg != null && !string.IsNullOrEmpty(result.ca.msg.Message))
                {
                    if (result.msg == null)
                        result.msg = new List<MsgClass>();
                    result.msg.Add(result.ca.msg);
                }
            }
        }

        if (result.msg != null && result.msg.Count > 0)
        {
            Linker.Link.Message.OnMessageRecive(result.msg);
        }

        // Discounts are passed on only when the offer list is non-empty.
        if (result.di != null && result.di.of.Count > 0)
        {
            Linker.Link.ShopMenu.OnDiscountRecive(result.di, result.ts);
        }
    }
    
    /// <summary>
    /// Adds key once per element and then all elements as values, keeping the two lists aligned;
    /// for example, three counts add "pc[]" three times and the three counts in order.
    /// </summary>
    private void AddArrayToPostData(List<string> vars, List<string> values, string key, string[] inf)
    {
        for (int i = 0; i < inf.Length; i++)
        {
            vars.Add(key);
        }
        values.AddRange(inf);       
    }
}
