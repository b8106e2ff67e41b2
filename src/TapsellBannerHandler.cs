using TapsellPlusSDK;
using UnityEngine;

/// <summary>
/// Native banner settings of the ads config (the navbn stages).
/// </summary>
public class TapsellBannerHandler : MonoBehaviour {

    [HideInInspector]
    public AdsInfoClass Ads;

    public void Init(AdsInfoClass ads, double ts)
    {
        Ads = ads;
        // The main menu's banner button gets a native banner when its stage is on and the ad is
        // complete.
        AdsStageOption stage = ads.stg.navbn.ma;
        if (stage != null && stage.st == 1)
        {
            TapsellPlus.requestNativeBanner(stage.id, (TapsellNativeBannerAd ad) =>
            {
                if (!Menu<BannerMenu>.Instance.CheckAd(ad))
                    return;
                NativeBannerHandler banner = FindObjectOfType<NativeBannerHandler>(true);
                banner.Ad = ad;
                banner.GetComponent<BannerBtnAnimation>().Prepare(true, ad.getIcon());
            }, (TapsellError error) => { });
        }
    }
}
