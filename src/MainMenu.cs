/// <summary>
/// The main screen; back asks to quit.
/// </summary>
public class MainMenu : SimpleMenu<MainMenu>
{
    public override void OnBackPressed()
    {
        Linker.Link.UiButton.QuiteGame();
    }
}
