/*
 * Turns a prefab from an asset bundle embedded in the calling assembly into a game item with
 * localized name and description tokens and crafting-station recipes. The constructor loads the
 * bundle, which is cached by resource name, points the shared name and description at "$" tokens,
 * and adds the item to a static list. The Harmony postfixes on ObjectDB.Awake and CopyOtherDB then
 * run Register for every listed item against each new database, rebuilding its recipes. The
 * RecipeIsActive entry flips their m_enabled flag, and LocalizeKey pushes the text for the
 * selected language into Localization whenever a text is added or a language is set up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using BepInEx.Configuration;

using HarmonyLib;

using JetBrains.Annotations;

using UnityEngine;

using static MelleNex.MelleNexPlugin;
namespace ItemManager
{
	public enum CraftingTable
	{
		/// <summary>
		/// Register reads this attribute to get the scene prefab name for the table; Custom takes
		/// the name from CraftingStationConfig.custom instead.
		/// </summary>
		[InternalName("piece_cauldron")] Cauldron,
		Custom
	}

	public enum Trader
	{
		None
	}

	public class Requirement
	{
		public string itemName = "";
		public int amount = 1;
		public int quality = 0;
		/// <summary>
		/// When set, its Value at the time Register builds the recipe replaces amount; a later
		/// change reaches the recipe only on the next Register.
		/// </summary>
		public ConfigEntry<int>? amountConfig;
	}

	public class CraftingStationConfig
	{
		public CraftingTable Table;
		/// <summary>
		/// Copied to Recipe.m_minStationLevel.
		/// </summary>
		public int level;
		public string? custom;
	}

	public class DropTarget
	{
		public string creature = "";
		public float chance;
		public int min;
		public int max;
		public bool levelMultiplier;
	}

	[PublicAPI]
	public class Item
	{
		/// <summary>
		/// Every constructed Item in construction order; the patches register each one into every
		/// ObjectDB, so an item built after a database was set up is not in that database.
		/// </summary>
		private static readonly List<Item> registeredItems = new();
		/// <summary>
		/// Keyed by full resource name, so several items from one bundle load it only once; Unity
		/// refuses to load the same bundle a second time.
		/// </summary>
		private static readonly Dictionary<string, AssetBundle> bundles = new();

		public readonly GameObject Prefab;
		public readonly LocalizeKey Name;
		public readonly LocalizeKey Description;
		private readonly ItemRecipe recipe = new();
		/// <summary>
		/// Recipe objects made by Register, kept so that a later Register can take them out of a
		/// database and so that the toggle reaches them.
		/// </summary>
		private readonly List<Recipe> recipes = new();

		/// <summary>
		/// Loads the bundle embedded in the calling assembly as "assembly.folder.bundle" (once per
		/// bundle) and takes the prefab of that name from it.
		/// </summary>
		public Item(string assetBundleFileName, string prefabName, string folderName)
		{
			Assembly assembly = Assembly.GetCallingAssembly();
			// Embedded resource names use dots for folders, e.g. assembly "A", folder "assets" and
			// file "potions" give "A.assets.potions".
			string resource = $"{assembly.GetName().Name}.{folderName}.{assetBundleFileName}";
			if (!bundles.TryGetValue(resource, out AssetBundle? bundle))
			{
				using Stream stream = assembly.GetManifestResourceStream(resource) ?? throw new FileNotFoundException("No embedded asset bundle " + resource);
				bundle = bundles[resource] = AssetBundle.LoadFromStream(stream);
			}
			Prefab = bundle.LoadAsset<GameObject>(prefabName) ?? throw new ArgumentException($"No prefab {prefabName} in the asset bundle {resource}");

			// A prefab without an ItemDrop throws a NullReferenceException here.
			ItemDrop.ItemData.SharedData shared = Prefab.GetComponent<ItemDrop>()!.m_itemData.m_shared;
			// E.g. prefab "RP_PotionMinorDefense" gives key "item_rp_potionminordefense" and the
			// shared name "$item_rp_potionminordefense", which resolves once LocalizeKey has added
			// that word.
			Name = new LocalizeKey($"item_{prefabName.ToLowerInvariant()}");
			Description = new LocalizeKey($"item_{prefabName.ToLowerInvariant()}_description");
			shared.m_name = "$" + Name.Key;
			shared.m_description = "$" + Description.Key;
			registeredItems.Add(this);
		}

		public CraftingStationList Crafting => recipe.Crafting;
		public RequiredResourceList RequiredItems => recipe.RequiredItems;

		/// <summary>
		/// The recipes are enabled while this entry is On (1), and follow each later change of it.
		/// </summary>
		public ConfigEntryBase RecipeIsActive
		{
			get => recipe.RecipeIsActive;
			set
			{
				recipe.RecipeIsActive = value;
				value.ConfigFile.SettingChanged += (_, args) =>
				{
					// Compared with the entry held now rather than a captured one, so a handler
					// added for an earlier entry also follows the current one.
					if (args.ChangedSetting == recipe.RecipeIsActive) UpdateEnabled();
				};
				// Applies the current value at once to any recipes already built.
				UpdateEnabled();
			}
		}

		/// <summary>
		/// With no entry the recipes are always on; otherwise the boxed value goes through
		/// Convert.ToInt32, so an enum or number entry works, with 0 off and anything else on.
		/// </summary>
		private bool IsEnabled => recipe.RecipeIsActive == null || Convert.ToInt32(recipe.RecipeIsActive.BoxedValue) != 0;

		private void UpdateEnabled()
		{
			foreach (Recipe r in recipes) r.m_enabled = IsEnabled;
		}

		/// <summary>
		/// Puts the prefab into the database and the scene once, and new recipes, one a crafting
		/// station, in place of those made for an earlier database. All of them follow the toggle.
		/// </summary>
		private void Register(ObjectDB db)
		{
			// Register runs on both Awake and CopyOtherDB, so the Contains check keeps the prefab
			// in each list only once.
			if (!db.m_items.Contains(Prefab)) db.m_items.Add(Prefab);
			ZNetScene? scene = ZNetScene.instance;
			if (scene != null && !scene.m_prefabs.Contains(Prefab)) scene.m_prefabs.Add(Prefab);

			// Removes the recipes this item made earlier, so running Register twice on one
			// database does not leave duplicates.
			db.m_recipes.RemoveAll(recipes.Contains);
			foreach (CraftingStationConfig station in recipe.Crafting.Stations)
			{
				// A Custom station with a null name gives "", which matches no prefab and ends in
				// the warning below.
				string stationName = station.Table == CraftingTable.Custom ? station.custom ?? "" : typeof(CraftingTable).GetMember(station.Table.ToString())[0].GetCustomAttribute<InternalName>()!.internalName;
				// With no scene yet, every station comes back null and all recipes are left out
				// with a warning.
				CraftingStation? craftingStation = scene?.GetPrefab(stationName)?.GetComponent<CraftingStation>();
				if (craftingStation == null)
				{
					MelleNexLogger.LogWarning($"Crafting station {stationName} for {Prefab.name} not found, recipe left out");
					continue;
				}

				Recipe r = ScriptableObject.CreateInstance<Recipe>();
				r.name = $"{Prefab.name}_Recipe_{stationName}";
				r.m_item = Prefab.GetComponent<ItemDrop>();
				r.m_amount = recipe.CraftAmount;
				r.m_enabled = IsEnabled;
				r.m_craftingStation = craftingStation;
				r.m_minStationLevel = station.level;
				r.m_requireOnlyOneIngredient = recipe.RequireOnlyOneIngredient;
				r.m_qualityResultAmountMultiplier = recipe.QualityResultAmountMultiplier;
				// Resources is lazy; ToArray runs it now against this database, so a missing
				// ingredient is logged once for each recipe.
				r.m_resources = recipe.RequiredItems.Free ? Array.Empty<Piece.Requirement>() : Resources(db).ToArray();
				recipes.Add(r);
				db.m_recipes.Add(r);
			}
		}

		private IEnumerable<Piece.Requirement> Resources(ObjectDB db)
		{
			foreach (Requirement requirement in recipe.RequiredItems.Requirements)
			{
				// E.g. a database without "Coal" leaves that ingredient out, and the recipe keeps
				// the others.
				ItemDrop? resource = db.GetItemPrefab(requirement.itemName)?.GetComponent<ItemDrop>();
				if (resource == null)
				{
					MelleNexLogger.LogWarning($"Ingredient {requirement.itemName} for {Prefab.name} not found, left out");
					continue;
				}
				// The config amount, when bound, wins over the fixed amount.
				yield return new Piece.Requirement { m_resItem = resource, m_amount = requirement.amountConfig?.Value ?? requirement.amount };
			}
		}

		[HarmonyPatch]
		internal static class Patches
		{
			[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake)), HarmonyPostfix]
			private static void ObjectDBAwake(ObjectDB __instance) => RegisterAll(__instance);

			[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB)), HarmonyPostfix]
			private static void ObjectDBCopyOtherDB(ObjectDB __instance) => RegisterAll(__instance);

			private static void RegisterAll(ObjectDB db)
			{
				foreach (Item item in registeredItems) item.Register(db);
			}
		}
	}

	/// <summary>
	/// A text by language for one token; the game's selected language gets its own, else the
	/// English one, now and each time the game loads a language.
	/// </summary>
	[PublicAPI]
	public class LocalizeKey
	{
		/// <summary>
		/// Every key ever made, so the SetupLanguage postfix can add each one again for a newly set
		/// language.
		/// </summary>
		private static readonly List<LocalizeKey> keys = new();
		private readonly Dictionary<string, string> texts = new();

		public LocalizeKey(string key)
		{
			Key = key;
			keys.Add(this);
		}

		public string Key { get; }

		/// <summary>
		/// Return this so several languages can be chained.
		/// </summary>
		public LocalizeKey English(string text) => AddForLanguage("English", text);
		public LocalizeKey Spanish(string text) => AddForLanguage("Spanish", text);

		private LocalizeKey AddForLanguage(string language, string text)
		{
			texts[language] = text;
			// Adds the word at once, so a text given after the language was set up still shows.
			AddWord(Localization.instance);
			return this;
		}

		private void AddWord(Localization localization)
		{
			// E.g. with "German" selected and only English and Spanish texts, the English text is
			// added; with no English text either, no word is added.
			if (texts.TryGetValue(localization.GetSelectedLanguage(), out string? text) || texts.TryGetValue("English", out text)) localization.AddWord(Key, text);
		}

		[HarmonyPatch(typeof(Localization), nameof(Localization.SetupLanguage))]
		internal static class SetupLanguagePatch
		{
			private static void Postfix(Localization __instance)
			{
				// Runs after the game has set up the language, adding each key's text for it.
				foreach (LocalizeKey key in keys) key.AddWord(__instance);
			}
		}
	}
}
