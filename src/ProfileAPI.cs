/*
 * Builds the profile server's account requests and runs the registration flow that follows them.
 * PreRegisterRequest caches the source menu, inviter code and completion callback in static fields
 * and posts device data. PreRegisterCallBack passes a successful reply to
 * CheckPreRegisterResponse, which registers a new or known user or offers account recovery.
 * Refusing recovery sets RejectRestoreAccount and switches to ReplaceAccountRequest, whose
 * callback registers the reply as a new account. Failures in the two registration callbacks show a
 * dialog whose retry re-sends from the cached values, and the flow reports its result through
 * OnRegisterProcessFinish. The remaining methods are single requests that hand their reply
 * straight to a caller's callback.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class ProfileAPI : MonoBehaviour
{
    /// <summary>
    /// While true, PreRegisterRequest skips pre-registration and calls ReplaceAccountRequest
    /// directly. ShowRecoverMessage sets it when the player refuses recovery.
    /// </summary>
    public static bool RejectRestoreAccount = false;
    /// <summary>
    /// Set by OnRegisterByInviter when an invited registration grants its coins.
    /// </summary>
    public static bool RegisterByInviter = false;

    /// <summary>
    /// Static cache, so retry dialogs and the recovery refusal can re-send with the same inviter
    /// code, source menu and callback after the original call has returned.
    /// </summary>
    private static string CacheInviterCode = null;
    private static string CacheSourceMenuName = null;

    private static System.Action<bool, bool> CacheRegisterProcessCallback = null;

    /// <summary>
    /// The caches are static and would outlive this component, so the inviter code and callback are
    /// dropped with it.
    /// </summary>
    private void OnDestroy()
    {
        CacheInviterCode = null;
        CacheRegisterProcessCallback = null;
    }

    /// <summary>
    /// Calls the callback on register process finish.
    /// </summary>
    /// <param name="status">True if success.</param>
    /// <param name="err">True if error msg starts to show .</param>
    private static void OnRegisterProcessFinish(bool status, bool err)
    {
        // With no cached callback, the finish signal is dropped.
        if (CacheRegisterProcessCallback != null)
        {
            CacheRegisterProcessCallback(status, err);
        }
    }

    /// <summary>
    /// Sends the pre register request.
    /// </summary>
    /// <param name="sourceMenuName">Source menu name.</param>
    /// <param name="invite_code">Invite_code.</param>
    /// <param name="callback">Callback.</param>
    public static void PreRegisterRequest(string sourceMenuName, string invite_code = null, System.Action<bool, bool> callback = null)
    {
        // Returns without caching anything or calling back while the network's start request runs,
        // so the caller's callback does not fire for that attempt.
        if (Linker.Link.Network.StartRequestIsRunning)
        {
            return;
        }
        // Cached before the reject check, so the replace path and any retry see the same values.
        CacheInviterCode = invite_code;
        CacheRegisterProcessCallback = callback;
        CacheSourceMenuName = sourceMenuName;

        if (RejectRestoreAccount) // If reject become true, register as new user
        {
            ReplaceAccountRequest(invite_code);
            return;
        }

        // vas is always sent as 0.
        string URL = "accounts/pre_register?vas=";
        URL += "0";
        // Key and data are parallel lists: the parameter named Key[i] carries data[i], so every
        // Add must be paired in the same order.
        List<string> Key;
        List<string> data = new List<string> {
            SystemInfo.deviceUniqueIdentifier ,
            NewServerAccess.OsType
        };
        Key = new List<string> {
            "device_id",
            "os_type"
        };
        // A locally registered profile also sends its old user id and its own invitation code.
        if (GameManager.Profile.Online.IsRegister)
        {
            Key.Add("old_user_id");
            data.Add(GameManager.Profile.Online.UserId);
            Key.Add("invite_code");
            data.Add(GameManager.Profile.Online.InvitionCode);
        }
        if (!string.IsNullOrEmpty(invite_code))
        {
            Key.Add("invite_code");
            // Invite codes are lower-cased before sending.
            data.Add(invite_code.ToLower());
        }
        Key.Add("dm");
        data.Add(SystemInfo.deviceModel);

        Key.Add("hash");
        // The hash is NewServerAccess.Sum over the device id, OS type and the notification's
        // LocalMessage, concatenated in that order. ReplaceAccountRequest builds the same hash.
        data.Add(NewServerAccess.Sum(SystemInfo.deviceUniqueIdentifier + NewServerAccess.OsType + Linker.Link.Notification.LocalMessage));

        // Posts with a 15-second timeout; the reply comes back through PreRegisterCallBack.
        Linker.Link.NewServer.Request<UserInfoResponseModel>(NewNetworkConfig.ProfileUrl + URL, 15, PreRegisterCallBack, true, Key.ToArray(), data.ToArray());
    }

    /// <summary>
    /// Pres the register request call back.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="status">If set to <c>true</c> status.</param>
    /// <param name="err">If set to <c>true</c> errore.</param>
    private static void PreRegisterCallBack(UserInfoResponseModel response, ResponseStatusClass status, ResponseErrorClass err)
    {
        // On success, the cached menu name and callback are used, since this callback's signature
        // carries neither.
        if (status.Status)
        {
            CheckPreRegisterResponse(response, CacheSourceMenuName, CacheRegisterProcessCallback);
        }
        else
        {
            // A 400 reply gets a retry dialog. Retrying re-sends the whole pre-register from the
            // cached values; cancelling finishes with (false, false).
            if (status.ResponseCode == 400)
            {
                Linker.Link.DialogBox.Show("کد وارد شده صحیح نیست".faConvert(),
            DialogBoxTypeEnum.Retry,
            (bool stat) =>
            {
                Menu<MessageMenu>.Instance.CloseMenu(callback: null);
                if (stat)
                {
                    PreRegisterRequest(CacheSourceMenuName, CacheInviterCode, CacheRegisterProcessCallback);
                }
                else
                {
                    OnRegisterProcessFinish(false, false);
                }
            },
            null);
            }
            else
            {
                // Other failures show a network-error dialog when HttpError is set, otherwise a
                // plain message. Declining finishes with (false, true), where the second flag
                // marks this error path.
                Linker.Link.DialogBox.Show(
                "متاسفانه خطایی رخ داده است.".faConvert(),
                status.HttpError ? DialogBoxTypeEnum.ConfirmNotNetwork : DialogBoxTypeEnum.Message,
                (bool stat) =>
                {
                    Menu<MessageMenu>.Instance.CloseMenu(callback: null);
                    if (stat)
                    {
                        PreRegisterRequest(CacheSourceMenuName, CacheInviterCode, CacheRegisterProcessCallback);
                    }
                    else
                    {
                        OnRegisterProcessFinish(false, true);
                    }
                });
            }
        }
    }


    /// <summary>
    /// Checks the pre registe response.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="sourceMenuName">Source menu name.</param>
    public static void CheckPreRegisterResponse(UserInfoResponseModel response, string sourceMenuName, System.Action<bool, bool> callback = null)
    {
        // Overwrites the cached callback, so a direct call without one leaves nothing to receive
        // the finish signal.
        CacheRegisterProcessCallback = callback;
        // Check for new user
        if (response.is_new)
        {
            // A nonzero coin gift count marks the user as invited: 0 means not invited, while 50
            // means invited.
            bool invited = response.invite_coin_gifts != 0;
            OnRegister(response, invited);

            // The inviter dialog is used only when the invitation menu exists and is the active
            // menu; otherwise the process finishes at once.
            if (invited && Menu<InvitionMenu>.Instance != null && MenuManager.Instance.GetActiveMenu() == Menu<InvitionMenu>.Instance)
            {
                OnRegisterByInviter(response);
            }
            else
            {
                OnRegisterProcessFinish(true, false);
            }
        }
        else if (!GameManager.Profile.Online.IsRegister)
        {
            // NOTE: Recover Account Proccess
            ShowRecoverMessage(response, sourceMenuName);
        }
        else
        {
            // NOTE: Account Exists
            OnRegister(response, false);
            OnRegisterProcessFinish(true, false);
        }
    }

    /// <summary>
    /// Reached when the server knows this device but the local profile is unregistered. This path
    /// does not call OnRegisterProcessFinish itself.
    /// </summary>
    public static void ShowRecoverMessage(UserInfoResponseModel response, string sourceMenuName)
    {
        // Accepting logs an analytics event tagged with the source menu and hands the reply to
        // BackupHandler.RestoreAccount. Refusing closes the message menu and registers a new
        // account with the cached inviter code.
        Linker.Link.DialogBox.Show(
          "اطلاعات قبلی بازی شما موجود>است.آیا مایل به بازیابی>آن هستید؟".FaConvertWithLine(),
          DialogBoxTypeEnum.Confirm,
          (bool stat) =>
          {
              if (stat)
              {
                  // Accept
                  GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Profile:Restore:PreRegister:{0}:Accept", sourceMenuName));

                  BackupHandler.RestoreAccount(response);
              }
              else
              {
                  // No
                  GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Profile:Restore:PreRegister:{0}:Reject", sourceMenuName));

                  Menu<MessageMenu>.Instance.CloseMenu(callback: null);
                  // Set before the replace request, so later pre-register attempts also bypass
                  // recovery.
                  RejectRestoreAccount = true;
                  ReplaceAccountRequest(CacheInviterCode);
              }
          });
    }

    /// <summary>
    /// Sends the check user request.
    /// </summary>
    /// <param name="invite_code">Inviter code to influence coin calculation or null.</param>
    public static void ReplaceAccountRequest(string invite_code = null)
    {
        // Targets accounts rather than accounts/pre_register and sends no old user id. Its reply
        // is always registered as a new account.
        string URL = "accounts?vas=" + "0";

        List<string> Key;
        List<string> data = new List<string> {
            SystemInfo.deviceUniqueIdentifier ,
            NewServerAccess.OsType,
        };
        Key = new List<string> {
            "device_id",
            "os_type",
        };
        if (!string.IsNullOrEmpty(invite_code))
        {
            Key.Add("invite_code");
            data.Add(invite_code.ToLower());
        }
        Key.Add("dm");
        data.Add(SystemInfo.deviceModel);

        Key.Add("hash");
        data.Add(NewServerAccess.Sum(SystemInfo.deviceUniqueIdentifier + NewServerAccess.OsType + Linker.Link.Notification.LocalMessage));

        // Cached so the retry dialogs in ReplaceAccountCallback re-send the same code.
        CacheInviterCode = invite_code;
        Linker.Link.NewServer.Request<UserInfoResponseModel>
        (NewNetworkConfig.ProfileUrl + URL, 15, ReplaceAccountCallback, true,
        Key.ToArray(),
        data.ToArray());
    }

    /// <summary>
    /// Checks the user request finish.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="status">True if success.</param>
    /// <param name="err">True if internal error.</param>
    private static void ReplaceAccountCallback(UserInfoResponseModel response, ResponseStatusClass status, ResponseErrorClass err)
    {
        // If success
        if (status.Status)
        {
            bool invited = response.invite_coin_gifts != 0;
            // The reply's invite-step status is replaced with a new InviteByStepClass instance
            // before OnRegister stores it.
            response.vas_invite_status = new InviteByStepClass();
            OnRegister(response, invited);

            if (invited && Menu<InvitionMenu>.Instance != null && MenuManager.Instance.GetActiveMenu() == Menu<InvitionMenu>.Instance)
            {
                OnRegisterByInviter(response);
            }
            else
            {
                OnRegisterProcessFinish(true, false);
            }
        }
        else
        {
            // Error handling matches PreRegisterCallBack, but retries re-send only the replace
            // request.
            if (status.ResponseCode == 400)
            {
                Linker.Link.DialogBox.Show("کد وارد شده صحیح نیست".faConvert(),
            DialogBoxTypeEnum.Retry,
            (bool stat) =>
            {
                Menu<MessageMenu>.Instance.CloseMenu(callback: null);
                if (stat)
                {
                    ReplaceAccountRequest(CacheInviterCode);
                }
                else
                {
                    OnRegisterProcessFinish(false, false);
                }
            },
            null);
            }
            else
            {
                Linker.Link.DialogBox.Show(
                "متاسفانه خطایی رخ داده است.".faConvert(),
                status.HttpError ? DialogBoxTypeEnum.ConfirmNotNetwork : DialogBoxTypeEnum.Message,
                (bool stat) =>
                {
                    Menu<MessageMenu>.Instance.CloseMenu(callback: null);
                    if (stat)
                    {
                        ReplaceAccountRequest(CacheInviterCode);
                    }
                    else
                    {
                        OnRegisterProcessFinish(false, true);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Called when register by inviter success full.
    /// </summary>
    /// <param name="response">Response.</param>
    private static void OnRegisterByInviter(UserInfoResponseModel response)
    {
        // The finish callback waits until this dialog is dismissed, which also calls the
        // invitation menu's OnFinish. The flag, analytics event and coin grant below run
        // immediately, without waiting for the dialog.
        Linker.Link.DialogBox.Show(
            "با موفقیت انجام شد.".faConvert() + '\n' +
            "سکه هدیه اضافه شد ".faConvert() + " " + response.invite_coin_gifts,
            DialogBoxTypeEnum.Message,
            (bool stat) =>
            {
                Menu<InvitionMenu>.Instance.OnFinish();
                OnRegisterProcessFinish(true, false);
            }
        );
        RegisterByInviter = true;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("invite:success:v" + Application.version);
        SoomlaAccess.SetCoin(response.invite_coin_gifts, true, true, true);
    }

    /// <summary>
    /// Call to restore account by checking server.
    /// </summary>
    /// <param name="callback">Call back to fetch response</param>
    public static void RestoreAccountCheckRequest(System.Action<UserInfoResponseModel, ResponseStatusClass, ResponseErrorClass> callback = null)
    {
        // Sent as a GET with the device id and model. The reply goes unprocessed to the caller's
        // callback.
        string URL = "accounts/backups";

        List<string> Key;
        List<string> data = new List<string> {
            SystemInfo.deviceUniqueIdentifier ,
            SystemInfo.deviceModel,
        };
        Key = new List<string> {
            "device_id",
            "dm",
        };
        Linker.Link.NewServer.GetRequest<UserInfoResponseModel>
        (NewNetworkConfig.ProfileUrl + URL, 15, callback, true,
        Key.ToArray(),
        data.ToArray());


    }
    public static void SendBackupRequest(string backup)
    {
        string URL = "accounts/save-backup";

        string[] Key = new string[] { "backup" };
        string[] data = new string[] { backup };

        // Posts the backup string with a 20-second timeout, and passes false as the fourth
        // argument where the registration requests pass true.
        Linker.Link.NewServer.Request<string>(NewNetworkConfig.ProfileUrl + URL, 20, BackupSendCallBack, false, Key, data);

    }

    private static void BackupSendCallBack(string response, ResponseStatusClass status, ResponseErrorClass err)
    {
        // Success is ignored. A 403 logs the user out through BackupHandler; any other failure
        // only records an analytics event with the status code and build info.
        if (!status.Status)
        {
            if (status.ResponseCode == 403)
            {
                BackupHandler.LogOut("sendBackup");
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("error:sendBackup:status_{0}:{1}", status.ResponseCode, AmirzaBuildInfo.GetBuildInfo()));
            }
        }
    }

    #region NewLogin System
    /// <summary>
    /// Each login request lower-cases the email, uses a 15-second timeout and hands the raw reply
    /// to the caller's callback.
    /// </summary>
    public static void EmailVerifyRequest(string mailInput, System.Action<string, ResponseStatusClass, ResponseErrorClass> callback)
    {
        string URL = "auth/emailVerify";
        string[] Key = new string[] { "email_address" };
        string[] data = new string[] { mailInput.ToLower() };
        Linker.Link.NewServer.Request<string>(NewNetworkConfig.ProfileUrl + URL, 15, callback, true, Key, data);
    }
    public static void CodeVerifyEmailRequest(string email, string code, System.Action<EmailVerifyResponseModel, ResponseStatusClass, ResponseErrorClass> callback)
    {
        string URL = "auth/emailVerify/otpVerify";
        string[] Key = new string[] { "email_address", "code", "device_id" };
        string[] data = new string[] { email.ToLower(), code, SystemInfo.deviceUniqueIdentifier };
        Linker.Link.NewServer.Request<EmailVerifyResponseModel>(NewNetworkConfig.ProfileUrl + URL, 15, callback, true, Key, data);
    }
    public static void LoginSendCodeToEmailRequest(string email, System.Action<string, ResponseStatusClass, ResponseErrorClass> callback)
    {
        string URL = "auth/otp";
        string[] Key = new string[] { "email_address" };
        string[] data = new string[] { email.ToLower() };
        Linker.Link.NewServer.Request<string>(NewNetworkConfig.ProfileUrl + URL, 15, callback, true, Key, data);
    }
    public static void LoginUserRequest(string email, string Code, System.Action<UserInfoResponseModel, ResponseStatusClass, ResponseErrorClass> callback)
    {
        string URL = "auth/otp/verify";
        // Key and data order must match: email, device id, code, model.
        string[] Key = new string[] { "email_address", "device_id", "code", "dm" };
        string[] data = new string[] { email.ToLower(), SystemInfo.deviceUniqueIdentifier, Code, SystemInfo.deviceModel };

        Linker.Link.NewServer.Request<UserInfoResponseModel>(NewNetworkConfig.ProfileUrl + URL, 15, callback, true, Key, data);
    }

    /// <summary>
    /// Stores the reply as the profile's NewOnline data with the invited flag, and saves it before
    /// handling any offer.
    /// </summary>
    public static void OnRegister(UserInfoResponseModel userInfo, bool invited)
    {
        GameManager.Profile.NewOnline = userInfo;
        GameManager.Profile.NewOnline.Invited = invited;
        ProfileHelper.SaveNewOnline();
        if (userInfo.offers != null && !string.IsNullOrEmpty(userInfo.offers.id))
        {
            // The server's offer key is overwritten with the local new-user key before the offer
            // is stored; the next init's CheckUserOfferExist starts it with the server's time.
            userInfo.offers.oid = Linker.Link.SpecialOfferHandler.NewUserSpecialOfferKey;
            Linker.Link.SpecialOfferHandler.AddNewUserOffer(VideoAdsManager.ConvertToUnixTimestamp(GameManager.GetDateTime()), userInfo.offers);
        }
    }
    #endregion

    #region SubmitGift
    /// <summary>
    /// The gift code becomes part of the path. The token parameter is the current UTC time as a
    /// Unix timestamp string, and the request is a GET with a 10-second timeout.
    /// </summary>
    public static void SubmitGiftTokenRequest(string giftCode, System.Action<GiftTokenResponseModel, ResponseStatusClass, ResponseErrorClass> callback)
    {
        string[] Key = new string[] { "token" };
        string[] data = new string[] { VideoAdsManager.ConvertToUnixTimestamp(System.DateTime.UtcNow).ToString() };

        string URL = "accounts/gifts/" + giftCode;
        Linker.Link.NewServer.GetRequest<GiftTokenResponseModel>(NewNetworkConfig.ProfileUrl + URL, 10, callback, true, Key, data);
    }

    #endregion


}
