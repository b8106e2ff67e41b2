/*
 * Animates an in-game abandon popup in from above and out below with DOTween, and on abandon sends
 * the player to a menu chosen by the current game mode. A Tweening flag makes back presses ignored
 * while a slide is pending. The slide-in's completion clears the flag, and OnDisable clears it
 * once the slide-out deactivates the object.
 */
using UnityEngine;
using DG.Tweening;

public class AbandonInGame: MonoBehaviour {
    public bool active;

    private bool Tweening = false;

    //Popup For InGame
    public void popUp()
    {
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(0, 500, 0);
        // Starts 500 units above centre and eases to the centre over one second, overshooting
        // slightly before settling.
        transform.DOLocalMove(new Vector3(0, 0, 0), 1).SetEase(Ease.OutBack, 1).OnComplete(() =>
        {
            Tweening = false;
        });
        active = true;
        Tweening = true;
    }

    //AbandonBtn
    public void AbandonBtn()
    {
        //Abandon
        if (Linker.Link.ChallengeLevelMg.DcIsActive)
        {
            // When DcIsActive is set, IsDC picks the calendar menu or the main menu. Otherwise
            // IsCrossy picks the map or the plus main menu, and each of those is followed by its
            // own return call.
            if (Linker.Link.ChallengeLevelMg.IsDC)
            {
                Menu<DcCalendarMenu>.Instance.Active();
            }
            else
            {
                SimpleMenu<MainMenu>.Show();
            }
        }
        else
        {
            if (!Linker.Link.CrossyLevelHandler.IsCrossy)
            {
                SimpleMenu<MapHandler>.Show();
                Menu<MapHandler>.Instance.InGameBack();
            }
            else
            {
                SimpleMenu<AmirzaPlusMainMenu>.Show();
                Menu<AmirzaPlusMainMenu>.Instance.AbandonGame();
            }
        }

        // Hidden at once, without the slide-out that ExitPopUp plays.
        gameObject.SetActive(false);
        active = false;
    }

    //ExitPopUp
    public void ExitPopUp()
    {
        // Tweening is not cleared here; OnDisable clears it when the finished slide deactivates
        // the object.
        transform.DOLocalMove(new Vector3(0, -500, 0), 0.5f).SetEase(Ease.InBack, 1).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        active = false;
    }

    void OnDisable()
    {
        Tweening = false;
    }

    public void BackFunctionAbandon()
    {
        //CHECK WIN => IF GAME FINISH WON'T OPEN OR CLOSE POPUP
        if (Linker.Link.LevelMg.LevelFinished)
        {
        }
        else
        {
            //CHECK TWEENING
            if (Tweening)
            {
                return;
            }
            else
            {
                // Set before popUp or ExitPopUp runs, so a second press during the slide is
                // dropped. While the level is finished, presses do nothing at all.
                Tweening = true;
            }
            //CHECK ACTIVE
            if (!Linker.Link.LevelMg.AnimationAnduiHandler.abandon.active)
            {
                popUp();
            }
            else
            {
                ExitPopUp();
            }
        }
    }
}
