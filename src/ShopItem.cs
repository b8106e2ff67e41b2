using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One coin pack of the shop; a discount shows the new price and the old one beside it.
/// </summary>
public class ShopItem : MonoBehaviour {

    public int idItem;
    public Text PriceLabel;
    public Text OldPriceLabel;
    [HideInInspector]
    public bool Discount = false;
    private string NormalPrice;

    public void DiscountEnableItem(string newPrice, string oldPrice)
    {
        if (!Discount)
        {
            NormalPrice = PriceLabel.text;
        }
        Discount = true;
        PriceLabel.text = newPrice;
        OldPriceLabel.text = oldPrice;
        OldPriceLabel.gameObject.SetActive(true);
    }

    public void DisableDiscount()
    {
        if (Discount)
        {
            PriceLabel.text = NormalPrice;
        }
        Discount = false;
        OldPriceLabel.gameObject.SetActive(false);
    }

    public void Buy()
    {
        Linker.Link.ShopMenu.PurchaseItem(this);
    }
}
