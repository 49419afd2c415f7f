/*
 * Checks card ranking one card pair at a time against a started game's deck, with no trick played.
 * It first checks how getNumber remaps raw numbers for each game type. It then checks how bigger
 * settles a pair once the trump is set and the first field card fixes the lead suit.
 */
using System.Linq;
using Xunit;

namespace Hokm.Tests
{
	public class CardOrderTests
	{
		static Card Find(GameManager gm, CardType type, int number)
		{
			return gm.allCards.First(c => c.type == type && c.number == number);
		}

		[Fact]
		public void NumbersFollowTheGameType()
		{
			GameManager gm = TestGame.Start();
			Card two = Find(gm, CardType.Pik, 0), king = Find(gm, CardType.Pik, 11), ace = Find(gm, CardType.Pik, 12);
			gm.gameType = GameType.hokm;
			Assert.Equal(new[] { 0, 11, 12 }, new[] { two.getNumber(), king.getNumber(), ace.getNumber() });
			gm.gameType = GameType.saras;
			Assert.Equal(new[] { 0, 11, 12 }, new[] { two.getNumber(), king.getNumber(), ace.getNumber() });
			gm.gameType = GameType.naras;
			// Raw 0, 11 and 12 come back as 12, 1 and 0, which is 12 minus the number.
			Assert.Equal(new[] { 12, 1, 0 }, new[] { two.getNumber(), king.getNumber(), ace.getNumber() });
			gm.gameType = GameType.taknaras;
			// The ace keeps 12 while the rest map to 11 minus the number, so 0 becomes 11 and 11
			// becomes 0.
			Assert.Equal(new[] { 11, 0, 12 }, new[] { two.getNumber(), king.getNumber(), ace.getNumber() });
		}

		[Fact]
		public void TrumpBeatsLeadSuitAndLeadSuitBeatsTheRest()
		{
			GameManager gm = TestGame.Start();
			gm.gameType = GameType.hokm;
			gm.hokm = CardType.Del;
			Card leadTen = Find(gm, CardType.Khaj, 8), leadAce = Find(gm, CardType.Khaj, 12);
			Card trumpTwo = Find(gm, CardType.Del, 0), offAce = Find(gm, CardType.Pik, 12);
			// The lead suit comes from fieldCards[0], so this card must be on the field before any
			// bigger call.
			gm.fieldCards.Add(leadTen);
			Assert.True(leadAce.bigger(leadTen));
			Assert.False(leadTen.bigger(leadAce));
			Assert.True(trumpTwo.bigger(leadAce));
			Assert.False(leadAce.bigger(trumpTwo));
			Assert.True(leadTen.bigger(offAce));
			Assert.False(offAce.bigger(leadTen));
		}

		[Fact]
		public void WithoutTrumpNarasTurnsTheOrder()
		{
			GameManager gm = TestGame.Start();
			gm.gameType = GameType.naras;
			gm.hokm = CardType.None;
			Card two = Find(gm, CardType.Khesht, 0), ace = Find(gm, CardType.Khesht, 12), offTwo = Find(gm, CardType.Del, 0);
			// With no trump, an off-suit card loses even though its remapped two outranks
			// everything.
			gm.fieldCards.Add(ace);
			Assert.True(two.bigger(ace));
			Assert.False(offTwo.bigger(ace));
		}
	}
}
