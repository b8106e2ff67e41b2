/*
 * Loading overlay that locks the back action while shown. Running guards Hide and Show(string), so
 * a second Hide never unlocks twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
    public Text Label;
    public string DefaultLabel = "بارگذاری...";
    [HideInInspector]
    public bool Running;

    public void Show()
    {
        MenuManager.Instance.SetLockBack(true);
        // Keeps a label set by Show(string), otherwise uses the default; OnDisable clears the
        // label, so the next plain Show falls back to the default.
        if (string.IsNullOrEmpty(Label.text))
            Label.text = Fa.faConvert(DefaultLabel);

        // Moving it to last sibling draws it above the other UI under the same parent.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        Running = true;
    }

    public void Show(string text)
    {
        // While already running, the new text is ignored and the current label stays.
        if (Running)
            return;
        Label.text = Fa.faConvert(text);
        Show();
    }

    public void Hide()
    {
        if (!Running)
            return;
        Running = false;
        MenuManager.Instance.SetLockBack(false);
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        Label.text = string.Empty;
    }
}
