using System;
using System.IO;
using System.Linq;
using Hokm.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hokm.Tests
{
	// Starts the host's own scenes on a fresh PlayerPrefs folder and answers its prompts.
	static class TestGame
	{
		public static GameManager Start(int difficulty = 2, bool saras = false)
		{
			// A new folder for each start keeps saved prefs and resumes from leaking between
			// tests.
			string folder = Path.Combine(Path.GetTempPath(), "hokm-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("HOKM_DATA_PATH", folder);
			return Restart(difficulty, saras);
		}

		// A new start of the program on the same PlayerPrefs folder.
		public static GameManager Restart(int difficulty = 2, bool saras = false)
		{
			Engine.Reset();
			Program.Start(difficulty, saras, true);
			return GameManager.Instance;
		}

		// The scene as the game sets it, with the game's own start stopped, for one trick.
		public static GameManager Trick(GameType gameType, CardType hokm)
		{
			GameManager gm = Start();
			// One step lets the scene set itself up. Stopping coroutines then keeps the game's own
			// dealing from running.
			Engine.Step();
			gm.StopAllCoroutines();
			gm.gameType = gameType;
			gm.hokm = hokm;
			return gm;
		}

		// Puts the cards on the field, played in turn from the current player on.
		public static void Field(GameManager gm, params (CardType type, int number)[] cards)
		{
			for (int i = 0; i < cards.Length; i++)
			{
				Card card = gm.allCards.First(c => c.type == cards[i].type && c.number == cards[i].number);
				// Seats follow on from the current player. With current 3, the second card goes to
				// player 0.
				card.player = gm.players[(gm.currentPlayerNumber + i) % 4];
				gm.fieldCards.Add(card);
			}
		}

		// Answers prompts (trump 0, a legal card, the given answers for the rest) until stop says so.
		public static string PlayUntil(Func<string, bool> stop, string rate = "skip", string lose = "no")
		{
			for (int i = 0; i < 2000; i++)
			{
				string prompt = Program.WaitForPrompt();
				// "main" always ends the run because the game has gone back to its menu.
				if (prompt == null || stop(prompt) || prompt == "main")
					return prompt;
				GameManager gm = GameManager.Instance;
				if (prompt == "turn")
					Assert.True(Finger.Play(gm.players[0].cards.First(gm.CanPlaceCard)));
				else
					Assert.True(Program.Apply(prompt, prompt == "trump" ? "0" : prompt == "rate" ? rate : prompt == "lose" ? lose : "cancel"));
			}
			// 2000 answered prompts without stopping counts as a hung game.
			throw new InvalidOperationException("the game did not end");
		}
	}
}
