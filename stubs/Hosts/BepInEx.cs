// Stand-in for BepInEx, the plugin loader: the plugin attribute and base class, the config folder,
// the threading helper, a plain-text config file and console logging. Only the members called.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace BepInEx
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute
	{
		public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;

		public string GUID { get; }
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		/// <summary>
		/// The plugin's config is the file "GUID.cfg" in Paths.ConfigPath.
		/// </summary>
		protected BaseUnityPlugin() => Config = new Configuration.ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>()!.GUID + ".cfg"), false);

		public Configuration.ConfigFile Config { get; }
	}

	public static class Paths
	{
		/// <summary>Set by the host before any plugin loads.</summary>
		public static string ConfigPath { get; set; } = "";
	}

	public static class ThreadingHelper
	{
		public static ISynchronizeInvoke SynchronizingObject { get; } = new CallingThread();

		/// <summary>
		/// Runs every call on the calling thread.
		/// </summary>
		private class CallingThread : ISynchronizeInvoke
		{
			public bool InvokeRequired => false;

			public IAsyncResult BeginInvoke(Delegate method, object?[]? args) => Task.FromResult(method.DynamicInvoke(args));

			public object? EndInvoke(IAsyncResult result) => ((Task<object?>)result).Result;

			public object? Invoke(Delegate method, object?[]? args) => method.DynamicInvoke(args);
		}
	}
}

namespace BepInEx.Configuration
{
	public class ConfigDefinition
	{
		public ConfigDefinition(string section, string key)
		{
			Section = section;
			Key = key;
		}

		public string Section { get; }
		public string Key { get; }
	}

	public abstract class AcceptableValueBase
	{
	}

	public class ConfigDescription
	{
		public ConfigDescription(string description, AcceptableValueBase? acceptableValues = null, params object[] tags)
		{
			Description = description;
			AcceptableValues = acceptableValues;
			Tags = tags;
		}

		public string Description { get; }
		public AcceptableValueBase? AcceptableValues { get; }
		public object[] Tags { get; }
	}

	public class SettingChangedEventArgs : EventArgs
	{
		public SettingChangedEventArgs(ConfigEntryBase changedSetting) => ChangedSetting = changedSetting;

		public ConfigEntryBase ChangedSetting { get; }
	}

	public abstract class ConfigEntryBase
	{
		protected ConfigEntryBase(ConfigFile configFile, ConfigDefinition definition, Type settingType, ConfigDescription? description)
		{
			ConfigFile = configFile;
			Definition = definition;
			SettingType = settingType;
			Description = description;
		}

		public ConfigFile ConfigFile { get; }
		public ConfigDefinition Definition { get; }
		public Type SettingType { get; }
		public ConfigDescription? Description { get; }
		public abstract object BoxedValue { get; set; }

		/// <summary>Enums are written by name, numbers in the invariant culture.</summary>
		public string GetSerializedValue() => Convert.ToString(BoxedValue, CultureInfo.InvariantCulture)!;

		/// <summary>Throws on a value that can't be read as the setting's type.</summary>
		public void SetSerializedValue(string value) => BoxedValue = SettingType.IsEnum ? Enum.Parse(SettingType, value, true) : Convert.ChangeType(value, SettingType, CultureInfo.InvariantCulture);
	}

	public class ConfigEntry<T> : ConfigEntryBase
	{
		private T value;

		internal ConfigEntry(ConfigFile configFile, ConfigDefinition definition, T defaultValue, ConfigDescription? description) : base(configFile, definition, typeof(T), description) => value = defaultValue;

		/// <summary>
		/// Setting a different value raises the file's SettingChanged.
		/// </summary>
		public T Value
		{
			get => value;
			set
			{
				if (Equals(this.value, value)) return;
				this.value = value;
				ConfigFile.OnSettingChanged(this);
			}
		}

		public override object BoxedValue { get => Value!; set => Value = (T)value; }
	}

