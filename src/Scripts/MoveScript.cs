/*
 * Coroutine moving the object linearly from its current position, x scale and z rotation to the
 * targets over moveTime seconds, ending exactly on them; y scale follows x.
 */
using System.Collections;
using UnityEngine;

public class MoveScript : MonoBehaviour
{
	public IEnumerator GoToPositionWithScale(Vector3 _endPosition, float scale, float moveTime, float endRotation = 0.0f)
	{
		Vector3 firstPosition = transform.position;
		float firstScale = transform.localScale.x;
		float firstRotation = transform.eulerAngles.z;
		Vector3 _v;

		for (float time = 0.0f; ; time += Time.deltaTime)
		{
			// A moveTime of 0 or less finishes in the first step; moveTime 0.5 at time 0.25 gives
			// part 0.5, the halfway point.
			float part = moveTime > 0.0f ? System.Math.Min(time / moveTime, 1.0f) : 1.0f;
			transform.position = firstPosition + part * (_endPosition - firstPosition);
			_v = transform.localScale;
			_v.x = firstScale + part * (scale - firstScale);
			_v.y = _v.x;
			transform.localScale = _v;
			_v = transform.eulerAngles;
			_v.z = firstRotation + part * (endRotation - firstRotation);
			transform.eulerAngles = _v;
			if (part >= 1.0f)
				yield break;
			yield return null;
		}
	}
}
