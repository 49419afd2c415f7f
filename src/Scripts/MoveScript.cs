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

		for (float time = 0.0f; time < moveTime; time += Time.deltaTime)
		{
			float part = time / moveTime;
			transform.position = firstPosition + part * (_endPosition - firstPosition);
			_v = transform.localScale;
			_v.x = firstScale + part * (scale - firstScale);
			_v.y = _v.x;
			transform.localScale = _v;
			_v = transform.eulerAngles;
			_v.z = firstRotation + part * (endRotation - firstRotation);
			transform.eulerAngles = _v;
			yield return null;
		}

		transform.position = _endPosition;
		_v = transform.localScale;
		_v.x = scale;
		_v.y = scale;
		transform.localScale = _v;
		_v = transform.eulerAngles;
		_v.z = endRotation;
		transform.eulerAngles = _v;
	}
}
