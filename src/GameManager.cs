using System;
using UnityEngine;
using Linker;

/// <summary>
/// The start: loads the saved profile (or an old save, or makes a new one), sends the init
/// request, checks pending purchases and shows the first screen. It runs in Start, once Link has
/// found the scene's objects.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static Profile Profile;
    public static SeasonDb SelectedSeasonDb;
    public static int SelectedLevelId;
    public static string GamePackageName = "com.wordpuzzle.example";

    [HideInInspector]
    public bool ProfileDataLoaded;
    /// <summary>
    /// The server's time from the last init reply.
    /// </summary>
    [HideInInspector]
    public DateTime TehranTime;
    [HideInInspector]
    public bool IsExpire;

    void Start()
    {
        bool firstStart = !LoadUserProfile();

        if (firstStart)
        {
            SimpleMenu<Onboarding>.Show();
            Menu<Onboarding>.Instance.FinishAction = () => SimpleMenu<EnteranceAccountCheckMenu>.Show();
        }
        else
        {
            SimpleMenu<MainMenu>.Show();
        }

        Link.Network.StartRequest(false, null);
        SoomlaAccess.CheckPendingPurchases();
    }

    /// <summary>
    /// False when nothing was saved and a new profile was made. An old save is moved into the
    /// current storage.
    /// </summary>
    private static bool LoadUserProfile()
    {
        if (ProfileHelper.LoadProfile())
            return true;
        OldProfileHelper.ProfilePath = Application.persistentDataPath + OldProfileHelper.UserFileName;
        if (OldProfileHelper.LoadProfile())
        {
            SaveWholeProfile();
            return true;
        }
        Profile = new Profile();
        Profile.ProfileVersion = Application.version;
        Profile.Wallet.Coin = TimerHandler.GetSoundVol();
        return false;
    }

    /// <summary>
    /// The end of the first start (invitation code given or skipped, or account restored).
    /// </summary>
    public void OnFirstStartFinish()
    {
        SaveUserProfile();
        PlayerPrefs.Save();
        SimpleMenu<MainMenu>.Show();
    }

    public void StartNewLevel(int levelId)
    {
        SelectedLevelId = levelId;
        Link.LevelMg.StartLevel(SelectedSeasonDb, levelId);
    }

    public static void SaveUserProfile()
    {
        ProfileHelper.SaveAll();
    }

    /// <summary>
    /// Every part of the profile, including those SaveAll leaves to their own save methods.
    /// </summary>
    public static void SaveWholeProfile()
    {
        ProfileHelper.SaveAll();
        ProfileHelper.SaveOnline();
        ProfileHelper.SaveNewOnline();
        ProfileHelper.SaveUserToken();
        ProfileHelper.SaveDCcurDay();
        ProfileHelper.SaveCampaignProfile();
        ProfileHelper.SaveCrossyProfile();
    }

    /// <summary>
    /// Makes sure a profile is there before it is changed.
    /// </summary>
    public static void RefreshUserProfile()
    {
        if (Profile == null)
            LoadUserProfile();
    }

    public static DateTime GetDateTime()
    {
        return Link.GameMg.TehranTime != default(DateTime) ? Link.GameMg.TehranTime : DateTime.UtcNow;
    }

    /// <summary>
    /// Text fit for an analytics event name, whose parts are split by ':'.
    /// </summary>
    public static string ReportMessage(string message)
    {
        if (string.IsNullOrEmpty(message))
            return "empty";
        message = message.Replace(':', '_').Replace('\n', ' ');
        return message.Length > 100 ? message.Substring(0, 100) : message;
    }
}
