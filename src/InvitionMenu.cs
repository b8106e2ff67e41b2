/*
 * First-run menu for entering an invitation code. A non-empty code is sent with
 * ProfileAPI.PreRegisterRequest, rejecting ends the first-start flow through OnFinish, and back
 * returns to the account check menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitionMenu : SimpleMenu<InvitionMenu>
{
    public InputField InvitionCode;

    public void OnInviteClick()
    {
        // Empty input is ignored, with no sound and no request.
        if (string.IsNullOrEmpty(InvitionCode.text))
            return;

        Linker.Link.UiButton.ClickSound();
        ProfileAPI.PreRegisterRequest("InvMnuInvBtn", InvitionCode.text);
    }

    public void OnRejectClick()
    {
        OnFinish();
        Linker.Link.UiButton.ClickSound();
    }

    public void OnFinish()
    {
        SimpleMenu<InvitionMenu>.Hide();
        Linker.Link.GameMg.OnFirstStartFinish();
    }
    public override void OnBackPressed()
    {
        SimpleMenu<InvitionMenu>.Hide();
        SimpleMenu<EnteranceAccountCheckMenu>.Show();
    }
}
