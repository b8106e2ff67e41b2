/*
 * Runs a paged onboarding menu. Each finished swipe paints every Navbar marker white and the
 * current page's marker red, and shows the skip button only on page index 2. Skipping hides the
 * menu, then invokes FinishAction. Back press asks whether to quit the game.
 */
using Assets;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Onboarding : SimpleMenu<Onboarding>
{
    public Swap SwapSystem;
    public GameObject SkipBtn;
    public Action FinishAction;
    public Image[] Navbar;

    int CurPageId;

    void Start()
    {
        SwapSystem.OnSwipeFinish += OnSwipeFinish;
        // Paints page 0 at start, since no swipe has finished yet.
        OnSwipeFinish(0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnSwipeFinish(int pageId)
    {
        foreach (var item in Navbar)
        {
            item.color = new Color(1, 1, 1);
        }
        Navbar[pageId].color = new Color(1, 0, 0);
        SkipBtn.SetActive(pageId == 2);
    }

    public void OnSkipClick()
    {
        Onboarding.Hide();
        // FinishAction must be assigned before skipping, because Invoke on a null delegate throws.
        FinishAction.Invoke();
    }

    public void OnSubClick()
    {
    }

    void OnPreRegisterResponse(bool status, bool err)
    {
    }

    void OnSubRegisterFinish(bool stat)
    {
        OnSkipClick();
    }

    public override void OnBackPressed()
    {
        Linker.Link.UiButton.QuiteGame();
    }
}
