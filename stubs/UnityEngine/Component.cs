// Stand-in for Unity's engine (UnityEngine core): Component, Behaviour and MonoBehaviour (messages and coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		public string tag { get => _go.tag; set => _go.tag = value; }
		public override string name { get => _go.name; set => _go.name = value; }
		internal override bool IsAlive => !_destroyed && !_go._destroyed;

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b) Engine.EnabledChanged(b); }
		}
		public bool isActiveAndEnabled => _enabled && _go.activeInHierarchy;
	}

	/// <summary>Game scripts. Awake, Start, Update, OnEnable, OnDisable, OnDestroy and the other messages are found by reflection.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _ready;     // serialized fields filled; may receive messages
		internal bool _awoken;    // Awake ran
		internal bool _onEnabled; // OnEnable ran and OnDisable has not since
		internal bool _started;   // Start ran

		/// <summary>Runs the routine up to its first yield now, then on in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		/// <summary>Starts the named method (private ones too) as a coroutine; StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		/// <summary>Stops the coroutines this behaviour started by that name.</summary>
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
	}
}
