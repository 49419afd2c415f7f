/*
 * Runs a four-seat card game in which seats 1 to 3 are AI players. It covers dealing, choosing the
 * `hokm` type, playing tricks, scoring hands and ending the game. Start launches IStartGameFirst,
 * which either rebuilds a saved hand through DataBaseHandler or picks names and a first `hokm`
 * seat, then hands off to IStartGame to shuffle, deal and wait for the choice. Play then loops
 * through PlaceCard and GoToNextPlayer, and every fourth card also runs CalculateTurn;
 * SampleAIAction moves for seats 1 to 3. Nearly every state change is mirrored into
 * DataBaseHandler so a hand can be resumed, while the turn fields and gameLock decide when the
 * human may act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class GameManager : MonoBehaviour
{
  /// <summary>
  /// Set in Awake, so it stays null until this object has awoken; a second GameManager would
  /// replace it.
  /// </summary>
  public static GameManager Instance { get { return _instance; } }
  static GameManager _instance = null;

  public GameObject hokmPanelWithSaras;
  public GameObject hokmPanelWithoutSaras;

  /// <summary>
  /// Reset to none at the start of each hand and set by SelectHokm; the wait loop in IStartGame
  /// also ends when this becomes saras, naras or taknaras.
  /// </summary>
  public GameType gameType = GameType.none;
  public bool isStartLastDast;
  public bool isDontHaveAddForLastDast;
  public GameObject videoLosePanel;
  /// <summary>
  /// The current hand's `hokm` type. It stays None until chosen and for the saras, naras and
  /// taknaras game types. CalculateTurn ranks any card of this type above the led type.
  /// </summary>
  public CardType hokm = CardType.None;
  /// <summary>
  /// When true, IStartGame stops waiting for a choice and deals a fresh hand instead of continuing.
  /// </summary>
  public bool isReshuffleWithTapsell;
  public GameObject videoPanel;
  public GameObject videoButton;
  /// <summary>
  /// Follow-the-led-type rule for the local seat. A card is allowed on an empty field, when it
  /// matches the type of fieldCards[0], or when players[0] holds no card of the led type. E.g. with
  /// Del led and a Del in hand, a Pik is refused.
  /// </summary>
  public bool CanPlaceCard(Card card)
  {
    if (fieldCards.Count==0)
      return true;
    if (fieldCards[0].type == card.type)
      return true;
    if (fieldCards[0].type != card.type && !players[0].HasCardWithType(fieldCards[0].type)) 
      return true;
    return false;
  }
  /// <summary>
  /// True while a trick is resolved or seat 0's played card animates; CanPlay refuses human input
  /// while it is set.
  /// </summary>
  public bool gameLock;
  public Transform adTransform;
  /// <summary>
  /// CalculateTurn appends the cards of every completed trick here.
  /// </summary>
  public List<Card> rafte = new List<Card>();
  public GameObject rateDialog;
  public GameObject backPanel;
  public Text team1GameScoreText;
  public Text team2GameScoreText;
  public Text[] names;
  public Image[] tajs;
  public Transform resultDownPanel;
  public Transform upPanel;
  public Transform downPanel;
  public AdadPlugin adad;
  public void DisableAllDrag()
  {
   
  }

  /// <summary>
  /// Indexed by (int)CardType. Holds the highest getNumber still held in any hand for that type,
  /// starting at 12 each hand. PlaceCard lowers it when that top card is played, and -1 means none
  /// are left.
  /// </summary>
  public int[] maxOfCards = new int[4];
  /// <summary>
  /// Counts the cards of each type already played this hand, indexed by (int)CardType and saved
  /// after every play.
  /// </summary>
  public int[] typesGone = new int[4];
  /// <summary>
  /// Hand layouts by hand size: GetHandPosition picks handCardsPositionN for a hand of N cards, so
  /// array N is expected to hold N transforms.
  /// </summary>
  public Transform[] handCardsPosition1;
  public Transform[] handCardsPosition2;
  public Transform[] handCardsPosition3;
  public Transform[] handCardsPosition4;
  public Transform[] handCardsPosition5;
  public Transform[] handCardsPosition6;
  public Transform[] handCardsPosition7;
  public Transform[] handCardsPosition8;
  public Transform[] handCardsPosition9;
  public Transform[] handCardsPosition10;
  public Transform[] handCardsPosition11;
  public Transform[] handCardsPosition12;
  public Transform[] handCardsPosition13;
  public CameraFix cameraScript;

  /// <summary>
  /// Registers the singleton before any Start runs, keeps the screen awake during play and applies
  /// the chosen field background from UserData.
  /// </summary>
  public void Awake()
  {
    _instance = this;
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    back.sprite = UserData.Instance.fieldSprite[UserData.Instance.currentField];
  }
  /// <summary>
  /// speedmultiplier scales the deal, place and collect durations. Fast mode gives 0.2f*0.3 = 0.06
  /// s per dealt card; normal mode gives 0.2f*0.55 = 0.11 s.
  /// </summary>
  void Start()
  {
    shuffeledCards = new List<Card>();
    if (UserData.Instance.isFast)
    {
      speedmultiplier = 0.3f;
    }
    else
    {
      speedmultiplier = 0.55f;
    }
    StartCoroutine(IStartGameFirst());
  }
  public Transform player1CardPositionsParent;
  public GameObject noPic;

  public Transform[] team1ResultPositions;
  public Transform[] team2ResultPositions;

  public Sprite[] hokmImagesSource;

  public Image hokmImage;
  public Transform hokmPlace;

  public bool isGameStarted = false;
  public MoveScript hokmImageMove;
  public Transform[] player1CardPositions;
  public PlayerSlots slots;


  /// <summary>
  /// Replaced in Start, so the value 1 only applies to animations run before Start.
  /// </summary>
  private float speedmultiplier = 1;


  public int lastCardSelectedHandsCardIndex;
  public Vector3 lastItemSelectedFirstPosition;
  public Card lastCardSelected = null;
  public GameObject lastSelectedCardGameObject = null;



  public Card dragCard;
  public Transform dragLastParent;
  public Transform dragParent;

  public bool isPlacedOnSlot = false;
  public bool isFingerDown = false;

  /// <summary>
  /// Human input is accepted only after dealing is done, on seat 0's turn, and while no trick
  /// animation holds gameLock.
  /// </summary>
  public bool CanPlay()
  {
    if (isGameStarted && isOurTurn && !gameLock)
      return true;
    return false;
  }

  /// <summary>
  /// Only active cards of seat 0 can be dragged; PlaceCard clears isActive, so a played card cannot
  /// be picked up again.
  /// </summary>
  public bool CanDrag(Card card)
  {
    if (!card.isActive)
      return false;
    if (card.player == players[0] )
      return true;
    return false;
  }
  public void BoldCard(Card inCard)
  {
  }
  public PlayState playState;

  public int turnNumber = 0;

  /// <summary>
  /// Seat order 0 to 3. Seats 0 and 2 form team 1 and seats 1 and 3 form team 2 wherever tricks and
  /// piles are counted.
  /// </summary>
  public Player[] players;

  public Player hokmPlayer = null;

  /// <summary>
  /// Tricks taken by each team in the current hand; the hand ends when either team reaches 7.
  /// </summary>
  public int team1Score = 0;
  public int team2Score = 0;

  /// <summary>
  /// Points across hands; the game ends when either team reaches 7.
  /// </summary>
  public int team1GameScore = 0;
  public int team2GameScore = 0;
  public int hokmPlayerNumber = 0;

  public Player currentPlayer;

  public bool isGameFinished = false;
  public int currentPlayerNumber;
  /// <summary>
  /// Cards of the current trick in play order, so index 0 is the led card whose type the others
  /// must follow.
  /// </summary>
  public List<Card> fieldCards;
  public bool isOurTurn;
  public Card[] allCards;
  public List<Card> shuffeledCards;

  public Transform[] firstPlayerPlacePositionForHokm;
  public Transform[] firstPlayerHandPositionForHokm;
  Vector3 _v;
  public bool isInDragging;

  /// <summary>
  /// Rebuilds shuffeledCards from allCards, reactivates every card, shuffles them and deals 13
  /// face-down cards to each seat.
  /// </summary>
  public void ShuffelCards()
  {
    shuffeledCards.Clear();
    print(":|");
    for (int i = 0; i < allCards.Length; i++)
    {
      shuffeledCards.Add(allCards[i]);
      allCards[i].isActive = true;
    }


    int rand1, rand2;
    Card temp;

    // Fisher–Yates shuffle from index 51 down: each position swaps with a random index at or below
    // it, so allCards is expected to hold 52 cards. Random.Range with ints excludes its maximum,
    // hence i + 1.
    for (int i = 51; i > 0; i--)
    {
      rand1 = i;
      rand2 = Random.Range(0, i + 1);

      if (rand1 != rand2)
      {
        temp = shuffeledCards[rand1];
        shuffeledCards[rand1] = shuffeledCards[rand2];
        shuffeledCards[rand2] = temp;
      }
    }

    // Seat i takes the consecutive slice i*13 to i*13+12; e.g. seat 2 receives shuffled indices 26
    // to 38.
    for (int i = 0; i < 4; i++)
    {
      players[i].cards = new List<Card>();
      for (int j = 0; j < 13; j++)
      {
        players[i].cards.Add(shuffeledCards[j + i * 13]);
        shuffeledCards[j + i * 13].RotateToBack();
        shuffeledCards[j + i * 13].player = players[i];
      }
    }
  }
  /// <summary>
  /// Unity also reports the Android back button as Escape, so both open the leave-game panel.
  /// </summary>
  public void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      EnableBackPanel();
    }
  }

  bool _isOwn;
  /// <summary>
  /// Moves a finished trick to the winning team's pile. It records each card as won, shrinks all
  /// four to the center, reparents them to the pile slot, flips them and slides them there at scale
  /// 0.4. Each stage starts four animations of equal length and waits only on the fourth.
  /// </summary>
  public IEnumerator FieldCardToPlayer(Player p)
  {
    _isOwn = p == players[0] || p == players[2];

    for (int i = 0; i < fieldCards.Count; i++)
      DataBaseHandler.Instance.AddCardToWin(_isOwn, fieldCards[i]);
    StartCoroutine(fieldCards[0].GoToPositionWithScale(Vector3.zero, fieldCards[0].transform.localScale.x, 0.5f*speedmultiplier, 0));
    StartCoroutine(fieldCards[1].GoToPositionWithScale(Vector3.zero, fieldCards[0].transform.localScale.x, 0.5f*speedmultiplier, 0));
    StartCoroutine(fieldCards[2].GoToPositionWithScale(Vector3.zero, fieldCards[0].transform.localScale.x, 0.5f*speedmultiplier, 0));
    yield return StartCoroutine(fieldCards[3].GoToPositionWithScale(Vector3.zero, fieldCards[0].transform.localScale.x, 0.5f*speedmultiplier, 0));


    // Must run after CalculateTurn has incremented the winner's trick count, because
    // GetResultPosition(p) uses that count minus 1 as the pile slot.
    Transform _t = GetResultPosition(p);
    for (int i = 0; i < 4; i++)
      fieldCards[i].transform.SetParent(_t);

    SoundManager.Instance.PlayShoveSound();
    StartCoroutine(fieldCards[0].RotateToBackAnimation(0.5f*speedmultiplier));
    StartCoroutine(fieldCards[1].RotateToBackAnimation(0.5f*speedmultiplier));
    StartCoroutine(fieldCards[2].RotateToBackAnimation(0.5f*speedmultiplier));
    yield return StartCoroutine(fieldCards[3].RotateToBackAnimation(0.5f*speedmultiplier));

    StartCoroutine(fieldCards[0].GoToPositionWithScale(_t.position, 0.4f, 0.5f*speedmultiplier, _t.eulerAngles.z));
    StartCoroutine(fieldCards[1].GoToPositionWithScale(_t.position, 0.4f, 0.5f*speedmultiplier, _t.eulerAngles.z));
    StartCoroutine(fieldCards[2].GoToPositionWithScale(_t.position, 0.4f, 0.5f*speedmultiplier, _t.eulerAngles.z));
    yield return StartCoroutine(fieldCards[3].GoToPositionWithScale(_t.position, 0.4f, 0.5f*speedmultiplier, _t.eulerAngles.z));
  }
  public Transform fieldParent;
  public bool dropPermision;

  /// <summary>
  /// Sets up the scene. A saved hand is rebuilt when DataBaseHandler reports one; otherwise new
  /// opponent names are drawn and the first `hokm` seat is found before IStartGame deals.
  /// </summary>
  public IEnumerator IStartGameFirst()
  {
    yield return new WaitForSeconds(0.1f);
    isReshuffleWithTapsell = false;
    upPanel.transform.position = firstPlayerHandPositionForHokm[2].position;
    downPanel.transform.position = firstPlayerHandPositionForHokm[0].position;
    resultDownPanel.transform.position = firstPlayerHandPositionForHokm[0].position;
    adTransform.transform.position = firstPlayerHandPositionForHokm[2].position;

    names[0].text = UserData.Instance.username;
    print(DataBaseHandler.Instance.HasResume());
    if (DataBaseHandler.Instance.HasResume())
    {
      names[1].text = DataBaseHandler.Instance.GetPlayerName(1);
      names[2].text = DataBaseHandler.Instance.GetPlayerName(2);
      names[3].text = DataBaseHandler.Instance.GetPlayerName(3);
      team1GameScore = DataBaseHandler.Instance.GetResult(0);
      team2GameScore = DataBaseHandler.Instance.GetResult(1);
      DataBaseHandler.Instance.LoadData();

      hokmImage.gameObject.SetActive(false);
      isGameStarted = true;
      yield return new WaitForSeconds(1);
      player1CardPositionsParent.position = firstPlayerPlacePositionForHokm[0].transform.position;
      hokm = DataBaseHandler.Instance.GetHokm();
      int savedHokm = PlayerPrefs.GetInt(DataBaseHandler.Instance.hokmString, 0);
      // The saved index follows SelectHokm's numbering: 0 to 3 are the suit choices, 4 is saras, 5
      // is naras and anything above is taknaras.
      gameType = savedHokm < 4 ? GameType.hokm : savedHokm == 4 ? GameType.saras : savedHokm == 5 ? GameType.naras : GameType.taknaras;
      hokmPlayer = players[DataBaseHandler.Instance.GetHokmPlayer()];
      hokmPlayerNumber = DataBaseHandler.Instance.GetHokmPlayer();

      // A duration of zero snaps the `hokm` image into place without animating.
      StartCoroutine(SelectHokmAnimation(savedHokm, 0));


      for (int i = 0; i < tajs.Length; i++)
        tajs[i].gameObject.SetActive(false);
      tajs[hokmPlayerNumber].gameObject.SetActive(true);


      currentPlayerNumber = DataBaseHandler.Instance.GetCurrentPlayer();
      currentPlayer = players[currentPlayerNumber];

      UserData.Instance.gameDifficulty = DataBaseHandler.Instance.GetDifficulity();

      // Restores the per-type and per-seat tracking that PlaceCard updates; every seat's hokmlazem
      // is read from the same single stored value.
      for (int i = 0; i < 4; i++)
      {
        maxOfCards[i] = DataBaseHandler.Instance.GetMaxOfCards(i);
        typesGone[i] = DataBaseHandler.Instance.GetTypesGone(i);
        players[i].ai.hokmlazem = DataBaseHandler.Instance.GetAIHokmLazem() != 0;

        for (int j = 0; j < 4; j++)
          players[i].nadare[j] = DataBaseHandler.Instance.GetNadare(i, j) != 0;
      }

      // Each AI learns its own seat, its partner across the table and both neighbours as
      // opponents; for seat 1 that means opponents 2 and 0 and friend 3.
      for (int i = 0; i < players.Length; i++)
      {
        players[i].ai.player = players[i];
        players[i].ai.opponents = new Player[2];
        players[i].ai.opponents[0] = (players[(i + 1) % 4]);
        players[i].ai.friend = players[(i + 2) % 4];
        players[i].ai.opponents[1] = (players[(i + 3) % 4]);
      }

      // Seat 2 is always Hard. Difficulty 0 makes seats 1 and 3 Easy, 1 makes them Normal, and any
      // other value makes them Hard.
      if (UserData.Instance.gameDifficulty == 0)
      {
        players[1].ai.diff = AIDiff.Easy;
        players[2].ai.diff = AIDiff.Hard;
        players[3].ai.diff = AIDiff.Easy;
      }
      else if (UserData.Instance.gameDifficulty == 1)
      {
        players[1].ai.diff = AIDiff.Normal;
        players[2].ai.diff = AIDiff.Hard;
        players[3].ai.diff = AIDiff.Normal;
      }
      else
      {
        players[1].ai.diff = AIDiff.Hard;
        players[2].ai.diff = AIDiff.Hard;
        players[3].ai.diff = AIDiff.Hard;
      }

      team1Score = DataBaseHandler.Instance.GetScore(0);
      team2Score = DataBaseHandler.Instance.GetScore(1);

      team1GameScore = DataBaseHandler.Instance.GetResult(0);
      team2GameScore = DataBaseHandler.Instance.GetResult(1);
      team1GameScoreText.text = team1GameScore.ToString();
      team2GameScoreText.text = team2GameScore.ToString();


      for (int i = 0; i < shuffeledCards.Count; i++)
      {
        _v.x = 0.8f;
        _v.y = 0.8f;
        _v.z = 0.8f;
        shuffeledCards[i].transform.localScale = _v;
        shuffeledCards[i].transform.eulerAngles = Vector3.zero;
        shuffeledCards[i].transform.position = Vector3.zero;
      }





      // Re-lays every hand with zero-length animations, starting from the seat to move. Seat 0's
      // cards go through PutCardToHand and other seats use GoToPositionWithScale.
      int current = currentPlayerNumber;

      for (int i = 0; i < 4; i++)
      {
        for (int j = 0; j < players[current].cards.Count; j++)
        {
          if (current == 0)
          {
            players[current].cards[j].transform.SetParent(slots.slots[j]);
           
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            yield return StartCoroutine(players[current].cards[j].PutCardToHand(player1CardPositions[j].position, 1, 0, player1CardPositions[j].eulerAngles.z));
          }
          else
          {

            players[current].cards[j].transform.SetParent(slots.slots[j]);

         
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            yield return StartCoroutine(players[current].cards[j].GoToPositionWithScale(player1CardPositions[j].position, 1, 0, player1CardPositions[j].eulerAngles.z));
          }
        }

        current++;
        if (current == 4)
          current = 0;
      }

      Transform _t;
      // Rebuilds the trick piles: a team's trick i uses four cards at indices 4i to 4i+3, placed
      // at pile slot i.
      for (int i = 0; i < team1Score; i++)
      {
        _t = GetResultPosition(players[0], i + 1);
        for (int j = 0; j < 4; j++)
        {
          players[0].rafte[j + i * 4].transform.SetParent(_t);
          StartCoroutine(players[0].rafte[j + i * 4].RotateToBackAnimation(0));
          StartCoroutine(players[0].rafte[j + i * 4].GoToPositionWithScale(_t.position, 0.4f, 0, _t.eulerAngles.z));
        }
      }
      for (int i = 0; i < team2Score; i++)
      {
        _t = GetResultPosition(players[1], i + 1);
        for (int j = 0; j < 4; j++)
        {
          players[1].rafte[j + i * 4].transform.SetParent(_t);
          StartCoroutine(players[1].rafte[j + i * 4].RotateToBackAnimation(0));
          StartCoroutine(players[1].rafte[j + i * 4].GoToPositionWithScale(_t.position, 0.4f, 0, _t.eulerAngles.z));
        }
      }

      // Restored field cards are scattered in a region near the seat to move, as PlaceCard does
      // for AI seats, with an extra region for seat 0.
      for (int i = 0; i < fieldCards.Count; i++)
      {
        float minx = -1.3f;
        float maxx = 1.3f;

        float miny = -1.5f;
        float maxy = 2.0f;

        if (currentPlayerNumber == 0)
        {
          minx = -0.5f;
          maxx = 0.5f;
          maxy = 1f;
        }

        if (currentPlayerNumber == 1)
        {
          minx = 0.2f;
          maxy = 0.5f;
          miny = -0.5f;
        }
        else if (currentPlayerNumber == 2)
        {
          minx = -0.5f;
          maxx = 0.5f;
          miny = 1f;

        }
        else if (currentPlayerNumber == 3)
        {

          maxx = -0.2f;
          maxy = 0.5f;
          miny = -0.5f;
        }
        _v.x = Random.Range(minx, maxx);
        _v.y = Random.Range(miny, maxy);
        _v.z = fieldCards[i].transform.position.z;
        yield return StartCoroutine(fieldCards[i].PlaceCardFromOtherPlayer(Vector3.zero + _v, 1, 0));

      }

      // Re-fans all four hands, then SortHandCards snaps them into sorted order.
      for (int i = 0; i < 4; i++)
      {
        StartCoroutine(CorrectHandsCardAfterPlace(i, 0));
      }
      player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[0].position;
      player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[0].eulerAngles;
      SortHandCards();
      // If it is not seat 0's turn, the AI starts moving at once.
      if (currentPlayerNumber == 0)
      {
        isOurTurn = true;
      }
      else
      {
        isOurTurn = false;
        StartCoroutine(SampleAIAction());
      }

      isGameStarted = true;
    }
    else
    {
      // Draws names for seats 1 to 3, redrawing until each differs from every earlier name.
      // allnames must therefore hold enough distinct names apart from the username, or these loops
      // never end.
      names[1].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];
      while (names[1].text == names[0].text)
        names[1].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];
      names[2].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];
      while (names[2].text == names[0].text || names[2].text == names[1].text)
        names[2].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];
      names[3].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];
      while (names[3].text == names[0].text || names[3].text == names[1].text || names[3].text == names[2].text)
        names[3].text = UserData.Instance.allnames[Random.Range(0, UserData.Instance.allnames.Length)];

      DataBaseHandler.Instance.SetPlayerName(1, names[1].text);
      DataBaseHandler.Instance.SetPlayerName(2, names[2].text);
      DataBaseHandler.Instance.SetPlayerName(3, names[3].text);

      hokmImage.gameObject.SetActive(false);
      isGameStarted = false;

      ShuffelCards();
      SoundManager.Instance.StartShuffleSound();
      yield return new WaitForSeconds(1f);
      player1CardPositionsParent.position = firstPlayerPlacePositionForHokm[0].transform.position;
      team1GameScore = 0;
      team2GameScore = 0;
      hokm = CardType.None;

      for (int i = 0; i < shuffeledCards.Count; i++)
      {
        _v.x = 0.8f;
        _v.y = 0.8f;
        _v.z = 0.8f;
        shuffeledCards[i].transform.localScale = _v;
        shuffeledCards[i].transform.position = Vector3.zero;
      }



      // Deals cards one at a time round the table, starting from a random seat, until a card with
      // getNumber() 12 appears. That seat becomes the first `hokm` player and the first to move.
      // Cards dealt here are removed from shuffeledCards, which IStartGame rebuilds by
      // reshuffling.
      int current = Random.Range(0, 4);
      int counter = 0;
      while (true)
      {
        // counter / 4 puts each group of four dealt cards into the same slot.
        shuffeledCards[0].transform.SetParent(slots.slots[counter / 4]);
        counter++;
        SoundManager.Instance.PlayShoveSound();
        yield return StartCoroutine(shuffeledCards[0].PutCardToSetHokm(firstPlayerPlacePositionForHokm[current].position, 1f, 0.2f*speedmultiplier));
        yield return new WaitForSeconds(0.1f*speedmultiplier);
        if (shuffeledCards[0].getNumber() == 12)
        {
          hokmPlayer = players[current];
          hokmPlayerNumber = current;
          DataBaseHandler.Instance.SetHokmPlayer(hokmPlayerNumber);
          DataBaseHandler.Instance.SetCurrentPlayer(hokmPlayerNumber);
          break;
        }
        current++;
        if (current == 4)
          current = 0;

        shuffeledCards.RemoveAt(0);
      }

      // Starts the stored game score at zero.
      DataBaseHandler.Instance.SetResult(0, 0);

      yield return StartCoroutine(IStartGame());
    }

    // Ads start only after the first hand has been set up or resumed.
    if(UserData.Instance.hasAdd)
      StartCoroutine(HandleDownAds());
  }

  public Ananas DownAds;
  public Image DownAdsImage;
  public Canvas DownAdsCanvas;
  /// <summary>
  /// Waits for DownAds to load, then cycles through each Special ad, showing it for 40 s and hiding
  /// it for 10 s. Afterwards it switches to banner ads.
  /// </summary>
  public IEnumerator HandleDownAds()
  {
   
    yield return StartCoroutine( DownAds.StartShowingAds());

    List<int> adsw = new List<int>();
    if (DownAds.adsReady)
    {
      for (int i = 0; i < Ananas.ads.Count; i++)
      {
        if (Ananas.ads[i].type == AdType.Special)
        {
          adsw.Add(i);
        }
      }

      for (int i=0;i<adsw.Count;i++)
      {
        DownAdsCanvas.gameObject.SetActive(true);
        DownAds.currentAd = adsw[i];
        DownAdsImage.sprite = Ananas.ads[adsw[i]].image;
        yield return new WaitForSeconds(40);
        DownAdsCanvas.gameObject.SetActive(false);
        yield return new WaitForSeconds(10);
      }
    }
    adad.EnableBannerAds();
  }
  
  /// <summary>
  /// Starts from the led card and replaces the leader whenever a later card is bigger than it; ties
  /// keep the earlier card.
  /// </summary>
  public Card findStrongestFieldCard()
  {
    Card _temp = fieldCards[0];
    for (int i = 1; i < fieldCards.Count; i++)
    {
      if (fieldCards[i].bigger(_temp))
        _temp = fieldCards[i];
    }
    return _temp;
  }
  /// <summary>
  /// Sets up one hand. It resets per-hand tracking and storage, shuffles, and deals 5 cards per
  /// seat starting from the `hokm` player. After waiting for the choice it deals 4 and then 4 more,
  /// and the `hokm` player leads.
  /// </summary>
  public IEnumerator IStartGame()
  {
    gameType = GameType.none;
    // At 6 points either team is one hand from the 7 that ends the game, so ads 1 and 2 are
    // requested in advance; GoToNextPlayer checks ad 1 before offering the lose video.
    if(team1GameScore==6 || team2GameScore==6)
    {
      AndroidBridge.Instance.requestAd(1, true);
      AndroidBridge.Instance.requestAd(2, true);
    }
    isReshuffleWithTapsell = false;
    isDontHaveAddForLastDast = false;
    isStartLastDast = false;
    for (int i = 0; i < tajs.Length; i++)
      tajs[i].gameObject.SetActive(false);
    tajs[hokmPlayerNumber].gameObject.SetActive(true);
    particle.gameObject.transform.position = tajs[hokmPlayerNumber].gameObject.transform.position;
    particle.Play();

    DataBaseHandler.Instance.ResetFieldCards();
    DataBaseHandler.Instance.ResetHandCards();

    for (int i = 0; i < 4; i++)
    {
      // Every type starts each hand with 12 as its highest outstanding number; PlaceCard lowers it
      // as top cards leave.
      maxOfCards[i] = 12;
      DataBaseHandler.Instance.SetMaxOfCards(i, 12);
      typesGone[i] = 0;
      DataBaseHandler.Instance.SetTypesGone(i, 0);

      players[i].ai.hokmlazem = false;
      DataBaseHandler.Instance.SetAIHokmLazem(false);
      for (int j = 0; j < 4; j++)
      {
        players[i].nadare[j] = false;
        DataBaseHandler.Instance.SetNadare(i, j, false);
      }
    }

    for (int i = 0; i < players.Length; i++)
    {
      players[i].ai.player = players[i];
      players[i].ai.opponents = new Player[2];
      players[i].ai.opponents[0] = (players[(i + 1) % 4]);
      players[i].ai.friend = players[(i + 2) % 4];
      players[i].ai.opponents[1] = (players[(i + 3) % 4]);
      
    }

    if (UserData.Instance.gameDifficulty == 0)
    {
      players[1].ai.diff = AIDiff.Easy;
      players[2].ai.diff = AIDiff.Hard;
      players[3].ai.diff = AIDiff.Easy;
    }
    else if (UserData.Instance.gameDifficulty == 1)     
    {
      players[1].ai.diff = AIDiff.Normal;
      players[2].ai.diff = AIDiff.Hard;
      players[3].ai.diff = AIDiff.Normal;
    }
    else
    {
      players[1].ai.diff = AIDiff.Hard;
      players[2].ai.diff = AIDiff.Hard;
      players[3].ai.diff = AIDiff.Hard;
    }
    DataBaseHandler.Instance.SetDifficulity(UserData.Instance.gameDifficulty);

    isGameFinished = false;

    team1Score = 0;
    team2Score = 0;

    DataBaseHandler.Instance.SetScore(team1Score, team2Score);

    hokmImage.gameObject.SetActive(false);
    isGameStarted = false;
    hokm = CardType.None;
    ShuffelCards();
    for(int i=0;i<shuffeledCards.Count;i++)
    {
      _v.x = 0.8f;
      _v.y = 0.8f;
      _v.z = 0.8f;
      shuffeledCards[i].transform.localScale = _v;
      shuffeledCards[i].transform.eulerAngles = Vector3.zero;
      shuffeledCards[i].transform.position = Vector3.zero;
    }

    // Four passes that wrap at 4 bring current back to hokmPlayerNumber, so the seat that chooses
    // is the one that received the first cards.
    int current = hokmPlayerNumber;

    for (int i = 0; i < 4; i++)
    {
      for (int j = 0; j < 5; j++)
      {
        if (current == 0)
        {
          players[current].cards[j].transform.SetParent(slots.slots[j]);
        
          player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
          player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
          yield return StartCoroutine(players[current].cards[j].PutCardToHand(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
        }
        else
        {
          players[current].cards[j].transform.SetParent(slots.slots[j]);
          
          player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
          player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
          SoundManager.Instance.PlayShoveSound();
          yield return StartCoroutine(players[current].cards[j].GoToPositionWithScale(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
        }
      }

      current++;
      if (current == 4)
        current = 0;
    }


    // Seat 0 chooses through the panel; any other seat chooses at once through its AI.
    if (current == 0)
      EnableHokmPanel();
    else
      yield return StartCoroutine(SelectHokm(players[current].ai.chooseHokm()));
    // Polls every 0.2 s, because the panel's HokmButton sets the choice from outside this
    // coroutine.
    while (true)
    {
      yield return new WaitForSeconds(0.2f);
      if (hokm != CardType.None || gameType==GameType.saras || gameType == GameType.taknaras || gameType==GameType.naras || isReshuffleWithTapsell)
        break;
    }

    // Cards 5 to 8 and then 9 to 12 go to each seat in the same order, so current again ends on
    // the `hokm` player, who leads the first trick.
    if (!isReshuffleWithTapsell)
    {
      for (int i = 0; i < 4; i++)
      {
        for (int j = 5; j < 9; j++)
        {
          if (current == 0)
          {
            players[current].cards[j].transform.SetParent(slots.slots[j]);
          
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            yield return StartCoroutine(players[current].cards[j].PutCardToHand(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
          }
          else
          {
            players[current].cards[j].transform.SetParent(slots.slots[j]);
           
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            SoundManager.Instance.PlayShoveSound();
            yield return StartCoroutine(players[current].cards[j].GoToPositionWithScale(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
          }
        }

        current++;
        if (current == 4)
          current = 0;
      }
      for (int i = 0; i < 4; i++)
      {
        for (int j = 9; j < 13; j++)
        {
          if (current == 0)
          {
            players[current].cards[j].transform.SetParent(slots.slots[j]);
           
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            yield return StartCoroutine(players[current].cards[j].PutCardToHand(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
          }
          else
          {
            players[current].cards[j].transform.SetParent(slots.slots[j]);
            
            player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[current].position;
            player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[current].eulerAngles;
            SoundManager.Instance.PlayShoveSound();
            yield return StartCoroutine(players[current].cards[j].GoToPositionWithScale(player1CardPositions[j].position, 1, 0.2f*speedmultiplier, player1CardPositions[j].eulerAngles.z));
          }
        }

        current++;
        if (current == 4)
          current = 0;
      }

      player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[0].position;
      player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[0].eulerAngles;
      SortHandCards();

      currentPlayerNumber = current;
      currentPlayer = players[currentPlayerNumber];
      DataBaseHandler.Instance.SetCurrentPlayer(currentPlayerNumber);

      if (currentPlayerNumber == 0)
      {
        isOurTurn = true;
      }
      else
      {
        isOurTurn = false;
        StartCoroutine(SampleAIAction());
      }
      // Stores all hands and marks the game as resumable only once dealing is complete.
      for(int i=0;i<players.Length;i++)
      {
        DataBaseHandler.Instance.SetHandCards(players[i].cards, i);
      }

      DataBaseHandler.Instance.SetResumeOn();
      isGameStarted = true;
      yield return null;
    }else
    {
      // A redeal clears the flag and starts a new IStartGame without waiting on it, so this
      // coroutine ends here.
      DisableHokmPanel();
      isReshuffleWithTapsell = false;
      StartCoroutine(IStartGame());
    }

  }

  /// <summary>
  /// Orders each seat's hand by type in the order Del, Khaj, Khesht, Pik, with the highest number
  /// first within each type. It then snaps every card to its fan position without animating.
  /// </summary>
  public void SortHandCards()
  {

    
    for (int i = 0; i < 4; i++)
    {
      CardType _ct = CardType.Pik;
      Card _t;
      List<Card> _temp = new List<Card>();
      // Bubble sort by getNumber, descending. The type pass below keeps this order because it
      // scans the sorted hand once for each type.
      for (int j = 1; j < players[i].cards.Count; j++)
        for (int k = 0; k < players[i].cards.Count - 1; k++)
        {
          if (players[i].cards[k + 1].getNumber() > players[i].cards[k].getNumber())
          {
            _t = players[i].cards[k];
            players[i].cards[k] = players[i].cards[k + 1];
            players[i].cards[k + 1] = _t;
          }
        }
      for (int j = 0; j < 4; j++)
      {
        switch (j)
        {
          case 0:
            _ct = CardType.Del;
            break;
          case 1:
            _ct = CardType.Khaj;
            break;
          case 2:
            _ct = CardType.Khesht;
            break;
          case 3:
            _ct = CardType.Pik;
            break;
        }
        
        for (int k = 0; k < players[i].cards.Count; k++)
        {
          if (players[i].cards[k].type == _ct)
          {
           _temp.Add(players[i].cards[k]);
          }
        }
      }

      print("in dare ??!");
      players[i].cards.Clear();
      for (int j = 0; j < _temp.Count; j++)
      {
        players[i].cards.Add(_temp[j]);
      }

      for(int j=0;j<players[i].cards.Count;j++)
      {
        
        // Card j goes to slot j after the shared parent has moved to seat i's anchor.
        players[i].cards[j].transform.SetParent(slots.slots[j]);

         
        player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[i].position;
        player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[i].eulerAngles;
        players[i].cards[j].transform.position = player1CardPositions[j].position;
        players[i].cards[j].transform.eulerAngles = player1CardPositions[j].eulerAngles;
      }
    }
  }
  /// <summary>
  /// Maps panel buttons 0 to 6 to SelectHokm; any other index does nothing.
  /// </summary>
  public void HokmButton(int index)
  {
    switch (index)
    {
      case 0:
        StartCoroutine(SelectHokm(0));
        break;
      case 1:
        StartCoroutine(SelectHokm(1));
        break;
      case 2:
        StartCoroutine(SelectHokm(2));
        break;
      case 3:
        StartCoroutine(SelectHokm(3));
        break;
      case 4:
        StartCoroutine(SelectHokm(4));
        break;
      case 5:
        StartCoroutine(SelectHokm(5));
        break;
      case 6:
        StartCoroutine(SelectHokm(6));
        break;
    }
  }

  /// <summary>
  /// Indices 0 to 3 pick a suit with game type hokm (0 Del, 1 Pik, 2 Khesht, 3 Khaj). Indices 4, 5
  /// and 6 pick saras, naras or taknaras with no `hokm` type. The index is saved for resuming and
  /// also selects the sprite.
  /// </summary>
  public IEnumerator SelectHokm(int ct)
  {
    DisableHokmPanel();
    switch (ct)
    {
      case 0:
        gameType = GameType.hokm;
        hokm = CardType.Del;
        break;
      case 1:
        gameType = GameType.hokm;
        hokm = CardType.Pik;
        break;
      case 2:
        gameType = GameType.hokm;
        hokm = CardType.Khesht;
        break;
      case 3:
        gameType = GameType.hokm;
        hokm = CardType.Khaj;
        break;
      case 4:
        gameType = GameType.saras;
        hokm = CardType.None;
        break;
        case 5:
        gameType = GameType.naras;
        hokm = CardType.None;
        break;
    case 6:
        gameType = GameType.taknaras;
        hokm = CardType.None;
        break;
      default:
        DataBaseHandler.Instance.SetHokm(4);
        break;
    }
    DataBaseHandler.Instance.SetHokm(ct);

    yield return StartCoroutine(SelectHokmAnimation(ct));
  }

  /// <summary>
  /// Shows the chosen index's sprite at double size in the center, then moves it to hokmPlace at
  /// normal scale over _t seconds.
  /// </summary>
  public IEnumerator SelectHokmAnimation(int ct, float _t = 0.2f)
  {
    hokmImage.gameObject.SetActive(true);
    hokmImage.transform.position = Vector3.zero;
    hokmImage.transform.localScale = 2 * Vector3.one;
    print(ct);
    hokmImage.sprite = hokmImagesSource[ct];
    SoundManager.Instance.PlayHokmSound();
    yield return StartCoroutine(hokmImageMove.GoToPositionWithScale(hokmPlace.transform.position , 1, _t, 0));
  }
  public GameObject hokmPanel;
  /// <summary>
  /// Hides the video button and opens the panel variant that matches whether saras play is enabled.
  /// It also requests ad 3, the one ShowVideo plays.
  /// </summary>
  public void EnableHokmPanel()
  {
    
    videoButton.SetActive(false);
    hokmPanel.SetActive(true);
    if (UserData.Instance.isGameWithSaras)
    {
      hokmPanelWithSaras.SetActive(true);
      hokmPanelWithoutSaras.SetActive(false);
    }else
    {
      hokmPanelWithSaras.SetActive(false);
      hokmPanelWithoutSaras.SetActive(true);
    }
    AndroidBridge.Instance.requestAd(3, false);
  }

  public void DisableHokmPanel()
  {
    hokmPanel.SetActive(false);
  }

  /// <summary>
  /// Advances the turn. After the fourth card, CalculateTurn overrides currentPlayerNumber with the
  /// trick winner, so the next move goes to that seat; gameLock blocks human input meanwhile.
  /// </summary>
  public IEnumerator GoToNextPlayer()
  {
    currentPlayerNumber++;
    if (currentPlayerNumber == 4)
      currentPlayerNumber = 0;
    currentPlayer = players[currentPlayerNumber];

    DataBaseHandler.Instance.SetCurrentPlayer(currentPlayerNumber);

    if (fieldCards.Count == 4)
    {
      gameLock = true;
      yield return StartCoroutine(CalculateTurn());
      gameLock = false;
    }


    if (!isGameFinished)
    {
      if (currentPlayerNumber == 0)
      {
        isOurTurn = true;
      }
      else
      {
        isOurTurn = false;
        StartCoroutine(SampleAIAction());
      }
    }
    else
    {
      // The game is over when either team has 7 points; otherwise the next hand starts.
      if (team1GameScore >= 7 || team2GameScore >= 7)
      {
       DataBaseHandler.Instance.SetResumeOff();
        if (team1GameScore >= 7)
        {
          // A win adds 100, 400 or 1000 coins for difficulty 0, 1 or 2.
          switch (UserData.Instance.gameDifficulty)
          {
            case 0:
              UserData.Instance.ChangeCoin(100);
              break;
            case 1:
              UserData.Instance.ChangeCoin(400);
              break;
            case 2:
              UserData.Instance.ChangeCoin(1000);
              break;
            default:
              break;
          }
        }

        UserData.Instance.win = team1GameScore >= 7;
        UserData.Instance.lose = team2GameScore >= 7;
        adad.DisableBannerAds();

        // The rate dialog appears until rate becomes nonzero; RateOk and RateCancel set it to 1,
        // while RateSkip leaves it at 0.
        if (!PlayerPrefs.HasKey("rate"))
        {
          PlayerPrefs.SetInt("rate", 0);
          PlayerPrefs.Save();
          EnableRatePanel();
        }
        else if (PlayerPrefs.GetInt("rate") == 0)
        {
          EnableRatePanel();
        }
        else
        {
          print("salam");
          if (team1GameScore >= 7)
          {
            print("salam2");
            FadeManager.Instance.FadeToScene("Main");
          }
          else
          {
            // After a loss with ad 1 ready, the lose-video panel opens and the loop waits until
            // isStartLastDast or isDontHaveAddForLastDast is set. Starting the extra hand puts
            // team 2 back to 6.
            if (AndroidBridge.Instance.ad[1] != null)
            {
              EnableLoseShowVideoPanel();
            }
            else
              isDontHaveAddForLastDast = true;
            while (true)
            {
              yield return new WaitForSeconds(0.1f);
              if (isStartLastDast)
              {
                team2GameScore = 6;
                team2GameScoreText.text = team2GameScore.ToString();
                StartCoroutine(IStartGame());
                isStartLastDast = false;
                break;

              }else if(isDontHaveAddForLastDast)
              {
                FadeManager.Instance.FadeToScene("Main");
                isDontHaveAddForLastDast = false;
                break;
              }
            }
          }
        }
      }
      else
      {
        StartCoroutine(IStartGame());
      }
    }
  }

  /// <summary>
  /// Plays the card at the index the current seat's AI returns; PlaceCard then chains back into
  /// GoToNextPlayer.
  /// </summary>
  public IEnumerator SampleAIAction()
  {
    int id = players[currentPlayerNumber].ai.getNextCardToPlaceIndex();
    print(id);
    yield return StartCoroutine(PlaceCard(players[currentPlayerNumber].cards[id]));
  }

  /// <summary>
  /// Resolves a full trick. If any card has the `hokm` type, the highest such card wins; otherwise
  /// the highest card of the led type wins, and off-type cards cannot win. E.g. Del 5 led, then Del
  /// 9, Pik 12 and Khaj 3, with Khaj as `hokm`: Khaj 3 wins.
  /// </summary>
  public IEnumerator CalculateTurn()
  {

    bool hasHokm = false;
    Card bestCard = fieldCards[0];
    for (int i = 0; i < 4; i++)
    {
      if (fieldCards[i].type == hokm)
      {
        hasHokm = true;
        bestCard = fieldCards[i];
        break;
      }
    }
    if (hasHokm)
    {
      for (int i = 0; i < 4; i++)
      {
        if (fieldCards[i].type == hokm && fieldCards[i].getNumber() > bestCard.getNumber())
          bestCard = fieldCards[i];
      }
    }
    else
    {
      for (int i = 0; i < 4; i++)
      {
        if (fieldCards[i].type == fieldCards[0].type && fieldCards[i].getNumber() > bestCard.getNumber())
          bestCard = fieldCards[i];
      }
    }

    print(bestCard.player.name+"win turn");
    Player p;

    // players[0] and players[1] stand for their teams when the pile is chosen.
    if (bestCard.player == players[0] || bestCard.player == players[2])
    {
      team1Score++;
      DataBaseHandler.Instance.SetScore(team1Score, team2Score);
      p = players[0];
    }
    else
    {
      
      team2Score++;
      DataBaseHandler.Instance.SetScore(team1Score, team2Score);
      p = players[1];
    }


    // The winner leads the next trick.
    for (int i = 0; i < 4; i++)
    {
      if (bestCard.player == players[i])
        currentPlayerNumber = i;
    }
    DataBaseHandler.Instance.SetCurrentPlayer(currentPlayerNumber);

    yield return StartCoroutine(FieldCardToPlayer(p));
    // Hand scoring: the winning team gets 1 point, or 2 if the other team took no trick. Such a
    // sweep earns 3 when the `hokm` seat was on the losing team. E.g. team 1 wins 7 to 0 while
    // seat 3 held `hokm`: +3.
    if (team1Score >= 7 || team2Score >= 7)
    {
      isGameFinished = true;
      if (team1Score >= 7)
      {
        team1GameScore++;
        if (team2Score == 0)
        {
          team1GameScore++;
          if ((hokmPlayerNumber % 2) == 1)
            team1GameScore++;
        }
        team1GameScoreText.text = team1GameScore.ToString();
        particle.transform.position = team1GameScoreText.transform.position;
        particle.Play();
        // When the `hokm` seat's team loses, the role moves to the next seat (1 to 2, 3 to 0); a
        // winning `hokm` team keeps it.
        if (hokmPlayerNumber == 1)
        {
          hokmPlayerNumber = hokmPlayerNumber + 1;
          hokmPlayer = players[hokmPlayerNumber];
          DataBaseHandler.Instance.SetHokmPlayer(hokmPlayerNumber);
        }

        else if (hokmPlayerNumber == 3)
        {
          hokmPlayerNumber = 0;
          hokmPlayer = players[hokmPlayerNumber];
          DataBaseHandler.Instance.SetHokmPlayer(hokmPlayerNumber);
        }

      }

      if (team2Score >= 7)
      {
        team2GameScore++;
        if (team1Score == 0)
        {
          team2GameScore++;
          if ((hokmPlayerNumber % 2) == 0)
            team2GameScore++;
        }
        team2GameScoreText.text = team2GameScore.ToString();
        particle.transform.position = team2GameScoreText.transform.position;
        particle.Play();
        if (hokmPlayerNumber == 0)
        {
          hokmPlayerNumber = hokmPlayerNumber + 1;
          hokmPlayer = players[hokmPlayerNumber];
          DataBaseHandler.Instance.SetHokmPlayer(hokmPlayerNumber);
        }

        else if (hokmPlayerNumber == 2)
        {
          hokmPlayerNumber = hokmPlayerNumber + 1;
          hokmPlayer = players[hokmPlayerNumber];
          DataBaseHandler.Instance.SetHokmPlayer(hokmPlayerNumber);
        }
      }
      // Pauses so the hand result can be seen before the next hand.
      yield return new WaitForSeconds(2f);
    }

    // Storage is refreshed after the field is cleared, so a resume sees an empty trick and the
    // current hands.
    rafte.AddRange(fieldCards);
    fieldCards.Clear();

    DataBaseHandler.Instance.SetResult(team1GameScore, team2GameScore);
    DataBaseHandler.Instance.ResetFieldCards();
    for (int i = 0; i < players.Length; i++)
      DataBaseHandler.Instance.SetHandCards(players[i].cards, i);
  }
  /// <summary>
  /// Moves a card from its owner's hand to the field and saves it, then animates it. It updates the
  /// tracking used by the AI, waits 0.5 s and hands control to GoToNextPlayer.
  /// </summary>
  public IEnumerator PlaceCard(Card card)
  {
    fieldCards.Add(card);

    card.transform.SetParent(fieldParent);
    card.isActive = false;
    card.player.cards.Remove(card);

    _isOwn = false;
    if (card.player.id == 0 || card.player.id == 2)
    {
      _isOwn = true;
    }
    // The fourth card is not stored as a field card, since CalculateTurn resets the stored field
    // once the trick is resolved.
    if (fieldCards.Count < 4)
    {
      DataBaseHandler.Instance.AddCardToField(_isOwn, card);
      DataBaseHandler.Instance.SetHandCards(card.player.cards, card.player.id);
    }

    StartCoroutine(CorrectHandsCardAfterPlace(currentPlayerNumber, 0.5f*speedmultiplier));

    // isOurTurn means seat 0 played by dragging, so the card stays where it was dropped and only
    // gets a random tilt of -7 to 6 degrees.
    if (isOurTurn)
    {
      // The camera shakes when a `hokm` card leads the trick. It also shakes when a `hokm` card is
      // played on another led type and no higher `hokm` card is already on the field. Following a
      // `hokm` lead never shakes.
      if (card.type == hokm)
      {
        bool _nonhokmvatan = true;
        if(fieldCards.Count>1)
        {
          if (fieldCards[0].type!=hokm)
          {
            for (int i = 0; i < fieldCards.Count; i++)
            {

              if (fieldCards[i].type == hokm && fieldCards[i].getNumber() > card.getNumber())
                _nonhokmvatan = false;
            }
          }
          else
          {
            _nonhokmvatan = false;
          }
        }
        if (_nonhokmvatan)
          StartCoroutine(cameraScript.ShakeCamera());
      }
      SoundManager.Instance.PlayPlaceSound();
      gameLock = true;
      yield return StartCoroutine(card.GoToPositionWithScale(card.transform.position, 1, 0.2f, Random.Range(-7, 7)));
    }
    else
    {
      // AI cards land at a random point in their seat's area. Seat 1 uses x 0.2 to 1.3 and y -0.5
      // to 0.5, seat 2 uses x -0.5 to 0.5 and y 1 to 2, and seat 3 uses x -1.3 to -0.2 and y -0.5
      // to 0.5.
      float minx = -1.3f;
      float maxx = 1.3f;

      float miny = -1.5f;
      float maxy = 2.0f;

      if (currentPlayerNumber == 1)
      {
        minx = 0.2f;
        maxy = 0.5f;
        miny = -0.5f;
      }
      else if (currentPlayerNumber == 2)
      {
        minx = -0.5f;
        maxx = 0.5f;
        miny = 1f;
       
      }
      else if (currentPlayerNumber == 3)
      {
        
        maxx = -0.2f;
        maxy = 0.5f;
        miny = -0.5f;
      }
      Vector3 _v;
      _v.x = Random.Range(minx, maxx);
      _v.y = Random.Range(miny, maxy);
      _v.z = card.transform.position.z;
      if (card.type == hokm)
      {
        bool _nonhokmvatan = true;
        if (fieldCards.Count > 1)
        {

          if (fieldCards[0].type != hokm)
          {
            for (int i = 0; i < fieldCards.Count; i++)
            {
              if (fieldCards[i].type == hokm && fieldCards[i].getNumber() > card.getNumber())
                _nonhokmvatan = false;
            }
          }else
          {
            _nonhokmvatan = false;
          }
        }
        if (_nonhokmvatan)
          StartCoroutine(cameraScript.ShakeCamera());
      }
      yield return StartCoroutine(card.PlaceCardFromOtherPlayer(Vector3.zero + _v, 1, 0.2f*speedmultiplier));
      SoundManager.Instance.PlayPlaceSound();
    }
   

    // If the highest outstanding card of this type was just played, the next highest is found
    // across all four hands, or -1 when the type is exhausted. E.g. playing Pik 12 when Pik 10 is
    // the best left anywhere sets the value to 10.
    if (maxOfCards[(int)card.type]==card.getNumber())
    {
      List<Card> _cards = new List<Card>();
      _cards.AddRange(players[0].cards);
      _cards.AddRange(players[1].cards);
      _cards.AddRange(players[2].cards);
      _cards.AddRange(players[3].cards);
      int max = -1;
      for (int i = 0; i < _cards.Count; i++)
      {
        if (_cards[i].type == card.type && _cards[i].getNumber() > max)
          max = _cards[i].getNumber();
      }
      maxOfCards[(int)card.type] = max;
      DataBaseHandler.Instance.SetMaxOfCards((int)card.type, max);
    }

    // Not following the led type records, in nadare and in storage, that the seat has none of that
    // type.
    if (fieldCards.Count > 1 && card.type != fieldCards[0].type)
    {
      card.player.nadare[(int)fieldCards[0].type] = true;
      DataBaseHandler.Instance.SetNadare(card.player.id, (int)fieldCards[0].type, true);
    }

    typesGone[(int)card.type]++;
    DataBaseHandler.Instance.SetTypesGone((int)card.type, typesGone[(int)card.type]);
    yield return new WaitForSeconds(0.5f);
    gameLock = false;
    StartCoroutine(GoToNextPlayer());
  }

  /// <summary>
  /// Returns team 1's pile slot teamScore-1 when p is players[0], and team 2's slot otherwise; the
  /// resume path calls it with trick counts starting at 1.
  /// </summary>
  public Transform GetResultPosition(Player p, int teamScore)
  {
    Transform temp = team1ResultPositions[0];
    print(teamScore);
    if (p == players[0])
    {
      temp = team1ResultPositions[teamScore - 1];
    }
    else
    { 
      temp = team2ResultPositions[teamScore - 1];
    }
    return temp;
  }

  /// <summary>
  /// Same lookup using the team's current trick count, so it must be called after that count is
  /// incremented.
  /// </summary>
  public Transform GetResultPosition(Player p)
  {
    Transform temp = team1ResultPositions[0];
    if (p == players[0])
    { 
      temp = team1ResultPositions[team1Score - 1];
    }
    else
    {
      temp = team2ResultPositions[team2Score - 1];
    }
    return temp;
  }

  public Image back;
  public ParticleSystem particle;


  /// <summary>
  /// Re-fans a seat's remaining cards into the layout for the current hand size, moving each over
  /// _delayTime, then waits that long. An empty hand is skipped.
  /// </summary>
  public IEnumerator CorrectHandsCardAfterPlace(int playerCounter, float _delayTime)
  {
    if (players[playerCounter].cards.Count > 0)
    {
      player1CardPositionsParent.transform.position = firstPlayerHandPositionForHokm[playerCounter].position;
      player1CardPositionsParent.transform.eulerAngles = firstPlayerHandPositionForHokm[playerCounter].eulerAngles;

      for (int i = players[playerCounter].cards.Count - 1; i >= 0; i--)
      {
        Transform _temp;
        _temp = GetHandPosition(players[playerCounter].cards.Count, i);
        StartCoroutine(players[playerCounter].cards[i].GoToPositionWithScale(_temp.transform.position, players[playerCounter].cards[i].transform.localScale.x, _delayTime, _temp.eulerAngles.z));
      }

      
      yield return new WaitForSeconds(_delayTime);
    }
  }

  /// <summary>
  /// Returns layout slot index for a hand of handLength cards; lengths outside 1 to 13 fall back to
  /// the first slot of the one-card layout.
  /// </summary>
  public Transform GetHandPosition(int handLength, int index)
  {
    switch (handLength)
    {
      case 1:
        return handCardsPosition1[index];
      case 2:
        return handCardsPosition2[index];
      case 3:
        return handCardsPosition3[index];
      case 4:
        return handCardsPosition4[index];
      case 5:
        return handCardsPosition5[index];
      case 6:
        return handCardsPosition6[index];
      case 7:
        return handCardsPosition7[index];
      case 8:
        return handCardsPosition8[index];
      case 9:
        return handCardsPosition9[index];
      case 10:
        return handCardsPosition10[index];
      case 11:
        return handCardsPosition11[index];
      case 12:
        return handCardsPosition12[index];
      case 13:
        return handCardsPosition13[index];
    }
    return handCardsPosition1[0];
  }

  public void EnableBackPanel()
  {
    backPanel.SetActive(true);
  }

  public void DisableBackPanel()
  {
    SoundManager.Instance.StartButtonSound();
    backPanel.SetActive(false);
  }

  /// <summary>
  /// Leaving mid-game counts as a loss and loads the Main scene directly, without a fade.
  /// </summary>
  public void BackPanelOK()
  {
    UserData.Instance.lose = true;
    SoundManager.Instance.StartButtonSound();
    adad.DisableBannerAds();
    Application.LoadLevel("Main");
  }

  public void EnableRatePanel()
  {
    rateDialog.SetActive(true);
  }

  /// <summary>
  /// Sets rate to 1 so the dialog is not shown again, then returns to Main.
  /// </summary>
  public void RateOk()
  {
    SoundManager.Instance.StartButtonSound();
    AndroidBridge.Instance.Rate("https://cafebazaar.ir/app/com.allalix.hokm/?l=fa");
    PlayerPrefs.SetInt("rate", 1);
    PlayerPrefs.Save();
    FadeManager.Instance.FadeToScene("Main");
  }

  /// <summary>
  /// Leaves rate at 0, so the dialog appears again after the next finished game.
  /// </summary>
  public void RateSkip()
  {
    SoundManager.Instance.StartButtonSound();
    FadeManager.Instance.FadeToScene("Main");
  }

  public void RateCancel()
  {
    SoundManager.Instance.StartButtonSound();   
    FadeManager.Instance.FadeToScene("Main");
    PlayerPrefs.SetInt("rate", 1);
    PlayerPrefs.Save();
  }
  
  public void EnableShowVideoPanel()
  {
    videoPanel.SetActive(true);
  }
  public void DisableShowVideoPanel()
  {
    videoPanel.SetActive(false);
  }
  /// <summary>
  /// Hides both the offer panel and its button before showing ad 3.
  /// </summary>
  public void ShowVideo()
  {
    videoPanel.SetActive(false);
    videoButton.SetActive(false);
    AndroidBridge.Instance.ShowAd(3);
  }

  public void EnableLoseShowVideoPanel()
  {
    videoLosePanel.SetActive(true);
  }
  /// <summary>
  /// Declining the lose video returns to Main.
  /// </summary>
  public void DisableLoseShowVideoPanel()
  {
    FadeManager.Instance.FadeToScene("Main");
    videoLosePanel.SetActive(false);
  }
  /// <summary>
  /// Shows ad 1, the one requested when a team reaches 6 points.
  /// </summary>
  public void ShowLoseVideo()
  {
    videoLosePanel.SetActive(false);
    AndroidBridge.Instance.ShowAd(1);
  }
}
