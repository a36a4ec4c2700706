/*
 * Shows an in-app product tile. Start looks up the product's DataInAppAction, then UpdateUI takes
 * the localized price from ManagerPurchase and the crystal amount from the first entry of the
 * action's ArrayDataPrice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemInAppProduct : MonoBehaviour
{
	[SerializeField]
	private InAppProduct inAppProduct;
	[SerializeField]
	private Text Text_Price;
	[SerializeField]
	private Text Text_Crystals;

	private DataInAppAction _inApp;

	// Use this for initialization
	private void Start()
	{
		_inApp = ManagerGame.Instance.GetDataInAppAction(inAppProduct);

		UpdateUI();
	}

	private void UpdateUI()
	{
		DataInApp dataInApp = ManagerPurchase.Instance.GetDataInApp(_inApp.product);

		Text_Price.text = dataInApp.localizedPrice;

		DataInAppAction dataInAppAction = ManagerGame.Instance.GetDataInAppAction(_inApp.product);

		Debug.Log("dataInAppAction.ArrayDataPrice[0].value = " + dataInAppAction.ArrayDataPrice[0].value);
		Debug.Log("this.Text_Crystals = " + Text_Crystals);
		Debug.Log("this.GameObject = " + gameObject.name);

		// ArrayDataPrice must hold at least one entry here.
		Text_Crystals.text = dataInAppAction.ArrayDataPrice[0].value.ToString();
	}

	public DataInAppAction InApp
	{
		get { return _inApp; }
	}
}
