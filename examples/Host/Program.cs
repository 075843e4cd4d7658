// The start: does the host's part and no more. It loads the plugin as BepInEx does, plays the
// game's part (the scene with the cauldron, the ObjectDB, a local player), lists the potions with
// their recipes, then has the player drink each potion named on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BepInEx;

using MelleNex;

using UnityEngine;

namespace Host
{
	public static class GameHost
	{
		/// <summary>The items that the potions' recipes ask for.</summary>
		public static readonly string[] Ingredients =
		{
			"Essence_Poison", "Essence_Fire", "Essence_Frost", "Essence_Lightning",
			"Mushroom", "MushroomYellow", "MushroomBlue", "MushroomSmokePuff", "MushroomJotunPuffs", "MushroomMagecap",
			"Raspberry", "Blueberries", "Cloudberry", "Vineberry", "Coal", "Guck", "Tar", "Sap", "Dandelion", "Thistle",
			"Fiddleheadfern", "NeckTail", "GreydwarfEye", "FreezeGland", "Honey", "Carrot", "Onion", "RoyalJelly"
		};

		/// <summary>The game's effects whose start effects the potions borrow.</summary>
		public static readonly string[] GameEffects = { "Potion_frostresist", "Potion_poisonresist", "Potion_health_lingering", "Potion_stamina_medium" };

		/// <summary>
		/// Sets BepInEx's config folder and adds the plugin to a GameObject, so that its Awake runs.
		/// </summary>
		public static MelleNexPlugin LoadPlugin(string configPath)
		{
			Paths.ConfigPath = configPath;
			return new GameObject("BepInEx_Manager").AddComponent<MelleNexPlugin>();
		}

		public static ZNetScene CreateScene()
		{
			ZNetScene scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
			GameObject cauldron = new("piece_cauldron");
			cauldron.AddComponent<CraftingStation>();
			scene.m_prefabs.Add(cauldron);
			return scene;
		}

		/// <summary>
		/// The game's ObjectDB with these items and effects; it awakes once they are in, as it does
		/// when the game's scene loads.
		/// </summary>
		public static ObjectDB CreateObjectDB(IEnumerable<string> items, IEnumerable<string> effects)
		{
			GameObject main = new("_GameMain");
			main.SetActive(false);
			ObjectDB db = main.AddComponent<ObjectDB>();
			foreach (string name in items)
			{
				GameObject item = new(name);
				item.AddComponent<ItemDrop>().m_itemData.m_shared.m_name = name;
				db.m_items.Add(item);
			}
			foreach (string name in effects)
			{
				SE_Stats effect = ScriptableObject.CreateInstance<SE_Stats>();
				effect.name = name;
				db.m_StatusEffects.Add(effect);
			}
			main.SetActive(true);
			return db;
		}

		public static Player CreatePlayer() => Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			MelleNexPlugin plugin = GameHost.LoadPlugin(Path.Combine(Environment.CurrentDirectory, "BepInEx", "config"));
			GameHost.CreateScene();
			ObjectDB db = GameHost.CreateObjectDB(GameHost.Ingredients, GameHost.GameEffects);
			Player player = GameHost.CreatePlayer();

			foreach (ItemDrop potion in db.m_items.Where(item => item.name.StartsWith("RP_Potion")).Select(item => item.GetComponent<ItemDrop>()!))
			{
				Console.WriteLine($"{potion.name}: {Localization.instance.Localize(potion.m_itemData.m_shared.m_name)}");
				foreach (Recipe recipe in db.m_recipes.Where(recipe => recipe.m_item == potion))
				{
					string ingredients = string.Join(", ", recipe.m_resources.Select(resource => $"{resource.m_amount} {resource.m_resItem!.name}"));
					Console.WriteLine($"  {recipe.m_craftingStation!.name} level {recipe.m_minStationLevel}: {ingredients} ({(recipe.m_enabled ? "enabled" : "disabled")})");
				}
			}

			Inventory inventory = new();
			foreach (string name in args)
			{
				GameObject? prefab = db.GetItemPrefab(name);
				Console.WriteLine(prefab == null ? $"There is no item {name}" : $"Drinking {name}");
				if (prefab == null || !player.ConsumeItem(inventory, inventory.AddItem(prefab, 1))) continue;
				player.GetTotalFoodValue(out float hp, out float stamina, out float eitr);
				Console.WriteLine($"  armor {player.GetBodyArmor()}, health {hp}, stamina {stamina}, eitr {eitr}");
			}

			// The game quits: the plugin is destroyed and saves its config.
			UnityEngine.Object.Destroy(plugin.gameObject);
		}
	}
}
