// Stand-in for Unity's engine (UnityEngine core): the built-in components the scripts drive (sound, animator, particles, renderers, 2D physics, canvas), holding state only.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Playback is simulated in time: time runs from Play while the clip lasts (or loops).</summary>
	public sealed class AudioSource : Behaviour
	{
		double _playedAt = -1;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play() => _playedAt = Engine.Time;
		public void Stop() => _playedAt = -1;

		float Elapsed => _playedAt < 0 ? 0f : (float)(Engine.Time - _playedAt);
		public bool isPlaying => _playedAt >= 0 && clip != null && (loop || Elapsed < clip.length);
		public float time => !isPlaying ? 0f : loop && clip.length > 0 ? Elapsed % clip.length : Elapsed;
	}

	/// <summary>No controller or clips run: triggers are recorded, and the host or a test sets the state the
	/// controller would be in (StateName, StateLength).</summary>
	public sealed class Animator : Behaviour
	{
		public readonly List<string> Triggers = new List<string>();
		public string StateName = "";
		public float StateLength;

		public void SetTrigger(string name) => Triggers.Add(name);
		public bool IsInTransition(int layerIndex) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(StateName, StateLength);
	}

	public struct AnimatorStateInfo
	{
		readonly string _name;
		public AnimatorStateInfo(string name, float length) { _name = name; this.length = length; }
		public float length { get; }
		public bool IsName(string name) => name == _name;
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public sealed class ParticleSystem : Component
	{
		float _simulationSpeed = 1f;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;

		public MainModule main => new MainModule(this);

		public struct MainModule
		{
			readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }
			public float simulationSpeed { get => _system._simulationSpeed; set => _system._simulationSpeed = value; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collider2D : Behaviour { }
	public sealed class CircleCollider2D : Collider2D { }
	public sealed class Rigidbody2D : Component { }

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public sealed class Canvas : Behaviour
	{
		public int sortingOrder;
	}
}
