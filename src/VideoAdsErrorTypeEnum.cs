public enum VideoAdsErrorTypeEnum
{
    /// <summary>
    /// NoAds is 0, so an unset value reads as NoAds.
    /// </summary>
    NoAds,
    NotSeenFull
}
