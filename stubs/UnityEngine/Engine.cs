// Stand-in for Unity's engine (UnityEngine core): the host-facing Engine (not in real Unity) that runs scenes, the component lifecycle, frames and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Time.deltaTime returns this.</summary>
		public static float DeltaTime = 1f / 30f;
		/// <summary>Frames run so far.</summary>
		public static int FrameCount;
		/// <summary>Raised once per frame, after Update and coroutines (tweens hook here).</summary>
		public static event Action OnFrame;

		internal static double Time; // seconds of frames run so far
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static List<Component> _loading; // components added while a scene builds
		static AsyncOperation _pendingLoad;

		#region Host API

		public static void RegisterScene(string name, Action build) => _scenes[name] = build;

		/// <summary>Ends every scene object but DontDestroyOnLoad ones (OnDisable, OnDestroy), then runs the scene's builder; after it returns, the new
		/// components get their serialized fields filled, then Awake and OnEnable in creation order (active objects only).</summary>
		public static void LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			foreach (var go in _objects.ToArray())
				if (go.transform._parent == null && go.InScene && !go._keep) DestroyNow(go);
			var queue = _loading = new List<Component>();
			try
			{
				build();
				for (int i = 0; i < queue.Count; i++) FillFields(queue[i], queue[i]); // placeholders made here join the queue
			}
			finally { _loading = null; }
			foreach (var c in queue) if (c is MonoBehaviour b) b._ready = true;
			foreach (var c in queue) if (c is MonoBehaviour b) Wake(b);
		}

		/// <summary>One frame: pending scene load, Start of new behaviours, Update, coroutines, OnFrame,
		/// end-of-frame coroutines, then the destroys asked for.</summary>
		public static void RunFrame()
		{
			FrameCount++;
			Time += DeltaTime;
			var load = _pendingLoad;
			if (load != null)
			{
				if (load.allowSceneActivation) { _pendingLoad = null; LoadScene(load._scene); load._done = true; }
				else load._progress = 0.9f;
			}
			foreach (var b in _behaviours.ToArray())
				if (!b._started && b._onEnabled && b.IsAlive)
				{
					b._started = true;
					if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
				}
			foreach (var b in _behaviours.ToArray())
				if (b._started && b._onEnabled && b.IsAlive) Send(b, "Update");
			foreach (var co in _coroutines.ToArray())
				if (!co._done && !(co._wait is WaitForEndOfFrame) && Ready(co)) Step(co);
			try { OnFrame?.Invoke(); }
			catch (Exception e) { LogException(e); }
			foreach (var co in _coroutines.ToArray())
				if (!co._done && co._wait is WaitForEndOfFrame) Step(co);
			_coroutines.RemoveAll(c => c._done);
			while (_toDestroy.Count > 0)
			{
				var list = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

		/// <summary>Runs frames until the condition holds (checked before each frame and after the last); returns whether it did.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		/// <summary>Destroys every object at once (scene objects get OnDisable/OnDestroy), clears coroutines, pending destroys
		/// and loads, Resources registrations, touches, Application settings, frame count and time. Scenes and OnFrame stay.</summary>
		public static void Reset()
		{
			foreach (var go in _objects.ToArray())
				if (go.transform._parent == null) DestroyNow(go);
			_objects.Clear();
			_behaviours.Clear();
			_toDestroy.Clear();
			_coroutines.Clear();
			_pendingLoad = null;
			_loading = null;
			FrameCount = 0;
			Time = 0;
			Resources.Clear();
			_none.Clear();
			Input.SetTouches();
			Application.Reset();
		}

		/// <summary>All live components of the type in the scene (inactive ones too; not Resources assets).</summary>
		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			var list = new List<T>();
			foreach (var go in _objects)
				if (go.InScene)
					foreach (var c in go._components)
						if (c is T t && !c._destroyed) list.Add(t);
			return list;
		}

		#endregion

		#region Lifecycle

		internal static void Register(GameObject go) => _objects.Add(go);

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!go._components.Exists(x => r.m_Type0.IsInstanceOfType(x))) AddComponent(go, r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = go;
			go._components.Add(c);
			var b = c as MonoBehaviour;
			if (b != null) _behaviours.Add(b);
			if (_loading != null) { _loading.Add(c); return c; }
			FillFields(c, c);
			if (b != null) { b._ready = true; Wake(b); }
			return c;
		}

		// Awake the first time the object is active, then OnEnable when enabled.
		static void Wake(MonoBehaviour b)
		{
			if (!b._ready || !b.IsAlive || !b._go.activeInHierarchy || !b._go.InScene) return;
			if (!b._awoken) { b._awoken = true; Send(b, "Awake"); }
			if (b._enabled && !b._onEnabled && b.IsAlive && b._go.activeInHierarchy) { b._onEnabled = true; Send(b, "OnEnable"); }
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b._onEnabled) return;
			b._onEnabled = false;
			Send(b, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b._enabled) Wake(b);
			else Disable(b);
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive) return;
			if (wasActive) Deactivate(go);
			else Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (var c in go._components.ToArray()) if (c is MonoBehaviour b) Wake(b);
			foreach (var t in go.transform._children.ToArray()) if (t.gameObject._active) Activate(t.gameObject);
		}

		// A deactivated object's behaviours get OnDisable and lose their coroutines.
		static void Deactivate(GameObject go)
		{
			foreach (var c in go._components.ToArray())
				if (c is MonoBehaviour b) { StopCoroutines(b, null); Disable(b); }
			foreach (var t in go.transform._children.ToArray()) if (t.gameObject._active) Deactivate(t.gameObject);
		}

		internal static void QueueDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !_toDestroy.Contains(o)) _toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o._destroyed) return;
			if (o is GameObject go)
			{
				bool scene = go.InScene;
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go, scene);
				go.transform._parent?._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (o is Component c)
			{
				if (c is Transform || c._go._destroyed) return;
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b, null);
					Disable(b);
					if (b._awoken && b._go.InScene) Send(b, "OnDestroy");
					_behaviours.Remove(b);
				}
				c._go._components.Remove(c);
				c._destroyed = true;
			}
			else o._destroyed = true;
		}

		static void DestroyTree(GameObject go, bool scene)
		{
			foreach (var c in go._components.ToArray())
			{
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b, null);
					if (b._awoken && scene) Send(b, "OnDestroy");
					_behaviours.Remove(b);
				}
				c._destroyed = true;
			}
			go._destroyed = true;
			_objects.Remove(go);
			foreach (var t in go.transform._children.ToArray()) DestroyTree(t.gameObject, scene);
		}

		// Takes a Resources asset out of the scene: no more messages, frames or coroutines; scene loads keep it.
		internal static void MakeAsset(GameObject go)
		{
			if (go.transform._parent != null) { go.transform._parent._children.Remove(go.transform); go.transform._parent = null; }
			go._asset = true;
			foreach (var b in Behaviours(go)) { StopCoroutines(b, null); b._onEnabled = false; }
		}

		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The named instance method (private too) with at most one parameter, up the class chain to MonoBehaviour; cached.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
			return _methods[(type, name)] = m;
		}

		/// <summary>Calls a message method if the behaviour has it; an exception is logged, as the engine does, and the frame goes on.</summary>
		internal static object Send(MonoBehaviour b, string message, object arg = null)
		{
			var m = FindMethod(b.GetType(), message);
			if (m == null) return null;
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		static void LogException(Exception e) => Console.Out.WriteLine("Exception: " + e);

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _name = name };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var co in _coroutines)
				if (ReferenceEquals(co._owner, owner) && (name == null || co._name == name)) co._done = true;
		}

		// Runs the coroutine until it yields something to wait for; nested IEnumerators run inside it.
		static void Step(Coroutine co)
		{
			while (!co._done)
			{
				var top = co._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); co._done = true; return; }
				if (co._done) return;
				if (!more)
				{
					co._stack.Pop();
					if (co._stack.Count > 0) continue;
					co._done = true;
					foreach (var waiting in _coroutines.ToArray()) // a coroutine waiting on this one goes on at once
						if (!waiting._done && waiting._wait == co) Step(waiting);
					return;
				}
				if (top.Current is IEnumerator nested) { co._stack.Push(nested); continue; }
				co._wait = top.Current;
				co._waitFrame = FrameCount;
				if (co._wait is WaitForSeconds w) co._waitUntil = Time + w._seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co._wait)
			{
				case WaitForSeconds _: return FrameCount > co._waitFrame && Time >= co._waitUntil - 1e-5;
				case Coroutine other: return other._done;
				case AsyncOperation op: return FrameCount > co._waitFrame && op.isDone;
				case CustomYieldInstruction y: return FrameCount > co._waitFrame && !y.keepWaiting;
				default: return FrameCount > co._waitFrame; // null: the next frame
			}
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (!_scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return null;
			}
			return _pendingLoad = new AsyncOperation { _scene = name };
		}

		#endregion
	}
}
