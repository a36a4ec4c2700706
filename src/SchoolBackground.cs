/*
 * Keeps one row of tiles that never scrolls by itself covering the camera, moving the leftmost
 * tile to the far right once its x plus 1.1 widths falls left of the camera x, and ties a
 * decoration strip to the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class SchoolBackground : BaseBackground
{
	public bool active;

	public float speed1;

	public List<ItemBack> arrayBackground1;

	public ItemBack Decorations;

	float _diffXDecorations;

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
		backState = BackState.IDLE;
	}

	public override void FallowCameraX(float cameraX)
	{
		// Skips work when the camera has not moved; 0 marks no previous value, which Activate
		// sets.
		if(_prefCameraX != 0f && _prefCameraX == cameraX) return;
		_prefCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		// BACKGROUND 1
		ItemBack item = arrayBackground1[0];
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
	}
}
