/*
 * Holds the Resources sub-folder paths used across the game and loads prefabs and sprites from
 * them by name. Each loader logs a formatted error and returns null when nothing is found, so
 * callers must check the result.
 */
using UnityEngine;


public static class ManagerResources
{
	#region Folders

	public const string LocationsPrefabPath = "Locations/Shop/Prefabs";
	public const string CharsPrefabPath = "Chars/Prefabs";
	public const string WandsPrefabPath = "Wands/Shop/Prefabs";
	public const string SpellsPrefabPath = "Spells/Spell_Core_Prefabs";
	public const string ChestsPrefabPath = "Chests/Prefabs";
	public const string SchoolsSpritePath = "Schools/Icons";
	public const string LocationsSpritePath = "Locations/Shop/Icons";
	public const string CharsSpritePath = "Chars/Icons";
	public const string WandsSpritePath = "Wands/Shop/Icons";
	public const string SpellsSpritePath = "Spells/Shop/Icons";
	public const string CoinsSpritePath = "Coins";
	public const string CrystalsSpritePath = "Crystals";

	public const string BoostsSpritePath = "Boosts";
	public const string ScrollCardsSpritePath = "Scroll Cards";
	public const string ChestCardsSpritePath = "ChestCards";
	public const string ChestsSpritePath = "Chests/Images";
	public const string ChestBannersSpritePath = "Chests/Banners/Images";

	#endregion

	public static GameObject GetPrefabByName(string path, string name)
	{
		// Resources.Load takes a path relative to any Resources folder, without a file extension,
		// so path and name are joined with a slash: CharsPrefabPath with Hero gives
		// Chars/Prefabs/Hero.
		GameObject prefab = Resources.Load<GameObject> (path + "/" + name);

		if (prefab != null)
		{
			return prefab;
		}

		// The b tags are Unity rich text, which shows the name and folder in bold in the console.
		Debug.LogErrorFormat("Prefab with name <b>{0}</b> not found in <b>{1}</b> folder", name, path);

		return null;
	}

	public static Sprite GetSpriteByName(string path, string name)
	{
		Sprite sprite = Resources.Load<Sprite> (path + "/" + name);

		if (sprite != null)
		{
			return sprite;
		}

		Debug.LogErrorFormat("Sprite with name <b>{0}</b> not found in <b>{1}</b> folder", name, path);

		return null;
	}

	public static Sprite GetSpriteByPath(string path)
	{
		// Takes the whole path, for callers that have already joined folder and name.
		Sprite sprite = Resources.Load<Sprite> (path);

		if (sprite != null)
		{
			return sprite;
		}

		Debug.LogErrorFormat("Sprite with path <b>{0}</b> not found", path);

		return null;
	}
}
