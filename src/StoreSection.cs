/// <summary>
/// Store section of an offer (SpecialOfferClass.ot, a server value).
/// </summary>
public static class StoreSection
{
    public const int Normal = 0;
    public const int Offer = 1;
}
