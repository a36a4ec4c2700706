/*
 * A floating coins text such as "+13" over an enemy for the head-shot bonus. Each text is its own
 * instance: Activate places it over the given world point, floats it up and removes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemCoinsText : MonoBehaviour
{
	public Text Text_Coins;
	public float rise = 1f;
	public float time = 0.8f;

	public void Activate(Vector3 worldPos, string text)
	{
		Text_Coins.text = text;
		transform.position = worldPos;
		iTween.MoveTo(gameObject, iTween.Hash("y", worldPos.y + rise, "time", time, "easetype", iTween.EaseType.linear,
			"oncomplete", new Action(delegate { Destroy(gameObject); })));
	}
}
