/*
 * The start: does the engine's part and no more. It registers the game's scenes, loads the loader
 * scene and runs frames, a count given on the command line (default 300). The splash has no clip
 * here, so the start ends it after two seconds, as its clip would.
 */
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		Scenes.Register();
		Engine.LoadScene(Scenes.Loader);
		int splashFrames = 0;
		for (int i = 0; i < frames; i++)
		{
			Engine.RunFrame();
			if (Scenes.Splash != null && Scenes.Splash.gameObject.activeSelf && ++splashFrames == (int)(2f / Engine.DeltaTime))
			{
				Scenes.Splash.AnimationEvent_OnSplashEnded();
			}
		}
		Console.WriteLine("Frames run: " + frames + ", screen: " + ManagerApp.currentSceneID);
		return 0;
	}
}
