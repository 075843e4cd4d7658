/*
 * Registers sixteen craftable potions when the plugin loads, and keeps its settings in step with
 * the cfg file and the server. Awake builds each potion the same way. It creates a status-effect
 * object and stores it in a static field of RavenPotionEffectRegister, then gives it an icon
 * decoded from a PNG embedded in the assembly. It then loads the potion prefab from the asset
 * bundle, points the prefab's shared item data at that effect, and adds a cauldron recipe. The
 * potions form four families (armor, health, Eitr, stamina) of four tiers each, and the tier sets
 * station level, ingredient count, bonus and duration together. Harmony patching and a file
 * watcher that reloads the cfg on edits start only after every item exists, and every setting
 * passes through the config helper, which registers it with ServerSync.
 */
using ServerSync;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemManager;
using UnityEngine;
using JetBrains.Annotations;
using System;
using System.Reflection;
using System.IO;

namespace MelleNex
{
	/// <summary>
	/// The GUID literal here has to equal ModGUID. BepInEx names the plugin's Config file after
	/// this GUID, while ConfigFileName and the watcher in SetupWatcher build the same name from
	/// ModGUID. Changing one without the other makes the watcher follow a file Config never writes.
	/// </summary>
	[BepInPlugin("SoltaTor.MelleNex", ModName, ModVersion)]
	public class MelleNexPlugin : BaseUnityPlugin
	{

		/// <summary>
		/// ModVersion is used in the plugin attribute and again as both the current and the minimum
		/// version handed to ConfigSync. Raising it therefore also raises the version that
		/// connecting peers must present.
		/// </summary>
		internal const string ModName = "MelleNex", ModVersion = "1.0.1", Author = "SoltaTor";
		private const string ModGUID = "SoltaTor." + ModName;
		/// <summary>
		/// ConfigFileName is the filter the watcher uses, and ConfigFileFullPath is what
		/// ReadConfigValues checks before reloading. Both come out as the GUID plus ".cfg" inside
		/// BepInEx's config folder, the same file the Config property reads and writes.
		/// </summary>
		private static string ConfigFileName = ModGUID + ".cfg";
		/// <summary>
		/// Built with Path.DirectorySeparatorChar, so the joined path uses the separator of the
		/// platform the game runs on.
		/// </summary>
		private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
		internal static string? ConnectionError = "";

		/// <summary>
		/// Created during type initialisation, so it exists before Awake runs. ReadConfigValues
		/// writes its debug and error lines here, while the icon loading in Awake logs through
		/// Unity's Debug class instead.
		/// </summary>
		public static readonly ManualLogSource MelleNexLogger = BepInEx.Logging.Logger.CreateLogSource(ModName);

		/// <summary>
		/// Keyed by ModGUID; it patches nothing until PatchAll runs at the very end of Awake.
		/// </summary>
		private readonly Harmony _harmony = new(ModGUID);
		


		/// <summary>
		/// Carries every entry registered through config() between server and clients. Because
		/// MinimumRequiredVersion equals CurrentVersion, a peer reporting a lower plugin version
		/// fails ServerSync's version check.
		/// </summary>
		private static readonly ConfigSync ConfigSync = new(ModGUID) { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion };
		/// <summary>
		/// _serverConfigLocked is assigned in Awake; the null! initializer only silences the
		/// nullable warning until then.
		/// </summary>
		private static ConfigEntry<Toggle> _serverConfigLocked = null!, _recipeIsActiveConfig = null!;

