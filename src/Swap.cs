using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets
{
    /// <summary>
    /// A pager: a drag left goes to the next page, right to the previous one. OnSwipeFinish gets
    /// the page once the content has slid there.
    /// </summary>
    public class Swap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform Content;
        public int PageCount = 3;
        public float PageWidth = 720f;
        public float MinSwipe = 50f;
        public Action<int> OnSwipeFinish;

        private int CurPage;
        private float StartX;

        public void OnBeginDrag(PointerEventData eventData)
        {
            StartX = Input.mousePosition.x;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Content follows the pointer from the current page's offset: on page 1 with a width
            // of 720, a drag of 100 to the left puts it at -820.
            Content.localPosition = new Vector3(-CurPage * PageWidth + Input.mousePosition.x - StartX, 0, 0);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float moved = Input.mousePosition.x - StartX;
            // A drag shorter than MinSwipe either way springs back to the current page.
            if (moved <= -MinSwipe)
                SwipeTo(CurPage + 1);
            else if (moved >= MinSwipe)
                SwipeTo(CurPage - 1);
            else
                SwipeTo(CurPage);
        }

        public void SwipeTo(int page)
        {
            // Clamped, so a swipe past the first or last page stays there.
            CurPage = Mathf.Clamp(page, 0, PageCount - 1);
            Content.DOLocalMove(new Vector3(-CurPage * PageWidth, 0, 0), 0.3f).OnComplete(() =>
            {
                // OnSwipeFinish must be set before any swipe ends; a null here throws.
                OnSwipeFinish(CurPage);
            });
        }
    }
}
