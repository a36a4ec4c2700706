/*
 * A spell sold in the shop.
 */
using System;
using UnityEngine;

[Serializable]
public class DataSpell : DataProduct
{
	[SerializeField] private Spells _spellID;

	static public DataSpell Create(Spells spellID, string name, int level, int priceInCoins, int priceInCrystals)
	{
		// The ID comes before Restore, because ownership and the new badge are read under
		// "DataSpell_<SpellID>_Opened" and "_NewShows".
		DataSpell dataSpell = new DataSpell();
		dataSpell._spellID = spellID;
		dataSpell.SetData(name, level, priceInCoins, priceInCrystals);
		dataSpell.Restore();
		return dataSpell;
	}

	/// <summary>
	/// Only updates table data; saved ownership is left as it is.
	/// </summary>
	public void SetData(string name, int level, int priceInCoins, int priceInCrystals)
	{
		SetProductData(name, level, priceInCoins, priceInCrystals);
	}

	public override string ProductID
	{
		get { return _spellID.ToString(); }
	}

	public Spells SpellID
	{
		get { return _spellID; }
	}
}