		/// <summary>
		/// Runs once when BepInEx loads the plugin, and the order of its steps matters.
		/// Localization loads first and the lock entry is registered before any potion entry. Each
		/// effect is created before the item that references it, and patching and the watcher start
		/// last, once every item and entry exists. An exception thrown outside the icon try blocks
		/// stops Awake where it happens, so later potions, the patches and the watcher are never
		/// set up.
		/// </summary>
		public void Awake()
		{
			// Loads translation data before any item text or $-prefixed effect keys are set up
			// below.
			LocalizationManager.Localizer.Load();
			// The lock entry is itself synced (last argument true), so clients take the server's
			// lock state. Its default of On means a fresh install starts locked.
			_serverConfigLocked = config("1 - General", "Lock Configuration", Toggle.On, "If on, the configuration is locked and can be changed by server admins only.", true);
		// Marks this entry as the lock: while it is On, ServerSync lets only server admins change
		// synced values.
		ConfigSync.AddLockingConfigEntry(_serverConfigLocked);

			//efectos
			RavenPotionEffectRegister.minorDefenseEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Built at runtime as a ScriptableObject instead of coming from the bundle. It is
				// kept in a static field so the item set up below can point at this one instance.
				// The Unity object name serves as the effect's identifier, so each of the sixteen
				// effects uses a different one.
				RavenPotionEffectRegister.minorDefenseEffect.name = "SE_MinorDefense";
				// m_name and m_tooltip hold localization keys, marked by the leading $, not
				// display text.
				RavenPotionEffectRegister.minorDefenseEffect.m_name = "$se_minordefense_name";
				RavenPotionEffectRegister.minorDefenseEffect.m_tooltip = "$se_minordefense_tooltip";
				// Armor pairs with armorExtra. The other families pair Heal with healthExtra, Eitr
				// with eitrExtra and Stamina with staminaExtra, and each effect in this method
				// sets only the one bonus field that matches its category.
				RavenPotionEffectRegister.minorDefenseEffect.potionCategory = PotionCategory.Armor;
				// The armor bonus by tier is 5, 10, 15 and 20 for minor, medium, major and mythic.
				// The item descriptions below quote these numbers as text and must be edited along
				// with them.
				RavenPotionEffectRegister.minorDefenseEffect.armorExtra = 5f;
				// Duration in seconds: 600 s is the 10 minutes the description promises. The tiers
				// use 600, 1200, 1800 and 3600 s, that is 10, 20, 30 and 60 minutes.
				RavenPotionEffectRegister.minorDefenseEffect.m_ttl = 600f;

				//poción de defensa menor
				try
				{
					// Embedded resource names are the root namespace and the folder path joined
					// with dots, so this string corresponds to Icons/MinorDefenseIcon.png in the
					// project. Moving or renaming the PNG changes the name, and the lookup below
					// then returns null.
					string resourcePath = "MelleNex.Icons.MinorDefenseIcon.png";
					Assembly assembly = Assembly.GetExecutingAssembly();

					// GetManifestResourceStream returns null instead of throwing for an unknown
					// name, hence the null check. The using block disposes the stream once the
					// bytes are copied out.
					using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
					{
						if (stream != null)
						{
							// The buffer is sized to the whole resource so the PNG can be decoded
							// from a single byte array.
							byte[] data = new byte[stream.Length];
							stream.Read(data, 0, (int)stream.Length);

							// 2×2 is only a starting size; LoadImage replaces the contents and
							// resizes the texture to the decoded image.
							Texture2D tex = new Texture2D(2, 2);
							ImageConversion.LoadImage(tex, data);

							// Because tex.width and tex.height are read after LoadImage, the
							// rectangle spans the full decoded image, and the pivot (0.5, 0.5)
							// sits at its centre.
							RavenPotionEffectRegister.minorDefenseEffect.m_icon = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						}
						else
						{
							// With the resource missing, only a warning is logged and m_icon stays
							// unassigned; the potion is still created below.
							Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception during loading is caught and logged here, so an icon problem
					// never keeps the potion itself from being registered.
					Debug.LogError("Error cargando el icono desde el DLL: " + ex.Message);
				}

			// The prefab "RP_PotionMinorDefense" is loaded from the asset bundle
			// "mellenex" in the "assets" folder, so the prefab name in the bundle must
			// match this string exactly.
			Item item = new Item("mellenex", "RP_PotionMinorDefense", "assets");
			
			// Sets the English and Spanish display text. The descriptions restate the bonus and
			// duration, so they go stale if armorExtra or m_ttl change.
			item.Name.English("Minor Defense Potion");
			item.Name.Spanish("Poción de Defensa Menor");
			item.Description.English("Grants a minor boost to your armor for 10 minutes.");
			item.Description.Spanish("Otorga +5 de armadura durante 10 minutos.");

			// Each potion gets its own config section named after its prefab, with one synced
			// IsRecipeEnabled toggle that defaults to On.
			// Binding the entry rather than its value lets the recipe follow later changes,
			// including values pushed by the server.
			item.RecipeIsActive = config("RP_PotionMinorDefense", "IsRecipeEnabled", Toggle.On, "Enable recipe for Minor Defense potion");

				// m_shared is the prefab ItemData's shared data, which every copy of this item
				// uses, so the two assignments below apply to all potions of this kind. If the
				// prefab has no ItemDrop component, GetComponent returns null and this line
				// throws, ending Awake.
				var shared = item.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				// Links the item to the effect created above. This must come after that effect is
				// created, or the item would receive a field that is still unset.
				shared.m_consumeStatusEffect = RavenPotionEffectRegister.minorDefenseEffect;
				// Sets the type to Consumable regardless of what the prefab was saved with.
				shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// The second argument is the cauldron level required; the four tiers use levels 1, 2,
			// 3 and 4.
			item.Crafting.Add(CraftingTable.Cauldron, 1);
			// Every recipe takes four ingredients in one shared amount: 3 each for minor, 5 for
			// medium, 8 for major, 10 for mythic. The essence sets the family: poison for defense,
			// fire for fortitude, frost for intellect and lightning for agility.
			item.RequiredItems.Add("Essence_Poison", 3);
			// Across all families, the second and third ingredients follow the tier: Mushroom and
			// Raspberry, MushroomYellow and Blueberries, MushroomBlue and Cloudberry, then
			// MushroomSmokePuff and Vineberry.
			item.RequiredItems.Add("Mushroom", 3);
			item.RequiredItems.Add("Raspberry", 3);
			// The fourth ingredient is the one unique to each potion. Every name here is a game
			// prefab name and must be spelled exactly.
			item.RequiredItems.Add("Coal", 3);

			//poción de defensa media
				RavenPotionEffectRegister.mediumDefenseEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Medium armor tier: +10 armor for 1200 s (20 minutes), set up exactly like the
				// minor block.
				RavenPotionEffectRegister.mediumDefenseEffect.name = "SE_MediumDefense";
				RavenPotionEffectRegister.mediumDefenseEffect.m_name = "$se_mediumdefense_name";
				RavenPotionEffectRegister.mediumDefenseEffect.m_tooltip = "$se_mediumdefense_tooltip";
				RavenPotionEffectRegister.mediumDefenseEffect.potionCategory = PotionCategory.Armor;
				RavenPotionEffectRegister.mediumDefenseEffect.armorExtra = 10f;
				RavenPotionEffectRegister.mediumDefenseEffect.m_ttl = 1200f;

			try
			{
				// Each tier has its own embedded PNG; a missing one leaves only this effect
				// without an icon.
				string resourcePath = "MelleNex.Icons.MediumDefenseIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mediumDefenseEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				// The message names the effect, so a failing icon can be identified in the log.
				Debug.LogError("Error cargando el icono de Medium Defense desde el DLL: " + ex.Message);
			}

		

			// Same bundle and folder as the other potions; only the prefab name differs, and it
			// must exist in that bundle.
			Item item1 = new Item("mellenex", "RP_PotionMediumDefense", "assets");

			item1.Name.English("Medium Defense Potion");
			item1.Name.Spanish("Poción de Defensa Media");
			item1.Description.English("Grants a medium boost to your armor for 20 minutes.");
			item1.Description.Spanish("Otorga +10 de armadura durante 20 minutos.");

			// Its own config section, so each potion's recipe can be switched off separately from
			// the rest.
			item1.RecipeIsActive = config("RP_PotionMediumDefense", "IsRecipeEnabled", Toggle.On, "Enable recipe for Medium Defense potion");

			// Same shared-data wiring as the minor potion, pointing at the medium effect.
			var shared1 = item1.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
			shared1.m_consumeStatusEffect = RavenPotionEffectRegister.mediumDefenseEffect;
			shared1.m_itemType = ItemDrop.ItemData.ItemType.Consumable;


			// Level 2 cauldron, 5 of each ingredient, with Guck as the potion's own fourth
			// ingredient.
			item1.Crafting.Add(CraftingTable.Cauldron, 2);
			item1.RequiredItems.Add("Essence_Poison", 5);
			item1.RequiredItems.Add("MushroomYellow", 5);
			item1.RequiredItems.Add("Blueberries", 5);
			item1.RequiredItems.Add("Guck", 5);


			//poción de defensa mayor
						RavenPotionEffectRegister.majorDefenseEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Major armor tier: +15 armor lasting 1800 s (30 minutes).
				RavenPotionEffectRegister.majorDefenseEffect.name = "SE_MajorDefense";
				RavenPotionEffectRegister.majorDefenseEffect.m_name = "$se_majordefense_name";
				RavenPotionEffectRegister.majorDefenseEffect.m_tooltip = "$se_majordefense_tooltip";
				RavenPotionEffectRegister.majorDefenseEffect.potionCategory = PotionCategory.Armor;
				RavenPotionEffectRegister.majorDefenseEffect.armorExtra = 15f;
				RavenPotionEffectRegister.majorDefenseEffect.m_ttl = 1800f;

			try
			{
				string resourcePath = "MelleNex.Icons.MajorDefenseIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.majorDefenseEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Major Defense desde el DLL: " + ex.Message);
			}

		

			// Prefab RP_PotionMajorDefense, loaded only after its effect has been created above.
			Item item2 = new Item("mellenex", "RP_PotionMajorDefense", "assets");

			item2.Name.English("Major Defense Potion");
			item2.Name.Spanish("Poción de Defensa Mayor");
			item2.Description.English("Grants a major boost to your armor for 30 minutes.");
			item2.Description.Spanish("Otorga +15 de armadura durante 30 minutos.");

			item2.RecipeIsActive = config("RP_PotionMajorDefense", "IsRecipeEnabled", Toggle.On, "Enable recipe for Major Defense potion");
			var shared2 = item2.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
			shared2.m_consumeStatusEffect = RavenPotionEffectRegister.majorDefenseEffect;
			shared2.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 3 cauldron, 8 of each ingredient, with Tar as the fourth.
			item2.Crafting.Add(CraftingTable.Cauldron, 3);
			item2.RequiredItems.Add("Essence_Poison", 8);
			item2.RequiredItems.Add("MushroomBlue", 8);
			item2.RequiredItems.Add("Cloudberry", 8);
			item2.RequiredItems.Add("Tar", 8);


			//poción de defensa máxima
			RavenPotionEffectRegister.mythicDefenseEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Mythic armor tier: +20 armor lasting 3600 s, the one hour the description
				// states.
				RavenPotionEffectRegister.mythicDefenseEffect.name = "SE_MythicDefense";
				RavenPotionEffectRegister.mythicDefenseEffect.m_name = "$se_mythicdefense_name";
				RavenPotionEffectRegister.mythicDefenseEffect.m_tooltip = "$se_mythicdefense_tooltip";
				RavenPotionEffectRegister.mythicDefenseEffect.potionCategory = PotionCategory.Armor;
				RavenPotionEffectRegister.mythicDefenseEffect.armorExtra = 20f;
				RavenPotionEffectRegister.mythicDefenseEffect.m_ttl = 3600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MythicDefenseIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mythicDefenseEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Mythic Defense desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMythicDefense; this completes the defense family.
			Item item3 = new Item("mellenex", "RP_PotionMythicDefense", "assets");

			item3.Name.English("Mythic Defense Potion");
			item3.Name.Spanish("Poción de Defensa Mítica");
			item3.Description.English("Grants a mythic boost to your armor for 1 hour.");
			item3.Description.Spanish("Otorga +20 de armadura durante 1 hora.");

			item3.RecipeIsActive = config("RP_PotionMythicDefense", "IsRecipeEnabled", Toggle.On, "Enable recipe for Mythic Defense potion");
			var shared3 = item3.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
			shared3.m_consumeStatusEffect = RavenPotionEffectRegister.mythicDefenseEffect;
			shared3.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 4 cauldron, 10 of each ingredient, with Sap as the fourth.
			item3.Crafting.Add(CraftingTable.Cauldron, 4);
			item3.RequiredItems.Add("Essence_Poison", 10);
			item3.RequiredItems.Add("MushroomSmokePuff", 10);
			item3.RequiredItems.Add("Vineberry", 10);
			item3.RequiredItems.Add("Sap", 10);

			//poción de fuerza menor

			RavenPotionEffectRegister.minorFortitudeEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Fortitude family: category Heal with healthExtra instead of armorExtra. The
				// health steps are 10, 20, 30 and 40, twice the armor steps, with the same
				// durations.
				RavenPotionEffectRegister.minorFortitudeEffect.name = "SE_MinorFortitude";
				RavenPotionEffectRegister.minorFortitudeEffect.m_name = "$se_minorfortitude_name";
				RavenPotionEffectRegister.minorFortitudeEffect.m_tooltip = "$se_minorfortitude_tooltip";
				RavenPotionEffectRegister.minorFortitudeEffect.potionCategory = PotionCategory.Heal;
				RavenPotionEffectRegister.minorFortitudeEffect.healthExtra = 10f;
				// Minor tier again uses 600 s (10 minutes).
				RavenPotionEffectRegister.minorFortitudeEffect.m_ttl = 600f;

				try
				{
					string resourcePath = "MelleNex.Icons.MinorFortitudeIcon.png";
					Assembly assembly = Assembly.GetExecutingAssembly();

					using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
					{
						if (stream != null)
						{
							byte[] data = new byte[stream.Length];
							stream.Read(data, 0, (int)stream.Length);

							Texture2D tex = new Texture2D(2, 2);
							ImageConversion.LoadImage(tex, data);

							// Same decode-and-wrap path as the defense icons; only the resource
							// name and target field differ.
							RavenPotionEffectRegister.minorFortitudeEffect.m_icon = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						}
						else
						{
							Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
						}
					}
				}
				catch (Exception ex)
				{
					Debug.LogError("Error cargando el icono de Minor Fortitude desde el DLL: " + ex.Message);
				}

			// Prefab RP_PotionMinorFortitude, tied to minorFortitudeEffect below.
			Item item4 = new Item("mellenex", "RP_PotionMinorFortitude", "assets");

			item4.Name.English("Minor Fortitude Potion");
			item4.Name.Spanish("Poción de Fortaleza Menor");
			item4.Description.English("Grants a minor boost to your maximum health for 10 minutes.");
			item4.Description.Spanish("Otorga +10 de vida máxima durante 10 minutos.");

			item4.RecipeIsActive = config("RP_PotionMinorFortitude", "IsRecipeEnabled", Toggle.On, "Enable recipe for Minor Fortitude potion");

				// If this wiring were skipped, consuming the potion would apply no status effect
				// from this code.
				var shared4 = item4.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared4.m_consumeStatusEffect = RavenPotionEffectRegister.minorFortitudeEffect;
				shared4.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			item4.Crafting.Add(CraftingTable.Cauldron, 1);
			// Essence_Fire marks the fortitude family; Dandelion is the fourth ingredient at 3.
			item4.RequiredItems.Add("Essence_Fire", 3);
			item4.RequiredItems.Add("Mushroom", 3);
			item4.RequiredItems.Add("Raspberry", 3);
			item4.RequiredItems.Add("Dandelion", 3);

			//poción de fortaleza media

			RavenPotionEffectRegister.mediumFortitudeEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Medium fortitude: +20 max health for 1200 s.
				RavenPotionEffectRegister.mediumFortitudeEffect.name = "SE_MediumFortitude";
				RavenPotionEffectRegister.mediumFortitudeEffect.m_name = "$se_mediumfortitude_name";
				RavenPotionEffectRegister.mediumFortitudeEffect.m_tooltip = "$se_mediumfortitude_tooltip";
				RavenPotionEffectRegister.mediumFortitudeEffect.potionCategory = PotionCategory.Heal;
				RavenPotionEffectRegister.mediumFortitudeEffect.healthExtra = 20f;
				RavenPotionEffectRegister.mediumFortitudeEffect.m_ttl = 1200f;

			try
			{
				string resourcePath = "MelleNex.Icons.MediumFortitudeIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mediumFortitudeEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Medium Fortitude desde el DLL: " + ex.Message);
			}

		

			// Prefab RP_PotionMediumFortitude.
			Item item5 = new Item("mellenex", "RP_PotionMediumFortitude", "assets");

			item5.Name.English("Medium Fortitude Potion");
			item5.Name.Spanish("Poción de Fortaleza Media");
			item5.Description.English("Grants a medium boost to your maximum health for 20 minutes.");
			item5.Description.Spanish("Otorga +20 de vida máxima durante 20 minutos.");

			item5.RecipeIsActive = config("RP_PotionMediumFortitude", "IsRecipeEnabled", Toggle.On, "Enable recipe for Medium Fortitude potion");
				var shared5 = item5.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared5.m_consumeStatusEffect = RavenPotionEffectRegister.mediumFortitudeEffect;
				shared5.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 2, 5 of each, with Thistle as the fourth.
			item5.Crafting.Add(CraftingTable.Cauldron, 2);
			item5.RequiredItems.Add("Essence_Fire", 5);
			item5.RequiredItems.Add("MushroomYellow", 5);
			item5.RequiredItems.Add("Blueberries", 5);
			item5.RequiredItems.Add("Thistle", 5);


			//poción de fortaleza mayor
			RavenPotionEffectRegister.majorFortitudeEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Major fortitude: +30 max health for 1800 s.
				RavenPotionEffectRegister.majorFortitudeEffect.name = "SE_MajorFortitude";
				RavenPotionEffectRegister.majorFortitudeEffect.m_name = "$se_majorfortitude_name";
				RavenPotionEffectRegister.majorFortitudeEffect.m_tooltip = "$se_majorfortitude_tooltip";
				RavenPotionEffectRegister.majorFortitudeEffect.potionCategory = PotionCategory.Heal;
				RavenPotionEffectRegister.majorFortitudeEffect.healthExtra = 30f;
				RavenPotionEffectRegister.majorFortitudeEffect.m_ttl = 1800f;

			try
			{
				string resourcePath = "MelleNex.Icons.MajorFortitudeIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.majorFortitudeEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Major Fortitude desde el DLL: " + ex.Message);
			}


