/*
 * Scrolls two parallax tile layers, recycles tiles that pass behind the camera, ties a decoration
 * strip to the camera and swings a mountain layer on a sine. All of it runs in FallowCameraX and
 * is skipped when the camera x repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwampBackground : BaseBackground
{
	public bool active;

	public float speed1;
	public float speed2;

	public float speedMountain;
	public float mountainPower;

	public List<ItemBack> arrayBackground1;
	public List<ItemBack> arrayBackground2;

	public ItemBack itemBackMountain;
	public ItemBack Decorations;

	float _diffXDecorations;
	float _timeValue;

	public override void Activate()
	{
		backState = BackState.MOVING;
		_prefCameraX = 0f;
	}

	public override void SetCameraOffset(float xValue)
	{
		_diffXDecorations = Decorations.transform.position.x - xValue;
	}

	public override void Stop()
	{
		_timeValue = 0f;
		backState = BackState.IDLE;
	}

	public override void FallowCameraX(float cameraX)
	{
		// 0 is the reset marker from Activate, so a camera at x 0 never skips.
		if(_prefCameraX != 0f && _prefCameraX == cameraX) return;
		_prefCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		// BACKGROUND 1
		float totalMove = speed1 * _direction * Time.deltaTime;
		ItemBack item;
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

		// The swing uses the phase from before this frame's step: mountainPower 0.5 at phase π/2
		// gives 0.5. The phase advances only on frames where the camera moved, and Stop resets it
		// to 0.
		itemBackMountain.Swing(Mathf.Sin(_timeValue) * mountainPower);
		_timeValue += Time.deltaTime * speedMountain;
	}
}
