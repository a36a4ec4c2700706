/*
 * The watch-an-ad button of the menu screens. Activate shows the button (GO_Button) after a delay,
 * Close hides it; both may scale it. A tap shows a rewarded ad, then gives the player a random ad
 * chest and opens it, as a bought chest is opened.
 */
using System.Collections;
using UnityEngine;

public class ButtonAds : MonoBehaviour
{
	public static ButtonAds Instance { get; private set; }

	public GameObject GO_Button;
	public float scaleTime = 0.2f;

	/// <summary>
	/// True from Activate until Close, also while the delay still runs.
	/// </summary>
	private bool _shown;

	private void Awake()
	{
		Instance = this;
		GO_Button.SetActive(false);
	}

	/// <summary>
	/// Shows the button after delay seconds unless it is already shown or due; animation scales it in.
	/// </summary>
	public void Activate(int delay, bool animation)
	{
		if (_shown) return;
		_shown = true;
		StopAllCoroutines();
		StartCoroutine(ShowCoroutine(delay, animation));
	}

	public void Close(bool animation)
	{
		_shown = false;
		StopAllCoroutines();
		if (!GO_Button.activeSelf) return;
		iTween.Stop(GO_Button);
		if (animation)
		{
			iTween.ScaleTo(GO_Button, Vector3.zero, scaleTime);
			StartCoroutine(HideCoroutine());
		}
		else
		{
			GO_Button.SetActive(false);
		}
	}

	public void Trigger_ButtonClick_WatchAd()
	{
		Close(false);
		ManagerSounds.PlayEffect("fx_buttonclick");
		ManagerAds.Instance.ShowRewarded(() =>
		{
			Chests chestID = ManagerGame.Instance.GetRandomChestForAd();
			if (chestID == Chests.NONE) return;
			ManagerGame.Instance.Player.AddChestForAds(chestID);
			PanelsManager.Instance.OpenLastChest();
		});
	}

	private IEnumerator ShowCoroutine(float delay, bool animation)
	{
		yield return new WaitForSeconds(delay);
		GO_Button.SetActive(true);
		GO_Button.transform.localScale = animation ? Vector3.zero : Vector3.one;
		if (animation) iTween.ScaleTo(GO_Button, Vector3.one, scaleTime);
	}

	private IEnumerator HideCoroutine()
	{
		yield return new WaitForSeconds(scaleTime);
		GO_Button.SetActive(false);
	}
}
