// Stand-in for Unity's engine (UnityEngine core): what scene data would give a component (never-null serialized fields) and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public static partial class Engine
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Assembly, bool> _gameAssemblies = new Dictionary<Assembly, bool>();
		static int _fillDepth;
		static readonly HashSet<(Component, string)> _none = new HashSet<(Component, string)>();

		/// <summary>Stand-in only: the scene file holds None in this reference field of a component it builds, so loading leaves it null.</summary>
		public static void SetNone(Component component, string field) => _none.Add((component, field));

		// Game (and test) code: assemblies built against the stand-ins, not the stand-ins or the framework.
		static bool IsGameType(Type t)
		{
			var a = t.Assembly;
			if (!_gameAssemblies.TryGetValue(a, out bool game))
				_gameAssemblies[a] = game = a != typeof(Object).Assembly && a.GetReferencedAssemblies().Any(n => n.Name == typeof(Object).Assembly.GetName().Name);
			return game;
		}

		static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

		static bool IsUserSerializable(Type t) =>
			t.IsClass && !t.IsAbstract && IsGameType(t) && t.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) =>
			go._components.OfType<MonoBehaviour>().Concat(go.transform._children.SelectMany(t => Behaviours(t.gameObject)));

		#region Serialized fields

		// Fills the null serialized fields of a game component (or [Serializable] object) as scene data would.
		static void FillFields(object target, Component owner)
		{
			if (_fillDepth > 8 || target is Component c && c._destroyed) return;
			_fillDepth++;
			try
			{
				for (var t = target.GetType(); t != null && IsGameType(t); t = t.BaseType)
					foreach (var f in t.GetFields(Fields))
						if (IsSerialized(f) && f.GetValue(target) == null && !(target is Component tc && _none.Contains((tc, f.Name))))
						{
							var value = MakeValue(f.FieldType, f.Name, owner);
							if (value != null) f.SetValue(target, value);
						}
			}
			finally { _fillDepth--; }
		}

		/// <summary>
		/// Strings, arrays, lists, events and [Serializable] objects get empty values much as
		/// Unity's serializer gives them; GameObject, Transform and component fields get a new
		/// child object of the owner instead, whereas in Unity a reference left None stays null,
		/// which here only SetNone keeps.
		/// </summary>
		static object MakeValue(Type type, string name, Component owner)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (typeof(UnityEventBase).IsAssignableFrom(type)) return type.IsAbstract ? null : Activator.CreateInstance(type);
			if (type == typeof(GameObject)) return Placeholder(name, owner, true);
			if (typeof(Component).IsAssignableFrom(type))
			{
				// Renderer and Collider2D fields get a SpriteRenderer or CircleCollider2D, a
				// choice Unity never makes for an empty field.
				if (type == typeof(Renderer)) type = typeof(SpriteRenderer);
				else if (type == typeof(Collider2D)) type = typeof(CircleCollider2D);
				if (typeof(Transform).IsAssignableFrom(type)) return Placeholder(name, owner, true).transform;
				// A game behaviour field takes the first live instance of its type found in the
				// scene, a lookup Unity's serialization never does; only when none exists is a new
				// inactive child object made to hold one.
				bool game = typeof(MonoBehaviour).IsAssignableFrom(type) && IsGameType(type);
				if (game)
					foreach (var go in _objects)
						if (go.InScene)
							foreach (var c in go._components)
								if (type.IsInstanceOfType(c) && !c._destroyed) return c;
				if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				// A game behaviour's stand-in object stays inactive, so its Awake runs only if someone shows it.
				return AddComponent(Placeholder(name, owner, !game), type);
			}
			if (IsUserSerializable(type))
			{
				var o = Activator.CreateInstance(type, true);
				FillFields(o, owner);
				return o;
			}
			return null;
		}

		static GameObject Placeholder(string name, Component owner, bool active)
		{
			var go = new GameObject(name) { _active = active };
			go.transform._parent = owner.transform;
			owner.transform._children.Add(go.transform);
			return go;
		}

		#endregion

		#region Instantiate

		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?._go;
			if (source == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var created = new List<(Component from, Component to)>();
			var root = CloneTree(source, map, created);
			root.name = source.name + "(Clone)";
			if (parent != null) { root.transform._parent = parent; parent._children.Add(root.transform); }
			foreach (var (from, c) in created) CopyFields(from, c, map);
			foreach (var (_, c) in created)
			{
				if (_loading != null) _loading.Add(c);
				else if (c is MonoBehaviour b) b._ready = true;
			}
			if (_loading == null && root.activeInHierarchy && root.InScene) Activate(root);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> created)
		{
			var go = new GameObject(source.name) { _active = source._active, tag = source.tag };
			go.transform.CopyFrom(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._go = go;
				go._components.Add(copy);
				if (copy is MonoBehaviour b) _behaviours.Add(b);
				map[c] = copy;
				created.Add((c, copy));
			}
			foreach (var t in source.transform._children.ToArray())
			{
				var child = CloneTree(t.gameObject, map, created);
				child.transform._parent = go.transform;
				go.transform._children.Add(child.transform);
			}
			return go;
		}

		// Game classes copy their serialized fields, as the engine does; the stand-in components copy all their state.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool game = IsGameType(t);
				foreach (var f in t.GetFields(Fields))
					if (game ? IsSerialized(f) && EngineSerializable(f.FieldType) : !f.IsStatic && StandInCopyable(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map));
			}
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
		}

		static bool EngineSerializable(Type t)
		{
			if (t.IsArray) return EngineSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return EngineSerializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t) || IsUserSerializable(t);
		}

		static bool StandInCopyable(Type t) =>
			!typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition() != typeof(List<>));

		// References into the copied tree point at the copies; arrays, lists and [Serializable] objects are copied; listeners are not.
		static object Copy(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case UnityEventBase e: return Activator.CreateInstance(e.GetType());
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < array.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) copy.Add(Copy(item, map));
					return copy;
			}
			if (value != null && IsUserSerializable(value.GetType()))
			{
				var copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		#endregion
	}
}
