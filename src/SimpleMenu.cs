/// <summary>
/// A full-screen menu opened and closed through static Show and Hide; back hides it.
/// </summary>
public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
{
    public static void Show()
    {
        MenuManager.Instance.OpenMenu(Instance);
    }

    public static void Hide()
    {
        T menu = Instance;
        if (menu != null)
            MenuManager.Instance.CloseMenu(menu);
    }

    public override void OnBackPressed()
    {
        Hide();
    }
}
