/*
 * A drop target for dragged cards. OnDrop acts only when a card was last selected, GameManager
 * allows play, the card being dragged is that same card, and drop permission is set. It then
 * disables all dragging, starts GameManager's PlaceCard on this slot and clears the drag state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardSlot : MonoBehaviour , IDropHandler
{
	public int playerID;
    public int ID;
	public Stack<Card> cards;

	public Card currentCard;
	public bool hasCard = false;

    public float enchantmentHeight;

	public bool isDownSlot = false;

	public Player player;
	public bool isBase;

	public Vector3 firstPosition;
	public Vector3 targetPosition;

	public bool isInCorrect;

	public float co_x, co_y;

	Vector3 _tempPosition;

	int _sign;

	Vector3 _temp;

	Transform _transform;

	public GameObject border;

	private void Awake()
	{

		// The stack is created here, so it is empty and non-null before any other use.
		cards = new Stack<Card> ();
		_transform = transform;
	}

	private void Update()
	{
       
	}

	public void OnDrop (PointerEventData eventData) {
		print("U0");
		if (GameManager.Instance.lastCardSelected != null) {
			print("U1");
			if (GameManager.Instance.CanPlay()) {
				print ("U2");
				if (GameManager.Instance.isInDragging && GameManager.Instance.dragCard != null && GameManager.Instance.dragCard == GameManager.Instance.lastCardSelected) {
					print ("U3");
					if (GameManager.Instance.isInDragging && GameManager.Instance.dropPermision) {
						print ("U4");
						GameManager.Instance.DisableAllDrag ();
						// The coroutine is started on this slot, so it runs only while the slot's
						// GameObject is active.
						StartCoroutine (GameManager.Instance.PlaceCard (GameManager.Instance.lastCardSelected));
						GameManager.Instance.dragCard = null;
						GameManager.Instance.isInDragging = false;
						GameManager.Instance.isPlacedOnSlot = true;
						GameManager.Instance.isFingerDown = false;
					}
				}
			}
		}
	}

	public void print222(string s)
	{
		
	}
}
