/*
 * Points a looping hand at a target. Show offsets the hand down from the target by the target's
 * local height plus startOffset. It then yoyos the hand toward the target's height with no end,
 * using a tween tagged with id 1, which Close kills.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LearnPointerHand : MonoBehaviour
{

    public Transform Hand;

    public void Show(Transform target, float startOffset, float rotation, float destOffset = 1.0f, float duration = 0.5f, bool downUp = false, float targetXOffset = 0)
    {
        gameObject.SetActive(true);
        Hand.rotation = Quaternion.Euler(0, 0, rotation);
        Hand.position = target.position;
        Hand.position += new Vector3(targetXOffset, 0);
        Hand.localPosition -= new Vector3(0, target.localPosition.y + startOffset, 0);

        Vector3 endPos;

        endPos = new Vector3(Hand.position.x, target.position.y, target.position.z);
        if (!downUp)
        {
            Hand.DOMove(endPos - new Vector3(0, destOffset, 0), duration).SetLoops(-1, LoopType.Yoyo).SetId(1);
        }
        else
        {
            // In downUp mode the end point is a fixed 2 units under the target, and destOffset is
            // ignored.
            Hand.DOMove(endPos - new Vector3(0, 2, 0), duration).SetLoops(-1, LoopType.Yoyo).SetId(1);
        }

    }

    public void Close()
    {
        // Kills every DOTween tween tagged with id 1, not only this hand's.
        DOTween.Kill(1);
        gameObject.SetActive(false);
    }

    public void ShowBlackScreen(bool active)
    {
        // True keeps this object active but hides the hand; false hides the object and turns the
        // hand back on for the next Show.
        gameObject.SetActive(active);
        Hand.gameObject.SetActive(!active);
    }

}
