/*
 * Exercises config sync over the named RPC channel, with Game.Connect giving a server or client
 * connection whose other end the test drives. ServerPackage captures what a server sends to a peer
 * that connects and then resets the values; ClientGets replays a package on a client. The tests
 * check that a client takes the server's toggle, that a server lock sets a local change back, that
 * a server sends a changed entry to its peers, and that a package of another version is refused.
 */
using System;
using System.Reflection;

using BepInEx.Configuration;

using ServerSync;

using Xunit;

using static MelleNex.MelleNexPlugin;

namespace MelleNex.Tests
{
	public class ConfigSyncTests : IDisposable
	{
		private const string Channel = "SoltaTor.MelleNex";
		private readonly ConfigEntry<Toggle> toggle = Game.RecipeToggle("RP_PotionMinorAgility");
		private readonly ConfigEntry<Toggle> locked = Game.Plugin.Config.Bind("1 - General", "Lock Configuration", Toggle.On);

		public void Dispose()
		{
			ZNet.instance = null;
			toggle.Value = Toggle.On;
			locked.Value = Toggle.On;
		}

		/// <summary>
		/// What a server with these values sends to a peer that connects; the values are set back
		/// to On afterwards, as the client's own.
		/// </summary>
		private ZPackage ServerPackage(Toggle recipe, Toggle serverLock)
		{
			ZNet.instance = null;
			(toggle.Value, locked.Value) = (recipe, serverLock);
			ZPackage? sent = null;
			(_, _, ZRpc other) = Game.Connect(server: true);
			// ??= keeps only the first package the server sends.
			other.Register<ZPackage>(Channel, (_, package) => sent ??= package);
			ZNet.instance = null;
			(toggle.Value, locked.Value) = (Toggle.On, Toggle.On);
			return sent!;
		}

		private static void ClientGets(ZPackage package) => Game.Connect(server: false).other.Invoke(Channel, package);

		[Fact]
		public void ClientTakesTheServersRecipeToggle()
		{
			ClientGets(ServerPackage(Toggle.Off, Toggle.On));
			Assert.Equal(Toggle.Off, toggle.Value);
			Assert.False(Game.RecipeOf(Game.Db, "RP_PotionMinorAgility").m_enabled);
		}

		[Fact]
		public void ServersLockSetsALocalChangeBack()
		{
			ClientGets(ServerPackage(Toggle.Off, Toggle.On));
			toggle.Value = Toggle.On;
			// The server's lock is On, so the local change is set back to the server's Off.
			Assert.Equal(Toggle.Off, toggle.Value);

			ClientGets(ServerPackage(Toggle.Off, Toggle.Off));
			toggle.Value = Toggle.On;
			// With the server's lock Off, the local change stays.
			Assert.Equal(Toggle.On, toggle.Value);
		}

		[Fact]
		public void ServerSendsAChangedEntryToItsPeers()
		{
			ZPackage? sent = null;
			Game.Connect(server: true).other.Register<ZPackage>(Channel, (_, package) => sent = package);
			toggle.Value = Toggle.Off;
			// Cleared before the change back to On, so the client's Off can only come from the
			// captured package.
			ZNet.instance = null;
			toggle.Value = Toggle.On;
			ClientGets(sent!);
			Assert.Equal(Toggle.Off, toggle.Value);
		}

		[Fact]
		public void PackageOfAnotherVersionIsNotTaken()
		{
			ConfigSync configSync = (ConfigSync)typeof(MelleNexPlugin).GetField("ConfigSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
			// Differs from the "1.0.1" restored below, so the package comes from a server of
			// another version.
			configSync.CurrentVersion = configSync.MinimumRequiredVersion = "2.0.0";
			ZPackage package;
			try
			{
				package = ServerPackage(Toggle.Off, Toggle.On);
			}
			finally
			{
				configSync.CurrentVersion = configSync.MinimumRequiredVersion = "1.0.1";
			}
			ClientGets(package);
			Assert.Equal(Toggle.On, toggle.Value);
		}
	}
}
