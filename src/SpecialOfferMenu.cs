using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The special offer's panel: its coins and price, and the buy button.
/// </summary>
public class SpecialOfferMenu : MonoBehaviour {

    public Text CoinLabel;
    public Text PriceLabel;

    public void Prepare(string cc, string pr)
    {
        CoinLabel.text = cc;
        PriceLabel.text = pr;
    }

    public void BuyBtnClick()
    {
        SoomlaAccess.BuyItem(Linker.Link.SpecialOfferHandler.Offer.id, PurchaseTypeEnum.SpecialOffer);
    }
}
