/*
 * Downloads remote JSON settings once, when the first instance wakes, and copies them into
 * PlayerPrefs. The request URL ends with settingsID. Network errors and empty replies leave the
 * stored values unchanged, and parsing exceptions are only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ManagerServer : MonoBehaviour
{
	#region vars

	private static ManagerServer _instance = null;

	public string settingsID;

	#endregion

	#region Singleton

	public static ManagerServer Instance
	{
		get { return _instance; }
	}

	#endregion

	#region BASE_FUNCS

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			InitContent();
		}
	}

	public void InitContent()
	{
		StartCoroutine(RequestSettings());
	}

	#endregion

	#region Public

	private IEnumerator RequestSettings()
	{
		WWW www = new WWW("http://www.games-host.example/games/settings/" + settingsID);
		yield return www;
		
		if (www.error == null)
		{
			// Reads 0 when unset; this local value is written back unless the server sends a newer
			// version.
			int othersState = PlayerPrefs.GetInt("othersState");

			if(www.text != string.Empty)
			{
				try 
				{
					JSONNode jsonNode = JSON.Parse (www.text);
					
					if(jsonNode["version"])
					{
						int version = jsonNode["version"].AsInt;
						int serverOthersState = 0;

						if(jsonNode["data"] != null)
						{
							JSONNode jsonNodeData = jsonNode["data"];
							
							if(jsonNodeData["canShowRate"] != null)
							{
								PlayerPrefs.SetInt("canShowRate", jsonNodeData["canShowRate"].AsBool == true ? 1 : 0);
							}

							if(jsonNodeData["othersState"] != null)
							{
								serverOthersState = jsonNodeData["othersState"].AsInt;
							}

							if(jsonNodeData["InterstitialAds"] != null)
							{
								// Marks that the interstitial keys were set from the server reply.
								PlayerPrefs.SetInt("InterstitialAdsAssignedValue", 1);
								PlayerPrefs.SetInt("InterstitialAds", jsonNodeData["InterstitialAds"].AsBool == true ? 1 : 0);
								PlayerPrefs.SetInt("InterstitialAdsIntervalTime1", jsonNodeData["InterstitialAdsIntervalTime1"].AsInt);
								PlayerPrefs.SetInt("InterstitialAdsIntervalTime2", jsonNodeData["InterstitialAdsIntervalTime2"].AsInt);
							}

							// The server's othersState wins only when its version is higher than
							// the stored one. For example, stored 3 and server 4 with othersState
							// 2 saves version 4 and othersState 2; a later reply still at version
							// 4 keeps the local value.
							if(PlayerPrefs.GetInt("version") < version)
							{
								PlayerPrefs.SetInt("version", version);
								othersState = serverOthersState;
							}
							
							PlayerPrefs.SetInt ("othersState", othersState);
						}
					}
				}
				catch (Exception exc) 
				{
					ManagerMessage.Message("ManagerServer - Settings JSON Exception Message: " + exc.Message);
				}
			}
		}
	}

	#endregion
}
