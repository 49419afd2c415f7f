// Stand-in for Unity's EventSystems: the pointer data and the handler interfaces the scripts implement.
// The host calls them as a finger would.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		/// <summary>
		/// Only a position here, unlike Unity's fuller pointer data.
		/// </summary>
		public Vector2 position;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
