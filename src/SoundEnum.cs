/// <summary>
/// Names of the sounds in SoundManager's lists (stored as numbers in scenes, so keep the order).
/// </summary>
public enum SoundEnum
{
    Click,
    FinishLevel,
    DailyStarGet,
    MenuMusic,
    DailyPopup,
    AmirzaPlusIntro,
    AmirzaPlusChestOpen
}
