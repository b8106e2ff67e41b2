/// <summary>
/// The map's level panel. AnimateRun is true while the panel slides, and drags wait for it.
/// </summary>
public class LevelMenu : Menu<LevelMenu>
{
    public bool AnimateRun;
}
