/*
 * Shows a step-progress popup for invite rewards. A row of icons under StepIconsParent and a fill
 * bar track how many steps of the current cycle are done, reading and changing the cycle list in
 * Linker.Link.InviteMg.InviteByStepResult. OnEnable picks a cycle and clamps its counts, then
 * Prepare draws the icons and, when temp_step is non-zero, starts FillBarToPassedIcon, which
 * advances one icon per tween until the new steps are used up. A gift message follows; filling a
 * cycle's last icon opens the chest and moves to the next cycle. LockCancelAndBack stays true
 * while animations or delays run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InviteByStepMenu : PopUpDialogBoxMenu<InviteByStepMenu>
{
    public Transform StepIconsParent;
    public Image Bar;
    public Sprite PassIcon;
    public Sprite CurIcon;
    public Sprite NextIcon;
    public Animation Chest;

    /// <summary>
    /// Index of the displayed cycle in the cycle list; Prepare and OnCycleShowFinish advance it.
    /// </summary>
    private int CurCycleId = 0;

    /// <summary>
    /// Icon index saved at the end of FillBarToPassedIcon, so the message callback can mark the
    /// following icon as current after the dialog closes.
    /// </summary>
    private int CacheCurIconId;

    private void OnEnable()
    {
        // Starts at the first cycle with a non-zero gift, and stays at 0 if no cycle has one.
        CurCycleId = 0;
        for (var i = 0; i < Linker.Link.InviteMg.InviteByStepResult.cycle.Count; i++)
        {
            if (Linker.Link.InviteMg.InviteByStepResult.cycle[i].gift != 0)
            {
                CurCycleId = i;
                break;
            }
        }

        // Clamping keeps step and temp_step within 0 to the icon count, so the GetChild indices
        // that Prepare derives from step stay in range.
        for (var i = 0; i < Linker.Link.InviteMg.InviteByStepResult.cycle.Count; i++)
        {
            Linker.Link.InviteMg.InviteByStepResult.cycle[i].step =
                Mathf.Clamp(Linker.Link.InviteMg.InviteByStepResult.cycle[i].step, 0, StepIconsParent.childCount);
            Linker.Link.InviteMg.InviteByStepResult.cycle[i].temp_step =
                Mathf.Clamp(Linker.Link.InviteMg.InviteByStepResult.cycle[i].temp_step, 0, StepIconsParent.childCount);
        }

        Prepare();
    }

    void ShowGiftMessage(int value)
    {
        // A cycle that is not yet full highlights the cached icon once the message closes; a full
        // cycle goes through the chest sequence instead.
        if (Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step != StepIconsParent.childCount)
        {
            Linker.Link.DialogBox.Show(Fa.faConvert("سکه هدیه اضافه شد ") + " " + value, DialogBoxTypeEnum.Message,
                delegate(bool stat)
                {
                    Menu<MessageMenu>.Instance.CloseMenu();
                    FillBarToCurIcon(CacheCurIconId);
                });
        }
        else
        {
            StartCoroutine(OnCycleShowFinish(value));
        }
    }

    /// <summary>
    /// Plays the chest opening and waits 1.5 s with back locked, then shows the message. Its
    /// callback closes the chest and moves to the next cycle. When the list runs out, it appends an
    /// empty InviteByStepInfoClass, unless stop is set, in which case the menu closes.
    /// </summary>
    IEnumerator OnCycleShowFinish(int value)
    {
        LockCancelAndBack = true;
        Chest.Play("ChestVasOpen");
        yield return new WaitForSeconds(1.5f);
        LockCancelAndBack = false;
        Linker.Link.DialogBox.Show(Fa.faConvert("سکه هدیه اضافه شد ") + " " + value, DialogBoxTypeEnum.Message,
            delegate(bool stat)
            {
                Menu<MessageMenu>.Instance.CloseMenu();
                Chest.Play("ChestVasClose");
                CurCycleId++;
                if (CurCycleId < Linker.Link.InviteMg.InviteByStepResult.cycle.Count)
                {
                    Prepare();
                }
                else if (!Linker.Link.InviteMg.InviteByStepResult.stop)
                {
                    Linker.Link.InviteMg.InviteByStepResult.cycle.Add(new InviteByStepInfoClass());
                    Prepare();
                }
                else
                {
                    CloseMenu();
                }
            });
    }

    /// <summary>
    /// Used after the fill animation: waits delay seconds with cancel and back locked, then calls
    /// the one-argument version.
    /// </summary>
    IEnumerator ShowGiftMessage(int value, float delay)
    {
        LockCancelAndBack = true;
        yield return new WaitForSeconds(delay);
        LockCancelAndBack = false;
        ShowGiftMessage(value);
    }

    /// <summary>
    /// Draws the current cycle's icons and bar, then clears temp_step so a later call does not
    /// replay the fill animation.
    /// </summary>
    void Prepare()
    {
        if (Linker.Link.InviteMg.InviteByStepResult.cycle.Count <= CurCycleId)
            return;

        // A cycle that is already full and has no new steps is skipped. Recursion continues until
        // a cycle with work is found, appending an empty cycle after the last one.
        if (Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step == StepIconsParent.childCount &&
            Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].temp_step == 0)
        {
            CurCycleId++;
            if (CurCycleId >= Linker.Link.InviteMg.InviteByStepResult.cycle.Count)
            {
                Linker.Link.InviteMg.InviteByStepResult.cycle.Add(new InviteByStepInfoClass());
            }

            Prepare();
            return;
        }

        Bar.fillAmount = 0;
        // With no steps done, every icon shows NextIcon and the first one becomes current.
        if (Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step == 0)
        {
            foreach (Transform item in StepIconsParent)
            {
                item.GetComponent<Image>().sprite = NextIcon;
            }

            StepIconsParent.GetChild(0).GetComponent<Image>().sprite = NextIcon;
            FillBarToCurIcon(0);
        }
        else
        {
            // stepLeft is the step count before the new steps. With five icons, step 4 and
            // temp_step 2 give stepLeft 2. Icons 1–2 show as passed and the bar starts at
            // GetBarValue(2). The animation then fills icons 3 and 4, caches 4, and after the
            // message icon index 4 becomes current.
            var stepLeft = Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step - Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].temp_step;
            for (var i = 0; i < StepIconsParent.childCount; i++)
            {
                var iconStep = i + 1;
                if (iconStep == Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step)
                {
                    // The bar first jumps to the already-completed position; the tween then fills
                    // onward from there.
                    Bar.fillAmount = GetBarValue(Mathf.Clamp(stepLeft, 0, StepIconsParent.childCount - 1));
                    if (Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].temp_step != 0)
                    {
                        StepIconsParent.GetChild(i).GetComponent<Image>().sprite = NextIcon;
                        FillBarToPassedIcon(stepLeft + 1,
                            Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].temp_step, 0.5f);
                    }
                    else
                    {
                        StepIconsParent.GetChild(i).GetComponent<Image>().sprite = PassIcon;
                        // After a completed step with nothing new, the next icon becomes current,
                        // unless this was the last icon.
                        if (Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step != StepIconsParent.childCount)
                        {
                            StepIconsParent.GetChild(i + 1).GetComponent<Image>().sprite = NextIcon;
                            FillBarToCurIcon(i + 1);
                        }
                    }
                }
                else if (iconStep < Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].step && iconStep <= stepLeft)
                {
                    StepIconsParent.GetChild(i).GetComponent<Image>().sprite = PassIcon;
                }
                else if (StepIconsParent.GetChild(i).GetComponent<Image>().sprite != CurIcon)
                {
                    StepIconsParent.GetChild(i).GetComponent<Image>().sprite = NextIcon;
                }
            }

            Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].temp_step = 0;
        }
    }

    /// <summary>
    /// Marks the icon at iconId as current and pulses it by scaling to 1.2 and back; iconId must be
    /// a valid child index.
    /// </summary>
    void FillBarToCurIcon(int iconId)
    {
        var icon = StepIconsParent.GetChild(iconId);
        icon.GetComponent<Image>().sprite = CurIcon;
        icon.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Tweens the bar to destStep's fill, marks icon destStep-1 as passed and pulses it, then
    /// recurses with destStep+1 and stepLeft-1. When stepLeft reaches 1, it unlocks, caches
    /// destStep and schedules the gift message after 0.5 s. Only the first call waits for delay.
    /// </summary>
    void FillBarToPassedIcon(int destStep, int stepLeft, float delay)
    {
        LockCancelAndBack = true;
        Bar.DOFillAmount(GetBarValue(Mathf.Clamp(destStep, 0, StepIconsParent.childCount)), 0.5f).SetDelay(delay).OnComplete(delegate()
        {
            StepIconsParent.GetChild(Mathf.Clamp(destStep - 1, 0, StepIconsParent.childCount - 1)).GetComponent<Image>().sprite =
                PassIcon;
            StepIconsParent.GetChild(Mathf.Clamp(destStep - 1, 0, StepIconsParent.childCount - 1)).DOScale(1.2f, 0.1f)
                .SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                {
                    if (stepLeft == 1)
                    {
                        LockCancelAndBack = false;
                        CacheCurIconId = destStep;
                        StartCoroutine(ShowGiftMessage(Linker.Link.InviteMg.InviteByStepResult.cycle[CurCycleId].gift, 0.5f));
                    }
                    else
                    {
                        destStep++;
                        stepLeft--;
                        FillBarToPassedIcon(destStep, stepLeft, 0);
                    }
                });
        });
    }

    /// <summary>
    /// Maps a completed-step count to a bar fill amount. Steps 1 to 5 have fixed values; any other
    /// value, including 0, gives 0.
    /// </summary>
    float GetBarValue(int step)
    {
        var val = 0f;
        switch (step)
        {
            case 1:
                val = 0.042f;
                break;
            case 2:
                val = 0.25f;
                break;
            case 3:
                val = 0.468f;
                break;
            case 4:
                val = 0.686f;
                break;
            case 5:
                val = 0.901f;
                break;
        }

        return val;
    }
}
