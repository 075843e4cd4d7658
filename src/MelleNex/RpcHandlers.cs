using System.Collections.Generic;

namespace MelleNex
{
	using static MelleNexPlugin;

	public static class RpcHandlers
	{
		/// <summary>
		/// On the server, the peers whose version matched this one.
		/// </summary>
		public static readonly List<ZRpc> ValidatedPeers = new();

		/// <summary>
		/// Reads the other side's version. A match validates the peer on the server; another
		/// version leaves the versions' line in ConnectionError, and the server tells the peer with
		/// the game's "Error" RPC so that it disconnects.
		/// </summary>
		public static void RPC_MelleNex_Version(ZRpc rpc, ZPackage pkg)
		{
			string version = pkg.ReadString();
			bool isServer = ZNet.instance != null && ZNet.instance.IsServer();
			MelleNexLogger.LogInfo($"Version check, local: {ModVersion}, remote: {version}");
			if (version != ModVersion)
			{
				ConnectionError = $"{ModName} installed: {ModVersion}, needed: {version}";
				if (!isServer) return;
				MelleNexLogger.LogWarning($"Peer ({rpc.m_socket.GetHostName()}) has version {version}, disconnecting");
				rpc.Invoke("Error", (int)ZNet.ConnectionStatus.ErrorVersion);
			}
			else if (isServer)
			{
				MelleNexLogger.LogInfo($"Adding peer ({rpc.m_socket.GetHostName()}) to validated list");
				ValidatedPeers.Add(rpc);
			}
			else
			{
				MelleNexLogger.LogInfo("Server has the same version");
			}
		}
	}
}
