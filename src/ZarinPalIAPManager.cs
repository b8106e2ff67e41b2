/*
 * Runs a purchase through an external web page. BuyItem opens a browser URL carrying the player,
 * device, item and store details, and raises a static flag. When the app resumes,
 * OnApplicationPause sees the flag and calls UpdateRepository, which asks the same URL to verify
 * the order. OnVerifyPurchaseResponse then sets the coins or shows an error or retry dialog. All
 * state is static, but the resume check needs an instance of this component in the scene.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class ZarinPalIAPManager : MonoBehaviour
{
    /// <summary>
    /// Set only just before the purchase page opens, so an ordinary pause and resume starts no
    /// verification.
    /// </summary>
    private static bool PauseForPurchase = false;

    private static bool ShowErrMessageTmp;
    private static System.Action<ZarinPalPurchaseResponseClass, bool, bool> responseCallback;
    private static System.Action<bool> responseBuyCallback;
    public static void BuyItem(string itemId, PurchaseTypeEnum purchaseType)
    {
        // Eight query keys that match, in order, the eight values in tmpArg2.
        string[] arg = {
                "order"
                ,"ui"
                ,"di"
                ,"itemId"
                ,"ver"
                ,"pt"
                ,"os"
                ,"sid"
            };
        // Unregistered players get no purchase page and no message.
        if (GameManager.Profile.NewOnline != null && GameManager.Profile.NewOnline.IsRegister)
        {
            string[] tmpArg2 =
            {
                "buy"
                ,GameManager.Profile.NewOnline._id
                ,SystemInfo.deviceUniqueIdentifier
                ,itemId
                , Application.version
                ,purchaseType.ToString()
                ,NewServerAccess.OsType
                ,NewServerAccess.StoreId
            };

            PauseForPurchase = true;
            Application.OpenURL(NetworkConfig.ZarinPalIAPUrl + Linker.Link.NewServer.BuildGetForm(arg, tmpArg2));
        }
    }
    void OnApplicationPause(bool pause)
    {
        //resume game
        if (!pause)
        {
            if (PauseForPurchase)
            {
                Debug.Log("Start verify purchase");

                //check purchase
                PauseForPurchase = false;
                // The flag is cleared first, so a later resume does not verify again.
                UpdateRepository(true/*showMessage*/);
            }
        }
    }
    public static void UpdateRepository(bool showErrMessage)
    {
        // Kept in a static field so the response handler and any retry reuse the caller's choice.
        ShowErrMessageTmp = showErrMessage;
        string[] arg = {
            "order"
            ,"uid"
            };
        if (GameManager.Profile.NewOnline != null && GameManager.Profile.NewOnline.IsRegister)
        {
            string[] tmpArg3 =
            {
                "verify"
                ,GameManager.Profile.NewOnline._id.ToString()
            };
            Linker.Link.Server.PhpRequest<ZarinPalPurchaseResponseClass>(NetworkConfig.ZarinPalIAPUrl + Linker.Link.NewServer.BuildGetForm(arg, tmpArg3),
                                                                            30, responseCallback ?? (responseCallback = OnVerifyPurchaseResponse));

        }
    }
    private static void OnVerifyPurchaseResponse(ZarinPalPurchaseResponseClass result, bool status, bool httpError)
    {
        if (status)
        {
            // On success, the server's coin value goes to SetCoin and is also shown in the dialog.
            SoomlaAccess.SetCoin(result.coin, true);
            Linker.Link.DialogBox.Show(Fa.faConvert("خرید موفق"), Fa.faConvert("سکه اضافه شد ") + result.coin, DialogBoxTypeEnum.Message);
        }
        else
        {
            GameAnalytics.NewDesignEvent(string.Format("IAP:zarinPal:noValid:{0}:v{1}", GameManager.ReportMessage(GameManager.Profile.NewOnline._id), Application.version));

            Debug.Log("Purchase verified | Purchase not finished");
            if (ShowErrMessageTmp)
            {
                // A server answer with status 0 or -1 only gets a notice. HTTP failures and other
                // statuses offer a retry: a Warning dialog on HTTP errors and a YesNo dialog
                // otherwise. A positive answer to either verifies again.
                if (!httpError && (result.status == 0 || result.status == -1))
                {
                    Linker.Link.DialogBox.Show(Fa.faConvert("خرید انجام نشد."), DialogBoxTypeEnum.Message, null, null, string.Empty);
                }
                else
                {
                    Linker.Link.DialogBox.Show(Fa.FaConvertWithLine("بررسی خرید انجام نشد.>لطفا مجددا تلاش کنید"),
                    (httpError) ? DialogBoxTypeEnum.Warning : DialogBoxTypeEnum.YesNo, (stat) =>
                    {
                        if (stat)
                            UpdateRepository(ShowErrMessageTmp);
                    }, null, string.Empty);
                }
            }
        }
        // Runs after both the success and the failure branch.
        PlayerPrefs.Save();

    }
    public void BuyItem100t()
    {
        // Starts a purchase of a fixed test item as a regular store purchase.
        BuyItem("item_test", PurchaseTypeEnum.StoreRegular);
    }
}
