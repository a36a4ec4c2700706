/*
 * Runs the screen where the player opens won chests. Activate loads a DataWonChest, resets the
 * cards and prompts, and fades in the closed chest. The open button swaps in the opened chest and
 * shows three cards. Tapping a card rolls the chest's rewards into _dataPrice, puts the first
 * reward on the tapped card and flips the others soon after. The action button chosen for the
 * reward calls OpenItem to grant it. TryToClose then removes the chest and either hides the panel
 * or leads to Activate running again for the next chest. Music is turned down while the panel is
 * open.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;

/// <summary>
/// Панель с открытием сундука
/// </summary>
public class PanelOpenChestReal : MonoBehaviour
{
	/// <summary>
	/// When a card is tapped, indices 0 to 2 are used directly, so this list must hold at least
	/// three cards.
	/// </summary>
	public List<ItemCard> arrayItemCard;
	public CanvasGroup canvasGroup;

	public GameObject GO_Container;
	[SerializeField]
	[Header("Common")]
	Image Image_ChestClosed;
	[SerializeField] Image Image_ChestOpened;
	[SerializeField] Image Image_ChestOnLine;
	[SerializeField] GameObject GO_TapToOpen;
	[SerializeField] GameObject GO_ChooseCard;
	[SerializeField] GameObject GO_ChestCards;
	[SerializeField] GameObject GO_OpenChest;
	[SerializeField] GameObject GO_Ads;
	[SerializeField] GameObject GO_Level;
	[SerializeField] GameObject GO_Task;
	[SerializeField] CanvasGroup Buttons_Actions;
	[SerializeField] GameObject GO_Button_Collect;
	[SerializeField] GameObject GO_Button_Select;
	[SerializeField] GameObject GO_Button_Continue;
	[SerializeField] GameObject GO_Button_OpenPriceChest;
	[SerializeField] GameObject GO_Particles_ChestClosed;
	[SerializeField] GameObject GO_Particles_ChestOpened;
	[SerializeField] GameObject GO_Particles_ChestOpen;

	[Header("Level")]
	[SerializeField] GameObject GO_Chests;
	[SerializeField] RectTransform RectTransform_LevelChestSpawnPoint;
	[SerializeField] RectTransform RectTransform_ProgressBackground;
	[SerializeField] Text Text_LevelFrom;
	[SerializeField] Text Text_LevelTo;
	[SerializeField] Image Image_ProgressForeground;
	/// <summary>
	/// UpdateClosedChestUI destroys this object if it is set before moving the chest marker on the
	/// level line.
	/// </summary>
	ItemChest _itemChestOnLevelLine = null;

	[Header("Task")]
	[SerializeField] Text Text_LocationName;
	[SerializeField] Text Text_EnemiesKilled;
	[SerializeField] Image Image_Enemy;

	public ChestsCount Chests_Count;

	/// <summary>
	/// The chest being shown. Activate sets it, and TryToClose or Trigger_ButtonClick_OpenNewChest
	/// removes it from the player's list.
	/// </summary>
	DataWonChest _dataWonChest;
	Transform _trChest;
	/// <summary>
	/// The reward the player picked. It is set when a card is tapped and read by OpenItem and the
	/// reward buttons, so those buttons depend on a card having been tapped first.
	/// </summary>
	DataPrice _dataPrice;

	public Action callBackFinished;

	/// <summary>
	/// Id of the looping ambient effect. It is stopped before a new one starts, so repeated
	/// Activate calls do not stack loops.
	/// </summary>
	private int _soundIDBackground;

	/// <summary>
	/// При Awake
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// Открывает сундук
	/// </summary>
	public void Activate(DataWonChest dataWonChest)
	{
		// Fades the music channel to silence while the panel is open; Hide raises it back to full.
		ItemAudioSource source = ManagerSounds.GetItemAudioSource("music");
		if (source != null)
		{
			source.ChangeVolume(0, 0.1f);
		}
		Chests_Count.gameObject.SetActive(false);
		gameObject.SetActive(true);
		_trChest = Image_ChestClosed.transform;
		Buttons_Actions.alpha = 0;
		Buttons_Actions.interactable = false;

		ButtonAds.Instance.Close(false);

		GO_Container.SetActive(true);
		_dataWonChest = dataWonChest;

		UpdateClosedChestUI();
		SpawnClosedChest();

		_trChest.localScale = Vector3.zero;

		canvasGroup.interactable = false;
		canvasGroup.alpha = 0;

		// Two tweens run in a chain. First the panel fades in over 0.2 s after a 0.2 s delay. Then
		// the chest scales from 0 to 1 over 0.2 s after a 0.1 s delay, with overshoot. Input stays
		// off until the second tween ends, about 0.7 s after Activate.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "delay", 0.2f, "easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>)((newValue) => { canvasGroup.alpha = newValue; }),
			"onComplete", (System.Action)(() =>
			{
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "delay", 0.1f, "easetype", iTween.EaseType.easeOutBack,
					"onupdate", (System.Action<float>)((newValue) =>
					{
						_trChest.localScale = new Vector3(newValue, newValue, newValue);
					}),
					"onComplete", (System.Action)(() =>
					{
						canvasGroup.interactable = true;
						GO_Particles_ChestClosed.SetActive(true);
						Chests_Count.UpdateCount();
					})));
			})));

		ManagerSounds.StopSound(_soundIDBackground, 0.1f);
		_soundIDBackground = ManagerSounds.PlayEffect("fx_magicambient", 0.5f, 0, true);
		if (ManagerApp.currentSceneID == AppScene.GAME)
		{
			SceneGame.Instance.MakeBlankFinish();
		}
	}

	/// <summary>
	/// Закроет
	/// </summary>
	public void Hide()
	{
		// Also reached from TryToClose when no won chests remain. PanelsManager.Instance is
		// checked for null before returning to the screens.
		GO_Container.SetActive(false);
		ManagerSounds.StopSound(_soundIDBackground, 0.1f);

		if (PanelsManager.Instance != null)
		{
			PanelsManager.Instance.BackToScreens();
		}

		ItemAudioSource source = ManagerSounds.GetItemAudioSource("music");
		if (source != null)
		{
			source.ChangeVolume(1, 0.1f);
		}
	}

	/// <summary>
	/// Обновит спрайты и настроит состояние для закрытого сундука
	/// </summary>
	private void UpdateClosedChestUI()
	{
		// Every card goes back to its closed, tappable state before a prompt is chosen.
		for (int i = 0; i < arrayItemCard.Count; i++)
		{
			arrayItemCard[i].ToDefault();
		}

		GO_ChooseCard.SetActive(false);
		GO_ChestCards.SetActive(false);
		GO_OpenChest.SetActive(true);

		GO_Button_Collect.SetActive(false);
		GO_Button_Select.SetActive(false);
		GO_Button_Continue.SetActive(false);
		GO_Button_OpenPriceChest.SetActive(false);

		GO_Particles_ChestClosed.SetActive(false);
		GO_Particles_ChestOpened.SetActive(false);
		GO_Particles_ChestOpen.SetActive(false);

		GO_TapToOpen.SetActive(false);
		GO_Ads.SetActive(false);
		GO_Level.SetActive(false);
		GO_Task.SetActive(false);

		// One prompt is shown, chosen by how the chest was won. All prompts were hidden just
		// above, so a won type not listed here shows none.
		if (_dataWonChest.WonType == ChestWonType.Buy)
		{
			GO_TapToOpen.SetActive(true);
		}
		else if (_dataWonChest.WonType == ChestWonType.Ads)
		{
			GO_Ads.SetActive(true);
		}
		else if (_dataWonChest.WonType == ChestWonType.Level)
		{
			GO_Level.SetActive(true);
			Text_LevelFrom.text = _dataWonChest.Level.ToString();
			Text_LevelTo.text = (_dataWonChest.Level + 1).ToString();
			Image_ProgressForeground.fillAmount = _dataWonChest.ChestPercent;
			if (_itemChestOnLevelLine)
			{
				Destroy(_itemChestOnLevelLine.gameObject);
				_itemChestOnLevelLine = null;
			}
			// Places the chest marker along the progress bar at x = bar width × ChestPercent, e.g.
			// a 400-wide bar at 0.25 gives x = 100, with y unchanged.
			RectTransform_LevelChestSpawnPoint.anchoredPosition = new Vector2(RectTransform_ProgressBackground.rect.width * _dataWonChest.ChestPercent, RectTransform_LevelChestSpawnPoint.anchoredPosition.y);
		}
		else if (_dataWonChest.WonType == ChestWonType.Task)
		{
			GO_Task.SetActive(true);
			Text_LocationName.text = ManagerGame.Instance.GetLocationByID(_dataWonChest.LocationID).Name.ToUpper();
			Text_EnemiesKilled.text = _dataWonChest.CompletionScore + " / " + _dataWonChest.CompletionScore;
			Image_Enemy.sprite = ManagerResources.GetSpriteByName("Chars/Icons", "shop_" + _dataWonChest.EnemyID);
		}
	}

	/// <summary>
	/// Перевернул карточку
	/// </summary>
	private void OnChestCardOpened()
	{
		GO_ChooseCard.SetActive(false);
		// Hides the "choose" prompt at once; the action buttons appear only after the coroutine's
		// delay, which leaves time for the flips to play.
		StartCoroutine(OnChestCardOpenedCoroutine());
	}

	private IEnumerator OnChestCardOpenedCoroutine()
	{
		yield return new WaitForSeconds(1.5f); // 1.5 secs delay

		// The buttons stay non-interactive until their 0.16 s fade-in ends, so a reward cannot be
		// taken in the middle of the fade.
		Buttons_Actions.alpha = 0;
		Buttons_Actions.interactable = false;
		iTween.ValueTo(Buttons_Actions.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.16f, "easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>)((newValue) => { Buttons_Actions.alpha = newValue; }),
			"onComplete", (System.Action)(() =>
			{
				Buttons_Actions.interactable = true;
			})));

		// Turns on only the buttons that fit the picked reward. All buttons were hidden in
		// UpdateClosedChestUI, so a reward type not listed here shows no button.
		switch (_dataPrice.rewardType)
		{
			case RewardTypes.ItemChar:
			case RewardTypes.ItemWand:
			case RewardTypes.ItemSpell:
				GO_Button_Select.SetActive(true);
				GO_Button_Continue.SetActive(true);
				break;
			case RewardTypes.Boost_X2:
			case RewardTypes.Boost_BIGWAND:
			case RewardTypes.Boost_SHIELD:
			case RewardTypes.Boost_POWERSHOT:
				GO_Button_Continue.SetActive(true);
				break;
			case RewardTypes.RandCoins:
			case RewardTypes.RandCrystals:
				GO_Button_Collect.SetActive(true);
				break;
			case RewardTypes.ItemChest:
				GO_Button_OpenPriceChest.SetActive(true);
				break;
		}
	}

	private void SpawnClosedChest()
	{
		// The closed, opened and progress-line images are all chosen by the chest's index from
		// ChestIDToIndex; the opened image adds the "_opened" suffix.
		Image_ChestClosed.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(_dataWonChest.ChestID));
		Image_ChestOpened.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(_dataWonChest.ChestID) + "_opened");
		Image_ChestOnLine.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(_dataWonChest.ChestID));

		Image_ChestClosed.gameObject.SetActive(true);
		Image_ChestOpened.gameObject.SetActive(false);
	}

	private void SpawnOpenedChest()
	{
		Image_ChestClosed.gameObject.SetActive(false);
		Image_ChestOpened.gameObject.SetActive(true);
	}

	/// <summary>
	/// По нажатию на кнопку открыть сундук
	/// </summary>
	public void Trigger_ButtonClick_OpenChest()
	{

		// Logs a design event ending with the chest's id before any reward is rolled.
		GameAnalytics.NewDesignEvent("chestOpened:" + _dataWonChest.ChestID);

		GO_TapToOpen.SetActive(false);
		GO_Ads.SetActive(false);
		GO_Level.SetActive(false);
		GO_Task.SetActive(false);
		GO_OpenChest.SetActive(false);
		// Timing of what appears: the opened chest and the cards show after 0.3 s, and the "choose
		// a card" prompt after 0.6 s.
		StartCoroutine(DelayShow());
		GO_Particles_ChestClosed.SetActive(true);
		GO_Particles_ChestOpened.SetActive(true);
		GO_Particles_ChestOpen.SetActive(true);

		ManagerSounds.PlayEffect("fx_chestunlock", 0, 0, false);
		ManagerTime.Instance.Delay(0.3f, () =>
		 {
			 SpawnOpenedChest();
			 GO_ChestCards.SetActive(true);
		 });
	}

	IEnumerator DelayShow()
	{
		yield return new WaitForSeconds(0.6f);
		GO_ChooseCard.SetActive(true);
	}
	/// <summary>
	/// Нажатие на карточку
	/// </summary>
	public void Trigger_ButtonClick_OpenCard(ItemCard itemCard)
	{
		// All three cards are locked together, so a second tap cannot roll the rewards again.
		arrayItemCard[0].EnableCard(false);
		arrayItemCard[1].EnableCard(false);
		arrayItemCard[2].EnableCard(false);


		DataChest dataChest = ManagerGame.Instance.GetChestByID(_dataWonChest.ChestID);
		// Rewards are rolled only at the moment of the tap. The first one always goes to the
		// tapped card, so which card is tapped does not change what the player gets. GetReward
		// must return at least three entries.
		DataPrice[] arrayPrices = dataChest.GetReward();

		_dataPrice = arrayPrices[0];


		itemCard.SetData(arrayPrices[0]);
		// The other two rewards go to the remaining cards, e.g. tapping card 2 gives card 1 reward
		// 1 and card 0 reward 2.
		if (itemCard == arrayItemCard[0])
		{
			arrayItemCard[1].SetData(arrayPrices[1]);
			arrayItemCard[2].SetData(arrayPrices[2]);
		}
		else if (itemCard == arrayItemCard[1])
		{
			arrayItemCard[0].SetData(arrayPrices[1]);
			arrayItemCard[2].SetData(arrayPrices[2]);
		}
		else if (itemCard == arrayItemCard[2])
		{
			arrayItemCard[1].SetData(arrayPrices[1]);
			arrayItemCard[0].SetData(arrayPrices[2]);
		}


		itemCard.Trigger_ButtonClick_OpenCard();

		OnChestCardOpened();


		ManagerSounds.PlayEffect("fx_success1", 0, 0, false);

		// After 0.9 s the cards that were not tapped flip on their own.
		StartCoroutine(DelayOtherCardsOpen(itemCard));
	}

	private IEnumerator DelayOtherCardsOpen(ItemCard itemCard)
	{
		yield return new WaitForSeconds(0.9f);
		for (int i = 0; i < arrayItemCard.Count; i++)
		{
			if (arrayItemCard[i] != itemCard)
			{
				arrayItemCard[i].AutoOpenCard();
			}
		}

		// Plays one more flip sound, on top of the one each auto-flipped card plays itself.
		ManagerSounds.PlayEffect("fx_cardflip", 0, 0, false);
	}

	private void OpenItem()
	{
		// Grants _dataPrice by its type. Characters, wands and spells are unlocked through their
		// data's Open method. Boosts get seconds added. Coins and crystals go to the player with a
		// sound and an analytics resource event. ItemChest rewards have no branch here. The name
		// of rewardValueID must match a member of the target enum, or Enum.Parse throws.
		if (_dataPrice.rewardType == RewardTypes.ItemChar)
		{
			Chars charID = (Chars)Enum.Parse(typeof(Chars), _dataPrice.rewardValueID.ToString());
			DataChar dataChar = ManagerGame.Instance.GetCharByID(charID);
			dataChar.Open();
		}
		else if (_dataPrice.rewardType == RewardTypes.ItemWand)
		{
			Wands weaponID = (Wands)Enum.Parse(typeof(Wands), _dataPrice.rewardValueID.ToString());
			DataWand dataWand = ManagerGame.Instance.GetWandByID(weaponID);
			dataWand.Open();
		}
		else if (_dataPrice.rewardType == RewardTypes.ItemSpell)
		{
			Spells spellID = (Spells)Enum.Parse(typeof(Spells), _dataPrice.rewardValueID.ToString());
			DataSpell dataSpell = ManagerGame.Instance.GetSpellByID(spellID);
			dataSpell.Open();
		}
		else if (_dataPrice.rewardType == RewardTypes.Boost_BIGWAND || _dataPrice.rewardType == RewardTypes.Boost_POWERSHOT || _dataPrice.rewardType == RewardTypes.Boost_SHIELD || _dataPrice.rewardType == RewardTypes.Boost_X2)
		{
			Boosts boost = (Boosts)Enum.Parse(typeof(Boosts), _dataPrice.rewardValueID.ToString());
			Shop.GetBoostById(boost).AddSeconds(_dataPrice.value);
			Debug.LogFormat("Added <b>{0}</b> min to the <b>{1}</b> boost", _dataPrice.value, _dataPrice.rewardValueID);
		}
		else if (_dataPrice.rewardType == RewardTypes.RandCoins)
		{
			ManagerGame.Instance.Player.AddCoins(_dataPrice.value);
			ManagerSounds.PlayEffect("fx_addcoins", 0, 0, false);
			Debug.LogFormat("Added <b>{0}</b> coins", _dataPrice.value);

			// Recorded as a coin source with item type "fromchest" and the chest id as the item
			// id.
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", _dataPrice.value, "fromchest", _dataWonChest.ChestID.ToString());
		}
		else if (_dataPrice.rewardType == RewardTypes.RandCrystals)
		{
			ManagerGame.Instance.Player.AddCrystals(_dataPrice.value);
			ManagerSounds.PlayEffect("fx_addcrystals", 0, 0, false);
			Debug.LogFormat("Added <b>{0}</b> crystals", _dataPrice.value);

			Debug.Log("_dataPrice.value = " + _dataPrice.value);
			Debug.Log("_dataWonChest.ChestID = " + _dataWonChest.ChestID);

			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Crystals", _dataPrice.value, "fromchest", _dataWonChest.ChestID.ToString());
		}
	}

	/// <summary>
	/// Выбрать
	/// </summary>
	public void Trigger_ButtonClick_Select()
	{
		// Grants the reward first, then equips the character, wand or spell through Shop; any
		// other type is only granted before the shared close flow below.
		OpenItem();
		if (_dataPrice.rewardType == RewardTypes.ItemChar)
		{
			Chars charID = (Chars)Enum.Parse(typeof(Chars), _dataPrice.rewardValueID.ToString());
			Shop.SetCharFromChest(Shop.GetCharById(charID));
		}
		else if (_dataPrice.rewardType == RewardTypes.ItemWand)
		{
			Wands weaponID = (Wands)Enum.Parse(typeof(Wands), _dataPrice.rewardValueID.ToString());
			Shop.SetWand(Shop.GetWandById(weaponID));
		}
		else if (_dataPrice.rewardType == RewardTypes.ItemSpell)
		{
			Spells spellID = (Spells)Enum.Parse(typeof(Spells), _dataPrice.rewardValueID.ToString());
			Shop.SetSpell(Shop.GetSpellById(spellID));
		}
		ManagerSounds.PlayEffect("fx_success2", 0, 0, false);

		// False means won chests remain, so instead of closing, the panel restarts with the
		// player's last won chest.
		if (TryToClose() == false)
		{
			Activate(ManagerGame.Instance.Player.GetLastChest());
		}
		else
		{
			// Outside the game scene the panels manager is told that a reward arrived; inside it,
			// SceneGame's NormalFinish runs.
			if (ManagerApp.currentSceneID != AppScene.GAME)
			{
				PanelsManager.Instance.OnChestPriceReceived();
			}
			else
			{
				SceneGame.Instance.NormalFinish();

			}
		}
	}

	public void Trigger_ButtonClick_OpenNewChest()
	{

		if (_dataPrice.rewardType == RewardTypes.ItemChest)
		{
			Chests chestId = (Chests)Enum.Parse(typeof(Chests), _dataPrice.rewardValueID.ToString());


			// The current chest is removed and the won chest is added for buying before Activate,
			// which then shows whatever GetLastChest returns. Any other reward type does nothing
			// here.
			ManagerGame.Instance.Player.RemoveWonChest(_dataWonChest);

			ManagerGame.Instance.Player.AddChestForBuy(chestId);
			ManagerSounds.StopSound(_soundIDBackground, 0.1f);


			Activate(ManagerGame.Instance.Player.GetLastChest());
		}

	}


	/// <summary>
	/// Монеты или кристаллы
	/// </summary>
	public void Trigger_ButtonClick_Collect()
	{
		// Coins and crystals use the same grant-and-close flow as Continue.
		Trigger_ButtonClick_Continue();
	}

	/// <summary>
	/// И когда больше ничего не осталось и никакого выбора
	/// </summary>
	public void Trigger_ButtonClick_Continue()
	{
		OpenItem();
		if (TryToClose() == false)
		{
			Activate(ManagerGame.Instance.Player.GetLastChest());
		}
		else
		{
			if (ManagerApp.currentSceneID != AppScene.GAME)
			{
				PanelsManager.Instance.OnChestPriceReceived();
			}
			else
			{
				SceneGame.Instance.NormalFinish();

			}
		}
	}

	/// <summary>
	/// Попытается закрыть сундук, если там ещё что то осталось
	/// </summary>
	private bool TryToClose()
	{
		// The chest is removed before the count is taken, so the count covers only chests still to
		// open; e.g. with two won chests, one remains and false is returned.
		ManagerGame.Instance.Player.RemoveWonChest(_dataWonChest);
		ManagerSounds.PlayEffect("fx_buttonclick", 0, 0, false);

		if (ManagerGame.Instance.Player.GetWonChestsCount() == 0)
		{
			// When this object is deactivated, Unity also stops the coroutines this component
			// started, such as the delayed card flips.
			GO_Container.SetActive(false);
			gameObject.SetActive(false);
			Hide();
			return true;
		}
		else
		{
			return false;
		}
	}
}
