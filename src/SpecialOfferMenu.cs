using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The special offer's panel: its coins and price; the offer dialog's buttons buy it or go on.
/// </summary>
public class SpecialOfferMenu : MonoBehaviour {

    public Text CoinLabel;
    public Text PriceLabel;

    public void Prepare(string coinCount, string price)
    {
        CoinLabel.text = coinCount;
        PriceLabel.text = price;
    }
}
