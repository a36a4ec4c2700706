/*
 * One tab button tied to an AppScene, labelled with the scene name in upper case. Active scales
 * the container up to scaleValue over scaleTime and shows the selected background and label.
 * Passive scales it back to 1 and restores the plain label. PanelTab keeps only one tab active at
 * a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTab : MonoBehaviour {
	public AppScene sceneID;
	public NotificationItem notificationItem;

	public GameObject GO_Container;
	public Image Image_SelectedBackground;
	public Image Image_Icon;
	public Text Text_Name;
	public Text Text_NameSelected;

	public float scaleValue = 1.15f;
	public float scaleTime = 0.2f;

	// Use this for initialization
	private void Start () {
		string name = sceneID.ToString().ToUpper();
		Text_Name.text = name;
		Text_NameSelected.text = name;
	}

	public void Active() {
		iTween.ScaleTo(GO_Container, new Vector3(scaleValue, scaleValue, scaleValue), scaleTime);
		Image_SelectedBackground.enabled = true;
		Text_Name.gameObject.SetActive(false);
		Text_NameSelected.gameObject.SetActive(true);
	}

	public void Passive() {
		iTween.ScaleTo(GO_Container, new Vector3(1f, 1f, 1f), scaleTime);
		Image_SelectedBackground.enabled = false;
		Text_Name.gameObject.SetActive(true);
		Text_NameSelected.gameObject.SetActive(false);
	}
}
