/*
 * Scrolls three parallax tile layers at their own speeds, moves each layer's leftmost tile to its
 * right end once it falls behind the camera, ties a decoration strip to the camera and loops
 * clouds. Activate resets the state and clouds, SetCameraOffset stores the decoration offset, and
 * FallowCameraX does the per-frame work using _direction and _prefCameraX from the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class JungleBackground : BaseBackground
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

	public List<ItemCloud> arrayItemClouds;

	public Transform Point_CloudsMin;
	public Transform Point_CloudsMax;

	Vector3 _defaultMoonPosition;
	float _diffXDecorations;
	float _timeValue;

	public override void Activate()
	{
		backState = BackState.MOVING;

		for(int i = 0; i < arrayItemClouds.Count; i++)
		{
			ItemCloud item = arrayItemClouds[i];
			item.Activate(item.transform.position);
		}

		// Zero means there is no previous camera x, so the next FallowCameraX never skips.
		_prefCameraX = 0f;
	}

	public override void SetCameraOffset(float xValue)
	{
		// Stored difference that later camera x values have subtracted: decorations at 12 with
		// camera 2 give 10, so camera 50 puts them at 40.
		_diffXDecorations = Decorations.transform.position.x - xValue;
	}

	public override void Stop()
	{
		_timeValue = 0f;
		backState = BackState.IDLE;
	}

	public override void FallowCameraX(float cameraX)
	{
		for(int i = 0; i < arrayItemClouds.Count; i++)
		{
			ItemCloud cloud = arrayItemClouds[i];
			// Clouds advance before the unmoved-camera check, so they drift even while the camera
			// stands still.
			cloud.EnterFrame(1f);
			// A cloud left of the camera x restarts at Point_CloudsMin's x and z with a random
			// height between the two points.
			if(cloud.transform.position.x < cameraX)
			{
				float rY = Random.Range(Point_CloudsMin.position.y, Point_CloudsMax.position.y);
				cloud.Activate(new Vector3(Point_CloudsMin.position.x, rY, Point_CloudsMin.position.z));
			}
		}
		
		// A camera at exactly x 0 never counts as unmoved, since 0 is the reset marker.
		if(_prefCameraX != 0f && _prefCameraX == cameraX) return;
		_prefCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		// BACKGROUND 0
		ItemBack item;
		// The shift is scaled by deltaTime, so speed is per second: speed0 2, _direction 1,
		// deltaTime 0.02 give 0.04.
		float totalMove = speed0 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground0.Count; i++)
		{
			item = arrayBackground0[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground0[0];
		// Only the leftmost tile is tested, so each layer recycles at most one tile per call; the
		// 1.1 adds a tenth of a width of slack.
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground0.RemoveAt(0);
			arrayBackground0.Add(item);
			item = arrayBackground0[0];
			// The moved tile goes after all the others: widths 10,10,10 with the new first at 20
			// put it at 40.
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
