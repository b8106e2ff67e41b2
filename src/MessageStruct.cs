/// <summary>
/// Title and text of a local notification.
/// </summary>
public class MessageStruct
{
    public string Title;
    public string Message;
}
