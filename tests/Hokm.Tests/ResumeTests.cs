/*
 * Leaves a game at chosen points, restarts the program on the same data folder and compares the
 * resumed game with the one left. State flattens names, hands, field, trick and game scores,
 * trump, hakem and current player into one string. Equal strings mean the resume restored all of
 * them.
 */
using System.Linq;
using Hokm.Example;
using Xunit;

namespace Hokm.Tests
{
	public class ResumeTests
	{
		static string State(GameManager gm)
		{
			string Cards(System.Collections.Generic.IEnumerable<Card> cards) { return string.Join(",", cards.Select(c => c.type + "" + c.number + "p" + c.player.id)); }
			return string.Join("|", gm.names.Select(n => n.text)) + "|" + string.Join("|", gm.players.Select(p => Cards(p.cards)))
				+ "|field " + Cards(gm.fieldCards) + "|tricks " + gm.team1Score + gm.team2Score + "|game " + gm.team1GameScore + gm.team2GameScore
				+ "|trump " + gm.hokm + "|hakem " + gm.hokmPlayerNumber + "|current " + gm.currentPlayerNumber;
		}

		[Fact]
		public void AGameLeftWithATrickHalfPlayedComesBackAndPlaysOn()
		{
			GameManager gm = TestGame.Start();
			// At least two tricks are done and two cards lie on the field, so both collected and
			// half-played state must survive.
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count >= 2 && gm.team1Score + gm.team2Score >= 2);
			string left = State(gm);

			gm = TestGame.Restart();
			Assert.Equal("turn", TestGame.PlayUntil(p => true));
			Assert.Equal(left, State(gm));

			// A finished game clears the resume, so the next start has all scores at zero.
			Assert.Equal("rate", TestGame.PlayUntil(p => p == "rate"));
			Assert.False(DataBaseHandler.Instance.HasResume());
			gm = TestGame.Restart();
			TestGame.PlayUntil(p => true);
			Assert.Equal((0, 0, 0, 0), (gm.team1Score, gm.team2Score, gm.team1GameScore, gm.team2GameScore));
		}

		[Fact]
		public void TheTricksWinnerLeadsAfterAResume()
		{
			GameManager gm = TestGame.Start();
			// On player 0's turn with an empty field, player 0 won the last trick, so after the
			// restart player 0 must lead again.
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count == 0 && gm.team1Score + gm.team2Score >= 1 && gm.rafte.Last().player.id != 3);
			gm = TestGame.Restart();
			Assert.Equal("turn", TestGame.PlayUntil(p => true));
			Assert.Equal(0, gm.currentPlayerNumber);
			Assert.Empty(gm.fieldCards);
		}

		[Fact]
		public void ANarasHandLeftInTheMiddleComesBackAsNarasWithOnlyItsFieldShown()
		{
			GameManager gm;
			// Restarts until player 0 is the one asked for the trump. The answer 5 leads to naras
			// with no trump, as checked after the resume.
			do
				gm = TestGame.Start(saras: true);
			while (TestGame.PlayUntil(p => p == "trump" || p == "turn") != "trump");
			Assert.True(Program.Apply("trump", "5"));
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count >= 1 && gm.team1Score + gm.team2Score >= 1);

			gm = TestGame.Restart(saras: true);
			string shown = ConsoleOutput.Of(() => Assert.Equal("turn", TestGame.PlayUntil(p => true)));
			Assert.Equal((GameType.naras, CardType.None), (gm.gameType, gm.hokm));
			// The resume prints each field card as the player's name plus the card, in field
			// order. Ad lines and empty lines are ignored.
			Assert.Equal(gm.fieldCards.Select(c => gm.names[c.player.id].text + " plays " + Program.CardName(c)), shown.Split('\n').Where(l => !l.StartsWith("Ad: ") && l != ""));

			TestGame.PlayUntil(p => p == "turn" && gm.rafte.Count == 4);
			// In naras the lowest raw number of the lead suit takes the trick, so its player must
			// lead the next one, or player 0 when the field is empty.
			Card lowest = gm.rafte.Where(c => c.type == gm.rafte[0].type).OrderBy(c => c.number).First();
			Assert.Equal(lowest.player.id, gm.fieldCards.Count > 0 ? gm.fieldCards[0].player.id : 0);
		}
	}
}
