/// <summary>
/// Settings kept through PlayerPrefsEnum under their names.
/// </summary>
public enum PrefsEnum
{
    Music,
    Sound
}
