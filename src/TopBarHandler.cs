/*
 * Drives the top bar's settings and shop buttons. The shop button's first child and its
 * interactivity follow SoomlaAccess's Zarinpal init event. Other code can lock both buttons or
 * show and hide each.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarHandler : MonoBehaviour
{
    public Button SettingBtn;
    public Button ShopBtn;

    private void Start()
    {

    }

    void Awake()
    {
        // Removing before adding keeps this handler from being subscribed twice.
        SoomlaAccess.OnZarinpalInit -= OnZarinpalInit;
        SoomlaAccess.OnZarinpalInit += OnZarinpalInit;
    }

    private void OnDestroy()
    {
        SoomlaAccess.OnZarinpalInit -= OnZarinpalInit;
    }

    void OnZarinpalInit(bool active)
    {
        ShopBtn.transform.GetChild(0).gameObject.SetActive(active);
        ShopBtn.GetComponent<Button>().interactable = active;
    }

    public void DisableTopBar(bool locktop)
    {
        // Toggles the Button components, not their objects, so both stay visible while locked.
        SettingBtn.enabled = !locktop;
        ShopBtn.enabled = !locktop;
    }

    public void SetTopBar(bool setting, bool shop)
    {
        // Closes the settings animation before changing which buttons are shown.
        SettingAnimOff();
        SettingBtn.gameObject.SetActive(setting);
        ShopBtn.gameObject.SetActive(shop);
    }

    private void SettingAnimOff()
    {
        Linker.Link.UiButton.OffSetting();
    }
}
