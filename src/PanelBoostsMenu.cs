/*
 * Boosts menu scene; it adds no behaviour to SceneBase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelBoostsMenu : SceneBase
{
	// Use this for initialization
	private void Start () {
	}

	// Update is called once per frame
	private void Update () {
	}	
}
