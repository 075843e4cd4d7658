/*
 * Custom potion status effects that add flat health, stamina, eitr and armor, and that block
 * drinking a second potion of the same category. Harmony postfixes on ObjectDB.Awake and
 * CopyOtherDB call RavenPotionEffectRegister. It gives each of sixteen static effects the start
 * effects of a matching vanilla potion and adds each non-null one to the database's status effect
 * list if it is not already there. Postfixes on GetTotalFoodValue and GetBodyArmor walk the
 * player's active effects and add their positive extras. A prefix on ConsumeItem cancels drinking
 * when an active custom effect shares the new potion's category, unless that category is None.
 */
using System;

using BepInEx;

using HarmonyLib;
using TMPro;
using System.Linq;
using UnityEngine;
namespace MelleNex
{
 using static MelleNexPlugin;

    /// <summary>
///     This triggers when ObjectDB instance is awake
/// </summary>
[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
internal static class ObjectDBAwakePatch
{
    /// <summary>
    /// Postfix, so registration works on the database after Awake has run.
    /// </summary>
    private static void Postfix(ObjectDB __instance) => RavenPotionEffectRegister.RegisterCustomEffects(__instance);
}

/// <summary>
///    This triggers when ObjectDB is transferred to from another instance
/// </summary>
[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
internal static class ObjectDBCopyOtherDBPatch
{
    /// <summary>
    /// The same registration runs after CopyOtherDB, so the database it leaves behind also holds
    /// the custom effects.
    /// </summary>
    private static void Postfix(ObjectDB __instance) => RavenPotionEffectRegister.RegisterCustomEffects(__instance);
}
    internal static class RavenPotionEffectRegister
    {
        /// <summary>
        /// Four tiers for each of four stats. These statics are shared by every ObjectDB the
        /// patches touch. A field left null is skipped by both the start-effect copy and
        /// registration.
        /// </summary>
        public static RavenPotionSe_Stats? minorDefenseEffect, mediumDefenseEffect, majorDefenseEffect, mythicDefenseEffect;
        public static RavenPotionSe_Stats? minorFortitudeEffect, mediumFortitudeEffect, majorFortitudeEffect, mythicFortitudeEffect;
        public static RavenPotionSe_Stats? minorIntellectEffect, mediumIntellectEffect, majorIntellectEffect, mythicIntellectEffect;
        public static RavenPotionSe_Stats? minorAgilityEffect, mediumAgilityEffect, majorAgilityEffect, mythicAgilityEffect;

        public static void RegisterCustomEffects(ObjectDB db)
        {
            // With no database or no status effect list, nothing is changed.
            if (db == null || db.m_StatusEffects == null) return;

            // Vanilla potions are looked up by exact name. Find returns null when a name is
            // absent, and the matching group then keeps its own start effects. The pairs are
            // defense with frost resist, fortitude with poison resist, intellect with lingering
            // health, and agility with medium stamina.
            StatusEffect? frostresist = db.m_StatusEffects.Find(se => se.name == "Potion_frostresist");
            StatusEffect? poisonresist = db.m_StatusEffects.Find(se => se.name == "Potion_poisonresist");
            StatusEffect? healthLingering = db.m_StatusEffects.Find(se => se.name == "Potion_health_lingering");
            StatusEffect? staminaMedium = db.m_StatusEffects.Find(se => se.name == "Potion_stamina_medium");

            if (frostresist != null) 
            {
                if (minorDefenseEffect != null) minorDefenseEffect.m_startEffects = frostresist.m_startEffects;
                if (mediumDefenseEffect != null) mediumDefenseEffect.m_startEffects = frostresist.m_startEffects;
                if (majorDefenseEffect != null) majorDefenseEffect.m_startEffects = frostresist.m_startEffects;
                if (mythicDefenseEffect != null) mythicDefenseEffect.m_startEffects = frostresist.m_startEffects;
            }
            if (poisonresist != null)
            {
                if (minorFortitudeEffect != null) minorFortitudeEffect.m_startEffects = poisonresist.m_startEffects;
                if (mediumFortitudeEffect != null) mediumFortitudeEffect.m_startEffects = poisonresist.m_startEffects;
                if (majorFortitudeEffect != null) majorFortitudeEffect.m_startEffects = poisonresist.m_startEffects;
                if (mythicFortitudeEffect != null) mythicFortitudeEffect.m_startEffects = poisonresist.m_startEffects;
            }
            if (healthLingering != null)
            {
                if (minorIntellectEffect != null) minorIntellectEffect.m_startEffects = healthLingering.m_startEffects;
                if (mediumIntellectEffect != null) mediumIntellectEffect.m_startEffects = healthLingering.m_startEffects;
                if (majorIntellectEffect != null) majorIntellectEffect.m_startEffects = healthLingering.m_startEffects;
                if (mythicIntellectEffect != null) mythicIntellectEffect.m_startEffects = healthLingering.m_startEffects;
            }
            if (staminaMedium != null)
            {
                if (minorAgilityEffect != null) minorAgilityEffect.m_startEffects = staminaMedium.m_startEffects;
                if (mediumAgilityEffect != null) mediumAgilityEffect.m_startEffects = staminaMedium.m_startEffects;
                if (majorAgilityEffect != null) majorAgilityEffect.m_startEffects = staminaMedium.m_startEffects;
                if (mythicAgilityEffect != null) mythicAgilityEffect.m_startEffects = staminaMedium.m_startEffects;
            }
            // Calling this again after a later Awake or CopyOtherDB adds no duplicates, because
            // RegisterSingleEffect checks Contains first.
            RegisterSingleEffect(minorDefenseEffect, db);
            RegisterSingleEffect(mediumDefenseEffect, db);
            RegisterSingleEffect(majorDefenseEffect, db);
            RegisterSingleEffect(mythicDefenseEffect, db);
            RegisterSingleEffect(minorFortitudeEffect, db);
            RegisterSingleEffect(mediumFortitudeEffect, db);
            RegisterSingleEffect(majorFortitudeEffect, db);
            RegisterSingleEffect(mythicFortitudeEffect, db);
            RegisterSingleEffect(minorIntellectEffect, db);
            RegisterSingleEffect(mediumIntellectEffect, db);
            RegisterSingleEffect(majorIntellectEffect, db);
            RegisterSingleEffect(mythicIntellectEffect, db);
            RegisterSingleEffect(minorAgilityEffect, db);
            RegisterSingleEffect(mediumAgilityEffect, db);
            RegisterSingleEffect(majorAgilityEffect, db);
            RegisterSingleEffect(mythicAgilityEffect, db);
        }

        private static void RegisterSingleEffect(StatusEffect? efecto, ObjectDB db)
        {
            // Null effects and effects with an empty name are never added to the database.
            if (efecto == null || string.IsNullOrEmpty(efecto.name)) return;

            // The Contains check stops the same instance from being added twice when registration
            // repeats.
            if (!db.m_StatusEffects.Contains(efecto))
            {
                db.m_StatusEffects.Add(efecto);
            }
        }
    }
    #region        SE_Stats Modification
        /// <summary>
        /// SE_Stats subclass that adds a category and four flat bonuses. The Player patches below
        /// read the bonuses, and the ConsumeItem prefix reads the category.
        /// </summary>
        public class RavenPotionSe_Stats : SE_Stats
        {
        [Header("Configuración de la Poción")]
        public PotionCategory potionCategory = PotionCategory.None;

        [Header("Stats Otorgados (Añade a los base)")]
        public float healthExtra = 0f;
        public float staminaExtra = 0f;
        public float eitrExtra = 0f;
        public float armorExtra = 0f;

        public override string GetTooltipString()
        {
            // Null is turned into an empty string before Replace. Replace makes one pass, so
            // "a\n\nb" becomes "a\nb", but "\n\n\n" becomes "\n\n", and TrimEnd then strips any
            // trailing newlines and carriage returns.
            string baseTooltip = base.GetTooltipString() ?? string.Empty;

            return baseTooltip.Replace("\n\n", "\n").TrimEnd('\n', '\r');
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.GetTotalFoodValue))]
    internal static class PlayerGetTotalFoodValuePatch
    {
        /// <summary>
        /// Adds onto the totals the game has already computed. Bonuses from several active custom
        /// effects stack, so healthExtra values of 25 and 15 raise hp by 40.
        /// </summary>
        private static void Postfix(Player __instance, ref float hp, ref float stamina, ref float eitr)
        {
            // No player means the game's values are left unchanged.
            if (__instance == null) return;

            foreach (StatusEffect se in __instance.GetSEMan().GetStatusEffects())
            {
                if (se is RavenPotionSe_Stats ravenSe)
                {
                    // Aumentamos la vida base sumando el valor extra si existe
                    if (ravenSe.healthExtra > 0)
                        hp += ravenSe.healthExtra;

                    // Aumentamos la stamina sumando el valor extra si existe
                    if (ravenSe.staminaExtra > 0)
                        stamina += ravenSe.staminaExtra;

                    // Aumentamos el eitr sumando el valor extra si existe
                    if (ravenSe.eitrExtra > 0)
                        eitr += ravenSe.eitrExtra;
                }
            }
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.GetBodyArmor))]
    internal static class PlayerGetBodyArmorPatch
    {
        /// <summary>
        /// Adds positive armorExtra from every active custom effect to the armor result. For
        /// example, a result of 30 with one effect giving 10 returns 40.
        /// </summary>
        private static void Postfix(Player __instance, ref float __result)
        {
            if (__instance == null) return;

            foreach (StatusEffect se in __instance.GetSEMan().GetStatusEffects())
            {
                if (se is RavenPotionSe_Stats ravenSe)
                {
                    // Aumentamos el total de armadura sumando el valor extra configurado
                    if(ravenSe.armorExtra>0)
                    {
                    __result +=  ravenSe.armorExtra;
                    }
                }
            }
        }
    }
#endregion
    [HarmonyPatch(typeof(Player), nameof(Player.ConsumeItem))]
    internal static class PlayerConsumeItemPatch
    {
        /// <summary>
        /// Returning false skips the game's ConsumeItem and reports failure through __result.
        /// Returning true lets the original run unchanged.
        /// </summary>
        private static bool Prefix(Player __instance, Inventory inventory, ItemDrop.ItemData item, ref bool __result)
        {
            // Items without shared data or without a consume status effect, and items whose effect
            // is not a custom potion, go straight to the original method.
            if (item != null && item.m_shared != null && item.m_shared.m_consumeStatusEffect != null)
            {
                if (item.m_shared.m_consumeStatusEffect is RavenPotionSe_Stats nuevaSE)
                {
                    // Iteramos sobre los efectos actuales que tiene el jugador
                    foreach (StatusEffect seActiva in __instance.GetSEMan().GetStatusEffects())
                    {
                        if (seActiva is RavenPotionSe_Stats seRaven)
                        {
                            // Verificamos si la poción activa es de la misma categoría
                            if (seRaven.potionCategory != PotionCategory.None && 
                                seRaven.potionCategory == nuevaSE.potionCategory)
                            {
                                string baseMessage = Localization.instance.Localize("$msg_potion_active_error");
                                // The enum name of the category is appended in parentheses after
                                // the localized message, as "message (Name)".
                                string msgLocalized = string.Format("{0} ({1})", baseMessage, nuevaSE.potionCategory);
                                __instance.Message(MessageHud.MessageType.Center, msgLocalized);
                                __result = false;
                                
                                // The first matching effect ends the loop and cancels consumption.
                                return false;                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
