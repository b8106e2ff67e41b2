using System;

/// <summary>
/// One purchase token in the wallet. PurchaseType holds a PurchaseTypeEnum as a number.
/// </summary>
[Serializable]
public class TokenClass
{
    public string Sku;
    public string PT;
    public int PurchaseType;
    public string Ver;
    public bool IsCheck;
    public bool Offer;
}
