using System;
using System.Linq;
using Hokm.Example;
using UnityEngine;
using Xunit;

namespace Hokm.Tests
{
	public class AdsTests : IDisposable
	{
		/// <summary>
		/// The toast expected when a coin video is left before its end.
		/// </summary>
		const string coinError = "خطا، ویدئو را تا انتها تماشا کنید تا به شما سکه اضافه شود!";

		public void Dispose()
		{
			// xUnit calls this after each test, so the next test starts with ads watched to the
			// end.
			Tapsell.leaveAdBeforeEnd = false;
		}

		static string Hand(GameManager gm)
		{
			return string.Join(",", gm.players[0].cards.Select(Program.CardName));
		}

		static string Toast()
		{
			return ToastManager.Instance.panel.activeSelf ? ToastManager.Instance.text.text : null;
		}

		static string Persian(string message)
		{
			// Expected text gets the same line breaking the toast applies, with its lineLimit.
			return TextManager.Instance.GetPersianTextWithEnter(message, ToastManager.Instance.lineLimit);
		}

		static void Steps(int count)
		{
			for (int i = 0; i < count; i++)
				Engine.Step();
		}

		static void LoadMain()
		{
			TestGame.Start();
			Engine.LoadNow("Main");
			Steps(3);
		}

		[Fact]
		public void TheTrumpPanelsVideoDealsAgainOnlyWhenWatchedToTheEnd()
		{
			GameManager gm = null;
			// Up to 60 fresh games are dealt, stopping as soon as seat 0, the console player, is
			// hakem.
			for (int i = 0; i < 60 && (gm == null || gm.hokmPlayerNumber != 0); i++)
			{
				gm = TestGame.Start();
				Assert.NotNull(Program.WaitForPrompt());
			}
			Assert.True(gm.videoButton.activeSelf);
			string hand = Hand(gm);
			Assert.True(Program.Apply("trump", "video"));
			Assert.Equal("video", Program.WaitForPrompt());
			Program.Apply("video", "yes");
			Assert.Equal("trump", Program.WaitForPrompt());
			// A watched video deals again: the hand differs and the button stays available.
			Assert.NotEqual(hand, Hand(gm));
			Assert.True(gm.videoButton.activeSelf);

			// Left before its end: an error toast, the button hidden and the same hand.
			Tapsell.leaveAdBeforeEnd = true;
			hand = Hand(gm);
			Program.Apply("trump", "video");
			Program.WaitForPrompt();
			Program.Apply("video", "yes");
			Assert.Equal("trump", Program.WaitForPrompt());
			Assert.Equal(Persian("خطا، ویدئو را تا انتها تماشا کنید!"), Toast());
			Assert.False(gm.videoButton.activeSelf);
			Assert.Equal(hand, Hand(gm));
		}

		// The game's last trick, taken by the opponents at 6: a lost game, with or without the last-hand ad ready.
		static GameManager LoseTheGame(bool lastHandAd)
		{
			GameManager gm = TestGame.Trick(GameType.hokm, CardType.Pik);
			PlayerPrefs.SetInt("rate", 1);
			if (lastHandAd)
				AndroidBridge.Instance.requestAd(1, true);
			gm.team2GameScore = 6;
			gm.team1Score = 1;
			gm.team2Score = 6;
			// Pik is trump, and the Pik card numbered 12, an A, is the only trump on the field, so
			// it takes the trick.
			TestGame.Field(gm, (CardType.Del, 0), (CardType.Pik, 12), (CardType.Del, 1), (CardType.Del, 2));
			// Runs the trick's end as the game does after a fourth card.
			gm.StartCoroutine(gm.GoToNextPlayer());
			return gm;
		}

		[Fact]
		public void ALostGameOffersALastHandForAVideo()
		{
			GameManager gm = LoseTheGame(true);
			Assert.Equal("lose", Program.WaitForPrompt());
			Program.Apply("lose", "video");
			Assert.NotEqual("lose", Program.WaitForPrompt());
			// The video grants one more hand: the game score stays 6 and 13 new cards are dealt.
			Assert.Equal(6, gm.team2GameScore);
			Assert.Equal(13, gm.players[0].cards.Count);

			LoseTheGame(true);
			Assert.Equal("lose", Program.WaitForPrompt());
			Program.Apply("lose", "no");
			Assert.Equal("main", Program.WaitForPrompt());
		}

		[Fact]
		public void ALostGameWithoutALastHandAdGoesToMain()
		{
			LoseTheGame(false);
			Assert.Equal("main", Program.WaitForPrompt());
		}

