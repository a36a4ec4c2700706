/*
 * Shows one reward card from an opened chest: SetData fills the face with a reward's background,
 * icon, name and value, and a tap (Trigger_ButtonClick_OpenCard) or AutoOpenCard flips the card to
 * show it. The same card object is reused from chest to chest, so ToDefault and the reset at the
 * top of SetData must run before each new reward. The tapped card flips at full opacity with
 * particles and two sounds. The other cards use a scaled flip at 0.7 opacity. GO_Price being
 * active serves as the "already flipped" flag that AutoOpenCard checks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Одна карточка, выпавшая из сундука
/// </summary>
public class ItemCard : MonoBehaviour
{
	[SerializeField] GameObject PointBottom;
	[SerializeField] GameObject GO_Price;
	[SerializeField] Button Button_OpenCard;
	[SerializeField] Image Image_PriceBackground;
	[SerializeField] Image Image_PriceIcon;
	[SerializeField] Text Text_PriceName;
	[SerializeField] Text Text_PriceValue;
	[SerializeField] CanvasGroup _priceCanvasGroup;
	[SerializeField] Animator _animator;
	[SerializeField] GameObject _prefabParticles;
	/// <summary>
	/// Particle effect created on the first tapped flip and kept as a child of the card; later
	/// flips only switch it on again.
	/// </summary>
	private GameObject _particles;
	/// <summary>
	/// Set to null at the start of every SetData; AutoOpenCard dims it only when it is set.
	/// </summary>
	private ItemChest _itemChest;
	/// <summary>
	/// В закрытое состояние
	/// </summary>
	public void ToDefault()
	{
		// Shows and enables the tap button that the previous flip hid, and hides the reward face
		// and leftover particles, so the card can be tapped for the next chest.
		GO_Price.SetActive(false);
		Button_OpenCard.gameObject.SetActive(true);
		Button_OpenCard.interactable = true;
		EnableCard();
		if (_particles != null)
		{
			_particles.SetActive(false);
		}
	}

	/// <summary>
	/// Активна или нет
	/// </summary>
	public void EnableCard(bool enable = true)
	{
		Button_OpenCard.interactable = enable;
	}

	/// <summary>
	/// Данные в карточку
	/// </summary>
	public void SetData(DataPrice price)
	{
		// Each branch below picks a background path, a name, a value text and an icon path, and
		// the last three lines of the method apply them, so a reward type with no branch leaves
		// the name and value text empty.
		string backgroundSpritePath = string.Empty;
		string name = string.Empty;
		string value = string.Empty;
		string iconSpritePath = string.Empty;
		_itemChest = null;

		// Undoes the text color, icon tint, rotation, scale, child and offset left by the previous
		// reward, because the spell branch recolors the text and the wand branch rotates the icon.
		Text_PriceValue.color = new Color(74.0f / 255, 71 / 255.0f, 64 / 255.0f);
		Image_PriceIcon.color = new Color(1, 1, 1, 1);

		Image_PriceIcon.transform.rotation = Quaternion.identity;
		Image_PriceIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		if (Image_PriceIcon.transform.childCount > 0)
		{
			Destroy(Image_PriceIcon.transform.GetChild(0).gameObject);
		}

		Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0.0f);

		_priceCanvasGroup.alpha = 1;
		if (price.rewardType == RewardTypes.RandCoins)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_coins";
			name = "COINS";
			value = price.value.ToString();
			// The icon path is the folder plus the reward value's enum name, e.g. a Gold2 reward
			// loads "Coins/shop_Gold2". Each gold tier then gets its own scale and vertical
			// offset, and any other value keeps scale 1 at the centered offset.
			iconSpritePath = "Coins/shop_" + price.rewardValueID;
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();

				float scale = 1;

				if (price.rewardValueID == RewardValues.Gold1)
				{

					scale = 1.6f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -16.0f);
				}
				else if (price.rewardValueID == RewardValues.Gold2)
				{
					scale = 1.20549f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -24.0f);
				}
				else if (price.rewardValueID == RewardValues.Gold3)
				{
					scale = 0.9f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 9.0f);

				}

				Image_PriceIcon.transform.localScale = Vector3.one * scale;
			}
		}
		else if (price.rewardType == RewardTypes.RandCrystals)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_crystal";
			name = "GEMS";
			value = price.value.ToString();
			// Follows the same pattern as coins, with a separate scale and offset for each of the
			// three crystal tiers.
			iconSpritePath = "Crystals/shop_" + price.rewardValueID;
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();

				float scale = 1;

				if (price.rewardValueID == RewardValues.Crystal1)
				{

					scale = 0.8f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -16.0f);
				}
				else if (price.rewardValueID == RewardValues.Crystal2)
				{
					scale = 1.1f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -16.0f);
				}
				else if (price.rewardValueID == RewardValues.Crystal3)
				{
					scale = 1f;
					Image_PriceIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -4.0f);

				}

				Image_PriceIcon.transform.localScale = Vector3.one * scale;
			}

		}
		else if (price.rewardType == RewardTypes.Boost_BIGWAND || price.rewardType == RewardTypes.Boost_POWERSHOT || price.rewardType == RewardTypes.Boost_SHIELD || price.rewardType == RewardTypes.Boost_X2)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_boost";
			// The name and value come from the reward itself, e.g. an X2 boost worth 30 reads
			// "Boost X2" and "30 secs".
			name = "Boost " + price.rewardValueID.ToString();
			value = price.value.ToString() + " secs";
			iconSpritePath = "Boosts/shop_boost_" + price.rewardValueID;
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();


				float scale = 1;

				if (price.rewardValueID == RewardValues.BIGWAND)
				{
					scale = 1.847065f;
				}
				else if (price.rewardValueID == RewardValues.SHIELD)
				{
					scale = 1.847065f;
				}
				else if (price.rewardValueID == RewardValues.POWERSHOT)
				{
					scale = 1.847065f;
				}
				else if (price.rewardValueID == RewardValues.X2)
				{
					scale = 1.642575f;

				}

				Image_PriceIcon.transform.localScale = Vector3.one * scale;
			}

		}
		else if (price.rewardType == RewardTypes.ItemChar)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_item";
			name = "Character";
			value = string.Empty;
			iconSpritePath = "Chars/Icons/shop_" + price.rewardValueID;
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();
				Image_PriceIcon.transform.localScale = Vector3.one * 0.8275736f;
			}

		}
		else if (price.rewardType == RewardTypes.ItemWand)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_item";
			name = "Wand";
			value = string.Empty;
			iconSpritePath = "Wands/Shop/Icons/Weapon_" + price.rewardValueID;
			// The 45-degree tilt stays on wand icons, while the scale set next to it is replaced
			// once the sprite is loaded below.
			Image_PriceIcon.transform.Rotate(0, 0, 45);
			Image_PriceIcon.transform.localScale = Vector3.one * 1.3f;
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();

				Image_PriceIcon.transform.localScale = Vector3.one * 0.4361915f;
			}

		}
		else if (price.rewardType == RewardTypes.ItemSpell)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_spell";
			name = "Spell";
			// The name of rewardValueID must match a Spells member, otherwise Enum.Parse throws
			// before the texts are set. The value line shows the spell's display name in its own
			// text color.
			Spells spell = (Spells)System.Enum.Parse(typeof(Spells), price.rewardValueID.ToString());
			DataSpell data = ManagerGame.Instance.GetSpellByID(spell);
			value = data.Name;
			iconSpritePath = "Spells/Shop/Icons/Spell_" + price.rewardValueID;
			Text_PriceValue.color = new Color(74.0f / 255, 222 / 255.0f, 240 / 255.0f);
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();
				Image_PriceIcon.transform.localScale = Vector3.one * 0.6610051f;
			}

		}
		else if (price.rewardType == RewardTypes.ItemChest)
		{
			backgroundSpritePath = "ChestCards/shop_chest_card_item";
			name = "Chest";
			value = price.rewardValueID.ToString();
			// The chest icon is found through the chest's index from ChestIDToIndex, while the
			// value text shows the chest's enum name.
			Chests chest = (Chests)System.Enum.Parse(typeof(Chests), price.rewardValueID.ToString());
			iconSpritePath = "Chests/Images/chest_" + ManagerGame.Instance.ChestIDToIndex(chest);
			if (iconSpritePath != string.Empty)
			{
				Image_PriceIcon.sprite = ManagerResources.GetSpriteByPath(iconSpritePath);
				Image_PriceIcon.SetNativeSize();
				Image_PriceIcon.transform.localScale = Vector3.one * 0.4187169f;
			}

		}





		Text_PriceName.text = name;
		Text_PriceValue.text = value;
		Image_PriceBackground.sprite = ManagerResources.GetSpriteByPath(backgroundSpritePath);
	}
	/// <summary>
	/// Открывает карточку автоматически, без нажатия
	/// </summary>
	public void AutoOpenCard()
	{
		// GO_Price is already active on the card the player tapped, because
		// Trigger_ButtonClick_OpenCard flipped it, so that card is skipped here.
		if (GO_Price.activeSelf == false)
		{
			Button_OpenCard.interactable = false;
			if (_itemChest != null)
			{
				_itemChest.SetAlpha(0.3f);
			}

			// An auto-flip uses the FlipScaled trigger and plays no particles, and it shows the
			// reward at 0.7 opacity so the chosen card, left at 1 by SetData, stands out.
			_animator.SetTrigger("FlipScaled");
			GO_Price.SetActive(true);
			Button_OpenCard.gameObject.SetActive(false);
			_priceCanvasGroup.alpha = 0.7f;

			ManagerSounds.PlayEffect("fx_cardflip", 0, 0, false);
		}
	}

	/// <summary>
	/// По кнопке по карточке, открывает её
	/// </summary>
	public void Trigger_ButtonClick_OpenCard()
	{

		// The tap button hides itself here, and ToDefault shows it again for the next chest.
		_animator.SetTrigger("Flip");
		GO_Price.SetActive(true);
		Button_OpenCard.gameObject.SetActive(false);

		// Unity's bool check on a GameObject is false for both null and destroyed objects, so a
		// destroyed instance is created again instead of reused.
		if (_particles)
		{
			_particles.SetActive(true);
		}
		else
		{
			_particles = Instantiate(_prefabParticles, transform);
		}

		ManagerSounds.PlayEffect("fx_cardflip", 0, 0, false);
		ManagerSounds.PlayEffect("fx_success1", 0, 0, false);
	}
}
