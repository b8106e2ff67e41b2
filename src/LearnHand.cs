/*
 * Shows a hand image that loops between two or three main characters. Show looks up the character
 * transforms by index. A chain of DOTween callbacks then fades the image in at the first
 * character, moves it to each next character in turn, fades it out and starts again. The loop only
 * ends when Close kills the tweens on the hand and the image and hides the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class LearnHand : MonoBehaviour
{
    public Transform Trans;
    public Image Img;

    /// <summary>
    /// Rebuilt by each Show call, and read by the tween callbacks when each step starts rather than
    /// when the loop begins.
    /// </summary>
    private List<Transform> MainChars = new List<Transform>();

    void Awake()
    {        

       
    }

    /// <summary>
    /// there is 2 types of gifs .
    /// 2 MainChar gifs and 3 MainChar gifs .
    /// </summary>
    /// <param name="mainChars"></param>
    public void Show(params int[] mainChars)
    {
        gameObject.SetActive(true);
        MainChars.Clear();

        for (int i = 0; i < mainChars.Length; i++)
        {
            // Each argument is an index into the level's AllMainCharsObj; only that object's
            // transform is kept.
            MainChars.Add(Linker.Link.LevelMg.AllMainCharsObj[mainChars[i]].transform);
        }
        

        // Exactly three indices take the three-point path; any other count takes the two-point
        // path, which reads only the first two entries.
        if(mainChars.Length == 3)
            StartThreeMove();
        else
            StartTwoMove();


        
    }

    void StartTwoMove()
    {
        Trans.position = MainChars[0].position;
        // Each step starts from the OnComplete of the step before, so a cycle is a 1 s fade-in, a
        // 1 s move and a 1 s fade-out; for example, Show(0, 2) repeats every 3 seconds.
        Img.DOFade(1, 1).OnComplete(() =>
        {
            Transform destMainChar = MainChars[1];
            Tweener curTween;
            curTween = Trans.DOMove(destMainChar.position, 1).OnUpdate(() =>
            {
            });

            curTween.OnComplete(() =>
            {
                Img.DOFade(0, 1).OnComplete(() =>
                {
                    // Restarting from the fade-out callback repeats the cycle with no end,
                    // snapping the hand back to the first character each time.
                    StartTwoMove();
                });


            });
        });
    }


    void StartThreeMove()
    {
        Trans.position = MainChars[0].position;
        Img.DOFade(1, 1).OnComplete(() =>
        {
            Transform destMainChar = MainChars[1];
            Tweener curTween;
            curTween = Trans.DOMove(destMainChar.position, 1).OnUpdate(() =>
            {
            });

            curTween.OnComplete(() =>
            {
                // This second leg makes the three-point cycle last 4 seconds.
                destMainChar = MainChars[2];

                curTween = Trans.DOMove(destMainChar.position, 1);

                curTween.OnComplete(() =>
                {
                    Img.DOFade(0, 1).OnComplete(() =>
                    {
                        StartThreeMove();
                    });


                });

                curTween.OnUpdate(() =>
                {
                });
            });
        });
    }

    public void Close()
    {
        // Killing the tweens on both the transform and the image stops whichever step of the chain
        // is pending, so no callback restarts the loop.
        Trans.DOKill();
        Img.DOKill();
        // Alpha zero leaves the image invisible until the next fade-in.
        Img.color = new Color(255, 255, 255, 0);
        gameObject.SetActive(false);
    }

}
