/*
 * Fills static references to the scene's managers, menus and panels once, when this component
 * wakes, so other scripts reach them as Link fields instead of searching the scene themselves.
 * Each field gets the result of Find, which scans every object of its type, inactive ones
 * included, and prefers an exact type match over a derived one. A field whose type has no object
 * in the scene is left null rather than causing an error. Reading a field before this Awake runs
 * gives whatever it last held, null at first.
 */
using System.Linq;
using UnityEngine;

namespace Linker
{
    /// <summary>
    /// The hub every script reaches the scene's managers through. Put on the scene's root after every
    /// other object exists: Awake finds them all, inactive ones included.
    /// </summary>
    public class Link : MonoBehaviour
    {
        public static UiBtnHandler UiButton;
        public static LoadingPanel LoadPanel;
        public static ServerAccess Server;
        public static NetworkManager Network;
        public static StartLevelAlarmManager RateMg;
        public static SoundManager Sound;
        public static TopBarHandler TopMenuUIHandler;
        public static ShopMenu ShopMenu;
        public static SpecialOfferManager SpecialOfferHandler;
        public static NewServerAccess NewServer;
        public static GameManager GameMg;
        public static DialogBox DialogBox;
        public static VideoAdsManager VideoAdsHandler;
        public static LevelManager LevelMg;
        public static MapHandler MainMapHandel;
        public static TimerHandler DiscountTimer;
        public static ChallengeLevelManager ChallengeLevelMg;
        public static DCHelper DCHelper;
        public static CrossyLevelHandler CrossyLevelHandler;
        public static CrossyHandler CrossyHandler;
        public static CloudHandler CloudHandel;
        /// <summary>
        /// LevelManager.StartLevel copies this controller's ThisLevelAmount into the level screen's
        /// number label.
        /// </summary>
        public static InGameAnimController InGameAnimCtrl;
        public static InviteManager InviteMg;
        public static MessageManager Message;
        public static NotificationHandler Notification;
        /// <summary>
        /// MessageMenu.Prepare turns these two panels' objects on or off by dialog type, so they
        /// are found here even while inactive.
        /// </summary>
        public static SpecialOfferMenu SpecialOfferMenu;
        public static OneTimeOfferMenu OneTimeOfferMenu;
        public static CoinsIngamePanel Coin;
        public static TapsellBannerHandler TapsellBannerHandler;
        public static PartnerHandler Partner;
        public static DailyRewardMenu DailyReward;
        public static CampaignHandler Camp;

        /// <summary>
        /// Each assignment stands alone: Find only reads the scene, so the order of these lines
        /// does not matter.
        /// </summary>
        void Awake()
        {
            UiButton = Find<UiBtnHandler>();
            LoadPanel = Find<LoadingPanel>();
            Server = Find<ServerAccess>();
            Network = Find<NetworkManager>();
            RateMg = Find<StartLevelAlarmManager>();
            Sound = Find<SoundManager>();
            TopMenuUIHandler = Find<TopBarHandler>();
            ShopMenu = Find<ShopMenu>();
            SpecialOfferHandler = Find<SpecialOfferManager>();
            NewServer = Find<NewServerAccess>();
            GameMg = Find<GameManager>();
            DialogBox = Find<DialogBox>();
            VideoAdsHandler = Find<VideoAdsManager>();
            LevelMg = Find<LevelManager>();
            MainMapHandel = Find<MapHandler>();
            DiscountTimer = Find<TimerHandler>();
            ChallengeLevelMg = Find<ChallengeLevelManager>();
            DCHelper = Find<DCHelper>();
            CrossyLevelHandler = Find<CrossyLevelHandler>();
            CrossyHandler = Find<CrossyHandler>();
            CloudHandel = Find<CloudHandler>();
            InGameAnimCtrl = Find<InGameAnimController>();
            InviteMg = Find<InviteManager>();
            Message = Find<MessageManager>();
            Notification = Find<NotificationHandler>();
            SpecialOfferMenu = Find<SpecialOfferMenu>();
            OneTimeOfferMenu = Find<OneTimeOfferMenu>();
            Coin = Find<CoinsIngamePanel>();
            TapsellBannerHandler = Find<TapsellBannerHandler>();
            Partner = Find<PartnerHandler>();
            DailyReward = Find<DailyRewardMenu>();
            Camp = Find<CampaignHandler>();
        }

        /// <summary>
        /// The first object of exactly this type (so DiscountTimer is not the SpecialOfferManager
        /// that derives from TimerHandler), else the first of a derived type.
        /// </summary>
        static T Find<T>() where T : Object
        {
            // Passing true includes inactive objects, which menus are until they are first shown;
            // each call scans the whole scene.
            T[] all = FindObjectsOfType<T>(true);
            // Example: with a TimerHandler and a SpecialOfferManager in the scene,
            // Find<TimerHandler> returns the TimerHandler; with only the SpecialOfferManager it
            // falls back to that; with neither it returns null.
            return all.FirstOrDefault(o => o.GetType() == typeof(T)) ?? all.FirstOrDefault();
        }
    }
}
