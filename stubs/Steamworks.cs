// Stand-in for Steam's networking sockets: connected pairs in this process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Steamworks;

public enum EResult { k_EResultOK = 1, k_EResultNoConnection = 3 }

public record struct HSteamNetConnection(uint m_HSteamNetConnection);

public static class Constants { public const int k_nSteamNetworkingSend_Reliable = 8; }

public struct SteamNetworkingMessage_t { public IntPtr m_pData; public int m_cbSize, m_nFlags; }

public static unsafe class SteamNetworkingSockets {
    // A pair is 2n and 2n + 1: each end's peer is its number ^ 1.
    private static readonly Dictionary<uint, Queue<IntPtr>> inboxes = new();

    public static void CreateSocketPair(out HSteamNetConnection connection1, out HSteamNetConnection connection2) {
        connection1 = new((uint)inboxes.Count + 2);
        connection2 = new((uint)inboxes.Count + 3);
        inboxes[connection1.m_HSteamNetConnection] = new();
        inboxes[connection2.m_HSteamNetConnection] = new();
    }

    public static EResult SendMessageToConnection(HSteamNetConnection hConn, IntPtr pData, uint cbData, int nSendFlags, out long pOutMessageNumber) {
        // The message number is always 0 in this stub, whereas Steam gives the number it assigns
        // to the message.
        pOutMessageNumber = 0;
        if (!inboxes.TryGetValue(hConn.m_HSteamNetConnection ^ 1, out var inbox)) {
            return EResult.k_EResultNoConnection;
        }
        // The message and its data in one block, for Release to free.
        var message = (SteamNetworkingMessage_t*)Marshal.AllocHGlobal(sizeof(SteamNetworkingMessage_t) + (int)cbData);
        *message = new() { m_pData = (IntPtr)(message + 1), m_cbSize = (int)cbData, m_nFlags = nSendFlags };
        Buffer.MemoryCopy((void*)pData, message + 1, cbData, cbData);
        inbox.Enqueue((IntPtr)message);
        return EResult.k_EResultOK;
    }

    public static int ReceiveMessagesOnConnection(HSteamNetConnection hConn, IntPtr[] ppOutMessages, int nMaxMessages) {
        // An unknown handle throws KeyNotFoundException here, where Steam returns -1.
        var inbox = inboxes[hConn.m_HSteamNetConnection];
        var count = 0;
        while (count < nMaxMessages && inbox.TryDequeue(out ppOutMessages[count])) count++;
        return count;
    }
}

public static class NativeMethods {
    public static void SteamAPI_SteamNetworkingMessage_t_Release(IntPtr pIMsg) => Marshal.FreeHGlobal(pIMsg);
}
