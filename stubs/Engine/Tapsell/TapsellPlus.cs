// Stand-in for the TapsellPlus ad SDK (namespace TapsellPlusSDK). Every rewarded-video or native
// banner request is filled with a fresh ad id on the next frame unless NoFill is set (a banner
// without images with NoImages); a shown ad opens, rewards (unless CloseBeforeReward) and closes,
// a frame apart. Requests and shows are recorded as "ad".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapsellPlusSDK
{
    public class TapsellError
    {
        public string message;

        public TapsellError(string message) { this.message = message; }

        public override string ToString() { return "TapsellError: " + message; }
    }

    public class TapsellNativeBannerAd
    {
        public string adId;
        public Texture2D icon, landscapeBannerImage, portraitBannerImage;
        public string title, description, callToAction;

        public Texture2D getIcon() { return icon; }
        public Texture2D getLandscapeBannerImage() { return landscapeBannerImage; }
        public Texture2D getPortraitBannerImage() { return portraitBannerImage; }
        public string getTitle() { return title; }
        public string getDescription() { return description; }
        public string getCallToAction() { return callToAction; }
    }

    public class TapsellPlus
    {
        // Test switches: no ad fills a request; a shown ad closes before its reward; a native
        // banner comes without its images.
        public static bool NoFill;
        public static bool CloseBeforeReward;
        public static bool NoImages;

        static int lastId;
        static readonly HashSet<string> Ready = new HashSet<string>();

        public static void requestRewardedVideo(string zoneId, Action<string> onAdReady, Action<TapsellError> onError)
        {
            Request("request " + zoneId, zoneId, onError, adId =>
            {
                Ready.Add(adId);
                onAdReady(adId);
            });
        }

        // A native banner: blank art (none with NoImages) and its texts, or no fill.
        public static void requestNativeBanner(string zoneId, Action<TapsellNativeBannerAd> onAdReady, Action<TapsellError> onError)
        {
            bool images = !NoImages;
            Request("request native " + zoneId, zoneId, onError, adId => onAdReady(new TapsellNativeBannerAd
            {
                adId = adId, icon = images ? new Texture2D() : null, landscapeBannerImage = images ? new Texture2D() : null,
                title = "Ad title", description = "Ad description", callToAction = "Open"
            }));
        }

        // A request fills on the next frame with a fresh ad id, unless NoFill says otherwise.
        static void Request(string effect, string zoneId, Action<TapsellError> onError, Action<string> fill)
        {
            OutsideEffects.Record("ad", effect);
            bool filled = !NoFill;
            PlayerLoop.FrameActions.Add(() =>
            {
                if (filled)
                    fill("ad-" + (++lastId));
                else
                    onError(new TapsellError("No ad available for zone " + zoneId));
            });
        }

        public static void showAd(string adId, Action<string> onOpened, Action<string> onClosed, Action<string> onRewarded, Action<TapsellError> onError)
        {
            if (adId == null || !Ready.Remove(adId))
            {
                PlayerLoop.FrameActions.Add(() => onError(new TapsellError("Ad is not ready: " + adId)));
                return;
            }
            OutsideEffects.Record("ad", "show " + adId);
            bool reward = !CloseBeforeReward;
            Later(1, () => onOpened(adId));
            if (reward)
                Later(2, () =>
                {
                    OutsideEffects.Record("ad", "rewarded " + adId);
                    onRewarded(adId);
                });
            Later(reward ? 3 : 2, () =>
            {
                OutsideEffects.Record("ad", "closed " + adId);
                onClosed(adId);
            });
        }

        // Runs an action the given number of frames from now.
        static void Later(int frames, Action action)
        {
            if (frames <= 1)
                PlayerLoop.FrameActions.Add(action);
            else
                PlayerLoop.FrameActions.Add(() => Later(frames - 1, action));
        }
    }
}
