/*
 * A chest: its look, prices and weighted rewards. GetReward rolls the three cards shown when the
 * chest is opened; only the first is granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataChest : DataProduct
{
	/// <summary>
	/// Most cards GetReward returns; it returns fewer if the rewards run out first.
	/// </summary>
	private const int CardsCount = 3;

	[SerializeField] private Chests _chestID;
	[SerializeField] private ChestType _chestType;
	[SerializeField] private string _image;
	[SerializeField] private Color _colorWood;
	[SerializeField] private Color _colorFrame;
	[SerializeField] private List<DataReward> _arrayRewards = new List<DataReward>();

	static public DataChest Create(Chests chestID, ChestType chestType, string name, int level, int priceInCoins, int priceInCrystals)
	{
		DataChest dataChest = new DataChest();
		dataChest._chestID = chestID;
		dataChest._chestType = chestType;
		dataChest.SetProductData(name, level, priceInCoins, priceInCrystals);
		dataChest.Restore();
		return dataChest;
	}

	public void SetData(string image, Color colorWood, Color colorFrame, string name, int level, int priceInCoins, int priceInCrystals)
	{
		_image = image;
		_colorWood = colorWood;
		_colorFrame = colorFrame;
		SetProductData(name, level, priceInCoins, priceInCrystals);
	}

	public void AddReward(DataReward reward)
	{
		_arrayRewards.Add(reward);
	}

	public void ClearRewards()
	{
		_arrayRewards.Clear();
	}

	/// <summary>
	/// Rolls three rewards by weight, each drawn once before any repeats. Random characters,
	/// wands and spells become a still-closed item in the reward's min..max level range; a reward
	/// with nothing left to give is dropped. Amounts fall in min..max.
	/// </summary>
	public DataPrice[] GetReward()
	{
		List<DataPrice> arrayPrices = new List<DataPrice>();
		// arrayGranting holds the rewards that can still give something, and arrayPool holds those
		// not yet drawn this round. With rewards A and B, the first two cards are A and B in some
		// order, and the third starts a new round from both.
		List<DataReward> arrayGranting = new List<DataReward>(_arrayRewards);
		List<DataReward> arrayPool = new List<DataReward>();

		// With no rewards at all, the loop never runs and the result is empty.
		while (arrayPrices.Count < CardsCount && arrayGranting.Count != 0)
		{
			if (arrayPool.Count == 0)
			{
				arrayPool.AddRange(arrayGranting);
			}

			DataReward reward = PickReward(arrayPool);
			// Taking the drawn reward out of the pool keeps it from repeating before the round
			// ends.
			arrayPool.Remove(reward);

			DataPrice price = RollPrice(reward);
			if (price == null)
			{
				// A reward that yields nothing stays out of later rounds, and the loop goes on
				// drawing from the rest.
				arrayGranting.Remove(reward);
			}
			else
			{
				arrayPrices.Add(price);
			}
		}

		return arrayPrices.ToArray();
	}

	/// <summary>
	/// Weighted pick: the weights are summed, rand falls in 0..total-1, and weights are taken off
	/// in order until rand drops below zero. With weights 1 and 3, rand 0 picks the first and 1 to
	/// 3 pick the second. The first reward is returned if no entry takes rand below zero, such as
	/// when all weights are zero.
	/// </summary>
	private static DataReward PickReward(List<DataReward> arrayRewards)
	{
		int total = 0;
		for (int i = 0; i < arrayRewards.Count; i++)
		{
			total += arrayRewards[i].possibility;
		}

		int rand = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < arrayRewards.Count; i++)
		{
			rand -= arrayRewards[i].possibility;
			if (rand < 0)
			{
				return arrayRewards[i];
			}
		}

		return arrayRewards[0];
	}

	private static DataPrice RollPrice(DataReward reward)
	{
		if (reward.rewardType == RewardTypes.RandChar)
		{
			DataChar dataChar = ManagerGame.Instance.GetRandomCharInRange(reward.min, reward.max);
			return dataChar == null ? null : ItemPrice(RewardTypes.ItemChar, dataChar.ProductID);
		}
		else if (reward.rewardType == RewardTypes.RandWand)
		{
			DataWand dataWand = ManagerGame.Instance.GetRandomWandInRange(reward.min, reward.max);
			return dataWand == null ? null : ItemPrice(RewardTypes.ItemWand, dataWand.ProductID);
		}
		else if (reward.rewardType == RewardTypes.RandSpell)
		{
			DataSpell dataSpell = ManagerGame.Instance.GetRandomSpellInRange(reward.min, reward.max);
			return dataSpell == null ? null : ItemPrice(RewardTypes.ItemSpell, dataSpell.ProductID);
		}

		// The int Random.Range excludes its upper bound, so the +1 makes max reachable: min 5 and
		// max 10 give 5 to 10.
		return DataPrice.Create(reward.rewardType, reward.rewardValueID, UnityEngine.Random.Range(reward.min, reward.max + 1));
	}

	private static DataPrice ItemPrice(RewardTypes rewardType, string itemID)
	{
		// The item's ProductID (its enum name) is parsed as a RewardValues name, so each
		// character, wand and spell needs a RewardValues member of the same name, or Enum.Parse
		// throws. An item always counts as one.
		return DataPrice.Create(rewardType, (RewardValues)Enum.Parse(typeof(RewardValues), itemID), 1);
	}

	public override string ProductID
	{
		get { return _chestID.ToString(); }
	}

	public Chests ChestID
	{
		get { return _chestID; }
	}
}
