/*
 * Shows a coin pack's coin and crystal amounts by fetching its data from ManagerGame by coinsID in
 * Start and writing both numbers to the text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoins : MonoBehaviour
{
	[SerializeField]
	public ShopCoins coinsID;
	[SerializeField]
	private Text Text_Coins;
	[SerializeField]
	private Text Text_Crystals;

	private DataShopCoins _shopCoins;

	// Use this for initialization
	private void Start()
	{
		_shopCoins = ManagerGame.Instance.GetDataShopCoins(coinsID);

		UpdateUI();
	}

	private void UpdateUI()
	{
		Text_Coins.text = _shopCoins.coins.ToString();
		Text_Crystals.text = _shopCoins.crystals.ToString();
	}

	/// <summary>
	/// Stays null until Start has run.
	/// </summary>
	public DataShopCoins ShopCoins
	{
		get { return _shopCoins; }
	}
}
