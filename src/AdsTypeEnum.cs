/// <summary>
/// Three ad occasions: a level's end, a crossy level's end, a daily reward.
/// </summary>
public enum AdsTypeEnum
{
    EndOfLevel,
    EndOfCrossyLevel,
    DailyReward
}
