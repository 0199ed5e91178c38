/// <summary>
/// Frames Steamworks socket messages with a trailing channel byte. SendSocket appends the channel
/// id as the last byte and sends the pinned buffer, unreliable for channel 1 and reliable
/// otherwise. ProcessMessage copies a received native message into a managed array, releases the
/// native message, and strips that last byte back off as the channel, so both sides must keep this
/// layout.
/// </summary>
public abstract class NextCommon {
    protected const int MAX_MESSAGES = 256;

    protected Steamworks.EResult SendSocket(Steamworks.HSteamNetConnection conn, byte[] data, int channelId) {
        // The caller's array is left untouched, since Resize gives a new array one byte longer;
        // for example, 10 payload bytes become 11, with the channel at index 10.
        System.Array.Resize(ref data, data.Length + 1);
        data[data.Length - 1] = (byte)channelId;
        // Pinning stops the garbage collector from moving the array while native code reads its
        // address; the handle is freed after sending.
        var pinnedArray = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
        var pData = pinnedArray.AddrOfPinnedObject();
        var sendType = channelId == 1 ? 0 : Steamworks.Constants.k_nSteamNetworkingSend_Reliable;
        var res = Steamworks.SteamNetworkingSockets.SendMessageToConnection(conn, pData, (uint) data.Length, sendType, out _);
        if (res != Steamworks.EResult.k_EResultOK) {
            UnityEngine.Debug.LogWarning($"Send issue: {res}");
        }
        pinnedArray.Free();
        return res;
    }

    protected (byte[] data, int channel) ProcessMessage(System.IntPtr ptr) {
        //Get message struct
        var message = System.Runtime.InteropServices.Marshal.PtrToStructure<Steamworks.SteamNetworkingMessage_t>(ptr);
        // A zero or negative size yields an empty array.
        var size = message.m_cbSize > 0 ? message.m_cbSize : 0;
        var managedArray = new byte[size];
        if (size > 0) {
            System.Runtime.InteropServices.Marshal.Copy(message.m_pData, managedArray, 0, size);
        }
        // The native message is released only after its bytes have been copied out.
        Steamworks.NativeMethods.SteamAPI_SteamNetworkingMessage_t_Release(ptr);
        // An empty message carries no channel byte, so channel 0 is returned.
        if (managedArray.Length == 0) {
            return (managedArray, 0);
        }
        var channelId = managedArray[managedArray.Length - 1];
        System.Array.Resize(ref managedArray, managedArray.Length - 1);
        return (managedArray, channelId);
    }
}
