/*
 * Plain data holders that describe an item's recipes, crafting stations, trader offers and
 * creature drops. The Add methods append entries to public readonly lists, and other code reads
 * those lists and fields. InternalName is an attribute that carries one string.
 */
using System;
using System.Collections.Generic;

using BepInEx;
using BepInEx.Configuration;

using JetBrains.Annotations;

using UnityEngine;
namespace ItemManager
{
    /// <summary>
    /// Attribute that stores the single string given where it is applied. It declares no
    /// AttributeUsage, so the default targets apply.
    /// </summary>
    public class InternalName : Attribute
    {
        public readonly string internalName;

        public InternalName(string internalName) => this.internalName = internalName;
    }

    [PublicAPI]
    public class RequiredResourceList
    {
        /// <summary>
        /// Fixed amount, known at call time. Quality defaults to 0.
        /// </summary>
        public void Add(string itemName, int amount, int quality = 0) => Requirements.Add(new Requirement { itemName = itemName, amount = amount, quality = quality });
        /// <summary>
        /// Amount comes from a config entry instead of a number. The plain amount field is left at
        /// its default.
        /// </summary>
        public void Add(string itemName, ConfigEntry<int> amountConfig, int quality = 0) => Requirements.Add(new Requirement { itemName = itemName, amountConfig = amountConfig, quality = quality });
        public readonly List<Requirement> Requirements = new();
        /// <summary>
        /// Defaults to false, and nothing in this file reads it.
        /// </summary>
        public bool Free = false;
    }

    [PublicAPI]
    public class CraftingStationList
    {
        public void Add(CraftingTable table, int level) => Stations.Add(new CraftingStationConfig { Table = table, level = level });
        /// <summary>
        /// A string names a custom station. Table is set to CraftingTable.Custom and the name goes
        /// into custom.
        /// </summary>
        public void Add(string customTable, int level) => Stations.Add(new CraftingStationConfig { Table = CraftingTable.Custom, level = level, custom = customTable });
        public readonly List<CraftingStationConfig> Stations = new();
    }

    [PublicAPI]
    public class ItemRecipe
    {
        public readonly RequiredResourceList RequiredItems = new();
        public readonly RequiredResourceList RequiredUpgradeItems = new();
        public readonly CraftingStationList Crafting = new();
        /// <summary>
        /// Recipe defaults are one item crafted, all ingredients required, and a quality multiplier
        /// of 1.
        /// </summary>
        public int CraftAmount = 1;
        public bool RequireOnlyOneIngredient = false;
        public float QualityResultAmountMultiplier = 1f;
        /// <summary>
        /// Starts as null. The ! only silences the nullable warning, so anything reading it before
        /// assignment gets null.
        /// </summary>
        public ConfigEntryBase RecipeIsActive = null!;
    }

    [PublicAPI]
    public class Trade
    {
        /// <summary>
        /// A new Trade starts with no trader, price 0, stack 1 and no required global key.
        /// </summary>
        public Trader Trader = ItemManager.Trader.None;
        public uint Price = 0;
        public uint Stack = 1;
        public string? RequiredGlobalKey = null;
    }
    
    [PublicAPI]
    public class DropTargets
    {
        /// <summary>
        /// When max is omitted it equals min, so Add("Boar", 0.5f, 2) stores min 2 and max 2, a
        /// fixed drop of two.
        /// </summary>
        public void Add(string creatureName, float chance, int min = 1, int? max = null, bool levelMultiplier = true)
        {
            Drops.Add(new DropTarget { creature = creatureName, chance = chance, min = min, max = max ?? min, levelMultiplier = levelMultiplier });
        }
        public readonly List<DropTarget> Drops = new();
    }
}
