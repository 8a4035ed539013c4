// Stand-in for a BluOS player (a device), not the real thing: one zone a port on 127.0.0.1
// (zone n on 11000 + 10·(n−1)) answering the HTTP commands the module sends, with state that
// the commands change, a long-polled /Status, and LSDP announces on 127.255.255.255.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace BluOSPlayerStandIn
{
    public sealed class BluOSPlayer : IDisposable
    {
        private const int LsdpPort = 11430;
        private static readonly byte[] Header = { 6, (byte)'L', (byte)'S', (byte)'D', (byte)'P', 1 };
        private static readonly IPEndPoint Broadcast = new IPEndPoint(IPAddress.Parse("127.255.255.255"), LsdpPort);

        private readonly List<Zone> zones;
        private readonly UdpClient lsdp = new UdpClient { EnableBroadcast = true };

        public BluOSPlayer(IList<string> names, ICollection<int> fixedVolumeZones)
        {
            zones = names.Select((name, i) => new Zone(name, i + 1, fixedVolumeZones.Contains(i + 1))).ToList();
            lsdp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            lsdp.Client.Bind(Broadcast);
            new Thread(AnswerQueries) { IsBackground = true }.Start();
            zones.ForEach(Announce);
        }

        public static void Main(string[] args)
        {
            var fixedVolume = args.SkipWhile(a => a != "--fixed").Skip(1).Take(1).Select(int.Parse).ToList();
            var names = args.Where((a, i) => a != "--fixed" && (i == 0 || args[i - 1] != "--fixed")).ToList();
            using var player = new BluOSPlayer(names.Count > 0 ? names : new List<string> { "Living Room" }, fixedVolume);
            foreach (var zone in player.zones)
                Console.WriteLine($"BluOS player stand-in: zone {zone.Number} \"{zone.Name}\" on http://127.0.0.1:{zone.Port}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            lsdp.Close();
            zones.ForEach(zone => zone.Dispose());
        }

        private void Announce(Zone zone)
        {
            var message = new List<byte> { 0, (byte)'A', 6, 0x02, 0x00, 0x5A, 0x4F, 0x4E, (byte)zone.Number, 4, 127, 0, 0, 1, 1 };
            message.AddRange(new byte[] { 0, zone.LsdpClass, 4 });
            foreach (var text in new[] { "name", zone.Name, "port", zone.Port.ToString(), "model", Zone.Model, "version", "4.2.0" })
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                message.Add((byte)bytes.Length);
                message.AddRange(bytes);
            }
            message[0] = (byte)message.Count;
            lsdp.Send(Header.Concat(message).ToArray(), Broadcast);
        }

        private void AnswerQueries()
        {
            var sender = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] packet;
                try
                {
                    packet = lsdp.Receive(ref sender);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                if (packet.Length < 9 || !packet.Take(Header.Length).SequenceEqual(Header) || packet[7] != 'Q')
                    continue;
                var classes = Enumerable.Range(0, packet[8]).Where(i => 10 + 2 * i < packet.Length).Select(i => packet[10 + 2 * i]).ToList();
                foreach (var zone in zones.Where(z => classes.Contains(z.LsdpClass)))
                    Announce(zone);
            }
        }

        private sealed class Zone : IDisposable
        {
            public const string Model = "N125";

            private static readonly (string Title, string Artist, string Album, int Length)[] Queue =
            {
                ("Harbour Lights", "The Quiet Tides", "Coastlines", 214),
                ("Paper Lanterns", "June Avenue", "Night Market", 187),
                ("Slow River", "Ana Brook", "Field Notes", 256),
            };

            private static readonly (string Station, string Show)[] Presets =
            {
                ("Radio Lumen", "Morning Mix"),
                ("Jazz Corner FM", "Late Standards"),
                ("Talk 24", "The News Hour"),
            };

            private readonly object gate = new object();
            private readonly HttpListener listener = new HttpListener();
            private readonly bool fixedVolume;
            private string state = "stop";
            private int track;
            private int preset;
            private int position;
            private DateTime since = DateTime.UtcNow;
            private int volume = 20;
            private int mute;
            private int repeat = 2;
            private int shuffle;
            private int etag = 1;

            public Zone(string name, int number, bool fixedVolume)
            {
                Name = name;
                Number = number;
                this.fixedVolume = fixedVolume;
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Name { get; }

            public int Number { get; }

            public int Port => 11000 + 10 * (Number - 1);

            public byte LsdpClass => (byte)(Number == 1 ? 1 : 3);

            private bool Playing => state == "play" || state == "stream";

            private int Secs => position + (Playing ? (int)(DateTime.UtcNow - since).TotalSeconds : 0);

            private double Db => fixedVolume ? 0 : Math.Round(-80 + 0.8 * volume, 1);

            private int Volume => fixedVolume ? -1 : volume;

            public void Dispose()
            {
                listener.Close();
                lock (gate)
                    Monitor.PulseAll(gate);
            }

            private void Serve()
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                    {
                        return;
                    }
                    new Thread(() => Respond(context)) { IsBackground = true }.Start();
                }
            }

            private void Respond(HttpListenerContext context)
            {
                string answer;
                try
                {
                    answer = Handle(context.Request.Url.AbsolutePath, context.Request.QueryString);
                }
                catch (FormatException)
                {
                    answer = new XElement("error", "bad parameter").ToString();
                }
                var body = Encoding.UTF8.GetBytes(answer);
                try
                {
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                }
            }

            private string Handle(string command, NameValueCollection query)
            {
                lock (gate)
                {
                    int Number(string key) => int.Parse(query[key] ?? "", CultureInfo.InvariantCulture);
                    switch (command)
                    {
                        case "/Status":
                            var until = DateTime.UtcNow.AddSeconds(query["timeout"] == null ? 0 : Number("timeout"));
                            while (query["etag"] == etag.ToString() && DateTime.UtcNow < until && listener.IsListening)
                                Monitor.Wait(gate, TimeSpan.FromTicks(Math.Max(0, (until - DateTime.UtcNow).Ticks)));
                            return Status().ToString();
                        case "/SyncStatus":
                            return new XElement("SyncStatus",
                                new XAttribute("name", Name), new XAttribute("icon", $"/images/players/{Model}_nt.png"),
                                new XAttribute("volume", Volume), new XAttribute("db", Db),
                                new XAttribute("model", Model), new XAttribute("syncStat", 1)).ToString();
                        case "/Play":
                            SetState(preset > 0 ? "stream" : "play");
                            return new XElement("state", state).ToString();
                        case "/Pause":
                            SetState("pause");
                            return new XElement("state", state).ToString();
                        case "/Skip":
                        case "/Back":
                            Load((track + (command == "/Skip" ? 1 : Queue.Length - 1)) % Queue.Length, 0);
                            return new XElement("id", track + 1).ToString();
                        case "/Volume" when fixedVolume && query["level"] != null:
                            return new XElement("error", "fixed volume").ToString();
                        case "/Volume":
                            volume = query["level"] == null ? volume : Math.Clamp(Number("level"), 0, 100);
                            mute = query["mute"] == null ? mute : Number("mute") == 1 ? 1 : 0;
                            Changed();
                            return new XElement("volume", new XAttribute("db", Db), new XAttribute("mute", mute), volume).ToString();
                        case "/Repeat" when Number("state") is >= 0 and <= 2:
                            repeat = Number("state");
                            Changed();
                            return new XElement("playlist", new XAttribute("repeat", repeat)).ToString();
                        case "/Shuffle" when Number("state") is 0 or 1:
                            shuffle = Number("state");
                            Changed();
                            return new XElement("playlist", new XAttribute("shuffle", shuffle)).ToString();
                        case "/Preset" when Number("id") >= 1 && Number("id") <= Presets.Length:
                            Load(track, Number("id"));
                            return new XElement("state", state).ToString();
                        default:
                            return new XElement("error", $"{command}: unknown command or parameter").ToString();
                    }
                }
            }

            private XElement Status()
            {
                var status = new XElement("status", new XAttribute("etag", etag), new XElement("state", state));
                if (preset > 0)
                {
                    var (station, show) = Presets[preset - 1];
                    status.Add(new XElement("title1", station), new XElement("title2", show), new XElement("title3", "Preset " + preset),
                        new XElement("image", $"/Artwork?station={preset}"));
                }
                else
                {
                    var (title, artist, album, length) = Queue[track];
                    status.Add(new XElement("title1", title), new XElement("title2", artist), new XElement("title3", album),
                        new XElement("image", $"/Artwork?track={track + 1}"), new XElement("totlen", length));
                }
                status.Add(new XElement("secs", Secs), new XElement("volume", Volume), new XElement("db", Db),
                    new XElement("mute", mute), new XElement("repeat", repeat), new XElement("shuffle", shuffle), new XElement("syncStat", 1));
                return status;
            }

            private void SetState(string newState)
            {
                position = Secs;
                since = DateTime.UtcNow;
                state = newState;
                Changed();
            }

            private void Load(int newTrack, int newPreset)
            {
                track = newTrack;
                preset = newPreset;
                position = 0;
                since = DateTime.UtcNow;
                state = preset > 0 ? "stream" : "play";
                Changed();
            }

            private void Changed()
            {
                etag++;
                Monitor.PulseAll(gate);
            }
        }
    }
}
