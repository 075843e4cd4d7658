// A small replacement for the ServerSync library, written from the plugin's calls: the server's
// values of the synchronized config entries reach the clients, the locking entry holds them there,
// and both sides' versions must meet the other's minimum.
using System;
using System.Collections.Generic;
using System.Globalization;

using BepInEx.Configuration;

using HarmonyLib;

using JetBrains.Annotations;

using UnityEngine;

namespace ServerSync
{
	[PublicAPI]
	public class OwnConfigEntryBase
	{
		public readonly ConfigEntryBase BaseConfig;
		public bool SynchronizedConfig = true;

		internal OwnConfigEntryBase(ConfigEntryBase baseConfig) => BaseConfig = baseConfig;
	}

	[PublicAPI]
	public class SyncedConfigEntry<T> : OwnConfigEntryBase
	{
		internal SyncedConfigEntry(ConfigEntry<T> sourceConfig) : base(sourceConfig)
		{
		}
	}

	[PublicAPI]
	public class ConfigSync
	{
		internal static readonly List<ConfigSync> configSyncs = new();

		public readonly string Name;
		public string? DisplayName;
		public string? CurrentVersion;
		public string? MinimumRequiredVersion;

		private readonly List<OwnConfigEntryBase> entries = new();
		private readonly HashSet<ConfigFile> watchedFiles = new();
		private ConfigEntryBase? lockingConfig;
		// What the server sent last; empty until a client hears from one.
		private readonly Dictionary<ConfigEntryBase, string> serverValues = new();
		private bool serverLocked;

		static ConfigSync() => new Harmony("ServerSync").PatchAll(typeof(ConfigSync).Assembly);

		public ConfigSync(string name)
		{
			Name = name;
			configSyncs.Add(this);
		}

		public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) where T : IConvertible => this.lockingConfig = lockingConfig;

		public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
		{
			SyncedConfigEntry<T> syncedEntry = new(configEntry);
			entries.Add(syncedEntry);
			if (watchedFiles.Add(configEntry.ConfigFile)) configEntry.ConfigFile.SettingChanged += OnSettingChanged;
			return syncedEntry;
		}

		private string Log => DisplayName ?? Name;

		/// <summary>
		/// The versions, the lock and the serialized value of each synchronized entry.
		/// </summary>
		internal ZPackage Package()
		{
			List<OwnConfigEntryBase> synced = entries.FindAll(entry => entry.SynchronizedConfig);
			ZPackage package = new();
			package.Write(CurrentVersion ?? "");
			package.Write(MinimumRequiredVersion ?? "");
			package.Write(lockingConfig != null && Convert.ToInt32(lockingConfig.BoxedValue, CultureInfo.InvariantCulture) != 0);
			package.Write(synced.Count);
			foreach (OwnConfigEntryBase entry in synced)
			{
				package.Write(entry.BaseConfig.Definition.Section);
				package.Write(entry.BaseConfig.Definition.Key);
				package.Write(entry.BaseConfig.GetSerializedValue());
			}
			return package;
		}

		/// <summary>
		/// A client takes the server's values where each side's version is at least the other's
		/// minimum; else it keeps its own.
		/// </summary>
		internal void RPC_FromServer(ZRpc rpc, ZPackage package)
		{
			if (ZNet.instance == null || ZNet.instance.IsServer()) return;
			string serverVersion = package.ReadString(), serverMinimum = package.ReadString();
			if (!AtLeast(CurrentVersion, serverMinimum) || !AtLeast(serverVersion, MinimumRequiredVersion))
			{
				Debug.LogError($"{Log}: the server has version {serverVersion} (needs {serverMinimum}), this client {CurrentVersion} (needs {MinimumRequiredVersion}); the server's config is not taken");
				return;
			}
			serverLocked = package.ReadBool();
			for (int count = package.ReadInt(); count > 0; --count)
			{
				string section = package.ReadString(), key = package.ReadString(), value = package.ReadString();
				OwnConfigEntryBase? entry = entries.Find(e => e.SynchronizedConfig && e.BaseConfig.Definition.Section == section && e.BaseConfig.Definition.Key == key);
				if (entry != null) serverValues[entry.BaseConfig] = value;
			}
			foreach (KeyValuePair<ConfigEntryBase, string> value in serverValues) value.Key.SetSerializedValue(value.Value);
		}

		/// <summary>
		/// On the server, a changed synchronized entry goes to every connected peer; on a client
		/// under the server's lock, it gets the server's value back.
		/// </summary>
		private void OnSettingChanged(object? sender, SettingChangedEventArgs args)
		{
			OwnConfigEntryBase? entry = entries.Find(e => e.BaseConfig == args.ChangedSetting);
			if (entry is not { SynchronizedConfig: true } || ZNet.instance == null) return;
			if (ZNet.instance.IsServer())
			{
				ZPackage package = Package();
				foreach (ZNetPeer peer in ZNet.instance.m_peers) peer.m_rpc.Invoke(Name, package);
			}
			else if (serverLocked && serverValues.TryGetValue(entry.BaseConfig, out string? value) && value != entry.BaseConfig.GetSerializedValue())
			{
				entry.BaseConfig.SetSerializedValue(value);
			}
		}

		private static bool AtLeast(string? version, string? minimum) => string.IsNullOrEmpty(minimum) || (Version.TryParse(version, out Version? have) && Version.TryParse(minimum, out Version? need) && have >= need);
	}

	/// <summary>
	/// Each side registers every ConfigSync's RPC on a new peer; the server sends its config.
	/// </summary>
	[HarmonyPatch(typeof(ZNet), nameof(ZNet.OnNewConnection))]
	internal static class RegisterOnNewConnection
	{
		private static void Postfix(ZNet __instance, ZNetPeer peer)
		{
			foreach (ConfigSync configSync in ConfigSync.configSyncs)
			{
				peer.m_rpc.Register<ZPackage>(configSync.Name, configSync.RPC_FromServer);
				if (__instance.IsServer()) peer.m_rpc.Invoke(configSync.Name, configSync.Package());
			}
		}
	}
}
