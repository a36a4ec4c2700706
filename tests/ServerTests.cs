// Settings download (ManagerServer against a local HTTP server) and the Android helper (ManagerPlugin
// against the recording Android stand-in).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests in this class change the process-wide GAME_SERVER_HOST variable through
/// SettingsServer, whose Dispose clears it again when the test ends.
/// </summary>
public class ServerTests : GameTest
{
	/// <summary>Answers every request on 127.0.0.1 with Status and Body; GAME_SERVER_HOST points the game here.</summary>
	sealed class SettingsServer : IDisposable
	{
		/// <summary>
		/// Started only when the constructor's listen flag is true; Dispose stops it only if it is
		/// listening but closes it in either case.
		/// </summary>
		readonly HttpListener _listener = new HttpListener();
		/// <summary>
		/// Filled from the listener's background task and read by the test thread, so additions to
		/// it are made under a lock on the list.
		/// </summary>
		public readonly List<string> Paths = new List<string>();
		/// <summary>
		/// Read at each request, so a test may change Status or Body between requests and the next
		/// answer uses the new value.
		/// </summary>
		public int Status = 200;
		public string Body;

		public SettingsServer(bool listen = true)
		{
			// The port is chosen and published before the listen check, so with listen false the
			// game is sent to a port where nothing answers and its request fails.
			int port = FreePort();
			Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
			if (!listen) return;
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			// The loop records each request's path, answers with the current Status and Body, and
			// closes the response; it ends when GetContextAsync throws, which happens once Dispose
			// stops the listener.
			Task.Run(async () =>
			{
				while (_listener.IsListening)
				{
					HttpListenerContext context;
					try { context = await _listener.GetContextAsync(); }
					catch (Exception) { return; }
					lock (Paths) Paths.Add(context.Request.Url.AbsolutePath);
					context.Response.StatusCode = Status;
					var bytes = Encoding.UTF8.GetBytes(Body);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			});
		}

		/// <summary>
		/// Clearing the variable keeps later tests from being sent to this port after the listener
		/// is gone.
		/// </summary>
		public void Dispose()
		{
			if (_listener.IsListening) _listener.Stop();
			_listener.Close();
			Environment.SetEnvironmentVariable("GAME_SERVER_HOST", null);
		}
	}

	/// <summary>
	/// bool.ToString gives "True" or "False", so it is lowered to JSON literals; Settings(3, true,
	/// 2, true, 30, 60) yields
	/// {"version":3,"data":{"canShowRate":true,"othersState":2,"InterstitialAds":true,"InterstitialAdsIntervalTime1":30,"InterstitialAdsIntervalTime2":60}}.
	/// </summary>
	static string Settings(int version, bool canShowRate, int othersState, bool interstitial, int time1, int time2) =>
		"{\"version\":" + version + ",\"data\":{\"canShowRate\":" + canShowRate.ToString().ToLower() + ",\"othersState\":" + othersState +
		",\"InterstitialAds\":" + interstitial.ToString().ToLower() + ",\"InterstitialAdsIntervalTime1\":" + time1 + ",\"InterstitialAdsIntervalTime2\":" + time2 + "}}";

	/// <summary>
	/// The order here fixes the order of every expected array; InterstitialAdsAssignedValue is not
	/// in the body, so only the game can write it.
	/// </summary>
	static readonly string[] Keys = { "canShowRate", "othersState", "version", "InterstitialAdsAssignedValue", "InterstitialAds", "InterstitialAdsIntervalTime1", "InterstitialAdsIntervalTime2" };

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a key that was never set.
	/// </summary>
	static int[] Stored() => Array.ConvertAll(Keys, k => PlayerPrefs.GetInt(k));

	/// <summary>Adds the settings manager as a scene holding it would, with its inspector id, and lets its request finish.</summary>
	static ManagerServer AddServer(string settingsID)
	{
		var go = new GameObject("ManagerServer");
		// Adding the component to an inactive object defers its Awake until activation, so
		// settingsID is already assigned when the component starts.
		go.SetActive(false);
		var server = go.AddComponent<ManagerServer>();
		server.settingsID = settingsID;
		go.SetActive(true);
		Engine.RunFrames(3);
		return server;
	}

