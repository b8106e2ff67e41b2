using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Key/value storage over PlayerPrefs. Save/Load use the raw key; Encode/Decode store the text in
/// base64, En/De XOR it with a password first. JSON goes through JsonUtility.
/// </summary>
public static class StorageManager
{
    /// <summary>
    /// These strings are the stored keys; renaming one loses what players already saved under it.
    /// </summary>
    public const string ProfileVersion = "ProfileVersion";
    public const string Online = "Online";
    public const string NewOnlineProfile = "NewOnlineProfile";
    public const string Message = "Message";
    public const string Gift = "Gift";
    public const string RateLog = "RateLog";
    public const string UserTokens = "UserTokens";
    public const string EnCoin = "EnCoin";
    public const string EnSeasonId = "EnSeasonId";
    public const string EnLevelId = "EnLevelId";
    public const string EnPoint = "EnPoint";
    public const string EnLevel = "EnLevel";
    public const string LastSeenSeasonId = "LastSeenSeasonId";
    public const string MainWordLog = "MainWordLog";
    public const string FoundGlobalExtraWordId = "FoundGlobalExtraWordId";
    public const string HintLog = "HintLog";
    public const string ExtraWordLevel = "ExtraWordLevel";
    public const string FoundExtraWordCount = "FoundExtraWordCount";
    public const string LearnedId = "LearnedId";
    public const string ExtraWordLearned = "ExtraWordLearned";
    public const string DcCurDay = "DcCurDay";
    public const string CampProfile = "CampProfile";
    public const string CrossyProfile = "CrossyProfile";
    public const string SeasonLogPrefix = "SeasonLog_";
    public const string CampPrefix = "Camp_";
    public const string OfferIdPrefix = "Offer_";
    public const string IAPstatus = "IAPstatus";
    public const string DcStartState = "DcStartState";
    public const string CrossyStartState = "CrossyStartState";
    public const string SpOfferCurKey = "SpOfferCurKey";
    public const string FirstTimeSpOfferCheck = "FirstTimeSpOfferCheck";
    public const string OffsetUserOfferExpireTimeKey = "OffsetUserOfferExpireTime";
    public const string SeenSpOfferKeys = "SeenSpOfferKeys";
    public const string MetricxInit = "MetricxInit";

    public static void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string Load(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// A key stored as a string is not read back as an int: the default comes back.
    /// </summary>
    public static int Load(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static string ToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    /// <summary>
    /// Nothing stored (null or empty text) gives null.
    /// </summary>
    public static T FromJson<T>(string json)
    {
        // default(T) is null only for a reference type; a struct T gives its zeroed value.
        if (string.IsNullOrEmpty(json))
            return default(T);
        return JsonUtility.FromJson<T>(json);
    }

    public static void Encode(string key, string value)
    {
        // Base64 only hides the text: "ab" is stored as "YWI=".
        Save(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));
    }

    public static string Decode(string key, string defaultValue)
    {
        // A key never saved gives the default; a stored value that is not base64, such as one
        // written by Save, throws FormatException.
        if (!HasKey(key))
            return defaultValue;
        return Encoding.UTF8.GetString(Convert.FromBase64String(Load(key, string.Empty)));
    }

    public static void En(string key, string value, string password)
    {
        Save(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), password)));
    }

    public static string De(string key, string defaultValue, string password)
    {
        if (!HasKey(key))
            return defaultValue;
        // XOR with the same password twice gives the bytes back, which is why reading runs the
        // same Xor as writing.
        return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(Load(key, string.Empty)), password));
    }

    /// <summary>
    /// Changes data in place and returns the same array.
    /// </summary>
    private static byte[] Xor(byte[] data, string password)
    {
        byte[] pass = Encoding.UTF8.GetBytes(password ?? string.Empty);
        // The password repeats over the data: 5 bytes under a 2-byte password use its bytes
        // 0,1,0,1,0. An empty or null password leaves the data unchanged, so En then stores the
        // same text as Encode.
        for (int i = 0; pass.Length > 0 && i < data.Length; i++)
            data[i] ^= pass[i % pass.Length];
        return data;
    }
}
