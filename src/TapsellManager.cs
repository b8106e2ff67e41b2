/*
 * Requests a rewarded video for a zone and shows it as soon as it is ready, reporting each step to
 * Link.VideoAdsHandler and to GameAnalytics design events. StartAdsCheck clears AdId and registers
 * ready and error callbacks; the ready callback stores the id and calls ShowAd. ShowAd resets
 * Rewarded, then its reward callback sets it and its close callback reads it to tell a completed
 * view from an early close. Every callback first asks the handler whether to ignore the result and
 * returns if so. Gift picks the coin reward from the handler's current stage.
 */
using GameAnalyticsSDK;
using Linker;
using System;
using TapsellPlusSDK;
using UnityEngine;
using UnityEngine.UI;

public class TapsellManager : MonoBehaviour
{
    public int GiftCoinCount;
    public int EndLevelCoinCount;
    public int CrossyEndLevelCoinCount;

    /// <summary>
    /// Both end-of-level stages have their own coin counts; every other stage falls back to
    /// GiftCoinCount.
    /// </summary>
    public int Gift
    {
        get
        {
            if (Link.VideoAdsHandler.Stage == AdsTypeEnum.EndOfLevel)
                return EndLevelCoinCount;
            else if (Link.VideoAdsHandler.Stage == AdsTypeEnum.EndOfCrossyLevel)
                return CrossyEndLevelCoinCount;
            else
                return GiftCoinCount;
        }
    }

    /// <summary>
    /// Holds the ready ad's id; it is null while a request is pending or after one failed.
    /// </summary>
    string AdId = null;
    float Timer;

    public void StartAdsCheck(string zoneId)
    {
        // Cleared first so that a failed request leaves no id from an earlier ad.
        AdId = null;
        TapsellPlus.requestRewardedVideo(zoneId,
            (string adId) =>
            {
                Debug.Log("RequestAd CALLBACK: onAdReady: " + adId);
                if (Link.VideoAdsHandler.IgnoreAdsCheckingResult("newTapsell:v_r_lodChkingIgn:"))
                    return;
                // The ad is shown straight from the ready callback, so callers have no separate
                // show step.
                AdId = adId;
                ShowAd(AdId);
            },
            (TapsellError error) =>
            {
                Debug.Log("RequestAd CALLBACK: On Error:" + error.message);


                // Mathf.Min keeps Substring in range: a 40-character message is cut to 16
                // characters, and a 9-character message is used whole.
                GameAnalytics.NewDesignEvent("newTapsell:v_r_onErr:" + error.message.Substring(0, Mathf.Min(16, error.message.Length)) + ":v_" + Application.version);
                if (Link.VideoAdsHandler.IgnoreAdsCheckingResult("newTapsell:v_r_errCkingIgn:" + error.message.Substring(0, Mathf.Min(16, error.message.Length)) + ":"))
                {
                    Debug.Log("Ignore On Error");
                    return;
                }



                // The check is ended before NoAds is reported, in that order.
                AdId = null;
                Link.VideoAdsHandler.OnAdsCheckingFinish();
                Link.VideoAdsHandler.OnError(VideoAdsErrorTypeEnum.NoAds);
            });
    }

    private void ShowAd(String adId)
    {
        // Reset before showing so that a reward from an earlier ad can't mark this one as
        // rewarded.
        Rewarded = false;
        Link.VideoAdsHandler.OnStartShow();
        Debug.Log("ShowAd");
        TapsellPlus.showAd(adId,
            (string zoneId) =>
            {
                Debug.Log("onOpenAd " + zoneId);
            },
            (string zoneId) =>
            {
                Debug.Log("SHOWw AD CALLBACK: OnAdClosed : " + zoneId);
                if (Link.VideoAdsHandler.IgnoreSeenAdsResult("newTapsell:v_s_AdRsutCncl:"))
                    return;
                Link.VideoAdsHandler.OnAdsShowingFinish();
                // Rewarded is true only if the reward callback ran before the close; otherwise the
                // view counts as not seen in full.
                if (!Rewarded)
                {
                    Debug.Log("Ads not seen completely");
                    GameAnalytics.NewDesignEvent("newTapsell:v_s_noSeen:" + Link.VideoAdsHandler.Stage + ":v" + Application.version);
                    Link.VideoAdsHandler.OnError(VideoAdsErrorTypeEnum.NotSeenFull);
                }
                else
                {
                    // Cleared again so that the next close starts from not rewarded.
                    Rewarded = false;
                }
            },
            (string reward) =>
            {
                Debug.Log("SHOW AD CALLBACK: OnReward : " + reward);
                if (Link.VideoAdsHandler.IgnoreSeenAdsResult("newTapsell:v_s_AdRsutRwrd:"))
                    return;
                Rewarded = true;
                Link.VideoAdsHandler.OnVideoSeen();
                GameAnalytics.NewDesignEvent("newTapsell:v_s_seen:" + Link.VideoAdsHandler.Stage + ":v" + Application.version);
            },
            (TapsellError error) =>
            {
                Debug.Log("SHOW AD CALLBACK: OnError : " + error.message);
                // In the format, {0} is the app version, {1} is the error and {2} the message part,
                // capped at 12 characters.
                GameAnalytics.NewDesignEvent(string.Format("newTapsell:STD_Banner:AdResultErr:err_{2}:err_{1}:v{0}", Application.version, error, error.message.Substring(0, Mathf.Min(12, error.message.Length))));

                // Unlike a request error, a show error ends showing, not checking, before NoAds is
                // reported.
                if (Link.VideoAdsHandler.IgnoreSeenAdsResult("newTapsell:v_s_AdRsltErr:err"))
                {
                    return;
                }
                Link.VideoAdsHandler.OnAdsShowingFinish();
                Link.VideoAdsHandler.OnError(VideoAdsErrorTypeEnum.NoAds);
            });
    }

    /// <summary>
    /// Shared by ShowAd's reward and close callbacks.
    /// </summary>
    bool Rewarded = false;

}
