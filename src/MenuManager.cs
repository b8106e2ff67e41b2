using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of open menus, the last opened on top. Back goes to the top menu unless locked.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    private readonly List<Menu> Stack = new List<Menu>();
    private bool LockBack;

    void Awake()
    {
        Instance = this;
    }

    public void SetLockBack(bool isLock)
    {
        LockBack = isLock;
    }

    public void BackPress()
    {
        Menu menu = GetActiveMenu();
        if (!LockBack && menu != null)
            menu.OnBackPressed();
    }

    public Menu GetActiveMenu()
    {
        return Stack.Count > 0 ? Stack[Stack.Count - 1] : null;
    }

    /// <summary>
    /// Puts the menu on top (moving it there if already open), then activates it, so that what it opens
    /// as it wakes shows over it; a full-screen menu hides those under it.
    /// </summary>
    public void OpenMenu(Menu menu)
    {
        Stack.Remove(menu);
        if (menu.DisableMenusUnderneath)
            foreach (Menu item in Stack)
                item.gameObject.SetActive(false);
        Stack.Add(menu);
        menu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the menu and takes it off the stack; when it was on top, the menus under it show again
    /// down to the first full-screen one.
    /// </summary>
    public void CloseMenu(Menu menu)
    {
        int index = Stack.IndexOf(menu);
        if (index < 0)
            return;
        Stack.RemoveAt(index);
        menu.gameObject.SetActive(false);
        if (index < Stack.Count)
            return;
        for (int i = Stack.Count - 1; i >= 0; i--)
        {
            Stack[i].gameObject.SetActive(true);
            if (Stack[i].DisableMenusUnderneath)
                break;
        }
    }
}
