using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using BluOSPlayerStandIn;
using Newtonsoft.Json.Linq;
using UserModule_BLUOS_MEDIA_PLAYER_V1_0_1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Rig : IDisposable
{
    /// <summary>
    /// This is the upper bound for each WaitFor and each Next.
    /// </summary>
    private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);
    private readonly StringBuilder crpcPayload = new StringBuilder();
    private readonly BlockingCollection<JObject> crpcMessages = new BlockingCollection<JObject>();
    private int nextId;

    private Rig(string nameOrIp, int zone, bool withPlayer)
    {
        if (withPlayer)
            StartPlayer();
        // The player is started before the module, so the module can find it at its first attempt.
        Module = Host.Start(new[] { "NAMEORIP=" + nameOrIp, "ZONE=" + zone, "CRPCPORT=41794", "ADAPTER=0", "LANGUAGE=en" }, OnOutput);
    }

    public UserModuleClass_BLUOS_MEDIA_PLAYER_V1_0_1 Module { get; }

    public BluOSPlayer Player { get; private set; }

    public List<string> CrpcChunks { get; } = new List<string>();

    public static Rig Start(string nameOrIp = "127.0.0.1", int zone = 1, bool withPlayer = true, bool connect = true)
    {
        var rig = new Rig(nameOrIp, zone, withPlayer);
        try
        {
            if (connect)
                rig.WaitFor("IS_OFFLINE_FB", "0");
        }
        catch
        {
            // Disposing on failure frees the player's ports before the exception reaches the test,
            // so later tests can bind them again.
            rig.Dispose();
            throw;
        }
        return rig;
    }

    /// <summary>
    /// Zone 1 is "Living Room" on port 11000, and zone 2 is "Küche" on port 11010 with fixed
    /// volume.
    /// </summary>
    public void StartPlayer() => Player = new BluOSPlayer(new[] { "Living Room", "Küche" }, new[] { 2 });

    public void Set(string input, string value = null) => Module.SetInput(input, value);

    public void WaitFor(string output, string value)
    {
        var deadline = DateTime.UtcNow + Patience;
        while (Module.Output(output) != value && DateTime.UtcNow < deadline)
            Thread.Sleep(50);
        // The final assert turns a timeout into a failure that shows the last value.
        Assert.Equal(value, Module.Output(output));
    }

    public void SendCrpc(string json, int chunkPayload = 247)
    {
        // Each UTF-8 byte becomes one character, so lengths count bytes, and the default 247 plus
        // the 8-character header gives 255. For example, a 25-byte request with chunkPayload 10
        // yields "205c000a", "205c000a" and "205e0005" frames.
        var bytes = Encoding.Latin1.GetString(Encoding.UTF8.GetBytes(json));
        for (var at = 0; at < bytes.Length; at += chunkPayload)
        {
            var length = Math.Min(chunkPayload, bytes.Length - at);
            Set("CRPC_TO_DEVICE$", $"205{(at + length < bytes.Length ? 'c' : 'e')}00{length:x2}{bytes.Substring(at, length)}");
        }
    }

    public JObject Call(string method, object parameters = null)
    {
        var id = ++nextId;
        SendCrpc(new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["method"] = method, ["params"] = parameters == null ? new JObject() : JObject.FromObject(parameters) }.ToString());
        return Next(message => (int?)message["id"] == id);
    }

    public JObject Next(Func<JObject, bool> match)
    {
        var deadline = DateTime.UtcNow + Patience;
        // Non-matching messages are removed and dropped. Once the deadline passes, TryTake gets a
        // zero wait and only takes messages that are already queued.
        while (crpcMessages.TryTake(out var message, deadline - DateTime.UtcNow > TimeSpan.Zero ? deadline - DateTime.UtcNow : TimeSpan.Zero))
            if (match(message))
                return message;
        throw new TimeoutException("no matching CRPC message");
    }

    public void Dispose()
    {
        // Releasing DEBUG stops module prints that would leak into later captures.
        Set("DEBUG", "0");
        Player?.Dispose();
    }

    private void OnOutput(string name, string value)
    {
        if (name != "CRPC_FROM_DEVICE$")
            return;
        lock (crpcPayload)
        {
            CrpcChunks.Add(value);
            // Characters 6–7 give the payload length in hex, and the payload follows the
            // 8-character header.
            crpcPayload.Append(value, 8, Convert.ToInt32(value.Substring(6, 2), 16));
            if (value[3] != 'e')
                return;
            crpcMessages.Add(JObject.Parse(Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(crpcPayload.ToString()))));
            crpcPayload.Clear();
        }
    }
}
