// Stand-in for Unity's engine (UnityEngine.Events): UnityAction delegates and UnityEvent listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		/// <summary>
		/// Holds runtime listeners only; Unity's events also keep inspector-set persistent calls.
		/// </summary>
		readonly List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => _listeners.Add(call);
		public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
		public void Invoke(T0 arg0) { foreach (var l in _listeners.ToArray()) l(arg0); }
	}
}
