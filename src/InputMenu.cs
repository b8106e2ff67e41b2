using System.Text.RegularExpressions;
using UnityEngine.UI;

/// <summary>
/// A popup asking for one value. Confirm answers true and leaves the popup open (the caller closes
/// it when the value is accepted); cancel closes it and answers false.
/// </summary>
public class InputMenu : PopUpDialogBoxMenu<InputMenu>
{
    public InputField Value;
    public string Message;
    public string Placeholder;

    public void Prepare(string message, string placeholder, InputField.ContentType contentType)
    {
        Message = message;
        Placeholder = placeholder;
        Value.text = string.Empty;
        Value.contentType = contentType;
    }

    public static bool IsEmail(string text)
    {
        return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    public void OnConfirm()
    {
        if (gameObject.activeSelf)
            Answer(true);
    }

    public void OnCancel()
    {
        CloseMenu();
        Answer(false);
    }
}
