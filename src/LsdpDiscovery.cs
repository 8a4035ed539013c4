/*
 * Finds BluOS players on the local subnet with LSDP over UDP broadcast. The constructor works out
 * the subnet broadcast address from the adapter's IP and mask, binds a socket there on port 11430,
 * starts a receive thread and sends one query. Receive parses each incoming packet with Announced
 * and stores every player or zone it reports, keyed by address and port. Devices and Find read
 * whatever has been heard so far, and Query can be called again to prompt new announcements.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Crestron.SimplSharp;

namespace Ultamation.SimplSharp.BluOS
{
    public record LsdpDevice(string Name, IPAddress Address, int Port, string Model);

    public class LsdpDiscovery
    {
        private const int Port = 11430;
        private const int PlayerClass = 0x0001;
        private const int SecondaryZoneClass = 0x0003;
        /// <summary>
        /// A length byte of 6, the letters LSDP and the version byte 1.
        /// </summary>
        private static readonly byte[] Header = { 6, (byte)'L', (byte)'S', (byte)'D', (byte)'P', 1 };
        /// <summary>
        /// A 7-byte query message: length, type 'Q', a class count of 2, then classes 0x0001 and
        /// 0x0003 as big-endian 16-bit values.
        /// </summary>
        private static readonly byte[] PlayerQuery = { 7, (byte)'Q', 2, 0, PlayerClass, 0, SecondaryZoneClass };

        /// <summary>
        /// Keyed by "address:port", so each zone port of one host is a separate entry and a
        /// repeated announcement replaces the old one.
        /// </summary>
        private readonly ConcurrentDictionary<string, LsdpDevice> devices = new();
        private readonly UdpClient socket = new UdpClient { EnableBroadcast = true };
        private readonly IPEndPoint broadcast;

        public LsdpDiscovery(ushort adapter)
        {
            var address = Parameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS, adapter);
            var mask = Parameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_MASK, adapter);
            broadcast = new IPEndPoint(new IPAddress(address.Zip(mask, (a, m) => (byte)(a | ~m)).ToArray()), Port);
            socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Client.Bind(broadcast);
            new Thread(Receive) { IsBackground = true, Name = "LSDP" }.Start();
            Query();
        }

        /// <summary>
        /// A live view of the stored devices, filled by the receive thread.
        /// </summary>
        public ICollection<LsdpDevice> Devices => devices.Values;

        /// <summary>
        /// If two devices share a name, which one is returned depends on dictionary order.
        /// </summary>
        public LsdpDevice Find(string name) =>
            devices.Values.FirstOrDefault(device => string.Equals(device.Name, name, StringComparison.OrdinalIgnoreCase));

        public void Query() => socket.Send(Header.Concat(PlayerQuery).ToArray(), broadcast);

        private static byte[] Parameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET parameter, ushort adapter) =>
            IPAddress.Parse(CrestronEthernetHelper.GetEthernetParameter(parameter, (short)adapter)).GetAddressBytes();

        private void Receive()
        {
            var sender = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                try
                {
                    // A malformed packet throws out of Announced partway through, so no device
                    // from that packet is stored, not even one parsed before the error.
                    foreach (var device in Announced(socket.Receive(ref sender)))
                        devices[$"{device.Address}:{device.Port}"] = device;
                }
                catch (IndexOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
            }
        }

        private static List<LsdpDevice> Announced(byte[] packet)
        {
            var found = new List<LsdpDevice>();
            if (!packet.Take(Header.Length).SequenceEqual(Header))
                return found;
            // Each message starts with its own length byte. A zero length stops the loop, so
            // parsing can never stall on one offset.
            for (var message = Header.Length; message < packet.Length && packet[message] > 0; message += packet[message])
            {
                // Only announcement messages are read; any other type is skipped by its length.
                if (packet[message + 1] != 'A')
                    continue;
                var at = message + 2;
                // Skips one length-prefixed field after the type byte.
                at += 1 + packet[at];
                // The address is length-prefixed; a 4-byte field gives an IPv4 address, and a
                // length that does not match an address family throws ArgumentException.
                var address = new IPAddress(packet.AsSpan(at + 1, packet[at]));
                at += 1 + packet[at];
                for (var records = packet[at++]; records > 0; records--)
                {
                    // Every record starts with a big-endian 16-bit class, followed by a count of
                    // key/value text pairs.
                    var recordClass = packet[at] << 8 | packet[at + 1];
                    var text = new Dictionary<string, string>();
                    at += 2;
                    for (var pairs = packet[at++]; pairs > 0; pairs--)
                    {
                        var key = Text(packet, ref at);
                        text[key] = Text(packet, ref at);
                    }
                    // Only player and secondary-zone records with a numeric "port" are kept; a
                    // missing name or model becomes "".
                    if ((recordClass == PlayerClass || recordClass == SecondaryZoneClass) && int.TryParse(text.GetValueOrDefault("port"), out var port))
                        found.Add(new LsdpDevice(text.GetValueOrDefault("name", ""), address, port, text.GetValueOrDefault("model", "")));
                }
            }
            return found;
        }

        /// <summary>
        /// Reads one UTF-8 string prefixed by its byte length and moves the offset past it.
        /// </summary>
        private static string Text(byte[] packet, ref int at)
        {
            var text = Encoding.UTF8.GetString(packet, at + 1, packet[at]);
            at += 1 + packet[at];
            return text;
        }
    }
}
