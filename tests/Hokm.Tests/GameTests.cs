/*
 * Drives whole games and single tricks through the host's prompt loop and the engine's frame
 * stepping. It then checks scores, coins, suit-following, dialogs and animations. Whole-game tests
 * answer prompts through TestGame and Program. Trick tests stop the game's own coroutines, lay
 * cards with TestGame.Field and run CalculateTurn to completion with RunToEnd. Every test starts
 * from a fresh data folder through TestGame.Start.
 */
using System.Collections;
using System.Linq;
using Hokm.Example;
using UnityEngine;
using Xunit;

namespace Hokm.Tests
{
	public class GameTests
	{
		/// <summary>
		/// Runs the routine under the engine and steps frames until a second coroutine, which waits
		/// on the first, raises done. It fails after 1000 frames and then clears the shared flag so
		/// the next call starts from false.
		/// </summary>
		static void RunToEnd(IEnumerator routine)
		{
			Coroutine coroutine = GameManager.Instance.StartCoroutine(routine);
			GameManager.Instance.StartCoroutine(Wait(coroutine));
			for (int i = 0; i < 1000 && !done; i++)
				Engine.Step();
			Assert.True(done);
			done = false;
		}

		static bool done;

		static IEnumerator Wait(Coroutine coroutine)
		{
			yield return coroutine;
			done = true;
		}

