/*
 * Lets the player pick up a hand card by touch and either drop it or have it spring back. Drag
 * state is shared through GameManager: isInDragging, dragCard, dropPermision, isPlacedOnSlot,
 * isFingerDown and the saved start position. OnPointerDown decides for each press whether dragging
 * is allowed. Dragging then starts either on first movement in OnDrag or in Update after a
 * half-second hold. OnEndDrag returns the card to where it started unless GameManager marked it as
 * placed on a slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DragHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler 
{
	public Card card;
	public int handsCardIndex = -1;
	public Vector3 _tempPos;
	private bool canDrag = true;
	
	private Camera _inputCamera;
	
	private Vector3 _tempPos2;

	public float startClickTime;
	public float firstClickTime = -1;
	
	private Vector3 lastTouchPosition;
	public Vector3 firstTouchPosition;
	
	
	public bool isInDragCard;
	
	
	public bool isSelected;
	public bool isWaitForDouble;
	public bool isBeginDrag;
	public bool fingerPermision = true;
	
	public ScrollRect scrollRect;
	/// <summary>
	/// Set on each pointer down from CanPlay, and cleared when another drag is active or a second
	/// press arrives; every drag path checks it.
	/// </summary>
	public bool dragPermission = false;
	bool disabledPointing = false;

	void Awake()
	{
		
		_inputCamera = Camera.main;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Hold path: after the card has been selected for 0.5 seconds without already dragging, it
		// enters drag mode at the last drag position. noPic is shown when CanPlaceCard refuses the
		// card.
		if (isSelected && 
		    (Time.time - startClickTime) >= 0.5f && !isInDragCard && !disabledPointing
		    && dragPermission && GameManager.Instance.CanPlay() && GameManager.Instance.CanDrag(card))
		{
			isSelected = false;
			isInDragCard = true;
			GameManager.Instance.isInDragging = true;
			GameManager.Instance.dragCard = card;
		 	
			GameManager.Instance.BoldCard(card);
			card.EnableDragMode();
			if (GameManager.Instance.CanPlaceCard(card))
			{
				GameManager.Instance.dropPermision = true;
			}
			else
			{
				GameManager.Instance.noPic.SetActive(true);
				GameManager.Instance.dropPermision = false;
			}
			transform.position = lastTouchPosition;
			
			
		}
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (GameManager.Instance.CanPlay() && GameManager.Instance.CanDrag(card) && dragPermission)
		{
			_z = transform.position.z;
			isBeginDrag = true;
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		// Recorded before the checks so that the hold path in Update has a position even when this
		// handler may not move the card yet; z keeps the card at its current depth.
		lastTouchPosition = _inputCamera.ScreenToWorldPoint(eventData.position);
		lastTouchPosition.z =transform.position.z;
		
		if (GameManager.Instance.CanPlay() && GameManager.Instance.CanDrag(card) && dragPermission && canDrag)
		{
			
			_tempPos = _inputCamera.ScreenToWorldPoint(eventData.position);
			_tempPos.z = transform.position.z;
			
			// On first movement only, this switches on drag mode, works out drop permission, and
			// stores the start position, card and object in GameManager so DisableDrag or a second
			// touch can send the card back.
			if (!isInDragCard)
			{
				GameManager.Instance.dragCard = card;
			
				GameManager.Instance.isInDragging = true;
				isInDragCard = true;
				GameManager.Instance.BoldCard(card);
				card.EnableDragMode();
				
				if (GameManager.Instance.CanPlaceCard(card))
				{
				GameManager.Instance.dropPermision = true;
				}
				else
				{
					GameManager.Instance.dropPermision = false;
					GameManager.Instance.noPic.SetActive(true);
				}
				
				
				GameManager.Instance.isPlacedOnSlot = false;
				
				canDrag = true;
				GameManager.Instance.lastCardSelectedHandsCardIndex = card.handsCardIndex;
				GameManager.Instance.lastItemSelectedFirstPosition = transform.position;
				GameManager.Instance.lastCardSelected = card;
				GameManager.Instance.lastSelectedCardGameObject = gameObject;
				firstTouchPosition = _inputCamera.ScreenToWorldPoint(eventData.position);
			}
			if (isInDragCard)
			{
				transform.position = _tempPos;
			}
		}
		
	}
	
	
	public void OnEndDrag(PointerEventData eventData)
	{
		DisableDrag();
	}


	/// <summary>
	/// Returns the card to lastItemSelectedFirstPosition and leaves drag mode unless GameManager
	/// set isPlacedOnSlot during the drop. Either way, the shared drag state is cleared.
	/// </summary>
	public void DisableDrag()
	{
		isSelected = false;
		GameManager.Instance.noPic.SetActive(false);	
		if (canDrag && dragPermission && canDrag)
		{
			if (!GameManager.Instance.isPlacedOnSlot && isInDragCard)
			{
				card.DisableDragMode();
				
				
			}
			
			if (isInDragCard && !GameManager.Instance.isPlacedOnSlot)
			{	
				transform.position = GameManager.Instance.lastItemSelectedFirstPosition; 
			}
			else 
			{
				print ("select");
			}
			isInDragCard = false;
			isBeginDrag = false;
			print ("!");
			GameManager.Instance.dragCard = null;
			GameManager.Instance.isInDragging = false;		
			
		}
		
	}

	private float _z;
	
	public void GoGuardToHandPlayer1(int guardIndex , float _delayTime)
	{
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		// isFingerDown is shared by all cards, so only the first press claims it. A press while it
		// is already set counts as a second finger: it withholds drag permission, clears the flag
		// and, if a card is being dragged, sends that card back to its start position.
		if ( !GameManager.Instance.isFingerDown)
		{
			fingerPermision = true;
			GameManager.Instance.isFingerDown = true;
			disabledPointing = false;
			print ("Q");
			isInDragCard = false;
			
			if ( (!GameManager.Instance.CanPlay() ) )
			{
				dragPermission = false;
				
			}
			else
			{
				dragPermission = true;
			}
			
			
			if (GameManager.Instance.isInDragging)
			{
				dragPermission = false;
				return;
			}
			
		}
		else
		{
			dragPermission = false;
			GameManager.Instance.isFingerDown = false;
			if (GameManager.Instance.isInDragging)
			{
				GameManager.Instance.DisableAllDrag();
				print ("EE");
				isSelected = false;		
				GameManager.Instance.dragCard.transform.position = GameManager.Instance.lastItemSelectedFirstPosition; 
				GameManager.Instance.dragCard = null;
				GameManager.Instance.isInDragging = false;
				isInDragCard = false;
			}
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{	
		// Only the handler whose press claimed isFingerDown releases it.
		if (fingerPermision && GameManager.Instance.isFingerDown)
		{
			GameManager.Instance.isFingerDown = false;
			fingerPermision = true;
		}

		else
		{
			return;
		}
		print (canDrag);
		print (GameManager.Instance.CanPlay());
		print ("ops8");
		
	
	}
	
	
}
