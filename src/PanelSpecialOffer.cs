/*
 * Shows one special-offer pack. Init stores the offer, shows its localized price and starts
 * loading a background image from a fixed web address. The buy button sends the offer's product to
 * the purchase manager. While enabled, the panel listens to purchase results and closes with the
 * ScaleOut animation only when the purchased product is this offer's. The image coroutine runs on
 * PanelsManager because this panel may be inactive when Init is called, and an inactive object
 * cannot start coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class PanelSpecialOffer : MonoBehaviour
{
	[SerializeField] private Animator animatorSpecialOffer;
	[SerializeField] private Image Image_Background;
	[SerializeField] private Text Text_Price;

	private DataInAppAction _inAppAction;
	private string _imageURL;

	void Start()
	{
	}

	private void OnEnable()
	{
		ManagerPurchase.Instance.CallBack_ProductPurchased += CallBack_ProductPurchased;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed += CallBack_OnPurchaseFailed;
	}

	private void OnDisable()
	{
		ManagerPurchase.Instance.CallBack_ProductPurchased -= CallBack_ProductPurchased;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed -= CallBack_OnPurchaseFailed;
	}

	public void Trigger_ButtonClick_Close()
	{
		animatorSpecialOffer.SetTrigger("ScaleOut");
	}

	private void CallBack_ProductPurchased(InAppProduct inAppProduct)
	{
		// Init must have set _inAppAction before a purchase event arrives. A success for any other
		// product is ignored here.
		if(_inAppAction.product == inAppProduct)
		{
			Trigger_ButtonClick_Close();
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
		}
	}

	/// <summary>
	/// Failures are not filtered by product, so any failed purchase shows a status while this panel
	/// is open.
	/// </summary>
	private void CallBack_OnPurchaseFailed(InAppProduct inAppProduct, string reason)
	{
		Debug.Log("CallBack_OnPurchaseFailed: " + inAppProduct + ", " + reason);
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
		}
		else
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Failed);			
		}
	}

	IEnumerator LoadBackgroundImageCoroutine()
	{
		// Waits for the download to finish, then wraps the whole texture in a sprite with a
		// centred pivot. A failed download keeps the current background.
		Texture2D tex = new Texture2D(0, 0);
		WWW www = new WWW(_imageURL);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			www.Dispose();
			yield break;
		}
		tex = www.texture;
		www.Dispose();
		Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		Image_Background.sprite = sprite;
	}

	public void Init(DataInAppAction inAppAction)
	{
		_inAppAction = inAppAction;

		// The address is fixed, not taken from the offer, so every offer shows the same
		// background.
		_imageURL = "http://dreamatico.com/data_images/kitten/kitten-3.jpg";
		Text_Price.text = _inAppAction.LocalizedPrice;

		PanelsManager.Instance.StartCoroutine(LoadBackgroundImageCoroutine());
	}

	public void Trigger_ButtonClick_BuySpecialOffer()
	{
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Processing);
		ManagerPurchase.BuyProduct(_inAppAction.product);
	}
}
