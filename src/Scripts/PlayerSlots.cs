/*
 * Only holds a public Transform array, set from outside.
 */
using UnityEngine;

public class PlayerSlots : MonoBehaviour
{
	public Transform[] slots;
}
