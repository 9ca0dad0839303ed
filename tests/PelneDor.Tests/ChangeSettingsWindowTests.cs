/*
 * Checks that the Set IP settings button of ChangeSettingsWindow follows the validity of the IP
 * address, subnet mask and gateway boxes, reading Enabled after each edit of one box. The window
 * is built from a switch parsed from CalvetoSwitchTests.Reply(), a position and a list of
 * addresses, then shown before its controls are found by name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace PelneDor.Tests
{
    public class ChangeSettingsWindowTests
    {
        [Fact]
        public void SetNewIpSettingsIsEnabledOnlyForValidSettings()
        {
            CalvetoSwitch calveto = new CalvetoSwitch(CalvetoSwitchTests.Reply());
            List<IPAddress> ips = new List<IPAddress> { IPAddress.Parse("10.1.2.9") };
            using (ChangeSettingsWindow window = new ChangeSettingsWindow(calveto, new Point(400, 300), ips))
            {
                window.Show();
                // the validation labels count only while their tab shows
                Ui.Find<TabControl>(window, "tabs").SelectedIndex = 1;
                TextBox ip = Ui.Find<TextBox>(window, "txtIpAddr");
                TextBox mask = Ui.Find<TextBox>(window, "txtSubnetMask");
                TextBox gateway = Ui.Find<TextBox>(window, "txtDefGateway");
                Button setIpSettings = Ui.Find<Button>(window, "btnSetIpSettings");
                // The values filled in from the reply must already pass every check.
                Assert.True(setIpSettings.Enabled);

                ip.Text = "10.1.2.256";
                Assert.False(setIpSettings.Enabled);
                ip.Text = "10.1.2.9";
                Assert.False(setIpSettings.Enabled);
                ip.Text = "10.1.2.8";
                Assert.True(setIpSettings.Enabled);

                // The one bits of this mask do not run unbroken from the left, so it is refused.
                mask.Text = "255.0.255.0";
                Assert.False(setIpSettings.Enabled);
                // IPAddress.Parse refuses the space: the check must not throw
                mask.Text = "255.255.255.0 ";
                Assert.False(setIpSettings.Enabled);
                mask.Text = "255.255.255.0";
                Assert.True(setIpSettings.Enabled);

                gateway.Text = "10.1.3.1";
                Assert.False(setIpSettings.Enabled);
                // a leading zero would be read as octal, 10.1.2.8
                gateway.Text = "10.1.2.010";
                Assert.False(setIpSettings.Enabled);
                gateway.Text = "0.0.0.0";
                Assert.True(setIpSettings.Enabled);
            }
        }
    }
}
