/*
 * Drives the shop screen. At start it fills the remove-ads pack labels from game data. While
 * enabled it listens to the purchase manager's events and shows a processing, success,
 * no-connection or failure status panel. Real-money buttons open the processing status and pass
 * the product to the purchase manager, whose later callbacks replace that status. The coins button
 * instead spends gems locally through the game manager and reports the exchange to GameAnalytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class PanelShop : SceneBase
{
	public Text Text_Crystals;
	public Text Text_Coins;
	public Text Text_Price;

	void Start()
	{
		var product = ManagerGame.Instance.GetDataInAppAction(InAppProduct.PACK_REMOVEADS);
		// Index 1 of the price array is shown as the gem amount and index 2 as the coin amount, so
		// the array needs at least three entries or this line throws.
		Text_Crystals.text = product.ArrayDataPrice[1].value + " GEMS";
		Text_Coins.text = product.ArrayDataPrice[2].value + " COINS";
		Text_Price.text = product.LocalizedPrice;
	}

	private void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable ties the handlers to visibility, so a
		// hidden shop opens no status panels for purchases made from other screens.
		ManagerPurchase.Instance.CallBack_OnInitialized += CallBack_OnInitialized;
		ManagerPurchase.Instance.CallBack_OnInitializeFailed += CallBack_OnInitializeFailed;
		ManagerPurchase.Instance.CallBack_ProductPurchased += CallBack_ProductPurchased;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed += CallBack_OnPurchaseFailed;
		ManagerPurchase.Instance.CallBack_Restored += CallBack_Restored;
	}

	private void OnDisable()
	{
		ManagerPurchase.Instance.CallBack_OnInitialized -= CallBack_OnInitialized;
		ManagerPurchase.Instance.CallBack_OnInitializeFailed -= CallBack_OnInitializeFailed;
		ManagerPurchase.Instance.CallBack_ProductPurchased -= CallBack_ProductPurchased;
		ManagerPurchase.Instance.CallBack_OnPurchaseFailed -= CallBack_OnPurchaseFailed;
		ManagerPurchase.Instance.CallBack_Restored -= CallBack_Restored;
	}

	private void OnDestroy()
	{
	}

	private void CallBack_OnInitialized()
	{
		Debug.Log("CallBack_OnInitialized");
	}

	private void CallBack_OnInitializeFailed(string error)
	{
		Debug.Log("CallBack_OnInitializeFailed: " + error);
	}

	private void CallBack_ProductPurchased(InAppProduct inAppProduct)
	{
		Debug.Log("CallBack_ProcessPurchase: " + inAppProduct);
		// Every successful product shows the success state here; the product is not checked.
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
	}

	private void CallBack_OnPurchaseFailed(InAppProduct inAppProduct, string reason)
	{
		Debug.Log("CallBack_OnPurchaseFailed: " + inAppProduct + ", " + reason);
		// A failure counts as a lost connection only when the device has no network at the moment
		// the callback runs. Any other failure shows the generic failed state.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
		}
		else
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Failed);			
		}
	}

	public void Trigger_ButtonClick_BuyProduct(ShopItemInAppProduct product)
	{
		// The processing status opens before the purchase starts, so the player sees it while the
		// store runs. The success or failure callbacks replace it later.
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Processing);
		ManagerPurchase.BuyProduct(product.InApp.product);
		ManagerSounds.PlayEffect("fx_crystal1");
	}

	public void Trigger_ButtonClick_BuyCoins(ShopItemCoins product)
	{
		// On YES this method itself adds the coins and subtracts the gems. Any state other than
		// YES or NO_MONEY does nothing.
		var buyState = ManagerGame.Instance.TryToBuyByCrystals(product.ShopCoins.crystals);
		if(buyState == BuyState.YES)
		{
			ManagerGame.Instance.Player.AddCoins(product.ShopCoins.coins);
			ManagerGame.Instance.Player.SubCrystals(product.ShopCoins.crystals);
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
			ManagerSounds.PlayEffect("fx_addcoins");

            // GameAnalytics Event 
            try {
                // Two resource events record one exchange: gems leave as a sink and coins arrive
                // as a source, both tagged with the item's coinsID. For example, 10 gems for 500
                // coins logs a sink of 10 Crystals and a source of 500 Coins under the same item
                // id.
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
                    GameAnalyticsSDK.GAResourceFlowType.Sink,
                    "Crystals",
                    product.ShopCoins.crystals,
                    "crystals", // ItemType
                    product.coinsID.ToString() // ItemId
                    );

                GameAnalyticsSDK.GameAnalytics.NewResourceEvent( 
                    GameAnalyticsSDK.GAResourceFlowType.Source, 
                    "Coins", 
                    product.ShopCoins.coins,
                    "coins", // ItemType
                    product.coinsID.ToString() // ItemId
                    );
            } finally {
            }
		}
		else if(buyState == BuyState.NO_MONEY)
		{
			Debug.LogFormat("Not enough crystals to buy <b>{0}</b> product", product.ShopCoins.shopCoinsID);
			// Other listeners react through this static event, and the null check skips the call
			// when nothing is subscribed.
			if(Shop.OnProductPurchaseNotEnoughCrystals != null) Shop.OnProductPurchaseNotEnoughCrystals();
			ManagerSounds.PlayEffect("fx_coins1");
		}
	}

	private void CallBack_Restored(bool restored)
	{
		Debug.Log("CallBack_Restored: " + restored);
	}

	public void Trigger_ButtonClick_BuyRemoveAds()
	{
		CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Processing);
		// Buys the fixed remove-ads pack through the same flow as the other in-app buttons.
		ManagerPurchase.BuyProduct(InAppProduct.PACK_REMOVEADS);
		ManagerSounds.PlayEffect("fx_crystal1");
	}

	public void Trigger_ButtonClick_EarnFreeCoins()
	{
		Debug.Log("Earn Free Coins");
		ManagerSounds.PlayEffect("fx_buttonclick");
		var panelRewards = PanelRewards.Instance;
	}


	public void Trigger_ButtonClick_RestorePurchases()
	{
		Debug.Log("Restore Purchases");
		ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
