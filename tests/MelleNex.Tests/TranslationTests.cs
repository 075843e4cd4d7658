/*
 * Checks the plugin's text in the game's language: the refusal message for a second potion of the
 * same category in English and Spanish, and an effect's name and tooltip, with English as the
 * fallback.
 */
using Host;

using Xunit;

namespace MelleNex.Tests
{
	public class TranslationTests
	{
		[Fact]
		public void SecondArmorPotionIsRefusedInTheGamesLanguage()
		{
			Player player = GameHost.CreatePlayer();
			Assert.True(Game.Drink(player, "RP_PotionMinorDefense"));
			// Game.Output captures the message shown when the second Defense potion is refused.
			Assert.Equal("[Center] A potion of this category is already active (Armor)", Game.Output(() => Assert.False(Game.Drink(player, "RP_PotionMythicDefense"))).Trim());
			try
			{
				Localization.instance.SetupLanguage("Spanish");
				Assert.Equal("[Center] Ya tienes activa una poción de esta categoría (Armor)", Game.Output(() => Assert.False(Game.Drink(player, "RP_PotionMediumDefense"))).Trim());
			}
			finally
			{
				Localization.instance.SetupLanguage("English");
			}
			// Only the first potion's effect is active after both refusals.
			Assert.Single(player.GetSEMan().GetStatusEffects());
		}

		[Fact]
		public void EffectNameResolves()
		{
			StatusEffect effect = Game.Db.m_StatusEffects.Find(se => se.name == "SE_MajorIntellect")!;
			Assert.Equal("Major Intellect", Localization.instance.Localize(effect.m_name));
			Assert.Equal("+30 maximum Eitr for 30 minutes", Localization.instance.Localize(effect.m_tooltip));
			try
			{
				Localization.instance.SetupLanguage("German");
				// No German name is given, so the English one is used.
				Assert.Equal("Major Intellect", Localization.instance.Localize(effect.m_name));
			}
			finally
			{
				Localization.instance.SetupLanguage("English");
			}
		}
	}
}
