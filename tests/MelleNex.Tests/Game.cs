using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BepInEx.Configuration;

using Host;

using MelleNex;

using UnityEngine;

using Xunit;

// The plugin patches the game for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelleNex.Tests
{
	/// <summary>
	/// The plugin, loaded once for the run as the start loads it, with the start's scene and ObjectDB.
	/// </summary>
	internal static class Game
	{
		public static readonly MelleNexPlugin Plugin;
		public static readonly ObjectDB Db;
		public static readonly string ConfigFile;

		static Game()
		{
			string configPath = Path.Combine(Path.GetTempPath(), "MelleNex.Tests", Guid.NewGuid().ToString("N"));
			Plugin = GameHost.LoadPlugin(configPath);
			GameHost.CreateScene();
			Db = GameHost.CreateObjectDB(GameHost.Ingredients, GameHost.GameEffects);
			ConfigFile = Path.Combine(configPath, "SoltaTor.MelleNex.cfg");
		}

		/// <summary>Another ObjectDB of the game's, made once the plugin is loaded.</summary>
		public static ObjectDB CreateObjectDB(IEnumerable<string> items, IEnumerable<string> effects) => GameHost.CreateObjectDB(items, effects);

		public static ConfigEntry<MelleNexPlugin.Toggle> RecipeToggle(string potion) => Plugin.Config.Bind(potion, "IsRecipeEnabled", MelleNexPlugin.Toggle.On);

		public static Recipe RecipeOf(ObjectDB db, string potion) => db.m_recipes.Single(recipe => recipe.m_item!.name == potion);

		public static bool Drink(Player player, GameObject prefab)
		{
			Inventory inventory = new();
			return player.ConsumeItem(inventory, inventory.AddItem(prefab, 1));
		}

		public static bool Drink(Player player, string potion) => Drink(player, Db.GetItemPrefab(potion)!);

		/// <summary>What the action writes to the console.</summary>
		public static string Output(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter output = new();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		/// <summary>A game session on this side, and a peer joined to the other side's ZRpc.</summary>
		public static (ZNet net, ZNetPeer peer, ZRpc other) Connect(bool server)
		{
			ZNet net = new GameObject("_ZNet").AddComponent<ZNet>();
			net.m_isServer = server;
			ZRpc rpc = new("peer.example"), other = new("other.example");
			ZRpc.Join(rpc, other);
			ZNetPeer peer = new(rpc);
			net.OnNewConnection(peer);
			return (net, peer, other);
		}
	}
}
