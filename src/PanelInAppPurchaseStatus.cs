/*
 * Shared popup that tells how a purchase went. Open shows it with the text of the given state; if it
 * is already open it only switches the text, so the store's answer replaces "processing". Every
 * state but Processing offers the close button (PopUpBase.Trigger_ButtonClose).
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInAppPurchaseStatus : PopUpBase
{
	public enum EState
	{
		Processing,
		Successful,
		Failed,
		NoConnection
	}

	private static readonly string[] _texts = { "PROCESSING...", "PURCHASE SUCCESSFUL!", "PURCHASE FAILED!", "NO INTERNET CONNECTION!" };

	public Text Text_Status;
	public GameObject GO_ButtonClose;

	public void Open(EState state)
	{
		Text_Status.text = _texts[(int)state];
		GO_ButtonClose.SetActive(state != EState.Processing);
		Activate(true);
	}
}
