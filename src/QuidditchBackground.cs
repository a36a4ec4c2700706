/*
 * Runs the sports-field scenery: three tile layers scroll at speed0, speed1 and speed2, each
 * layer's leftmost tile is recycled to the right end, decorations follow the camera and clouds
 * loop across. Activate resets the state and clouds, and FallowCameraX does the per-frame work
 * using the offset SetCameraOffset stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuidditchBackground : BaseBackground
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

		_prefCameraX = 0f;
	}

	public override void SetCameraOffset(float xValue)
	{
		// Difference between the decoration x and the given camera x; FallowCameraX subtracts it
		// from each new camera x, e.g. 15 and 5 give 10, then camera 30 gives 20.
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
			// Clouds update ahead of the early return, so they keep moving while the camera is
			// still.
			cloud.EnterFrame(1f);
			if(cloud.transform.position.x < cameraX)
			{
				// A cloud behind the camera x respawns at Point_CloudsMin's x and z with a random
				// y between the two points.
				float rY = Random.Range(Point_CloudsMin.position.y, Point_CloudsMax.position.y);
				cloud.Activate(new Vector3(Point_CloudsMin.position.x, rY, Point_CloudsMin.position.z));
			}
		}
		
		// Skips tile work when the camera x repeats; a previous value of 0 is treated as unset.
		if(_prefCameraX != 0f && _prefCameraX == cameraX) return;
		_prefCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		// BACKGROUND 0
		ItemBack item;
		// deltaTime makes the shift per second: speed0 1.5, _direction -1, deltaTime 0.02 give
		// -0.03.
		float totalMove = speed0 * _direction * Time.deltaTime;
		for(int i = 0; i < arrayBackground0.Count; i++)
		{
			item = arrayBackground0[i];
			item.SetXValue(item.xValue + totalMove);
		}

		item = arrayBackground0[0];
		// Only the leftmost tile is tested, so at most one tile per layer is recycled per call.
		if(item.xValue + item.width * 1.1f < cameraX) // OUT OF THE LEFT BORDER
		{
			arrayBackground0.RemoveAt(0);
			arrayBackground0.Add(item);
			item = arrayBackground0[0];
			// Offset sums the new first's x and every width but the moved tile's: widths 5,5,5,5
			// with the new first at 0 give 15.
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
