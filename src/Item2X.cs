/*
 * The "2X" mark shown over an enemy hit while the X2 boost is on. Each mark is its own instance:
 * Activate places it over the given world point, floats it up and removes it.
 */
using System;
using UnityEngine;

public class Item2X : MonoBehaviour
{
	public float rise = 1f;
	public float time = 0.8f;

	public void Activate(Vector3 worldPos)
	{
		transform.position = worldPos;
		iTween.MoveTo(gameObject, iTween.Hash("y", worldPos.y + rise, "time", time, "easetype", iTween.EaseType.linear,
			"oncomplete", new Action(delegate { Destroy(gameObject); })));
	}
}
