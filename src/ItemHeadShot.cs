/*
 * The head-shot label of the game HUD. Activate shows it with the current streak of head shots for
 * showTime seconds; Hide takes it away at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemHeadShot : MonoBehaviour
{
	public GameObject GO_Content;
	public Text Text_HeadShot;
	public float showTime = 1f;

	public void Activate(int streak)
	{
		Text_HeadShot.text = streak < 2 ? "HEADSHOT!" : "HEADSHOT x" + streak;
		GO_Content.SetActive(true);
		// An empty value tween serves as the timer, so a new head shot restarts it.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", showTime, "easetype", iTween.EaseType.linear,
			"oncomplete", new Action(delegate { GO_Content.SetActive(false); })));
	}

	public void Hide()
	{
		iTween.Stop(gameObject);
		GO_Content.SetActive(false);
	}
}
