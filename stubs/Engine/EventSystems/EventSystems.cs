// Stand-in for UnityEngine.EventSystems: the drag interfaces and their event data. The host
// calls the handlers itself after moving Input.SetMousePosition.
namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
