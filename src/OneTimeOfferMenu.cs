using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one-time offer's panel; the offer dialog's buttons buy it or go on.
/// </summary>
public class OneTimeOfferMenu : MonoBehaviour {

    public Text CoinLabel;
    public Text PriceLabel;

    public void Prepare(string coinCount, string price)
    {
        CoinLabel.text = coinCount;
        PriceLabel.text = price;
    }
}
