/*
 * One concrete reward to grant: its type, the item or icon it names and the amount.
 */
using System;

[Serializable]
public class DataPrice
{
	public RewardTypes rewardType;
	public RewardValues rewardValueID;
	public int value;

	static public DataPrice Create(RewardTypes rewardType, RewardValues rewardValueID, int value)
	{
		DataPrice dataPrice = new DataPrice();
		dataPrice.rewardType = rewardType;
		dataPrice.rewardValueID = rewardValueID;
		dataPrice.value = value;
		return dataPrice;
	}
}
