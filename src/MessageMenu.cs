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

    public void OnYes()
    {
        Answer(true);
    }

    public void OnNo()
    {
        Answer(false);
    }
}
