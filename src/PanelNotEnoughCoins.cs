/*
 * Offers a coin purchase that revives the player when coins run short. On enable it subscribes to
 * ManagerPurchase's success and failure callbacks, picks one of two revive products depending on
 * whether ads are on, and shows the coin total, the store's localized price and the product name.
 * OnDisable unsubscribes, so callbacks reach the panel only while it is enabled. Buying the
 * offered product revives through SceneGame and closes the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelNotEnoughCoins : MonoBehaviour {
    public Text Text_Coins;
    public Text Text_Price;
    public Text Text_Header;
    public RectTransform Container_ReviveCoins;
    public GameObject Banner_RemoveAds;
    private DataInAppAction _dataInAppAction;

    private void Start() {
    }

    private void OnEnable() {
        ManagerPurchase.Instance.CallBack_ProductPurchased += CallBack_ProcessPurchase;
        ManagerPurchase.Instance.CallBack_OnPurchaseFailed += CallBack_OnPurchaseFailed;
        if (ManagerAds.Instance.adsOn) {
            // With ads on, the remove-ads banner shows and the coin container sits at x 0.
            // Otherwise the banner hides and the container moves to x -156.
            _dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.REVIVE_PURCHASE1);
            Banner_RemoveAds.SetActive(true);
            Container_ReviveCoins.anchoredPosition = new Vector2(0f, 0f);
        } else {
            _dataInAppAction = ManagerGame.Instance.GetDataInAppAction(InAppProduct.REVIVE_PURCHASE2);
            Banner_RemoveAds.SetActive(false);
            Container_ReviveCoins.anchoredPosition = new Vector2(-156f, 0f);
        }
        // The displayed coin amount is the sum of every price entry's value; entries of 100 and 50
        // show 150.
        int coins = 0;
        for (int i = 0; i < _dataInAppAction.ArrayDataPrice.Count; i++) {
            coins += _dataInAppAction.ArrayDataPrice[i].value;
        }
        Text_Coins.text = coins.ToString();
        DataInApp dataInApp = ManagerPurchase.Instance.GetDataInApp(_dataInAppAction.product);
        Text_Price.text = dataInApp.localizedPrice;
        Text_Header.text = InAppValue.GetInApp(_dataInAppAction.product).InAppName;
    }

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
    /// The success status opens for any product bought while the panel is enabled. The revive and
    /// the closing happen only when the product matches this offer.
    /// </summary>
    public void CallBack_ProcessPurchase(InAppProduct inAppProduct) {
        CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Successful);
        if (_dataInAppAction.product == inAppProduct) {
            SceneGame.Instance.Revive();
            GetComponent<Animator>().SetTrigger("ScaleOut");
        }
    }

    /// <summary>
    /// Only network reachability chooses between the no-connection and failed status; the reason
    /// text is not shown.
    /// </summary>
    private void CallBack_OnPurchaseFailed(InAppProduct inAppProduct, string reason) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
        } else {
            CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.Failed);
        }
    }
}
