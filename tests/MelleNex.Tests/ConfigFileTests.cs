/*
 * Checks the plugin's config file against its on-disk form: the lock and recipe toggle sections
 * written, an edit on disk reaching the live recipe through the watcher, a malformed value being
 * reported while the entry keeps its value, and a save when the plugin object is destroyed. Edit
 * rewrites the file through a temporary copy and a move, and Dispose writes the plugin's config
 * back so that each test starts from it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

using BepInEx.Configuration;

using Xunit;

using static MelleNex.MelleNexPlugin;

namespace MelleNex.Tests
{
	public class ConfigFileTests : IDisposable
	{
		private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

		// The file as the plugin wrote it, and time for the watcher to read it back.
		public void Dispose()
		{
			Game.Plugin.Config.Save();
			Thread.Sleep(300);
		}

		private static void Edit(string section, string key, string value)
		{
			string text = File.ReadAllText(Game.ConfigFile);
			// Finds the section header, then lazily the first "key = word" line after it, and
			// replaces only the word; e.g. "IsRecipeEnabled = On" under [RP_PotionMythicFortitude]
			// becomes "= Off". Lines must end in "\n".
			File.WriteAllText(Game.ConfigFile + ".edit", Regex.Replace(text, $@"(\[{Regex.Escape(section)}\]\n(?:.*\n)*?{key} = )\w+", "${1}" + value));
			// The overwriting move swaps the whole file in one step, so the watcher never reads a
			// half-written file.
			File.Move(Game.ConfigFile + ".edit", Game.ConfigFile, true);
		}

		[Fact]
		public void FileHoldsTheLockAndEveryRecipeToggle()
		{
			string text = File.ReadAllText(Game.ConfigFile);
			Assert.Contains("[1 - General]\n\n## If on, the configuration is locked and can be changed by server admins only. [Synced with Server]\nLock Configuration = On\n", text);
			// 16 is four tiers times four potion families.
			Assert.Equal(16, Regex.Matches(text, @"\[RP_Potion\w+\]\n\n## Enable recipe for \w+ \w+ potion \[Synced with Server\]\nIsRecipeEnabled = On\n").Count);
		}

		[Fact]
		public void EditOnDiskReachesTheRecipe()
		{
			Recipe recipe = Game.RecipeOf(Game.Db, "RP_PotionMythicFortitude");
			Edit("RP_PotionMythicFortitude", "IsRecipeEnabled", "Off");
			// Polls, since the reload happens away from the test thread, for at most Wait.
			Assert.True(SpinWait.SpinUntil(() => !recipe.m_enabled, Wait));
			Edit("RP_PotionMythicFortitude", "IsRecipeEnabled", "On");
			Assert.True(SpinWait.SpinUntil(() => recipe.m_enabled, Wait));
		}

		[Fact]
		public void UnreadableFileIsReportedAndThePluginGoesOn()
		{
			TextWriter console = Console.Out;
			StringWriter output = new();
			Console.SetOut(output);
			try
			{
				Edit("1 - General", "Lock Configuration", "Maybe");
				Assert.True(SpinWait.SpinUntil(() => output.ToString().Contains("Please check your config entries"), Wait));
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("There was an issue loading your SoltaTor.MelleNex.cfg", output.ToString());
			// Binding an existing entry returns it, so this reads the live value, still On after
			// the bad edit.
			Assert.Equal(Toggle.On, Game.Plugin.Config.Bind("1 - General", "Lock Configuration", Toggle.On).Value);
		}

		[Fact]
		public void DestroySavesTheConfig()
		{
			ConfigEntry<Toggle> toggle = Game.RecipeToggle("RP_PotionMinorIntellect");
			toggle.Value = Toggle.Off;
			UnityEngine.Object.Destroy(Game.Plugin);
			Assert.Matches(@"\[RP_PotionMinorIntellect\]\n\n.*\nIsRecipeEnabled = Off\n", File.ReadAllText(Game.ConfigFile));
			toggle.Value = Toggle.On;
		}
	}
}
