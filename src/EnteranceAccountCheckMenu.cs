/*
 * The sign-in runs as a chain of popups and callbacks: OnHaveAccountClick asks for the e-mail and
 * requests a code, SendCodeCallback opens AskCode, and AskCode's login request ends in
 * LoginCallback. The stored Email links the steps.
 */
using UnityEngine.UI;

/// <summary>
/// First-start question: a new player goes on to the invitation code; an existing account signs in
/// by e-mail (the server mails a code) and its backup is restored. Back asks to quit.
/// </summary>
public class EnteranceAccountCheckMenu : SimpleMenu<EnteranceAccountCheckMenu>
{
    /// <summary>
    /// Set only once the entered text passes the e-mail check; the code request, the login request
    /// and both retries all reuse it.
    /// </summary>
    private string Email;

    public void OnNewPlayerClick()
    {
        Linker.Link.UiButton.ClickSound();
        Hide();
        SimpleMenu<InvitionMenu>.Show();
    }

    public void OnHaveAccountClick()
    {
        Linker.Link.UiButton.ClickSound();
        PopUpDialogBoxMenu<InputMenu>.InitAndShowMenu((bool stat) =>
        {
            // Cancel or an empty field sends no request.
            if (!stat || string.IsNullOrEmpty(Menu<InputMenu>.Instance.Value.text))
                return;
            if (!InputMenu.IsEmail(Menu<InputMenu>.Instance.Value.text))
            {
                Linker.Link.DialogBox.Show("لطفا ایمیل را به درستی وارد کنید.".FaConvertWithLine());
                return;
            }
            Email = Menu<InputMenu>.Instance.Value.text;
            ProfileAPI.LoginSendCodeToEmailRequest(Email, SendCodeCallback);
        });
        Menu<InputMenu>.Instance.Prepare("ایمیل حساب خود را وارد کنید".faConvert(), "ایمیل...".faConvert(), InputField.ContentType.EmailAddress);
    }

    private void SendCodeCallback(string response, ResponseStatusClass status, ResponseErrorClass err)
    {
        if (status.Status)
        {
            // The e-mail popup is closed only here, after the server accepted the code request,
            // just before the code popup opens.
            Menu<InputMenu>.Instance.CloseMenu(callback: null);
            AskCode();
        }
        else if (status.HttpError)
        {
            // On a network failure, the positive button resends the stored e-mail with this same
            // callback, so retries repeat until one succeeds or the player declines.
            Linker.Link.DialogBox.Show("متاسفانه خطایی رخ داده است.".faConvert(), DialogBoxTypeEnum.ConfirmNotNetwork, (bool stat) =>
            {
                if (stat)
                    ProfileAPI.LoginSendCodeToEmailRequest(Email, SendCodeCallback);
            });
        }
        else
        {
            // Any failure that is not a network error is reported as an unknown account.
            Linker.Link.DialogBox.Show("حسابی با این ایمیل پیدا نشد.".faConvert());
        }
    }

    private void AskCode()
    {
        PopUpDialogBoxMenu<InputMenu>.InitAndShowMenu((bool stat) =>
        {
            if (stat && !string.IsNullOrEmpty(Menu<InputMenu>.Instance.Value.text))
                ProfileAPI.LoginUserRequest(Email, Menu<InputMenu>.Instance.Value.text, LoginCallback);
        });
        // Each '>' becomes a line break through FaConvertWithLine after formatting, and the Latin
        // word "Spam" is placed into the Persian text by the placeholder.
        Menu<InputMenu>.Instance.Prepare(string.Format("کد ورود به آدرس ایمیل شما ارسال شد." +
            "> لطفا توجه کنید ممکن است ایمیل" +
            ">در بخش {0}باشد", "Spam").FaConvertWithLine(), "کد تایید...".faConvert(), InputField.ContentType.IntegerNumber);
    }

    private void LoginCallback(UserInfoResponseModel response, ResponseStatusClass status, ResponseErrorClass err)
    {
        if (status.Status)
        {
            Menu<InputMenu>.Instance.CloseMenu(callback: null);
            Hide();
            // OnFirstStartFinish saves the current profile and shows the main menu first;
            // RestoreAccount then replaces the profile with the backup and saves that.
            Linker.Link.GameMg.OnFirstStartFinish();
            BackupHandler.RestoreAccount(response);
        }
        else if (status.HttpError)
        {
            Linker.Link.DialogBox.Show("متاسفانه خطایی رخ داده است.".faConvert(), DialogBoxTypeEnum.ConfirmNotNetwork, (bool stat) =>
            {
                // The retry reads the code again from the input field instead of keeping its own
                // copy.
                if (stat)
                    ProfileAPI.LoginUserRequest(Email, Menu<InputMenu>.Instance.Value.text, LoginCallback);
            });
        }
        else
        {
            Linker.Link.DialogBox.Show("کد وارد شده صحیح نیست.لطفا>مجددا تلاش کنید".FaConvertWithLine());
        }
    }

    public override void OnBackPressed()
    {
        // Back on this first screen quits the game.
        Linker.Link.UiButton.QuiteGame();
    }
}
