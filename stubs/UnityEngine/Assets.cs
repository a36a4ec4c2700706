// Stand-in for Unity's engine (UnityEngine core): art and sound assets (Sprite, Texture2D, AudioClip) as plain data, nothing drawn or played.
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; }
		public int height { get; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
	}

	/// <summary>Tests may make one with a length (seconds).</summary>
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
