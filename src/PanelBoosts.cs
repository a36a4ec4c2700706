/*
 * The boosts bar of the game HUD (its BoostView buttons run in-game). Activate shows it for a run;
 * Hide takes it away for the tutorial and at game over.
 */
using UnityEngine;

public class PanelBoosts : MonoBehaviour
{
	public GameObject GO_Content;

	public void Activate()
	{
		GO_Content.SetActive(true);
	}

	public void Hide()
	{
		GO_Content.SetActive(false);
	}
}
