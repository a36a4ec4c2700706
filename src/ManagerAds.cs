/*
 * Ads. No ad network is built in: the banner is only a log line, and a rewarded ad
 * counts as watched at once. adsOn is false for good once RemoveAds ran (kept in PlayerPrefs
 * "AdsRemoved"); the banner is not shown then. Made on first use when the scene has none.
 */
using System;
using UnityEngine;

public class ManagerAds : MonoBehaviour
{
	private const string KeyAdsRemoved = "AdsRemoved";

	private static ManagerAds _instance;

	public static ManagerAds Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ManagerAds").AddComponent<ManagerAds>();
			}
			return _instance;
		}
	}

	public bool adsOn
	{
		get { return PlayerPrefs.GetInt(KeyAdsRemoved) == 0; }
	}

	private void Awake()
	{
		_instance = this;
	}

	public void ShowBanner()
	{
		if (!adsOn) return;
		Debug.Log("ManagerAds: banner shown");
	}

	public void HideBanner()
	{
		Debug.Log("ManagerAds: banner hidden");
	}

	public void RemoveAds()
	{
		PlayerPrefs.SetInt(KeyAdsRemoved, 1);
		HideBanner();
	}

	/// <summary>
	/// Shows a rewarded ad; onWatched runs once it has been watched.
	/// </summary>
	public void ShowRewarded(Action onWatched)
	{
		Debug.Log("ManagerAds: rewarded ad watched");
		onWatched();
	}
}
