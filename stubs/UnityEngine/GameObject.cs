// Stand-in for Unity's engine (UnityEngine core): GameObject, a named node holding components, active or not.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _asset; // registered as a Resources asset: outside the scene, gets no messages
		internal bool _keep;  // DontDestroyOnLoad root

		public string tag { get; set; } = "Untagged";
		/// <summary>Always a RectTransform, so UI code finds one on any object.</summary>
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new RectTransform { _go = this };
			_components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
		internal bool InScene { get { var t = transform; while (t._parent != null) t = t._parent; return !t.gameObject._asset; } }

		/// <summary>Runs OnEnable (and a first Awake) or OnDisable on the behaviours that change state.</summary>
		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

		public T GetComponent<T>()
		{
			foreach (var c in _components)
				if (c is T t && !c._destroyed) return t;
			return default;
		}

		/// <summary>This object's or a descendant's component, searching active objects only.</summary>
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default;
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (var child in transform._children)
			{
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default;
		}

		/// <summary>Calls the named method (private ones too) on this object's behaviours, e.g. OnTriggerEnter2D as physics would.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (var c in _components.ToArray())
				if (c is MonoBehaviour b && !b._destroyed) Engine.Send(b, methodName, value);
		}
	}
}
