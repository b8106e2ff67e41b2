/// <summary>
/// InitUrl appends the literal 0 to the vas= query, and ProfileUrl ends at the users path.
/// </summary>
public static class NewNetworkConfig
{
    private const string ApiAddress = "https://api.wordpuzzle.example";
    private const string UserServer = "/users/";
    private const string InitAPI = "app/init?vas=";

    public static string ProfileUrl
    {
        get
        {
            return ApiAddress + UserServer;
        }
    }

    public static string InitUrl
    {
        get
        {
            return ApiAddress + UserServer + InitAPI + 0;
        }
    }
}
