using System;

/// <summary>
/// A popup over the current menu. InitAndShowMenu keeps a callback for the popup's buttons
/// (true = positive); back closes the popup and answers false, unless LockCancelAndBack is set.
/// </summary>
public abstract class PopUpDialogBoxMenu<T> : Menu<T> where T : PopUpDialogBoxMenu<T>
{
    public bool LockCancelAndBack;
    protected Action<bool> Callback;

    public override bool DisableMenusUnderneath { get { return false; } }

    public static void InitAndShowMenu(Action<bool> callback)
    {
        T menu = Instance;
        menu.Callback = callback;
        menu.ShowMenu();
    }

    public void ShowMenu()
    {
        MenuManager.Instance.OpenMenu(this);
    }

    /// <summary>
    /// Closes the popup, then calls callback. While LockCancelAndBack is set only a forced close
    /// closes it. Closing a popup that is not open does nothing.
    /// </summary>
    public void CloseMenu(Action callback = null, bool force = false)
    {
        if (LockCancelAndBack && !force)
            return;
        MenuManager.Instance.CloseMenu(this);
        if (callback != null)
            callback();
    }

    public override void OnBackPressed()
    {
        if (LockCancelAndBack)
            return;
        CloseMenu();
        Answer(false);
    }

    protected void Answer(bool stat)
    {
        if (Callback != null)
            Callback(stat);
    }
}