			// Prefab RP_PotionMajorFortitude.
			Item item6 = new Item("mellenex", "RP_PotionMajorFortitude", "assets");

			item6.Name.English("Major Fortitude Potion");
			item6.Name.Spanish("Poción de Fortaleza Mayor");
			item6.Description.English("Grants a major boost to your maximum health for 30 minutes.");
			item6.Description.Spanish("Otorga +30 de vida máxima durante 30 minutos.");

			item6.RecipeIsActive = config("RP_PotionMajorFortitude", "IsRecipeEnabled", Toggle.On, "Enable recipe for Major Fortitude potion");
			var shared6 = item6.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
			shared6.m_consumeStatusEffect = RavenPotionEffectRegister.majorFortitudeEffect;
			shared6.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 3, 8 of each, with MushroomJotunPuffs as the fourth.
			item6.Crafting.Add(CraftingTable.Cauldron, 3);
			item6.RequiredItems.Add("Essence_Fire", 8);
			item6.RequiredItems.Add("MushroomBlue", 8);
			item6.RequiredItems.Add("Cloudberry", 8);
			item6.RequiredItems.Add("MushroomJotunPuffs", 8);

			//poción de fortaleza máxima
			RavenPotionEffectRegister.mythicFortitudeEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Mythic fortitude: +40 max health for 3600 s.
				RavenPotionEffectRegister.mythicFortitudeEffect.name = "SE_MythicFortitude";
			RavenPotionEffectRegister.mythicFortitudeEffect.m_name = "$se_mythicfortitude_name";
			RavenPotionEffectRegister.mythicFortitudeEffect.m_tooltip = "$se_mythicfortitude_tooltip";
				RavenPotionEffectRegister.mythicFortitudeEffect.potionCategory = PotionCategory.Heal;
				RavenPotionEffectRegister.mythicFortitudeEffect.healthExtra = 40f;
				RavenPotionEffectRegister.mythicFortitudeEffect.m_ttl = 3600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MythicFortitudeIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mythicFortitudeEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Mythic Fortitude desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMythicFortitude; the last of the fortitude family.
			Item item7 = new Item("mellenex", "RP_PotionMythicFortitude", "assets");

