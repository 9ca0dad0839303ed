/*
 * Sends configureDeviceRequest for switches found by MainWindow.searchSwitches, with the StandIn
 * class fixture shared by every test. Each test then checks the fields left on the CalvetoSwitch,
 * the strings returned by Ui.CloseMessageBoxes (empty on success, "Error" on failure) and, where
 * it matters, what a fresh search reports. Every test uses its own MAC, except the no-reply test,
 * which only retargets its local object and so changes nothing stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Xunit;

namespace PelneDor.Tests
{
    /// <summary>
    /// Configure requests against the stand-in, as ChangeSettingsWindow sends them. Each test
    /// takes its own switch, since the stand-in keeps every change.
    /// </summary>
    public class ConfigureTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// Single throws unless exactly one found switch has this MAC.
        /// </summary>
        private static CalvetoSwitch search(string macAddr)
        {
            return MainWindow.searchSwitches().Single(x => x.MacAddr == macAddr);
        }

        [Fact]
        public void NewHostNameReachesTheSwitch()
        {
            CalvetoSwitch calveto = search("02:00:00:00:00:01");
            calveto.CheckPassword = true;
            calveto.NewHostName = "north-renamed";

            Assert.Empty(Ui.CloseMessageBoxes(calveto.configureDeviceRequest));
            Assert.True(calveto.ResponseReceived);
            Assert.Equal(0, calveto.StatusErrorCode);
            Assert.Equal("", calveto.TransmissionErrors);
            // The name is read back through a new search, so the check reaches what the switch
            // stored and not the local object.
            Assert.Equal("north-renamed", search("02:00:00:00:00:01").HostName);
        }

        [Fact]
        public void NewIpSettingsReachTheSwitch()
        {
            CalvetoSwitch calveto = search("02:00:00:00:00:02");
            calveto.CheckPassword = true;
            calveto.NewIpAddr = "127.2.0.5";
            calveto.NewSubnetMask = "255.255.0.0";
            calveto.NewDefGatewayAddr = "127.2.0.1";
            calveto.NewUseDhcp = true;

            Assert.Empty(Ui.CloseMessageBoxes(calveto.configureDeviceRequest));
            Assert.Equal(0, calveto.StatusErrorCode);
            Assert.Equal("", calveto.TransmissionErrors);
            CalvetoSwitch found = search("02:00:00:00:00:02");
            // what was not set stays as it was
            Assert.Equal(new[] { "rail-switch-east", "127.2.0.5", "255.255.0.0", "127.2.0.1", "127.0.0.21", "Enabled" },
                new[] { found.HostName, found.IpAddr, found.SubnetMask, found.DefGatewayAddr, found.MaintenanceIpAddr, found.UseDhcp });
        }

        [Fact]
        public void WrongPasswordIsRefusedAndChangesNothing()
        {
            CalvetoSwitch calveto = search("02:00:00:00:00:03");
            calveto.Password = "wrong";
            calveto.NewHostName = "west-renamed";

            List<string> boxes = Ui.CloseMessageBoxes(calveto.configureDeviceRequest);

            Assert.Equal(new[] { "Error" }, boxes);
            // The refused request leaves StatusErrorCode at 0x0200 and the host name unchanged
            // both on the local object and on the switch.
            Assert.Equal(0x0200, calveto.StatusErrorCode);
            Assert.Equal("rail-switch-west", calveto.HostName);
            Assert.Equal("rail-switch-west", search("02:00:00:00:00:03").HostName);
        }

        [Fact]
        public void NoReplyLeavesResponseReceivedFalse()
        {
            CalvetoSwitch calveto = search("02:00:00:00:00:04");
            // no switch answers to this MAC
            calveto.MacAddr = "02:00:00:00:00:99";

            List<string> boxes = Ui.CloseMessageBoxes(calveto.configureDeviceRequest);

            Assert.Equal(new[] { "Error" }, boxes);
            // An unanswered request leaves ResponseReceived false as well as showing an error.
            Assert.False(calveto.ResponseReceived);
        }

        [Fact]
        public void AnAdapterThatFailsHidesNoReply()
        {
            CalvetoSwitch calveto = search("02:00:00:00:00:04");
            calveto.CheckPassword = true;
            // it fails at once, long before the loopback adapter's reply
            calveto.Adapters.Insert(0, new Constants.Adapter(NetworkInterface.GetAllNetworkInterfaces()[0]) { ipAddresses = new List<IPAddress>() });

            // The request still succeeds, because the loopback adapter behind the failing one
            // answers, so a failing adapter neither raises a box nor clears ResponseReceived.
            Assert.Empty(Ui.CloseMessageBoxes(calveto.configureDeviceRequest));
            Assert.True(calveto.ResponseReceived);

            // With no adapters nothing answers, so the same object now gets an error and
            // ResponseReceived turns false after the previous call set it true.
            calveto.Adapters.Clear();
            Assert.Equal(new[] { "Error" }, Ui.CloseMessageBoxes(calveto.configureDeviceRequest));
            Assert.False(calveto.ResponseReceived);
        }
    }
}
