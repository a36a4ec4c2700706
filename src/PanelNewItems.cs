/*
 * A popup for newly unlocked items. Each time it is enabled, it adds up ManagerGame's counts of
 * new characters, wands and spells, then shows the player's level and that total and passes the
 * total to a notification badge. Both buttons play ScaleOut, and the show-items button also closes
 * the doors to load the menu.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PanelNewItems : MonoBehaviour {
    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_NewItemsAvailable;
    [SerializeField] private NotificationItem notification;

    private void OnEnable() {
        int number = ManagerGame.Instance.NewChars + ManagerGame.Instance.NewWands + ManagerGame.Instance.NewSpells;
        Text_Level.text = ManagerGame.Instance.Player.Level.ToString();
        Text_NewItemsAvailable.text = number + " NEW ITEMS ARE AVAILABLE";
        notification.SetValue(number);
    }

    public void Trigger_ButtonClick_ShowNewItems() {
        GetComponent<Animator>().SetTrigger("ScaleOut");
        PanelDoorGlobal.Instance.CloseDoorsLoadMenu();
    }

    public void Trigger_ButtonClick_Close() {
        GetComponent<Animator>().SetTrigger("ScaleOut");
    }
}
