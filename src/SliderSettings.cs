/*
 * Labels a slider's handle OFF when its value is exactly 0 and ON otherwise, refreshing the label
 * at Start and on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderSettings : MonoBehaviour
{
	[SerializeField]
	private Text Text_Handle = null;

	private Slider slider = null;

	//======================================================================

	void Start()
	{
		slider = GetComponent<Slider>();
		slider.onValueChanged.AddListener(OnValueChanged);
		
		UpdateUI();
	}

	private void OnValueChanged(float value)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (slider.value == 0)
		{
			Text_Handle.text = "OFF";
		}
		else
		{
			Text_Handle.text = "ON";
		}
	}
}
