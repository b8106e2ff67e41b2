using UnityEngine;

/// <summary>
/// A screen or popup in the scene, shown by activation and kept on MenuManager's stack while open.
/// </summary>
public abstract class Menu : MonoBehaviour
{
    /// <summary>
    /// A full-screen menu hides the menus under it while it is on top; a popup does not.
    /// </summary>
    public virtual bool DisableMenusUnderneath { get { return true; } }

    public virtual void OnBackPressed()
    {
    }
}

/// <summary>
/// A menu with one instance, set when it first wakes; before that (menus are inactive until first
/// shown) Instance finds it in the scene.
/// </summary>
public abstract class Menu<T> : Menu where T : Menu<T>
{
    private static T instance;
    public static T Instance
    {
        get { return instance != null ? instance : (instance = FindObjectOfType<T>(true)); }
        private set { instance = value; }
    }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
