using GameAnalyticsSDK;
using TapsellPlusSDK;
using UnityEngine;

/// <summary>
/// One native banner ad, shown in BannerMenu; a banner is shown once, then dropped.
/// </summary>
public class NativeBannerHandler : MonoBehaviour {

    public TapsellNativeBannerAd Ad;

    public void OnBannerClick()
    {
        GameAnalytics.NewDesignEvent("tapsell:nativeBanner:click:id_" + (!string.IsNullOrEmpty(Ad.adId) ? Ad.adId : "notSet") + ":v" + Application.version);
    }

    public void OnCloseBannerMenu()
    {
        Ad = null;
        GetComponent<BannerBtnAnimation>().Prepare(false, null);
    }
}
