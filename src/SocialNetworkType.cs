public enum SocialNetworkType
{
    /// <summary>
    /// None is the only member and the default value 0.
    /// </summary>
    None
}
