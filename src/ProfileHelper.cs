/*
 * Moves the player profile between GameManager.Profile and persistent storage through
 * StorageManager. LoadProfile builds a new Profile and fills each section from its own key. When a
 * key is absent it falls back to the JSON of a new default object or to a literal default. Each
 * Save method writes one section back under that same key. Progress numbers and coins are written
 * with Encode and read with Decode as strings, while plain ints and JSON logs use Save and Load,
 * so a field must be read with the pair it was written with.
 */
using System;
using UnityEngine;
using DTA;
using Linker;
using GameAnalyticsSDK;

public static class ProfileHelper
{
    /// <summary>
    /// Returns false without touching GameManager.Profile when no ProfileVersion key exists.
    /// Otherwise it returns true even if loading threw. In that case the exception is only
    /// reported, Profile may be partly filled, and ProfileDataLoaded is not set here.
    /// </summary>
    public static bool LoadProfile()
    {
        if (StorageManager.HasKey(StorageManager.ProfileVersion))
        {
            try
            {
                // A new Profile replaces any earlier one before its sections are filled.
                // LoadPrefGameProfile writes into GameManager.Profile.Game, so it has to run after
                // this line.
                GameManager.Profile = new Profile();
                GameManager.Profile.Online = StorageManager.FromJson<OnlineProfileClass>(StorageManager.Load(StorageManager.Online, JsonUtility.ToJson(new OnlineProfileClass())));

                LoadPrefGameProfile();
                GameManager.Profile.Message = StorageManager.FromJson<MessageLogClass>(StorageManager.Load(StorageManager.Message, JsonUtility.ToJson(new MessageLogClass())));
                GameManager.Profile.Gift = StorageManager.FromJson<GiftLogClass>(StorageManager.Load(StorageManager.Gift, JsonUtility.ToJson(new GiftLogClass())));
                GameManager.Profile.RateLog = StorageManager.FromJson<RateLogClass>(StorageManager.Load(StorageManager.RateLog, JsonUtility.ToJson(new RateLogClass())));
                // Coin is kept as an encoded string and parsed with int.Parse. A stored value that
                // is not an integer throws here and skips every section after it.
                GameManager.Profile.Wallet.Coin = int.Parse(StorageManager.Decode(StorageManager.EnCoin, TimerHandler.GetSoundVol().ToString()));
                // The token list is stored as an object with a SerializableList field. The literal
                // default yields an empty list.
                GameManager.Profile.Wallet.UserTokens = StorageManager.FromJson<SerializableListClass<TokenClass>>(StorageManager.Load(StorageManager.UserTokens, "{\"SerializableList\":[]}")).SerializableList;
                // The Application.version fallback is never reached here, because this branch only
                // runs when the ProfileVersion key exists.
                GameManager.Profile.ProfileVersion = StorageManager.Load(StorageManager.ProfileVersion, Application.version);

                // The daily challenge day is read with Decode, unlike the other JSON logs, to
                // match SaveDCcurDay.
                GameManager.Profile.DailyChallangeLog.CurDay = StorageManager.FromJson<DCCurDayLogClass>(StorageManager.Decode(StorageManager.DcCurDay, JsonUtility.ToJson(new DCCurDayLogClass())));
                // Campaign and Crossy pass an extra Link.Sound field: MusicName for Campaign and
                // MusicalName for Crossy. These are the same fields SaveCampaignProfile and
                // SaveCrossyProfile pass.
                GameManager.Profile.Campaign = StorageManager.FromJson<CampaignProfileClass>(StorageManager.De(StorageManager.CampProfile, StorageManager.ToJson(new CampaignProfileClass()), Link.Sound.MusicName));
                GameManager.Profile.Crossy = StorageManager.FromJson<CrossyProfileClass>(StorageManager.De(StorageManager.CrossyProfile, JsonUtility.ToJson(new CrossyProfileClass()), Link.Sound.MusicalName));
                GameManager.Profile.NewOnline = StorageManager.FromJson<UserInfoResponseModel>(StorageManager.Load(StorageManager.NewOnlineProfile, JsonUtility.ToJson(new UserInfoResponseModel())));
                // Set only after every section above has loaded without an exception.
                Link.GameMg.ProfileDataLoaded = true;

            }
            catch (Exception e)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Debug, string.Format("{2} | DEV_REP LoadProfile: Error: {0} | {1}", e.Message, SoomlaAccess.GetUserInfo(), Application.version));

            }
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Fills Profile.Game from storage and needs GameManager.Profile to exist first. Encoded ids
    /// and scores default to "0" when missing, and any non-numeric stored string makes int.Parse
    /// throw, which LoadProfile catches. ExtraWordLearned is stored as an int: 1 means true and any
    /// other value means false.
    /// </summary>
    public static void LoadPrefGameProfile()
    {
        GameManager.Profile.Game.SeasonId = int.Parse(StorageManager.Decode(StorageManager.EnSeasonId, "0"));
        GameManager.Profile.Game.LevelId = int.Parse(StorageManager.Decode(StorageManager.EnLevelId, "0"));
        GameManager.Profile.Game.LastSeenSeasonId = StorageManager.Load(StorageManager.LastSeenSeasonId, 0);
        GameManager.Profile.Game.Point = int.Parse(StorageManager.Decode(StorageManager.EnPoint, "0"));
        GameManager.Profile.Game.Level = int.Parse(StorageManager.Decode(StorageManager.EnLevel, "0"));
        GameManager.Profile.Game.MainWordLog = StorageManager.FromJson<MainWordLogClass>(StorageManager.Load(StorageManager.MainWordLog, JsonUtility.ToJson(new MainWordLogClass())));
        GameManager.Profile.Game.FoundGlobalExtraWordId = StorageManager.FromJson<SerializableListClass<int>>(StorageManager.Load(StorageManager.FoundGlobalExtraWordId, "{\"SerializableList\":[]}")).SerializableList;
        GameManager.Profile.Game.HintLog = StorageManager.FromJson<HintLogClass>(StorageManager.Load(StorageManager.HintLog, JsonUtility.ToJson(new HintLogClass())));
        GameManager.Profile.Game.ExtraWordLevel = StorageManager.Load(StorageManager.ExtraWordLevel, 0);
        GameManager.Profile.Game.FoundExtraWordCount = StorageManager.Load(StorageManager.FoundExtraWordCount, 0);
        GameManager.Profile.Game.LearnedId = StorageManager.FromJson<SerializableListClass<int>>(StorageManager.Load(StorageManager.LearnedId, "{\"SerializableList\":[]}")).SerializableList;
        GameManager.Profile.Game.ExtraWordLearned = (StorageManager.Load(StorageManager.ExtraWordLearned, 0) == 1);
    }
    /// <summary>
    /// Writes the game progress, message, gift, rate log, coin and version sections in one pass.
    /// Online, NewOnline, user tokens, daily challenge, campaign, crossy and season logs are
    /// written only by their own methods. If one step throws, the writes before it stay, the rest
    /// are skipped, and the error is reported.
    /// </summary>
    public static void SaveAll()
    {
        try
        {
            SaveSeasonId();
            SaveLevelId();
            SaveLastSeenSeasonId();
            SaveLevel();
            SavePoint();
            SaveMainWordLog();
            SaveFoundGlobalExtraWordId();
            SaveHintLog();
            SaveExtraWordLevel();
            SaveFoundExtraWordCount();
            SaveLearnedId();
            SaveExtraWordLearned();
            SaveMessage();
            SaveGift();
            SaveLevelAlarmLog();
            SaveCoin();
            SaveProfileVersion();
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Debug, string.Format("{2} | DEV_REP SaveAll: Error: {0} | {1}", e.Message, SoomlaAccess.GetUserInfo(), Application.version));
        }
    }
    /// <summary>
    /// Returns a new empty SeasonLogClass when no key exists for the season. For example, season 3
    /// is looked up under SeasonLogPrefix + 3.
    /// </summary>
    public static SeasonLogClass GetSeasonLog(int seasonId)
    {
        if (PlayerPrefs.HasKey(StorageManager.SeasonLogPrefix + seasonId))
        {
            return StorageManager.FromJson<SeasonLogClass>(StorageManager.Load(StorageManager.SeasonLogPrefix + seasonId, "{\"SerializableList\":[]}"));
        }
        else
        {
            return new SeasonLogClass();

        }
    }

    /// <summary>
    /// Keys the log by GameManager.SelectedSeasonDb.SeasonId, so CurSeasonLog must belong to the
    /// selected season. GetSeasonLog reads it back with the same prefix.
    /// </summary>
    public static void SaveSeasonLog()
    {
        StorageManager.Save(StorageManager.SeasonLogPrefix + GameManager.SelectedSeasonDb.SeasonId, StorageManager.ToJson(GameManager.Profile.Game.CurSeasonLog));
    }
    public static void SaveOnline()
    {
        StorageManager.Save(StorageManager.Online, StorageManager.ToJson(GameManager.Profile.Online));
    }
    public static void SaveNewOnline()
    {
        StorageManager.Save(StorageManager.NewOnlineProfile, StorageManager.ToJson(GameManager.Profile.NewOnline));
    }
    public static void SaveSeasonId()
    {
        StorageManager.Encode(StorageManager.EnSeasonId, GameManager.Profile.Game.SeasonId.ToString());
    }
    public static void SaveLevelId()
    {
        StorageManager.Encode(StorageManager.EnLevelId, GameManager.Profile.Game.LevelId.ToString());
    }
    public static void SaveLastSeenSeasonId()
    {
        StorageManager.Save(StorageManager.LastSeenSeasonId, GameManager.Profile.Game.LastSeenSeasonId);
    }
    public static void SaveLevel()
    {
        StorageManager.Encode(StorageManager.EnLevel, GameManager.Profile.Game.Level.ToString());
    }
    public static void SavePoint()
    {
        StorageManager.Encode(StorageManager.EnPoint, GameManager.Profile.Game.Point.ToString());
    }
    public static void SaveMainWordLog()
    {
        StorageManager.Save(StorageManager.MainWordLog, StorageManager.ToJson(GameManager.Profile.Game.MainWordLog));
    }
    public static void SaveFoundGlobalExtraWordId()
    {
        // The created object is not kept; the call is made only for what the constructor does with
        // the key and list. LoadPrefGameProfile reads this key back as an object with a
        // SerializableList field.
        new SerializableListClass<int>(StorageManager.FoundGlobalExtraWordId, GameManager.Profile.Game.FoundGlobalExtraWordId, false);
    }
    public static void SaveHintLog()
    {
        StorageManager.Save(StorageManager.HintLog, StorageManager.ToJson(GameManager.Profile.Game.HintLog));
    }

    public static void SaveExtraWordLevel()
    {
        StorageManager.Save(StorageManager.ExtraWordLevel, GameManager.Profile.Game.ExtraWordLevel);
    }
    public static void SaveFoundExtraWordCount()
    {
        StorageManager.Save(StorageManager.FoundExtraWordCount, GameManager.Profile.Game.FoundExtraWordCount);
    }
    public static void SaveLearnedId()
    {
        new SerializableListClass<int>(StorageManager.LearnedId, GameManager.Profile.Game.LearnedId, false);
    }
    public static void SaveExtraWordLearned()
    {
        // Writes 1 or 0 to match the == 1 test in LoadPrefGameProfile.
        StorageManager.Save(StorageManager.ExtraWordLearned, (GameManager.Profile.Game.ExtraWordLearned) ? 1 : 0);
    }
    public static void SaveMessage()
    {
        StorageManager.Save(StorageManager.Message, StorageManager.ToJson(GameManager.Profile.Message));
    }
    public static void SaveGift()
    {
        StorageManager.Save(StorageManager.Gift, StorageManager.ToJson(GameManager.Profile.Gift));
    }
    public static void SaveLevelAlarmLog()
    {
        // The RateLog section holds both the log of shown prompts and the Rated flag used by
        // StartLevelAlarmManager.
        StorageManager.Save(StorageManager.RateLog, StorageManager.ToJson(GameManager.Profile.RateLog));
    }
    public static void SaveCoin()
    {
        // Written as a decimal string so that int.Parse in LoadProfile can read it back.
        StorageManager.Encode(StorageManager.EnCoin, GameManager.Profile.Wallet.Coin.ToString());
    }
    public static void SaveUserToken()
    {
        new SerializableListClass<TokenClass>(StorageManager.UserTokens, GameManager.Profile.Wallet.UserTokens, false);
    }
    public static void SaveProfileVersion()
    {
        // Writing this key makes LoadProfile return true on later starts.
        StorageManager.Save(StorageManager.ProfileVersion, GameManager.Profile.ProfileVersion);
    }

    public static void SaveDCcurDay()
    {
        StorageManager.Encode(StorageManager.DcCurDay, StorageManager.ToJson(GameManager.Profile.DailyChallangeLog.CurDay));
    }
    /// <summary>
    /// The caller picks the key; nothing in this class reads these month logs back.
    /// </summary>
    public static void SaveDCLog(string key, DCLogMonthModel value)
    {
        StorageManager.Encode(key, StorageManager.ToJson(value));
    }
    public static void SaveCampaignProfile()
    {
        StorageManager.En(StorageManager.CampProfile, StorageManager.ToJson(GameManager.Profile.Campaign), Link.Sound.MusicName);
    }
    public static void SaveCampaign(string campId, CampClass camp)
    {
        // Per-campaign data uses CampPrefix + campId and the same MusicName argument as the
        // campaign profile.
        StorageManager.En(StorageManager.CampPrefix + campId, StorageManager.ToJson(camp), Link.Sound.MusicName);
    }
    public static void SaveCrossyProfile()
    {
        StorageManager.En(StorageManager.CrossyProfile, StorageManager.ToJson(GameManager.Profile.Crossy), Link.Sound.MusicalName);
        // Of all the methods here, only this one calls PlayerPrefs.Save, which flushes stored
        // prefs to disk right away.
        PlayerPrefs.Save();
    }
    

    /// <summary>
    /// StartLevelAlarmManager reads this value after a rating. A value of 0, or a missing key, ends
    /// that flow without showing the gift message.
    /// </summary>
    public static void SaveIAPstatus(int stat)
    {
        StorageManager.Save(StorageManager.IAPstatus, stat);
    }
}
