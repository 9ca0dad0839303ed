/*
 * xUnit tests that build synthetic 454-byte search replies with Reply and check parsing,
 * rejection, the configure request layout, numeric IP sorting, subnet matching and row colouring.
 * The subnet and redraw tests rely on the host having an interface that carries 127.0.0.1. One
 * test flips the static DeveloperMode and must restore it for the others.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PelneDor.Tests
{
    public class CalvetoSwitchTests
    {
        /// <summary>
        /// A 454-byte search reply as shared/protocol.md lays it out.
        /// </summary>
        internal static byte[] Reply(ushort deviceType = 0xba00, ushort service = 257, int length = 454)
        {
            // Always built at full size, then cut or padded by Array.Resize, so length 453 drops
            // only the last byte.
            byte[] data = new byte[454];
            data[0] = 0x01;
            data[1] = 0xC6;
            data[2] = 1;
            data[3] = 2;
            // BitConverter writes in machine order, little-endian on usual hosts, so 0xba00 lands
            // as 0x00,0xba, the same two bytes the configure request test expects at offsets 8 and
            // 9.
            BitConverter.GetBytes(service).CopyTo(data, 4);
            BitConverter.GetBytes(deviceType).CopyTo(data, 8);
            // Expected back as "02:AB:00:00:00:0F".
            new byte[] { 0x02, 0xAB, 0, 0, 0, 0x0F }.CopyTo(data, 10);
            Encoding.ASCII.GetBytes("plant-switch").CopyTo(data, 16);
            // IP, mask, gateway and maintenance IP, four bytes each, then four serial bytes;
            // 0x03,0xE9 read big-endian is 1001, the digits in the expected SerialDevNo.
            new byte[] { 10, 1, 2, 3, 255, 255, 255, 0, 10, 1, 2, 254, 10, 1, 2, 4, 0, 0, 0x03, 0xE9 }.CopyTo(data, 272);
            Encoding.ASCII.GetBytes("V2.1.0").CopyTo(data, 292);
            // In C# "\0" is a single NUL, so this is "HW-03", a NUL, then "1001".
            Encoding.ASCII.GetBytes("HW-03\01001").CopyTo(data, 372);
            // The assertions below expect 1 to read as DHCP "Enabled" and 2 at offset 453 as
            // "Production firmware".
            data[452] = 1;
            data[453] = 2;
            Array.Resize(ref data, length);
            return data;
        }

        [Fact]
        public void ParsesEveryFieldOfASearchReply()
        {
            CalvetoSwitch calveto = new CalvetoSwitch(Reply());

            // The bytes 1 and 2 at offsets 2 and 3 give "1.2".
            Assert.Equal("1.2", calveto.Version);
            Assert.Equal("OK", calveto.Status);
            Assert.Equal("Field Switch 12 A + 4 AB ports, Zone 2", calveto.DeviceType);
            Assert.Equal("02:AB:00:00:00:0F", calveto.MacAddr);
            Assert.Equal("plant-switch", calveto.HostName);
            Assert.Equal("10.1.2.3", calveto.IpAddr);
            Assert.Equal("255.255.255.0", calveto.SubnetMask);
            Assert.Equal("10.1.2.254", calveto.DefGatewayAddr);
            Assert.Equal("10.1.2.4", calveto.MaintenanceIpAddr);
            Assert.Equal("V2.1.0", calveto.FirmwareVers);
            Assert.Equal("C", calveto.HardwareVers);
            Assert.Equal("SX1001", calveto.SerialDevNo);
            Assert.Equal("Enabled", calveto.UseDhcp);
            Assert.True(calveto.UseDhcpCode);
            Assert.Equal("Production firmware", calveto.FirmwareType);
        }

        [Fact]
        public void RejectsAReplyOfWrongLengthServiceOrDeviceType()
        {
            // Assert.Throws needs the exact type, so the unknown device type must throw a plain
            // Exception, not a subclass.
            Assert.Throws<ArgumentException>(() => new CalvetoSwitch(Reply(length: 453)));
            Assert.Throws<ArgumentException>(() => new CalvetoSwitch(Reply(service: 258)));
            Assert.Throws<Exception>(() => new CalvetoSwitch(Reply(deviceType: 0x1234)));

            // Static state; the finally restores it so later tests see the default.
            Constants.ConstParameter.DeveloperMode = true;
            try
            {
                Assert.Equal("", new CalvetoSwitch(Reply(deviceType: 0x1234)).DeviceType);
            }
            finally
            {
                Constants.ConstParameter.DeveloperMode = false;
            }
        }

        [Fact]
        public void ConvertToByteArrayWritesTheConfigureRequest()
        {
            CalvetoSwitch calveto = new CalvetoSwitch(Reply())
            {
                NewHostName = "renamed",
                NewIpAddr = "10.1.3.3",
                NewSubnetMask = "255.255.0.0",
                NewDefGatewayAddr = "10.1.0.1",
                Password = "secret",
                NewUseDhcp = false,
            };

            byte[] request = calveto.convertToByteArray();

            Assert.Equal(550, request.Length);
            // The configure header, the device-type bytes as the reply carried them, then the MAC.
            Assert.Equal(new byte[] { 0x02, 0x26, 0x00, 0x01, 0x01, 0x00, 0x02, 0x01, 0x00, 0xba, 0x02, 0xAB, 0, 0, 0, 0x0F }, request.Take(16));
            Assert.Equal("renamed", Encoding.ASCII.GetString(request, 16, 256).TrimEnd('\0'));
            // the maintenance IP and the serial bytes are the switch's own
            Assert.Equal(new byte[] { 10, 1, 3, 3, 255, 255, 0, 0, 10, 1, 0, 1, 10, 1, 2, 4, 0, 0, 0x03, 0xE9 }, request.Skip(272).Take(20));
            // The login name is written though the test never sets it.
            Assert.Equal("administrator", Encoding.ASCII.GetString(request, 292, 128).TrimEnd('\0'));
            Assert.Equal("secret", Encoding.ASCII.GetString(request, 420, 128).TrimEnd('\0'));
            // NewUseDhcp false gives zero here.
            Assert.Equal(new byte[] { 0, 0 }, request.Skip(548));
        }

        [Fact]
        public void SortByIpOrdersByNumericValue()
        {
            List<CalvetoSwitch> switches = new[] { "10.1.2.30", "9.200.0.1", "10.1.2.4" }
                .Select(ip => new CalvetoSwitch(Reply()) { IpAddr = ip })
                .ToList();

            switches.Sort(new SortByIp());

            Assert.Equal(new[] { "9.200.0.1", "10.1.2.4", "10.1.2.30" }, switches.Select(x => x.IpAddr));
        }

        /// <summary>
        /// First throws InvalidOperationException when no interface carries 127.0.0.1.
        /// </summary>
        private static Constants.Adapter loopbackAdapter()
        {
            return new Constants.Adapter(NetworkInterface.GetAllNetworkInterfaces()
                .First(n => n.GetIPProperties().GetIPv4AddressList().Contains(IPAddress.Loopback)));
        }

        [Fact]
        public void IsInSameSubnetRules()
        {
            Constants.Adapter adapter = loopbackAdapter();

            Assert.True(adapter.IsInSameSubnet("127.0.0.20", "255.0.0.0"));
            // the switch's own mask must place the adapter on its network too
            Assert.False(adapter.IsInSameSubnet("127.1.2.3", "255.255.255.0"));
            Assert.False(adapter.IsInSameSubnet("10.0.0.1", "255.0.0.0"));
            // An octet of 300 is not a valid address and must yield false, not an exception.
            Assert.False(adapter.IsInSameSubnet("127.0.0.300", "255.0.0.0"));
        }

        [Fact]
        public void RedrawJudgesAChangedIpAgainstTheAdaptersAgain()
        {
            // ResponseReceived is set, as searchSwitches does, so only the subnet decides the
            // colour.
            CalvetoSwitch calveto = new CalvetoSwitch(Reply()) { IpAddr = "127.0.0.20", SubnetMask = "255.0.0.0", ResponseReceived = true };
            calveto.Adapters = new List<Constants.Adapter> { loopbackAdapter() };
            DataGridViewRow row = new DataGridViewRow();
            // Twelve columns, the same count as MainWindow's grid.
            row.CreateCells(new DataGridView { ColumnCount = 12 });

            calveto.calvetoSwitchToRow(ref row);
            Assert.Equal(Color.White, row.DefaultCellStyle.BackColor);

            calveto.IpAddr = "10.0.0.20";
            calveto.calvetoSwitchToRow(ref row);
            Assert.False(calveto.SameSubnet);
            Assert.Equal(Color.Gray, row.DefaultCellStyle.BackColor);
        }
    }
}
