using System.Linq;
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
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count >= 2 && gm.team1Score + gm.team2Score >= 2);
			string left = State(gm);

			gm = TestGame.Restart();
			Assert.Equal("turn", TestGame.PlayUntil(p => true));
			Assert.Equal(left, State(gm));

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
			TestGame.PlayUntil(p => p == "turn" && gm.fieldCards.Count == 0 && gm.team1Score + gm.team2Score >= 1 && gm.rafte.Last().player.id != 3);
			gm = TestGame.Restart();
			Assert.Equal("turn", TestGame.PlayUntil(p => true));
			Assert.Equal(0, gm.currentPlayerNumber);
			Assert.Empty(gm.fieldCards);
		}
	}
}
