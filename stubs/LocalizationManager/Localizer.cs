// A small replacement for the LocalizationManager library: Localizer.Load() alone. It reads the
// calling plugin's embedded translations/<Language>.yml (a YAML map of token to text) into the
// game's Localization for the selected language, English filling the tokens that language lacks.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

using HarmonyLib;

using YamlDotNet.Serialization;

namespace LocalizationManager
{
	public static class Localizer
	{
		private static readonly List<Assembly> plugins = new();

		/// <summary>
		/// Adds the plugin's words now, and again each time the game loads a language.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Load()
		{
			if (plugins.Count == 0) new Harmony("LocalizationManager").PatchAll(typeof(Localizer).Assembly);
			plugins.Add(Assembly.GetCallingAssembly());
			AddWords(Localization.instance);
		}

		private static void AddWords(Localization localization)
		{
			foreach (Assembly plugin in plugins)
			{
				foreach (string language in new[] { "English", localization.GetSelectedLanguage() }.Distinct())
				{
					foreach (KeyValuePair<string, string> word in Read(plugin, language)) localization.AddWord(word.Key, word.Value);
				}
			}
		}

		private static Dictionary<string, string> Read(Assembly plugin, string language)
		{
			string? resource = plugin.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith($".translations.{language}.yml"));
			if (resource == null) return new Dictionary<string, string>();
			using StreamReader reader = new(plugin.GetManifestResourceStream(resource)!);
			return new DeserializerBuilder().Build().Deserialize<Dictionary<string, string>?>(reader) ?? new Dictionary<string, string>();
		}

		[HarmonyPatch(typeof(Localization), nameof(Localization.SetupLanguage))]
		private static class SetupLanguagePatch
		{
			private static void Postfix(Localization __instance) => AddWords(__instance);
		}
	}
}