			item7.Name.English("Mythic Fortitude Potion");
			item7.Name.Spanish("Poción de Fortaleza Mítica");
			item7.Description.English("Grants a mythic boost to your maximum health for 1 hour.");
			item7.Description.Spanish("Otorga +40 de vida máxima durante 1 hora.");

			item7.RecipeIsActive = config("RP_PotionMythicFortitude", "IsRecipeEnabled", Toggle.On, "Enable recipe for Mythic Fortitude potion");
			var shared7 = item7.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
			shared7.m_consumeStatusEffect = RavenPotionEffectRegister.mythicFortitudeEffect;
			shared7.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 4, 10 of each, with Fiddleheadfern as the fourth.
			item7.Crafting.Add(CraftingTable.Cauldron, 4);
			item7.RequiredItems.Add("Essence_Fire", 10);
			item7.RequiredItems.Add("MushroomSmokePuff", 10);
			item7.RequiredItems.Add("Vineberry", 10);
			item7.RequiredItems.Add("Fiddleheadfern", 10);

			//poción de inteligencia menor
			RavenPotionEffectRegister.minorIntellectEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Intellect family: category Eitr with eitrExtra, stepping 10, 20, 30 and 40 over
				// the same four durations.
				RavenPotionEffectRegister.minorIntellectEffect.name = "SE_MinorIntellect";
				RavenPotionEffectRegister.minorIntellectEffect.m_name = "$se_minorintellect_name";
				RavenPotionEffectRegister.minorIntellectEffect.m_tooltip = "$se_minorintellect_tooltip";
				RavenPotionEffectRegister.minorIntellectEffect.potionCategory = PotionCategory.Eitr;
				RavenPotionEffectRegister.minorIntellectEffect.eitrExtra = 10f;
				RavenPotionEffectRegister.minorIntellectEffect.m_ttl = 600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MinorIntellectIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.minorIntellectEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Minor Intellect desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMinorIntellect; its effect must already be assigned, which it is
			// just above.
			Item item8 = new Item("mellenex", "RP_PotionMinorIntellect", "assets");
			item8.Name.English("Minor Intellect Potion");
			item8.Name.Spanish("Poción de Intelecto Menor");
			item8.Description.English("Grants a minor boost to your maximum Eitr for 10 minutes.");
			item8.Description.Spanish("Otorga +10 de Eitr máximo durante 10 minutos.");
			item8.RecipeIsActive = config("RP_PotionMinorIntellect", "IsRecipeEnabled", Toggle.On, "Enable recipe for Minor Intellect potion");

