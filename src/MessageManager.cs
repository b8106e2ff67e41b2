using System;
using System.Collections.Generic;
using UnityEngine;
using Linker;

/// <summary>
/// Queue of messages shown one at a time: each waits until the one before it is answered.
/// A forced expiry message stops the queue and cannot be dismissed.
/// </summary>
public class MessageManager : MonoBehaviour
{
    private readonly List<Action> Messages = new List<Action>();
    private bool Showing;
    private bool Stopped;

    public void AddNewMessage(MsgClass msg)
    {
        Action show = () => Link.DialogBox.Show(msg.Title ?? string.Empty, msg.Message, msg.Type, (bool stat) =>
        {
            if (msg.Callback != null)
                msg.Callback(stat);
            OnMessageClose();
        });
        if (msg.Priority)
            Messages.Insert(0, show);
        else
            Messages.Add(show);
    }

    public void CheckAndShow()
    {
        if (Showing || Stopped || Messages.Count == 0)
            return;
        Showing = true;
        Action show = Messages[0];
        Messages.RemoveAt(0);
        show();
    }

    private void OnMessageClose()
    {
        Showing = false;
        CheckAndShow();
    }

    /// <summary>
    /// Server messages (and the campaign message) come with plain text, shaped here.
    /// </summary>
    public void OnMessageRecive(List<MsgClass> messages)
    {
        foreach (MsgClass msg in messages)
        {
            msg.Title = Fa.faConvert(msg.Title);
            msg.Message = Fa.FaConvertWithLine(msg.Message);
            AddNewMessage(msg);
        }
        CheckAndShow();
    }

    /// <summary>
    /// The server's text; yes opens the game's store page to update.
    /// </summary>
    public void AddExpireMessage(string definition)
    {
        AddNewMessage(new MsgClass(-1, string.Empty, Fa.FaConvertWithLine(definition), null, DialogBoxTypeEnum.Confirm, (bool stat) =>
        {
            if (stat)
                IntentManager.RateToApp(GameManager.GamePackageName);
        }, true));
        CheckAndShow();
    }

    /// <summary>
    /// Replaces whatever is shown; its button opens the store page and the message comes back.
    /// Nothing else is shown after it.
    /// </summary>
    public void AddForceExpireMessage(string definition)
    {
        Stopped = true;
        ShowForceExpire(Fa.FaConvertWithLine(definition));
    }

    private void ShowForceExpire(string text)
    {
        Link.DialogBox.Show(text, DialogBoxTypeEnum.Message, (bool stat) =>
        {
            IntentManager.RateToApp(GameManager.GamePackageName);
            ShowForceExpire(text);
        });
        Menu<MessageMenu>.Instance.LockCancelAndBack = true;
    }

    /// <summary>
    /// The coins are added at once; the message tells the player.
    /// </summary>
    public void AddGiftMessage(int coins)
    {
        SoomlaAccess.SetCoin(coins, true, true, true);
        AddNewMessage(new MsgClass(-1, string.Empty, Fa.faConvert("سکه هدیه اضافه شد ") + " " + coins, null, DialogBoxTypeEnum.Message, null));
        CheckAndShow();
    }

    /// <summary>
    /// Opens DailyRewardMenu in its turn; the queue goes on when it answers or is closed by back.
    /// </summary>
    public void AddDailyRewardMessage()
    {
        Messages.Add(() => PopUpDialogBoxMenu<DailyRewardMenu>.InitAndShowMenu((bool stat) => OnMessageClose()));
        CheckAndShow();
    }
}