		[Fact]
		public void AWholeGameEndsAtSevenWithTheCoinsForTheDifficulty()
		{
			GameManager gm = TestGame.Start(0);
			Assert.Equal("rate", TestGame.PlayUntil(p => p == "rate"));
			Assert.True(gm.team1GameScore >= 7 || gm.team2GameScore >= 7);
			// At difficulty 0 a team1 win pays 100 coins, and a loss leaves the fresh profile at
			// 0.
			Assert.Equal(gm.team1GameScore >= 7 ? 100 : 0, UserData.Instance.coin);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AnOffSuitCardIsRefusedWhileYouHoldTheLeadSuit()
		{
			GameManager gm = TestGame.Start();
			// Stops only on a turn where player 0 holds both the lead suit and another suit, so a
			// refusal can be tested.
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count > 0 && gm.players[0].HasCardWithType(gm.fieldCards[0].type)
				&& gm.players[0].cards.Any(c => c.type != gm.fieldCards[0].type));
			Card offSuit = gm.players[0].cards.First(c => c.type != gm.fieldCards[0].type);
			Vector3 before = offSuit.transform.position;
			// A refused card stays in the hand, stays in place and raises no panel.
			Assert.False(Finger.Play(offSuit));
			Assert.Contains(offSuit, gm.players[0].cards);
			Assert.Equal(before.x, offSuit.transform.position.x);
			Assert.False(gm.noPic.activeSelf);
			Card legal = gm.players[0].cards.First(c => c.type == gm.fieldCards[0].type);
			Assert.True(Finger.Play(legal));
			Assert.DoesNotContain(legal, gm.players[0].cards);
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		[InlineData(2)]
		public void TheAIFollowsSuitWheneverItCan(int difficulty)
		{
			GameManager gm = TestGame.Start(difficulty);
			int checkedCards = 0, seen = 0;
			string prompt = null;
			while (prompt != "rate")
			{
				prompt = Program.WaitForPrompt(1);
				// A shorter field means the trick was collected, so the scan restarts from its
				// first card.
				if (gm.fieldCards.Count < seen)
					seen = 0;
				for (; seen < gm.fieldCards.Count; seen++)
				{
					Card card = gm.fieldCards[seen];
					// The lead card and player 0's own cards are skipped. A player who went off
					// suit must no longer hold the lead suit afterwards.
					if (seen > 0 && card.player.id != 0)
					{
						Assert.True(card.type == gm.fieldCards[0].type || !card.player.HasCardWithType(gm.fieldCards[0].type));
						checkedCards++;
					}
				}
				if (prompt == "turn")
					Assert.True(Finger.Play(gm.players[0].cards.First(gm.CanPlaceCard)));
				else if (prompt == "trump")
					Program.Apply(prompt, "1");
			}
			Assert.True(checkedCards >= 40);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheTrickGoesToTheTrumpThenToTheLeadSuitInTheGameTypesOrder()
		{
			GameManager gm = TestGame.Trick(GameType.hokm, CardType.Del);
			gm.currentPlayerNumber = 1;
			// From player 1 the cards go to players 1, 2, 3 and 0. Player 3's trump two wins, and
			// that point goes to team2.
			TestGame.Field(gm, (CardType.Khaj, 8), (CardType.Khaj, 12), (CardType.Del, 0), (CardType.Pik, 12));
			RunToEnd(gm.CalculateTurn());
			Assert.Equal(3, gm.currentPlayerNumber);
			Assert.Equal((0, 1), (gm.team1Score, gm.team2Score));
			Assert.Empty(gm.fieldCards);

			// From player 3, player 1's Khaj king beats the lead ten, and player 0's off-suit ace
			// does not count.
			TestGame.Field(gm, (CardType.Khaj, 8), (CardType.Pik, 12), (CardType.Khaj, 11), (CardType.Khaj, 0));
			RunToEnd(gm.CalculateTurn());
			Assert.Equal(1, gm.currentPlayerNumber);

			gm.gameType = GameType.naras;
			gm.hokm = CardType.None;
			// In naras 8, 12 and 0 map to 4, 0 and 12, so player 3's Khesht two wins.
			TestGame.Field(gm, (CardType.Khesht, 8), (CardType.Khesht, 12), (CardType.Khesht, 0), (CardType.Del, 0));
			RunToEnd(gm.CalculateTurn());
			Assert.Equal(3, gm.currentPlayerNumber);

			gm.gameType = GameType.taknaras;
			// In taknaras 11, 0, 12 and 10 map to 0, 11, 12 and 1, so player 1's ace wins. That
			// gives team2 all four tricks.
			TestGame.Field(gm, (CardType.Pik, 11), (CardType.Pik, 0), (CardType.Pik, 12), (CardType.Pik, 10));
			RunToEnd(gm.CalculateTurn());
			Assert.Equal(1, gm.currentPlayerNumber);
			Assert.Equal((0, 4), (gm.team1Score, gm.team2Score));
		}

		[Fact]
		public void AKotGivesTwoOrThreeAndTheHakemPasses()
		{
			GameManager gm = TestGame.Trick(GameType.hokm, CardType.Pik);
			gm.team1Score = 6;
			gm.hokmPlayerNumber = 1;
			gm.currentPlayerNumber = 0;
			// Player 0's trump ace takes team1 from 6 to 7 with team2 at 0. Player 1 held the
			// hakem, so the game scores 3 and the hakem moves to player 2.
			TestGame.Field(gm, (CardType.Pik, 12), (CardType.Del, 0), (CardType.Del, 1), (CardType.Del, 2));
			RunToEnd(gm.CalculateTurn());
			Assert.True(gm.isGameFinished);
			Assert.Equal(3, gm.team1GameScore);
			Assert.Equal(2, gm.hokmPlayerNumber);

			gm.team1Score = 0;
			gm.team2Score = 6;
			gm.hokmPlayerNumber = 3;
			gm.currentPlayerNumber = 1;
			// This time player 1 wins for team2, whose side holds the hakem. The score is 2 and
			// the hakem stays with player 3.
			TestGame.Field(gm, (CardType.Pik, 11), (CardType.Del, 3), (CardType.Del, 4), (CardType.Del, 5));
			RunToEnd(gm.CalculateTurn());
			Assert.Equal(2, gm.team2GameScore);
			Assert.Equal(3, gm.hokmPlayerNumber);
		}

		[Fact]
		public void EscapeOpensTheBackPanelWhereOkLosesAndCancelGoesOn()
		{
			GameManager gm = TestGame.Start();
			TestGame.PlayUntil(p => p == "turn");
			Assert.True(Program.Apply("turn", "esc"));
			Assert.Equal("back", Program.WaitForPrompt());
			Program.Apply("back", "cancel");
			Assert.Equal("turn", Program.WaitForPrompt());
			Program.Apply("turn", "esc");
			Assert.Equal("back", Program.WaitForPrompt());
			Program.Apply("back", "ok");
			Assert.Equal("main", Program.WaitForPrompt());
			Assert.True(UserData.Instance.lose);
		}

		[Theory]
		[InlineData("ok", 1, true)]
		[InlineData("skip", 0, false)]
		[InlineData("cancel", 1, false)]
		public void TheRateDialogsAnswers(string answer, int rate, bool opensStore)
		{
			GameManager gm = TestGame.Start();
			TestGame.PlayUntil(p => p == "turn");
			// Resets the stored rate so the panel's answer alone decides the value read back
			// below.
			PlayerPrefs.SetInt("rate", 0);
			gm.EnableRatePanel();
			string output = ConsoleOutput.Of(() =>
			{
				Assert.Equal("rate", Program.WaitForPrompt());
				Program.Apply("rate", answer);
				Assert.Equal("main", Program.WaitForPrompt());
			});
			Assert.Equal(rate, PlayerPrefs.GetInt("rate"));
			// Only the ok answer prints the native rate call that opens the store page.
			Assert.Equal(opensStore, output.Contains("com.mtz.nativecode.AndroidNative.Rate(https://cafebazaar.ir/app/com.allalix.hokm/?l=fa)"));
		}

		[Fact]
		public void ScreenEffects()
		{
			GameManager gm = TestGame.Start();
			FadeManager fade = FadeManager.Instance;
			Engine.Step();
			// Stopping the game's coroutines after one frame leaves only the fade and the effects
			// tested here running.
			gm.StopAllCoroutines();
			Assert.Equal(1f, fade.screen.color.a);
			for (int i = 0; i < 30; i++)
				Engine.Step();
			Assert.True(fade.screen.color.a <= 0f);
			Assert.False(fade.gameObject.activeSelf);

			CameraFix cameraFix = gm.cameraScript;
			// The orthographic size is half of fixedWidth divided by the aspect, compared to three
			// decimals.
			Assert.Equal(cameraFix.fixedWidth / Camera.main.aspect * 0.5f, Camera.main.orthographicSize, 3);
			cameraFix.StartCoroutine(cameraFix.ShakeCamera());
			Assert.NotEqual(cameraFix.firstPosition.x, cameraFix.transform.position.x);
			for (int i = 0; i < 20; i++)
				Engine.Step();
			Assert.Equal(cameraFix.firstPosition.x, cameraFix.transform.position.x);

			BoomBoom boom = gm.videoButton.GetComponent<BoomBoom>();
			gm.videoButton.SetActive(true);
			float min = 1f, max = 0f;
			for (int i = 0; i < 100; i++)
			{
				Engine.Step();
				min = System.Math.Min(min, boom.transform.localScale.x);
				max = System.Math.Max(max, boom.transform.localScale.x);
			}
			// Over 100 frames the button's scale swings between its limit and 1.
			Assert.Equal((boom.limit, 1f), (min, max));

			Card card = gm.allCards[0];
			card.transform.position = new Vector3(1f, 2f, 0f);
			card.RotateToBack();
			card.StartCoroutine(card.RotateToShowAnimation(0.4f));
			for (int i = 0; i < 30; i++)
				Engine.Step();
			Assert.False(card.back.gameObject.activeSelf);
			Assert.Equal((1f, 2f), (card.transform.position.x, card.transform.position.y));

			fade.FadeToScene("Main");
			// The scene changes only after the fade frames have run.
			Assert.Equal("Game", Engine.loadedLevel);
			for (int i = 0; i < 30; i++)
				Engine.Step();
			Assert.Equal("Main", Engine.loadedLevel);
		}
	}
}
