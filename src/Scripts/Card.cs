/*
 * A playing card that holds its suit and number, animates its own moves and flips, and compares
 * its strength against another card. The coroutines set target values, per-second rates (the co_
 * fields) and a mode flag. Each frame, Update advances the transform by rate times deltaTime for
 * the first set flag, checked in the order Mammad1, Mammad2, GoToPosition. When _moveTime runs out
 * it snaps to the target. Each coroutine waits the same time, clears its flag and sets the final
 * values itself. The Put/Place methods play a sound, chain a move and then a face-up flip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
	public Player player;
	public Player friend;
	public int id;
	public Image image;
	public Image back;


	public CardType type;
	public int number;

	public int handsCardIndex;

	public bool isActive = true;
	bool isInMove;

	public float firstZRotation;

	float _moveTime;
	Vector3 _tempRotation, _tempPos;

	public float co_rotate;

	bool isInRotate;
	bool isInGoToPosition;
	public bool isInRotateMammad1;
	private float targetScale;
	Transform _transform;
	Vector3 _tempScale;
	public Vector3 targetPosition, targetRotation, firstPosition;

	public float co_drawScale;
	public bool isInRotateMammad2;

	public float co_x, firstScale, co_y;

	private void Awake()
	{
		_transform = transform;
		// The back image comes from the user's selected back, indexed by currentBack.
		back.sprite = UserData.Instance.backSprite[UserData.Instance.currentBack];
	}

	/// <summary>
	/// Undoes EnableDragMode: restores the parent it saved in GameManager and resets x/y scale to
	/// 1. EnableDragMode must run first so that dragLastParent is set.
	/// </summary>
	public void DisableDragMode()
	{
		print("badesham inast?");
		transform.SetParent (GameManager.Instance.dragLastParent);
		print("badesham inast?1");
		Vector3 _scale = transform.localScale;
		_scale.x = 1.0f;
		_scale.y = 1.0f;
		transform.localScale = _scale;
	}

	/// <summary>
	/// Enlarges the card to 1.1 and saves its parent in GameManager before moving it under the drag
	/// parent. Local z is then zeroed so the card lies in the drag parent's plane.
	/// </summary>
	public void EnableDragMode()
	{
		Vector3 _scale = transform.localScale;
		_scale.x = 1.1f;
		_scale.y = 1.1f;
		transform.localScale = _scale;
		GameManager.Instance.dragLastParent = transform.parent;
		transform.SetParent (GameManager.Instance.dragParent);
		_tempPos = _transform.localPosition;
		_tempPos.z = 0.0f;
		_transform.localPosition = _tempPos;
	}

	void Update ()
	{
		// The two flip modes turn the card about the y axis while drifting its position and scale.
		if (isInRotateMammad1) {
			_tempPos = _transform.position;
			_tempScale = _transform.localScale;
			_tempRotation = _transform.eulerAngles;

			_moveTime -= Time.deltaTime;

			_tempPos.x += co_x * Time.deltaTime;
			_tempPos.y += co_y * Time.deltaTime;



			_tempScale.x += co_drawScale * Time.deltaTime;
			_tempScale.y += co_drawScale * Time.deltaTime;

			_tempRotation.y += co_rotate * Time.deltaTime;

			// When time is up, x/y position, scale and y rotation snap to their targets. Position
			// z is left unchanged.
			if (_moveTime <= 0.0f) {
				_tempPos.x = targetPosition.x;
				_tempPos.y = targetPosition.y;
				_tempScale.x = targetScale;
				_tempScale.y = targetScale;
				_tempRotation.y = targetRotation.y;
				isInRotateMammad1 = false;
			}

			_transform.localScale = _tempScale;
			_transform.position = _tempPos;
			_transform.eulerAngles = _tempRotation;

		} else if (isInRotateMammad2) {
			_tempPos = _transform.position;
			_tempScale = _transform.localScale;
			_tempRotation = _transform.eulerAngles;

			_moveTime -= Time.deltaTime;

			_tempPos.x += co_x * Time.deltaTime;
			_tempPos.y += co_y * Time.deltaTime;

			_tempScale.x += co_drawScale * Time.deltaTime;
			_tempScale.y += co_drawScale * Time.deltaTime;

			_tempRotation.y += co_rotate * Time.deltaTime;

			if (_moveTime <= 0.0f) {
				_tempPos.x = targetPosition.x;
				_tempPos.y = targetPosition.y;
				_tempScale.x = targetScale;
				_tempScale.y = targetScale;
				_tempRotation.y = targetRotation.y;
				isInRotateMammad2 = false;
			}

			_transform.localScale = _tempScale;
			_transform.position = _tempPos;
			_transform.eulerAngles = _tempRotation;

		} else if (isInGoToPosition) {
			_tempPos = _transform.position;
			_tempScale = _transform.localScale;

			_moveTime -= Time.deltaTime;

			_tempRotation = _transform.eulerAngles;
			_tempRotation.z += co_rotate * Time.deltaTime;

			_tempPos.x += co_x * Time.deltaTime;
			_tempPos.y += co_y * Time.deltaTime;

			_tempScale.x += co_drawScale * Time.deltaTime;
			_tempScale.y += co_drawScale * Time.deltaTime;

			_tempRotation = _transform.eulerAngles;
			_tempRotation.z += co_rotate * Time.deltaTime;

			// This mode does not snap rotation on finish. GoToPositionWithScale sets the final z
			// angle after its wait.
			if (_moveTime <= 0.0f) {
				_tempPos.x = targetPosition.x;
				_tempPos.y = targetPosition.y;
				_tempScale.x = targetScale;
				_tempScale.y = targetScale;
				isInGoToPosition = false;
			}

			_transform.eulerAngles = _tempRotation;

			_transform.localScale = _tempScale;
			_transform.position = _tempPos;

		} 
	}

	/// <summary>
	/// The tilt comes from the integer overload of Random.Range, so it is a whole number from -7 to
	/// 6 degrees. The card then flips face up over the same time.
	/// </summary>
	public IEnumerator PlaceCardFromOtherPlayer (Vector3 _endPosition, float scale, float moveTime) {	
		SoundManager.Instance.PlayShoveSound();
		yield return StartCoroutine (GoToPositionWithScale (_endPosition, scale, moveTime, Random.Range(-7,7)));
		yield return StartCoroutine (RotateToShowAnimation (moveTime));

	}

	/// <summary>
	/// Same as PlaceCardFromOtherPlayer but with no tilt.
	/// </summary>
	public IEnumerator PutCardToSetHokm (Vector3 _endPosition, float scale, float moveTime) {	
		SoundManager.Instance.PlayShoveSound();
		yield return StartCoroutine (GoToPositionWithScale (_endPosition, scale, moveTime, 0.0f));
		yield return StartCoroutine (RotateToShowAnimation (moveTime));

	}

	public IEnumerator PutCardToHand (Vector3 _endPosition, float scale, float moveTime, float endRotation = 0.0f) {
		SoundManager.Instance.PlayShoveSound();
		yield return StartCoroutine (GoToPositionWithScale (_endPosition, scale, moveTime, endRotation));
		yield return StartCoroutine (RotateToShowAnimation (moveTime));
	}

	/// <summary>
	/// With moveTime &gt; 0, computes per-second rates for position, scale and z rotation and lets
	/// Update animate them, then snaps to the exact targets after waiting. With moveTime ≤ 0 it
	/// jumps straight to the end state.
	/// </summary>
	public IEnumerator GoToPositionWithScale (Vector3 _endPosition, float scale, float moveTime, float endRotation = 0.0f) {
		if (moveTime > 0.0f) {
			isInGoToPosition = true;

			firstPosition = _transform.position;
			targetPosition = _endPosition;

			Vector3 _v = transform.localScale;
			targetScale = scale;
			// Only x scale is read for the current size, and y is assumed to match.
			co_drawScale = (scale - _v.x) / moveTime;

			_moveTime = moveTime;
			co_x = (targetPosition.x - firstPosition.x) / moveTime;
			co_y = (targetPosition.y - firstPosition.y) / moveTime;

			// Angles above 310 are shifted down by 360 so the turn takes the short way. For
			// example, from 350 to 0, the start becomes -10 and the card turns +10° instead of
			// -350°.
			if (endRotation > 310.0f)
				endRotation -= 360.0f;

			float _firstRotation = _transform.eulerAngles.z;

			if (_firstRotation > 310.0f)
				_firstRotation -= 360.0f;

			co_rotate = (endRotation - _firstRotation) / moveTime;
			yield return new WaitForSeconds (moveTime);

			isInGoToPosition = false;

			// Final values are set directly, so any per-frame rounding error is discarded.
			_transform.position = targetPosition;
			targetRotation = _transform.eulerAngles;
			targetRotation.z = endRotation;
			_transform.eulerAngles = targetRotation;

			_tempScale = _transform.localScale;
			_tempScale.x = targetScale;
			_tempScale.y = targetScale;
			_transform.localScale = _tempScale;
		} else {
			targetScale = scale;
			transform.position = _endPosition;

			_tempScale = _transform.localScale;
			_tempScale.x = targetScale;
			_tempScale.y = targetScale;
			print (targetScale);
			_transform.localScale = _tempScale;

			_tempRotation = _transform.eulerAngles;
			_tempRotation.z = endRotation;
			transform.eulerAngles = _tempRotation;

		}
	}

	public void RotateToFront () {
		back.gameObject.SetActive (false);
	}

	public void RotateToBack () {
		back.gameObject.SetActive (true);
	}

	/// <summary>
	/// A two-half flip. In the first half the card rises by 0.3 in x and y, grows 10% and turns
	/// +90° about y. At the edge-on midpoint the back is hidden. In the second half it turns back
	/// and returns. Example: animTime 0.4 gives halves of 0.2 s, a rotation rate of 450°/s and an x
	/// rate of 1.5/s. A time of 0 or less only hides the back.
	/// </summary>
	public IEnumerator RotateToShowAnimation (float _animTime) {
		if (_animTime > 0.0f) {
			firstPosition = _transform.position;
			targetPosition = _transform.position;
			targetPosition.x += 0.3f;
			targetPosition.y += 0.3f;

			firstScale = _transform.localScale.x;
			firstZRotation = _transform.eulerAngles.z;
			targetScale = firstScale + firstScale * 0.1f;


			co_x = (targetPosition.x - firstPosition.x) / (_animTime / 2.0f);
			co_y = (targetPosition.y - firstPosition.y) / (_animTime / 2.0f);
			co_drawScale = (targetScale - firstScale) / (_animTime / 2.0f);

			co_rotate = 90.0f / (_animTime / 2.0f);

			// _moveTime gets the full time while each half waits only half of it, so normally the
			// coroutine, not Update's snap, ends each half.
			_moveTime = _animTime;
			isInRotateMammad1 = true;
			isInRotateMammad2 = false;

			yield return new WaitForSeconds (_animTime / 2.0f);

			isInRotateMammad1 = false;



			RotateToFront();


			targetPosition = firstPosition;
			targetScale = firstScale;

			// Rates are measured from the card's current transform, so the second half lands on
			// the start values even if the first half overshot.
			co_x = (targetPosition.x - _transform.position.x) / (_animTime / 2.0f);
			co_y = (targetPosition.y - _transform.position.y) / (_animTime / 2.0f);
			co_drawScale = (targetScale - _transform.localScale.x) / (_animTime / 2.0f);

			co_rotate = - (90.0f / (_animTime / 2.0f));
			_moveTime = _animTime;
			isInRotateMammad2 = true;
			yield return new WaitForSeconds (_animTime / 2.0f);
			isInRotateMammad2 = false;

			// x and y rotation return to zero, and z returns to the angle saved at the start.
			_tempRotation = Vector3.zero;
			_tempRotation.z = firstZRotation;
			_transform.eulerAngles = _tempRotation;


			_transform.position = firstPosition;
			_tempScale = _transform.localScale;
			_tempScale.x = firstScale;
			_tempScale.y = firstScale;
			_tempScale.z = firstScale;
			_transform.localScale = _tempScale;
		} else {
			RotateToFront ();
		}
	}

	/// <summary>
	/// Mirrors RotateToShowAnimation but shows the back at the midpoint. Its final reset does not
	/// set z scale.
	/// </summary>
	public IEnumerator RotateToBackAnimation (float _animTime) {

		if (_animTime > 0.0f) {
			firstPosition = _transform.position;
			targetPosition = _transform.position;
			targetPosition.x += 0.3f;
			targetPosition.y += 0.3f;

			firstScale = _transform.localScale.x;
			firstZRotation = _transform.eulerAngles.z;
			targetScale = firstScale + firstScale * 0.1f;


			co_x = (targetPosition.x - firstPosition.x) / (_animTime / 2.0f);
			co_y = (targetPosition.y - firstPosition.y) / (_animTime / 2.0f);
			co_drawScale = (targetScale - firstScale) / (_animTime / 2.0f);

			co_rotate = 90.0f / (_animTime / 2.0f);

			_moveTime = _animTime;
			isInRotateMammad1 = true;
			isInRotateMammad2 = false;

			yield return new WaitForSeconds (_animTime / 2.0f);

			isInRotateMammad1 = false;
			RotateToBack();

			targetPosition = firstPosition;
			targetScale = firstScale;

			co_x = (targetPosition.x - _transform.position.x) / (_animTime / 2.0f);
			co_y = (targetPosition.y - _transform.position.y) / (_animTime / 2.0f);
			co_drawScale = (targetScale - _transform.localScale.x) / (_animTime / 2.0f);

			co_rotate = - (90.0f / (_animTime / 2.0f));
			_moveTime = _animTime;
			isInRotateMammad2 = true;
			yield return new WaitForSeconds (_animTime / 2.0f);
			isInRotateMammad2 = false;

			_tempRotation = Vector3.zero;
			_tempRotation.z = firstZRotation;
			_transform.eulerAngles = _tempRotation;


			_transform.position = firstPosition;
			_tempScale = _transform.localScale;
			_tempScale.x = firstScale;
			_tempScale.y = firstScale;
			_transform.localScale = _tempScale;
		} else {
			RotateToBack ();
		}
	}

	/// <summary>
	/// Returns the card's rank for comparison under the current game type. Hokm uses number as is.
	/// Naras reverses it with 12 - number, so 0 becomes 12. Taknaras keeps 12 on top and reverses
	/// the rest with 11 - number, so 0 becomes 11 and 11 becomes 0. With no GameManager the raw
	/// number is used.
	/// </summary>
	public int getNumber()
	{
        if (GameManager.Instance == null)
            return number;
		if(GameManager.Instance.gameType == GameType.hokm)
		{
			return number;
		}else if(GameManager.Instance.gameType == GameType.naras)
		{
			return 12 - number;
		}else if(GameManager.Instance.gameType == GameType.taknaras)
		{
			if(number == 12)
			{
				return 12;
			}else
			{
				return 11 - number;
			}
		}
		return number;
	}

	/// <summary>
	/// A trump (hokm suit) beats any non-trump. Within the same suit, the higher getNumber wins.
	/// For two different non-trump suits, this card wins only if it follows the suit of the first
	/// field card. For example, if the first card is hearts, a heart beats a club that is played
	/// after it.
	/// </summary>
	public bool bigger(Card c)
	{
		if (type == GameManager.Instance.hokm && c.type != GameManager.Instance.hokm)
			return true;

		if (c.type == GameManager.Instance.hokm && type != GameManager.Instance.hokm)
			return false;

		if (type == c.type) {
			return getNumber () > c.getNumber ();
		} else if (type == GameManager.Instance.fieldCards [0].type) {
			return true;
		}

		return false;
	}
}
