/*
 * Drives the game from a terminal. Start builds the scenes and loads "Game". Main then loops:
 * WaitForPrompt steps frames until Prompt finds a panel or turn that needs the player, Describe
 * prints the table, and Apply turns the typed line into a game call or a simulated card drag.
 * Watch runs on every frame WaitForPrompt steps outside the main scene and compares the game with
 * the static shown* fields, so each change prints once. Those fields live across calls; Start
 * resets only shownField and resuming.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Hokm.Example
{
	// The console host: runs the frames, prints what the screen shows when the game waits for the player,
	// and turns each typed line into what a finger would do.
	// dotnet run --project example -- [difficulty 0|1|2] [saras] [fast]
	public static class Program
	{
		/// <summary>
		/// Indexed by Card.number, 0 to 12, so number 0 prints as "2" and 12 as "A".
		/// </summary>
		static readonly string[] cardNames = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
		/// <summary>
		/// Only its length, 7, is used: it bounds the trump choice while the saras panel shows.
		/// </summary>
		static readonly string[] trumpNames = { "Del", "Pik", "Khesht", "Khaj", "saras", "naras", "taknaras" };
		/// <summary>
		/// What Watch printed last; Watch prints only when the game's value moves away from these.
		/// </summary>
		static int shownField, shownTricks, shownGames;
		static CardType shownHokm = CardType.None;
		static GameType shownGameType = GameType.none;
		static string shownToast, shownAd;
		static Player shownHakem;
		/// <summary>
		/// True while a saved game is resumed, so Watch takes its state as already printed instead
		/// of announcing it.
		/// </summary>
		static bool resuming;

		public static void Main(string[] args)
		{
			// The first single-digit argument is the difficulty, 0 if there is none: "-- 2 fast"
			// gives difficulty 2, saras off, fast on; "12" is ignored.
			int difficulty = args.Where(a => a.Length == 1 && char.IsDigit(a[0])).Select(int.Parse).FirstOrDefault();
			Start(difficulty, args.Contains("saras"), args.Contains("fast"));
			while (true)
			{
				string prompt = WaitForPrompt();
				if (prompt == null)
				{
					Console.WriteLine("The game waits for nothing more.");
					return;
				}
				if (prompt == "main")
				{
					Console.WriteLine("Main: coins " + MainManager.Instance.coinText.text);
					return;
				}
				Describe(prompt);
				// Null is end of input, which ends the host.
				string line = Console.ReadLine();
				if (line == null)
					return;
				// Rejected input prints "?", and at least one more frame runs before the prompt is
				// asked again.
				if (!Apply(prompt, line.Trim()))
					Console.WriteLine("?");
			}
		}

		public static void Start(int difficulty, bool saras, bool fast)
		{
			// Must come first: it registers the "Game" builder that LoadNow runs.
			Scenes.Start(difficulty, saras, fast);
			Engine.LoadNow("Game");
			shownField = 0;
			// Read after LoadNow, since Scenes.dataBase is assigned while "Game" is built.
			resuming = Scenes.dataBase.HasResume();
		}

		// Runs frames until the game waits for the player; the prompt's kind, or null if it never does.
		public static string WaitForPrompt(int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				Engine.Step();
				string prompt = Prompt();
				// In the main scene one more frame runs and Watch, which reads GameManager, is
				// skipped; elsewhere this frame's changes print before the prompt returns.
				if (prompt == "main")
					Engine.Step();
				else
					Watch();
				if (prompt != null)
					return prompt;
			}
			return null;
		}

		static string Prompt()
		{
			if (Engine.loadedLevel == "Main")
				return "main";
			GameManager gm = GameManager.Instance;
			// While fading out nothing is asked, even if a panel is already open.
			if (FadeManager.Instance.isInFadeOut)
				return null;
			// The order sets priority: an open back panel is asked before rate, lose, video or
			// trump.
			if (gm.backPanel.activeSelf)
				return "back";
			if (gm.rateDialog.activeSelf)
				return "rate";
			if (gm.videoLosePanel.activeSelf)
				return "lose";
			if (gm.videoPanel.activeSelf)
				return "video";
			if (gm.hokmPanel.activeSelf && !gm.isReshuffleWithTapsell)
				return "trump";
			// Four field cards make a complete trick, so no turn is offered until the field is
			// cleared.
			if (gm.CanPlay() && !gm.isGameFinished && gm.players[0].cards.Count > 0 && gm.fieldCards.Count < 4)
				return "turn";
			return null;
		}

		public static bool Apply(string prompt, string input)
		{
			GameManager gm = GameManager.Instance;
			int number;
			bool isNumber = int.TryParse(input, out number);
			// "esc" and "ad" work at any prompt; every other answer must fit its prompt. A trump
			// digit may be 0 to 6 with the saras panel, else 0 to 3.
			if (input == "esc")
				Engine.PressKey(KeyCode.Escape);
			else if (input == "ad" && gm.DownAdsCanvas.gameObject.activeSelf)
				Engine.Post(gm.DownAds.AdClicked);
			else if (prompt == "trump" && isNumber && number >= 0 && number < (gm.hokmPanelWithSaras.activeSelf ? trumpNames.Length : 4))
				Engine.Post(() => gm.HokmButton(number));
			else if (prompt == "trump" && input == "video" && gm.videoButton.activeSelf)
				Engine.Post(gm.EnableShowVideoPanel);
			else if (prompt == "video" && (input == "yes" || input == "no"))
				Engine.Post(input == "yes" ? gm.ShowVideo : gm.DisableShowVideoPanel);
			else if (prompt == "turn" && isNumber && number >= 1 && number <= gm.players[0].cards.Count)
			{
				// Input is 1-based: "1" plays cards[0]. A card that Finger.Play's drag leaves off
				// the field was refused.
				if (!Finger.Play(gm.players[0].cards[number - 1]))
					Console.WriteLine("Refused (noPic): play a card of the suit that was led.");
			}
			else if (prompt == "back" && (input == "ok" || input == "cancel"))
				Engine.Post(input == "ok" ? gm.BackPanelOK : gm.DisableBackPanel);
			else if (prompt == "rate" && (input == "ok" || input == "skip" || input == "cancel"))
				Engine.Post(input == "ok" ? gm.RateOk : input == "skip" ? gm.RateSkip : gm.RateCancel);
			else if (prompt == "lose" && (input == "video" || input == "no"))
				Engine.Post(input == "video" ? gm.ShowLoseVideo : gm.DisableLoseShowVideoPanel);
			else
				return false;
			// True means only that the input fit the prompt, not what the game then did.
			return true;
		}

		public static string CardName(Card card)
		{
			// Example: number 9 prints "J", then the type's enum name.
			return cardNames[card.number] + " " + card.type;
		}

		static string Name(int player)
		{
			return GameManager.Instance.names[player].text;
		}

		// Prints what happened since the last frame: cards played, trump, tricks and hands won, toasts, the ad at the bottom.
		static void Watch()
		{
			GameManager gm = GameManager.Instance;
			if (resuming)
			{
				// A resumed game's trump, hakem, tricks and hands were shown before it was left; its field is shown again.
				shownHokm = gm.hokm;
				shownGameType = gm.gameType;
				shownTricks = gm.team1Score + gm.team2Score;
				shownGames = gm.team1GameScore + gm.team2GameScore;
				shownHakem = gm.hokmPlayer;
				// Stays on until the resumed hakem is set, so earlier frames announce none of
				// these values.
				resuming = gm.hokmPlayer == null;
			}
			if (gm.hokm != shownHokm || gm.gameType != shownGameType)
			{
				shownHokm = gm.hokm;
				shownGameType = gm.gameType;
				if (gm.gameType != GameType.none)
					Console.WriteLine(Name(gm.hokmPlayerNumber) + " (hakem) chooses " + (gm.gameType == GameType.hokm ? "trump " + gm.hokm : gm.gameType.ToString()));
			}
			// Prints every card added since the last check, so two cards played between frames
			// both appear, in field order.
			for (; shownField < gm.fieldCards.Count; shownField++)
				Console.WriteLine(Name(gm.fieldCards[shownField].player.id) + " plays " + CardName(gm.fieldCards[shownField]));
			// A cleared trick shrinks the field, and the count follows it down, so the next trick
			// prints from its first card.
			if (gm.fieldCards.Count < shownField)
				shownField = gm.fieldCards.Count;
			int tricks = gm.team1Score + gm.team2Score;
			// Only a rise prints; a fall at a new hand's reset is just recorded.
			if (tricks > shownTricks)
				Console.WriteLine(Name(gm.currentPlayerNumber) + " takes the trick. Tricks: you " + gm.team1Score + ", them " + gm.team2Score);
			shownTricks = tricks;
			int games = gm.team1GameScore + gm.team2GameScore;
			if (games > shownGames)
				Console.WriteLine("Hand over. Game: you " + gm.team1GameScore + ", them " + gm.team2GameScore);
			shownGames = games;
			// Printed only for a known hakem that differs from the last one.
			if (gm.hokmPlayer != null && gm.hokmPlayer != shownHakem)
				Console.WriteLine("Hakem: " + Name(gm.hokmPlayerNumber));
			shownHakem = gm.hokmPlayer;
			string toast = ToastManager.Instance.panel.activeSelf ? ToastManager.Instance.text.text : null;
			// A hidden panel resets shownToast to null, so the same text shown again later prints
			// again.
			if (toast != null && toast != shownToast)
				Console.WriteLine("Toast: " + toast);
			shownToast = toast;
			// The bottom ad's link while its canvas shows, else "banner", else null; every change,
			// including to null, prints once.
			string ad = gm.DownAdsCanvas.gameObject.activeSelf ? Ananas.ads[gm.DownAds.currentAd].link : gm.adad.bannerShown ? "banner" : null;
			if (ad != shownAd)
				Console.WriteLine("Ad: " + (ad ?? "none"));
			shownAd = ad;
		}

		static void Describe(string prompt)
		{
			GameManager gm = GameManager.Instance;
			Console.WriteLine();
			Console.WriteLine("You: " + Name(0) + ", partner: " + Name(2) + ", opponents: " + Name(1) + ", " + Name(3) + ". Hakem: " + Name(gm.hokmPlayerNumber));
			Console.WriteLine("Trump: " + (gm.hokm != CardType.None ? gm.hokm.ToString() : gm.gameType.ToString()) + ". Tricks: you " + gm.team1Score + ", them " + gm.team2Score + ". Game: you " + gm.team1GameScore + ", them " + gm.team2GameScore);
			if (gm.fieldCards.Count > 0)
				Console.WriteLine("Field: " + string.Join(", ", gm.fieldCards.Select(c => Name(c.player.id) + " " + CardName(c))));
			// On the trump panel the hakem holds only the first five cards dealt.
			Console.WriteLine("Your hand: " + string.Join("  ", gm.players[0].cards.Take(prompt == "trump" ? 5 : 13).Select((c, i) => (i + 1) + ") " + CardName(c))));
			// Each prompt lists the answers Apply accepts for it; the hand above is numbered from
			// 1, as a turn's input expects.
			switch (prompt)
			{
				case "trump":
					Console.WriteLine("Choose trump: 0 Del, 1 Pik, 2 Khesht, 3 Khaj" + (gm.hokmPanelWithSaras.activeSelf ? ", 4 saras, 5 naras, 6 taknaras" : "") + (gm.videoButton.activeSelf ? ", or video to deal again" : ""));
					break;
				case "video":
					Console.WriteLine("Watch a video to deal again? yes / no");
					break;
				case "turn":
					Console.WriteLine("Your turn: a card's number (esc: back)");
					break;
				case "back":
					Console.WriteLine("Leave the game? It counts as a loss. ok / cancel");
					break;
				case "rate":
					Console.WriteLine("Rate Hokm on Bazaar? ok / skip / cancel");
					break;
				case "lose":
					Console.WriteLine("You lost. Watch a video for one more hand? video / no");
					break;
			}
		}
	}
}
