/// <summary>
/// The dialog popup behind DialogBox. Title, Message and the button labels are the texts shown;
/// NoLabel is null for a one-button dialog.
/// </summary>
public class MessageMenu : PopUpDialogBoxMenu<MessageMenu>
{
    public string Title;
    public string Message;
    public string YesLabel;
    public string NoLabel;

    public void Prepare(string title, string message, DialogBoxTypeEnum type)
    {
        Title = title;
        Message = message;
        LockCancelAndBack = false;
        // The offer dialogs show their offer's panel, prepared with its coins and price.
        Linker.Link.SpecialOfferMenu.gameObject.SetActive(type == DialogBoxTypeEnum.SpecialOffer);
        Linker.Link.OneTimeOfferMenu.gameObject.SetActive(type == DialogBoxTypeEnum.OneTimeOffer);
        switch (type)
        {
            case DialogBoxTypeEnum.Message:
                SetLabels("باشه", null);
                break;
            case DialogBoxTypeEnum.YesNo:
            case DialogBoxTypeEnum.Confirm:
                SetLabels("بله", "خیر");
                break;
            case DialogBoxTypeEnum.SpecialOffer:
            case DialogBoxTypeEnum.OneTimeOffer:
                SetLabels("خرید", "بعدا");
                break;
            case DialogBoxTypeEnum.RateUs:
                SetLabels("امتیاز می دهم", "بعدا");
                break;
            default:
                SetLabels("تلاش مجدد", "انصراف");
                break;
        }
    }

    private void SetLabels(string yes, string no)
    {
        YesLabel = yes.faConvert();
        NoLabel = no == null ? null : no.faConvert();
    }

    /// <summary>
    /// The buttons answer only while the dialog is shown.
    /// </summary>
    public void OnYes()
    {
        if (gameObject.activeSelf)
            Answer(true);
    }

    public void OnNo()
    {
        if (gameObject.activeSelf)
            Answer(false);
    }
}
