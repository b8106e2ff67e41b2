using UnityEngine.UI;

/// <summary>
/// The invite prompt shown at fixed crossy levels: accept shares the invite, reject goes on.
/// </summary>
public class InviteMessageMenu : PopUpDialogBoxMenu<InviteMessageMenu>
{
    public Text Message;

    public void Prepare(int levelId)
    {
        Message.text = Fa.FaConvertWithLine(string.Format("تبریک! به مرحله {0} رسیدی>دوستانت را به بازی دعوت کن", levelId));
    }

    public void OnAcceptClick()
    {
        Answer(true);
    }

    public void OnRejectClick()
    {
        Answer(false);
    }
}
