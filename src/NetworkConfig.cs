/// <summary>
/// Builds the game server's endpoint URLs by string concatenation: ServerAddress, then a service
/// version number, then the Provider path, then a script name. C# turns the int constant into text,
/// so with a version of 1 DailyChallangeUrl is ServerAddress + "1" + Provider + "/dcGame.php", and
/// the empty-string pieces add nothing. CrossyUrl takes its number from Crossy_ServiceVersion, and
/// the other versioned URLs take it from Message_ServiceVersion. ZarinPalIAPUrl leaves out
/// Provider, and CrossyBundleUrl has no version, only a fixed "bundle/android/crossy/" path. Each
/// property rebuilds its string on every read, so changing a constant changes every URL built from
/// it.
/// </summary>
public static class NetworkConfig{
	
	public const int Message_ServiceVersion = 1;
    public const int DailyChallange_ServiceVersion = 1;
    public const int Crossy_ServiceVersion = 1;

	public const string ServerAddress = "https://www.wordpuzzle.example/app/play/";
    public const string Provider = "/cafeBazaar";
    
    #region Urls
    public static string DailyChallangeUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/dcGame.php";
        }
    }
    public static string IAPUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/iapChecker.php";
        }
    }
    public static string AdsTaVSUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/adsTaVS32.php";
        }
    }
    public static string AdsTaBCUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/adsTaBC32.php";
        }
    }
    public static string AdsTaBSUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/adsTaBS32.php";
        }
    }
    public static string CampaignUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/campaign.php";
        }
    }
    public static string CrossyUrl
    {
        get
        {
            return ServerAddress + "" + Crossy_ServiceVersion + "" + Provider + "/crossy.php";
        }
    }
    public static string CrossyBundleUrl
    {
        get
        {
            return ServerAddress + "bundle" + "/android" + "/crossy/";
        }
    }
    public static string ZarinPalIAPUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + "/payment/request.php";
        }
    }
    public static string ClientConfigUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/clientConfig.php";
        }
    }
    public static string PartnerUrl
    {
        get
        {
            return ServerAddress + "" + Message_ServiceVersion + "" + Provider + "/partner.php";
        }
    }

    #endregion
}
