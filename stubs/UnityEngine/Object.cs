// Stand-in for Unity's engine (UnityEngine core): the base Object with the engine's null semantics, Instantiate and Destroy.
using System;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool _destroyed;

		public virtual string name { get => _name; set => _name = value; }

		internal virtual bool IsAlive => !_destroyed;
		static bool Dead(Object o) => ReferenceEquals(o, null) || !o.IsAlive;

		/// <summary>A destroyed object equals null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool deadA = Dead(a), deadB = Dead(b);
			return deadA || deadB ? deadA && deadB : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>Deep-copies a GameObject tree (or a component's object, returning the copied component); other assets are copied memberwise.</summary>
		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);

		/// <summary>Destroys at the end of the current frame.</summary>
		public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

		/// <summary>The object's whole tree (from its root) outlives scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			var t = go.transform;
			while (t._parent != null) t = t._parent;
			t.gameObject._keep = true;
		}

		internal Object ShallowCopy() => (Object)MemberwiseClone();
	}
}
