// Stand-in for Unity's engine (UnityEngine.UI): the UI components the panels drive, holding state; Slider and ScrollRect raise their change events.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
		/// <summary>Sizes the object to the sprite's pixels.</summary>
		public void SetNativeSize()
		{
			if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		/// <summary>Tests press a button with onClick.Invoke().</summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		public class SliderEvent : UnityEvent<float> { }
		float _value;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>Kept within 0..1; a change raises onValueChanged.</summary>
		public float value
		{
			get => _value;
			set
			{
				value = Mathf.Clamp01(value);
				if (value == _value) return;
				_value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>No dragging is simulated: content is a child made on first use unless set, velocity is what code
	/// (or a test) sets; a test raises onValueChanged as a drag would.</summary>
	public class ScrollRect : Behaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		RectTransform _content;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;

		public RectTransform content
		{
			get
			{
				if (_content == null) { var go = new GameObject("Content"); go.transform.SetParent(transform, false); _content = (RectTransform)go.transform; }
				return _content;
			}
			set => _content = value;
		}

		public void StopMovement() => velocity = Vector2.zero;
	}

	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing;
	}
}
