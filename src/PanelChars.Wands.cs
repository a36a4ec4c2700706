/*
 * The characters screen's way to the wands: the background object, the raise of the new-items
 * event, and the button that opens the wands screen through PanelsManager. Selection, purchase
 * and button refreshes live in PanelChars.cs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public partial class PanelChars : SceneBase
{
	[SerializeField] GameObject             GO_Background;

    void ShowWands()
    {
        // Raises the static event only when it has subscribers.
        if (Shop.OnNewItemsShown != null)
            Shop.OnNewItemsShown();
    }

	public void Trigger_ButtonClick_GoToWands()
	{
        PanelsManager.Instance.OpenWandsFromChars();
        ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
