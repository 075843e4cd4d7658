/*
 * Checks the stat potions' status effects: that they enter a database once with the start effects
 * of game potions and survive CopyOtherDB, the stat each tier raises, that families add up, that a
 * game consumable is still drunk as usual, the tooltip's blank-line folding and the icon sprite.
 * Stats reads armor plus the food totals for health, stamina and eitr, which is where the effects
 * show.
 */
using System.Collections.Generic;
using System.Linq;

using Host;

using UnityEngine;

using Xunit;

namespace MelleNex.Tests
{
	public class EffectTests
	{
		private static readonly string[] Tiers = { "Minor", "Medium", "Major", "Mythic" };

		/// <summary>
		/// Matched by name suffix, e.g. "SE_MinorIntellect" ends with "Intellect".
		/// </summary>
		private static IEnumerable<RavenPotionSe_Stats> Family(string family) => Game.Db.m_StatusEffects.OfType<RavenPotionSe_Stats>().Where(se => se.name.EndsWith(family));

		private static (float armor, float hp, float stamina, float eitr) Stats(Player player)
		{
			player.GetTotalFoodValue(out float hp, out float stamina, out float eitr);
			return (player.GetBodyArmor(), hp, stamina, eitr);
		}

		private static (float, float, float, float) StatsAfterDrinking(string potion)
		{
			Player player = GameHost.CreatePlayer();
			Assert.True(Game.Drink(player, potion));
			return Stats(player);
		}

		[Fact]
		public void EffectsEnterTheDatabaseOnceWithTheGamesStartEffects()
		{
			// Taken before a new database is made, to prove afterwards that the Intellect start
			// effects were left as they were.
			EffectList[] intellect = Family("Intellect").Select(se => se.m_startEffects).ToArray();
			ObjectDB db = Game.CreateObjectDB(GameHost.Ingredients, new[] { "Potion_frostresist", "Potion_poisonresist", "Potion_stamina_medium" });
			// Distinct shows each of the 16 effects entered once, even though making the database
			// registers them again.
			Assert.Equal(16, db.m_StatusEffects.OfType<RavenPotionSe_Stats>().Distinct().Count());
			// Assert.Same: each family shares the game potion's start effect list by reference,
			// not as a copy.
			Assert.All(Family("Defense"), se => Assert.Same(db.m_StatusEffects.Find(game => game.name == "Potion_frostresist")!.m_startEffects, se.m_startEffects));
			Assert.All(Family("Fortitude"), se => Assert.Same(db.m_StatusEffects.Find(game => game.name == "Potion_poisonresist")!.m_startEffects, se.m_startEffects));
			Assert.All(Family("Agility"), se => Assert.Same(db.m_StatusEffects.Find(game => game.name == "Potion_stamina_medium")!.m_startEffects, se.m_startEffects));
			Assert.Equal(intellect, Family("Intellect").Select(se => se.m_startEffects));

			GameObject main = new("_GameMain");
			// AddComponent on an inactive object does not run Awake, so CopyOtherDB is the only
			// way the effects can get into the copy.
			main.SetActive(false);
			ObjectDB copy = main.AddComponent<ObjectDB>();
			copy.CopyOtherDB(db);
			Assert.Equal(16, copy.m_StatusEffects.Count(se => se is RavenPotionSe_Stats));
		}

		[Fact]
		public void EachPotionRaisesItsStatByItsTier()
		{
			for (int tier = 1; tier <= 4; tier++)
			{
				// The base player has 25 health, 50 stamina, no armor and no eitr; e.g. tier 3
				// Defense gives armor 15 and tier 3 Agility gives stamina 80.
				Assert.Equal((5f * tier, 25f, 50f, 0f), StatsAfterDrinking($"RP_Potion{Tiers[tier - 1]}Defense"));
				Assert.Equal((0f, 25f + 10f * tier, 50f, 0f), StatsAfterDrinking($"RP_Potion{Tiers[tier - 1]}Fortitude"));
				Assert.Equal((0f, 25f, 50f, 10f * tier), StatsAfterDrinking($"RP_Potion{Tiers[tier - 1]}Intellect"));
				Assert.Equal((0f, 25f, 50f + 10f * tier, 0f), StatsAfterDrinking($"RP_Potion{Tiers[tier - 1]}Agility"));
			}
		}

		[Fact]
		public void EffectsOfDifferentFamiliesAddUp()
		{
			Player player = GameHost.CreatePlayer();
			Assert.True(Game.Drink(player, "RP_PotionMinorDefense"));
			Assert.True(Game.Drink(player, "RP_PotionMajorAgility"));
			// Minor Defense adds 5 armor and Major Agility adds 30 stamina, on top of the base 50.
			Assert.Equal((5f, 25f, 80f, 0f), Stats(player));
		}

		[Fact]
		public void OtherConsumableIsDrunkAsTheGameDoes()
		{
			Player player = GameHost.CreatePlayer();
			Assert.True(Game.Drink(player, "RP_PotionMinorDefense"));
			GameObject mead = new("MeadFrostResist");
			mead.AddComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect = Game.Db.m_StatusEffects.Find(se => se.name == "Potion_frostresist");
			Inventory inventory = new();
			// Drinking takes one of the stack of two.
			Assert.True(player.ConsumeItem(inventory, inventory.AddItem(mead, 2)));
			Assert.Equal(new[] { "SE_MinorDefense", "Potion_frostresist" }, player.GetSEMan().GetStatusEffects().Select(se => se.name));
			Assert.Equal(1, inventory.m_inventory.Single().m_stack);
		}

		[Fact]
		public void TooltipFoldsBlankLines()
		{
			RavenPotionSe_Stats effect = ScriptableObject.CreateInstance<RavenPotionSe_Stats>();
			// A blank line is folded into one break and the trailing newline trimmed; below, three
			// breaks become two.
			effect.m_tooltip = "Armor +5\n\nStamina\n";
			Assert.Equal("Armor +5\nStamina", effect.GetTooltipString());
			effect.m_tooltip = "Armor +5\n\n\nStamina";
			Assert.Equal("Armor +5\n\nStamina", effect.GetTooltipString());
		}

		[Fact]
		public void EffectIconIsASpriteTheSizeOfItsPng()
		{
			Assert.All(Game.Db.m_StatusEffects.OfType<RavenPotionSe_Stats>(), se => Assert.NotNull(se.m_icon));
			Sprite icon = Family("Intellect").First().m_icon!;
			// A 64 by 64 sprite with its pivot at the center, 32 by 32.
			Assert.Equal((64f, 64f, 32f, 32f), (icon.rect.width, icon.rect.height, icon.pivot.x, icon.pivot.y));
		}
	}
}
