using System;
using UnityEngine;

/// <summary>
/// Opens MessageMenu with the texts and the buttons of the dialog type. Pressing a button closes
/// the dialog, then calls the callback (true = positive button). The trailing arguments of both
/// Show forms are accepted as the callers pass them and do not change the dialog.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public void Show(string message, DialogBoxTypeEnum type = DialogBoxTypeEnum.Message, Action<bool> callback = null,
        object icon = null, string title = "", object p6 = null, object p7 = null, bool p8 = true, bool p9 = false, bool p10 = false, int p11 = 0)
    {
        Show(title, message, type, callback);
    }

    public void Show(string title, string message, DialogBoxTypeEnum type = DialogBoxTypeEnum.Message, Action<bool> callback = null,
        object icon = null, object p6 = null, object p7 = null, bool p8 = true, bool p9 = false, int p10 = 0)
    {
        PopUpDialogBoxMenu<MessageMenu>.InitAndShowMenu((bool stat) =>
        {
            Menu<MessageMenu>.Instance.CloseMenu(null, true);
            if (callback != null)
                callback(stat);
        });
        Menu<MessageMenu>.Instance.Prepare(title, message, type);
    }
}
