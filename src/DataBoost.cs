/*
 * A timed boost the player buys by the minute. Its remaining seconds, the one free use and the
 * permanent upgrade are kept in PlayerPrefs under "Boost_<BoostID>_Time", "_FreeUsed" and
 * "_Permanent". A permanent boost is always ACTIVE and no longer counts down.
 */
using System;
using UnityEngine;

[Serializable]
public class DataBoost
{
	/// <summary>
	/// One dot a minute. A full row of dots offers the permanent upgrade instead of more time.
	/// </summary>
	private const int MaxDots = 5;

	[SerializeField] private Boosts _boostID;
	[SerializeField] private string _name;
	[SerializeField] private int _priceInCoins;
	[SerializeField] private BoostState _state;
	[SerializeField] private float _currentTime;
	[SerializeField] private bool _isPermanent;
	[SerializeField] private bool _freeUsed;

	static public DataBoost Create(Boosts boostID, string name, int priceInCoins)
	{
		DataBoost dataBoost = new DataBoost();
		dataBoost._boostID = boostID;
		dataBoost.SetData(name, priceInCoins);
		dataBoost._currentTime = PlayerPrefs.GetFloat(dataBoost.Key + "_Time");
		dataBoost._state = 0 < dataBoost._currentTime ? BoostState.ACTIVE : BoostState.PASSIVE;
		dataBoost._isPermanent = PlayerPrefs.GetInt(dataBoost.Key + "_Permanent") == 1;
		dataBoost._freeUsed = PlayerPrefs.GetInt(dataBoost.Key + "_FreeUsed") == 1;
		return dataBoost;
	}

	public void SetData(string name, int priceInCoins)
	{
		_name = name;
		_priceInCoins = priceInCoins;
	}

	private string Key
	{
		get { return "Boost_" + _boostID; }
	}

	/// <summary>
	/// Counts the remaining time down by the frame time and turns PASSIVE when it runs out.
	/// </summary>
	public void EnterFrame()
	{
		if (_state != BoostState.ACTIVE || _isPermanent)
		{
			return;
		}

		_currentTime -= Time.deltaTime;
		if (_currentTime <= 0)
		{
			_currentTime = 0;
			_state = BoostState.PASSIVE;
		}
	}

	public void AddMinutes(int minutes)
	{
		AddSeconds(minutes * 60);
	}

	/// <summary>
	/// Added time is saved at once so bought time is never lost.
	/// </summary>
	public void AddSeconds(int seconds)
	{
		_currentTime += seconds;
		if (0 < _currentTime)
		{
			_state = BoostState.ACTIVE;
		}
		SaveTime();
	}

	public void SaveTime()
	{
		PlayerPrefs.SetFloat(Key + "_Time", _currentTime);
	}

	public bool HasFreeBoost
	{
		get { return !_freeUsed; }
	}

	/// <summary>
	/// The free use gives one minute, once per boost.
	/// </summary>
	public void UseFreeBoost()
	{
		_freeUsed = true;
		PlayerPrefs.SetInt(Key + "_FreeUsed", 1);
		AddMinutes(1);
	}

	public bool IsReadyToBuyPermanentBoost
	{
		get { return !_isPermanent && MaxDots <= TotalDots(_currentTime); }
	}

	public bool IsPermanent
	{
		get { return _isPermanent; }
	}

	public void MakePermanent()
	{
		_isPermanent = true;
		PlayerPrefs.SetInt(Key + "_Permanent", 1);
	}

	public Boosts BoostID
	{
		get { return _boostID; }
	}

	public BoostState State
	{
		get { return _isPermanent ? BoostState.ACTIVE : _state; }
	}

	public string Name
	{
		get { return _name; }
	}

	public int PriceInCoins
	{
		get { return _priceInCoins; }
	}

	/// <summary>
	/// Remaining seconds.
	/// </summary>
	public float CurrentTime
	{
		get { return _currentTime; }
	}

	/// <summary>
	/// "m:ss", seconds rounded up: 61.2 gives "1:02".
	/// </summary>
	static public string FormatedTime(float time)
	{
		int seconds = (int)Math.Ceiling(time);
		return seconds / 60 + ":" + (seconds % 60).ToString("00");
	}

	/// <summary>
	/// Lit dots: started minutes, at most MaxDots; 61 seconds light 2.
	/// </summary>
	static public int TotalDots(float time)
	{
		return Math.Min((int)Math.Ceiling(time / 60f), MaxDots);
	}
}
