/*
 * The won-chests counter of the game HUD. GO_Icon is where awarded chests fly to. The count is
 * the player's won chests; it is refreshed on request and whenever ManagerGame reports a change.
 * ToGame and ToFinish move the panel to its spot on the game HUD or on the finish screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChestsButton : MonoBehaviour
{
	public GameObject GO_Icon;
	public Text Text_Count;
	public Transform Point_Game;
	public Transform Point_Finish;

	private static PanelChestsButton _instance;

	public static PanelChestsButton Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		ManagerGame.CallBackUpdateChestCount += UpdateChestCount;
	}

	private void OnDestroy()
	{
		ManagerGame.CallBackUpdateChestCount -= UpdateChestCount;
	}

	public void UpdateChestCount()
	{
		Text_Count.text = ManagerGame.Instance.Player.GetWonChestsCount().ToString();
	}

	public void ToGame()
	{
		transform.position = Point_Game.position;
	}

	public void ToFinish()
	{
		transform.position = Point_Finish.position;
	}
}
