// Stand-in for the iTween tweening library: tweens run in the engine's frame loop (Engine.OnFrame).
// After "delay" seconds a tween goes from its start to its end value over "time" (default 1 s) with
// the ease type (default easeOutExpo), once or forever ("looptype" loop/pingPong, enum or name)
// until Stop. ValueTo passes each value to "onupdate"; MoveTo/ScaleTo move the position ("islocal")
// or local scale from where it is when the tween starts. "onupdate"/"oncomplete" may be delegates
// (Action<float>, Action<object>, Action) or a method name invoked on the tweened object's
// behaviours. Hash keys are case-insensitive. Tweens of an inactive object wait; those of a
// destroyed object are dropped silently.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeInBounce, easeOutBounce, easeOutBack, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	private enum Kind { Value, Move, Scale }

	private class Tween
	{
		public GameObject Target;
		public Kind Kind;
		public Dictionary<string, object> Args;
		public Vector3 From, To;
		public float Time, Delay, Elapsed;
		public bool Started, IsLocal;
		public EaseType Ease;
		public LoopType Loop;
	}

	private static readonly List<Tween> _tweens = new List<Tween>();

	static iTween() { Engine.OnFrame += Step; }

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args) => Add(target, Kind.Value, args);
	public static void MoveTo(GameObject target, Hashtable args) => Add(target, Kind.Move, args);
	public static void ScaleTo(GameObject target, Hashtable args) => Add(target, Kind.Scale, args);
	public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));

	// Removes the object's tweens without completing them.
	public static void Stop(GameObject target) => _tweens.RemoveAll(t => t.Target == target);

	private static void Add(GameObject target, Kind kind, Hashtable hash)
	{
		var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in hash) args[(string)e.Key] = e.Value;
		object loop = Get(args, "looptype");
		_tweens.Add(new Tween
		{
			Target = target, Kind = kind, Args = args,
			Time = Number(args, "time", 1f), Delay = Number(args, "delay", 0f),
			IsLocal = Get(args, "islocal") is bool local && local,
			Ease = Get(args, "easetype") is EaseType ease ? ease : EaseType.easeOutExpo,
			Loop = loop is string name ? (LoopType)Enum.Parse(typeof(LoopType), name, true) : loop is LoopType type ? type : LoopType.none,
		});
	}

	private static object Get(Dictionary<string, object> args, string key) => args.TryGetValue(key, out var value) ? value : null;
	private static float Number(Dictionary<string, object> args, string key, float fallback) =>
		args.TryGetValue(key, out var value) ? Convert.ToSingle(value) : fallback;

	private static void Step()
	{
		foreach (var t in _tweens.ToArray())
		{
			if (!_tweens.Contains(t)) continue; // stopped by a callback earlier this frame
			if (t.Target == null) { _tweens.Remove(t); continue; }
			if (!t.Target.activeInHierarchy) continue; // an inactive object's tweens wait, as its iTween component would
			t.Elapsed += UnityEngine.Time.deltaTime;
			float run = t.Elapsed - t.Delay;
			if (run < 0) continue;
			if (!t.Started) Begin(t);
			float cycles = t.Time > 0 ? run / t.Time : 1f;
			if (t.Loop == LoopType.none)
			{
				if (cycles < 1) { Apply(t, cycles); continue; }
				_tweens.Remove(t);
				Apply(t, 1f);
				Call(Get(t.Args, "oncomplete"), t.Target, null);
			}
			else
			{
				float phase = cycles - (float)Math.Floor(cycles);
				bool back = t.Loop == LoopType.pingPong && ((long)Math.Floor(cycles)) % 2 == 1;
				Apply(t, back ? 1f - phase : phase);
			}
		}
	}

	// Fixes the start and end values when the delay is over.
	private static void Begin(Tween t)
	{
		t.Started = true;
		Transform tr = t.Target.transform;
		if (t.Kind == Kind.Value)
		{
			t.From = new Vector3(Number(t.Args, "from", 0f), 0f, 0f);
			t.To = new Vector3(Number(t.Args, "to", 0f), 0f, 0f);
			return;
		}
		t.From = t.Kind == Kind.Scale ? tr.localScale : t.IsLocal ? tr.localPosition : tr.position;
		t.To = Get(t.Args, t.Kind == Kind.Scale ? "scale" : "position") is Vector3 end ? end : t.From;
		t.To = new Vector3(Number(t.Args, "x", t.To.x), Number(t.Args, "y", t.To.y), Number(t.Args, "z", t.To.z));
	}

	private static void Apply(Tween t, float fraction)
	{
		float k = fraction >= 1f ? 1f : Ease(t.Ease, fraction);
		Vector3 value = t.From + (t.To - t.From) * k;
		Transform tr = t.Target.transform;
		if (t.Kind == Kind.Value) Call(Get(t.Args, "onupdate"), t.Target, value.x);
		else if (t.Kind == Kind.Scale) tr.localScale = value;
		else if (t.IsLocal) tr.localPosition = value;
		else tr.position = value;
	}

	private static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
			default: return t;
		}
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}

	// A callback is a delegate, or the name of a method on the target's behaviours (sent as a message).
	private static void Call(object callback, GameObject target, object value)
	{
		switch (callback)
		{
			case Action action: action(); break;
			case Action<float> update: update((float)value); break;
			case Action<object> update: update(value); break;
			case string method: target.SendMessage(method, value); break;
		}
	}
}
