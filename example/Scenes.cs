/*
 * Builds in code the objects the game scripts expect. Start registers BuildGame and BuildMain with
 * Engine under the scene names, then builds the user data, bridge, sound, toast and text managers
 * at once. BuildGame wires GameManager to its panels, positions, four players and 52 cards, and
 * adds the fade, card slot and database objects. The static cardSlot and dataBase fields pass two
 * of these to the host, so they hold only after "Game" has been built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hokm.Example
{
	// Builds in code what the Unity scenes hold: the objects kept across scenes, "Game" and "Main".
	public static class Scenes
	{
		/// <summary>
		/// Finger.Play drops cards here; replaced on every build of "Game".
		/// </summary>
		public static CardSlot cardSlot;
		public static DataBaseHandler dataBase;

		static readonly string[] allnames = { "علی", "رضا", "مریم", "سارا", "حسین", "زهرا", "محمد", "نازنین" };

		public static void Start(int difficulty, bool saras, bool fast)
		{
			Engine.RegisterScene("Game", BuildGame);
			Engine.RegisterScene("Main", BuildMain);
			Engine.Build(() =>
			{
				UserData userData = Make<UserData>("UserData");
				userData.backSprite = new[] { Blank() };
				userData.fieldSprite = new[] { Blank() };
				userData.username = "شما";
				userData.allnames = allnames;
				userData.gameDifficulty = difficulty;
				userData.isGameWithSaras = saras;
				userData.isFast = fast;
				// Order matters: the tests pay indexes 0 to 3 as 5000, 12000, 40000 and 125000
				// coins; 4 removes ads and 5 is the full version.
				userData.bazaarSKUNames = new[] { "coins5000", "coins12000", "coins40000", "coins125000", "noads", "full" };

				AndroidBridge bridge = Make<AndroidBridge>("AndroidBridge");
				// AndroidBridge's requestAd and ShowAd take an index into this list; in the tests
				// 0 and 2 are coin videos and 1 is the last-hand video.
				bridge.zoneIds = new[] { "zone-coins-100", "zone-last-hand", "zone-coins-200", "zone-reshuffle" };
				// It reaches the device as the second argument of each purchase call, where the
				// tests look for it.
				bridge.base64 = "BAZAAR_RSA_KEY";

				SoundManager sound = Make<SoundManager>("SoundManager");
				sound.source = sound.gameObject.AddComponent<AudioSource>();
				sound.shoveSound = new AudioClip { name = "shove" };
				sound.shuffleSound = new AudioClip { name = "shuffle" };
				sound.hokmSound = new AudioClip { name = "hokm" };
				sound.placeSound = new AudioClip { name = "place" };
				sound.impactSound = new AudioClip { name = "impact" };
				sound.buttonSound = new AudioClip { name = "button" };
				sound.purchaseSound = new AudioClip { name = "purchase" };

				ToastManager toast = Make<ToastManager>("ToastManager");
				toast.panel = Panel("Toast");
				toast.text = Make<Text>("ToastText");

				UnityEngine.Object.DontDestroyOnLoad(Make<TextManager>("TextManager").gameObject);
			});
		}

		static void BuildGame()
		{
			CameraFix cameraFix = MakeCamera(true);
			GameManager gm = Make<GameManager>("GameManager");
			gm.cameraScript = cameraFix;
			gm.back = Make<Image>("Back");
			gm.hokmPanel = Panel("HokmPanel");
			gm.hokmPanelWithSaras = Panel("HokmPanelWithSaras");
			gm.hokmPanelWithoutSaras = Panel("HokmPanelWithoutSaras");
			gm.videoPanel = Panel("VideoPanel");
			gm.videoLosePanel = Panel("VideoLosePanel");
			gm.rateDialog = Panel("RateDialog");
			gm.backPanel = Panel("BackPanel");
			gm.noPic = Panel("NoPic");
			BoomBoom boom = Make<BoomBoom>("VideoButton");
			boom.speed = 0.5f;
			boom.limit = 0.8f;
			gm.videoButton = boom.gameObject;
			gm.videoButton.SetActive(false);
			gm.team1GameScoreText = Make<Text>("Team1GameScore");
			gm.team2GameScoreText = Make<Text>("Team2GameScore");
			gm.names = new Text[4];
			gm.tajs = new Image[4];
			// Seat i gets Name{i} and Taj{i}; Program reads names[0] to names[3] for every printed
			// player name.
			for (int i = 0; i < 4; i++)
			{
				gm.names[i] = Make<Text>("Name" + i);
				gm.tajs[i] = Make<Image>("Taj" + i);
			}
			gm.resultDownPanel = Point("ResultDownPanel", 0, -4);
			gm.upPanel = Point("UpPanel", 0, 4);
			gm.downPanel = Point("DownPanel", 0, -4);
			gm.adTransform = Point("AdTransform", 0, 4);
			gm.player1CardPositionsParent = Point("Player1CardPositions", 0, -3);
			gm.hokmPlace = Point("HokmPlace", -7, 4);
			gm.fieldParent = Point("Field", 0, 0);
			gm.dragParent = Point("Drag", 0, 0);
			// Thirteen hand slots from x -4.8 to 4.8 at y -3.
			gm.player1CardPositions = Row("HandPosition", 13, -3);
			for (int n = 1; n <= 13; n++)
				typeof(GameManager).GetField("handCardsPosition" + n).SetValue(gm, Row("HandPosition" + n + "_", n, -3));
			gm.slots = Make<PlayerSlots>("Slots");
			gm.slots.slots = Row("Slot", 13, -3);
			gm.team1ResultPositions = Row("Team1Result", 7, -2);
			gm.team2ResultPositions = Row("Team2Result", 7, 2);
			gm.firstPlayerPlacePositionForHokm = new[] { Point("Place0", 0, -1), Point("Place1", 2, 0), Point("Place2", 0, 1), Point("Place3", -2, 0) };
			gm.firstPlayerHandPositionForHokm = new[] { Point("Hand0", 0, -3), Point("Hand1", 6, 0), Point("Hand2", 0, 3), Point("Hand3", -6, 0) };
			gm.hokmImagesSource = new Sprite[7];
			for (int i = 0; i < gm.hokmImagesSource.Length; i++)
				gm.hokmImagesSource[i] = Blank();
			gm.hokmImage = Make<Image>("HokmImage");
			gm.hokmImageMove = gm.hokmImage.gameObject.AddComponent<MoveScript>();
			gm.particle = Make<ParticleSystem>("Particle");
			gm.adad = Make<AdadPlugin>("Adad");
			gm.DownAds = Make<Ananas>("DownAds");
			// Empty when HOKM_ADS_HOST is unset.
			gm.DownAds.host = Environment.GetEnvironmentVariable("HOKM_ADS_HOST") ?? string.Empty;
			gm.DownAds.appname = "hokm";
			gm.DownAdsImage = Make<Image>("DownAdsImage");
			gm.DownAdsCanvas = Make<Canvas>("DownAdsCanvas");
			// Hidden at start; Program treats an active canvas as the bottom ad showing.
			gm.DownAdsCanvas.gameObject.SetActive(false);

			gm.players = new Player[4];
			for (int i = 0; i < 4; i++)
			{
				gm.players[i] = Make<Player>("Player" + i);
				// id equals the seat index, which Program uses to look up names.
				gm.players[i].id = i;
			}
			gm.fieldCards = new System.Collections.Generic.List<Card>();
			gm.allCards = new Card[52];
			for (int i = 0; i < 52; i++)
			{
				Card card = Make<Card>("Card" + i);
				// i / 13 gives type values 0 to 3 and i % 13 numbers 0 to 12, so Card25 is type 1,
				// number 12. No card gets type value 4, and id matches the index in allCards.
				card.type = (CardType)(i / 13);
				card.number = i % 13;
				card.id = i;
				card.image = card.gameObject.AddComponent<Image>();
				card.back = Make<Image>("CardBack" + i);
				// The handler keeps its card; Finger.Play finds the handler through GetComponent.
				card.gameObject.AddComponent<DragHandler>().card = card;
				gm.allCards[i] = card;
			}
			cardSlot = Make<CardSlot>("CardSlot");

			FadeManager fade = Make<FadeManager>("FadeManager");
			fade.screen = Make<Image>("FadeScreen");

			DataBaseHandler db = dataBase = Make<DataBaseHandler>("DataBaseHandler");
			db.hasResumeString = "hasResume";
			db.playerHandCardsString = new[] { "hand0", "hand1", "hand2", "hand3" };
			db.playerWinCardsString = new[] { "win0", "win1" };
			db.playerNameString = "name";
			db.hokmString = "hokm";
			db.hokmPlayerString = "hokmPlayer";
			db.currentPlayerString = "currentPlayer";
			db.scorePlayersString = "score";
			db.fieldCardString = "field";
			db.resultString = "result";
			db.difString = "dif";
		}

		static void BuildMain()
		{
			MakeCamera(false);
			MainManager main = Make<MainManager>("MainManager");
			main.videoButton = Panel("VideoButton");
			main.coinText = Make<Text>("CoinText");
		}

		static CameraFix MakeCamera(bool isGameScene)
		{
			Camera camera = Make<Camera>("Main Camera");
			CameraFix cameraFix = camera.gameObject.AddComponent<CameraFix>();
			cameraFix.fixedWidth = 17.8f;
			cameraFix.zoomWidth = 17.8f;
			cameraFix.timeDuration = 1f;
			cameraFix.isGameScene = isGameScene;
			return cameraFix;
		}

		/// <summary>
		/// Each component gets its own GameObject under the given name, which GameObject.Find can
		/// look up, as the Android stub does for "AndroidBridge".
		/// </summary>
		static T Make<T>(string name) where T : Component, new()
		{
			return new GameObject(name).AddComponent<T>();
		}

		static GameObject Panel(string name)
		{
			GameObject panel = new GameObject(name);
			// Inactive at start, so Prompt finds no dialog until the game activates one.
			panel.SetActive(false);
			return panel;
		}

		static Transform Point(string name, float x, float y)
		{
			Transform point = new GameObject(name).transform;
			point.position = new Vector3(x, y, 0f);
			return point;
		}

		static Transform[] Row(string name, int count, float y)
		{
			Transform[] row = new Transform[count];
			for (int i = 0; i < count; i++)
				row[i] = Point(name + i, (i - (count - 1) / 2f) * 0.8f, y);
			return row;
		}

		static Sprite Blank()
		{
			// A blank 1x1 texture, enough for any sprite field.
			return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		}
	}
}
