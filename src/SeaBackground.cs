/*
 * Drives a sea scene each frame: wave rows recycle and sway, clouds drift and respawn, a whale
 * loops, and decorations track the camera. Activate must run first to phase the waves and start
 * the whale and clouds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeaBackground : BaseBackground
{
	public bool active;

	public float speed0;
	public float speed1;
	public float speed2;

	public float speedMoon;
	public float moonPower;

	public List<ItemWaveRow> arrayWaves;
	
	public ItemBack Decorations;
	public ItemWhale Item_Whale;
	
	public List<ItemCloud> arrayItemClouds;

	public Transform Point_CloudsMin;
	public Transform Point_CloudsMax;

	Vector3 _defaultMoonPosition;
	float _diffXDecorations;
	float _timeValue;
	
	float _lastCameraX;

	public override void Activate()
	{
		backState = BackState.MOVING;
		_lastCameraX = 0f;

		for(int i = 0; i < arrayItemClouds.Count; i++)
		{
			ItemCloud item = arrayItemClouds[i];
			item.Activate(item.transform.position);
		}

		for(int i = 0; i < arrayWaves.Count; i++)
		{
			// Phases 0, 0.5, 1 and so on keep neighbouring rows from swaying in step.
			arrayWaves[i].Activate(i * 0.5f);
		}
		
		Item_Whale.Activate();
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
		// Mathf.Sign gives 1 for zero, so a still camera counts as moving right; after Activate
		// the first frame compares against 0.
		_direction = Mathf.Sign(cameraX - _lastCameraX);
		_lastCameraX = cameraX;

		Decorations.SetXValue(cameraX - _diffXDecorations);

		for(int i = 0; i < arrayWaves.Count; i++)
		{
			arrayWaves[i].FallowCameraX(cameraX);
		}
		
		for(int i = 0; i < arrayItemClouds.Count; i++)
		{
			ItemCloud item = arrayItemClouds[i];
			// Here clouds get the base speedScale and run every frame, with no unmoved-camera
			// skip.
			item.EnterFrame(speedScale);
			if(item.transform.position.x < cameraX)
			{
				float rY = Random.Range(Point_CloudsMin.position.y, Point_CloudsMax.position.y);
				item.Activate(new Vector3(Point_CloudsMin.position.x, rY, Point_CloudsMin.position.z));
			}
		}
		
		Item_Whale.EnterFrame();
	}
}
