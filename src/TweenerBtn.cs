/*
 * Animates a button whenever it is enabled. With Loop set, it starts at full size and begins a
 * pulse after DelayForStartAnim. Otherwise it starts at zero, pops to 1.1 after the delay and, if
 * StartAndLoop is set, starts the pulse after a further 0.1 s.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class TweenerBtn : MonoBehaviour
{
    public bool Loop;
    public bool StartAndLoop;
    public float LoopScale = 1.3f;
    public float DelayForStartAnim;

    private Transform TransformObj;

    void Awake()
    {
        TransformObj = GetComponent<Transform>();
    }

    public void OnEnable()
    {
        // Kills this button's own pulse only.
        DOTween.Kill(this);
        if (Loop)
        {
            TransformObj.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(TweenLoopAnim());
        }
        else
        {
            TransformObj.transform.localScale = new Vector3(0f, 0f, 0f);
            StartCoroutine(TweenStartAnim());
        }
    }

    private IEnumerator TweenStartAnim()
    {
        yield return new WaitForSeconds(DelayForStartAnim);
        // Skips the pop if the button was deactivated during the delay.
        if (TransformObj.gameObject.activeInHierarchy)
        {
            // Tagged with id 1, so the Kill(this) in OnEnable does not stop this tween.
            TransformObj.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.6f).SetEase(Ease.OutBack).SetId(1);
        }
        if (StartAndLoop)
        {
            // Started without an active check here, because TweenLoopAnim makes its own.
            StartCoroutine(TweenLoopAnim());
        }
    }

    private IEnumerator TweenLoopAnim()
    {
        if (StartAndLoop)
            yield return new WaitForSeconds(0.1f);
        else
        {
            yield return new WaitForSeconds(DelayForStartAnim);
        }
        if (TransformObj.gameObject.activeInHierarchy)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(TransformObj.transform.DOScale(new Vector3(LoopScale, LoopScale, LoopScale), 0.5f).SetEase(Ease.OutBack));
            // Prepends run in reverse order, so each cycle is a 0.4 s wait, a 0.5 s wait, a 0.5 s
            // grow to LoopScale and a 0.5 s shrink to 1, for 1.9 s in all. It repeats forever and
            // is tagged with this so OnEnable can kill it.
            sequence.PrependInterval(0.5f).Append(TransformObj.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.InBack)).PrependInterval(0.4f).SetLoops(-1).SetId(this).Play();
        }
    }


}
