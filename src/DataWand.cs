/*
 * A wand sold in the shop.
 */
using System;
using UnityEngine;

[Serializable]
public class DataWand : DataProduct
{
	[SerializeField] private Wands _wandID;

	static public DataWand Create(Wands wandID, string name, int level, int priceInCoins, int priceInCrystals)
	{
		// The ID comes before Restore, because ownership and the badge are read under
		// "DataWand_<WandID>_Opened" and "_NewShows".
		DataWand dataWand = new DataWand();
		dataWand._wandID = wandID;
		dataWand.SetData(name, level, priceInCoins, priceInCrystals);
		dataWand.Restore();
		return dataWand;
	}

	public void SetData(string name, int level, int priceInCoins, int priceInCrystals)
	{
		SetProductData(name, level, priceInCoins, priceInCrystals);
	}

	/// <summary>
	/// The enum name keys the saved state, and DataChest parses it as a RewardValues name.
	/// </summary>
	public override string ProductID
	{
		get { return _wandID.ToString(); }
	}

	public Wands WandID
	{
		get { return _wandID; }
	}
}
