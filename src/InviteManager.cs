using System;
using UnityEngine;

/// <summary>
/// Invites: the step-invite progress of the registered account and the share of the invite.
/// </summary>
public class InviteManager : MonoBehaviour {

    public Texture SharePic;

    /// <summary>
    /// The account's step-invite status (UserInfoResponseModel.vas_invite_status).
    /// </summary>
    public InviteByStepClass InviteByStepResult
    {
        get
        {
            if (GameManager.Profile.NewOnline.vas_invite_status == null)
                GameManager.Profile.NewOnline.vas_invite_status = new InviteByStepClass();
            return GameManager.Profile.NewOnline.vas_invite_status;
        }
    }

    /// <summary>
    /// Shares the invite code with the game page, then goes on with the callback. closeMenu
    /// closes the invite popup that asked for the share.
    /// </summary>
    public void ShareBtnClick(string from, Action callback, bool closeMenu)
    {
        if (closeMenu && Menu<InviteMessageMenu>.Instance != null)
        {
            Menu<InviteMessageMenu>.Instance.CloseMenu(null, true);
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("invite:share:" + from + ":v" + Application.version);
        string msg = string.Format("با کد دعوت من {0} وارد بازی شو و سکه هدیه بگیر\n{1}", GameManager.Profile.NewOnline.invitation_code, GiftMenu.GamePageUrl);
        IntentManager.SharePicture(SharePic, SocialNetworkType.None, msg, null);
        if (callback != null)
        {
            callback();
        }
    }
}
