using UnityEngine;

/// <summary>
/// PlayerPrefs with a PrefsEnum key; the key is the member's name.
/// </summary>
public static class PlayerPrefsEnum
{
    public static void SetInt(PrefsEnum key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    public static bool HasKey(PrefsEnum key)
    {
        return PlayerPrefs.HasKey(key.ToString());
    }

    public static int GetInt(PrefsEnum key)
    {
        return PlayerPrefs.GetInt(key.ToString());
    }
}
