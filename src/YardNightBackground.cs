/*
 * Scrolls three parallax tile layers with recycling and a camera-tied decoration strip, and bobs a
 * moon up and down. The layers update in FallowCameraX only when the camera x changes; the moon
 * runs in Unity's Update each frame while idle or moving, independent of the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class YardNightBackground : BaseBackground
{
	public bool active;

	public float speed0;
	public float speed1;
	public float speed2;

	public float speedMoon;
	public float moonPower;

	public List<ItemBack> arrayBackground0;
	public List<ItemBack> arrayBackground1;
	public List<ItemBack> arrayBackground2;

	public ItemBack Decorations;

	public Transform Moon;

	Vector3 _defaultMoonPosition;
	float _diffXDecorations;
	float _timeValue;

	public override void Activate()
	{
		// Captures the moon's local rest position that Update bobs around, so Activate must come
		// first; only the first Activate takes it, before Update has moved the moon.
		if(backState == BackState.NONE) _defaultMoonPosition = Moon.localPosition;
		backState = BackState.MOVING;
		_prefCameraX = 0f;
	}

	public override void SetCameraOffset(float xValue)
	{
		_diffXDecorations = Decorations.transform.position.x - xValue;
	}

	public override void Stop()
	{
		// Resetting the phase restarts the moon's bob; Update still runs in IDLE, so the moon
		// keeps moving.
		_timeValue = 0f;
		backState = BackState.IDLE;
	}

	public override void FallowCameraX(float cameraX)
	{
		if(_prefCameraX != 0f && _prefCameraX == cameraX) return;
		_prefCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		// BACKGROUND 0
		ItemBack item;
		// Tiles shift by per-second speed times deltaTime and the base _direction; a negative
		// direction moves them left.
		float totalMove = speed0 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground0.Count; i++)
		{
			item = arrayBackground0[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground0[0];
		// Recycled once x plus 1.1 widths is behind the camera; the tile then goes after all
		// others, e.g. widths 6,6,6 with the new first at 12 put it at 24.
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground0.RemoveAt(0);
			arrayBackground0.Add(item);
			item = arrayBackground0[0];
			float offset = item.xValue + item.width;
			for(int i = 1; i < arrayBackground0.Count - 1; i++)
			{
				offset += arrayBackground0[i].width;
			}
			item = arrayBackground0[arrayBackground0.Count - 1];
			item.SetXValue(offset);
		}
		
		// BACKGROUND 1
		totalMove = speed1 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground1.Count; i++)
		{
			item = arrayBackground1[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground1[0];
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground1.RemoveAt(0);
			arrayBackground1.Add(item);
			item = arrayBackground1[0];
			float offset = item.xValue + item.width;
			for(int i = 1; i < arrayBackground1.Count - 1; i++)
			{
				offset += arrayBackground1[i].width;
			}
			item = arrayBackground1[arrayBackground1.Count - 1];
			item.SetXValue(offset);
		}

		// BACKGROUND 2
		totalMove = speed2 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground2.Count; i++)
		{
			item = arrayBackground2[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground2[0];
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground2.RemoveAt(0);
			arrayBackground2.Add(item);
			item = arrayBackground2[0];
			float offset = item.xValue + item.width;
			for(int i = 1; i < arrayBackground2.Count - 1; i++)
			{
				offset += arrayBackground2[i].width;
			}
			item = arrayBackground2[arrayBackground2.Count - 1];
			item.SetXValue(offset);
		}
	}

	void Update()
	{
		if(backState == BackState.IDLE || backState == BackState.MOVING)
		{
			// The offset is sin(phase) times moonPower: moonPower 0.3 at phase π/2 raises the moon
			// 0.3 above rest.
			Moon.localPosition = new Vector3(_defaultMoonPosition.x, _defaultMoonPosition.y + Mathf.Sin(_timeValue) * moonPower, _defaultMoonPosition.z);
			_timeValue += Time.deltaTime * speedMoon;
		}
	}
}
