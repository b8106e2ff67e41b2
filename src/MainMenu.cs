/// <summary>
/// The main screen; back asks to quit.
/// </summary>
public class MainMenu : SimpleMenu<MainMenu>
{
    /// <summary>
    /// Shows the top bar's buttons again, which the calendar hides.
    /// </summary>
    void OnEnable()
    {
        Linker.Link.TopMenuUIHandler.SetTopBar(true, true);
    }

    public override void OnBackPressed()
    {
        Linker.Link.UiButton.QuiteGame();
    }
}
