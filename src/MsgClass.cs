using System;

/// <summary>
/// One message for MessageManager: from the init reply (Id, Title, Message, Type) or made by the
/// game with a callback for its dialog's buttons (true = positive button).
/// </summary>
[Serializable]
public class MsgClass
{
    public int Id;
    public string Title;
    public string Message;
    public DialogBoxTypeEnum Type;
    /// <summary>
    /// Shown before the messages already waiting.
    /// </summary>
    public bool Priority;
    [NonSerialized]
    public Action<bool> Callback;

    public MsgClass()
    {
    }

    public MsgClass(int id, string title, string message, object icon, DialogBoxTypeEnum type, Action<bool> callback, bool priority = false)
    {
        Id = id;
        Title = title;
        Message = message;
        Type = type;
        Callback = callback;
        Priority = priority;
    }
}
