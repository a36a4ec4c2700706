/*
 * Fills one chest reward card with background, icon, title and value text for a single reward
 * type. Coins and gems show their min-max range with an icon picked by rewardValueID. Boosts show
 * a range in seconds and get their own icon scale. Heroes, wands, spells and any other type share
 * a "PREMIUM" item card. Each card gets one Floating component with random motion, so cards drift
 * out of step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardCard : MonoBehaviour
{
    #region Inspector
    [SerializeField] private Image Image_Background;
    [SerializeField] private Image Image_Icon;
    [SerializeField] private Text Text_Name;
    [SerializeField] private Text Text_Value;
    #endregion

    #region Privat vars
    private Floating _floating;
    #endregion

    #region Public methods
    public void Init(DataReward reward)
    {
        string iconPath = string.Empty;
        string backName = string.Empty;
        string iconName = string.Empty;
        string name = string.Empty;
        string value = string.Empty;

        bool needPremium = false;

        // Reset on every call so a reused card does not keep the scale of an earlier boost icon.
        Image_Icon.transform.localScale = Vector3.one * 1.1f;

        if (reward.rewardType == RewardTypes.RandCoins)
        {
            iconPath = "Coins";
            name = "COINS";
            // Example: min 50 and max 100 give "50-100".
            value = reward.min + "-" + reward.max;

            backName = "shop_chest_card_coins";
            iconName = "shop_" + reward.rewardValueID;
        }
        else if (reward.rewardType == RewardTypes.RandCrystals)
        {
            iconPath = "Crystals";
            name = "GEMS";
            value = reward.min + "-" + reward.max;

            backName = "shop_chest_card_crystal";
            iconName = "shop_" + reward.rewardValueID;
        }
        else if (reward.rewardType == RewardTypes.Boost_BIGWAND
            || reward.rewardType == RewardTypes.Boost_POWERSHOT
            || reward.rewardType == RewardTypes.Boost_SHIELD
            || reward.rewardType == RewardTypes.Boost_X2
            )
        {
            // Boost cards are filled in fully here and return early; they alone take the icon's
            // native size and then a per-boost scale.
            iconPath = "Boosts";
            name = reward.rewardValueID.ToString();
            // Title is the boost's rewardValueID name; example: min 5 and max 10 give "5-10 sec".
            value = reward.min + "-" + reward.max + " sec";

            backName = "shop_chest_card_boost";
            // Icon name is the lowercased rewardValueID after "shop_boost_".
            iconName = "shop_boost_" + reward.rewardValueID.ToString().ToLower();

            Image_Background.sprite = ManagerResources.GetSpriteByName("ChestCards", backName);
            Image_Icon.sprite = ManagerResources.GetSpriteByName(iconPath, iconName);

            Text_Name.text = name;
            Text_Value.text = value;

            // The Floating component is added once, so calling Init again on the same card reuses
            // it.
            if(!_floating) AddFloating();

            Image_Icon.SetNativeSize();
            if (reward.rewardType == RewardTypes.Boost_BIGWAND)
            {
                Image_Icon.transform.localScale = Vector3.one * 0.9f;
            }
            else if (reward.rewardType == RewardTypes.Boost_POWERSHOT)
            {
                Image_Icon.transform.localScale = Vector3.one * 1.1f;
            }
            else if (reward.rewardType == RewardTypes.Boost_SHIELD)
            {
                Image_Icon.transform.localScale = Vector3.one * 0.9f;
            }
            else if (reward.rewardType == RewardTypes.Boost_X2)
            {
                Image_Icon.transform.localScale = Vector3.one * 0.88f;
            }

            return;
        }
        else if (reward.rewardType == RewardTypes.RandChar)
        {
            name = "HERO";
            iconName = "shop_chest_randchar";
            needPremium = true;
        }
        else if (reward.rewardType == RewardTypes.RandWand)
        {
            name = "WAND";
            iconName = "shop_chest_randwand";
            needPremium = true;
        }
        else if (reward.rewardType == RewardTypes.RandSpell)
        {
            name = "SPELL";
            iconName = "shop_chest_randspell";
            needPremium = true;
        }
        else
        {
            // Every type not matched above, including any new one, falls back to the chest card.
            name = "CHEST";
            iconName = "shop_chest_randchest";
            needPremium = true;
        }

        // All premium rewards share the item background and "PREMIUM" value, loaded from the
        // ChestCards sprite set.
        if (needPremium)
        {
            iconPath = "ChestCards";
            value = "PREMIUM";
            backName = "shop_chest_card_item";
        }

        Image_Background.sprite = ManagerResources.GetSpriteByName("ChestCards", backName);
        Image_Icon.sprite = ManagerResources.GetSpriteByName(iconPath, iconName);

        Text_Name.text = name;
        Text_Value.text = value;

        if (!_floating) AddFloating();
    }
    #endregion

    #region Private methods
    private void AddFloating()
    {
        _floating = gameObject.AddComponent<Floating>();
        // Random ranges give each card its own amplitude and speed, so neighbouring cards bob out
        // of step.
        _floating.amplitude = Random.Range(0.025f, 0.05f);
        _floating.speed = Random.Range(1.5f, 2.0f);
    }
    #endregion
}
