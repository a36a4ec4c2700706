/*
 * Rate prompt: Close hides it, and Rate also stores the current time in timeStamp and opens the
 * address held in the RATE reward's data.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopUpRate : MonoBehaviour
{
	[SerializeField] Image Image_Background;
	[SerializeField] Animator AnimatorPopUp;
	public int timeStamp;

	void Start()
	{

	}

	public void Trigger_ButtonClick_Close()
	{
		gameObject.SetActive(false);
	}

	public void Trigger_ButtonClick_Rate()
	{
		Trigger_ButtonClick_Close();

		timeStamp = Common.TimeCurrent();
		var data = PanelRewards.dataRewards.GetDataReward(RewardType.RATE);
		Application.OpenURL(data.data);
	}
}
