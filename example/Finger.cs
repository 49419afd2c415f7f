using UnityEngine;
using UnityEngine.EventSystems;

namespace Hokm.Example
{
	// Does what a finger does to a card: press, drag, drop on the CardSlot, lift. The game decides.
	public static class Finger
	{
		// Returns true when the game took the card onto the field.
		public static bool Play(Card card)
		{
			DragHandler handler = card.GetComponent<DragHandler>();
			PointerEventData data = new PointerEventData { position = new Vector2(960f, 540f) };
			handler.OnPointerDown(data);
			handler.OnBeginDrag(data);
			handler.OnDrag(data);
			Scenes.cardSlot.OnDrop(data);
			handler.OnEndDrag(data);
			handler.OnPointerUp(data);
			return GameManager.Instance.fieldCards.Contains(card);
		}
	}
}