		[Fact]
		public void CoinVideosInMainGiveCoinsWithAToastUnlessLeftBeforeTheEnd()
		{
			LoadMain();
			MainManager main = MainManager.Instance;
			Assert.True(main.videoButton.activeSelf);
			AndroidBridge.Instance.ShowAd(0);
			// Zone 0 pays 100 coins at once; the coin text updates in the same call and the button
			// hides.
			Assert.Equal(100, UserData.Instance.coin);
			Assert.Equal(Persian("100 سکه هدیه اضافه شد!"), Toast());
			Assert.False(main.videoButton.activeSelf);
			Assert.Equal("100", main.coinText.text);
			Steps(1);
			// After one frame HandleVideoAd2 has requested the next zone-0 ad and the button is
			// back.
			Assert.True(main.videoButton.activeSelf);

			AndroidBridge.Instance.requestAd(2, true);
			AndroidBridge.Instance.ShowAd(2);
			// Zone 2 pays 200: 100 + 200 = 300.
			Assert.Equal(300, UserData.Instance.coin);
			Assert.Equal(Persian("200 سکه هدیه اضافه شد!"), Toast());
			Steps(110);
			// After 110 frames the toast is hidden.
			Assert.Null(Toast());
			Assert.Equal("300", main.coinText.text);

			Tapsell.leaveAdBeforeEnd = true;
			AndroidBridge.Instance.ShowAd(0);
			Assert.Equal(300, UserData.Instance.coin);
			Assert.Equal(Persian(coinError), Toast());
			Steps(1);
			Assert.True(main.videoButton.activeSelf);
		}

		[Fact]
		public void PurchasesAnswerUnpaidAndOnlyAPaidAnswerGivesItsSku()
		{
			LoadMain();
			AndroidBridge bridge = AndroidBridge.Instance;
			string output = ConsoleOutput.Of(() =>
			{
				bridge.DoPurchase("coins5000", true);
				Assert.Equal("coins5000", UserData.Instance.lastSku);
				bridge.DoPurchaseWithCheck("full");
				Assert.Equal("full", UserData.Instance.lastSku);
				bridge.SucceedLastPurchase();
			});
			Assert.Contains("com.bazaar.purchase.BuyActivity.OpenActivityForPurchase(coins5000, BAZAAR_RSA_KEY, True, False, False)", output);
			Assert.Contains("com.bazaar.purchase.BuyActivity.OpenActivityForPurchase(full, BAZAAR_RSA_KEY, True, True, True)", output);
			Steps(1);
			Assert.Equal(Persian("پرداخت ناموفق"), Toast());
			Assert.Equal((0, true, false), (UserData.Instance.coin, UserData.Instance.hasAdd, UserData.Instance.isFull));

			string[] skus = UserData.Instance.bazaarSKUNames;
			int[] coins = { 5000, 12000, 40000, 125000 };
			for (int i = 0; i < 4; i++)
			{
				int before = UserData.Instance.coin;
				bridge.PurhcaseSucceed(skus[i] + ",purchase-data");
				// Each coin SKU adds its amount: 5000 + 12000 + 40000 + 125000 = 182000.
				Assert.Equal(before + coins[i], UserData.Instance.coin);
			}
			Steps(1);
			Assert.Equal("182000", MainManager.Instance.coinText.text);
			bridge.PurhcaseSucceed(skus[4] + ",purchase-data");
			// The noads SKU clears hasAdd; the full SKU then turns the coin text into "-".
			Assert.Equal((false, false), (UserData.Instance.hasAdd, UserData.Instance.isFull));
			bridge.PurhcaseSucceed(skus[5] + ",purchase-data");
			Assert.Equal("-", MainManager.Instance.coinText.text);

			TestGame.Restart();
			// Coins, hasAdd and isFull keep their values across TestGame.Restart.
			Assert.Equal((182000, false, true), (UserData.Instance.coin, UserData.Instance.hasAdd, UserData.Instance.isFull));
		}

		[Fact]
		public void AndroidHelpersReachTheDevice()
		{
			TestGame.Start();
			AndroidBridge bridge = AndroidBridge.Instance;
			string output = ConsoleOutput.Of(() =>
			{
				bridge.SendAPK("com.allalix.hokm");
				bridge.ShowToast("salam");
				bridge.SendEmail("a@b.c", "subject", "text");
				bridge.ResetTimer();
				bridge.GetTimer();
				bridge.StartTimerService();
				bridge.StopTimerService();
				bridge.SetAlarm(3, "title", "body", 60);
				bridge.CancelAlarm(3);
			});
			string native = "device: com.mtz.nativecode.AndroidNative.";
			// Each helper prints exactly one line for the AndroidNative class, in call order; the
			// alarm cancel is expected under the method name "CancenlAlarm".
			Assert.Equal(new[] { "SendAPK(com.allalix.hokm)", "ShowToast(salam)", "SendEmail(a@b.c, subject, text)", "ResetTimer()", "GetTimer()",
				"StartTimerService()", "StopTimerService()", "SetAlarm(3, title, body, 60)", "CancenlAlarm(3)" }.Select(s => native + s),
				output.Split('\n', StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
