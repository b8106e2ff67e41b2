/*
 * Drives one level button on the season panel. Lock, UnLock and CurrentLevel set its sprite,
 * number visibility and the enableLvl gate that CallBtn checks. A click asks RateMg.CheckLevel
 * first, passing GoTolevel as a callback. If CheckLevel returns false, the level starts at once.
 * CurrentLevel also starts a pulsing glow and may show a one-time unlock dialog, which a saved
 * StorageManager flag keeps from repeating.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ButtonOnSeasonPanel : MonoBehaviour
{
    public int LevelId;

    public Text numberLvl;


    public Sprite LockImg;
    public Sprite UnlockImg;
    public Sprite CurrentLevelImg;
    public Image ButtonImg;
    bool enableLvl;



    public Color CurrentLevelColor;
    public Color Normal;
    /// <summary>
    /// Current is the loop condition in GlowCurrentLevel. Lock and UnLock clear it, so the pulse
    /// loop ends on its next check.
    /// </summary>
    public bool Current;
    public Button BtnLevel;



    public void CallBtn()
    {
        if (enableLvl)
        {
            Linker.Link.UiButton.ClickSound();
            // When CheckLevel returns true, starting the level is left to the GoTolevel callback
            // it was given.
            if (!Linker.Link.RateMg.CheckLevel(GameManager.SelectedSeasonDb.SeasonId,
                LevelId, numberLvl.text, GoTolevel))
            {
                GoTolevel();
            }
        }
    }


    void GoTolevel()
    {
        // The button's number text is handed to the in-game animation controller before the level
        // starts.
        Linker.Link.InGameAnimCtrl.ThisLevelAmount = numberLvl.text;
        Linker.Link.GameMg.StartNewLevel(LevelId);
    }

    public void Lock()
    {
        ButtonImg.sprite = LockImg;
        numberLvl.enabled = false;
        enableLvl = false;
        // Resetting to Normal also undoes the CurrentLevelColor set by the glow.
        ButtonImg.color = Normal;
        Current = false;
    }
    public void UnLock()
    {
        ButtonImg.sprite = UnlockImg;
        numberLvl.enabled = true;
        enableLvl = true;
        ButtonImg.color = Normal;
        Current = false;
    }
    public void CurrentLevel()
    {
        gameObject.SetActive(true);
        ButtonImg.sprite = CurrentLevelImg;
        numberLvl.enabled = true;
        enableLvl = true;
        Current = true;
        // Only this button's tweens stop before the glow restarts.
        transform.DOKill();
        // Stopping all coroutines first ensures only one glow loop runs, even when CurrentLevel is
        // called repeatedly.
        StopAllCoroutines();
        StartCoroutine(GlowCurrentLevel());

        // The daily-game dialog appears only when the profile is one level past DCHelper's start
        // level in its start season and the flag is still 0. For example, StartLevel 10 shows it
        // at level 11. Saving 1 then suppresses it for good. The else-if allows at most one dialog
        // per call.
        if (GameManager.Profile.Game.SeasonId == Linker.Link.DCHelper.StartSeason &&
            GameManager.Profile.Game.LevelId == Linker.Link.DCHelper.StartLevel + 1 &&
            StorageManager.Load(StorageManager.DcStartState, 0) == 0)
        {
            Linker.Link.DialogBox.Show(Fa.faConvert("تبریک"), Fa.FaConvertWithLine("بخش بازی روزانه فعال گردید." + ">" + "می توانید با رفتن به منو اصلی" + ">" + "از بخش بازی روزانه لذت ببرید."),
                DialogBoxTypeEnum.Message, null, null, null, null, true, false, 0);
            StorageManager.Save(StorageManager.DcStartState, 1);

        }
        else if (GameManager.Profile.Game.SeasonId == Linker.Link.CrossyHandler.UnlockSeason &&
            GameManager.Profile.Game.LevelId == Linker.Link.CrossyHandler.UnlockLevel + 1 &&
            StorageManager.Load(StorageManager.CrossyStartState, 0) == 0)
        {
            Linker.Link.DialogBox.Show(Fa.faConvert("تبریک"),
                         Fa.FaConvertWithLine("بخش استاد میرزا فعال گردید." + ">" + "می توانید با رفتن به منو اصلی" + ">" + "از این بخش لذت ببرید.")
                         , DialogBoxTypeEnum.Message, null, null, null, null, true, false, 0);
            StorageManager.Save(StorageManager.CrossyStartState, 1);

        }
    }

    public void HiddenOrUnhiddenButton(bool Enable)
    {
        if (Enable)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }


    }


    /// <summary>
    /// The button takes the current color, waits 1.1s, then shrinks to 0.9. Each 1.8s cycle grows
    /// it to 1.1 over 0.6s, waits until 0.7s, shrinks it back over 0.6s, and pauses about 0.5s.
    /// </summary>
    public IEnumerator GlowCurrentLevel()
    {
        ButtonImg.color = CurrentLevelColor;
        var buttonTransform = transform;
        yield return new WaitForSeconds(1.1f);
        buttonTransform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.6f);
        while (Current)
        {
            buttonTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f),
                0.6f).SetEase(Ease.OutBounce, 2f);
            buttonTransform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.6f).SetEase(Ease.OutBounce, 2f)
                .SetDelay(0.7f);

            yield return new WaitForSeconds(1.8f);
        }

    }
}
