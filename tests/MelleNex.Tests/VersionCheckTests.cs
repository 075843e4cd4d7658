/*
 * Checks the version handshake RPC: a server validates a peer that sends its own version until it
 * disconnects, keeps no such list as a client, answers another version with an error status, and a
 * client shows both versions on the connect error screen. Version builds a package with one
 * string, the form the handshake reads.
 */
using System;

using TMPro;

using UnityEngine;

using Xunit;

namespace MelleNex.Tests
{
	public class VersionCheckTests : IDisposable
	{
		private const string VersionCheck = "MelleNex_VersionCheck";

		// Back at the main menu: no game session.
		public void Dispose() => ZNet.instance = null;

		private static ZPackage Version(string version)
		{
			ZPackage package = new();
			package.Write(version);
			return package;
		}

		[Fact]
		public void ServerValidatesAPeerOfItsVersionUntilItDisconnects()
		{
			(ZNet net, ZNetPeer peer, ZRpc other) = Game.Connect(server: true);
			// "1.0.1" matches the plugin's version, so the peer is validated.
			other.Invoke(VersionCheck, Version("1.0.1"));
			Assert.Contains(peer.m_rpc, RpcHandlers.ValidatedPeers);
			net.Disconnect(peer);
			// Disconnecting removes the peer from the list.
			Assert.DoesNotContain(peer.m_rpc, RpcHandlers.ValidatedPeers);
		}

		[Fact]
		public void ClientKeepsNoValidatedList()
		{
			(ZNet net, ZNetPeer peer, ZRpc other) = Game.Connect(server: false);
			other.Invoke(VersionCheck, Version("1.0.1"));
			Assert.DoesNotContain(peer.m_rpc, RpcHandlers.ValidatedPeers);
			RpcHandlers.ValidatedPeers.Add(peer.m_rpc);
			net.Disconnect(peer);
			// A client's disconnect leaves the list as it was, so the entry added by hand is
			// removed by hand.
			Assert.Contains(peer.m_rpc, RpcHandlers.ValidatedPeers);
			RpcHandlers.ValidatedPeers.Remove(peer.m_rpc);
		}

		[Fact]
		public void PeerOfAnotherVersionIsToldAndNotValidated()
		{
			(_, ZNetPeer peer, ZRpc other) = Game.Connect(server: true);
			int? error = null;
			other.Register<int>("Error", (_, status) => error = status);
			other.Invoke(VersionCheck, Version("0.9.0"));
			// Another version is answered with the game's version error status.
			Assert.Equal((int)ZNet.ConnectionStatus.ErrorVersion, error);
			Assert.DoesNotContain(peer.m_rpc, RpcHandlers.ValidatedPeers);
		}

		[Fact]
		public void ClientShowsBothVersionsOnTheConnectErrorScreen()
		{
			(ZNet net, ZNetPeer peer, ZRpc other) = Game.Connect(server: false);
			other.Invoke(VersionCheck, Version("2.0.0"));
			// The server's error drops the peer from the client's list.
			other.Invoke("Error", (int)ZNet.ConnectionStatus.ErrorVersion);
			Assert.DoesNotContain(peer, net.m_peers);

			FejdStartup menu = new GameObject("_Menu").AddComponent<FejdStartup>();
			menu.m_connectionFailedPanel = new GameObject("ConnectionFailed");
			menu.m_connectionFailedPanel.SetActive(false);
			menu.m_connectionFailedError = new GameObject("Error").AddComponent<TMP_Text>();
			menu.ShowConnectError();
			Assert.Equal("Connection failed: ErrorVersion\nMelleNex installed: 1.0.1, needed: 2.0.0", menu.m_connectionFailedError.text);
			// The font size range of the error text is set to 15 to 25.
			Assert.Equal((15f, 25f), (menu.m_connectionFailedError.fontSizeMin, menu.m_connectionFailedError.fontSizeMax));
		}
	}
}
