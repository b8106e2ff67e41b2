// The scene the engine would load, built in code for the host and the tests: a root with every
// manager the scripts reach through Linker.Link, the menus (inactive until shown), the in-game
// panels, and last Link itself. Serialized references to UI elements are filled with blank
// elements by one filler; only the values the game needs are set by hand. It also runs the player
// loop: frames of simulated time until requests are done and the screen has settled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// Thirty simulated frames a second; Settle adds this per idle frame, so IdleSeconds of 3 takes
    /// 90 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>Simulated seconds with no request in flight after which the screen counts as settled.</summary>
    const float IdleSeconds = 3f;
    /// <summary>
    /// How many blank entries an empty array or list of engine elements gets.
    /// </summary>
    const int DefaultCount = 5;

    /// <summary>
    /// Fillable and FillObject use these two to tell game types from engine types.
    /// </summary>
    static readonly Assembly Game = typeof(GameManager).Assembly;
    static readonly Assembly Engine = typeof(GameObject).Assembly;
    /// <summary>
    /// Set by Build; the filler searches it for components to reuse.
    /// </summary>
    static GameObject root;

    // ---- the loop

    public static void Frame()
    {
        PlayerLoop.RunFrame(FrameTime);
    }

    /// <summary>Runs frames until no request has been in flight for IdleSeconds of simulated time
    /// (at most 30 s of real time).</summary>
    public static void Settle()
    {
        // Real time is capped, so a request that never finishes cannot hang the host.
        var clock = Stopwatch.StartNew();
        float idle = 0;
        while (idle < IdleSeconds && clock.Elapsed.TotalSeconds < 30 && !Application.QuitRequested)
        {
            // While a request is in flight a frame waits for it up to its own length in real time.
            idle = PlayerLoop.Busy ? 0 : idle + FrameTime;
            // Any busy frame resets the count: a request that ends on frame 10 makes Settle run at
            // least 100 frames.
            Frame();
        }
    }

    /// <summary>Runs the given simulated seconds, then until no request is in flight.</summary>
    public static void Wait(float seconds)
    {
        var clock = Stopwatch.StartNew();
        // Runs at least seconds / FrameTime frames (wait 2 gives 60), then more while a request is
        // in flight; the real-time cap grows with the seconds asked for. wait 0 runs frames only
        // while busy.
        for (float t = 0; (t < seconds || PlayerLoop.Busy) && clock.Elapsed.TotalSeconds < 30 + seconds && !Application.QuitRequested; t += FrameTime)
            Frame();
    }

    // ---- the scene

    /// <summary>Builds the scene once and wakes it (Link first); the first frame starts the game.
    /// Call PlayerLoop.Reset() before building another.</summary>
    public static GameObject Build()
    {
        root = new GameObject("Game");
        // Everything is built under an inactive root and activated at the end, once the references
        // are filled and Link is attached.
        root.SetActive(false);
        var managers = Child("Managers", root.transform).transform;
        Add<MenuManager>("MenuManager", managers);
        Add<GameManager>("GameManager", managers);
        Add<UiBtnHandler>("UiButtons", managers);
        Add<ServerAccess>("ServerAccess", managers);
        Add<NewServerAccess>("NewServerAccess", managers);
        Add<NetworkManager>("NetworkManager", managers);
        Add<ProfileAPI>("ProfileAPI", managers);
        Add<ZarinPalIAPManager>("ZarinPal", managers);
        Add<DialogBox>("DialogBox", managers);
        Add<MessageManager>("MessageManager", managers);
        Add<NotificationHandler>("Notifications", managers).LocalMessage = "local-message";
        Add<TimerHandler>("DiscountTimer", managers);
        var offers = Add<SpecialOfferManager>("SpecialOffers", managers);
        var sound = Add<SoundManager>("SoundManager", managers);
        sound.MusicName = "music-name";
        sound.MusicalName = "musical-name";
        // One environment sound and one looping background sound for each SoundEnum value.
        foreach (SoundEnum name in Enum.GetValues(typeof(SoundEnum)))
        {
            sound.EnvironmentSounds.Add(new SoundClass { Name = name });
            sound.BackgroundSounds.Add(new SoundClass { Name = name, Loop = true });
        }
        var alarms = Add<StartLevelAlarmManager>("LevelAlarms", managers);
        // Two level alarms in season 0: a rate-us dialog at level 3 and a one-time offer at level
        // 0.
        alarms.Levels.Add(new StartLevelAlarmManager.LevelAlarmItemClass { SeasonId = 0, LevelId = 3, Type = DialogBoxTypeEnum.RateUs });
        alarms.Levels.Add(new StartLevelAlarmManager.LevelAlarmItemClass { SeasonId = 0, LevelId = 0, Type = DialogBoxTypeEnum.OneTimeOffer });
        var ads = Add<VideoAdsManager>("VideoAds", managers);
        // TapsellManager shares the VideoAdsManager's object and carries the coin rewards set
        // below.
        var tapsell = ads.gameObject.AddComponent<TapsellManager>();
        tapsell.GiftCoinCount = 20;
        tapsell.EndLevelCoinCount = 10;
        tapsell.CrossyEndLevelCoinCount = 15;
        Add<TapsellBannerHandler>("BannerAds", managers);
        Add<PartnerHandler>("Partner", managers);
        Add<CampaignHandler>("Campaigns", managers);
        Add<InviteManager>("Invites", managers);
        Add<ChallengeLevelManager>("ChallengeLevels", managers);
        var dc = Add<DCHelper>("DailyChallenge", managers);
        // The daily challenge starts at season 0, level 7, and the crossy game unlocks at season
        // 0, level 11.
        dc.StartSeason = 0;
        dc.StartLevel = 7;
        Add<CrossyLevelHandler>("CrossyLevels", managers);
        var crossy = Add<CrossyHandler>("Crossy", managers);
        crossy.UnlockSeason = 0;
        crossy.UnlockLevel = 11;
        Add<CloudHandler>("Cloud", managers);
        Add<InGameAnimController>("InGameAnim", managers);
        var points = Add<PointManager>("Points", managers);
        // One level-up entry for each season SeasonDb knows.
        for (int s = 0; s < SeasonDb.SeasonCount; s++)
            points.LevelUpSeasons.Add(new LevelUpInfoClass { SeasonId = s });
        Add<AssetBundleHandler>("AssetBundles", managers);
        Add<HamrahAvalManager>("HamrahAval", managers);
        Add<IrancellSDKmanager>("Irancell", managers);
        Add<AmaroidHelper>("Amaroid", managers);
        // The top bar hangs under the root, outside the menus, with the coin panel as its child.
        var top = Add<TopBarHandler>("TopBar", root.transform);
        Add<CoinsIngamePanel>("Coins", top.transform);

        var menus = Child("Menus", root.transform).transform;
        var onboarding = Menu<Onboarding>(menus);
        onboarding.SwapSystem = Add<Assets.Swap>("Pager", onboarding.transform);
        // The onboarding navbar holds three image slots.
        onboarding.Navbar = new Image[3];
        Menu<EnteranceAccountCheckMenu>(menus);
        Menu<InvitionMenu>(menus);
        var main = Menu<MainMenu>(menus);
        Add<TweenerBtn>("PlayBtn", main.transform).Loop = true;
        // The banner button starts hidden and carries a native banner handler.
        Add<BannerBtnAnimation>("BannerBtn", main.transform, false).gameObject.AddComponent<NativeBannerHandler>();
        offers.SpMenuTimer = Add<TimerLabelHandler>("SpecialOfferTimer", main.transform);
        Add<PlusCharacter>("PlusCharacter", Menu<AmirzaPlusMainMenu>(menus).transform);
        BuildMap(menus);
        BuildLevel(menus);
        var shop = Menu<ShopMenu>(menus);
        // One shop item for each of these ids, each named after its id.
        int[] ids = { 0, 2, 3, 4, 6, 7 };
        shop.shopsItem = new ShopItem[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            shop.shopsItem[i] = Add<ShopItem>("ShopItem" + ids[i], shop.transform);
            shop.shopsItem[i].idItem = ids[i];
        }
        shop.DiscountIcon = Child("DiscountIcon", shop.transform, false);
        var calendar = Menu<DcCalendarMenu>(menus);
        // Forty-two day cells, created directly under the calendar, in order.
        calendar.Days = Enumerable.Range(0, 42).Select(i => Add<DayCalender>("Day" + i, calendar.transform)).ToList();
        calendar.AchivementHelper = Add<DCAchivement>("Achivement", calendar.transform);
        calendar.TodayStarsImg = new Image[3];
        calendar.StarStep = new Image[3];
        var profile = Menu<ProfileMenu>(menus);
        // The invite code label sits inside its own panel.
        profile.InvitionCodeLabel = Add<Text>("InvitionCodeLabel", Child("InviteCodePanel", profile.transform).transform);
        Menu<GiftMenu>(menus);
        var camp = Menu<CampaignMenu>(menus);
        var scoreRow = Child("ScoreRow", camp.transform);
        // The score label sits in a row with a horizontal layout group.
        scoreRow.AddComponent<HorizontalLayoutGroup>();
        camp.ScoreLabel = Add<Text>("ScoreLabel", scoreRow.transform);
        var steps = Menu<InviteByStepMenu>(menus);
        steps.StepIconsParent = Child("StepIcons", steps.transform).transform;
        // Five step images, Step0 to Step4, under the step icons parent.
        for (int i = 0; i < 5; i++)
            Add<Image>("Step" + i, steps.StepIconsParent);
        Menu<InviteMessageMenu>(menus);
        Menu<BannerMenu>(menus);
        var reward = Menu<DailyRewardMenu>(menus);
        Add<VideoAdsBtnHandler>("RewardVideo", reward.transform).AdsType = AdsTypeEnum.DailyReward;
        Menu<InputMenu>(menus);
        var dialog = Menu<MessageMenu>(menus);
        // The offer panels of the offer dialogs.
        var offerPanel = Add<SpecialOfferMenu>("SpecialOfferPanel", dialog.transform, false);
        offers.MenuTimer = Add<TimerLabelHandler>("OfferTimer", offerPanel.transform);
        Add<OneTimeOfferMenu>("OneTimeOfferPanel", dialog.transform, false);
        Add<LoadingPanel>("LoadingPanel", root.transform, false);

        // Filling runs after everything is built, so references to game components find the
        // scene's own before new ones are made.
        FillAll();
        // Link is attached last, once the managers, menus and panels are in place.
        root.AddComponent<Linker.Link>();
        root.SetActive(true);
        // Effects logged while building are not printed by the first Screen.
        Commands.EffectsSeen = OutsideEffects.Log.Count;
        return root;
    }

    /// <summary>The map: its level panel (LevelMenu, MapData) holds the season drag (SwapSystem)
    /// and one level button for each level of the longest season.</summary>
    static void BuildMap(Transform menus)
    {
        var map = Menu<MapHandler>(menus);
        var panel = Add<LevelMenu>("LevelPanel", map.transform);
        panel.gameObject.AddComponent<MapData>();
        var swap = Add<SwapSystem>("SeasonSwap", panel.transform);
        swap.Scroll = Child("Scroll", panel.transform).transform;
        // One button for each level of the longest season: seasons of 20 and 24 levels give Level1
        // to Level24.
        int levels = Enumerable.Range(0, SeasonDb.SeasonCount).Max(s => SeasonDb.Load(s).Levels.Count);
        for (int i = 0; i < levels; i++)
            Add<ButtonOnSeasonPanel>("Level" + (i + 1), swap.Scroll);
    }

    static void BuildLevel(Transform menus)
    {
        var level = Menu<LevelManager>(menus);
        var t = level.transform;
        // The popups and panels of a level start hidden; the announcement and its text start
        // shown, under a hidden panel.
        Add<AbandonInGame>("AbandonPopup", t, false);
        var victory = Add<VictoryPanel>("VictoryPanel", t, false);
        // The victory panel carries the end-of-level video ad handler.
        victory.gameObject.AddComponent<VideoAdsBtnHandler>().AdsType = AdsTypeEnum.EndOfLevel;
        Add<DailyChallengeVictoryPanel>("DailyChallengeVictoryPanel", t, false);
        var announce = Add<AnouncmentGame>("Announcement", t);
        announce.anouncment = Child("Panel", announce.transform, false).transform;
        announce.textAnouncment = Add<Text>("textAnouncment", announce.anouncment);
        // Three announcement strings with three matching sound clip slots.
        announce.AnouncmentString = new[] { "Great!", "Excellent!", "Amazing!" };
        announce.anounceSound = new AudioClip[3];
        Add<LearnHand>("LearnHand", t, false);
        Add<LearnMessage>("LearnMessage", t, false);
        Add<LearnPointerHand>("LearnPointerHand", t, false);
    }

    // ---- objects

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the child's local transform at its defaults under the
        // parent.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Child(name, parent, active).AddComponent<T>();
    }

    // A menu: its own object, inactive until shown.
    static T Menu<T>(Transform parent) where T : Component
    {
        // Named after its type and inactive until shown.
        return Add<T>(typeof(T).Name, parent, false);
    }

    // ---- the filler

    /// <summary>Fills every empty serialized reference of the game's components: UI elements and
    /// assets get blank ones, a game component the scene's own (or a new child that holds one).</summary>
    static void FillAll()
    {
        // Starts with each game MonoBehaviour under the root, inactive ones included; Make queues
        // the game components it creates, so their references are filled too, and the loop ends
        // when no new ones appear.
        var todo = new Queue<Component>(root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == Game));
        while (todo.Count > 0)
        {
            var c = todo.Dequeue();
            FillObject(c, c.transform, todo);
        }
    }

    static void FillObject(object owner, Transform at, Queue<Component> todo)
    {
        // Fields declared on the type and on each game base class are visited; the walk stops at
        // the first engine base type. A field counts when it is writable, is not NonSerialized or
        // HideInInspector, and is public or marked SerializeField.
        for (var t = owner.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    FillField(f, owner, at, todo);
    }

    static void FillField(FieldInfo f, object owner, Transform at, Queue<Component> todo)
    {
        var type = f.FieldType;
        var value = f.GetValue(owner);
        // Arrays and List<T> are handled through their element type; any other type is a single
        // reference.
        var element = type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        if (element == null)
        {
            // A single reference is made only when it is empty, with Unity's null counting as
            // empty, and only when its type can be made.
            if (IsNull(value) && Fillable(type))
                f.SetValue(owner, Make(type, f.Name, at, todo));
            return;
        }
        var list = value as IList;
        // Elements the filler can make that come from outside the game assembly.
        bool engineElement = Fillable(element) && element.Assembly != Game;
        if (engineElement && (list == null || list.Count == 0))
        {
            // An empty or missing collection of such elements becomes DefaultCount null slots: an
            // array is sized directly, a list gets nulls added.
            list = type.IsArray ? Array.CreateInstance(element, DefaultCount) : (IList)Activator.CreateInstance(type);
            if (!type.IsArray)
                for (int i = 0; i < DefaultCount; i++)
                    list.Add(null);
            f.SetValue(owner, list);
        }
        // A missing collection of game elements stays missing.
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            // Empty engine slots get blank elements named by field and index, such as Navbar0.
            // Plain game classes in a collection are filled field by field at the owner's
            // transform; game components in a collection are left as they are.
            if (engineElement && IsNull(list[i]))
                list[i] = Make(element, f.Name + i, at, todo);
            else if (list[i] != null && element.Assembly == Game && !typeof(UnityEngine.Object).IsAssignableFrom(element) && element.IsClass)
                FillObject(list[i], at, todo);
        }
    }

    static bool IsNull(object v)
    {
        // A destroyed or missing Unity object compares equal to null while its reference is not
        // null.
        return v == null || v is UnityEngine.Object o && o == null;
    }

    static bool Fillable(Type t)
    {
        // Abstract types, interfaces and open generics cannot be created.
        if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition)
            return false;
        if (t.Assembly == Game)
            return typeof(Component).IsAssignableFrom(t);
        // Outside the game, only the engine assembly's GameObject and Unity objects are made.
        return t.Assembly == Engine && (t == typeof(GameObject) || typeof(UnityEngine.Object).IsAssignableFrom(t));
    }

    /// <summary>A blank element for a serialized reference.</summary>
    static object Make(Type type, string name, Transform at, Queue<Component> todo)
    {
        // A GameObject or Transform reference gets a new child of the owner, named after the
        // field.
        if (type == typeof(GameObject))
            return Child(name, at);
        if (type == typeof(Transform))
            return Child(name, at).transform;
        if (!typeof(Component).IsAssignableFrom(type))
        {
            // Missing art: a blank placeholder asset.
            var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        if (type.Assembly == Game)
        {
            // A game component is reused when one already exists anywhere under the root, inactive
            // included, so a field of type SoundManager gets the scene's SoundManager rather than
            // a copy.
            var own = root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
            if (own != null)
                return own;
        }
        // Otherwise a new child named after the field gets the component.
        var c = Child(name, at).AddComponent(type);
        if (c is Button)
        {
            // A button's own Image is its target graphic (Button.image).
            c.gameObject.AddComponent<Image>();
            // The label child gives the button a Text to hold a caption.
            Child(name + "Label", c.transform).AddComponent<Text>();
        }
        // A newly created game component is queued so its own references are filled too.
        if (type.Assembly == Game)
            todo.Enqueue(c);
        return c;
    }
}
