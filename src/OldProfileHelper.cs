/*
 * Restores the game profile into GameManager.Profile, first from a binary-serialized file and, if
 * that fails or yields nothing, from a Base64-encoded JSON string kept in PlayerPrefs. LoadProfile
 * drives the sequence, and DeserializeProfileClass and LoadPrefProfile each overwrite
 * GameManager.Profile. The ProfileDataLoaded flag on the game manager records whether any source
 * produced a profile. When a file error occurred or the PlayerPrefs copy was consulted,
 * ReportProfileStat sends a debug error event to GameAnalytics.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

public class OldProfileHelper : MonoBehaviour
{
    public static readonly string UserFileName = "/UserProfile.dat";
    public static string ProfilePath;
    public static readonly string ProfilePrefKey = "profile";

    public OldProfileHelper() { }

    public static bool LoadProfile()
    {
        var load = false;
        var deserializeError = string.Empty;
        var exist = File.Exists(ProfilePath);

        var persistentDataPath = Application.persistentDataPath + "/UserProfile.up";
        var persistentFileExist = File.Exists(persistentDataPath);

        if (exist || persistentFileExist)
        {
            load = true;
            try
            {
                // ProfilePath is preferred when both files exist; the persistent-data file is used
                // only when ProfilePath names no existing file.
                DeserializeProfileClass((!exist ? persistentDataPath : ProfilePath));
                Linker.Link.GameMg.ProfileDataLoaded = true;
            }
            catch (Exception ex)
            {
                deserializeError = "Deserialize:" + ex.Message;
            }
        }

        // Falls back when deserialization threw, or when no file existed and the flag is still
        // false.
        if (!string.IsNullOrEmpty(deserializeError) || !Linker.Link.GameMg.ProfileDataLoaded)
        {
            var repoert = Linker.Link.GameMg.ProfileDataLoaded + " | Pref: ";
            var prefExist = PlayerPrefs.HasKey(ProfilePrefKey);

            if (prefExist)
            {
                // Stays true even if parsing fails, because the catch below substitutes a fresh
                // profile.
                load = true;
                try
                {
                    LoadPrefProfile();

                    Linker.Link.GameMg.ProfileDataLoaded = true;
                }
                catch (Exception ex)
                {
                    repoert += "CATCH NEW profile: " + ex.Message;
                    GameManager.Profile = new Profile(); 
                    GameManager.Profile.ProfileVersion = "1.8";
                    Linker.Link.GameMg.ProfileDataLoaded = true;
                }
            }
            else if (!string.IsNullOrEmpty(deserializeError))
            {
                GameManager.Profile = new Profile();
                GameManager.Profile.ProfileVersion = "1.8";
                Linker.Link.GameMg.ProfileDataLoaded = true;
                repoert += "NEW profile";
            }

            // A first run with no file and no PlayerPrefs entry is not reported.
            if (!string.IsNullOrEmpty(deserializeError) || prefExist)
            {
                // Placeholders are ordered {2}, {3}, {0}, {1}, so the argument list does not
                // follow the text order.
                ReportProfileStat(string.Format("LoadUserProfile(Deserialize) | PrefExist: {2} | Errors: {3} - {0} | Path: {1}", deserializeError, (!exist ? persistentDataPath : ProfilePath), prefExist, repoert));
            }
        }


        return load;
    }

    public static void DeserializeProfileClass(string profilePath)
    {
        using (FileStream fs = File.Open(profilePath, FileMode.Open))
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            GameManager.Profile = (Profile)bf.Deserialize(fs);
        }
    }


    private static void LoadPrefProfile()
    {
        // Malformed Base64 or JSON throws here and is caught in LoadProfile.
        var profile = Encoding.UTF8.GetString(Convert.FromBase64String((PlayerPrefs.GetString(ProfilePrefKey))));
        GameManager.Profile = JsonConvert.DeserializeObject<Profile>(profile);
    }

    private static void ReportProfileStat(String from)
    {
        var detail = string.Empty;

        // Each part is null-checked so a partially populated profile can still be reported.
        if (GameManager.Profile != null)
        {
            if (GameManager.Profile.Wallet != null)
                detail += "Coin: " + GameManager.Profile.Wallet.Coin + " | ";

            if (GameManager.Profile.Game != null)
                detail += "SeasonId: " + GameManager.Profile.Game.SeasonId + " | LevelId: " + GameManager.Profile.Game.LevelId + " | ";
        }

        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Debug, Application.version + " | DEV_REP " + from + " | " + detail + SoomlaAccess.GetUserInfo());

    }
}
