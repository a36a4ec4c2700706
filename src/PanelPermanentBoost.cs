/*
 * Shows an offer to make one boost permanent through an in-app purchase. Show stores the boost,
 * picks its icon sprite and the matching in-app product, and activates the panel. The buy button
 * opens a Processing status panel and asks ManagerPurchase to buy that product. Purchase
 * callbacks, subscribed only while the panel is enabled, then report success or failure. On
 * success for this panel's own product, the boost becomes permanent, the panel plays ScaleOut, and
 * CanvasPanels.OnPermanentBoostPurchased is raised.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelPermanentBoost : MonoBehaviour
{
	[SerializeField]
	private Image Image_Icon;

	private DataBoost _boost;
	private DataInAppAction _dataInAppAction;

	//======================================================================

	public void Show(DataBoost boost)
	{
		_boost = boost;

		SetIcon();

		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------------

	private void SetIcon()
	{
		// A boost ID other than these four leaves the icon and product from the previous Show in
		// place.
		if (_boost.BoostID == Boosts.X2)
		{
			Image_Icon.sprite = ManagerResources.GetSpriteByName("Boosts", "shop_boost_x2");
			_dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.Permanent_2X);
		}
		else if (_boost.BoostID == Boosts.BIGWAND)
		{
			Image_Icon.sprite = ManagerResources.GetSpriteByName("Boosts", "shop_boost_bigwand");
			_dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.Permanent_BIGWAND);
		}
		else if (_boost.BoostID == Boosts.SHIELD)
		{
			Image_Icon.sprite = ManagerResources.GetSpriteByName("Boosts", "shop_boost_shield");
			_dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.Permanent_SHIELD);
		}
		else if (_boost.BoostID == Boosts.POWERSHOT)
		{
			Image_Icon.sprite = ManagerResources.GetSpriteByName("Boosts", "shop_boost_powershot");
			_dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.Permanent_POWERSHOOT);
		}
	}

	//----------------------------------------------------------------------

	public void Trigger_ButtonClick_BuyPermanentBoost()
	{
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Processing);
		ManagerPurchase.BuyProduct(_dataInAppAction.product);
	}

	//======================================================================

	void OnEnable()
	{
		// Subscribing only while enabled means a hidden panel never reacts to purchase results.
		ManagerPurchase.Instance.CallBack_ProductPurchased += CallBack_ProcessPurchase;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed += CallBack_OnPurchaseFailed;
	}

	void OnDisable()
	{
		ManagerPurchase.Instance.CallBack_ProductPurchased -= CallBack_ProcessPurchase;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed -= CallBack_OnPurchaseFailed;
	}

	//----------------------------------------------------------------------

	public void CallBack_ProcessPurchase(InAppProduct inAppProduct)
	{
		// The success status opens for any purchased product, but the boost changes only when the
		// product matches this panel's.
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
		if (_dataInAppAction.product == inAppProduct)
		{
			_boost.MakePermanent();
			GetComponent<Animator>().SetTrigger("ScaleOut");
			if (CanvasPanels.OnPermanentBoostPurchased != null)
				CanvasPanels.OnPermanentBoostPurchased(_boost);
		}
	}

	private void CallBack_OnPurchaseFailed(InAppProduct inAppProduct, string reason)
	{
		// With no network reachability, a failure is reported as NoConnection; otherwise it is
		// reported as Failed.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
		}
		else
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Failed);
		}
	}
}
