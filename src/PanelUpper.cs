/*
 * Keeps the header's level, coins and crystals texts in step with the shop. Start fills them from
 * ManagerGame's player and subscribes to Shop's static events. Each handler either rewrites one
 * text or fires an "Alert" animator trigger when a purchase lacks funds, and OnDestroy removes the
 * same handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class PanelUpper : MonoBehaviour
{
	[SerializeField] Text               Text_PlayerLevel;
	[SerializeField] Text               Text_CoinsValue;
	[SerializeField] Text               Text_CrystalsValue;

	/// <summary>
	/// The static Shop events hold references to these handlers, so every += here is matched by a
	/// -= in OnDestroy; without it a destroyed panel would still be called.
	/// </summary>
	void Start()
{
    Shop.OnPlayerLevelChanged                   += OnPlayerLevelChanged;
    Shop.OnCoinsValueChanged                    += OnCoinsValueChanged;
    Shop.OnCrystalsValueChanged                 += OnCrystalsValueChanged;
    Shop.OnProductPurchaseNotEnoughCoins        += OnProductPurchaseNotEnoughCoins;
    Shop.OnProductPurchaseNotEnoughCrystals     += OnProductPurchaseNotEnoughCrystals;

    Text_PlayerLevel.text = ManagerGame.Instance.Player.Level.ToString();
    Text_CrystalsValue.text = ManagerGame.Instance.Player.Crystals.ToString();
    Text_CoinsValue.text = ManagerGame.Instance.Player.Coins.ToString();
}

void OnDestroy()
{
    Shop.OnPlayerLevelChanged                   -= OnPlayerLevelChanged;
    Shop.OnCoinsValueChanged                    -= OnCoinsValueChanged;
    Shop.OnCrystalsValueChanged                 -= OnCrystalsValueChanged;
    Shop.OnProductPurchaseNotEnoughCoins        -= OnProductPurchaseNotEnoughCoins;
    Shop.OnProductPurchaseNotEnoughCrystals     -= OnProductPurchaseNotEnoughCrystals;
}

    void OnPlayerLevelChanged(int level)
	{
		Text_PlayerLevel.text = level.ToString();
	}

	void OnCoinsValueChanged(int count)
	{
		Text_CoinsValue.text = count.ToString();
	}

	void OnCrystalsValueChanged(int count)
	{
		Text_CrystalsValue.text = count.ToString();
	}

	void OnProductPurchaseNotEnoughCoins()
	{
		// Requires an Animator with an "Alert" trigger on the same object as the coins text.
		Text_CoinsValue.GetComponent<Animator>().SetTrigger("Alert");
	}

	void OnProductPurchaseNotEnoughCrystals()
	{
		Text_CrystalsValue.GetComponent<Animator>().SetTrigger("Alert");
	}

	public void Trigger_ClearGame()
	{
		// Wipes every PlayerPrefs key, not only shop values.
		PlayerPrefs.DeleteAll();
	}

	public void Trigger_ClearTaks()
	{
		ManagerGame.Instance.NewTasksForTest();
	}
}
