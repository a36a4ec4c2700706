/*
 * Offers the REVIVE_PURCHASECOINS product when coins run short for a boost. On enable it
 * subscribes to purchase success and failure, and OnDisable unsubscribes them again. It shows the
 * summed coin amount and the store's localized price. A matching purchase only closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PanelNotEnoughCoinsForBoost : MonoBehaviour {
    public Text Text_Coins;
    public Text Text_Price;
    private DataInAppAction _dataInAppAction;

    private void OnEnable() {
        ManagerPurchase.Instance.CallBack_ProductPurchased += CallBack_ProcessPurchase;
        ManagerPurchase.Instance.CallBack_OnPurchaseFailed += CallBack_OnPurchaseFailed;
        _dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.REVIVE_PURCHASECOINS);
        // Adds the value of every price entry; entries of 200 and 100 show 300.
        int coins = 0;
        for (int i = 0; i < _dataInAppAction.ArrayDataPrice.Count; i++) {
            coins += _dataInAppAction.ArrayDataPrice[i].value;
        }
        Text_Coins.text = coins.ToString();
        DataInApp dataInApp = ManagerPurchase.Instance.GetDataInApp(_dataInAppAction.product);
        Text_Price.text = dataInApp.localizedPrice;
    }

    /// <summary>
    /// Fires ScaleOut right after BuyProduct is called, without waiting for the purchase result.
    /// </summary>
    public void Trigger_ButtonClick_Buy() {
        ManagerPurchase.BuyProduct(_dataInAppAction.product);
        GetComponent<Animator>().SetTrigger("ScaleOut");
        ManagerSounds.PlayEffect("fx_addcoins");
    }

    public void Trigger_ButtonClick_Close() {
        GetComponent<Animator>().SetTrigger("ScaleOut");
    }

    private void OnDisable() {
        ManagerPurchase.Instance.CallBack_ProductPurchased -= CallBack_ProcessPurchase;
        ManagerPurchase.Instance.CallBack_OnPurchaseFailed -= CallBack_OnPurchaseFailed;
    }

    /// <summary>
    /// The success status opens for any purchase heard while the panel is enabled, but the panel
    /// closes only for its own product.
    /// </summary>
    public void CallBack_ProcessPurchase(InAppProduct inAppProduct) {
        CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
        if (_dataInAppAction.product == inAppProduct) {
            GetComponent<Animator>().SetTrigger("ScaleOut");
        }
    }

    /// <summary>
    /// The status depends only on reachability; the reason string is ignored.
    /// </summary>
    private void CallBack_OnPurchaseFailed(InAppProduct inAppProduct, string reason) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
        } else {
            CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Failed);
        }
    }
}
