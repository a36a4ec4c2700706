/*
 * Rewards panel. Holds the static rewards table, which ManagerGame.InitContent fills through
 * LoadRewards before any scene object starts.
 */
using UnityEngine;

public class PanelRewards : MonoBehaviour
{
	#region Singleton

	private static PanelRewards _instance;

	public static PanelRewards Instance
	{
		get { return _instance; }
	}

	#endregion Singleton

	public static DataRewards dataRewards;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Rating the game pays out when the player comes back at least 10 seconds after leaving for
	/// the store.
	/// </summary>
	public static void LoadRewards()
	{
		dataRewards = new DataRewards();
		dataRewards.Add(DataRewardRow.Create(RewardType.RATE, 10, "market://details?id=com.game"));
	}
}
