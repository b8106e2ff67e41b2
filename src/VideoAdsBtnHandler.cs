/*
 * Drives a video-ad button's label, clickability and optional countdown from events raised by
 * Link.VideoAdsHandler. Init sets whether the button is active and enables or disables the
 * component. OnEnable then subscribes to the request, lock, unlock and reject events and runs
 * Check, which asks the handler to check ads for AdsType and shows the current Gift coin count. A
 * lock starts a countdown to the profile's unlock timestamp when TimerLabel exists, and Update
 * ticks it down until OnUnlockAds restores the button.
 */
using Linker;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoAdsBtnHandler : MonoBehaviour
{
    public Button VideoAdsBt;
    public Text BtnLabel;
    public Text TimerLabel;
    public Text CoinLabel;
    [HideInInspector]
    public bool IsActive;
    [HideInInspector]
    public int AdsLimition;
    [HideInInspector]
    public int TimeOffset;
    public AdsTypeEnum AdsType;
    public bool ShowLoading;

    private void OnEnable()
    {
        // Each subscription here is removed in OnDisable, so a disabled button receives no handler
        // events.
        Link.VideoAdsHandler.RequestAds += OnRequestAds;
        Link.VideoAdsHandler.OnAdLock += OnAdLock;
        Link.VideoAdsHandler.OnUnlockAds += OnUnlockAds;
        Link.VideoAdsHandler.OnRejectErr += OnRejectErr;

        Check();
    }

    private void OnDisable()
    {
        Link.VideoAdsHandler.RequestAds -= OnRequestAds;
        Link.VideoAdsHandler.OnAdLock -= OnAdLock;
        Link.VideoAdsHandler.OnUnlockAds -= OnUnlockAds;
        Link.VideoAdsHandler.OnRejectErr -= OnRejectErr;
    }

    public void Init(bool isActive, int limit, int timeOffset)
    {
        IsActive = isActive;
        VideoAdsBt.gameObject.SetActive(isActive);
        AdsLimition = limit;
        TimeOffset = timeOffset;
        // Setting enabled runs OnDisable or, on an active object, OnEnable and with it Check.
        enabled = isActive;
    }

    public void Check()
    {
        // An inactive button never triggers an ad check.
        if (!IsActive)
        {
            return;
        }
        Link.VideoAdsHandler.CheckVideoAd(AdsType);
        if (CoinLabel != null)
            CoinLabel.text = Link.VideoAdsHandler.TapsellHandler.Gift.ToString();
    }

    private void OnRequestAds(string zoneId)
    {
        PrepareAdBtn(Fa.faConvert("در حال بررسی ویدیو"), true);
        if (ShowLoading)
            Link.LoadPanel.Show();
    }

    private void PrepareAdBtn(string labelText, bool disableBtn)
    {
        BtnLabel.text = labelText;
        VideoAdsBt.interactable = !disableBtn;
    }

    private void OnAdLock()
    {
        PrepareAdBtn(Fa.faConvert("نمایش ویدیو"), true);

        if (TimerLabel != null)
        {
            TimerLabel.gameObject.SetActive(true);
            FinishTimestamp = GameManager.Profile.Gift.UnlockAdsTimestamp;
            // Both values are Unix seconds; for example, 7200 seconds left shows as 2:0:0.
            SecondsLeft = FinishTimestamp - VideoAdsManager.ConvertToUnixTimestamp(DateTime.UtcNow);
            AdVideoTimer = true;
        }
        else if (AdsType != AdsTypeEnum.DailyReward)
        {
            // With no timer label, a locked button is hidden, except the daily reward button,
            // which stays visible but can't be clicked.
            VideoAdsBt.gameObject.SetActive(false);
        }
    }

    public void OnUnlockAds()
    {
        if (TimerLabel != null)
        {
            TimerLabel.gameObject.SetActive(false);
            AdVideoTimer = false;
        }
        else if (AdsType != AdsTypeEnum.DailyReward)
        {
            VideoAdsBt.gameObject.SetActive(true);
        }

        PrepareAdBtn(Fa.faConvert(Link.VideoAdsHandler.ActiveText), false);
    }
    void OnRejectErr()
    {
        PrepareAdBtn(Fa.faConvert(Link.VideoAdsHandler.ActiveText), false);
    }

    bool AdVideoTimer = false;
    double SecondsLeft;
    double FinishTimestamp;

    void Update()
    {
        // Counts down by frame time; once one second or less remains, OnUnlockAds hides the timer
        // and stops the count without waiting for a handler event.
        if (AdVideoTimer)
            if (SecondsLeft > 1)
            {
                SecondsLeft -= Time.deltaTime;
                TimerLabel.text = GetClockText();
            }
            else
                OnUnlockAds();
    }

    string GetClockText()
    {
        string result = string.Empty;

        // Only whole seconds are split, with no zero padding: 3725.6 gives 1, a remainder of 125,
        // then 2 minutes and 5 seconds, so 1:2:5.
        int Hour = (int)SecondsLeft;
        Hour = Hour / 3600;
        int Mins, Seconds;
        int SecondsRemind = ((int)SecondsLeft) - (Hour * 3600);
        Mins = SecondsRemind / 60;
        Seconds = SecondsRemind - (Mins * 60);

        result = Hour.ToString() + ":";


        result += Mins.ToString() + ":";

        result += Seconds.ToString();
        return result;
    }

    public void OnVideoAdClick()
    {
        // An inactive button first fetches client config; Check reruns only on success, and it
        // still returns early unless IsActive has become true by then.
        if (IsActive)
            Link.VideoAdsHandler.OnAdsClick();
        else
            Link.VideoAdsHandler.CheckForGetClientConfig((stat) =>
            {
                if (stat)
                {
                    Check();
                }
            });
    }
}
