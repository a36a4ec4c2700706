/*
 * One leg of a coin's flight: the point to reach, the starting speed (share of the leg per second)
 * and the speed lost on each frame of the leg. ItemCoin takes a chain of these as waypoints.
 */
using System;
using UnityEngine;

[Serializable]
public class DataCoinMove
{
	public Vector3 point;
	public float speed;
	public float damp;
}
