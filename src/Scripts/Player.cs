using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
	public int id;
	public List<Card> cards = new List<Card>();
	public List<Card> rafte = new List<Card>();
	public bool[] nadare = new bool[4];
	public AI ai = new AI();

	public bool HasCardWithType(CardType type)
	{
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i].type == type)
				return true;
		}
		return false;
	}

	// A count for each CardType value, None included.
	public int[] numOfTypes()
	{
		int[] result = new int[5];
		for (int i = 0; i < cards.Count; i++)
			result[(int)cards[i].type]++;
		return result;
	}

	// Holds no card of that type, but holds a hokm card to cut it.
	public bool Miborre(CardType type)
	{
		return !HasCardWithType(type) && HasCardWithType(GameManager.Instance.hokm);
	}
}
