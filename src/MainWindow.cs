/*
 * Lets the user broadcast a search on every active adapter at once, then shows the switches that
 * answered in a grid, one row each, with the CalvetoSwitch kept in row.Tag. Replies are parsed,
 * deduplicated by MAC address, sorted by IP and matched against the adapters before display.
 * Double-clicking a row opens the settings dialog and then redraws that row from the same object.
 * Tooltips and row menus are driven by hand from cell mouse events, so ShowCellToolTips stays off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using static PelneDor.Constants;
using static PelneDor.Constants.ConstParameter;

namespace PelneDor
{
    /// <summary>
    /// Searches every adapter for switches and lists them, one row a switch.
    /// </summary>
    internal class MainWindow : Form
    {
        /// <summary>
        /// Replaced whole on each search; the double-click handler hands it to the settings window
        /// so the chosen switch can be compared with the others' addresses.
        /// </summary>
        private List<CalvetoSwitch> switches = new List<CalvetoSwitch>();

        private IContainer components;
        private Button btnSearch;
        private DataGridView dgvSwitches;
        private DataGridViewTextBoxColumn colIndex;
        private DataGridViewTextBoxColumn colSerialDevNo;
        private DataGridViewTextBoxColumn colMacAddr;
        private DataGridViewTextBoxColumn colHostName;
        private DataGridViewTextBoxColumn colDeviceType;
        private DataGridViewTextBoxColumn colIpAddr;
        private DataGridViewTextBoxColumn colSubnetMask;
        private DataGridViewTextBoxColumn colDefGateway;
        private DataGridViewTextBoxColumn colUseDhcp;
        private DataGridViewTextBoxColumn colFirmwareVers;
        private DataGridViewTextBoxColumn colHardwareVers;
        private DataGridViewTextBoxColumn colFirmwareType;
        private ToolTip toolTipRow;

        public MainWindow()
        {
            InitializeComponent();
        }

        #region Search
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Blocks the UI thread for roughly 3 s, since every adapter listens that long, though
            // in parallel.
            switches = searchSwitches();
            dgvSwitches.Rows.Clear();
            foreach (CalvetoSwitch calveto in switches)
            {
                DataGridViewRow row = new DataGridViewRow();
                // Gives the row one cell per grid column before calvetoSwitchToRow writes into
                // them.
                row.CreateCells(dgvSwitches);
                row.Tag = calveto;
                calveto.calvetoSwitchToRow(ref row);
                // By this point row.ContextMenuStrip must hold items named "copy" and "webserver",
                // or the lookups in hookRowMenu fail.
                hookRowMenu(row, calveto);
                dgvSwitches.Rows.Add(row);
            }
        }

        /// <summary>
        /// Sends the search request through every adapter that is not down and has an IPv4
        /// address, and makes a switch of each valid reply. A switch answering on several adapters
        /// is listed once.
        /// </summary>
        internal static List<CalvetoSwitch> searchSwitches()
        {
            // Dropping adapters without IPv4 addresses keeps the ElementAt(0) below from throwing.
            List<Adapter> adapters = NetworkInterface.GetAllNetworkInterfaces()
                .Where(networkInterface => networkInterface.OperationalStatus != OperationalStatus.Down)
                .Select(networkInterface => new Adapter(networkInterface))
                .Where(adapter => adapter.ipAddresses.Count > 0)
                .ToList();

            // One task per adapter, sending only from its first IPv4 address.
            Task<List<byte[]>>[] tasks = adapters.Select(adapter => Task.Run(() => searchAdapter(adapter.ipAddresses.ElementAt(0)))).ToArray();
            // searchAdapter catches socket errors itself, so tasks normally finish; any other
            // exception would surface here as an AggregateException.
            Task.WaitAll(tasks);

            List<CalvetoSwitch> found = new List<CalvetoSwitch>();
            // Replies of all adapters, flattened in adapter order.
            foreach (byte[] reply in tasks.SelectMany(task => task.Result))
            {
                try
                {
                    CalvetoSwitch calveto = new CalvetoSwitch(reply) { ResponseReceived = true };
                    // On a duplicate MAC the first reply parsed wins and later ones are dropped.
                    if (!found.Exists(x => x.MacAddr == calveto.MacAddr))
                    {
                        found.Add(calveto);
                    }
                }
                catch (Exception)
                {
                    // wrong length, wrong service or unknown device type: not a switch
                }
            }

            // The sort comes first so that SetIndices numbers the switches in IP order;
            // SetAdapters gets every searched adapter, not just those that got replies.
            found.Sort(new SortByIp());
            found.SetIndices();
            found.CheckSameIp();
            found.SetAdapters(adapters);
            return found;
        }

        /// <summary>
        /// Broadcasts the search request from ip on an ephemeral port and collects every reply for
        /// 3 s. An address that cannot be bound yields no replies.
        /// </summary>
        private static List<byte[]> searchAdapter(IPAddress ip)
        {
            List<byte[]> replies = new List<byte[]>();
            byte[] sendBytes = SearchRequest.LengthBytes.Concat(SearchRequest.ResponseTypeBytes)
                .Concat(VersionBytes).Concat(SearchRequest.ServiceBytes).ToArray();
            try
            {
                // Binding to the adapter's address makes the broadcast leave through that adapter,
                // and port 0 lets the OS choose a free port; a bind or send failure lands in the
                // outer catch and gives an empty list.
                using (UdpClient udpClient = new UdpClient(new IPEndPoint(ip, 0)))
                {
                    // The short timeout returns Receive often enough to check the clock, so the
                    // loop can overrun 3000 ms by up to 200 ms: a check at 2990 ms may wait until
                    // about 3190 ms.
                    udpClient.Client.ReceiveTimeout = 200;
                    udpClient.Send(sendBytes, sendBytes.Length, CalvetoBroadcastEndpoint);
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    while (stopwatch.ElapsedMilliseconds < 3000)
                    {
                        try
                        {
                            // The sender is not checked; any datagram arriving in the window is
                            // kept and left for CalvetoSwitch to accept or reject.
                            IPEndPoint endPoint = null;
                            replies.Add(udpClient.Receive(ref endPoint));
                        }
                        catch (SocketException)
                        {
                            // went to timeout
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            return replies;
        }
        #endregion

        #region Rows
        /// <summary>
        /// Copy joins the cell values in column order with tabs; the webserver handler reads
        /// calveto.IpAddr when clicked, so an address changed later is the one opened.
        /// </summary>
        private void hookRowMenu(DataGridViewRow row, CalvetoSwitch calveto)
        {
            row.ContextMenuStrip.Items["copy"].Click += (sender, e) =>
                Clipboard.SetText(string.Join("\t", row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value)));
            row.ContextMenuStrip.Items["webserver"].Click += (sender, e) =>
                ChangeSettingsWindow.openWebserver(calveto.IpAddr);
        }

        /// <summary>
        /// Opens the settings window for the switch of that row, then redraws the row, so that
        /// the result of a change shows in its colour and tooltip.
        /// </summary>
        private void dgvSwitches_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the column header gives -1 and has no switch.
            if (e.RowIndex < 0)
            {
                return;
            }

            DataGridViewRow row = dgvSwitches.Rows[e.RowIndex];
            CalvetoSwitch calveto = (CalvetoSwitch)row.Tag;
            // The centre of this window, passed so the dialog can be placed over it.
            Point center = new Point(Left + Width / 2, Top + Height / 2);
            // A form shown with ShowDialog is not disposed when closed, hence the using.
            using (ChangeSettingsWindow changeSettingsWindow = new ChangeSettingsWindow(calveto, center, switches.GetIPAddresses(calveto)))
            {
                changeSettingsWindow.ShowDialog(this);
            }

            // Redrawn from the same object the dialog edited, and the menu is hooked again on the
            // redrawn row.
            calveto.calvetoSwitchToRow(ref row);
            hookRowMenu(row, calveto);
        }

        /// <summary>
        /// Hides the row's tooltip, so that it does not stay over the settings window or the row
        /// menu, then shows the row's menu on a right click: Mono's DataGridView does not show a
        /// row's ContextMenuStrip by itself.
        /// </summary>
        private void dgvSwitches_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            toolTipRow.Hide(dgvSwitches);
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                dgvSwitches.Rows[e.RowIndex].ContextMenuStrip.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Shows the tooltip that calvetoSwitchToRow gave the cell. Mono's DataGridView shows no
        /// cell ToolTipText, so the grid's own tooltips are off and this one serves.
        /// </summary>
        private void dgvSwitches_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            toolTipRow.Hide(dgvSwitches);
            // Offsetting by 12 and 18 pixels keeps the tip off the pointer.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dgvSwitches[e.ColumnIndex, e.RowIndex].ToolTipText != string.Empty)
            {
                Point location = dgvSwitches.PointToClient(Cursor.Position);
                toolTipRow.Show(dgvSwitches[e.ColumnIndex, e.RowIndex].ToolTipText, dgvSwitches, location.X + 12, location.Y + 18);
            }
        }

        private void dgvSwitches_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            toolTipRow.Hide(dgvSwitches);
        }
        #endregion

        /// <summary>
        /// Disposing components also disposes toolTipRow, which was created inside it.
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
        /// Designer layout: a read-only, single-row-select grid of twelve columns with its own
        /// tooltips off, wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnSearch = new System.Windows.Forms.Button();
            this.dgvSwitches = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSerialDevNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMacAddr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHostName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDeviceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIpAddr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubnetMask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDefGateway = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUseDhcp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirmwareVers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHardwareVers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirmwareType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolTipRow = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSwitches)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(12, 12);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(120, 30);
            this.btnSearch.TabIndex = 0;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // dgvSwitches
            // 
            this.dgvSwitches.AllowUserToAddRows = false;
            this.dgvSwitches.AllowUserToDeleteRows = false;
            this.dgvSwitches.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvSwitches.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvSwitches.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSwitches.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colSerialDevNo,
            this.colMacAddr,
            this.colHostName,
            this.colDeviceType,
            this.colIpAddr,
            this.colSubnetMask,
            this.colDefGateway,
            this.colUseDhcp,
            this.colFirmwareVers,
            this.colHardwareVers,
            this.colFirmwareType});
            this.dgvSwitches.Location = new System.Drawing.Point(12, 48);
            this.dgvSwitches.MultiSelect = false;
            this.dgvSwitches.Name = "dgvSwitches";
            this.dgvSwitches.ReadOnly = true;
            this.dgvSwitches.RowHeadersVisible = false;
            this.dgvSwitches.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSwitches.ShowCellToolTips = false;
            this.dgvSwitches.Size = new System.Drawing.Size(960, 390);
            this.dgvSwitches.TabIndex = 1;
            this.dgvSwitches.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSwitches_CellDoubleClick);
            this.dgvSwitches.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvSwitches_CellMouseClick);
            this.dgvSwitches.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSwitches_CellMouseEnter);
            this.dgvSwitches.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSwitches_CellMouseLeave);
            // 
            // colIndex
            // 
            this.colIndex.HeaderText = "No.";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            // 
            // colSerialDevNo
            // 
            this.colSerialDevNo.HeaderText = "Serial device number";
            this.colSerialDevNo.Name = "colSerialDevNo";
            this.colSerialDevNo.ReadOnly = true;
            // 
            // colMacAddr
            // 
            this.colMacAddr.HeaderText = "MAC-Address";
            this.colMacAddr.Name = "colMacAddr";
            this.colMacAddr.ReadOnly = true;
            // 
            // colHostName
            // 
            this.colHostName.HeaderText = "Host name";
            this.colHostName.Name = "colHostName";
            this.colHostName.ReadOnly = true;
            // 
            // colDeviceType
            // 
            this.colDeviceType.HeaderText = "Device type";
            this.colDeviceType.Name = "colDeviceType";
            this.colDeviceType.ReadOnly = true;
            // 
            // colIpAddr
            // 
            this.colIpAddr.HeaderText = "IP-Address";
            this.colIpAddr.Name = "colIpAddr";
            this.colIpAddr.ReadOnly = true;
            // 
            // colSubnetMask
            // 
            this.colSubnetMask.HeaderText = "Subnet mask";
            this.colSubnetMask.Name = "colSubnetMask";
            this.colSubnetMask.ReadOnly = true;
            // 
            // colDefGateway
            // 
            this.colDefGateway.HeaderText = "Default gateway";
            this.colDefGateway.Name = "colDefGateway";
            this.colDefGateway.ReadOnly = true;
            // 
            // colUseDhcp
            // 
            this.colUseDhcp.HeaderText = "DHCP";
            this.colUseDhcp.Name = "colUseDhcp";
            this.colUseDhcp.ReadOnly = true;
            // 
            // colFirmwareVers
            // 
            this.colFirmwareVers.HeaderText = "Firmware version";
            this.colFirmwareVers.Name = "colFirmwareVers";
            this.colFirmwareVers.ReadOnly = true;
            // 
            // colHardwareVers
            // 
            this.colHardwareVers.HeaderText = "Hardware version";
            this.colHardwareVers.Name = "colHardwareVers";
            this.colHardwareVers.ReadOnly = true;
            // 
            // colFirmwareType
            // 
            this.colFirmwareType.HeaderText = "Firmware type";
            this.colFirmwareType.Name = "colFirmwareType";
            this.colFirmwareType.ReadOnly = true;
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 450);
            this.Controls.Add(this.dgvSwitches);
            this.Controls.Add(this.btnSearch);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "MainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALVETO-Switches";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSwitches)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
