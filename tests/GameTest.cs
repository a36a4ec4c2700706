// Base of the tests: each starts from a fresh engine, empty PlayerPrefs and the game's statics as
// they were at load (the engine reloads statics between plays), and the tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	static readonly Dictionary<FieldInfo, object> Statics = new Dictionary<FieldInfo, object>();

	static GameTest()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
		foreach (var type in typeof(ManagerGame).Assembly.GetTypes())
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition)
					Statics[field] = field.GetValue(null);
	}

	protected GameTest()
	{
		Restart();
		PlayerPrefs.DeleteAll();
		GameAnalyticsSDK.GameAnalytics.Events.Clear();
		AndroidJavaObject.Calls.Clear();
		Scenes.Splash = null;
	}

	/// <summary>Loads the menu scene as the loader does, and runs its first frames.</summary>
	protected static void LoadMenu(int frames = 5)
	{
		Engine.LoadScene(PanelDoorGlobal.MenuSceneName);
		Engine.RunFrames(frames);
	}

	/// <summary>Restarts the game: a new play of the start's scenes and assets, with the saved PlayerPrefs kept.</summary>
	protected static void Restart()
	{
		Engine.Reset();
		foreach (var pair in Statics) pair.Key.SetValue(null, pair.Value);
		Scenes.Register();
	}

	/// <summary>Ends the splash as its clip would.</summary>
	protected static void EndSplash()
	{
		Scenes.Splash.AnimationEvent_OnSplashEnded();
		Engine.RunFrames(30);
	}

	protected static T Field<T>(object target, string name) => Scenes.Get<T>(target, name);

	/// <summary>A loopback port that nothing listens on at the moment.</summary>
	protected static int FreePort()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
