// Stand-in for Unity's engine (UnityEngine core): what a coroutine may yield (WaitForSeconds, WaitForEndOfFrame, AsyncOperation, Coroutine, custom waits).
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A coroutine waits while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>A scene load (done in the frame after it was asked for, once activation is allowed) or a web request
	/// (done when first asked once the response came: asking waits for it).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string _scene;
		internal bool _done;
		internal float _progress;
		internal Task _task;

		public bool isDone { get { if (_task == null) return _done; _task.Wait(); return true; } }
		public float progress => isDone ? 1f : _progress;
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _name;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _waitFrame;
		internal double _waitUntil;
		internal bool _done;
	}
}
