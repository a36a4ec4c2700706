// Stand-in for Unity's engine (UnityEngine core): Transform hierarchy (translation and scale compose; Euler angles add up) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition, _localEuler, _localScale = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		/// <summary>
		/// Internal here, though Unity's lossyScale is public; it multiplies the scales up the
		/// chain, so a parent of (2,2,1) with a local scale of (0.5,1,1) gives (1,2,1).
		/// </summary>
		internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 position
		{
			// Unlike Unity, the parent's rotation does not turn the child's offset: a child at
			// local (1,0,0) under a parent at (5,0,0) with scale 2 sits at (7,0,0) whatever the
			// parent's Z angle.
			get => _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 d = point - position, s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 localEulerAngles { get => Wrap(_localEuler); set => _localEuler = value; }
		public Vector3 eulerAngles
		{
			get => Wrap(WorldEuler);
			set => _localEuler = _parent == null ? value : value - _parent.WorldEuler;
		}
		Vector3 WorldEuler => _parent == null ? _localEuler : _parent.WorldEuler + _localEuler;
		static Vector3 Wrap(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
		/// <summary>
		/// Adds straight to the local Euler angles, whereas Unity turns the object about its local
		/// axes; the two agree only when a single axis turns.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => _localEuler += new Vector3(xAngle, yAngle, zAngle);

		/// <summary>A direct child by name, or a descendant by a path like "a/b/c" (inactive ones too).</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t._children) if (c.name == part) { next = c; break; }
				if ((t = next) == null) return null;
			}
			return t;
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, _parent)) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale, euler = WorldEuler;
			_parent?._children.Remove(this);
			_parent = newParent;
			newParent?._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				eulerAngles = euler;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActivationChanged(gameObject, wasActive);
		}

		public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			var list = _parent._children;
			list.Remove(this);
			list.Insert(index < 0 ? 0 : index > list.Count ? list.Count : index, this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		/// <summary>Enumerates the children (a snapshot, so the loop may destroy or move them).</summary>
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		internal virtual void CopyFrom(Transform o)
		{
			_localPosition = o._localPosition; _localEuler = o._localEuler; _localScale = o._localScale;
		}
	}

	/// <summary>Anchored position maps to the local x/y; rect is the size around the pivot (anchors do not stretch).</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get => new Vector2(_localPosition.x, _localPosition.y);
			set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
		}
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public Vector2 offsetMin
		{
			get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y));
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
			}
		}

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			var r = (RectTransform)o;
			sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
		}
	}
}
