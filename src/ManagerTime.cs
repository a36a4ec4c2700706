/*
 * Runs a callback after a delay. The wait runs as a coroutine on this manager, so it completes even
 * when the caller's object was switched off meanwhile. The manager is made on first use when the
 * scene has none; it belongs to the scene, so pending delays end with it.
 */
using System;
using System.Collections;
using UnityEngine;

public class ManagerTime : MonoBehaviour
{
	private static ManagerTime _instance;

	public static ManagerTime Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ManagerTime").AddComponent<ManagerTime>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	public void Delay(float seconds, Action callback)
	{
		StartCoroutine(DelayCoroutine(seconds, callback));
	}

	private IEnumerator DelayCoroutine(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}
}
