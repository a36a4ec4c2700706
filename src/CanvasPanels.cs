/*
 * The canvas of the shared popups, used in the menu and the game: it hands them out through
 * Instance, and carries the event raised when a boost was bought permanent.
 */
using System;
using UnityEngine;

public class CanvasPanels : MonoBehaviour
{
	public static CanvasPanels Instance { get; private set; }

	public static Action<DataBoost> OnPermanentBoostPurchased;

	public PanelBuyMissingCoins Panel_BuyMissingCoins;
	public PanelInAppPurchaseStatus Panel_InAppPurchaseStatus;
	public PanelNotEnoughCoinsForBoost Panel_NotEnoughCoinsForBoost;
	public PanelOpenChestReal Panel_OpenChest;
	public PanelPermanentBoost Panel_PermanentBoost;

	private void Awake()
	{
		Instance = this;
	}
}
