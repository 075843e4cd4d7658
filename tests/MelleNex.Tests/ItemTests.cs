/*
 * Checks the potion recipes built at the cauldron: station, level, ingredients and amount,
 * following the config toggle, leaving out an ingredient the database lacks, and the item name
 * following the game's language with English as fallback.
 */
using System.Linq;

using BepInEx.Configuration;

using Host;

using Xunit;

using static MelleNex.MelleNexPlugin;

namespace MelleNex.Tests
{
	public class ItemTests
	{
		[Fact]
		public void PotionRecipeIsBrewedAtTheCauldron()
		{
			Recipe recipe = Game.RecipeOf(Game.Db, "RP_PotionMediumFortitude");
			Assert.Equal("piece_cauldron", recipe.m_craftingStation!.name);
			Assert.Equal(2, recipe.m_minStationLevel);
			// The ingredients keep the order of the item's requirement list.
			Assert.Equal(new[] { "5 Essence_Fire", "5 MushroomYellow", "5 Blueberries", "5 Thistle" }, recipe.m_resources.Select(resource => $"{resource.m_amount} {resource.m_resItem!.name}"));
			Assert.Equal(1, recipe.m_amount);
			Assert.True(recipe.m_enabled);
		}

		[Fact]
		public void RecipeFollowsItsToggle()
		{
			ConfigEntry<Toggle> toggle = Game.RecipeToggle("RP_PotionMajorDefense");
			Recipe recipe = Game.RecipeOf(Game.Db, "RP_PotionMajorDefense");
			toggle.Value = Toggle.Off;
			Assert.False(recipe.m_enabled);
			toggle.Value = Toggle.On;
			Assert.True(recipe.m_enabled);
		}

		[Fact]
		public void IngredientTheGameLacksIsLeftOut()
		{
			ObjectDB db = Game.CreateObjectDB(GameHost.Ingredients.Where(item => item != "Coal"), GameHost.GameEffects);
			// With Coal gone from the database, its requirement is skipped and the other three
			// stay.
			Assert.Equal(new[] { "Essence_Poison", "Mushroom", "Raspberry" }, Game.RecipeOf(db, "RP_PotionMinorDefense").m_resources.Select(resource => resource.m_resItem!.name));
		}

		[Fact]
		public void NameFollowsTheGamesLanguage()
		{
			string token = Game.Db.GetItemPrefab("RP_PotionMythicDefense")!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_name;
			try
			{
				Localization.instance.SetupLanguage("Spanish");
				Assert.Equal("Poción de Defensa Mítica", Localization.instance.Localize(token));
				Localization.instance.SetupLanguage("German");
				// No German text is given, so the English one is used.
				Assert.Equal("Mythic Defense Potion", Localization.instance.Localize(token));
			}
			finally
			{
				Localization.instance.SetupLanguage("English");
			}
		}
	}
}
