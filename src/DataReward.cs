/*
 * One possible reward of a chest: its type, the item or icon it names, an amount range and a roll
 * weight.
 */
using System;

[Serializable]
public class DataReward
{
	public RewardTypes rewardType;
	public RewardValues rewardValueID;
	public int min;
	public int max;
	public int possibility;

	static public DataReward Create(RewardTypes rewardType, RewardValues valueID, int min, int max, int possibility)
	{
		DataReward dataReward = new DataReward();
		dataReward.rewardType = rewardType;
		dataReward.rewardValueID = valueID;
		dataReward.min = min;
		dataReward.max = max;
		dataReward.possibility = possibility;
		return dataReward;
	}
}
