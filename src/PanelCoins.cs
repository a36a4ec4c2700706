/*
 * The coins counter of the game HUD and the target of flying coins. UpdateContent writes the
 * player's coins; when animated, the counter pulses up to 1.3 and back over 0.3 s.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelCoins : MonoBehaviour
{
	public Text Text_Coins;
	public GameObject GO_Content;

	private static PanelCoins _instance;

	public static PanelCoins Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		UpdateContent(false);
	}

	public void UpdateContent(bool animated)
	{
		Text_Coins.text = ManagerGame.Instance.Player.Coins.ToString();
		if (!animated)
		{
			return;
		}
		// Restarts the pulse: 0 to 1 and back gives a scale of 1 to 1.3 to 1.
		iTween.Stop(GO_Content);
		iTween.ValueTo(GO_Content, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", iTween.EaseType.linear,
			"onupdate", new Action<float>(delegate(float newValue) {
				float scale = 1f + 0.3f * Mathf.Sin(newValue * Mathf.PI);
				GO_Content.transform.localScale = new Vector3(scale, scale, 1f);
			})));
	}
}
