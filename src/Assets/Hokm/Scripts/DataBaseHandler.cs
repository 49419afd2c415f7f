/*
 * Saves and restores a card game's state through PlayerPrefs, with every key name taken from the
 * public string fields set on the component. Cards are written as tokens of suit code, owner tag
 * and number, such as de/p2/5*. A player's whole hand is replaced at once, while field and
 * won-card tokens are appended one at a time. LoadData reads those strings back and gives the
 * matching objects from GameManager's card list to player hands, the field and the won piles, so a
 * saved game must have been written through the Set and Add calls before it is restored. Scores,
 * results, trump, turn and options are stored as small ints or digit strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataBaseHandler : MonoBehaviour 
{
	public string hasResumeString;
	/// <summary>
	/// Key of each player's hand string, indexed by player id; SetHandCards and LoadData index it
	/// directly, and LoadData reads entries 0 to 3, so it needs at least four entries.
	/// </summary>
	public string[] playerHandCardsString;
	/// <summary>
	/// Keys of the two won-card piles: index 0 holds cards added with isOwn true, index 1 all other
	/// won cards.
	/// </summary>
	public string[] playerWinCardsString;
	/// <summary>
	/// Prefix of the name keys; SetPlayerName and GetPlayerName append the player id to it.
	/// </summary>
	public string playerNameString;
	public string hokmString;
	public string hokmPlayerString;
	public string currentPlayerString;
	/// <summary>
	/// Key of the score string, which holds one digit per side.
	/// </summary>
	public string scorePlayersString;
	public string fieldCardString;
	public string resultString;
	public string difString;

	/// <summary>
	/// Scratch strings shared by the serialising methods; each method resets or reloads them before
	/// use.
	/// </summary>
	string tempString;
	string tempString2;

	/// <summary>
	/// Buffer that GetSampleCard fills on every call.
	/// </summary>
	SampleCard sc = new SampleCard();

	private static DataBaseHandler _instance = null;
	public static DataBaseHandler Instance
	{
		get
		{
			return _instance;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// The first instance to run Start becomes Instance and later ones leave it unchanged;
		// until some Start has run, Instance is null.
		if (_instance == null)
		{
			_instance = this;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetResumeOn()
	{
		PlayerPrefs.SetInt(hasResumeString , 1);
		PlayerPrefs.Save();
	}

	public void SetResumeOff()
	{
		PlayerPrefs.SetInt(hasResumeString , 0);
		PlayerPrefs.Save();
	}

	public bool HasResume()
	{
		// Only a stored value of exactly 1 counts as a saved game; a missing key reads as 0 and
		// gives false.
		if (PlayerPrefs.GetInt(hasResumeString,  0) == 1)
			return true;
		else
			return false;
	}


	/// <summary>
	/// Blanks the hand, won, trump, trump-holder, turn, score, field and result keys, leaving the
	/// resume flag, player names, difficulty and AI keys as they were.
	/// </summary>
	public void ResetAllGameDB()
	{
		for (int i = 0; i < playerHandCardsString.Length; i++) 
		{
			PlayerPrefs.SetString(playerHandCardsString[i] , string.Empty);
		}
		for (int i = 0; i < playerWinCardsString.Length; i++) 
		{
			PlayerPrefs.SetString(playerWinCardsString[i] , string.Empty);
		}
		PlayerPrefs.SetString(hokmString , string.Empty);
		PlayerPrefs.SetString(hokmPlayerString , string.Empty);
		PlayerPrefs.SetString(currentPlayerString , string.Empty);
		PlayerPrefs.SetString(scorePlayersString , string.Empty);
		PlayerPrefs.SetString(fieldCardString , string.Empty);
		PlayerPrefs.SetString(resultString , string.Empty);
	}

	/// <summary>
	/// Rebuilds player id's whole hand as one string and overwrites the old one; the owner tag
	/// comes from id, not from each card. For example, a five of Del and a nine of Pik for id 2
	/// give de/p2/5*pi/p2/9*. A suit outside the four cases writes no suit code.
	/// </summary>
	public void SetHandCards(List<Card> cards , int id)
	{
		tempString2 = string.Empty;
		for (int i = 0; i < cards.Count; i++) 
		{
			tempString = string.Empty;
			switch (cards[i].type)
			{
			case CardType.Del:
				tempString += "de/";
				break;
			case CardType.Pik:
				tempString += "pi/";
				break;
			case CardType.Khesht:
				tempString += "ke/";
				break;
			case CardType.Khaj:
				tempString += "ka/";
				break;
			default:
				break;
			}
			tempString += "p" + id + "/";
			tempString += cards[i].number + "*";
			tempString2 += tempString;

		}
		print (playerHandCardsString[id] + ":" + tempString2);
		PlayerPrefs.SetString(playerHandCardsString[id] , tempString2);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Appends one token to won pile 0 when isOwn is true, otherwise to pile 1, so each pile keeps
	/// the order in which its cards were won. The owner tag comes from card.player.id; an id
	/// outside 0 to 3 adds no tag.
	/// </summary>
	public void AddCardToWin(bool isOwn , Card card)
	{
		tempString = string.Empty;
		switch (card.type)
		{
		case CardType.Del:
			tempString += "de/";
			break;
		case CardType.Pik:
			tempString += "pi/";
			break;
		case CardType.Khesht:
			tempString += "ke/";
			break;
		case CardType.Khaj:
			tempString += "ka/";
			break;
		default:
			break;
		}
		switch (card.player.id)
		{
		case 0:
			tempString += "p0/";
			break;
		case 1:
			tempString += "p1/";
			break;
		case 2:
			tempString += "p2/";
			break;
		case 3:
			tempString += "p3/";
			break;
		default:
			break;
		}
		tempString += card.number + "*";
		if (isOwn)
		{
			tempString2 = PlayerPrefs.GetString(playerWinCardsString[0] , string.Empty);
			tempString2 += tempString;
			print (playerWinCardsString[0] + ":" + tempString2);
			PlayerPrefs.SetString(playerWinCardsString[0] , tempString2);
		}

		else
		{
			tempString2 = PlayerPrefs.GetString(playerWinCardsString[1] , string.Empty);
			tempString2 += tempString;
			print (playerWinCardsString[1] + ":" + tempString2);
			PlayerPrefs.SetString(playerWinCardsString[1] , tempString2);

		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Appends one token to the single field string. Both branches do the same thing, so isOwn does
	/// not change what is stored.
	/// </summary>
	public void AddCardToField(bool isOwn , Card card)
	{
		tempString = string.Empty;
		switch (card.type)
		{
		case CardType.Del:
			tempString += "de/";
			break;
		case CardType.Pik:
			tempString += "pi/";
			break;
		case CardType.Khesht:
			tempString += "ke/";
			break;
		case CardType.Khaj:
			tempString += "ka/";
			break;
		default:
			break;
		}
		switch (card.player.id)
		{
		case 0:
			tempString += "p0/";
			break;
		case 1:
			tempString += "p1/";
			break;
		case 2:
			tempString += "p2/";
			break;
		case 3:
			tempString += "p3/";
			break;
		default:
			break;
		}
		tempString += card.number + "*";
		if (isOwn)
		{
			tempString2 = PlayerPrefs.GetString(fieldCardString , string.Empty);
			tempString2 += tempString;
			// Logs only the new token, not the whole field string.
			print (fieldCardString + ":" + tempString);
			PlayerPrefs.SetString(fieldCardString , tempString2);
		}

		else
		{
			tempString2 = PlayerPrefs.GetString(fieldCardString , string.Empty);
			tempString2 += tempString;
			print (fieldCardString + ":" + tempString);
			PlayerPrefs.SetString(fieldCardString , tempString2);

		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clears the two won-card piles; the hand strings are not touched.
	/// </summary>
	public void ResetHandCards()
	{
		PlayerPrefs.SetString(playerWinCardsString[0] , string.Empty);
		PlayerPrefs.SetString(playerWinCardsString[1] , string.Empty);

		PlayerPrefs.Save();
	}
	public void ResetFieldCards()
	{
		PlayerPrefs.SetString(fieldCardString , string.Empty);

		PlayerPrefs.Save();
	}

	public void SetScore(int p1 , int p2)
	{
		// Joins both numbers with no separator: SetScore(3, 5) stores 35.
		tempString = p1 + "" + p2;
		print(scorePlayersString + ":" + tempString);
		PlayerPrefs.SetString(scorePlayersString , tempString);
		PlayerPrefs.Save();
	}

	public int GetScore(int pn)
	{
		// Reads the single character at position pn, so pn is 0 or 1 and each stored value must be
		// one digit. After SetScore(12, 3) the string is 123, and GetScore(1) returns 2. With
		// nothing saved, the default 00 gives 0.
		char scoreChar = PlayerPrefs.GetString(scorePlayersString  , "00")[pn];
		return (int)char.GetNumericValue(scoreChar);
		
	}

	public void SetResult(int p1 , int p2)
	{
		// Uses the same two-digit layout as SetScore, under its own key.
		tempString = p1 + "" + p2;
		print(resultString + ":" + tempString);
		PlayerPrefs.SetString(resultString , tempString);
		PlayerPrefs.Save();
	}

	public int GetResult(int pn)
	{
		char resultChar = PlayerPrefs.GetString(resultString  , "00")[pn];
		return (int)char.GetNumericValue(resultChar);

	}
	

	public void SetHokmPlayer(int id)
	{
		print(hokmPlayerString + ":" + id);
		PlayerPrefs.SetInt(hokmPlayerString , id);
		PlayerPrefs.Save();

	}

	public int GetHokmPlayer()
	{
		return PlayerPrefs.GetInt(hokmPlayerString , 0);
	}

	public void SetHokm(int id)
	{
		print(hokmString + ":" + id);
		PlayerPrefs.SetInt(hokmString , id);
		PlayerPrefs.Save();
		
	}

	public CardType GetHokm()
	{
		// Maps the stored int back to a suit: 0 Del, 1 Pik, 2 Khesht, 3 Khaj, anything else None.
		// With no key saved it gives Del.
		switch (PlayerPrefs.GetInt(hokmString ,0	))
		{
		case 0:
			return CardType.Del;
		case 1:
			return CardType.Pik;
		case 2:
			return CardType.Khesht;
		case 3:
			return CardType.Khaj;
		default: return CardType.None;
		}
	}

	public void SetCurrentPlayer(int id)
	{
		print(currentPlayerString + ":" + id);
		PlayerPrefs.SetInt(currentPlayerString , id);
		PlayerPrefs.Save();

	}
	public int GetCurrentPlayer()
	{
		return PlayerPrefs.GetInt(currentPlayerString ,0);
	}

	public void SetPlayerName(int id , string name)
	{
		print(playerNameString + " , " + id + ":" + name);
		// The key is the prefix with the id appended, so each player's name is stored separately.
		PlayerPrefs.SetString(playerNameString+id , name);
		PlayerPrefs.Save();
	}

	public string GetPlayerName(int id)
	{
		return PlayerPrefs.GetString(playerNameString+id , string.Empty);
	}

	public void LoadData()
	{
		// Works on a copy of allCards so that a matched card is removed and cannot be claimed
		// again by a later string. Hands are read for players 0 to 3, then the field, then the two
		// won piles. Each card's player is set from its token; hand cards join that player's
		// cards, field cards join fieldCards, and won cards join rafte of player 0 or 1 according
		// to the pile.
		List<Card> tempAllCards = new List<Card>();
		tempAllCards.AddRange(GameManager.Instance.allCards);

		print("goooooooooooooooooooooooooooo");
	
		SampleCard sc;

		string items = PlayerPrefs.GetString(playerHandCardsString[0] , string.Empty);
		// Splitting on * leaves an empty last piece after the trailing separator: de/p0/5*pi/p0/9*
		// gives de/p0/5, pi/p0/9 and an empty string, and the check below skips that empty piece.
		string[] cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] ==string.Empty)
				continue;

			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				// A card matches on suit and number alone; the owner tag only decides where the
				// card goes.
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					sc.player.cards.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}
		items = PlayerPrefs.GetString(playerHandCardsString[1] , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] == string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					sc.player.cards.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}	
		items = PlayerPrefs.GetString(playerHandCardsString[2] , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] == string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					sc.player.cards.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}
		items = PlayerPrefs.GetString(playerHandCardsString[3] , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] == string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					sc.player.cards.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}

		// Field cards keep the owner from their token but are not added to any hand.
		items = PlayerPrefs.GetString(fieldCardString , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] ==string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					GameManager.Instance.fieldCards.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}

		// Won cards are listed under player 0 or 1 by pile, whatever owner tag each token carries.
		items = PlayerPrefs.GetString(playerWinCardsString[0] , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] == string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					GameManager.Instance.players[0].rafte.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}
		items = PlayerPrefs.GetString(playerWinCardsString[1] , string.Empty);
		cards = items.Split('*');
		for (int i = 0; i < cards.Length; i++) 
		{
			if (cards[i] == string.Empty)
				continue;
			
			sc = GetSampleCard(cards[i]);
			for (int k = 0; k < tempAllCards.Count; k++) 
			{
				if (tempAllCards[k].type == sc.type && tempAllCards[k].number == sc.number)
				{
					tempAllCards[k].player = sc.player;
					GameManager.Instance.players[1].rafte.Add(tempAllCards[k]);
					tempAllCards.RemoveAt(k);
				}
			}
		}
	}


	public void SetDifficulity(int d)
	{
		PlayerPrefs.SetInt(difString , d);
		PlayerPrefs.Save();
	}

	public int GetDifficulity()
	{
		// No default is passed, so a missing key reads as 0.
		return PlayerPrefs.GetInt(difString);
	}



	/// <summary>
	/// Parses one token of the form suit/owner/number; for example, ke/p1/7 gives Khesht,
	/// players[1] and 7. Any suit code other than de, pi or ke becomes Khaj, and any owner tag
	/// other than p0 to p2 becomes player 3. A token with fewer than three parts fails when
	/// indexed, and a non-numeric number makes int.Parse throw.
	/// </summary>
	public SampleCard GetSampleCard(string s)
	{

		CardType type = CardType.None;
		int number = 2;
		Player pl = GameManager.Instance.players[0];

		string[] datas = s.Split('/');
		if (datas[0] == "de")
			type = CardType.Del;
		else if (datas[0] == "pi")
			type = CardType.Pik;
		else if (datas[0] == "ke")
			type = CardType.Khesht;
		else
			type = CardType.Khaj;

		if (datas[1] == "p0")
			pl = GameManager.Instance.players[0];
		else if (datas[1] == "p1")
			pl = GameManager.Instance.players[1];
		else if (datas[1] == "p2")
			pl = GameManager.Instance.players[2];
		else
			pl = GameManager.Instance.players[3];
		number = int.Parse(datas[2]);
		sc.type = type;
		sc.player = pl;
		sc.number = number;
		return sc;
	}

	public int GetMaxOfCards(int index)
	{
		// Keys are built from the index, such as MaxOfCards3; a missing key gives 12.
		return PlayerPrefs.GetInt("MaxOfCards" + index , 12);
	}
	public void SetMaxOfCards(int index , int num)
	{
		PlayerPrefs.SetInt("MaxOfCards" + index , num);
		PlayerPrefs.Save();
	}

	public int GetTypesGone(int index)
	{
		// A missing key also gives 12 here.
		return PlayerPrefs.GetInt("TypesGone" + index , 12);
	}

	public void SetTypesGone(int index , int num)
	{
		PlayerPrefs.SetInt("TypesGone" + index , num);
		PlayerPrefs.Save();
	}
	public int GetNadare(int index , int pid)
	{
		// The key joins the index and player id, such as Nadare2:3. The stored value is 1 for true
		// and 0 for false, returned as an int.
		return PlayerPrefs.GetInt("Nadare" + index + ":" + pid , 0);
	}
	public void SetNadare(int index , int pid , bool nad)
	{
		PlayerPrefs.SetInt("Nadare" + index + ":" + pid , nad ? 1 : 0);
		PlayerPrefs.Save();
	}

	public int GetAIHokmLazem()
	{
		// Returns the 1 or 0 written by SetAIHokmLazem, and 0 when it was never set.
		return PlayerPrefs.GetInt("HokmLazem" , 0);
	}
	public void SetAIHokmLazem(bool hl)
	{
		PlayerPrefs.SetInt("HokmLazem" , hl ? 1 : 0);
		PlayerPrefs.Save();
	}
}
