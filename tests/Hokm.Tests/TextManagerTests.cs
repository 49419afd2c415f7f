using System.Linq;
using Xunit;

namespace Hokm.Tests
{
	public class TextManagerTests
	{
		[Fact]
		public void BreaksLinesAtTheLimitInVisualOrder()
		{
			TestGame.Start();
			string text = TextManager.Instance.GetPersianTextWithEnter("سلام دوست من بازی حکم شروع شد", 10);
			// No line is wider than the limit, spaces counted, nor is the last word left past it.
			string[] logical = { "سلام دوست ", "من بازی ", "حکم شروع ", "شد " };
			// Output lines are in display order, so each logical line comes back reversed
			// character by character.
			Assert.Equal(logical.Select(l => new string(l.Reverse().ToArray())), text.Split('\n'));
		}
	}
}