				var shared8 = item8.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared8.m_consumeStatusEffect = RavenPotionEffectRegister.minorIntellectEffect;
				shared8.m_itemType = ItemDrop.ItemData.ItemType.Consumable;
			// Level 1, Essence_Frost for the family, 3 of each, with NeckTail as the fourth.
			item8.Crafting.Add(CraftingTable.Cauldron, 1);
			item8.RequiredItems.Add("Essence_Frost", 3);
			item8.RequiredItems.Add("Mushroom", 3);
			item8.RequiredItems.Add("Raspberry", 3);
			item8.RequiredItems.Add("NeckTail", 3);

			//poción de inteligencia media
			RavenPotionEffectRegister.mediumIntellectEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Medium intellect: +20 Eitr for 1200 s.
				RavenPotionEffectRegister.mediumIntellectEffect.name = "SE_MediumIntellect";
				RavenPotionEffectRegister.mediumIntellectEffect.m_name = "$se_mediumintellect_name";
				RavenPotionEffectRegister.mediumIntellectEffect.m_tooltip = "$se_mediumintellect_tooltip";
				RavenPotionEffectRegister.mediumIntellectEffect.potionCategory = PotionCategory.Eitr;
				RavenPotionEffectRegister.mediumIntellectEffect.eitrExtra = 20f;
				RavenPotionEffectRegister.mediumIntellectEffect.m_ttl = 1200f;

