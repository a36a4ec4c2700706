/*
 * Enums of the catalogue and the player data. Names marked "data" are parsed from
 * Resources/Data/Data with Enum.Parse, and several are stored by name in PlayerPrefs, so a
 * rename breaks saved games and the catalogue alike.
 */

// data; NONE = no character; voldemort is the tutorial enemy
public enum Chars { NONE, voldemort, apprentice, witch, warlock, druid, sorceress, necromancer, ghost, goblin }

// data; NONE = a character that cannot change wands
public enum Wands { NONE, dobby, oak, willow, bone, glass }

// data; s04 is the fallback spell, s07 hides the dobby wand while firing, s16 strikes lightning
public enum Spells { NONE, s01, s04, s07, s10, s13, s16 }

// data; NO (0) = no chest on a tower or task, NONE = no chest for an ad; sprite index follows this order
public enum Chests { NO, NONE, SILVER, GOLD, PURPLE, characters1, characters2, charactersspells, characterswands, spells1, spells2 }

// data
public enum ChestType { COMMON, SPECIAL }

// data; the quiz builds "SCHOOL_" + n
public enum Schools { SCHOOL_1, SCHOOL_2, SCHOOL_3, SCHOOL_4 }

// data; ToString is the analytics item id
public enum Boosts { X2, SHIELD, POWERSHOT, BIGWAND }

// data; the wand look a location gives every character in it
public enum WandState { NORMAL, GLOW }

// data: what a chest reward or an in-app offer grants
public enum RewardTypes
{
	RandCoins, RandCrystals, RandChar, RandWand, RandSpell,
	ItemChar, ItemWand, ItemSpell, ItemChest,
	Boost_X2, Boost_BIGWAND, Boost_SHIELD, Boost_POWERSHOT, Boost, PERMANENT, REMOVE_ADS
}

// data: which item or icon a reward names; item names repeat Chars, Wands, Spells and Chests exactly
public enum RewardValues
{
	NONE, Gold1, Gold2, Gold3, Crystal1, Crystal2, Crystal3,
	X2, BIGWAND, SHIELD, POWERSHOT,
	Permanent_X2, Permanent_BIGWAND, Permanent_POWERSHOT, Permanent_SHIELD,
	apprentice, witch, warlock, druid, sorceress, necromancer,
	dobby, oak, willow, bone, glass,
	s01, s04, s07, s10, s13, s16,
	SILVER, GOLD, PURPLE, characters1, characters2, charactersspells, characterswands, spells1, spells2
}

// Opened = owned
public enum ProductStates { Closed, Opened }

// PASSIVE = no task; IDLE = given, no kill yet; ACTIVE = in progress; FINISHED = done
public enum TaskState { NONE, PASSIVE, IDLE, ACTIVE, FINISHED }

public enum BoostState { PASSIVE, ACTIVE }

// POSSIBLE and YES are older names of CAN_BUY
public enum BuyState { CAN_BUY, CAN_EXCHANGE, NO_MONEY, POSSIBLE = CAN_BUY, YES = CAN_BUY }

public enum HitPlace { BODY, HEAD, BONUS }

// stored by name in PlayerPrefs
public enum ChestWonType { Ads, Buy, Task, Level }

public enum InAppType { Consumable, NonConsumable, Subscription }

// Every member needs its InAppValue; the last dot part of the store id is the action id.
public enum InAppProduct
{
	[InAppValue("None", "Consumable", "com.game.none")] NONE,
	[InAppValue("80 Gems", "Consumable", "com.game.gems1")] ITEM_GEMS1,
	[InAppValue("500 Gems", "Consumable", "com.game.gems2")] ITEM_GEMS2,
	[InAppValue("1200 Gems", "Consumable", "com.game.gems3")] ITEM_GEMS3,
	[InAppValue("2500 Gems", "Consumable", "com.game.gems4")] ITEM_GEMS4,
	[InAppValue("6500 Gems", "Consumable", "com.game.gems5")] ITEM_GEMS5,
	[InAppValue("14000 Gems", "Consumable", "com.game.gems6")] ITEM_GEMS6,
	[InAppValue("Remove Ads", "NonConsumable", "com.game.removeads")] PACK_REMOVEADS,
	[InAppValue("Permanent X2", "NonConsumable", "com.game.permanentx2")] Permanent_2X,
	[InAppValue("Permanent Big Wand", "NonConsumable", "com.game.permanentbigwand")] Permanent_BIGWAND,
	[InAppValue("Permanent Power Shot", "NonConsumable", "com.game.permanentpowershot")] Permanent_POWERSHOOT,
	[InAppValue("Permanent Shield", "NonConsumable", "com.game.permanentshield")] Permanent_SHIELD,
	[InAppValue("Revive And No Ads", "Consumable", "com.game.revive1")] REVIVE_PURCHASE1,
	[InAppValue("Revive Coins", "Consumable", "com.game.revive2")] REVIVE_PURCHASE2,
	[InAppValue("Coins For Boosts", "Consumable", "com.game.revivecoins")] REVIVE_PURCHASECOINS
}

// data: gem-to-coin packs
public enum ShopCoins { COINS1, COINS2, COINS3 }

// key of PanelRewards.dataRewards
public enum RewardType { RATE }
