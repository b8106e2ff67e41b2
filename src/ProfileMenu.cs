/*
 * Drives the profile popup: it shows the email and invitation-code state, verifies a new email
 * with a one-time code, and redeems gift tokens. Both the email and gift flows need a registered
 * profile. When it is missing, they first call ProfileAPI.PreRegisterRequest and resume from its
 * finish callback, with IsSubmitEmail marking a waiting email submission. Email verification runs
 * from SendEmailBtn to EmailVerifyCallback, then to an InputMenu prompt and CodeVerifyCallback,
 * with EmailTemp carrying the address across these steps. Successful verification and gift
 * redemption both add the server's coin count and show it in a dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenu : PopUpDialogBoxMenu<ProfileMenu>
{
    public GameObject UnSubEmail, SubEmail, InvitionBtn, Subscribe;//UnSubEmail => if user have not set email yet/ SubEmail => if user set email
    public Text Email,
    InvitionCodeLabel,
    SubBtnLabel,
    SubLabel;


    public InputField EmailInput, GiftTokenInput;

    /// <summary>
    /// Address being verified. SendEmailBtn sets it only for a registered profile; retries reuse
    /// it, and it is saved lower-cased once the code is accepted.
    /// </summary>
    private string EmailTemp = null;

    private bool IsSubmitEmail; //Condition for checkin if email send after getting inviter code

    /// <summary>
    /// Method called when this menu view is loaded and Awake menu loop is finished
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Method called when Menu is closed or MenuCanvas is destroyed
    /// </summary>
    private void OnDisable()
    {
    }

    /// <summary>
    /// Method called when menu canvas becomes enabled
    /// </summary>
    private void OnEnable()
    {
        // Clears any pending submission and old input each time the popup opens, then rebuilds the
        // panels from the saved profile.
        IsSubmitEmail = false;
        EmailInput.text = string.Empty;
        PrepareUI();
    }

    /// <summary>
    /// Prepares the UI by values.
    /// </summary>
    private void PrepareUI()
    {
        UnSubEmail.SetActive(string.IsNullOrEmpty(GameManager.Profile.NewOnline.email_address));
        // Reads the state just set on UnSubEmail, so exactly one of the two email panels is
        // visible.
        SubEmail.SetActive(!UnSubEmail.activeSelf);
        // The invitation button shows only for an unregistered profile, and the invitation-code
        // row only for a registered one.
        InvitionBtn.SetActive(!GameManager.Profile.NewOnline.IsRegister);
        InvitionCodeLabel.transform.parent.gameObject.SetActive(GameManager.Profile.NewOnline.IsRegister);
        InvitionCodeLabel.text = GameManager.Profile.NewOnline.invitation_code;
        Email.text = GameManager.Profile.NewOnline.email_address;
        Subscribe.SetActive(false);
    }

    /// <summary>
    /// Email Verify request callback.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="status">Status.</param>
    /// <param name="err"> error.</param>
    private void EmailVerifyCallback(string response, ResponseStatusClass status, ResponseErrorClass err)
    {
        // On success the code prompt opens. A 400 shows the same message as an invalid address in
        // SendEmailBtn; a 403 shows its own message and clears the input once dismissed.
        if (status.Status)
        {
            SendEmailCallBack();
        }
        else
        {
            if (status.ResponseCode == 400)
            {
                Linker.Link.DialogBox.Show("لطفا ایمیل را به درستی وارد کنید.".FaConvertWithLine());
            }
            else if (status.ResponseCode == 403)
            {
                Linker.Link.DialogBox.Show("این ایمیل قبلا استفاده شده>لطفا ایمیل جدیدی وارد کنید".FaConvertWithLine(),
                DialogBoxTypeEnum.Message,
                (bool stat) =>
                {
                    EmailInput.text = string.Empty;
                });
            }
            else
            {
                Linker.Link.DialogBox.Show(
                "متاسفانه خطایی رخ داده است.".faConvert(),
                status.HttpError ? DialogBoxTypeEnum.ConfirmNotNetwork : DialogBoxTypeEnum.Message,
                (bool stat) =>
                {
                    // Retry
                    if (stat)
                    {
                        // Retries with EmailTemp, not the field's current text.
                        ProfileAPI.EmailVerifyRequest(EmailTemp, EmailVerifyCallback);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Calback to show the CodeVerify menu.
    /// </summary>
    private void SendEmailCallBack()
    {
        // The confirm handler ignores an empty code and otherwise sends the code with EmailTemp.
        // Prepare runs after the menu is shown and sets its message (with the literal Spam in the
        // {0} slot), a placeholder and integer-only input.
        PopUpDialogBoxMenu<InputMenu>.InitAndShowMenu((bool stat) =>
        {
            if (stat)
            {
                if (string.IsNullOrEmpty(Menu<InputMenu>.Instance.Value.text))
                {
                    return;
                }
                ProfileAPI.CodeVerifyEmailRequest(EmailTemp, Menu<InputMenu>.Instance.Value.text, CodeVerifyCallback);
            }
        });
        Menu<InputMenu>.Instance.Prepare(string.Format("کد تایید به آدرس ایمیل شما ارسال شد." +
        "> لطفا توجه کنید ممکن است ایمیل" +
        ">در بخش {0}باشد", "Spam").FaConvertWithLine(), "کد تایید...".faConvert(), InputField.ContentType.IntegerNumber);
    }

    /// <summary>
    /// Code Verify Request Callback.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="status">If <c>true</c> is success.</param>
    /// <param name="err">If <c>true</c> Error.</param>
    private void CodeVerifyCallback(EmailVerifyResponseModel response, ResponseStatusClass status, ResponseErrorClass err)
    {
        // On success, the address is stored and saved, the code prompt is closed, the coin reward
        // is shown and added, and the panels are rebuilt to show the email.
        if (status.Status)
        {
            GameManager.Profile.NewOnline.email_address = EmailTemp.ToLower();
            ProfileHelper.SaveNewOnline();
            Menu<InputMenu>.Instance.CloseMenu(callback: null);
            Linker.Link.DialogBox.Show(string.Format("ایمیل شما با موفقیت ثبت شد." +
            ">{0} سکه هدیه دریافت شد.", response.coin).FaConvertWithLine());
            SoomlaAccess.SetCoin(response.coin, true, true, true);
            PrepareUI();
        }
        else
        {
            // A 403 shows a message and leaves the code prompt open for another try. Other
            // failures offer a retry with the prompt's current text, or close the prompt if
            // declined.
            if (status.ResponseCode == 403)
            {
                Linker.Link.DialogBox.Show("کد وارد شده صحیح نیست.لطفا>مجددا تلاش کنید".FaConvertWithLine());
            }
            else
            {
                Linker.Link.DialogBox.Show(
                    "متاسفانه خطایی رخ داده است.".faConvert(),
                    status.HttpError ? DialogBoxTypeEnum.ConfirmNotNetwork : DialogBoxTypeEnum.Message,
                    (bool stat) =>
                    {
                        // Retry
                        if (stat)
                        {
                            ProfileAPI.CodeVerifyEmailRequest(EmailTemp, Menu<InputMenu>.Instance.Value.text, CodeVerifyCallback);
                        }
                        else
                        {
                            Menu<InputMenu>.Instance.CloseMenu(callback: null);
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Send Email to server.
    /// </summary>
    public void SendEmailBtn()
    {
        // Empty input does nothing, and an invalid address shows a dialog.
        if (string.IsNullOrEmpty(EmailInput.text))
        {
            return;
        }
        if (InputMenu.IsEmail(EmailInput.text))
        {
            // An unregistered profile is registered first. OnPreRegisterResponse then calls this
            // method again because IsSubmitEmail is set.
            if (GameManager.Profile.NewOnline.IsRegister)
            {
                EmailTemp = EmailInput.text;
                ProfileAPI.EmailVerifyRequest(EmailTemp, EmailVerifyCallback);
            }
            else
            {
                IsSubmitEmail = true;
                GetInviteCodeBtnClick();
            }
        }
        else
        {
            Linker.Link.DialogBox.Show("لطفا ایمیل را به درستی وارد کنید.".FaConvertWithLine());
        }
    }

    public void ExitBtn()
    {
        OnBackPressed();
    }

    //Regiter ond buton click
    public void GetInviteCodeBtnClick()
    {
        // Passes GetInvCodeBtn as the source menu name, which ends up in the recovery analytics
        // events, and sends no invite code.
        ProfileAPI.PreRegisterRequest("GetInvCodeBtn", null, OnPreRegisterResponse);
    }

    /// <summary>
    /// Calls when invite code register finished.
    /// </summary>
    /// <param name="status">Status.</param>
    /// <param name="err">Error.</param>
    private void OnPreRegisterResponse(bool status, bool err)
    {
        // Only success is handled here; on failure ProfileAPI has already shown its dialog before
        // this callback runs.
        if (status)
        {
            PrepareUI();
            // Re-enters SendEmailBtn to continue the waiting submission, then clears the flag.
            if (IsSubmitEmail)
            {
                SendEmailBtn();
                IsSubmitEmail = false;
            }
        }
    }

    public void SubscribeBtnClick()
    {
    }
    #region SubmitGift
    public void SubmitGiftToken()
    {
        // An unregistered profile pre-registers with the SubmitGift tag and resubmits through
        // OnPreRegisterResponseForGiftToken. For a registered one, an empty token is ignored.
        if (GameManager.Profile.NewOnline.IsRegister)
        {
            if (!string.IsNullOrEmpty(GiftTokenInput.text))
            {
                ProfileAPI.SubmitGiftTokenRequest(GiftTokenInput.text, GiftTokenCallback);
            }
        }
        else
        {
            ProfileAPI.PreRegisterRequest("SubmitGift", null, OnPreRegisterResponseForGiftToken);
        }
    }

    private void GiftTokenCallback(GiftTokenResponseModel response, ResponseStatusClass status, ResponseErrorClass err)
    {
        if (status.Status)
        {
            // Shows the server's message when present, otherwise a default text with the coin
            // count.
            if (string.IsNullOrEmpty(response.message))
            {
                Linker.Link.DialogBox.Show("تبریک".faConvert(), string.Format(" {0} سکه هدیه دریافت شد.", response.coin).FaConvertWithLine());
            }
            else
            {
                Linker.Link.DialogBox.Show("تبریک".faConvert(), string.Format(response.message).FaConvertWithLine());
            }

            SoomlaAccess.SetCoin(response.coin, true, true, true);
            // The analytics identifier is the text before the first dash. For example, "AB-1234"
            // gives "AB" and the event "gift:token:AB:AB-1234:v" plus the app version; a token
            // with no dash yields the whole token.
            string[] spltSring = GiftTokenInput.text.Split(new char[] { '-' });
            string identifier = "notFound";
            if (spltSring.Length > 0)
            {
                identifier = spltSring[0];
            }

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("gift:token:{2}:{1}:v{0}", Application.version, GiftTokenInput.text, identifier));
        }
        else if (status.ResponseCode == 403 && err != null)
        {
            // A 403 with an error body picks its message by error_message_code: codes 2 and 3 have
            // their own texts, and any other code gets a generic one.
            string message = string.Empty;
            if (err.error_message_code == 2)
            {
                message = "کد وارد شده قبلا استفاده شده>است.".FaConvertWithLine();
            }
            else if (err.error_message_code == 3)
            {
                message = "کد وارد شده مربوط به این نسخه>از بازی  نمی باشد.".FaConvertWithLine();
            }
            else
            {
                message = "متاسفانه خطایی رخ داده است.>لطفا کمی صبر کرده و مجددا>تلاش کنید".FaConvertWithLine();
            }
            Linker.Link.DialogBox.Show(message, DialogBoxTypeEnum.Message);
        }
        else if (status.ResponseCode == 404)
        {
            // A 404 shows the same message as a rejected verification code.
            Linker.Link.DialogBox.Show("کد وارد شده صحیح نیست.لطفا>مجددا تلاش کنید".FaConvertWithLine(), DialogBoxTypeEnum.Message);
        }
        else
        {
            Linker.Link.DialogBox.Show(
                "متاسفانه خطایی رخ داده است.".faConvert(),
                status.HttpError ? DialogBoxTypeEnum.ConfirmNotNetwork : DialogBoxTypeEnum.Message,
                (bool stat) =>
                {
                    // Retry
                    if (stat)
                    {
                        // Retry re-runs the whole submission, including the registration check.
                        SubmitGiftToken();
                    }
                });
        }
    }

    private void OnPreRegisterResponseForGiftToken(bool status, bool err)
    {
        // Resubmits the token once registration succeeds; a failure does nothing further.
        if (status)
        {
            SubmitGiftToken();
        }
    }



    #endregion
}
