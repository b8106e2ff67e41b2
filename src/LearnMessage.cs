/*
 * Pages through a list of text messages. Show displays the first message at once, and each
 * OnContinueClick shows the next one. The click after the last message runs the finish callback
 * and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class LearnMessage : MonoBehaviour
{
    public Text Message;

    private System.Action CallBack;

    private int CurrentMessageId = 0;

    private string[] Messages;

    public void Show(System.Action onFinishCallBack, int fontSize = 147, params string[] messages)
    {
        CurrentMessageId = 0;
        Messages = messages;
        SetCurMessage();
        CallBack = onFinishCallBack;
        Message.fontSize = fontSize;
        gameObject.SetActive(true);
    }

    void SetCurMessage()
    {
        Message.text = Messages[CurrentMessageId];
        // CurrentMessageId stays one past the shown message; with two messages, the first click
        // shows the second and the second click closes.
        CurrentMessageId++;
    }

    public void OnContinueClick()
    {

        if (CurrentMessageId < Messages.Length)
        {
            SetCurMessage();
        }
        else
        {
            Close();
        }
    }

    public void Close()
    {
        CallBack.Invoke();
        gameObject.SetActive(false);
    }
}
