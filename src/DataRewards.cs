/*
 * The rewards table: one DataRewardRow per RewardType.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataRewards
{
	private List<DataRewardRow> _arrayRows = new List<DataRewardRow>();

	public void Add(DataRewardRow row)
	{
		_arrayRows.Add(row);
	}

	/// <summary>
	/// Null when the table has no row of that type.
	/// </summary>
	public DataRewardRow GetDataReward(RewardType rewardType)
	{
		return _arrayRows.Find(row => row.rewardType == rewardType);
	}
}
