/*
 * Keeps a row of wave pieces covering the camera by recycling the leftmost one, and sways the row
 * on a cosine; Activate sets the phase and FallowCameraX runs each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemWaveRow : MonoBehaviour 
{
	public List<Transform> arrayWaves;

	public float rotationSpeed;
	public float waveWidth;
	public float rotationAmplitude;

	Vector3 _defaultPosition;
	float _timeValue;

	void Awake()
	{
		_defaultPosition = transform.position;
	}

	public void Activate(float timeV)
	{
		_timeValue = timeV;
	}

	public void FallowCameraX(float cameraX)
	{
		Transform first = arrayWaves[0];
		// A piece is dropped once its scaled right end is over 5 units left of the camera; it then
		// goes (Count-1) widths past the new first, e.g. 4 pieces of width 2 with the new first at
		// 0 place it at 6.
		if(first.position.x + waveWidth * transform.localScale.x < cameraX - 5f) // OUT OF THE LEFT BORDER
		{
			arrayWaves.RemoveAt(0);
			arrayWaves.Add(first);
			first = arrayWaves[0];
			float offset = first.localPosition.x + waveWidth * transform.localScale.x;
			for(int i = 1; i < arrayWaves.Count - 1; i++)
			{
				offset += waveWidth * transform.localScale.x;
			}
			first = arrayWaves[arrayWaves.Count - 1];
			first.localPosition = new Vector3(offset, 0f, 0f);
		}

		_timeValue += Time.deltaTime * rotationSpeed;
		float rotValue = Mathf.Cos(_timeValue) * rotationAmplitude;
		float moveValue = Mathf.Cos(_timeValue) * rotationAmplitude * 0.4f;
		transform.position = new Vector3(_defaultPosition.x + rotValue, _defaultPosition.y + moveValue, _defaultPosition.z);
	}
}
