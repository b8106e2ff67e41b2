/// <summary>
/// Kind of dialog MessageMenu shows; it picks the buttons. Stored as numbers in scenes
/// (StartLevelAlarmManager.LevelAlarmItemClass.Type), so keep the order.
/// </summary>
public enum DialogBoxTypeEnum
{
    Message,
    Warning,
    YesNo,
    Confirm,
    ConfirmNotNetwork,
    Retry,
    SpecialOffer,
    RateUs,
    OneTimeOffer
}
