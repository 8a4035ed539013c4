/*
 * Keeps a SIMPL+ module in step with a BluOS player through the player's HTTP XML interface.
 * Initialise stores the settings, starts LSDP discovery, a one-second position timer and a
 * background polling thread. Poll finds the player's base URL through Locate, then repeatedly
 * long-polls /Status with the last etag. Apply copies each answer into the status fields under
 * statusLock, pushes the values to the S+ delegates and lets PublishChanges inform the CRPC side.
 * Get is the only HTTP path for polling and commands, and every outcome updates the connection
 * state. Between polls, CountPosition advances the elapsed seconds while a track plays.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Crestron.SimplSharp;

namespace Ultamation.SimplSharp.BluOS
{
    public partial class BluOSClient
    {
        private const int FirstZonePort = 11000;
        /// <summary>
        /// Used as the long-poll timeout in seconds; the HttpClient timeout is set 10 seconds
        /// longer so the player can answer before the client gives up.
        /// </summary>
        private const int PollSeconds = 100;
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(3);
        /// <summary>
        /// The minimum time from the start of one status request to the start of the next.
        /// </summary>
        private static readonly TimeSpan SameRequestInterval = TimeSpan.FromSeconds(1);

        public SPlusIntegerDelegate UpdateConnectionState;
        public SPlusIntegerDelegate UpdateDeviceInfo;
        public SPlusIntegerDelegate UpdateDeviceState;
        public SPlusIntegerDelegate UpdateDeviceVolume;
        public SPlusIntegerDelegate UpdateDeviceVolumeDb;
        public SPlusIntegerDelegate UpdateDeviceVolumeFixed;
        public SPlusIntegerDelegate UpdateDeviceMute;
        public SPlusIntegerDelegate UpdateDeviceRepeat;
        public SPlusIntegerDelegate UpdateDeviceShuffle;
        public SPlusIntegerDelegate UpdateDevicePosition;
        public SPlusIntegerDelegate UpdateDeviceLength;
        public SPlusStringDelegate UpdateDeviceLine1;
        public SPlusStringDelegate UpdateDeviceLine2;
        public SPlusStringDelegate UpdateDeviceLine3;
        public SPlusStringDelegate UpdateDeviceUrl;
        public SPlusStringDelegate CrpcMessageOut;

        private readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(PollSeconds + 10) };
        /// <summary>
        /// Guards the status fields and language, which the poll thread writes while the timer and
        /// CRPC threads read them.
        /// </summary>
        private readonly object statusLock = new object();
        private LsdpDiscovery discovery;
        private Timer positionTimer;
        private string nameOrIp;
        private ushort zone;
        private string baseUrl;
        private bool debug;
        /// <summary>
        /// Starts as null, so the first request outcome, success or failure, always reaches
        /// UpdateConnectionState.
        /// </summary>
        private bool? connected;
        /// <summary>
        /// The syncStat value whose /SyncStatus was last read successfully; null forces a fresh
        /// read on the next status.
        /// </summary>
        private string syncStat;
        private string state = "";
        private string title1 = "";
        private string title2 = "";
        private string title3 = "";
        private string image = "";
        private int secs;
        private int totlen;
        /// <summary>
        /// Starts at the player value that Properties reports as RepeatState 0.
        /// </summary>
        private int repeat = 2;
        private int shuffle;

        public delegate void SPlusIntegerDelegate(ushort value);

        public delegate void SPlusStringDelegate(SimplSharpString value);

        public SimplSharpString SpPlayerName { get; private set; } = "";

        public SimplSharpString SpPlayerIconUrl { get; private set; } = "";

        public void Initialise(ushort crpcPort, ushort adapter, SimplSharpString nameOrIp, ushort zone, SimplSharpString language)
        {
            // The settings must be stored before the thread starts, because Poll reads nameOrIp
            // and zone through Locate.
            this.crpcPort = crpcPort;
            this.language = language.ToString();
            this.nameOrIp = nameOrIp.ToString().Trim();
            this.zone = zone;
            try
            {
                discovery = new LsdpDiscovery(adapter);
            }
            catch (SocketException e)
            {
                // Without discovery only a dotted IP address can be located, and a name never
                // resolves.
                CrestronConsole.PrintLine("BluOS discovery could not start: " + e.Message);
            }
            // Fires every 1000 ms, starting one second after Initialise.
            positionTimer = new Timer(_ => CountPosition(), null, 1000, 1000);
            // A background thread, so it does not keep the process alive; Poll never returns.
            new Thread(Poll) { IsBackground = true, Name = "BluOS " + this.nameOrIp }.Start();
        }

        public void Debug(ushort on) => debug = on != 0;

        public void ListDiscoveredDevices()
        {
            // Prints nothing when discovery failed to start.
            foreach (var device in discovery?.Devices ?? Array.Empty<LsdpDevice>())
                CrestronConsole.PrintLine($"BluOS player: {device.Name}, {device.Address}:{device.Port}, {device.Model}");
        }

        /// <summary>
        /// The XML reply is ignored; the new state arrives through the next status poll.
        /// </summary>
        public void DirectPlay() => Get("/Play");

        public void DirectPause() => Get("/Pause");

        public void DirectSkipBack() => Get("/Back");

        public void DirectSkipFwd() => Get("/Skip");

        /// <summary>
        /// The value is added to the query as a decimal number, for example "/Volume?mute=1".
        /// </summary>
        public void DirectMute(ushort state) => Get("/Volume?mute=" + state);

        public void DirectVolume(ushort level) => Get("/Volume?level=" + level);

        public void DirectRepeat(ushort state) => Get("/Repeat?state=" + state);

        public void DirectShuffle(ushort state) => Get("/Shuffle?state=" + state);

        public void RecallPreset(ushort id) => Get("/Preset?id=" + id);

        private void Print(string message)
        {
            if (debug)
                CrestronConsole.PrintLine(message);
        }

        private void Poll()
        {
            // With no etag the first request returns the current status at once. Later requests
            // pass the etag and the 100-second timeout, so the player can hold the reply until its
            // status changes.
            string etag = null;
            while (true)
            {
                // Once found, the base URL is kept for good; a failed Locate leaves it null, Get
                // then returns null, and the loop retries after 3 seconds.
                baseUrl ??= Locate();
                var started = DateTime.UtcNow;
                var status = Get(etag == null ? "/Status" : $"/Status?timeout={PollSeconds}&etag={Uri.EscapeDataString(etag)}");
                // Failures and non-status replies drop the etag, so the next attempt asks for the
                // full status without waiting.
                if (status?.Name != "status")
                {
                    etag = null;
                    Thread.Sleep(RetryInterval);
                    continue;
                }
                // A reply without an etag attribute yields null, which makes the next request a
                // plain /Status.
                etag = (string)status.Attribute("etag");
                Apply(status);
                // For example, a reply that comes back after 0.3 s leads to a 0.7 s sleep, while a
                // reply after a full long poll leads to no sleep.
                var wait = SameRequestInterval - (DateTime.UtcNow - started);
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }

        private string Locate()
        {
            // The four-part check is needed because IPAddress.TryParse also accepts short forms
            // such as "10.1". Zone 0 or 1 maps to port 11000, zone 3 maps to 11020, and each
            // further zone adds 10.
            if (nameOrIp.Split('.').Length == 4 && IPAddress.TryParse(nameOrIp, out var address))
                return $"http://{address}:{FirstZonePort + 10 * (Math.Max(1, (int)zone) - 1)}";
            var device = discovery?.Find(nameOrIp);
            if (device == null)
            {
                // An unknown name sends a fresh discovery query and returns null, so Poll tries
                // again 3 seconds later.
                discovery?.Query();
                return null;
            }
            return $"http://{device.Address}:{device.Port}";
        }

        /// <summary>
        /// Blocks the calling thread until the reply arrives. Any parsable XML root, including
        /// &lt;error&gt;, counts as connected. HTTP failures, non-success status codes, timeouts
        /// and bad XML return null and mark the player disconnected.
        /// </summary>
        private XElement Get(string path)
        {
            if (baseUrl == null)
                return null;
            Print("BluOS GET " + baseUrl + path);
            try
            {
                var answer = XElement.Parse(http.GetStringAsync(baseUrl + path).GetAwaiter().GetResult());
                SetConnected(true);
                if (answer.Name == "error")
                    Print("BluOS error: " + answer);
                return answer;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is XmlException)
            {
                Print("BluOS request failed: " + e.Message);
                SetConnected(false);
                return null;
            }
        }

        private void SetConnected(bool now)
        {
            // Only real changes are reported. Losing the connection also clears syncStat, so the
            // next status after reconnecting reloads the player name and icon.
            if (connected == now)
                return;
            connected = now;
            if (!now)
                syncStat = null;
            UpdateConnectionState?.Invoke((ushort)(now ? 1 : 0));
            PublishChanges();
        }

        private void Apply(XElement status)
        {
            // A missing element reads as "", and a missing or non-numeric value reads as 0;
            // decimals are rounded, so "12.6" gives 13.
            string Text(string name) => (string)status.Element(name) ?? "";
            int Number(string name) =>
                double.TryParse(Text(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? (int)Math.Round(value) : 0;

            lock (statusLock)
            {
                state = Text("state");
                title1 = Text("title1");
                title2 = Text("title2");
                title3 = Text("title3");
                image = Absolute(Text("image"));
                secs = Number("secs");
                totlen = Number("totlen");
                repeat = Number("repeat");
                shuffle = Number("shuffle");
            }
            // "play" maps to 1, "pause" to 2, "stream" to 4 and "connecting" to 5; every other
            // state, including an empty one, maps to 3.
            UpdateDeviceState?.Invoke(state switch { "play" => 1, "pause" => 2, "stream" => 4, "connecting" => 5, _ => 3 });
            UpdateDeviceLine1?.Invoke(title1);
            UpdateDeviceLine2?.Invoke(title2);
            UpdateDeviceLine3?.Invoke(title3);
            UpdateDeviceUrl?.Invoke(image);
            UpdateDevicePosition?.Invoke((ushort)secs);
            UpdateDeviceLength?.Invoke((ushort)totlen);
            var volume = Number("volume");
            // A volume of -1 marks a fixed-volume output, and the level is then not sent. A
            // missing volume element reads as 0 and is sent as level 0.
            UpdateDeviceVolumeFixed?.Invoke((ushort)(volume == -1 ? 1 : 0));
            if (volume >= 0)
                UpdateDeviceVolume?.Invoke((ushort)volume);
            // Negative dB values pass through as two's complement, so -25 is sent as 65511.
            UpdateDeviceVolumeDb?.Invoke((ushort)(short)Number("db"));
            UpdateDeviceMute?.Invoke((ushort)Number("mute"));
            UpdateDeviceRepeat?.Invoke((ushort)repeat);
            UpdateDeviceShuffle?.Invoke((ushort)shuffle);
            // Name and icon are fetched on the first status and whenever syncStat changes. If
            // /SyncStatus fails, syncStat is left alone and the next status tries again.
            if (Text("syncStat") != syncStat)
                ReadSyncStatus(Text("syncStat"));
            PublishChanges();
        }

        private void ReadSyncStatus(string newSyncStat)
        {
            var sync = Get("/SyncStatus");
            if (sync?.Name != "SyncStatus")
                return;
            syncStat = newSyncStat;
            SpPlayerName = (string)sync.Attribute("name") ?? "";
            SpPlayerIconUrl = Absolute((string)sync.Attribute("icon") ?? "");
            UpdateDeviceInfo?.Invoke(1);
        }

        private string Absolute(string url) => url == "" ? "" : new Uri(new Uri(baseUrl), url).AbsoluteUri;

        private void CountPosition()
        {
            ushort position;
            lock (statusLock)
            {
                // Counts only while playing or streaming; the next Apply overwrites secs with the
                // player's own value.
                if (state != "play" && state != "stream")
                    return;
                position = (ushort)++secs;
            }
            UpdateDevicePosition?.Invoke(position);
        }
    }
}
