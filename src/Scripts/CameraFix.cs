/*
 * Fits the orthographic camera so a fixed world width spans the screen, and jitters the camera
 * around its starting position when asked. Start turns the width and timeDuration into per-second
 * rates, stores the start position, sets the camera size and then disables the component so the
 * empty Update never runs. CanChange reports whether any of four move flags is set. ShakeCamera
 * offsets the camera from the stored start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraFix : MonoBehaviour
{
	public float fixedWidth;
	public float currentWidth;
	public float zoomWidth;
	public float height;
	public float x;
	public bool isInZoom;
	public bool isInMoveToUp;
	public bool isInZoomBack;
	public bool isInMoveToDown;
	public bool isInMoveToCenterFromDown;
	public bool isInMoveToCenterFromUp;
	public bool isGameScene;
	public bool endOfGame = true;
	public float timeDuration;
	public float zoomSpeed;
	public float moveSpeed;
	public Vector3 firstPosition;
	public float temp;
	public float co_x;
	public float co_y;
	public float co_z;
	public Vector3 tempPosition;

	void Start ()
	{
		// Per-second rates are the absolute distance divided by timeDuration, so timeDuration must
		// be nonzero for them to be finite.
		co_x = Mathf.Abs(x/timeDuration);
		co_y = Mathf.Abs(height/timeDuration);
		co_z = Mathf.Abs((fixedWidth - zoomWidth)/timeDuration);
		// The zoom starts at the fixed width.
		currentWidth = fixedWidth;
		// ShakeCamera offsets from this stored position and returns the camera to it at the end.
		firstPosition = transform.position;
       
		// Orthographic size is half the visible height, and the height is width divided by aspect.
		// For example, width 10 at aspect 16/9 gives height 5.625 and a size of 2.8125.
		Camera.main.orthographicSize = (currentWidth/Camera.main.aspect)*(0.5f) ;
		if(!isGameScene)
		{
			// The screen setup is only done here outside the game scene.
			MainManager.Instance.SetScreen();
		}
		// Start still runs once. Disabling the component only stops Update.
		enabled = false;
	}


	void Update ()
	{
        
	}

	/// <summary>
	/// Only the four move flags block a change. The zoom flags are not checked.
	/// </summary>
	public bool CanChange()
	{
		if(isInMoveToCenterFromDown || isInMoveToCenterFromUp ||isInMoveToDown || isInMoveToUp)
		{
			return false;
		}else
		{
			return true;
		}
	}
	public void print222(string s)
	{

	}


	/// <summary>
	/// Plays the impact sound, then moves the camera to ten random points within ±0.15 of
	/// firstPosition in x and y, holding each for 0.015 s, about 0.15 s in all. Each offset is
	/// taken from firstPosition rather than from the current position, so the jitter never drifts.
	/// z is never changed.
	/// </summary>
	public IEnumerator ShakeCamera ()
	{
		SoundManager.Instance.StartImpactSound();    
		Vector3 _v = firstPosition;
        
		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);

		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;

		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;

		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		_v = firstPosition;

		_v.x += Random.Range (-0.15f, 0.15f);
		_v.y += Random.Range (-0.15f, 0.15f);

		transform.position = _v;
        
		yield return new WaitForSeconds (0.015f);
		// Returns the camera exactly to where Start found it.
		transform.position = firstPosition;
	}
}
