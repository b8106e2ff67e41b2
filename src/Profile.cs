using System;
using System.Collections.Generic;
using DTA;

/// <summary>
/// The player's saved data. Every part is created here, so a new profile is complete; ProfileHelper
/// replaces the parts it loads. [Serializable] throughout: old saves are read with BinaryFormatter
/// and Newtonsoft (OldProfileHelper).
/// </summary>
[Serializable]
public class Profile
{
    public string ProfileVersion;
    public OnlineProfileClass Online = new OnlineProfileClass();
    public UserInfoResponseModel NewOnline = new UserInfoResponseModel();
    public GameProfileClass Game = new GameProfileClass();
    public WalletClass Wallet = new WalletClass();
    public MessageLogClass Message = new MessageLogClass();
    public GiftLogClass Gift = new GiftLogClass();
    public RateLogClass RateLog = new RateLogClass();
    public DailyChallangeLogClass DailyChallangeLog = new DailyChallangeLogClass();
    public CampaignProfileClass Campaign = new CampaignProfileClass();
    public CrossyProfileClass Crossy = new CrossyProfileClass();
}

[Serializable]
public class GameProfileClass
{
    public int SeasonId;
    public int LevelId;
    public int LastSeenSeasonId;
    public int Point;
    public int Level;
    public MainWordLogClass MainWordLog = new MainWordLogClass();
    public List<int> FoundGlobalExtraWordId = new List<int>();
    public HintLogClass HintLog = new HintLogClass();
    public int ExtraWordLevel;
    public int FoundExtraWordCount;
    public List<int> LearnedId = new List<int>();
    public bool ExtraWordLearned;
    public SeasonLogClass CurSeasonLog = new SeasonLogClass();
}

[Serializable]
public class WalletClass
{
    public int Coin;
    public List<TokenClass> UserTokens = new List<TokenClass>();
}

[Serializable]
public class DailyChallangeLogClass
{
    public DCCurDayLogClass CurDay = new DCCurDayLogClass();
}

namespace DTA
{
    [Serializable]
    public class OnlineProfileClass
    {
        public bool IsRegister;
        public string UserId;
        public string InvitionCode;
    }

    [Serializable]
    public class MessageLogClass
    {
    }

    [Serializable]
    public class GiftLogClass
    {
        /// <summary>
        /// Unix seconds until which rewarded videos stay locked.
        /// </summary>
        public double UnlockAdsTimestamp;
        /// <summary>
        /// The ads day of the last seen video and the count of videos seen on it.
        /// </summary>
        public int SeenAdsDay;
        public int SeenAdsCount;
    }

    [Serializable]
    public class RateLogClass
    {
        public List<LevelAddressClass> RateShowPromtLog = new List<LevelAddressClass>();
        public bool Rated;
    }

    [Serializable]
    public class DCCurDayLogClass
    {
    }

    [Serializable]
    public class CampaignProfileClass
    {
    }

    [Serializable]
    public class CrossyProfileClass
    {
        public List<int> InLevelPromtLog = new List<int>();
    }

    [Serializable]
    public class MainWordLogClass
    {
    }

    [Serializable]
    public class HintLogClass
    {
    }

    /// <summary>
    /// Stored under StorageManager.SeasonLogPrefix + season id as {"SerializableList":[...]}.
    /// </summary>
    [Serializable]
    public class SeasonLogClass
    {
        public List<int> SerializableList = new List<int>();
    }

    [Serializable]
    public class CampClass
    {
    }
}
