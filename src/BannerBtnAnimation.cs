/*
 * Animates a banner button. When enabled, it pops in, then about every 5 seconds shrinks to
 * nothing, swaps between the base view and the icon view, and grows back. With IsStatic set, Awake
 * and OnEnable return early, so no tween runs and Prepare only changes visibility. The tween
 * methods rely on BtnTransform, which is cached in Awake.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BannerBtnAnimation : MonoBehaviour
{
    public Sprite BaseImage;
    public Image Stage;
    public RawImage IconStage;
    public GameObject IconStageBg;
    public bool IsStatic;

    private Transform BtnTransform;
    void Awake()
    {
        if (IsStatic)
        {
            return;
        }
        DOTween.Init();
        BtnTransform = transform;
    }


    void OnEnable()
    {
        if (IsStatic)
        {
            return;
        }
        ActiveAnim();
    }


    /// <summary>
    /// The icon and its background are hidden first, so each enable starts from the base view
    /// before PicChange toggles it.
    /// </summary>
    private void ActiveAnim()
    {
        IconStage.enabled = false;
        IconStageBg.SetActive(false);
        BtnTransform.DOScale(new Vector3(0, 0, 0), 0.1f);


        StartAnim();
    }

    void StartAnim()
    {
        BtnTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.6f).OnComplete(() =>
        {
            BtnTransform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
        });


        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        // Random.Range(5f, 5f) always returns 5, so the first pulse and every later one are 5
        // seconds apart. Unity stops this loop when the object is deactivated, and OnEnable starts
        // a new one.
        yield return new WaitForSeconds(Random.Range(5f, 5f));
        while (true)
        {
            ScaleLoopManage();
            yield return new WaitForSeconds(Random.Range(5f, 5f));
        }
    }


    /// <summary>
    /// Timeline: 0 to 0.1s grow to 1.2, 0.1 to 0.5s shrink to 0 and then swap the picture while
    /// hidden, 0.6 to 1.0s grow to 1.2, then settle to 1 over 0.1s.
    /// </summary>
    void ScaleLoopManage()
    {

        BtnTransform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
        BtnTransform.DOScale(new Vector3(0, 0, 0), 0.4f).OnComplete(() => { PicChange(); }).SetDelay(0.1f);
        BtnTransform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f).OnComplete(() =>
        {
            BtnTransform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
        }).SetDelay(0.6f);

    }



    void PicChange()
    {

        // The icon and its background always change together, so each pulse flips between the two
        // views.
        if (!IconStage.enabled)
        {

            IconStageBg.SetActive(true);
            IconStage.enabled = true;
        }
        else
        {
            IconStageBg.SetActive(false);
            IconStage.enabled = false;
        }





    }

    /// <summary>
    /// The icon texture is only assigned when the button is shown and animated. In every case, the
    /// active flag decides visibility.
    /// </summary>
    public void Prepare(bool active, Texture icon)
    {

        if (IsStatic == false)
        {
            if (active)
                IconStage.texture = icon;
        }

        gameObject.SetActive(active);


    }
}
