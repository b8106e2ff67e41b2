/*
 * Runs the shop menu. It maps a shop item's idItem to a store pack and buys it through
 * SoomlaAccess, fetching client config first when the store is not ready. It applies version-gated
 * discounts to matching items until a timer ends them. It slides the panel in and out with
 * DOTween. The Tweening flag blocks back press while the panel is still sliding in and after an
 * exit has begun.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : SimpleMenu<ShopMenu>
{
    public Transform Header;
    public ShopItem[] shopsItem;
    public GameObject DiscountIcon;
    private Transform shopTransform;
    private bool Tweening;

    protected override void Awake()
    {
        base.Awake();
        shopTransform = gameObject.transform;
    }

    public void PurchaseItem(ShopItem item)
    {
        // Purchase takes one of three paths: buy now if the store is ready, fetch config and retry
        // if no START response has arrived yet, otherwise log an error.
        if (SoomlaAccess.SoomlaInitCheck())
        {
            string ItemId = string.Empty;

            // Only ids 0, 2, 3, 4, 6 and 7 map to a pack; any other id reaches BuyItem with ItemId
            // left empty.
            switch (item.idItem)
            {
                case 0:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_0.ItemId;
                    break;
                case 2:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_2.ItemId;
                    break;
                case 3:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_3.ItemId;
                    break;
                case 4:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_4.ItemId;
                    break;
                case 6:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_6.ItemId;
                    break;
                case 7:
                    ItemId = Soomla.Store.GameAssets.MirzaAssets.PACK_7.ItemId;
                    break;
            }
            SoomlaAccess.BuyItem(ItemId, item.Discount == true ? PurchaseTypeEnum.Discount : PurchaseTypeEnum.Normal);
        }
        else if (!Linker.Link.Network.StartRequestRecived)
        {
            Debug.Log("START request from shop");
            // Retries PurchaseItem with the same item only when the callback reports success; a
            // failed fetch drops the purchase without a message.
            Linker.Link.VideoAdsHandler.CheckForGetClientConfig((stat) =>
            {
                if (stat)
                    PurchaseItem(item);
            });
        }
        else
        {
            Debug.LogError("Unknown error");
        }
    }

    public void OnDiscountRecive(DiscountClass discount, double nowTime)
    {
        // The discount applies only if the running app version is listed in vers.
        if (!discount.vers.Contains(Application.version))
            return;

        foreach (var item in discount.of)
        {

            // Stops at the first shop item whose idItem matches, so a duplicate id in shopsItem
            // gets no discount.
            for (int i = 0; i < shopsItem.Length; i++)
            {
                if (item.id == shopsItem[i].idItem)
                {
                    shopsItem[i].DiscountEnableItem(item.np.ToString(), item.op.ToString());
                    break;
                }
            }
        }

        // Runs the timer for the time left, e.g. et 5000 and nowTime 4400 gives 600, in the same
        // units as both values.
        Linker.Link.DiscountTimer.StartTimer(discount.et - nowTime, OnDiscountFinish, true);
        DiscountIcon.SetActive(true);
    }

    private void OnDiscountFinish()
    {
        for (int i = 0; i < shopsItem.Length; i++)
        {
            shopsItem[i].DisableDiscount();
        }
        DiscountIcon.SetActive(false);
    }

    public void PopUpShopMenu()
    {
        // Stays true until the slide-in completes, so back press is ignored mid-animation.
        Tweening = true;

        Header.transform.localScale = new Vector3(0, 0, 0);
        Header.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);

        // Starts the panel 600 units above rest, so it drops in with an overshooting OutBack ease.
        shopTransform.transform.localPosition = new Vector3(0, 600, 0);

        shopTransform.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f, false).SetEase(Ease.OutBack, 2).OnComplete(() => { Tweening = false; });
        StartCoroutine(AnimationItem());
    }

    /// <summary>
    /// Zeroes every item first so none show early, then grows them one by one 0.1 s apart; with 6
    /// items the last starts 0.5 s in.
    /// </summary>
    private IEnumerator AnimationItem()
    {
        for (int i = 0; i < shopsItem.Length; i++)
        {
            shopsItem[i].transform.localScale = new Vector3(0, 0, 0);
        }
        for (int i = 0; i < shopsItem.Length; i++)
        {
            shopsItem[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void ExitShopMenu()
    {
        // Slides down to -800 over 0.5 s and only hides the menu once the tween completes.
        shopTransform.transform.DOLocalMove(new Vector3(0f, -800f, 0f), 0.5f, false).SetEase(Ease.InBack, 2).OnComplete(() =>
        {
            Hide();
        });
    }

    public override void OnBackPressed()
    {
        if (Tweening)
            return;
        Tweening = true;
        ExitShopMenu();
    }
}
