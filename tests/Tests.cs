/*
 * Tests RhinoBeetle by forcing its only direction and stepping Update at 0.1 s, and tests
 * NextCommon over an in-process socket pair. SendSocket must keep the caller's buffer, send
 * channel 5 reliable and channel 1 with flags 0, and ProcessMessage must give back bytes and
 * channel, even for an empty raw message.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Steamworks;
using UnityEngine;
using Xunit;

public class RhinoBeetleTests {
    private readonly RhinoBeetle beetle = new();

    // One possible direction makes moves exact.
    private void Only(Vector2 direction) => typeof(RhinoBeetle).GetField("possibleDirections", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(beetle, new[] { direction });

    private float FacingAfter(int frames) {
        for (int i = 0; i < frames; i++) Host.Call(beetle, "Update");
        return beetle.transform.localScale.x;
    }

    [Fact]
    public void EasesTowardItsDirectionFacesItAndTurnsAfterTheInterval() {
        Time.deltaTime = 0.1f;
        Only(Vector2.left);
        Host.Call(beetle, "Start");
        Assert.Equal(-1, FacingAfter(2));
        // At 0.1 s a frame, Lerp gives half, then three quarters, of 3 units a second.
        Assert.Equal(-0.375f, beetle.transform.position.x, 4);
        FacingAfter(13);
        Only(Vector2.right);
        // The beetle must still face left after 19 frames (1.9 s) and face right after 29 (2.9 s),
        // so the new direction may show only between those.
        Assert.Equal(-1, FacingAfter(4));
        Assert.Equal(1, FacingAfter(10));
    }
}

public class NextCommonTests : NextCommon {
    [Fact]
    public void SendsAndTakesInChannelTaggedMessages() {
        SteamNetworkingSockets.CreateSocketPair(out var sender, out var receiver);
        var data = new byte[] { 1, 2, 3 };
        Assert.Equal(EResult.k_EResultOK, SendSocket(sender, data, 5));
        Assert.Equal(new byte[] { 1, 2, 3 }, data);
        SendSocket(sender, data, 1);
        SteamNetworkingSockets.SendMessageToConnection(sender, IntPtr.Zero, 0, 0, out _);
        var messages = new IntPtr[MAX_MESSAGES];
        Assert.Equal(3, SteamNetworkingSockets.ReceiveMessagesOnConnection(receiver, messages, MAX_MESSAGES));
        Assert.Equal(new[] { Constants.k_nSteamNetworkingSend_Reliable, 0 },
            Array.ConvertAll(messages[..2], message => Marshal.PtrToStructure<SteamNetworkingMessage_t>(message).m_nFlags));
        var (received, channel) = ProcessMessage(messages[0]);
        Assert.Equal(data, received);
        Assert.Equal(5, channel);
        var (empty, emptyChannel) = ProcessMessage(messages[2]);
        Assert.Empty(empty);
        Assert.Equal(0, emptyChannel);
        // default is handle 0, whose peer 1 has no inbox because pairs are numbered from 2, so the
        // send finds no connection.
        Assert.NotEqual(EResult.k_EResultOK, SendSocket(default, data, 0));
    }
}
