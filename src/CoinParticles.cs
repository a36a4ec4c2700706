/*
 * Flies coins from a hit to the coins counter. Activate sends one ItemCoin per coin won (at most
 * maxCoins) from the hit: each bursts to a random point around it, then speeds up towards the
 * target. Update moves the coins, and in each frame where a coin lands it calls the callback given
 * to SetCallback. Landed coins are hidden and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinParticles : MonoBehaviour
{
	public ItemCoin prefabCoin;
	public int maxCoins = 10;
	public float burstRadius = 1f;
	/// <summary>
	/// Speeds are shares of a leg per second; a damp is taken off once per frame, so the burst
	/// slows down and the negative damp of the flight speeds it up.
	/// </summary>
	public float burstSpeed = 4f;
	public float burstDamp = 0.05f;
	public float flySpeed = 1.5f;
	public float flyDamp = -0.05f;

	private List<ItemCoin> _arrayCoins = new List<ItemCoin>();
	private Action _callBackArrive;

	/// <summary>
	/// An iterator: the callback is stored when the coroutine is started.
	/// </summary>
	public IEnumerator SetCallback(Action callBackArrive)
	{
		_callBackArrive = callBackArrive;
		yield return null;
	}

	public void Activate(Vector3 from, int coins, Vector3 to)
	{
		int count = Mathf.Clamp(coins, 1, maxCoins);
		for (int i = 0; i < count; i++)
		{
			Vector3 burst = from + new Vector3(Random.Range(-burstRadius, burstRadius), Random.Range(-burstRadius, burstRadius), 0f);
			// Later coins start their flight a little faster, so they land one after another.
			GetCoin().Activate(from,
				new DataCoinMove { point = burst, speed = burstSpeed, damp = burstDamp },
				new DataCoinMove { point = to, speed = flySpeed + i * 0.1f, damp = flyDamp });
		}
	}

	private ItemCoin GetCoin()
	{
		foreach (ItemCoin coin in _arrayCoins)
		{
			if (coin.state != 1)
			{
				return coin;
			}
		}
		ItemCoin newCoin = Instantiate(prefabCoin, transform);
		_arrayCoins.Add(newCoin);
		return newCoin;
	}

	private void Update()
	{
		bool arrived = false;
		foreach (ItemCoin coin in _arrayCoins)
		{
			if (coin.state == 1)
			{
				coin.EnterFrame();
				arrived |= coin.state == 2;
			}
		}
		if (arrived && _callBackArrive != null)
		{
			_callBackArrive();
		}
	}
}