	[Fact]
	public void TheMenusSettingsDownloadStoresRateAndInterstitialKeysAndTakesOthersStateOnlyFromANewerVersion()
	{
		// The stored version 2 is lower than the body's 3, which is what lets othersState 2 be
		// taken on the first download.
		PlayerPrefs.SetInt("version", 2);
		using (var web = new SettingsServer { Body = Settings(3, true, 2, true, 30, 60) })
		{
			LoadMenu();
			var server = ManagerServer.Instance;
			Assert.Equal(new[] { "/games/settings/com.game" }, web.Paths);
			// Traced: canShowRate true gives 1, othersState 2, version 3, the assigned value 1,
			// InterstitialAds true gives 1, then 30 and 60.
			Assert.Equal(new[] { 1, 2, 3, 1, 1, 30, 60 }, Stored());

			// Same version 3 as now stored, so othersState 5 is ignored and stays 2, while
			// canShowRate, InterstitialAds and both intervals become 0, 0, 45 and 90.
			web.Body = Settings(3, false, 5, false, 45, 90);
			server.InitContent();
			Engine.RunFrames(3);
			Assert.Equal(2, web.Paths.Count);
			Assert.Equal(new[] { 0, 2, 3, 1, 0, 45, 90 }, Stored());
		}
	}

	[Theory]
	[InlineData(500, true)]
	[InlineData(200, true)]
	[InlineData(200, false)]
	public void AFailedRequestOrAnUnreadableBodyChangesNoneOfTheStoredSettings(int status, bool listen)
	{
		var before = new[] { 1, 4, 1, 1, 1, 10, 20 };
		for (int i = 0; i < Keys.Length; i++) PlayerPrefs.SetInt(Keys[i], before[i]);
		// Three failures: a 500 answer carrying otherwise valid, differing settings, a 200 answer
		// whose body is not JSON, and no listener at all.
		string body = status == 500 ? Settings(9, false, 7, false, 99, 99) : "<html>Service busy</html>";
		using (var web = new SettingsServer(listen) { Status = status, Body = body })
		{
			AddServer("game-7");
			// With listen false nothing can record a request, so the path list stays empty.
			Assert.Equal(listen ? 1 : 0, web.Paths.Count);
			Assert.Equal(before, Stored());
		}
	}

	[Fact]
	public void ThePluginStartsTheEnabledHelpersAndPassesItsCallsAndTheProximityStateToAndroid()
	{
		var go = new GameObject("Managers");
		// Inactive while the two enable flags are set, so activation starts exactly those helpers.
		go.SetActive(false);
		var plugin = go.AddComponent<ManagerPlugin>();
		plugin.enableCommon = true;
		plugin.enableProximitySensor = true;
		go.SetActive(true);
		string common = plugin.prefix + ".CommonHelper.", camera = "android.hardware.Camera.open";
		Assert.Equal(new[] { common + "InitHelper(Managers)", plugin.prefix + ".ProximitySensorHelper.InitHelper(Managers)" }, AndroidJavaObject.Calls);

		// Cleared so the next assertion sees only the calls made by the static methods below.
		AndroidJavaObject.Calls.Clear();
		ManagerPlugin.CreateWebView("Help", "help.html");
		ManagerPlugin.CreateImageForDownload("Offer", "offer.png");
		ManagerPlugin.Alert("Saved");
		ManagerPlugin.Vibrate();
		ManagerPlugin.FlashLightOn(true);
		ManagerPlugin.FlashLightOn(false);
		// Turning the light on opens camera 0, reads its parameters, sets torch mode and writes
		// the parameters back; turning it off releases the camera.
		Assert.Equal(new[]
		{
			common + "CreateWebView(Help,help.html)", common + "CreateImageForDownload(Offer,offer.png)", common + "Alert(Saved)",
			plugin.prefix + ".CameraHelper.Vibrate()",
			"android.hardware.Camera.open(0)", camera + ".getParameters()", camera + ".getParameters.setFlashMode(torch)",
			camera + ".setParameters(" + camera + ".getParameters)", camera + ".release()",
		}, AndroidJavaObject.Calls);

		var states = new List<bool>();
		// CallBackProximity parses the "true" or "false" string and hands the result to this
		// delegate.
		plugin.callBackProximitySensor = states.Add;
		plugin.CallBackProximity("true");
		plugin.CallBackProximity("false");
		Assert.Equal(new[] { true, false }, states);
	}
}
