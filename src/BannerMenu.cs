/*
 * Popup for a Tapsell native banner ad. Init fills the icon, banner image and texts from the ad
 * held by a NativeBannerHandler. CheckAd lets callers reject an ad that lacks an icon or both
 * banner images. Clicks and the back action are forwarded to that handler. Init stores the
 * handler, so it must run before OnBannerClick or OnBackPressed.
 */
using ArabicSupport;
using GameAnalyticsSDK;
using TapsellPlusSDK;
using UnityEngine;
using UnityEngine.UI;

public class BannerMenu : PopUpDialogBoxMenu<BannerMenu>
{

    public Text Title;

    public Text Description;

    public RawImage Icon;

    public Text BtnLabel;

    public RawImage Banner;

    public Transform CloseBtn;

    NativeBannerHandler Btn;

    public void Init(NativeBannerHandler btn)
    {
        this.Btn = btn;
        RectTransform bannerRect = Banner.GetComponent<RectTransform>();
        // This close-button position is the default, kept when the ad has no banner image.
        CloseBtn.localPosition = new Vector3(250.5f, 250f, 0);

        Icon.texture = btn.Ad.getIcon();

        // A landscape image is preferred over a portrait one. Landscape sizes the banner to
        // 516x291, and portrait to 318x650. The close button is raised to 295 or 470 to sit above
        // the taller layout.
        if (btn.Ad.getLandscapeBannerImage() != null)
        {
            CloseBtn.localPosition = new Vector3(250.5f, 295f, 0);
            bannerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 516f);
            bannerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 291f);
            Banner.texture = btn.Ad.getLandscapeBannerImage();
        }
        else if (btn.Ad.getPortraitBannerImage() != null)
        {
            CloseBtn.localPosition = new Vector3(250.5f, 470f, 0);
            bannerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 318f);
            bannerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 650f);
            Banner.texture = btn.Ad.getPortraitBannerImage();
        }
        else
        {
            // With no banner image, the texture keeps whatever it last showed. The event logs the
            // ad id, or "notSet" when it is empty, plus the app version.
            var adID = !string.IsNullOrEmpty(btn.Ad.adId) ? btn.Ad.adId : "notSet";
            GameAnalytics.NewDesignEvent("tapsell:nativeBanner:noBanner:id_" + adID + ":v" + Application.version);
        }

        // ArabicFixer.Fix reshapes the ad's right-to-left text so Unity's Text component draws it
        // correctly.
        BtnLabel.text = ArabicFixer.Fix(btn.Ad.getCallToAction());
        Description.text = ArabicFixer.Fix(btn.Ad.getDescription());
        Title.text = ArabicFixer.Fix(btn.Ad.getTitle());
    }

    public bool CheckAd(TapsellNativeBannerAd ad)
    {
        // A missing icon is checked and reported first, so an ad lacking both an icon and a banner
        // logs only the icon event.
        if (ad.getIcon() == null)
        {
            var adID = !string.IsNullOrEmpty(ad.adId) ? ad.adId : "notSet";
            GameAnalytics.NewDesignEvent("tapsell:nativeBanner:noIcon:id_" + adID + ":v" + Application.version);
            return false;
        }
        else if (ad.getLandscapeBannerImage() == null && ad.getPortraitBannerImage() == null)
        {
            var adID = !string.IsNullOrEmpty(ad.adId) ? ad.adId : "notSet";
            GameAnalytics.NewDesignEvent("tapsell:nativeBanner:noBanner:id_" + adID + ":v" + Application.version);
            return false;
        }

        return true;
    }

    public void InitAndShow(NativeBannerHandler btn)
    {
        Init(btn);
        ShowMenu();
    }

    public void OnBannerClick()
    {
        this.Btn.OnBannerClick();
    }

    public override void OnBackPressed()
    {
        // The handler is notified before the menu closes.
        this.Btn.OnCloseBannerMenu();

        CloseMenu(null, false);
    }
}
