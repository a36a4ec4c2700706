/*
 * Passes this collider's 2D trigger entries on to whoever subscribed to onTriggerEnter, so a
 * parent object can hear the trigger of a child collider.
 */
using System;
using UnityEngine;

public class TriggerProvider : MonoBehaviour
{
	public Action<Collider2D> onTriggerEnter;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (onTriggerEnter != null)
		{
			onTriggerEnter(collider);
		}
	}
}