			try
			{
				string resourcePath = "MelleNex.Icons.MediumIntellectIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mediumIntellectEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Medium Intellect desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMediumIntellect.
			Item item9 = new Item("mellenex", "RP_PotionMediumIntellect", "assets");
			item9.Name.English("Medium Intellect Potion");
			item9.Name.Spanish("Poción de Intelecto Media");
			item9.Description.English("Grants a medium boost to your maximum Eitr for 20 minutes.");
			item9.Description.Spanish("Otorga +20 de Eitr máximo durante 20 minutos.");
			item9.RecipeIsActive = config("RP_PotionMediumIntellect", "IsRecipeEnabled", Toggle.On, "Enable recipe for Medium Intellect potion");

				var shared9 = item9.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared9.m_consumeStatusEffect = RavenPotionEffectRegister.mediumIntellectEffect;
				shared9.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 2, 5 of each, with GreydwarfEye as the fourth.
			item9.Crafting.Add(CraftingTable.Cauldron, 2);
			item9.RequiredItems.Add("Essence_Frost", 5);
			item9.RequiredItems.Add("MushroomYellow", 5);
			item9.RequiredItems.Add("Blueberries", 5);
			item9.RequiredItems.Add("GreydwarfEye", 5);

			//poción de inteligencia mayor
			RavenPotionEffectRegister.majorIntellectEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Major intellect: +30 Eitr for 1800 s.
				RavenPotionEffectRegister.majorIntellectEffect.name = "SE_MajorIntellect";
				RavenPotionEffectRegister.majorIntellectEffect.m_name = "$se_majorintellect_name";
				RavenPotionEffectRegister.majorIntellectEffect.m_tooltip = "$se_majorintellect_tooltip";
				RavenPotionEffectRegister.majorIntellectEffect.potionCategory = PotionCategory.Eitr;
				RavenPotionEffectRegister.majorIntellectEffect.eitrExtra = 30f;
				RavenPotionEffectRegister.majorIntellectEffect.m_ttl = 1800f;

			try
			{
				string resourcePath = "MelleNex.Icons.MajorIntellectIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.majorIntellectEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Major Intellect desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMajorIntellect.
			Item item10 = new Item("mellenex", "RP_PotionMajorIntellect", "assets");
			item10.Name.English("Major Intellect Potion");
			item10.Name.Spanish("Poción de Intelecto Mayor");
			item10.Description.English("Grants a major boost to your maximum Eitr for 30 minutes.");
			item10.Description.Spanish("Otorga +30 de Eitr máximo durante 30 minutos.");
			item10.RecipeIsActive = config("RP_PotionMajorIntellect", "IsRecipeEnabled", Toggle.On, "Enable recipe for Major Intellect potion");

				var shared10 = item10.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared10.m_consumeStatusEffect = RavenPotionEffectRegister.majorIntellectEffect;
				shared10.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 3, 8 of each, with FreezeGland as the fourth.
			item10.Crafting.Add(CraftingTable.Cauldron, 3);
			item10.RequiredItems.Add("Essence_Frost", 8);
			item10.RequiredItems.Add("MushroomBlue", 8);
			item10.RequiredItems.Add("Cloudberry", 8);
			item10.RequiredItems.Add("FreezeGland", 8);

			//poción de inteligencia máxima
			RavenPotionEffectRegister.mythicIntellectEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Mythic intellect: +40 Eitr for 3600 s.
				RavenPotionEffectRegister.mythicIntellectEffect.name = "SE_MythicIntellect";
				RavenPotionEffectRegister.mythicIntellectEffect.m_name = "$se_mythicintellect_name";
				RavenPotionEffectRegister.mythicIntellectEffect.m_tooltip = "$se_mythicintellect_tooltip";
				RavenPotionEffectRegister.mythicIntellectEffect.potionCategory = PotionCategory.Eitr;
				RavenPotionEffectRegister.mythicIntellectEffect.eitrExtra = 40f;
				RavenPotionEffectRegister.mythicIntellectEffect.m_ttl = 3600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MythicIntellectIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mythicIntellectEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Mythic Intellect desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMythicIntellect.
			Item item11 = new Item("mellenex", "RP_PotionMythicIntellect", "assets");
			item11.Name.English("Mythic Intellect Potion");
			item11.Name.Spanish("Poción de Intelecto Mítica");
			item11.Description.English("Grants a mythic boost to your maximum Eitr for 1 hour.");
			item11.Description.Spanish("Otorga +40 de Eitr máximo durante 1 hora.");
			item11.RecipeIsActive = config("RP_PotionMythicIntellect", "IsRecipeEnabled", Toggle.On, "Enable recipe for Mythic Intellect potion");

				var shared11 = item11.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared11.m_consumeStatusEffect = RavenPotionEffectRegister.mythicIntellectEffect;
				shared11.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 4, 10 of each, with MushroomMagecap as the fourth.
			item11.Crafting.Add(CraftingTable.Cauldron, 4);
			item11.RequiredItems.Add("Essence_Frost", 10);
			item11.RequiredItems.Add("MushroomSmokePuff", 10);
			item11.RequiredItems.Add("Vineberry", 10);
			item11.RequiredItems.Add("MushroomMagecap", 10);

			//poción de agilidad menor
			RavenPotionEffectRegister.minorAgilityEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Agility family: category Stamina with staminaExtra, stepping 10, 20, 30 and 40
				// over the same durations.
				RavenPotionEffectRegister.minorAgilityEffect.name = "SE_MinorAgility";
				RavenPotionEffectRegister.minorAgilityEffect.m_name = "$se_minoragility_name";
				RavenPotionEffectRegister.minorAgilityEffect.m_tooltip = "$se_minoragility_tooltip";
				RavenPotionEffectRegister.minorAgilityEffect.potionCategory = PotionCategory.Stamina;
				RavenPotionEffectRegister.minorAgilityEffect.staminaExtra = 10f;
				RavenPotionEffectRegister.minorAgilityEffect.m_ttl = 600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MinorAgilityIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.minorAgilityEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Minor Agility desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMinorAgility.
			Item item12 = new Item("mellenex", "RP_PotionMinorAgility", "assets");
			item12.Name.English("Minor Agility Potion");
			item12.Name.Spanish("Poción de Agilidad Menor");
			item12.Description.English("Grants a minor boost to your maximum Stamina for 10 minutes.");
			item12.Description.Spanish("Otorga +10 de Aguante máximo durante 10 minutos.");
			item12.RecipeIsActive = config("RP_PotionMinorAgility", "IsRecipeEnabled", Toggle.On, "Enable recipe for Minor Agility potion");

				var shared12 = item12.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared12.m_consumeStatusEffect = RavenPotionEffectRegister.minorAgilityEffect;
				shared12.m_itemType = ItemDrop.ItemData.ItemType.Consumable;
			// Level 1, Essence_Lightning for the family, 3 of each, with Honey as the fourth.
			item12.Crafting.Add(CraftingTable.Cauldron, 1);
			item12.RequiredItems.Add("Essence_Lightning", 3);
			item12.RequiredItems.Add("Mushroom", 3);
			item12.RequiredItems.Add("Raspberry", 3);
			item12.RequiredItems.Add("Honey", 3);

			//poción de agilidad media
			RavenPotionEffectRegister.mediumAgilityEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Medium agility: +20 stamina for 1200 s.
				RavenPotionEffectRegister.mediumAgilityEffect.name = "SE_MediumAgility";
				RavenPotionEffectRegister.mediumAgilityEffect.m_name = "$se_mediumagility_name";
				RavenPotionEffectRegister.mediumAgilityEffect.m_tooltip = "$se_mediumagility_tooltip";
				RavenPotionEffectRegister.mediumAgilityEffect.potionCategory = PotionCategory.Stamina;
				RavenPotionEffectRegister.mediumAgilityEffect.staminaExtra = 20f;
				RavenPotionEffectRegister.mediumAgilityEffect.m_ttl = 1200f;

			try
			{
				string resourcePath = "MelleNex.Icons.MediumAgilityIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mediumAgilityEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Medium Agility desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMediumAgility.
			Item item13 = new Item("mellenex", "RP_PotionMediumAgility", "assets");
			item13.Name.English("Medium Agility Potion");
			item13.Name.Spanish("Poción de Agilidad Media");
			item13.Description.English("Grants a medium boost to your maximum Stamina for 20 minutes.");
			item13.Description.Spanish("Otorga +20 de Aguante máximo durante 20 minutos.");
			item13.RecipeIsActive = config("RP_PotionMediumAgility", "IsRecipeEnabled", Toggle.On, "Enable recipe for Medium Agility potion");

				var shared13 = item13.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared13.m_consumeStatusEffect = RavenPotionEffectRegister.mediumAgilityEffect;
				shared13.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 2, 5 of each, with Carrot as the fourth.
			item13.Crafting.Add(CraftingTable.Cauldron, 2);
			item13.RequiredItems.Add("Essence_Lightning", 5);
			item13.RequiredItems.Add("MushroomYellow", 5);
			item13.RequiredItems.Add("Blueberries", 5);
			item13.RequiredItems.Add("Carrot", 5);

			//poción de agilidad mayor
			RavenPotionEffectRegister.majorAgilityEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Major agility: +30 stamina for 1800 s.
				RavenPotionEffectRegister.majorAgilityEffect.name = "SE_MajorAgility";
				RavenPotionEffectRegister.majorAgilityEffect.m_name = "$se_majoragility_name";
				RavenPotionEffectRegister.majorAgilityEffect.m_tooltip = "$se_majoragility_tooltip";
				RavenPotionEffectRegister.majorAgilityEffect.potionCategory = PotionCategory.Stamina;
				RavenPotionEffectRegister.majorAgilityEffect.staminaExtra = 30f;
				RavenPotionEffectRegister.majorAgilityEffect.m_ttl = 1800f;

			try
			{
				string resourcePath = "MelleNex.Icons.MajorAgilityIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.majorAgilityEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Major Agility desde el DLL: " + ex.Message);
			}

			// Prefab RP_PotionMajorAgility.
			Item item14 = new Item("mellenex", "RP_PotionMajorAgility", "assets");
			item14.Name.English("Major Agility Potion");
			item14.Name.Spanish("Poción de Agilidad Mayor");
			item14.Description.English("Grants a major boost to your maximum Stamina for 30 minutes.");
			item14.Description.Spanish("Otorga +30 de Aguante máximo durante 30 minutos.");
			item14.RecipeIsActive = config("RP_PotionMajorAgility", "IsRecipeEnabled", Toggle.On, "Enable recipe for Major Agility potion");

				var shared14 = item14.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared14.m_consumeStatusEffect = RavenPotionEffectRegister.majorAgilityEffect;
				shared14.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

			// Level 3, 8 of each, with Onion as the fourth.
			item14.Crafting.Add(CraftingTable.Cauldron, 3);
			item14.RequiredItems.Add("Essence_Lightning", 8);
			item14.RequiredItems.Add("MushroomBlue", 8);
			item14.RequiredItems.Add("Cloudberry", 8);
			item14.RequiredItems.Add("Onion", 8);

			//poción de agilidad máxima
			RavenPotionEffectRegister.mythicAgilityEffect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
				// Mythic agility: +40 stamina for 3600 s, the last of the sixteen effects.
				RavenPotionEffectRegister.mythicAgilityEffect.name = "SE_MythicAgility";
				RavenPotionEffectRegister.mythicAgilityEffect.m_name = "$se_mythicagility_name";
				RavenPotionEffectRegister.mythicAgilityEffect.m_tooltip = "$se_mythicagility_tooltip";
				RavenPotionEffectRegister.mythicAgilityEffect.potionCategory = PotionCategory.Stamina;
				RavenPotionEffectRegister.mythicAgilityEffect.staminaExtra = 40f;
				RavenPotionEffectRegister.mythicAgilityEffect.m_ttl = 3600f;

			try
			{
				string resourcePath = "MelleNex.Icons.MythicAgilityIcon.png";
				Assembly assembly = Assembly.GetExecutingAssembly();

				using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
				{
					if (stream != null)
					{
						byte[] data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);

						Texture2D tex = new Texture2D(2, 2);
						ImageConversion.LoadImage(tex, data);

						RavenPotionEffectRegister.mythicAgilityEffect.m_icon =
							Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					}
					else
					{
						Debug.LogWarning("No se encontró el recurso incrustado en el DLL: " + resourcePath);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error cargando el icono de Mythic Agility desde el DLL: " + ex.Message);
			}
			// Prefab RP_PotionMythicAgility, the sixteenth and last item.
			Item item15 = new Item("mellenex", "RP_PotionMythicAgility", "assets");
			item15.Name.English("Mythic Agility Potion");
			item15.Name.Spanish("Poción de Agilidad Mítica");
			item15.Description.English("Grants a mythic boost to your maximum Stamina for 1 hour.");
			item15.Description.Spanish("Otorga +40 de Aguante máximo durante 1 hora.");
			item15.RecipeIsActive = config("RP_PotionMythicAgility", "IsRecipeEnabled", Toggle.On, "Enable recipe for Mythic Agility potion");

				var shared15 = item15.Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
				shared15.m_consumeStatusEffect = RavenPotionEffectRegister.mythicAgilityEffect;
				shared15.m_itemType = ItemDrop.ItemData.ItemType.Consumable;
			// Level 4, 10 of each, with RoyalJelly as the fourth.
			item15.Crafting.Add(CraftingTable.Cauldron, 4);
			item15.RequiredItems.Add("Essence_Lightning", 10);
			item15.RequiredItems.Add("MushroomSmokePuff", 10);
			item15.RequiredItems.Add("Vineberry", 10);
			item15.RequiredItems.Add("RoyalJelly", 10);
			// Applies every Harmony patch class in this assembly. It runs only after all sixteen
			// effects exist in RavenPotionEffectRegister, so patched code reading those fields
			// finds them set.
			_harmony.PatchAll(Assembly.GetExecutingAssembly());
			// Started last, so no reload can fire while Awake is still binding entries.
			SetupWatcher();
		}
		/// <summary>
		/// Writes the current value of every bound entry back to the cfg file when the plugin
		/// object is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			Config.Save();
		}

		private void SetupWatcher()
		{
			// Filters on this plugin's own cfg name inside BepInEx's config folder, so edits to
			// other plugins' files raise nothing here.
			FileSystemWatcher watcher = new(BepInEx.Paths.ConfigPath, ConfigFileName);
			// Changed, Created and Renamed all lead to a reload, which also covers editors that
			// save by writing a new file and renaming it over the old one. Deletion is not hooked.
			watcher.Changed += ReadConfigValues;
			watcher.Created += ReadConfigValues;
			watcher.Renamed += ReadConfigValues;
			watcher.IncludeSubdirectories = true;
			// Routes the events through BepInEx's synchronizing object so the handler runs on
			// Unity's main thread rather than a watcher thread.
			watcher.SynchronizingObject = BepInEx.ThreadingHelper.SynchronizingObject;
			// No events are raised until this is set, which is why it comes after the handlers and
			// options.
			watcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Shared handler for all three watcher events; the event details are ignored and the whole
		/// file is reloaded.
		/// </summary>
		private void ReadConfigValues(object sender, FileSystemEventArgs e)
		{
			// An event can arrive while the file is absent, for example mid-rename, so nothing
			// happens unless the file is present at the full path.
			if (!File.Exists(ConfigFileFullPath)) return;
			try
			{
				MelleNexLogger.LogDebug("ReadConfigValues called");
				// Rereads the file into every entry bound on Config, this plugin's lock and recipe
				// toggles included.
				Config.Reload();
			}
			catch
			{
				// Any exception from the reload is caught here and reported as two error lines, so
				// it never escapes the watcher event.
				MelleNexLogger.LogError($"There was an issue loading your {ConfigFileName}");
				MelleNexLogger.LogError("Please check your config entries for spelling and format!");
			}
		}
		#region ConfigOptions

		/// <summary>
		/// Every setting in this plugin goes through here: it binds the entry and registers it with
		/// ServerSync in one step. The description gains a suffix showing whether the entry is
		/// synced. For example, "Enable recipe for Minor Defense potion" is stored as "Enable
		/// recipe for Minor Defense potion [Synced with Server]".
		/// </summary>
		private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
		{
			// Builds a new description so AcceptableValues and Tags from the caller are kept
			// alongside the extended text.
			ConfigDescription extendedDescription =
				new(
					description.Description +
					(synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
					description.AcceptableValues, description.Tags);
			// Binding takes the value stored in the cfg file if the key exists; otherwise it uses
			// value as the default.
			ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

			// Registration happens for every entry; the flag on the next line decides whether the
			// server's value overrides the local one.
			SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
			// When false, the entry stays in ConfigSync's list but keeps its local value.
			syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

			return configEntry;
		}

		/// <summary>
		/// Convenience overload that wraps a plain string in a ConfigDescription; every call in
		/// Awake goes through it.
		/// </summary>
		private ConfigEntry<T> config<T>(string group, string name, T value, string description, bool synchronizedSetting = true) => config(group, name, value, new ConfigDescription(description), synchronizedSetting);

		/// <summary>
		/// Its field names form a convention that is matched by name, so renaming them breaks that
		/// match. [UsedImplicitly] keeps JetBrains code analysis from reporting them as never
		/// assigned.
		/// </summary>
		private class ConfigurationManagerAttributes
		{
			[UsedImplicitly] public int? Order;
			[UsedImplicitly] public bool? Browsable;
			[UsedImplicitly] public string? Category;
			[UsedImplicitly] public Action<ConfigEntryBase>? CustomDrawer;
		}

		/// <summary>
		/// Used instead of bool for the lock and recipe switches. The values are explicit, so On is
		/// 1 and Off is 0, and BepInEx writes the names "On" and "Off" into the cfg file.
		/// </summary>
		public enum Toggle
		{
			On = 1,
			Off = 0
		}
		#endregion
	}
}
