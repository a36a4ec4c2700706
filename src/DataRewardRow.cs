/*
 * One row of the rewards table: a number the reward needs and its text data.
 */
using System;

[Serializable]
public class DataRewardRow
{
	public RewardType rewardType;
	/// <summary>
	/// RATE: seconds the player must stay away in the store before the reward is granted.
	/// </summary>
	public double param;
	/// <summary>
	/// RATE: the store address the rate prompt opens.
	/// </summary>
	public string data;

	static public DataRewardRow Create(RewardType rewardType, double param, string data)
	{
		DataRewardRow row = new DataRewardRow();
		row.rewardType = rewardType;
		row.param = param;
		row.data = data;
		return row;
	}
}
