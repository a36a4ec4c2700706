/*
 * A playable or enemy character. Each character keeps its own equipped wand, starting at its
 * default wand and saved in PlayerPrefs under "DataChar_<CharID>_Wand".
 */
using System;
using UnityEngine;

[Serializable]
public class DataChar : DataProduct
{
	[SerializeField] private Chars _charID;
	[SerializeField] private Wands _currentWandID;
	[SerializeField] private Spells _defaultSpellID;
	[SerializeField] private Schools _schoolID;
	[SerializeField] private bool _inShop;

	/// <summary>
	/// Sets the ID before Restore, because Restore reads ownership and the new badge under keys
	/// built from ProductID, here "DataChar_&lt;CharID&gt;_Opened" and "_NewShows", next to the
	/// wand key.
	/// </summary>
	static public DataChar Create(Chars charID, Wands defaultWandID, Spells defaultSpellID, Schools schoolID, string name, int level, int priceInCoins, int priceInCrystals, bool inShop)
	{
		DataChar dataChar = new DataChar();
		dataChar._charID = charID;
		dataChar._defaultSpellID = defaultSpellID;
		dataChar._schoolID = schoolID;
		dataChar.SetData(name, level, priceInCoins, priceInCrystals, inShop);
		dataChar.Restore();

		string wand = PlayerPrefs.GetString(dataChar.WandKey);
		// An empty saved string means no wand has been chosen yet, so the default applies.
		// Otherwise the saved enum name is parsed back, and Enum.Parse throws if that name is no
		// longer in Wands.
		dataChar._currentWandID = wand == string.Empty ? defaultWandID : (Wands)Enum.Parse(typeof(Wands), wand);
		return dataChar;
	}

	/// <summary>
	/// Touches only fields, not PlayerPrefs, so it can be applied again to refresh table data.
	/// </summary>
	public void SetData(string name, int level, int priceInCoins, int priceInCrystals, bool inShop)
	{
		SetProductData(name, level, priceInCoins, priceInCrystals);
		_inShop = inShop;
	}

	private string WandKey
	{
		get { return "DataChar_" + _charID + "_Wand"; }
	}

	public override string ProductID
	{
		get { return _charID.ToString(); }
	}

	public Chars CharID
	{
		get { return _charID; }
	}

	public Wands CurrentWandID
	{
		get { return _currentWandID; }
		// Each change is saved at once.
		set
		{
			_currentWandID = value;
			PlayerPrefs.SetString(WandKey, _currentWandID.ToString());
		}
	}

	public Spells DefaultSpellID
	{
		get { return _defaultSpellID; }
	}

	public bool InShop
	{
		get { return _inShop; }
	}
}
