/*
 * Confirmation panel that swaps crystals for missing coins. Each Open variant records the amounts
 * and what to finish afterwards: a shop product, a boost or a revive. On confirm, it subtracts
 * crystals, adds coins and logs both flows to analytics. It then completes the pending action by
 * type, calls the optional callback and plays the ScaleOut animation.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class PanelBuyMissingCoins : MonoBehaviour 
{
    [SerializeField]
    private Text Text_Crystals;
    [SerializeField]
    private Text Text_Coins;


    private DataProduct _product = null;
    private BoostView _boostView = null;
    private int _crystals;
    private int _coins;

    public System.Action CallBack_Bought;

    private enum MissingCoinsType {
        PRODUCT = 0,
        BOOST,
        REVIVE
    }
    /// <summary>
    /// Set by the most recent Open call; decides which purchase the confirm completes.
    /// </summary>
    private MissingCoinsType missingCoinsType;

    public void Open(DataProduct product, int crystals, int coins) {
        missingCoinsType = MissingCoinsType.PRODUCT;
        _product = product;

        _crystals = crystals;
        _coins = coins;

        Text_Crystals.text = crystals.ToString();
        Text_Coins.text = coins.ToString();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Keeps the BoostView so the confirm can rerun its purchase through BuyFromExchange.
    /// </summary>
    public void Open(BoostView boostView, int crystals, int coins) {
        missingCoinsType = MissingCoinsType.BOOST;
        _boostView = boostView;

        _crystals = crystals;
        _coins = coins;

        Text_Crystals.text = crystals.ToString();
        Text_Coins.text = coins.ToString();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// A revive keeps no target; the confirm calls SceneGame.Revive.
    /// </summary>
    public void OpenRevive(int crystals, int coins) {
        missingCoinsType = MissingCoinsType.REVIVE;

        _crystals = crystals;
        _coins = coins;

        Text_Crystals.text = crystals.ToString();
        Text_Coins.text = coins.ToString();

        gameObject.SetActive(true);
    }

    public void Trigger_ButtonClick_BuyMissingCoins() {
        // Uses the amounts stored by the most recent Open call.
        ManagerGame.Instance.Player.SubCrystals(_crystals);
        ManagerGame.Instance.Player.AddCoins(_coins);

        try {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", _crystals, "exchange", "crystals");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", _coins, "exchange", "coins");
        }
        finally {

        }

        if(missingCoinsType == MissingCoinsType.PRODUCT) {
            if(_product != null) {
                // Chests use BuyChestWithCoins, which takes no product; everything else goes
                // through BuyProductWithCoins.
                if(_product is DataChest) {
                    Shop.BuyChestWithCoins();
                } else {
                    Shop.BuyProductWithCoins(_product);
                    ManagerSounds.PlayEffect("fx_unlock1");
                }

                // The stored reference is cleared after use, as is _boostView below, so a later
                // confirm does not repeat the purchase.
                _product = null;
            }
        } else if(missingCoinsType == MissingCoinsType.BOOST) {
            if(_boostView != null) {
                _boostView.BuyFromExchange();
                _boostView = null;
            }
        } else if(missingCoinsType == MissingCoinsType.REVIVE) {           
            // The revive price is paid and the coin display refreshed before Revive runs.
            ManagerGame.Instance.Player.SubCoins(ManagerGame.Instance.ReviveCoins);
            PanelCoins.Instance.UpdateContent(true);
            SceneGame.Instance.Revive();
        }       

        // Invoked for every type whenever a caller has set it.
        if(CallBack_Bought != null) {
            CallBack_Bought();
        }

        // Closing is left to the Animator's ScaleOut trigger; the object is not deactivated here.
        GetComponent<Animator>().SetTrigger("ScaleOut");

        ManagerSounds.PlayEffect("fx_addcoins");        
    }
}
