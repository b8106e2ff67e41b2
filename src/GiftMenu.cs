/// <summary>
/// Gift popup; GamePageUrl is the game's page, put in share texts.
/// </summary>
public class GiftMenu : PopUpDialogBoxMenu<GiftMenu>
{
    public static string GamePageUrl = "https://www.wordpuzzle.example/";
}
