/*
 * Maps two sliders, used as on/off switches, to ManagerSounds' background-music and effects flags,
 * and forwards restore-purchases to ManagerPurchase. Every action plays a click effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : MonoBehaviour
{
	[SerializeField]
	private Slider Slider_BackgroundMusic;

	[SerializeField]
	private Slider Slider_SoundFX;

	//======================================================================

	void Start()
	{
		UpdateUI();
	}

	//----------------------------------------------------------------------

	private void UpdateUI()
	{
		// Sliders are set once at Start: 0 for off, 1 for on.
		Slider_BackgroundMusic.value = (ManagerSounds.SoundOnBackgrounds == false) ? 0 : 1;
		Slider_SoundFX.value = (ManagerSounds.SoundOnEffects == false) ? 0 : 1;
	}

	//======================================================================

	public void Trigger_ButtonClick_ToggleBackgroundMusic(float value)
	{
		// Any nonzero slider value counts as on.
		ManagerSounds.SoundOnBackgrounds = (value == 0) ? false : true;
		ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
	}

	public void Trigger_ButtonClick_ToggleSoundFX(float value)
	{
		ManagerSounds.SoundOnEffects = (value == 0) ? false : true;
		ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
    }

	public void Trigger_ButtonClick_RestorePurchases()
	{
		Debug.Log("Restore Purchases");
		ManagerPurchase.RestorePurchases();
        ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
    }
}
