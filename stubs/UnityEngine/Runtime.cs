// Stand-in for Unity's engine (UnityEngine core): Time, Screen, Input (touches given by tests), Application, Debug and Camera.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => Engine.DeltaTime;
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		public static int touchCount => _touches.Length;
		public static Touch GetTouch(int index) => _touches[index];
		/// <summary>Stand-in only: the touches the following frames see (none by default).</summary>
		public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	/// <summary>Platform and reachability are settable here so tests can take the other branches.</summary>
	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static bool runInBackground { get; set; }
		/// <summary>Stand-in only: the last URL given to OpenURL.</summary>
		public static string OpenedURL { get; private set; }

		static Application() => Reset();
		internal static void Reset()
		{
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			OpenedURL = null;
		}

		public static void OpenURL(string url)
		{
			OpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	/// <summary>Writes to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
	}

	public sealed class Camera : Behaviour
	{
		static Camera _main;
		public float orthographicSize = 5f;

		/// <summary>The scene's camera tagged MainCamera; one is made at (0, 0, -10) when the scene has none.</summary>
		public static Camera main
		{
			get
			{
				if (_main != null && _main.tag == "MainCamera" && _main._go.InScene) return _main;
				foreach (var c in Engine.FindAll<Camera>()) if (c.tag == "MainCamera") return _main = c;
				var go = new GameObject("Main Camera") { tag = "MainCamera" };
				go.transform.position = new Vector3(0, 0, -10);
				return _main = go.AddComponent<Camera>();
			}
		}

		/// <summary>Orthographic: (0,0) bottom-left to (1,1) top-right of the view; z is the distance from the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2 * halfWidth) + 0.5f, d.y / (2 * halfHeight) + 0.5f, d.z);
		}
	}
}
