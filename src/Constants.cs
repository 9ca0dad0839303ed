/*
 * Collects helpers shared across the program. Adapter reads one interface's IPv4 addresses and
 * masks, and the search uses them both to pick a source address and to judge each switch. Three
 * message-box helpers report to the user. ConstParameter holds the header bytes that requests are
 * built from, the broadcast endpoint, the DeveloperMode switch and the device-type name table.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace PelneDor
{
    public static class Constants
    {
        /// <summary>
        /// One network adapter with its IPv4 addresses and, at the same index, their subnet masks.
        /// </summary>
        public class Adapter
        {
            /// <summary>
            /// Filled once by the constructor; searchSwitches drops adapters whose ipAddresses is
            /// empty and only ever sends from entry 0.
            /// </summary>
            public List<IPAddress> ipAddresses;
            public List<IPAddress> subnets;

            public Adapter(NetworkInterface networkInterface)
            {
                networkInterface.GetIPProperties().GetIPv4AddressSubnetList(out ipAddresses, out subnets);
            }
        }

        public static void Error(string text)
        {
            MessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Message(string text)
        {
            MessageBox.Show(text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Unlike Error and Message, this one returns the button pressed, so callers can go on only
        /// on OK.
        /// </summary>
        public static DialogResult Warning(string text)
        {
            return MessageBox.Show(text, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

        public static class ConstParameter
        {
            /// <summary>
            /// Requests are assembled as Length, ResponseType, Version, Service; the search request
            /// in searchAdapter is exactly these four pairs, 8 bytes, matching its LengthBytes
            /// 0x00,0x08 read big-endian.
            /// </summary>
            public static readonly byte[] VersionBytes = { 0x01, 0x00 };

            public static class SearchRequest
            {
                public static readonly byte[] LengthBytes = { 0x00, 0x08 };
                public static readonly byte[] ResponseTypeBytes = { 0x00, 0x01 };
                public static readonly byte[] ServiceBytes = { 0x01, 0x01 };
            }

            public static class ConfigureRequest
            {
                /// <summary>
                /// Read big-endian 0x0226 is 550, the request length the tests expect from
                /// convertToByteArray.
                /// </summary>
                public static readonly byte[] LengthBytes = { 0x02, 0x26 };
                public static readonly byte[] ResponseTypeBytes = { 0x00, 0x01 };
                public static readonly byte[] ServiceBytes = { 0x02, 0x01 };
            }

            /// <summary>
            /// UDP port 2355 at the address in CALVETO_BROADCAST_ADDRESS, or 255.255.255.255 when
            /// it is unset.
            /// </summary>
            public static IPEndPoint CalvetoBroadcastEndpoint
            {
                // Built anew on every read, so a changed variable counts at the next search; a
                // value that is not an IP address makes IPAddress.Parse throw FormatException.
                get => new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("CALVETO_BROADCAST_ADDRESS") ?? "255.255.255.255"), 2355);
            }

            /// <summary>
            /// Static and mutable; the tests show that when true, a reply with an unlisted device
            /// type is accepted with an empty DeviceType instead of throwing.
            /// </summary>
            public static bool DeveloperMode = false;

            /// <summary>
            /// Keys are the device-type numbers carried in replies; a number missing here makes
            /// CalvetoSwitch reject the reply unless DeveloperMode is set.
            /// </summary>
            private static readonly Dictionary<ushort, string> deviceTypeNames = new Dictionary<ushort, string>
            {
                { 0xba00, "Field Switch 12 A + 4 AB ports, Zone 2" },
                { 0xca00, "Field Switch 16 A+PA ports, Zone 2" },
                { 0xcc00, "Field Switch 12 A + 4 AB ports, Zone 1" },
                { 0xcd00, "Field Switch 16 A+PA ports, Zone 1" },
                { 0xec00, "Rail Switch 8 B+PA ports, Zone 2" },
                { 0xed00, "Rail Switch 16 B+PA ports, Zone 2" },
                { 0xee00, "Rail Switch 24 B+PA ports Zone 2" },
                { 0xef00, "Rail Switch 8 C+PA ports, Zone 2" },
                { 0xf000, "Rail Switch 16 C+PA ports, Zone 2" },
                { 0xf100, "Rail Switch 24 C+PA ports, Zone 2" },
                { 0xf200, "Rail Switch 8 B ports, Zone 2" },
                { 0xf300, "Rail Switch 16 B ports, Zone 2" },
                { 0xf400, "Rail Switch 24 B ports, Zone 2" },
                { 0xf500, "Rail Switch 8 C ports, Zone 2" },
                { 0xf600, "Rail Switch 16 C ports, Zone 2" },
                { 0xf700, "Rail Switch 24 C ports, Zone 2" },
            };

            /// <summary>
            /// For an unlisted number this returns false and leaves deviceType null, as
            /// Dictionary.TryGetValue does.
            /// </summary>
            public static bool TryGetDeviceTypeName(ushort deviceTypeNo, out string deviceType)
            {
                return deviceTypeNames.TryGetValue(deviceTypeNo, out deviceType);
            }
        }
    }
}