	/// <summary>
	/// A plain text cfg: "[Section]", the description as a "## " comment line, "Key = Value".
	/// Values of keys not bound (yet) are kept and written back.
	/// </summary>
	public class ConfigFile
	{
		private readonly string path;
		private readonly List<ConfigEntryBase> entries = new();
		private Dictionary<(string, string), string> values = new();

		public ConfigFile(string configPath, bool saveOnInit)
		{
			path = configPath;
			if (File.Exists(path)) values = Read();
			else if (saveOnInit) Save();
		}

		public event EventHandler<SettingChangedEventArgs>? SettingChanged;

		/// <summary>
		/// Takes the value already in the file, else the default, and saves. A key bound before
		/// gives the same entry.
		/// </summary>
		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription? configDescription = null)
		{
			if (entries.Find(bound => bound.Definition.Section == section && bound.Definition.Key == key) is ConfigEntry<T> existing) return existing;
			ConfigEntry<T> entry = new(this, new ConfigDefinition(section, key), defaultValue, configDescription);
			if (values.TryGetValue((section, key), out string? text))
			{
				try
				{
					entry.SetSerializedValue(text);
				}
				catch (Exception)
				{
					// A value that can't be read leaves the default.
				}
			}
			entries.Add(entry);
			Save();
			return entry;
		}

		public void Save()
		{
			foreach (ConfigEntryBase entry in entries) values[(entry.Definition.Section, entry.Definition.Key)] = entry.GetSerializedValue();
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
			using (StreamWriter writer = new(path + ".tmp")) Write(writer);
			// Moved into place whole, so a reader never sees half a file.
			File.Move(path + ".tmp", path, true);
		}

		private void Write(StreamWriter writer)
		{
			foreach (IGrouping<string, KeyValuePair<(string, string), string>> section in values.GroupBy(value => value.Key.Item1).OrderBy(section => section.Key, StringComparer.Ordinal))
			{
				writer.WriteLine($"[{section.Key}]");
				foreach (KeyValuePair<(string, string), string> value in section.OrderBy(value => value.Key.Item2, StringComparer.Ordinal))
				{
					writer.WriteLine();
					ConfigDescription? description = entries.Find(entry => (entry.Definition.Section, entry.Definition.Key) == value.Key)?.Description;
					if (description != null) writer.WriteLine("## " + description.Description);
					writer.WriteLine($"{value.Key.Item2} = {value.Value}");
				}
				writer.WriteLine();
			}
		}

		/// <summary>
		/// Reads the file again and sets each entry whose value changed, which raises
		/// SettingChanged for it. A value that can't be read throws.
		/// </summary>
		public void Reload()
		{
			values = Read();
			foreach (ConfigEntryBase entry in entries)
			{
				if (values.TryGetValue((entry.Definition.Section, entry.Definition.Key), out string? text)) entry.SetSerializedValue(text);
			}
		}

		internal void OnSettingChanged(ConfigEntryBase entry) => SettingChanged?.Invoke(this, new SettingChangedEventArgs(entry));

		private Dictionary<(string, string), string> Read()
		{
			Dictionary<(string, string), string> read = new();
			string section = "";
			foreach (string line in File.ReadAllLines(path).Select(line => line.Trim()))
			{
				int equals = line.IndexOf('=');
				if (line.StartsWith('[') && line.EndsWith(']')) section = line[1..^1];
				else if (!line.StartsWith('#') && equals > 0) read[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
			}
			return read;
		}
	}

	public struct KeyboardShortcut
	{
		public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
		{
			MainKey = mainKey;
			Modifiers = modifiers;
		}

		public KeyCode MainKey { get; }
		public IEnumerable<KeyCode> Modifiers { get; }
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource
	{
		public ManualLogSource(string sourceName) => SourceName = sourceName;

		public string SourceName { get; }

		public void LogDebug(object data) => Log("Debug", data);
		public void LogInfo(object data) => Log("Info", data);
		public void LogWarning(object data) => Log("Warning", data);
		public void LogError(object data) => Log("Error", data);

		/// <summary>Writes "[Level  :  Source] message" to the console.</summary>
		private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
	}

	public static class Logger
	{
		public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
	}
}
