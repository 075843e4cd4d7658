/*
 * Uses Harmony patches for a version handshake and disconnect cleanup. On each new connection, the
 * peer's RPC gets a handler for "MelleNex_VersionCheck", and this side then sends its ModVersion
 * through it. When the startup connection error panel is visible, ConnectionError is appended to
 * its text. When a peer disconnects on the server, its RPC is removed from
 * RpcHandlers.ValidatedPeers.
 */
using System;
using System.Collections.Generic;

using BepInEx;

using HarmonyLib;
using TMPro;
using System.Linq;
namespace MelleNex
{
 using static MelleNexPlugin;
    [HarmonyPatch(typeof(ZNet), "OnNewConnection")]
   public static class RegisterAndCheckVersion
    {
        /// <summary>
        /// The handler is registered before Invoke, so a reply using the same RPC name can be
        /// received.
        /// </summary>
        static void Prefix(ZNetPeer peer, ref ZNet __instance)
        {
            MelleNexLogger.LogDebug("Registering version RPC handler");
            peer.m_rpc.Register<ZPackage>("MelleNex_VersionCheck", RpcHandlers.RPC_MelleNex_Version);

            MelleNexLogger.LogInfo("Invoking version check");
            ZPackage package = new ZPackage();
            package.Write(ModVersion);
            // invoke version check RPC
            peer.m_rpc.Invoke("MelleNex_VersionCheck", package);
        }
    }
    [HarmonyPatch(typeof(FejdStartup), "ShowConnectError")]
    public class ShowConnectionError
    {
        static void Postfix(FejdStartup __instance)
        {
            // Changes are made only while the failure panel is shown. The font bounds are set to
            // 15–25, and the extra text goes on a new line.
            if (!__instance.m_connectionFailedPanel.activeSelf) return;
            __instance.m_connectionFailedError.fontSizeMax = 25;
            __instance.m_connectionFailedError.fontSizeMin = 15;
            __instance.m_connectionFailedError.text += "\n" + MelleNexPlugin.ConnectionError;
        }
    }
    [HarmonyPatch(typeof(ZNet), "Disconnect")]
    public static class RemoveDisconnectedPeerFromVerified
    {
        private static void Prefix(ZNetPeer peer, ref ZNet __instance)
        {
            // Only the server removes entries. On a client this returns before logging.
            if (!__instance.IsServer()) return;
            MelleNexLogger.LogInfo($"Peer ({peer.m_rpc.m_socket.GetHostName()}) disconnected, removing from validated list");
            RpcHandlers.ValidatedPeers.Remove(peer.m_rpc);
        }
    }
}
