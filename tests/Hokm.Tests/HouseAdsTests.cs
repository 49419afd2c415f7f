/*
 * Runs Ananas against a local HttpListener that serves a version file, an ad list and sized images
 * from a dictionary, and records each requested path. The constructor clears the static ad lists
 * and the session flag so each test fetches anew, and Dispose closes the server. Activate builds a
 * component with a panel and steps frames until its ads are ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hokm.Tests
{
	// Ananas against a small server of the test's own on 127.0.0.1.
	public class HouseAdsTests : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		readonly List<string> requests = new List<string>();
		readonly string host;

		public HouseAdsTests()
		{
			// Binding to port 0 lets the OS pick a free port, which is released and then given to
			// the HTTP listener.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			host = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			listener.Prefixes.Add(host + "/");
			listener.Start();
			Task.Run(Serve);
			Ananas.ads.Clear();
			Ananas.fullscreenads.Clear();
			Ananas.downloadedAdsForThisSession = false;
			files["/pust"] = Encoding.UTF8.GetBytes("v1");
			files["/gusht"] = Encoding.UTF8.GetBytes(
				"never:BN,NO:{http://ads.test/never}{never.png}{PRIORITY=0}\n" +
				"banner:BN,SP:{http://ads.test/banner}{banner.png}{PRIORITY=2}\n" +
				"full:FS,NO:{http://ads.test/full}{full.png}\n" +
				"elsewhere:BN,SP:{http://ads.test/elsewhere}{elsewhere.png}{NOTSHOWNIN=hokm}\n");
			files["/mokhallafat/never.png"] = Png(3, 4);
			files["/mokhallafat/banner.png"] = Png(320, 50);
			files["/mokhallafat/full.png"] = Png(480, 800);
			files["/mokhallafat/elsewhere.png"] = Png(5, 5);
		}

		public void Dispose()
		{
			listener.Close();
			Environment.SetEnvironmentVariable("HOKM_ADS_HOST", null);
		}

		async Task Serve()
		{
			// GetContextAsync throws once Dispose closes the listener, which ends the loop.
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				string path = context.Request.Url.AbsolutePath;
				lock (requests)
					requests.Add(path);
				byte[] body;
				// Unknown paths get a 404 with an empty body.
				context.Response.StatusCode = files.TryGetValue(path, out body) ? 200 : 404;
				context.Response.OutputStream.Write(body ?? new byte[0]);
				context.Response.Close();
			}
		}

		/// <summary>
		/// Writes width and height as two bytes each, high byte first, into a fixed header. 320
		/// gives 1 and 64, and only sizes below 65536 fit.
		/// </summary>
		static byte[] Png(int width, int height)
		{
			byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
			png[18] = (byte)(width >> 8);
			png[19] = (byte)width;
			png[22] = (byte)(height >> 8);
			png[23] = (byte)height;
			return png;
		}

		static void StepUntil(Func<bool> done)
		{
			// The 20 second wall-clock limit and the 1 ms sleep give the server thread time to
			// answer between frames.
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Engine.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done());
		}

		Ananas Activate()
		{
			GameObject gameObject = new GameObject("Ananas");
			Ananas ananas = gameObject.AddComponent<Ananas>();
			ananas.panel = new GameObject("Panel").AddComponent<Image>();
			ananas.host = host;
			ananas.appname = "hokm";
			ananas.ShowAds();
			StepUntil(() => ananas.adsReady);
			return ananas;
		}

		[Fact]
		public void AdsAreFetchedCachedChosenByPriorityShownAndClicked()
		{
			TestGame.Start();
			Ananas ananas = Activate();
			// The image for the ad with NOTSHOWNIN matching appname is never requested.
			Assert.Equal(new[] { "/pust", "/gusht", "/mokhallafat/never.png", "/mokhallafat/banner.png", "/mokhallafat/full.png" }, requests);
			Assert.Equal(2, Ananas.ads.Count);
			Assert.Equal(AdType.Special, Ananas.ads[1].type);
			Assert.Single(Ananas.fullscreenads);
			// Index 1 is the priority-2 special banner, not the priority-0 one.
			Assert.Equal(1, ananas.currentAd);
			Assert.True(ananas.panel.gameObject.activeSelf);
			Assert.Equal((320, 50), (ananas.panel.sprite.texture.width, ananas.panel.sprite.texture.height));
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ananas-data-banner")));

			ananas.RandomAds();
			string output = Hokm.Tests.ConsoleOutput.Of(() =>
			{
				ananas.AdClicked();
				ananas.FullScreenAdClicked();
			});
			Assert.Equal("open http://ads.test/banner\nopen http://ads.test/full\n", output);

			requests.Clear();
			Ananas.ads.Clear();
			Ananas.fullscreenads.Clear();
			Ananas.downloadedAdsForThisSession = false;
			// The list and images must now come from the cache. Only the version file is
			// requested, and the removed banner still shows at 320 by 50.
			files.Remove("/mokhallafat/banner.png");
			ananas = Activate();
			Assert.Equal(new[] { "/pust" }, requests);
			Assert.Equal((320, 50), (ananas.panel.sprite.texture.width, ananas.panel.sprite.texture.height));
		}

		[Fact]
		public void InAGameWithAdsTheSpecialAdsTakeTurnsThenTheBanner()
		{
			// The game's own ad component reads this variable to reach the local server.
			Environment.SetEnvironmentVariable("HOKM_ADS_HOST", host);
			GameManager gm = TestGame.Start();
			TestGame.PlayUntil(p => p == "turn");
			StepUntil(() => gm.DownAdsCanvas.gameObject.activeSelf);
			Assert.Same(Ananas.ads[1].image, gm.DownAdsImage.sprite);
			Assert.Equal("Ad: http://ads.test/banner\n", Hokm.Tests.ConsoleOutput.Of(() => Hokm.Example.Program.WaitForPrompt()));
			Assert.True(Hokm.Example.Program.Apply("turn", "ad"));
			Assert.Equal("open http://ads.test/banner\n", Hokm.Tests.ConsoleOutput.Of(Engine.Step));
			Assert.False(gm.adad.bannerShown);
			// Steps through 51 seconds of frames, after which the banner is hidden and marked as
			// shown.
			for (int i = 0; i < 51 / Engine.frameTime; i++)
				Engine.Step();
			Assert.False(gm.DownAdsCanvas.gameObject.activeSelf);
			Assert.True(gm.adad.bannerShown);
			// BackPanelOK clears the shown mark.
			gm.BackPanelOK();
			Assert.False(gm.adad.bannerShown);
		}
	}
}
