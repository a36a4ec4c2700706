/*
 * Static hub of the shop: it holds what the player is browsing, commits purchases and equips, and
 * announces every change through static Action events that UI scripts subscribe to. Select*
 * methods only record the browsed item and its index in ManagerGame's lists, then raise their
 * specific event followed by the generic OnProductSelected. Set* methods write the equipped item
 * into ManagerGame's player data, open the product if it is closed, and raise a change event. Buy*
 * methods ask ManagerGame whether the price can be paid. On success they deduct it, open or queue
 * the item, report a GameAnalytics sink event and notify listeners; otherwise they raise a
 * not-enough event or open the coin exchange panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Shop
/// </summary>
public class Shop
{
	#region references

	// events
    public static Action OnQuizCharAppeared;
    public static Action<AppScene> OnTabChanged;
    public static Action<int> OnPlayerLevelChanged;
    public static Action<int> OnCoinsValueChanged;
    public static Action<int> OnCrystalsValueChanged;

    // location
    public static Action<DataLocation> OnLocationChanged;

    // char
    public static Action<DataChar> OnCharChanged;
    public static Action<DataChar> OnCharChangedFromChest;

    // wand
    public static Action<DataWand> OnWandChanged;

    // spell
    public static Action<DataSpell> OnSpellChanged;

    // select
    public static Action<DataLocation> OnLocationSelected;
    public static Action<DataChar> OnCharSelected;
    public static Action<DataWand> OnWandSelected;
    public static Action<DataSpell> OnSpellSelected;
    public static Action OnChestSelected;

    // buy
    public static Action OnChestCardOpened;
    /// <summary>
    /// PickChestCardPrice consumes ChestCardPrices from the front, and nothing here fills it.
    /// </summary>
    public static DataPrice ChestCardChosenPrice;
    public static List<DataPrice> ChestCardPrices;

    public static Action<DataProduct> OnProductSelected;
    public static Action<DataProduct> OnProductChanged;
    public static Action<DataProduct> OnProductPurchased;
    public static Action OnProductPurchaseNotEnoughCoins;
    public static Action OnProductPurchaseNotEnoughCrystals;

    // notes
    public static Action OnNewItemsShown;

    #endregion

    /// <summary>
    /// The Selected* fields track what the shop is showing, which can differ from the equipped
    /// items returned by the Location, Character, Wand and Spell properties.
    /// </summary>
    public static DataLocation SelectedLocation;
    public static DataLocation LastSnappedLocation;
    public static DataChar SelectedChar;
    public static DataWand SelectedWand;
    public static DataSpell SelectedSpell;
    public static DataChest SelectedChest;

    /// <summary>
    /// These are indices into ManagerGame's product lists. IndexOf gives -1 when the item is
    /// absent, and ScrollPager treats -1 as no selection.
    /// </summary>
    public static int SelectedCharIndex;
    public static int SelectedWandIndex;
    public static int SelectedSpellIndex;
    public static int SelectedChestIndex;

    public static void SetLocation(DataLocation location)
    {
        // Null input and re-setting the current location are ignored, so OnLocationChanged fires
        // only on a real change.
        if (location == null || location == Location)
        {
            return;
        }

        ManagerGame.Instance.SetCurrentLocation(location.LocationID);

        // Opens the location if it is still Closed. Buy* methods call Open before they reach this
        // point.
        if (location.ProductState == ProductStates.Closed)
        {
            location.Open();
        }

        if (OnLocationChanged != null)
        {
            OnLocationChanged(location);
        }

        Debug.LogFormat("Set LocationID=<b>{0}</b>", location.LocationID);
    }

    /// <summary>
    /// Unlike the other Set* methods, this one has no guard for NONE or for an unchanged character.
    /// It also raises OnCharChanged before Open is called, so listeners run while a closed
    /// character is still unopened.
    /// </summary>
    public static void SetChar(DataChar character)
    {
        ManagerGame.Instance.Player.CharID = character.CharID;

        if (OnCharChanged != null)
        {
            OnCharChanged(character);
        }

        if (character.ProductState == ProductStates.Closed)
        {
            character.Open();
        }

        Debug.LogFormat("Set CharID=<b>{0}</b>", character.CharID);
    }

	/// <summary>
	/// The chest variant ignores NONE and the current character, opens the character before raising
	/// OnCharChangedFromChest, and never raises OnCharChanged.
	/// </summary>
	public static void SetCharFromChest(DataChar character)
	{
        if (character.CharID == Chars.NONE || character == Character)
        {
            return;
        }

        ManagerGame.Instance.Player.CharID = character.CharID;

        if (character.ProductState == ProductStates.Closed)
        {
            character.Open();
        }

        if (OnCharChangedFromChest != null)
        {
            OnCharChangedFromChest(character);
        }

        Debug.LogFormat("Set CharID=<b>{0}</b>", character.CharID);
	}

    public static void SetWand(DataWand wand)
    {
        var character = Character;

        // Nothing changes when the given wand is NONE or is already the character's wand.
        // The wand is stored on the character, so each character keeps its own equipped wand.
        if (wand.WandID == Wands.NONE || wand.WandID == character.CurrentWandID)
        {
            return;
        }

        character.CurrentWandID = wand.WandID;

        if (wand.ProductState == ProductStates.Closed)
        {
            wand.Open();
        }

        if (OnWandChanged != null)
        {
            OnWandChanged(wand);
        }

        Debug.LogFormat("Set WandID=<b>{0}</b>", wand.WandID);
    }

    public static void SetSpell(DataSpell spell)
    {
        if (spell.SpellID == Spells.NONE || spell == Spell)
        {
            return;
        }

        // The spell is stored on the player, not on the character, so it stays equipped when the
        // character changes.
        ManagerGame.Instance.Player.SpellID = spell.SpellID;

        if (spell.ProductState == ProductStates.Closed)
        {
            spell.Open();
        }

        if (OnSpellChanged != null)
        {
            OnSpellChanged(spell);
        }

        Debug.LogFormat("Set SpellID=<b>{0}</b>", spell.SpellID);
    }

    public static void SelectLocation(DataLocation location)
    {
        // Selecting the same location again raises no event.
        if (location == SelectedLocation)
        {
            return;
        }

        SelectedLocation = location;

        if (OnLocationSelected != null)
        {
            OnLocationSelected(location);
        }

        Debug.LogFormat("Selected LocationID=<b>{0}</b>", location.LocationID);
    }

    public static void SelectChar(DataChar character)
    {
        SelectedChar = character;
        SelectedCharIndex = ManagerGame.Instance.arrayCharsShop.IndexOf(character);
        // Selecting a character also points SelectedWand at that character's equipped wand,
        // without changing SelectedWandIndex or raising OnWandSelected.
        SelectedWand = GetWandById(character.CurrentWandID);

        if (OnCharSelected != null)
        {
            OnCharSelected(character);
        }

        // The generic event is raised after the specific one, so OnCharSelected listeners run
        // before OnProductSelected listeners such as ScrollPager.
        SelectProduct(character);

        Debug.LogFormat("Selected CharID=<b>{0}</b>", character.CharID);
    }

    public static void SelectWand(DataWand wand)
    {
        SelectedWand = wand;
        SelectedWandIndex = ManagerGame.Instance.arrayWands.IndexOf(wand);

        if (OnWandSelected != null)
        {
            OnWandSelected(wand);
        }

        SelectProduct(wand);

        Debug.LogFormat("Selected WandID=<b>{0}</b>", wand.WandID);
    }

    public static void SelectSpell(DataSpell spell)
    {
        SelectedSpell = spell;
        SelectedSpellIndex = ManagerGame.Instance.arraySpells.IndexOf(spell);

        if (OnSpellSelected != null)
        {
            OnSpellSelected(spell);
        }

        SelectProduct(spell);

        Debug.LogFormat("Selected SpellID=<b>{0}</b>", spell.SpellID);
    }

    public static void SelectChest(DataChest chest)
    {
        SelectedChest = chest;
        SelectedChestIndex = ManagerGame.Instance.arrayChests.IndexOf(chest);

        if (OnChestSelected != null)
        {
            OnChestSelected();
        }

        SelectProduct(chest);

        Debug.LogFormat("Selected ChestID=<b>{0}</b>", chest.ChestID);
    }

    public static void SelectProduct(DataProduct product)
    {
        // Each event is null-checked because invoking an Action with no subscribers throws
        // NullReferenceException.
        if (OnProductSelected != null)
        {
            OnProductSelected(product);
        }
    }

    public static void BuyChestWithCoins()
    {
        // TryToBuyByCoins only reports a BuyState. The coins are deducted here, and only when the
        // state is POSSIBLE.
        var buyState = ManagerGame.Instance.TryToBuyByCoins(SelectedChest.PriceInCoins);

        if (buyState == BuyState.POSSIBLE)
        {
            ManagerGame.Instance.Player.SubCoins(SelectedChest.PriceInCoins);
            // AddChestForBuy runs before OpenLastChest, so the chest is already recorded on the
            // player when the panel is opened.
            ManagerGame.Instance.Player.AddChestForBuy(SelectedChest.ChestID);

            // Reports the spend to GameAnalytics as a Sink of the coin price, with chest as the
            // item type and the chest ID as the item ID.
            GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Coins", SelectedChest.PriceInCoins, "chest", SelectedChest.ChestID.ToString());
            PanelsManager.Instance.OpenLastChest();
        }
        else if (buyState == BuyState.NO_MONEY)
        {
            Debug.LogFormat("Not enough coins to buy <b>{0}</b> product", SelectedChest.Name);

            if (OnProductPurchaseNotEnoughCoins != null)
            {
                OnProductPurchaseNotEnoughCoins();
            }
        }
        else if (buyState == BuyState.CAN_EXCHANGE)
        {
            Debug.LogFormat("Can exchange crystals for coins");
            // WantExchange returns at least two values, which are passed unchanged to the exchange
            // panel together with the chest.
            var exchangeValues = ManagerGame.Instance.WantExchange (SelectedChest.PriceInCoins);
            CanvasPanels.Instance.Panel_BuyMissingCoins.Open (SelectedChest, exchangeValues [0], exchangeValues [1]);
        }
    }

    public static void BuyChestWithCrystals()
    {
        // Crystal purchases handle only POSSIBLE and NO_MONEY; no exchange is offered for
        // crystals.
        var buyState = ManagerGame.Instance.TryToBuyByCrystals(SelectedChest.PriceInCrystals);

        if (buyState == BuyState.POSSIBLE)
        {
            ManagerGame.Instance.Player.SubCrystals(SelectedChest.PriceInCrystals);
            ManagerGame.Instance.Player.AddChestForBuy(SelectedChest.ChestID);

			GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", SelectedChest.PriceInCrystals, "chest", SelectedChest.ChestID.ToString());
            PanelsManager.Instance.OpenLastChest();
        }
        else if (buyState == BuyState.NO_MONEY)
        {
            Debug.LogFormat("Not enough crystals to buy <b>{0}</b> product", SelectedChest.Name);

            if (OnProductPurchaseNotEnoughCrystals != null)
            {
                OnProductPurchaseNotEnoughCrystals();
            }
        }
    }

    public static void OpenChestCard(DataChest chest)
    {
        if (OnChestCardOpened != null)
        {
            OnChestCardOpened();
        }
    }

    public static DataPrice PickChestCardPrice()
    {
        // Takes and removes the first price, so successive calls return successive entries. The
        // list must be non-null and non-empty, or this throws.
        var price = ChestCardPrices[0];
        ChestCardPrices.RemoveAt(0);

        return price;
    }

    public static void BuyProductWithCoins(DataProduct product)
    {
        // Already opened products are rejected before any BuyState check, so nothing is charged
        // twice.
        if (product.ProductState == ProductStates.Opened)
        {
            Debug.LogFormat("<b>{0}</b> product is already opened", product.Name);
            return;
        }

        var buyState = ManagerGame.Instance.TryToBuyByCoins(product.PriceInCoins);

        if (buyState == BuyState.POSSIBLE)
        {
            ManagerGame.Instance.Player.SubCoins(product.PriceInCoins);
            // Deduction and Open happen before the type dispatch, so the purchase stands even when
            // SetWand or SetSpell returns early on its guard.
            product.Open();

            // Only these four types are equipped and reported to analytics. Any other DataProduct
            // is still charged, opened and announced through OnProductPurchased.
            if (product is DataLocation)
            {
                SetLocation(product as DataLocation);
				// ProductID is passed as the analytics item ID, with location, character, wand or
				// spell as the item type.
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Coins", product.PriceInCoins, "location", product.ProductID);
            }
            else if (product is DataChar)
            {
                SetChar(product as DataChar);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Coins", product.PriceInCoins, "character", product.ProductID);
            }
            else if (product is DataWand)
            {
                SetWand(product as DataWand);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Coins", product.PriceInCoins, "wand", product.ProductID);
            }
            else if (product is DataSpell)
            {
                SetSpell(product as DataSpell);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Coins", product.PriceInCoins, "spell", product.ProductID);
            }

            // OnProductPurchased fires after the change events raised inside Set*, so its
            // listeners see the newly equipped item.
            if (OnProductPurchased != null)
            {
                OnProductPurchased(product);
            }
			
			ManagerSounds.PlayEffect("fx_unlock1");
        }
        else if (buyState == BuyState.NO_MONEY)
        {
            Debug.LogFormat("Not enough coins to buy <b>{0}</b> product", product.Name);

            if (OnProductPurchaseNotEnoughCoins != null)
            {
                OnProductPurchaseNotEnoughCoins();
            }
        }
        else if (buyState == BuyState.CAN_EXCHANGE)
        {
            Debug.LogFormat("Can exchange crystals for coins");
            // Same exchange flow as for chests, with the product passed to the panel.
            var exchangeValues = ManagerGame.Instance.WantExchange (product.PriceInCoins);
            CanvasPanels.Instance.Panel_BuyMissingCoins.Open(product, exchangeValues [0], exchangeValues [1]);
        }
    }

    public static void BuyProductWithCrystals(DataProduct product)
    {
        if (product.ProductState == ProductStates.Opened)
        {
            Debug.LogFormat("<b>{0}</b> product is already opened", product.Name);
            return;
        }

        var buyState = ManagerGame.Instance.TryToBuyByCrystals(product.PriceInCrystals);

        if (buyState == BuyState.POSSIBLE)
        {
            ManagerGame.Instance.Player.SubCrystals(product.PriceInCrystals);
            product.Open();

            if (product is DataLocation)
            {
                SetLocation(product as DataLocation);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", product.PriceInCrystals, "location", product.ProductID);
            }
            else if (product is DataChar)
            {
                SetChar(product as DataChar);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", product.PriceInCrystals, "character", product.ProductID);
            }
            else if (product is DataWand)
            {
                SetWand(product as DataWand);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", product.PriceInCrystals, "wand", product.ProductID);
            }
            else if (product is DataSpell)
            {
                SetSpell(product as DataSpell);
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", product.PriceInCrystals, "spell", product.ProductID);
            }

            if (OnProductPurchased != null)
            {
                OnProductPurchased(product);
            }
			
			ManagerSounds.PlayEffect("fx_unlock");
        }
        else if (buyState == BuyState.NO_MONEY)
        {
            Debug.LogFormat("Not enough crystals to buy <b>{0}</b> product", product.Name);

            if (OnProductPurchaseNotEnoughCrystals != null)
            {
                OnProductPurchaseNotEnoughCrystals();
            }
        }
    }

    #region

    /// <summary>
    /// These are thin wrappers over ManagerGame lookups; GetBoostById reads from the player data
    /// instead.
    /// </summary>
    public static DataChar GetCharById(Chars charID)
    {
        return ManagerGame.Instance.GetCharByID(charID);
    }

    public static DataWand GetWandById(Wands wandID)
    {
        return ManagerGame.Instance.GetWandByID(wandID);
    }

    public static DataSpell GetSpellById(Spells spellID)
    {
        return ManagerGame.Instance.GetSpellByID(spellID);
    }

    public static DataChest GetChestById(Chests chestID)
    {
        return ManagerGame.Instance.GetChestByID(chestID);
    }

	public static DataBoost GetBoostById(Boosts boostID)
	{
		return ManagerGame.Instance.Player.GetBoostByID(boostID);
	}

    #endregion

    #region REFERENCES

    public static DataPlayer Player
    {
        get { return ManagerGame.Instance.Player; }
    }

    public static DataLocation Location
    {
        get { return ManagerGame.Instance.CurrentLocation; }
    }

    /// <summary>
    /// Resolved from the player's CharID on every read, so it reflects SetChar and SetCharFromChest
    /// immediately.
    /// </summary>
    public static DataChar Character
    {
        get { return ManagerGame.Instance.GetCharByID(ManagerGame.Instance.Player.CharID); }
    }

    public static DataWand Wand
    {
        get 
        {
            // Goes through Character, so the equipped wand changes whenever the character does.
            return ManagerGame.Instance.GetWandByID(Character.CurrentWandID);
        }
    }

    public static DataSpell Spell
    {
        get { return ManagerGame.Instance.GetSpellByID(ManagerGame.Instance.Player.SpellID); }
    }

    #endregion
}
