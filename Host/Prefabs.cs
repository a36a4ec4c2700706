// The engine assets the game loads through Resources (the menu's screens and a game run), built as
// the project's prefab files would hold them (no art), with the child names and components the game's code
// finds: location backgrounds with their stands and music, characters, wands (in game and in the
// shop), spells with their bullets, cores and shot sounds, the lightning effect and the locations'
// shop icons. Each is built inactive (so no message runs while building), registered, then set
// active, so its copies wake as prefab copies do. The start registers them with its scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class Prefabs
{
	/// <summary>The catalogue, Resources/Data/Data.json.</summary>
	public static readonly JsonElement Data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Data.json"))).RootElement;

	/// <summary>The location ids of the catalogue.</summary>
	public static IEnumerable<object[]> LocationIDs =>
		Data.GetProperty("Locations").EnumerateArray().Select(l => new object[] { l.GetProperty("locationID").GetString() });

	public static void Register()
	{
		var broom = Asset("Stands/Stand_Broom", Stand<ItemStandBroom>("Stand_Broom"));
		var tower = Stand<ItemStandTower>("Stand_Tower");
		tower.standType = StandType.TallTower;
		tower.Column = tower.gameObject.AddComponent<SpriteRenderer>();
		Asset("Stands/Stand_Tower", tower);
		foreach (object[] id in LocationIDs) Background((string)id[0], broom, tower.gameObject);

		// Shop characters carry their arm under "body", as the player finds it; the others under "Body", as enemies do.
		foreach (var c in Data.GetProperty("Chars").EnumerateArray())
			Char(Enum.Parse<Chars>(c.GetProperty("charID").GetString()), c.GetProperty("inShop").GetBoolean() ? "body" : "Body");
		foreach (Wands id in Enum.GetValues(typeof(Wands)))
		{
			var wand = Root("Wand_" + id).AddComponent<ItemWand>();
			wand.wandID = id;
			wand.PointTarget.localPosition = new Vector3(1, 0, 0);
			Asset("Wands/Game/Prefabs/Wand_" + id, wand);
			var model = Root("Wand_" + id).AddComponent<SpriteRenderer>();
			Child(model.transform, "Point_Target");
			Asset("Wands/Shop/Prefabs/Wand_" + id, model);
		}
		foreach (Spells id in Enum.GetValues(typeof(Spells)))
		{
			var bullet = Root("Bullet_" + id).AddComponent<ItemBullet>();
			bullet.gameObject.AddComponent<CircleCollider2D>();
			var spell = Root("ItemSpell_" + id).AddComponent<ItemSpell>();
			spell.spellID = id;
			spell.power = 8;
			spell.countBullets = id == Spells.s07 ? 3 : 1;
			spell.bulletInterval = 0.1f;
			spell.prefabBullet = Asset("Spells/Bullets/Bullet_" + id, bullet);
			Asset("Spells/Prefabs/ItemSpell_" + id, spell);
			Asset("Spells/Spell_Core_Prefabs/spell_core_" + id, Root("spell_core_" + id).transform);
			Resources.Register("Sounds/spell_" + id + "_shoot", new AudioClip { name = "spell_" + id + "_shoot", length = 1 });
		}
		Asset("Spells/Prefabs/Item_Lightning", Root("Item_Lightning").AddComponent<ItemLightning>());
	}

	static GameObject Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static Transform Child(Transform parent, string name, float x = 0, float y = 0)
	{
		var t = new GameObject(name).transform;
		t.SetParent(parent, false);
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	static GameObject Asset(string path, Component root)
	{
		Resources.Register(path, root.gameObject);
		root.gameObject.SetActive(true);
		return root.gameObject;
	}

	static T Stand<T>(string name) where T : ItemStand
	{
		var stand = Root(name).AddComponent<T>();
		stand.GO_Broom.AddComponent<SpriteRenderer>();
		return stand;
	}

	/// <summary>The location's background class (named after it) with a row of three scene-wide tiles in each tile list.</summary>
	static void Background(string id, GameObject playerStand, GameObject enemyStand)
	{
		var root = Root("Background_" + id);
		var background = (BaseBackground)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(typeof(ManagerGame).Assembly.GetType(id + "Background")).Invoke(root, null);
		background.arrayPrefabPlayerStand.Add(playerStand);
		background.arrayPrefabEnemyStand.Add(enemyStand);
		foreach (var field in background.GetType().GetFields().Where(f => f.FieldType == typeof(List<ItemBack>)))
			for (int i = 0; i < 3; i++)
			{
				var tile = Child(root.transform, field.Name + "_" + i, i * ManagerParams.SceneWidth).gameObject.AddComponent<ItemBack>();
				tile.width = ManagerParams.SceneWidth;
				((List<ItemBack>)field.GetValue(background)).Add(tile);
			}
		Asset("Locations/Prefabs/Background_" + id, background);
		Resources.Register("Music/fx_loc_bkgr_" + id, new AudioClip { name = "fx_loc_bkgr_" + id, length = 60 });
		var icon = Root("Icon_" + id).AddComponent<ParticlePack>();
		Child(icon.transform, "icon").gameObject.AddComponent<SpriteRenderer>();
		Asset("Locations/Shop/Prefabs/Icon_" + id, icon);
	}

	static void Char(Chars id, string body)
	{
		var root = Root("ItemChar_" + id).AddComponent<Animator>();
		Child(root.transform, "Point_Bottom", 0, -1.5f);
		Child(root.transform, "Point_Center", 0, 0.5f);
		var arm = Child(Child(Child(root.transform, body), "shoulder_left", 0.3f, 0.8f), "rotate_hand_to_shoot");
		Child(Child(arm, "hand_left", 0.6f), "PointWand", 0.2f);
		Child(root.transform, "Collider").gameObject.AddComponent<TriggerProvider>();
		foreach (var (name, tag, y) in new[] { ("Collider_head", "Head", 1.5f), ("Collider_body", "Body", 0.3f) })
		{
			var collider = Child(root.transform, name, 0, y).gameObject;
			collider.tag = tag;
			collider.AddComponent<CircleCollider2D>();
		}
		Asset("Chars/Prefabs/ItemChar_" + id, root);
	}
}
