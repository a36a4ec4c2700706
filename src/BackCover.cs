/*
 * Shows one full-stretch UI Image that fades from transparent up to a given colour, and later
 * fades out and destroys itself. Create builds the single shared instance and SetData starts the
 * fade in. The static Destroy either starts the fade out or, during the fade in, reverses it.
 * Update drives both fades through _lineValue, a 0 to 1 progress value that stops updating once it
 * sits at either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackCover : MonoBehaviour
{
	public static BackCover instance = null;
	public Image image;
	public bool inAction = false;

	private Color _colorStart;
	private Color _colorFinish;
	private float _fadeSpeed;
	private float _lineValue = -1f;
	private int _direction;

	/// <summary>
	/// While an instance exists, it is returned unchanged, so a second call's colour and speed are
	/// ignored. After parenting, sibling index 0 draws the cover behind the parent's other
	/// children.
	/// </summary>
	public static BackCover Create(Color color, Transform parent, float speed = 1)
	{
		if (instance == null)
		{
			GameObject bg = new GameObject();
			bg.name = "BackCover";
			bg.AddComponent<Image>();
			bg.AddComponent<BackCover>();
			instance = bg.GetComponent<BackCover>();
			instance.SetData(color, speed);
			instance.transform.SetParent(parent, false);
			instance.transform.SetSiblingIndex(0);

			RectTransform rt = bg.GetComponent<RectTransform>();
			if (rt)
			{
				rt.anchorMin = new Vector2(0, 0);
				rt.anchorMax = new Vector2(1, 1);
				rt.pivot = new Vector2(0.5f, 0.5f);
			}
		}

		return instance;
	}

	public void SetData(Color color, float speed)
	{
		_colorFinish = color;
		_fadeSpeed = speed;
		inAction = true;
		_direction = 1;

		// Starting just above 0 is what lets Update run. At speed 1 a fade takes about one second;
		// at speed 0 it never starts.
		_lineValue = Time.deltaTime * _fadeSpeed * _direction;
		_colorStart = new Color(color.r, color.g, color.b, _lineValue);
		image = gameObject.GetComponent<Image>();
		image.color = _colorStart;
		transform.SetAsLastSibling();
	}

	public static void Destroy()
	{
		if (instance != null)
		{
			if (!instance.inAction) instance.StartDestruction();
			// Still fading in: the fade turns round and ends in the destruction.
			else instance._direction = -1;
		}
	}

	public void StartDestruction()
	{
		_direction = -1;
		_lineValue += Time.deltaTime * _fadeSpeed * _direction;
		inAction = true;
	}

	void Update()
	{
		if (0 < _lineValue && _lineValue < 1)
		{
			_lineValue += Time.deltaTime * _fadeSpeed * _direction;

			if (_lineValue > 1)
			{
				_lineValue = 1;
				inAction = false;
			}

			if (_lineValue <= 0)
			{
				_lineValue = 0;
				inAction = false;
				// Passing an argument makes this call Unity's Object.Destroy, not the static
				// Destroy above.
				Destroy(gameObject);
				instance = null;
				return;
			}

			Color cr = Color.Lerp(_colorStart, _colorFinish, _lineValue);
			image.color = cr;
		}
	}
}
