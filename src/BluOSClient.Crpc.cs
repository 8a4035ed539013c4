/*
 * Runs a JSON-RPC 2.0 service over chunked CRPC strings and presents the player as a single
 * MediaPlayer object with readable properties and a StateChanged event. CrpcMessageIn collects
 * chunk payloads under crpcLock until a chunk marked 'e' arrives. It then decodes the whole
 * message, and Answer parses it and dispatches it through Call. Send splits each reply or event
 * into chunks for CrpcMessageOut. Properties builds a fresh snapshot of the HTTP status fields
 * under statusLock. Once RegisterEvent has stored a handle, PublishChanges compares a new snapshot
 * with the last one published and sends only the properties that differ. Locks are always taken in
 * the order crpcLock then statusLock.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ultamation.SimplSharp.BluOS
{
    public partial class BluOSClient
    {
        /// <summary>
        /// Each chunk has an 8-character header: index 3 is 'c' when more chunks follow or 'e' for
        /// the last one, and indices 6 and 7 give the payload length as two hex digits.
        /// </summary>
        private const int ChunkHeaderLength = 8;
        /// <summary>
        /// 247 is 0xF7, so the length still fits in two hex digits; with the header this gives the
        /// maxPacketSize of 255 that Crpc.Register advertises.
        /// </summary>
        private const int ChunkPayloadLength = 247;
        private const string MediaPlayer = "MediaPlayer1";
        private const string StateChanged = "StateChanged";
        /// <summary>
        /// Reported both as supported and as available; each name matches a MediaPlayer1 method
        /// that Call handles.
        /// </summary>
        private static readonly string[] Actions = { "Play", "Pause", "NextTrack", "PreviousTrack", "Shuffle", "Repeat" };

        private readonly object crpcLock = new object();
        private readonly StringBuilder crpcMessage = new StringBuilder();
        /// <summary>
        /// A new value is made for each client instance, and both Crpc.Register and Crpc.GetObjects
        /// report it.
        /// </summary>
        private readonly string uuid = Guid.NewGuid().ToString();
        private ushort crpcPort;
        private string language = "";
        /// <summary>
        /// Stays null until a StateChanged registration arrives, and PublishChanges sends nothing
        /// until then.
        /// </summary>
        private string eventHandle;
        /// <summary>
        /// Holds the last property snapshot sent or taken at registration, which PublishChanges
        /// diffs against.
        /// </summary>
        private JObject published;

        public void CrpcMessageIn(SimplSharpString chunk)
        {
            var text = chunk.ToString();
            // A chunk shorter than the header, or one whose length field is not hex, is dropped
            // without touching the partial message.
            if (text.Length < ChunkHeaderLength || !int.TryParse(text.AsSpan(6, 2), NumberStyles.HexNumber, null, out var length))
                return;
            lock (crpcLock)
            {
                // The declared length is clamped to what the chunk really carries. For example,
                // "205c00f7" followed by only 100 characters appends 100 characters, not 247.
                crpcMessage.Append(text, ChunkHeaderLength, Math.Min(length, text.Length - ChunkHeaderLength));
                if (text[3] != 'e')
                    return;
                // Each character carries one byte, so the Latin-1 round trip recovers the raw
                // bytes, which are then decoded as UTF-8. This reverses the encoding in Send.
                var message = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(crpcMessage.ToString()));
                crpcMessage.Clear();
                Print("CRPC in: " + message);
                // The reply is sent while crpcLock is still held, so its chunks cannot interleave
                // with an event that PublishChanges is sending.
                Send(Answer(message));
            }
        }

        public void SetLanguage(SimplSharpString code)
        {
            // Written under statusLock because Properties reads it there from other threads;
            // PublishChanges then reports the new Language to a registered listener.
            lock (statusLock)
                language = code.ToString();
            PublishChanges();
        }

        private JObject Answer(string message)
        {
            // The id is read before Call runs, so a CrpcError reply echoes the request id; after a
            // parse failure it stays null.
            JToken id = null;
            try
            {
                var request = JObject.Parse(message);
                id = request["id"];
                // A missing method becomes null and falls to the "method not found" case; missing
                // or non-object params are treated as an empty object.
                var result = Call(request["method"]?.ToString(), request["params"] as JObject ?? new JObject());
                return new JObject { ["jsonrpc"] = "2.0", ["result"] = result, ["error"] = null, ["id"] = id };
            }
            catch (JsonException)
            {
                // JObject.Parse reports malformed text and non-object JSON as JsonException
                // subclasses, and both map to the standard -32700 code.
                return Error(id, -32700, "parse error");
            }
            catch (CrpcError e)
            {
                return Error(id, e.Code, e.Message);
            }
        }

        /// <summary>
        /// Builds the JSON-RPC error shape with an explicit null result, mirroring the success
        /// reply, which carries an explicit null error.
        /// </summary>
        private static JObject Error(JToken id, int code, string message) => new JObject
        {
            ["jsonrpc"] = "2.0",
            ["result"] = null,
            ["error"] = new JObject { ["code"] = code, ["message"] = message },
            ["id"] = id,
        };

        private JToken Call(string method, JObject parameters)
        {
            switch (method)
            {
                case "Crpc.Register":
                    // Advertises the port passed to Initialise and a packet size of 8 + 247 = 255.
                    return new JObject
                    {
                        ["ver"] = "1.0",
                        ["name"] = SpPlayerName.ToString(),
                        ["uuid"] = uuid,
                        ["maxPacketSize"] = ChunkHeaderLength + ChunkPayloadLength,
                        ["encoding"] = "UTF-8",
                        ["format"] = "JSON",
                        ["connectionslist"] = new JArray(new JObject { ["type"] = "symbol/json-rpc", ["port"] = crpcPort }),
                    };
                case "Crpc.GetObjects":
                    var mediaPlayer = new JObject
                    {
                        ["@category"] = "Media",
                        ["name"] = "MediaPlayer",
                        ["instancename"] = MediaPlayer,
                        ["interfaces"] = new JArray("IMediaPlayer"),
                        ["uuid"] = uuid,
                    };
                    return new JObject { ["objects"] = new JObject { ["object"] = new JArray(mediaPlayer) } };
                // Both method names are accepted. Registering again replaces the handle and resets
                // the published snapshot to the current state, so later events carry only changes
                // made after registration.
                case "Crpc.RegisterEvent":
                case MediaPlayer + ".RegisterEvent":
                    if ((string)parameters["ev"] != StateChanged)
                        throw new CrpcError(-32006, "event not found");
                    eventHandle = (string)parameters["handle"];
                    published = Properties();
                    return "success";
                case MediaPlayer + ".GetProperty":
                    var name = (string)parameters["propName"];
                    // The JObject indexer gives null for an unknown key, so a missing propName and
                    // an unknown name both end in -32602.
                    var value = name == null ? null : Properties()[name];
                    return value == null ? throw new CrpcError(-32602, "property not found") : new JObject { [name] = value };
                // These commands go through Get. When no player address is known yet they send
                // nothing but still answer "success".
                case MediaPlayer + ".Play":
                    DirectPlay();
                    return "success";
                case MediaPlayer + ".Pause":
                    DirectPause();
                    return "success";
                case MediaPlayer + ".NextTrack":
                    DirectSkipFwd();
                    return "success";
                case MediaPlayer + ".PreviousTrack":
                    DirectSkipBack();
                    return "success";
                case MediaPlayer + ".Shuffle":
                    // Toggles shuffle: 1 becomes 0, and any other value becomes 1.
                    DirectShuffle((ushort)(shuffle == 1 ? 0 : 1));
                    return "success";
                case MediaPlayer + ".Repeat":
                    // Cycles the player's repeat value 2 → 0 → 1 → 2; any value other than 2 or 0
                    // goes to 2.
                    DirectRepeat((ushort)(repeat == 2 ? 0 : repeat == 0 ? 1 : 2));
                    return "success";
                default:
                    throw new CrpcError(-32601, "method not found");
            }
        }

        private JObject Properties()
        {
            JObject properties;
            lock (statusLock)
            {
                // All status fields are read inside one lock, so the snapshot never mixes two
                // Apply calls.
                properties = new JObject
                {
                    ["ActionsSupported"] = new JArray(Actions),
                    ["ActionsAvailable"] = new JArray(Actions),
                    ["PlayerState"] = state == "play" || state == "stream" ? "playing" : state == "pause" ? "paused" : "stopped",
                    ["PlayerName"] = SpPlayerName.ToString(),
                    ["PlayerIconURL"] = SpPlayerIconUrl.ToString(),
                    ["TextLines"] = new JArray(title1, title2, title3),
                    ["AlbumArt"] = image != "",
                    ["AlbumArtUrl"] = image,
                    ["ElapsedSec"] = secs,
                    ["TrackSec"] = totlen,
                    ["ProgressBar"] = totlen > 0,
                    ["ShuffleState"] = shuffle,
                    ["RepeatState"] = 2 - repeat,
                    ["Language"] = language,
                    ["Instance"] = 1,
                    ["MediaType"] = "audio",
                    ["MediaReady"] = connected == true,
                };
            }
            // Put first and lists its own name followed by every other key, so it never differs
            // between snapshots and is never published as a change.
            properties.AddFirst(new JProperty("PropertiesSupported", new JArray(properties.Properties().Select(p => p.Name).Prepend("PropertiesSupported"))));
            return properties;
        }

        private void PublishChanges()
        {
            // Runs from Apply, SetConnected and SetLanguage. The timer's per-second position count
            // does not call it, so ElapsedSec only updates on these calls.
            lock (crpcLock)
            {
                if (eventHandle == null)
                    return;
                var current = Properties();
                var changed = new JObject();
                // Each property of the new snapshot is compared in depth with the published one,
                // and a missing published value compares as unequal.
                foreach (var property in current.Properties())
                    if (!JToken.DeepEquals(property.Value, published[property.Name]))
                        changed[property.Name] = property.Value;
                // The snapshot is stored even when nothing changed, so the next comparison starts
                // from the latest state.
                published = current;
                if (changed.HasValues)
                    Send(new JObject
                    {
                        ["jsonrpc"] = "2.0",
                        ["method"] = MediaPlayer + ".Event",
                        ["params"] = new JObject { ["ev"] = StateChanged, ["handle"] = eventHandle, ["parameters"] = changed },
                    });
            }
        }

        private void Send(JObject message)
        {
            var json = message.ToString(Formatting.None);
            Print("CRPC out: " + json);
            // UTF-8 bytes become one character each. For example, a 600-byte message goes out as
            // chunks of 247 ('c', f7), 247 ('c', f7) and 106 ('e', 6a).
            var bytes = Encoding.Latin1.GetString(Encoding.UTF8.GetBytes(json));
            for (var at = 0; at < bytes.Length; at += ChunkPayloadLength)
            {
                var length = Math.Min(ChunkPayloadLength, bytes.Length - at);
                var more = at + length < bytes.Length ? 'c' : 'e';
                CrpcMessageOut?.Invoke($"205{more}00{length:x2}{bytes.Substring(at, length)}");
            }
        }

        /// <summary>
        /// Carries a JSON-RPC error code out of Call; Answer turns it into an error reply with the
        /// exception message.
        /// </summary>
        private class CrpcError : Exception
        {
            public CrpcError(int code, string message) : base(message) => Code = code;

            public int Code { get; }
        }
    }
}
