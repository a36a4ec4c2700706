/*
 * Runs a station scene: one tile row recycled behind the camera, a decoration strip tied to the
 * camera, and trains that restart at a random x between Point_Min and Point_Max once they are far
 * behind. Activate must run before FallowCameraX to place the trains.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationBackground : BaseBackground
{
	public bool active;

	public float speed1;

	public List<ItemBack> arrayBackground1;

	float _lastCameraX;

	public ItemBack Decorations;
	float _diffXDecorations;

	public Transform Point_Min;
	public Transform Point_Max;
	
	public List<ItemTrain> arrayItemTrains;
	public ItemTrain ItemTrainStatic;

	public override void Activate()
	{
		backState = BackState.MOVING;
		_lastCameraX = 0f;

		for(int i = 0; i < arrayItemTrains.Count; i++)
		{
			ItemTrain train = arrayItemTrains[i];
			// Starts each train at its own position shifted by its Point_Start local offset,
			// keeping its current height.
			Vector3 position = train.transform.position + train.Point_Start.localPosition;
			position.y = train.transform.position.y;
			train.Activate(position);
		}

		// The static train gets a random x, but unlike the listed trains it gets no per-frame
		// EnterFrame call.
		float rX = Random.Range(Point_Min.position.x, Point_Max.position.x);//GET RANDOM POSITION X
		ItemTrainStatic.Activate(new Vector3(rX, ItemTrainStatic.transform.position.y, ItemTrainStatic.transform.position.z));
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
		// Mathf.Sign yields 1 when the camera has not moved.
		_direction = Mathf.Sign(cameraX - _lastCameraX);
		_lastCameraX = cameraX;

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


		for(int i = 0; i < arrayItemTrains.Count; i++)
		{
			ItemTrain train = arrayItemTrains[i];
			train.EnterFrame();
			// A train restarts once its Point_End is over 35 units left of the camera, taking
			// Point_Min's z.
			if(train.Point_End.transform.position.x < cameraX - 35f)
			{
				float rX = Random.Range(Point_Min.position.x, Point_Max.position.x);
				train.Activate(new Vector3(rX, train.transform.position.y, Point_Min.position.z));
			}
		}
		
		//STATIC
		if(ItemTrainStatic.Point_End.transform.position.x < cameraX - 35f)
		{
			float rX = Random.Range(Point_Min.position.x, Point_Max.position.x);
			ItemTrainStatic.Activate(new Vector3(rX, ItemTrainStatic.transform.position.y, ItemTrainStatic.transform.position.z));
		}
	}
}
