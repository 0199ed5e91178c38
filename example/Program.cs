// The host's part: Unity's frame loop for RhinoBeetle, then a transport's calls into NextCommon.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

// Runs a RhinoBeetle for 300 frames at a fixed step of 1/60 s, calling its private Start once and
// then Update each frame, and prints position and localScale.x once per simulated second. It then
// sends each command-line argument through NextCommon on a new socket pair, with the argument's
// index as its channel, and reads them back.
var beetle = new RhinoBeetle();
var transform = beetle.transform;
Time.deltaTime = 1f / 60;
Host.Call(beetle, "Start");
for (int frame = 1; frame <= 300; frame++) {
    Host.Call(beetle, "Update");
    if (frame % 60 == 0) Console.WriteLine($"frame {frame}: ({transform.position.x:F2}, {transform.position.y:F2}), localScale.x {transform.localScale.x}");
}
new ExampleTransport().Run(args);

public static class Host {
    /// <summary>
    /// Only non-public instance methods are found, so a public or missing name gives null and the !
    /// lets Invoke throw a NullReferenceException.
    /// </summary>
    public static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(behaviour, null);
}

class ExampleTransport : NextCommon {
    public void Run(string[] messages) {
        Steamworks.SteamNetworkingSockets.CreateSocketPair(out var sender, out var receiver);
        for (int channel = 0; channel < messages.Length; channel++) {
            Console.WriteLine($"send on channel {channel}: {SendSocket(sender, Encoding.UTF8.GetBytes(messages[channel]), channel)}");
        }
        var received = new IntPtr[MAX_MESSAGES];
        var count = Steamworks.SteamNetworkingSockets.ReceiveMessagesOnConnection(receiver, received, MAX_MESSAGES);
        for (int i = 0; i < count; i++) {
            var (data, channel) = ProcessMessage(received[i]);
            Console.WriteLine($"received \"{Encoding.UTF8.GetString(data)}\" on channel {channel}");
        }
    }
}
