/*
 * Scrolls three parallax layers at speed0, speed1 and speed2 and recycles each layer's leftmost
 * tile to its right end, with a decoration strip tied to the camera; there are no clouds or
 * animated props. FallowCameraX skips all work whenever the camera x repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowBackground : BaseBackground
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

	Vector3 _defaultMoonPosition;
	float _diffXDecorations;
	float _timeValue;

	public override void Activate()
	{
		backState = BackState.MOVING;
		// Clears the last camera x so the first update after activation always runs.
		_prefCameraX = 0f;
	}

	public override void SetCameraOffset(float xValue)
	{
		// The stored difference is subtracted from later camera x values, so decorations move one
		// unit per unit of camera travel.
		_diffXDecorations = Decorations.transform.position.x - xValue;
	}

	public override void Stop()
	{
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
		// Per-second speed times deltaTime and the base _direction: speed0 3 at deltaTime 0.016
		// moves tiles 0.048 units.
		float totalMove = speed0 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground0.Count; i++)
		{
			item = arrayBackground0[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground0[0];
		// At most one tile per layer per call: the leftmost leaves once its x plus 1.1 widths
		// drops behind the camera x.
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground0.RemoveAt(0);
			arrayBackground0.Add(item);
			item = arrayBackground0[0];
			// New x is the new first's x plus all other widths: widths 8,8,8,8 with the new first
			// at 16 give 16+8+8+8=40.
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
}
