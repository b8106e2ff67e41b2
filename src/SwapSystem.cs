/*
 * Turns a horizontal drag on the level map into a season change. Drag start records the offset
 * between the pointer and both this handle (SwapPos) and Scroll, so neither jumps to the pointer.
 * Dragging moves both along the pointer's x, keeping their own screen y and depth. Release snaps
 * the handle back and tells the parent MapData to move or stay by how far the handle went.
 * Dragging is ignored while LevelMenu's AnimateRun is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwapSystem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private Vector3 screenPoint;

    private Vector3 offset;

    private float Xamount;

    public MapData BaseMap;
    public Transform Scroll;
    public Transform SwapPos;

    private Vector3 screenPointSwap;
    private Vector3 offsetSwap;

    private void Start()
    {
        BaseMap = gameObject.GetComponentInParent<MapData>();
        SwapPos = transform;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Reset even while the panel slides, so a drag ignored then ends with no season change.
        Xamount = 0;
        if (!Menu<LevelMenu>.Instance.AnimateRun)
        {

            screenPoint = Camera.main.WorldToScreenPoint(Scroll.position);
            // Uses only the pointer's x; y and z come from the object's own screen point, which
            // confines motion to the horizontal.
            offset = Scroll.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, screenPoint.y, screenPoint.z));


            screenPointSwap = Camera.main.WorldToScreenPoint(SwapPos.position);
            offsetSwap = SwapPos.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, screenPointSwap.y, screenPointSwap.z));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!Menu<LevelMenu>.Instance.AnimateRun)
        {
            Vector3 swapPointer = new Vector3(Input.mousePosition.x, screenPointSwap.y, screenPointSwap.z);
            Vector3 swapTarget = Camera.main.ScreenToWorldPoint(swapPointer) + offsetSwap;
            SwapPos.position = swapTarget;

            Xamount = SwapPos.position.x;

            Vector3 scrollPointer = new Vector3(Input.mousePosition.x, screenPoint.y, screenPoint.z);
            Vector3 scrollTarget = Camera.main.ScreenToWorldPoint(scrollPointer) + offset;

            // Scroll follows only while the handle is within 3 units of centre; past that the
            // handle keeps moving but the map stops.
            if (Xamount < 3 && Xamount > -3)
            {
                Scroll.position = scrollTarget;
            }
        }

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Snapping back first is harmless because Xamount already holds the release position.
        SwapSetZero();

        // One world unit is the threshold: x 1.4 goes to the previous season, -1.2 to the next,
        // and -0.5 stays.
        if (Xamount >= 1 || Xamount <= -1)
        {
            if (Xamount >= 1)
                BaseMap.MoveToPreviousSeason();
            else if (Xamount <= -1)
                BaseMap.MoveToNextSeason();
        }
        else
        {
            BaseMap.StayInSeason();
        }

    }

    public void SwapSetZero()
    {
        // Recentres on x and y but keeps the handle's depth.
        SwapPos.position = new Vector3(0, 0, SwapPos.position.z);
    }
}
