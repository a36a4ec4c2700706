/*
 * Base of everything the shop sells: name, unlock level, prices and ownership. Ownership and the
 * "new" badge are kept in PlayerPrefs under "<type>_<ProductID>_Opened" and
 * "<type>_<ProductID>_NewShows"; subclasses call Restore once their ID is set.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class DataProduct
{
	/// <summary>
	/// A screen counts a show as it opens, before its cards draw, so a new item keeps its badge
	/// through that first showing and loses it at the next.
	/// </summary>
	private const int NewShows = 2;

	[SerializeField] private string _name;
	[SerializeField] private int _level;
	[SerializeField] private int _priceInCoins;
	[SerializeField] private int _priceInCrystals;
	[SerializeField] private ProductStates _productState;
	[SerializeField] private int _newShowsLeft;

	public abstract string ProductID { get; }

	private string Key
	{
		get { return GetType().Name + "_" + ProductID; }
	}

	protected void SetProductData(string name, int level, int priceInCoins, int priceInCrystals)
	{
		_name = name;
		_level = level;
		_priceInCoins = priceInCoins;
		_priceInCrystals = priceInCrystals;
	}

	protected void Restore()
	{
		_productState = PlayerPrefs.GetInt(Key + "_Opened") == 1 ? ProductStates.Opened : ProductStates.Closed;
		_newShowsLeft = PlayerPrefs.GetInt(Key + "_NewShows");
	}

	public void Open()
	{
		_productState = ProductStates.Opened;
		PlayerPrefs.SetInt(Key + "_Opened", 1);
	}

	public void MakeNew()
	{
		_newShowsLeft = NewShows;
		PlayerPrefs.SetInt(Key + "_NewShows", _newShowsLeft);
	}

	public void IncreaseShow()
	{
		if (0 < _newShowsLeft)
		{
			_newShowsLeft--;
			PlayerPrefs.SetInt(Key + "_NewShows", _newShowsLeft);
		}
	}

	public bool IsNew
	{
		get { return 0 < _newShowsLeft; }
	}

	public ProductStates ProductState
	{
		get { return _productState; }
	}

	public string Name
	{
		get { return _name; }
	}

	public int Level
	{
		get { return _level; }
	}

	public int PriceInCoins
	{
		get { return _priceInCoins; }
	}

	public int PriceInCrystals
	{
		get { return _priceInCrystals; }
	}
}
