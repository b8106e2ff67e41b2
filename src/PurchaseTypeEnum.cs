/// <summary>
/// Sent to the server as a number and as its name, so keep the order and the names.
/// </summary>
public enum PurchaseTypeEnum
{
    StoreRegular,
    Discount,
    Normal,
    SpecialOffer,
    OneTimeOffer,
    NewUserSpecialOffer
}
