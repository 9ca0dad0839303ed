/*
 * Dialog that shows one CalvetoSwitch's identity and lets the user change its host name and IPv4
 * settings. updateData copies the switch's current values into the controls. Each text change runs
 * a validator that shows or hides a red warning label, and checkSetIpEnabled turns those labels
 * into the IP button's enabled state. Both set buttons ask the user to confirm a reboot, write the
 * New* properties on the switch and call configureDeviceRequest. When a response arrives they
 * reload the form and highlight the fields named by StatusErrorCode. Label visibility is the state
 * shared between validation and the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace PelneDor
{
    internal class ChangeSettingsWindow : Form
    {
        private readonly CalvetoSwitch _calvetoSwitch;
        /// <summary>
        /// Addresses that txtIpAddr_TextChanged checks the IP field against, through
        /// IPAddressExtensions.IsIpAvailable, to decide whether to show the collision label.
        /// </summary>
        private readonly List<IPAddress> _ips;

        private IContainer components;
        private Label lblSecurity;
        private BackgroundWorker backgroundWorker1;
        private BackgroundWorker backgroundWorker2;
        private Timer refreshTimer;
        private TabPage ipSettings;
        private TextBox txtHostName;
        private TextBox txtSubnetMask;
        private TextBox txtDefGateway;
        private TextBox txtIpAddr;
        private Label lblGatewayNotValid;
        private Label lblSubnetNotValid;
        private Label lblIpNotValid;
        private ComboBox cmbUseDhcp;
        private Label lblUseDhcpHeader;
        private Label lblDefGatewayHeader;
        private Label lblSubnetHeader;
        private Label lblIpHeader;
        private TabPage general;
        private Label lblHostNameNotValid;
        private Button btnWebserver;
        private Label lblHostNameHeader;
        private TabControl tabs;
        private Button btnSetHostName;
        private Button btnSetIpSettings;
        private Label lblIpAddrCollision;
        private Label lblMacAddrHeader;
        private Label lblDeviceType;
        private Label lblDeviceTypeHeader;
        private Label lblSerialDevNoHeader;
        private Label lblSerialDevNo;
        private Label lblMacAddr;
        private Label lblWebserverNotAccessible;
        private ToolTip toolTipNotValid;

        /// <summary>
        /// Setting the text fields in updateData raises their TextChanged handlers, so the
        /// validation labels and both set buttons get their first state here. _calvetoSwitch and _ips
        /// must be assigned before updateData runs.
        /// </summary>
        public ChangeSettingsWindow(CalvetoSwitch calvetoSwitch, Point location, List<IPAddress> ips)
        {
            // Must run first: it creates the controls and attaches the TextChanged and
            // SelectedIndexChanged handlers that updateData relies on.
            InitializeComponent();

            // Set Height and Width
            Width = (int)RegEdit.Read("ChangeSettingsWindow Width", Width);
            Height = (int)RegEdit.Read("ChangeSettingsWindow Height", Height);

            // StartPosition is Manual in InitializeComponent, so Windows Forms keeps the position
            // set here rather than choosing its own.
            this.setCenter(location);
            _calvetoSwitch = calvetoSwitch;
            _ips = ips;
            Text = "Selected CALVETO-Switch: " + _calvetoSwitch.HostName;
            updateData();
        }

        /// <summary>
        /// Reloads every control from _calvetoSwitch, both at construction and after each answered
        /// configure request. Its text assignments re-run the validators for any field whose text
        /// changes.
        /// </summary>
        private void updateData()
        {
            txtHostName.Text = _calvetoSwitch.HostName;
            lblDeviceType.Text = _calvetoSwitch.DeviceType;
            lblMacAddr.Text = _calvetoSwitch.MacAddr;
            lblSerialDevNo.Text = _calvetoSwitch.SerialDevNo;

            // evaluate webserver accessibility
            if (_calvetoSwitch.SameSubnet)
            {
                // The webserver button is usable only when the switch reports SameSubnet.
                // Otherwise it is disabled and the hint label explains why.
                btnWebserver.Enabled = true;
                lblWebserverNotAccessible.Visible = false;
            }
            else
            {
                btnWebserver.Enabled = false;
                lblWebserverNotAccessible.Visible = true;
            }

            txtIpAddr.Text = _calvetoSwitch.IpAddr;
            txtSubnetMask.Text = _calvetoSwitch.SubnetMask;
            txtDefGateway.Text = _calvetoSwitch.DefGatewayAddr;
            // Index 0 is the static entry and index 1 the DHCP entry, matching the order of
            // cmbUseDhcp.Items.
            if (!_calvetoSwitch.UseDhcpCode)
                cmbUseDhcp.SelectedIndex = 0;
            else
                cmbUseDhcp.SelectedIndex = 1;
        }

        /// <summary>
        /// All three checks must pass: CheckHostName must recognise the text, the text must be at
        /// most 255 characters, and the regex allows only letters, digits, dots, hyphens and
        /// spaces, with at least one character. For example "switch-01.local" enables the button,
        /// while "sw_1" fails the regex.
        /// </summary>
        private void txtHostName_TextChanged(object sender, EventArgs e)
        {
            if (Uri.CheckHostName(txtHostName.Text) != UriHostNameType.Unknown &&
                txtHostName.Text.Length <= 255 &&
                Regex.IsMatch(txtHostName.Text, @"^[a-z A-Z 0-9 \. \-]+$"))
            {
                lblHostNameNotValid.Visible = false;
                btnSetHostName.Enabled = true;
            }
            else
            {
                lblHostNameNotValid.Visible = true;
                btnSetHostName.Enabled = false;
            }
        }

        private void btnSetHostName_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the reboot warning is open, and Cancel restores it.
            btnSetHostName.Enabled = false;
            if (Constants.Warning("The device needs to reboot in order to set the new values. \nDo you still want to continue?") == DialogResult.Cancel)
            {
                btnSetHostName.Enabled = true;
                return;
            }

            _calvetoSwitch.NewHostName = txtHostName.Text;
            _calvetoSwitch.configureDeviceRequest();
            // Without a response the method returns without reloading the form.
            if (!_calvetoSwitch.ResponseReceived)
            {
                return;
            }

            updateData();

            // Runs only after the reload. Code 6144 shows the host name label and turns the field
            // red; any other code leaves the reloaded form as it is.
            if (_calvetoSwitch.StatusErrorCode != 0 || !_calvetoSwitch.ChangedSettings)
            {
                switch (_calvetoSwitch.StatusErrorCode)
                {
                    case 6144:
                        lblHostNameNotValid.Visible = true;
                        txtHostName.ForeColor = Color.Red;
                        break;
                }
            }
        }

        private void btnWebserver_Click(object sender, EventArgs e)
        {
            openWebserver(_calvetoSwitch.IpAddr);
        }

        internal static void openWebserver(string ipAddr)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                { FileName = "http://" + ipAddr, UseShellExecute = true });
            }
            catch
            {
                Constants.Error("Error occured while opening webserver.");
            }
        }

        /// <summary>
        /// Checks the IP field, then the gateway again, since a new IP can leave the gateway
        /// outside its subnet.
        /// </summary>
        private void txtIpAddr_TextChanged(object sender, EventArgs e)
        {
            var ipIsValid = ValidateIPv4(txtIpAddr.Text);
            lblIpNotValid.Visible = !ipIsValid;

            var ipIsFree = IPAddressExtensions.IsIpAvailable(_ips, txtIpAddr.Text);
            lblIpAddrCollision.Visible = !ipIsFree;

            txtDefGateway_TextChanged(sender, e);

            checkSetIpEnabled();
        }

        private void txtSubnetMask_TextChanged(object sender, EventArgs e)
        {
            var subnetIsValid = ValidateSubnetMask(txtSubnetMask.Text);

            lblSubnetNotValid.Visible = !subnetIsValid;

            // also check default gateway again because changed Subnet mask could lead to invalid gateway
            txtDefGateway_TextChanged(sender, e);

            checkSetIpEnabled();
        }

        /// <summary>
        /// Called directly by the IP and mask handlers as well as by its own TextChanged, because
        /// its result depends on all three fields. Thanks to the &amp;&amp; short-circuit,
        /// IPAddress.Parse only receives text that ValidateIPv4 accepted.
        /// </summary>
        private void txtDefGateway_TextChanged(object sender, EventArgs e)
        {
            // it is valid if it is 0.0.0.0 or if it matches ip and subnet
            if (ValidateIPv4(txtDefGateway.Text) && (IPAddress.Parse(txtDefGateway.Text).IsInSameSubnet(txtIpAddr.Text, txtSubnetMask.Text) || txtDefGateway.Text == "0.0.0.0"))
            {
                lblGatewayNotValid.Visible = false;
            }
            else
            {
                lblGatewayNotValid.Visible = true;
            }

            checkSetIpEnabled();
        }

        /// <summary>
        /// The DHCP choice has no validity rule of its own, so this handler only recomputes the
        /// button state.
        /// </summary>
        private void cmbUseDhcp_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkSetIpEnabled();
        }

        /// <summary>
        /// The button state comes only from the four warning labels, so each validator must set its
        /// label before calling this method.
        /// </summary>
        private void checkSetIpEnabled()
        {
            if (lblIpNotValid.Visible || lblIpAddrCollision.Visible || lblSubnetNotValid.Visible || lblGatewayNotValid.Visible)
            {
                btnSetIpSettings.Enabled = false;
            }
            else
            {
                btnSetIpSettings.Enabled = true;
            }
        }

        private void btnSetIpSettings_Click(object sender, EventArgs e)
        {
            btnSetIpSettings.Enabled = false;
            if (Constants.Warning("The device needs to reboot in order to set the new values. \nDo you still want to continue?") == DialogResult.Cancel)
            {
                btnSetIpSettings.Enabled = true;
                return;
            }

            // The mask and gateway are stored as IPAddress.ToString of the parsed text. The IP is
            // stored as the ToString of whatever ParseDecimal returns.
            var ipAddr = txtIpAddr.Text.ParseDecimal();
            _calvetoSwitch.NewIpAddr = ipAddr.ToString();
            var subnetMask = IPAddress.Parse(txtSubnetMask.Text);
            _calvetoSwitch.NewSubnetMask = subnetMask.ToString();
            var defGateway = IPAddress.Parse(txtDefGateway.Text);
            _calvetoSwitch.NewDefGatewayAddr = defGateway.ToString();
            // Index 0, the static entry, sends NewUseDhcp false; any other index sends true.
            if (cmbUseDhcp.SelectedIndex == 0)
            {
                _calvetoSwitch.NewUseDhcp = false;
            }
            else
            {
                _calvetoSwitch.NewUseDhcp = true;
            }

            _calvetoSwitch.configureDeviceRequest();
            if (!_calvetoSwitch.ResponseReceived)
            {
                return;
            }

            updateData();

            // After the reload, each listed StatusErrorCode turns its field red and, in most
            // cases, shows its warning label. An unlisted code, including 0, changes nothing more.
            switch (_calvetoSwitch.StatusErrorCode)
            {
                case 4096:
                    lblIpNotValid.Visible = true;
                    txtIpAddr.ForeColor = Color.Red;
                    break;
                case 4352:
                    lblSubnetNotValid.Visible = true;
                    txtSubnetMask.ForeColor = Color.Red;
                    break;
                case 4608:
                    txtIpAddr.ForeColor = Color.Red;
                    txtDefGateway.ForeColor = Color.Red;
                    break;
                case 4864:
                    lblGatewayNotValid.Visible = true;
                    txtDefGateway.ForeColor = Color.Red;
                    break;
                case 5632:
                    lblIpAddrCollision.Visible = true;
                    txtIpAddr.ForeColor = Color.Red;
                    break;
            }
        }

        /// <summary>
        /// Used for the IP and gateway fields and, through ValidateSubnetMask, for the mask, so
        /// these rules apply to all three fields.
        /// </summary>
        private bool ValidateIPv4(string ipString)
        {
            if (String.IsNullOrWhiteSpace(ipString))
            {
                return false;
            }

            // An address needs exactly four dot-separated parts, each parsing as a byte (0–255).
            // "1.2.3" and "1..2.3" are rejected. Each part is plain digits with no leading zero,
            // since IPAddress.Parse reads "010" as octal and throws on "08", spaces or signs.
            string[] splitValues = ipString.Split('.');
            if (splitValues.Length != 4)
            {
                return false;
            }

            return splitValues.All(r => byte.TryParse(r, NumberStyles.None, CultureInfo.InvariantCulture, out _) && (r.Length == 1 || r[0] != '0'));
        }

        private bool ValidateSubnetMask(string subnetMask)
        {
            if (!ValidateIPv4(subnetMask))
            {
                return false;
            }

            var addressBytes = System.Net.IPAddress.Parse(subnetMask).GetAddressBytes();
            if (addressBytes.Length != 4)
            {
                return false;
            }

            // NetworkToHostOrder puts the first octet in the integer's high byte, so the leftmost
            // binary digit is that octet's top bit.
            var mBits = System.Convert.ToString(
                System.Net.IPAddress.NetworkToHostOrder(
                    System.BitConverter.ToInt32(addressBytes, 0)), 2);
            int lastIndexOfOne = mBits.LastIndexOf('1');
            if (mBits.IndexOf('0') < lastIndexOfOne)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// components owns refreshTimer and toolTipNotValid, both created with it in
        /// InitializeComponent, so disposing components releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the General and IP settings tabs at the same size and location inside tabs. It
        /// starts every warning label hidden and attaches the handlers that the constructor's
        /// updateData call triggers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeSettingsWindow));
            this.lblSecurity = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.ipSettings = new System.Windows.Forms.TabPage();
            this.lblIpAddrCollision = new System.Windows.Forms.Label();
            this.btnSetIpSettings = new System.Windows.Forms.Button();
            this.txtSubnetMask = new System.Windows.Forms.TextBox();
            this.txtDefGateway = new System.Windows.Forms.TextBox();
            this.txtIpAddr = new System.Windows.Forms.TextBox();
            this.lblGatewayNotValid = new System.Windows.Forms.Label();
            this.lblSubnetNotValid = new System.Windows.Forms.Label();
            this.lblIpNotValid = new System.Windows.Forms.Label();
            this.cmbUseDhcp = new System.Windows.Forms.ComboBox();
            this.lblUseDhcpHeader = new System.Windows.Forms.Label();
            this.lblDefGatewayHeader = new System.Windows.Forms.Label();
            this.lblSubnetHeader = new System.Windows.Forms.Label();
            this.lblIpHeader = new System.Windows.Forms.Label();
            this.general = new System.Windows.Forms.TabPage();
            this.lblWebserverNotAccessible = new System.Windows.Forms.Label();
            this.lblSerialDevNo = new System.Windows.Forms.Label();
            this.lblMacAddr = new System.Windows.Forms.Label();
            this.lblSerialDevNoHeader = new System.Windows.Forms.Label();
            this.lblMacAddrHeader = new System.Windows.Forms.Label();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.lblDeviceTypeHeader = new System.Windows.Forms.Label();
            this.lblHostNameNotValid = new System.Windows.Forms.Label();
            this.btnSetHostName = new System.Windows.Forms.Button();
            this.btnWebserver = new System.Windows.Forms.Button();
            this.txtHostName = new System.Windows.Forms.TextBox();
            this.lblHostNameHeader = new System.Windows.Forms.Label();
            this.tabs = new System.Windows.Forms.TabControl();
            this.toolTipNotValid = new System.Windows.Forms.ToolTip(this.components);
            this.ipSettings.SuspendLayout();
            this.general.SuspendLayout();
            this.tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSecurity
            // 
            this.lblSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSecurity.AutoSize = true;
            this.lblSecurity.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblSecurity.ForeColor = System.Drawing.Color.Red;
            this.lblSecurity.Location = new System.Drawing.Point(4, 438);
            this.lblSecurity.Name = "lblSecurity";
            this.lblSecurity.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblSecurity.Size = new System.Drawing.Size(191, 30);
            this.lblSecurity.TabIndex = 5;
            this.lblSecurity.Text = "Security Hint!  \r\nUse for authorized personal only!";
            this.lblSecurity.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = true;
            this.refreshTimer.Interval = 3000;
            // 
            // ipSettings
            // 
            this.ipSettings.AutoScroll = true;
            this.ipSettings.BackColor = System.Drawing.SystemColors.Control;
            this.ipSettings.Controls.Add(this.lblIpAddrCollision);
            this.ipSettings.Controls.Add(this.btnSetIpSettings);
            this.ipSettings.Controls.Add(this.txtSubnetMask);
            this.ipSettings.Controls.Add(this.txtDefGateway);
            this.ipSettings.Controls.Add(this.txtIpAddr);
            this.ipSettings.Controls.Add(this.lblGatewayNotValid);
            this.ipSettings.Controls.Add(this.lblSubnetNotValid);
            this.ipSettings.Controls.Add(this.lblIpNotValid);
            this.ipSettings.Controls.Add(this.cmbUseDhcp);
            this.ipSettings.Controls.Add(this.lblUseDhcpHeader);
            this.ipSettings.Controls.Add(this.lblDefGatewayHeader);
            this.ipSettings.Controls.Add(this.lblSubnetHeader);
            this.ipSettings.Controls.Add(this.lblIpHeader);
            this.ipSettings.Location = new System.Drawing.Point(4, 27);
            this.ipSettings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ipSettings.Name = "ipSettings";
            this.ipSettings.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ipSettings.Size = new System.Drawing.Size(411, 403);
            this.ipSettings.TabIndex = 0;
            this.ipSettings.Text = "IP settings";
            // 
            // lblIpAddrCollision
            // 
            this.lblIpAddrCollision.AutoSize = true;
            this.lblIpAddrCollision.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblIpAddrCollision.ForeColor = System.Drawing.Color.Red;
            this.lblIpAddrCollision.Location = new System.Drawing.Point(257, 57);
            this.lblIpAddrCollision.Name = "lblIpAddrCollision";
            this.lblIpAddrCollision.Size = new System.Drawing.Size(99, 15);
            this.lblIpAddrCollision.TabIndex = 34;
            this.lblIpAddrCollision.Text = "IP-Addr. collision";
            this.toolTipNotValid.SetToolTip(this.lblIpAddrCollision, "IP-Address already used in network");
            this.lblIpAddrCollision.Visible = false;
            // 
            // btnSetIpSettings
            // 
            this.btnSetIpSettings.Location = new System.Drawing.Point(158, 253);
            this.btnSetIpSettings.Name = "btnSetIpSettings";
            this.btnSetIpSettings.Size = new System.Drawing.Size(201, 34);
            this.btnSetIpSettings.TabIndex = 30;
            this.btnSetIpSettings.Text = "Set new IP settings";
            this.btnSetIpSettings.UseVisualStyleBackColor = true;
            this.btnSetIpSettings.Click += new System.EventHandler(this.btnSetIpSettings_Click);
            // 
            // txtSubnetMask
            // 
            this.txtSubnetMask.Location = new System.Drawing.Point(155, 81);
            this.txtSubnetMask.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtSubnetMask.Name = "txtSubnetMask";
            this.txtSubnetMask.Size = new System.Drawing.Size(201, 23);
            this.txtSubnetMask.TabIndex = 21;
            this.txtSubnetMask.TextChanged += new System.EventHandler(this.txtSubnetMask_TextChanged);
            // 
            // txtDefGateway
            // 
            this.txtDefGateway.Location = new System.Drawing.Point(155, 130);
            this.txtDefGateway.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtDefGateway.Name = "txtDefGateway";
            this.txtDefGateway.Size = new System.Drawing.Size(201, 23);
            this.txtDefGateway.TabIndex = 22;
            this.txtDefGateway.TextChanged += new System.EventHandler(this.txtDefGateway_TextChanged);
            // 
            // txtIpAddr
            // 
            this.txtIpAddr.Location = new System.Drawing.Point(155, 32);
            this.txtIpAddr.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtIpAddr.Name = "txtIpAddr";
            this.txtIpAddr.Size = new System.Drawing.Size(201, 23);
            this.txtIpAddr.TabIndex = 20;
            this.txtIpAddr.TextChanged += new System.EventHandler(this.txtIpAddr_TextChanged);
            // 
            // lblGatewayNotValid
            // 
            this.lblGatewayNotValid.AutoSize = true;
            this.lblGatewayNotValid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblGatewayNotValid.ForeColor = System.Drawing.Color.Red;
            this.lblGatewayNotValid.Location = new System.Drawing.Point(155, 155);
            this.lblGatewayNotValid.Name = "lblGatewayNotValid";
            this.lblGatewayNotValid.Size = new System.Drawing.Size(181, 15);
            this.lblGatewayNotValid.TabIndex = 25;
            this.lblGatewayNotValid.Text = "invalid default gateway address";
            this.toolTipNotValid.SetToolTip(this.lblGatewayNotValid, "Default-Gateway-IP-Address must be in IPv4 format:\r\ne.g. 192.0.2.155\r\n-> 4 Numbers (0...255) divided by '.'\r\n-> no leading zeros\r\n& match subnet mask");
            this.lblGatewayNotValid.Visible = false;
            // 
            // lblSubnetNotValid
            // 
            this.lblSubnetNotValid.AutoSize = true;
            this.lblSubnetNotValid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblSubnetNotValid.ForeColor = System.Drawing.Color.Red;
            this.lblSubnetNotValid.Location = new System.Drawing.Point(155, 106);
            this.lblSubnetNotValid.Name = "lblSubnetNotValid";
            this.lblSubnetNotValid.Size = new System.Drawing.Size(116, 15);
            this.lblSubnetNotValid.TabIndex = 24;
            this.lblSubnetNotValid.Text = "invalid subnet mask";
            this.toolTipNotValid.SetToolTip(this.lblSubnetNotValid, resources.GetString("lblSubnetNotValid.ToolTip"));
            this.lblSubnetNotValid.Visible = false;
            // 
            // lblIpNotValid
            // 
            this.lblIpNotValid.AutoSize = true;
            this.lblIpNotValid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblIpNotValid.ForeColor = System.Drawing.Color.Red;
            this.lblIpNotValid.Location = new System.Drawing.Point(155, 57);
            this.lblIpNotValid.Name = "lblIpNotValid";
            this.lblIpNotValid.Size = new System.Drawing.Size(106, 15);
            this.lblIpNotValid.TabIndex = 23;
            this.lblIpNotValid.Text = "invalid IP-Address";
            this.toolTipNotValid.SetToolTip(this.lblIpNotValid, "IP-Address must be in IPv4 format:\r\ne.g. 192.0.2.155\r\n-> 4 Numbers (0...255) divided by '.'\r\n-> no leading zeros");
            this.lblIpNotValid.Visible = false;
            // 
            // cmbUseDhcp
            // 
            this.cmbUseDhcp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUseDhcp.FormattingEnabled = true;
            this.cmbUseDhcp.Items.AddRange(new object[] {
            "Disabled -> static IP-Address",
            "Enabled -> DHCP IP-Address"});
            this.cmbUseDhcp.Location = new System.Drawing.Point(155, 183);
            this.cmbUseDhcp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbUseDhcp.Name = "cmbUseDhcp";
            this.cmbUseDhcp.Size = new System.Drawing.Size(201, 23);
            this.cmbUseDhcp.TabIndex = 23;
            this.cmbUseDhcp.SelectedIndexChanged += new System.EventHandler(this.cmbUseDhcp_SelectedIndexChanged);
            // 
            // lblUseDhcpHeader
            // 
            this.lblUseDhcpHeader.AutoSize = true;
            this.lblUseDhcpHeader.Location = new System.Drawing.Point(11, 186);
            this.lblUseDhcpHeader.Name = "lblUseDhcpHeader";
            this.lblUseDhcpHeader.Size = new System.Drawing.Size(100, 15);
            this.lblUseDhcpHeader.TabIndex = 19;
            this.lblUseDhcpHeader.Text = "IP DHCP Support:";
            // 
            // lblDefGatewayHeader
            // 
            this.lblDefGatewayHeader.AutoSize = true;
            this.lblDefGatewayHeader.Location = new System.Drawing.Point(11, 133);
            this.lblDefGatewayHeader.Name = "lblDefGatewayHeader";
            this.lblDefGatewayHeader.Size = new System.Drawing.Size(95, 15);
            this.lblDefGatewayHeader.TabIndex = 15;
            this.lblDefGatewayHeader.Text = "Default gateway:";
            // 
            // lblSubnetHeader
            // 
            this.lblSubnetHeader.AutoSize = true;
            this.lblSubnetHeader.Location = new System.Drawing.Point(11, 84);
            this.lblSubnetHeader.Name = "lblSubnetHeader";
            this.lblSubnetHeader.Size = new System.Drawing.Size(78, 15);
            this.lblSubnetHeader.TabIndex = 14;
            this.lblSubnetHeader.Text = "Subnet mask:";
            // 
            // lblIpHeader
            // 
            this.lblIpHeader.AutoSize = true;
            this.lblIpHeader.Location = new System.Drawing.Point(11, 35);
            this.lblIpHeader.Name = "lblIpHeader";
            this.lblIpHeader.Size = new System.Drawing.Size(67, 15);
            this.lblIpHeader.TabIndex = 13;
            this.lblIpHeader.Text = "IP-Address:";
            // 
            // general
            // 
            this.general.AutoScroll = true;
            this.general.Controls.Add(this.lblWebserverNotAccessible);
            this.general.Controls.Add(this.lblSerialDevNo);
            this.general.Controls.Add(this.lblMacAddr);
            this.general.Controls.Add(this.lblSerialDevNoHeader);
            this.general.Controls.Add(this.lblMacAddrHeader);
            this.general.Controls.Add(this.lblDeviceType);
            this.general.Controls.Add(this.lblDeviceTypeHeader);
            this.general.Controls.Add(this.lblHostNameNotValid);
            this.general.Controls.Add(this.btnSetHostName);
            this.general.Controls.Add(this.btnWebserver);
            this.general.Controls.Add(this.txtHostName);
            this.general.Controls.Add(this.lblHostNameHeader);
            this.general.Location = new System.Drawing.Point(4, 27);
            this.general.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.general.Name = "general";
            this.general.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.general.Size = new System.Drawing.Size(411, 403);
            this.general.TabIndex = 3;
            this.general.Text = "General";
            this.general.UseVisualStyleBackColor = true;
            // 
            // lblWebserverNotAccessible
            // 
            this.lblWebserverNotAccessible.AutoSize = true;
            this.lblWebserverNotAccessible.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblWebserverNotAccessible.ForeColor = System.Drawing.Color.Red;
            this.lblWebserverNotAccessible.Location = new System.Drawing.Point(173, 181);
            this.lblWebserverNotAccessible.Name = "lblWebserverNotAccessible";
            this.lblWebserverNotAccessible.Size = new System.Drawing.Size(183, 30);
            this.lblWebserverNotAccessible.TabIndex = 25;
            this.lblWebserverNotAccessible.Text = "Webserver not accessible.\r\nIP-Address outside your subnet.";
            this.lblWebserverNotAccessible.Visible = false;
            // 
            // lblSerialDevNo
            // 
            this.lblSerialDevNo.AutoSize = true;
            this.lblSerialDevNo.Location = new System.Drawing.Point(145, 143);
            this.lblSerialDevNo.Name = "lblSerialDevNo";
            this.lblSerialDevNo.Size = new System.Drawing.Size(78, 15);
            this.lblSerialDevNo.TabIndex = 24;
            this.lblSerialDevNo.Text = "serialNumber";
            // 
            // lblMacAddr
            // 
            this.lblMacAddr.AutoSize = true;
            this.lblMacAddr.Location = new System.Drawing.Point(145, 113);
            this.lblMacAddr.Name = "lblMacAddr";
            this.lblMacAddr.Size = new System.Drawing.Size(72, 15);
            this.lblMacAddr.TabIndex = 23;
            this.lblMacAddr.Text = "macAddress";
            // 
            // lblSerialDevNoHeader
            // 
            this.lblSerialDevNoHeader.AutoSize = true;
            this.lblSerialDevNoHeader.Location = new System.Drawing.Point(11, 143);
            this.lblSerialDevNoHeader.Name = "lblSerialDevNoHeader";
            this.lblSerialDevNoHeader.Size = new System.Drawing.Size(120, 15);
            this.lblSerialDevNoHeader.TabIndex = 22;
            this.lblSerialDevNoHeader.Text = "Serial device number:";
            // 
            // lblMacAddrHeader
            // 
            this.lblMacAddrHeader.AutoSize = true;
            this.lblMacAddrHeader.Location = new System.Drawing.Point(11, 113);
            this.lblMacAddrHeader.Name = "lblMacAddrHeader";
            this.lblMacAddrHeader.Size = new System.Drawing.Size(84, 15);
            this.lblMacAddrHeader.TabIndex = 21;
            this.lblMacAddrHeader.Text = "MAC-Address:";
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.AutoSize = true;
            this.lblDeviceType.Location = new System.Drawing.Point(145, 83);
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.Size = new System.Drawing.Size(65, 15);
            this.lblDeviceType.TabIndex = 20;
            this.lblDeviceType.Text = "deviceType";
            // 
            // lblDeviceTypeHeader
            // 
            this.lblDeviceTypeHeader.AutoSize = true;
            this.lblDeviceTypeHeader.Location = new System.Drawing.Point(11, 83);
            this.lblDeviceTypeHeader.Name = "lblDeviceTypeHeader";
            this.lblDeviceTypeHeader.Size = new System.Drawing.Size(71, 15);
            this.lblDeviceTypeHeader.TabIndex = 19;
            this.lblDeviceTypeHeader.Text = "Device type:";
            // 
            // lblHostNameNotValid
            // 
            this.lblHostNameNotValid.AutoSize = true;
            this.lblHostNameNotValid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblHostNameNotValid.ForeColor = System.Drawing.Color.Red;
            this.lblHostNameNotValid.Location = new System.Drawing.Point(298, 12);
            this.lblHostNameNotValid.Name = "lblHostNameNotValid";
            this.lblHostNameNotValid.Size = new System.Drawing.Size(104, 15);
            this.lblHostNameNotValid.TabIndex = 16;
            this.lblHostNameNotValid.Text = "invalid host name";
            this.toolTipNotValid.SetToolTip(this.lblHostNameNotValid, "-> only Letters (a-z) / Numbers(0-9) / '.' / '-'\r\n-> don't start or end with '.' / '-'\r\n-> length between points: 1-63\r\n-> maximum length: 255");
            this.lblHostNameNotValid.Visible = false;
            // 
            // btnSetHostName
            // 
            this.btnSetHostName.AutoSize = true;
            this.btnSetHostName.Location = new System.Drawing.Point(94, 35);
            this.btnSetHostName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnSetHostName.Name = "btnSetHostName";
            this.btnSetHostName.Size = new System.Drawing.Size(182, 26);
            this.btnSetHostName.TabIndex = 11;
            this.btnSetHostName.Text = "Set new host name";
            this.btnSetHostName.UseVisualStyleBackColor = true;
            this.btnSetHostName.Click += new System.EventHandler(this.btnSetHostName_Click);
            // 
            // btnWebserver
            // 
            this.btnWebserver.AutoSize = true;
            this.btnWebserver.Location = new System.Drawing.Point(10, 178);
            this.btnWebserver.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnWebserver.Name = "btnWebserver";
            this.btnWebserver.Size = new System.Drawing.Size(144, 33);
            this.btnWebserver.TabIndex = 16;
            this.btnWebserver.Text = "Open Webserver";
            this.btnWebserver.UseVisualStyleBackColor = true;
            this.btnWebserver.Click += new System.EventHandler(this.btnWebserver_Click);
            // 
            // txtHostName
            // 
            this.txtHostName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtHostName.Location = new System.Drawing.Point(94, 8);
            this.txtHostName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtHostName.Name = "txtHostName";
            this.txtHostName.Size = new System.Drawing.Size(182, 23);
            this.txtHostName.TabIndex = 10;
            this.txtHostName.TextChanged += new System.EventHandler(this.txtHostName_TextChanged);
            // 
            // lblHostNameHeader
            // 
            this.lblHostNameHeader.AutoSize = true;
            this.lblHostNameHeader.Location = new System.Drawing.Point(11, 12);
            this.lblHostNameHeader.Name = "lblHostNameHeader";
            this.lblHostNameHeader.Size = new System.Drawing.Size(68, 15);
            this.lblHostNameHeader.TabIndex = 9;
            this.lblHostNameHeader.Text = "Host name:";
            // 
            // tabs
            // 
            this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabs.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabs.Controls.Add(this.general);
            this.tabs.Controls.Add(this.ipSettings);
            this.tabs.HotTrack = true;
            this.tabs.Location = new System.Drawing.Point(0, 2);
            this.tabs.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(419, 434);
            this.tabs.TabIndex = 0;
            // 
            // ChangeSettingsWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 501);
            this.Controls.Add(this.lblSecurity);
            this.Controls.Add(this.tabs);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChangeSettingsWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Change Settings";
            this.ipSettings.ResumeLayout(false);
            this.ipSettings.PerformLayout();
            this.general.ResumeLayout(false);
            this.general.PerformLayout();
            this.tabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
