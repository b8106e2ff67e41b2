using UnityEngine;

/// <summary>
/// Build tag added to analytics events.
/// </summary>
public static class AmirzaBuildInfo
{
    public static string GetBuildInfo()
    {
        return "v" + Application.version + NetworkConfig.Provider.Replace('/', '_');
    }
}
