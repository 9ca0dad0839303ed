/*
 * Models one network switch built from its 454-byte UDP reply and drives a configure exchange with
 * it. The constructor checks the reply's length and service value, decodes fixed byte offsets into
 * display strings and copies the current network settings into the New* properties. Callers then
 * edit those properties, set Adapters and credentials, and call configureDeviceRequest. That
 * method builds a 550-byte request with convertToByteArray, sends it through every adapter, waits
 * for a reply carrying service 258 and this switch's MAC, and passes it to checkReceivedData,
 * which records mismatches in TransmissionErrors and sets ChangedSettings. calvetoSwitchToRow
 * turns that state into a coloured grid row, and SortByIp orders switches by numeric address.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static PelneDor.Constants;
using static PelneDor.Constants.ConstParameter;

namespace PelneDor
{
    class CalvetoSwitch
    {
        #region Properties
        //Read-Only Parameter
        private string _version = "";
        public string Version { get => _version; set => _version = value; }
        private string _deviceType = "";
        public string DeviceType { get => _deviceType; set => _deviceType = value; }
        private string _status = "";
        public string Status { get => _status; set => _status = value; }
        private string _macAddr = "";
        public string MacAddr { get => _macAddr; set => _macAddr = value; }
        private string _hostName = "";
        public string HostName { get => _hostName; set => _hostName = value; }
        private string _ipAddr = "";
        public string IpAddr { get => _ipAddr; set => _ipAddr = value; }
        private string _subnetMask = "";
        public string SubnetMask { get => _subnetMask; set => _subnetMask = value; }
        private string _defGatewayAddr = "";
        public string DefGatewayAddr { get => _defGatewayAddr; set => _defGatewayAddr = value; }
        private string _maintenanceIpAddr = "";
        public string MaintenanceIpAddr { get => _maintenanceIpAddr; set => _maintenanceIpAddr = value; }
        private string _serialDevNo = "";
        public string SerialDevNo { get => _serialDevNo; set => _serialDevNo = value; }
        private string _firmwareVers = "";
        public string FirmwareVers { get => _firmwareVers; set => _firmwareVers = value; }
        private string _hardwareVers = "";
        public string HardwareVers { get => _hardwareVers; set => _hardwareVers = value; }
        private string _useDhcp = "";
        public string UseDhcp { get => _useDhcp; set => _useDhcp = value; }
        private string _firmwareType = "";
        public string FirmwareType { get => _firmwareType; set => _firmwareType = value; }
        private ushort _statusErrorCode;
        public ushort StatusErrorCode { get => _statusErrorCode; set => _statusErrorCode = value; }
        private ushort _deviceTypeNo;
        public ushort DeviceTypeNo { get => _deviceTypeNo; set => _deviceTypeNo = value; }
        /// <summary>
        /// Stays false when byte 452 of a reply is neither 0 nor 1.
        /// </summary>
        private bool _useDhcpCode;
        public bool UseDhcpCode { get => _useDhcpCode; set => _useDhcpCode = value; }

        //Adjustable Parameter
        private string _loginName = "administrator";
        public string LoginName { get => _loginName; set => _loginName = value; }
        private string _password = "";
        public string Password { get => _password; set => _password = value; }
        private string _newHostName = "";
        public string NewHostName { get => _newHostName; set => _newHostName = value; }
        private string _newIpAddr = "";
        public string NewIpAddr { get => _newIpAddr; set => _newIpAddr = value; }
        private string _newSubnetMask = "";
        public string NewSubnetMask { get => _newSubnetMask; set => _newSubnetMask = value; }
        private string _newDefGatewayAddr = "";
        public string NewDefGatewayAddr { get => _newDefGatewayAddr; set => _newDefGatewayAddr = value; }
        private string _newMaintenanceIpAddr = "";
        public string NewMaintenanceIpAddr { get => _newMaintenanceIpAddr; set => _newMaintenanceIpAddr = value; }
        private bool _newUseDhcp;
        public bool NewUseDhcp { get => _newUseDhcp; set => _newUseDhcp = value; }

        //Helper Parameter
        private bool _checkPassword;
        public bool CheckPassword { get => _checkPassword; set => _checkPassword = value; }
        private string _transmissionErrors = "";
        public string TransmissionErrors { get => _transmissionErrors; set => _transmissionErrors = value; }
        private bool _responseReceived;
        public bool ResponseReceived { get => _responseReceived; set => _responseReceived = value; }
        private bool _changedSettings;
        public bool ChangedSettings { get => _changedSettings; set => _changedSettings = value; }
        private List<Adapter> _adapters = new List<Adapter>();
        public List<Adapter> Adapters { get => _adapters; set => _adapters = value; }
        private bool _sameSubnet;
        public bool SameSubnet { get => _sameSubnet; set => _sameSubnet = value; }
        private bool _sameIp;
        public bool SameIp { get => _sameIp; set => _sameIp = value; }
        private IPAddress _localIp = IPAddress.None;
        private int _index;
        public int Index { get => _index; set => _index = value; }
        #endregion

        /// <summary>
        /// Raw bytes 288 to 291 of the reply, kept as they are so convertToByteArray can send them
        /// back and checkReceivedData can compare them with the answer.
        /// </summary>
        private byte[] calritoSerial;

        //Constructor
        public CalvetoSwitch(byte[] calvetoData)
        {
            // Any other length is refused before an offset is read, so every index used below, up
            // to 453, is in range.
            if (calvetoData.Length != 454)
            {
                throw new ArgumentException("wrong legth of response");
            }

            // Bytes 4 and 5 hold the service as a little-endian number: 0x01 then 0x01 gives 257,
            // the only value accepted here.
            if (((calvetoData[5] << 8) + calvetoData[4]) != 257)
            {
                throw new ArgumentException("wrong service of response");
            }

            // Bytes 2 and 3 are major and minor, so 1 and 2 give "1.2".
            Version = string.Format("{0}.{1}", calvetoData[2], calvetoData[3]);
            // BitConverter reads in the machine's byte order, which on little-endian hosts matches
            // the manual decoding of the service.
            StatusErrorCode = BitConverter.ToUInt16(calvetoData, 6);
            bytesToStatusMessage();
            DeviceTypeNo = BitConverter.ToUInt16(calvetoData, 8);
            // For an unknown code, developer mode lets parsing go on with DeviceType left empty;
            // otherwise construction fails.
            if (TryGetDeviceTypeName(DeviceTypeNo, out string deviceType))
            {
                DeviceType = deviceType;
            }
            else
            {
                if (!DeveloperMode)
                    throw new Exception("error device type");
            }
                
            // 256 ASCII bytes padded with NULs; only trailing NULs are removed.
            HostName = Encoding.ASCII.GetString(calvetoData, 16, 256).TrimEnd('\0');
            // Six bytes become upper-case hex joined by colons, such as "00:1A:2B:3C:4D:5E";
            // checkReceivedData and receiveResponseOld compare MACs in this same form.
            MacAddr = BitConverter.ToString(calvetoData.Skip(10).Take(6).ToArray()).Replace('-', ':');
            IpAddr = bytesToIpAddr(calvetoData, 272);
            SubnetMask = bytesToIpAddr(calvetoData, 276);
            DefGatewayAddr = bytesToIpAddr(calvetoData, 280);
            MaintenanceIpAddr = bytesToIpAddr(calvetoData, 284);
            FirmwareVers = Encoding.ASCII.GetString(calvetoData, 292, 80).TrimEnd('\0');
            // This 80-byte block holds the hardware version, a NUL and then the serial number, so
            // "AB03\0123" gives HardwareVers "C" and SerialDevNo "SX123". With no NUL, IndexOf
            // returns -1, HardwareVers becomes "0" and the whole block goes into the serial
            // number.
            string hwVersAndSerialDevNo = Encoding.ASCII.GetString(calvetoData, 372, 80);
            int delimiterPosition = hwVersAndSerialDevNo.IndexOf('\0');
            HardwareVers = getHwVersion(hwVersAndSerialDevNo, delimiterPosition);
            SerialDevNo = "SX" + hwVersAndSerialDevNo.Substring(delimiterPosition + 1).TrimEnd('\0');
            calritoSerial = calvetoData.Skip(288).Take(4).ToArray();
            setUseDhcp(calvetoData);
            setFirmwareType(calvetoData);

            // The values to send start as the switch's own, so a request changes only what is set.
            NewHostName = HostName;
            NewIpAddr = IpAddr;
            NewSubnetMask = SubnetMask;
            NewDefGatewayAddr = DefGatewayAddr;
            NewMaintenanceIpAddr = MaintenanceIpAddr;
            NewUseDhcp = UseDhcpCode;
        }


        #region Methods
        /// <summary>
        /// Codes not listed here map to "misc. error". calvetoSwitchToRow treats 0x0100 and 0x0200 as
        /// login failures.
        /// </summary>
        private void bytesToStatusMessage()
        {
            // Reads StatusErrorCode, so it must run after that property is set, as the constructor
            // and configureDeviceRequest do.
            switch (StatusErrorCode)
            {
                case 0x0000:
                    Status = "OK";
                    return;
                case 0x0100:
                    Status = "invalid login name";
                    return;
                case 0x0200:
                    Status = "invalid password";
                    return;
                case 0x0300:
                    Status = "wrong device type";
                    return;
                case 0x0400:
                    Status = "serial no. does not fit MAC-Address";
                    return;
                case 0x0500:
                    Status = "error writing EEPROM";
                    return;
                case 0x1000:
                    Status = "invalid IP-Address";
                    return;
                case 0x1100:
                    Status = "invalid subnet mask";
                    return;
                case 0x1200:
                    Status = "IP-Address does not fit Gateway-Address";
                    return;
                case 0x1300:
                    Status = "invalid Gateway-Address";
                    return;
                case 0x1400:
                    Status = "error use DHCP";
                    return;
                case 0x1500:
                    Status = "error MAC-Address";
                    return;
                case 0x1600:
                    Status = "IP-Address collision";
                    return;
                case 0x1700:
                    Status = "not supported";
                    return;
                case 0x1800:
                    Status = "invalid host name";
                    return;
                case 0x1900:
                    Status = "invalid version number";
                    return;
                case 0x2000:
                    Status = "resource error";
                    return;
                default:
                    Status = "misc. error";
                    return;
            }
        }

        /// <summary>
        /// Maps DeviceTypeNo to a product name. An unknown code first gets the placeholder text and
        /// then throws, leaving DeviceType holding that text.
        /// </summary>
        private void setDeviceType()
        {
            switch (DeviceTypeNo)
            {
                case 0xba00:
                    DeviceType = "Field Switch 12 A + 4 AB ports, Zone 2";
                    break;

                case 0xca00:
                    DeviceType = "Field Switch 16 A+PA ports, Zone 2";
                    break;

                case 0xcc00:
                    DeviceType = "Field Switch 12 A + 4 AB ports, Zone 1";
                    break;

                case 0xcd00:
                    DeviceType = "Field Switch 16 A+PA ports, Zone 1";
                    break;

                case 0xec00:
                    DeviceType = "Rail Switch 8 B+PA ports, Zone 2";
                    break;

                case 0xed00:
                    DeviceType = "Rail Switch 16 B+PA ports, Zone 2";
                    break;

                case 0xee00:
                    DeviceType = "Rail Switch 24 B+PA ports Zone 2";
                    break;

                case 0xef00:
                    DeviceType = "Rail Switch 8 C+PA ports, Zone 2";
                    break;

                case 0xf000:
                    DeviceType = "Rail Switch 16 C+PA ports, Zone 2";
                    break;

                case 0xf100:
                    DeviceType = "Rail Switch 24 C+PA ports, Zone 2";
                    break;

                case 0xf200:
                    DeviceType = "Rail Switch 8 B ports, Zone 2";
                    break;

                case 0xf300:
                    DeviceType = "Rail Switch 16 B ports, Zone 2";
                    break;

                case 0xf400:
                    DeviceType = "Rail Switch 24 B ports, Zone 2";
                    break;

                case 0xf500:
                    DeviceType = "Rail Switch 8 C ports, Zone 2";
                    break;

                case 0xf600:
                    DeviceType = "Rail Switch 16 C ports, Zone 2";
                    break;

                case 0xf700:
                    DeviceType = "Rail Switch 24 C ports, Zone 2";
                    break;

                default:
                    DeviceType = "error device type";
                    break;
            }
            if (DeviceType.Equals("error device type"))
            {
                throw new Exception("error device type");
            }
        }

        private string bytesToIpAddr(byte[] dataBytes, int ipStart)
        {
            return dataBytes[ipStart] + "." + dataBytes[ipStart + 1] + "." + dataBytes[ipStart + 2] + "." + dataBytes[ipStart + 3];
        }

        /// <summary>
        /// Takes the last two characters before the NUL as a hex number. 1 to 26 map to the letters
        /// A to Z, so "03" gives "C"; "1B" (27) stays "27". Fewer than two characters, or no NUL,
        /// gives "0".
        /// </summary>
        private string getHwVersion(string data, int delimiter)
        {
            string hwVersion = string.Empty;
            int letter = 0;
            // Math.Max turns a missing NUL (-1) into an empty prefix, which yields "0".
            string ltr = data.Substring(0, Math.Max(delimiter, 0));
            if (ltr.Length >= 2)
            {
                ltr = ltr.Substring(ltr.Length - 2);
                // Non-hex characters make Convert.ToInt32 throw a FormatException, which reaches
                // the constructor or checkReceivedData.
                letter = Convert.ToInt32(ltr, 16);
            }
            if (letter > 0 && letter < 27) //Letter A = 1 - Letter Z = 26
            {
                // Convert Letter
                hwVersion = ((char)(letter + 64)).ToString();
                return hwVersion;
            }
            else
            {
                hwVersion = letter.ToString();
                return hwVersion;
            }
        }

        private void setUseDhcp(byte[] dataBytes)
        {
            // Byte 452 is the DHCP flag. For any other value only the text changes, and
            // UseDhcpCode keeps its previous value.
            switch (dataBytes[452])
            {
                case 0x00:
                    UseDhcp = "Disabled";
                    UseDhcpCode = false;
                    break;

                case 0x01:
                    UseDhcp = "Enabled";
                    UseDhcpCode = true;
                    break;

                default:
                    UseDhcp = "error DHCP";
                    break;
            }
        }

        private void setFirmwareType(byte[] dataBytes)
        {
            // Byte 453 gives the firmware type, which is kept only as text.
            switch (dataBytes[453])
            {
                case 0x01:
                    FirmwareType = "Application firmware (default)";
                    break;

                case 0x02:
                    FirmwareType = "Production firmware";
                    break;

                case 0x03:
                    FirmwareType = "Factory firmware";
                    break;

                default:
                    FirmwareType = "error firmware";
                    break;
            }
        }

        public void calvetoSwitchToRow(ref DataGridViewRow row)
        {
            // Index is zero-based, so an Index of 4 shows as "  5", right-aligned in three
            // characters.
            string indexCol = string.Format("{0}", Index + 1).PadLeft(3);
            // SetValues fills cells in order, so this order must match the grid's columns.
            object[] rowValues = new object[]
            {
                    indexCol,
                    SerialDevNo,
                    MacAddr,
                    HostName,
                    DeviceType,
                    IpAddr,
                    SubnetMask,
                    DefGatewayAddr,
                    UseDhcp,
                    FirmwareVers,
                    HardwareVers,
                    FirmwareType,
            };
            row.SetValues(rowValues);
            row.Height = 30;

            string toolTipMsg = string.Empty;
            // Each condition below overwrites the colour, so the last one that applies wins: no
            // response (light grey) beats transmission errors (pink), then changed settings
            // (green), status error (red or peach), duplicate IP (yellow) and outside subnet
            // (grey). The tooltip texts add up instead.
            row.DefaultCellStyle.BackColor = Color.White;

            // SameSubnet is worked out anew on every redraw, so a changed IP is judged again.
            SameSubnet = false;
            foreach (Adapter adapter in Adapters)
            {
                if (adapter.IsInSameSubnet(IpAddr, SubnetMask))
                {
                    SameSubnet = true;
                    break;
                }
            }

            if (!SameSubnet)
            {
                row.DefaultCellStyle.BackColor = Color.Gray;
                toolTipMsg += "IP-Address outside your subnet. You will not be able to access the webserver.\n";
            }

            if (SameIp)
            {
                row.DefaultCellStyle.BackColor = Color.Yellow;
                toolTipMsg += "IP is used on another device!\n";
            }

            if (this.StatusErrorCode != 0)
            {
                row.DefaultCellStyle.BackColor = Color.Red;
                toolTipMsg += this.Status;
                // Login-name and password errors get their own colour, matching the codes
                // configureDeviceRequest reports as an invalid login.
                if (StatusErrorCode == 0x0100 || StatusErrorCode == 0x0200)
                {
                    row.DefaultCellStyle.BackColor = Color.PeachPuff;
                }
            }

            if (this.ChangedSettings)
            {
                row.DefaultCellStyle.BackColor = Color.LightGreen;
            }

            if (this.TransmissionErrors != string.Empty)
            {
                row.DefaultCellStyle.BackColor = Color.Pink;
                toolTipMsg += "Error changing:" + this.TransmissionErrors + "\n";
            }

            if (this.ResponseReceived == false)
            {
                row.DefaultCellStyle.BackColor = Color.LightGray;
                toolTipMsg += "No response from device.\n";
            }

            // A new menu is built on each call, and the old one is disposed first so repeated
            // redraws do not pile up menus. The items carry only text and names; no click handlers
            // are attached here.
            var cms = new ContextMenuStrip();
            var cmsiCopy = new ToolStripMenuItem { Text = "Copy to Clipboard", Name = "copy" };
            cms.Items.Add(cmsiCopy);
            var cmsiWebserver = new ToolStripMenuItem { Text = "Open webserver", Name = "webserver" };
            cms.Items.Add(cmsiWebserver);
            row.ContextMenuStrip?.Dispose();
            row.ContextMenuStrip = cms;

            // Every cell gets the same combined tooltip, which is empty when no condition applied.
            foreach (DataGridViewCell cell in row.Cells)
            {
                cell.ToolTipText = toolTipMsg;
            }
        }

        public byte[] convertToByteArray()
        {
            // Shares the reply's offsets for device type (8), MAC (10), host name (16), the four
            // addresses (272 to 287) and serial (288). Login name and password then sit at 292 and
            // 420, and the DHCP flag at 548. Bytes left unwritten stay zero, which ends each text
            // field.
            byte[] configBytes = new byte[550];

            //Copy Length & Request Header Data
            Array.Copy(ConfigureRequest.LengthBytes, 0, configBytes, 0, 2);
            Array.Copy(ConfigureRequest.ResponseTypeBytes, 0, configBytes, 2, 2);
            //Copy Version
            Array.Copy(VersionBytes, 0, configBytes, 4, 2);
            //Copy Service
            Array.Copy(ConfigureRequest.ServiceBytes, 0, configBytes, 6, 2);
            //Copy DeviceType
            byte[] fieldBytes = BitConverter.GetBytes(DeviceTypeNo);
            for (int i = 0; i < 2; i++)
                configBytes[8 + i] = fieldBytes[i];
            //Copy MAC-Address
            string[] fieldParts = MacAddr.Split(':');
            // MacAddr must hold six hex pairs joined by colons, the form the constructor produces;
            // fewer parts throw.
            for (int i = 0; i < 6; i++)
                configBytes[10 + i] = Convert.ToByte(fieldParts[i], 16);
            //Copy Hostname
            fieldBytes = System.Text.Encoding.ASCII.GetBytes(NewHostName);
            Array.Copy(fieldBytes, 0, configBytes, 16, fieldBytes.Length);
            //Copy IP-Adress
            fieldParts = NewIpAddr.Split('.');
            for (int i = 0; i < 4; i++)
                configBytes[272 + i] = Convert.ToByte(fieldParts[i]);
            //Copy Subnet mask
            fieldParts = NewSubnetMask.Split('.');
            for (int i = 0; i < 4; i++)
                configBytes[276 + i] = Convert.ToByte(fieldParts[i]);
            //Copy Default Gateway
            fieldParts = NewDefGatewayAddr.Split('.');
            for (int i = 0; i < 4; i++)
                configBytes[280 + i] = Convert.ToByte(fieldParts[i]);
            //Copy Maintenance IP
            fieldParts = NewMaintenanceIpAddr.Split('.');
            for (int i = 0; i < 4; i++)
                configBytes[284 + i] = Convert.ToByte(fieldParts[i]);

            //Copy Serial Device Number
            for (int i = 0; i < 4; i++)
                configBytes[288 + i] = calritoSerial[i];

            //Copy Loginname
            fieldBytes = System.Text.Encoding.ASCII.GetBytes(LoginName);
            Array.Copy(fieldBytes, 0, configBytes, 292, fieldBytes.Length);
            //Copy Password
            fieldBytes = Encoding.ASCII.GetBytes(Password);
            Array.Copy(fieldBytes, 0, configBytes, 420, fieldBytes.Length);

            if (NewUseDhcp == false)
            {
                configBytes[548] = 0x00;
            }
            else
            {
                configBytes[548] = 0x01;
            }

            return configBytes;
        }

        public void checkReceivedData(byte[] receivedBytes)
        {
            // Cleared first so only this reply's differences remain; a non-empty value later turns
            // the row pink.
            TransmissionErrors = string.Empty;
            // Bytes 0 and 1 are read big-endian as a length and bytes 8 and 9 little-endian as the
            // device type. The device-type check runs only when that length is 454.
            if (454 == (receivedBytes[0] << 8) + receivedBytes[1])
            {
                if (DeviceTypeNo != (receivedBytes[9] << 8) + receivedBytes[8])
                {
                    TransmissionErrors += "\n - Device type";
                }
            }

            // These identity fields are not taken from New* properties, so they are compared with
            // the values stored at construction.
            if (MacAddr != BitConverter.ToString(receivedBytes.Skip(10).Take(6).ToArray()).Replace('-', ':'))
            {
                TransmissionErrors += "\n - MAC-Address";
            }

            byte[] calritoSerialIn = receivedBytes.Skip(288).Take(4).ToArray();
            if (!calritoSerial.SequenceEqual(calritoSerialIn))
            {
                TransmissionErrors += "\n - Serial device number";
            }

            if (FirmwareVers != Encoding.ASCII.GetString(receivedBytes, 292, 80).TrimEnd('\0'))
            {
                TransmissionErrors += "\n - Firmware version";
            }

            string hwVersAndSerialDevNo = Encoding.ASCII.GetString(receivedBytes, 372, 80);
            int delimiterPosition = hwVersAndSerialDevNo.IndexOf('\0');
            if (HardwareVers != getHwVersion(hwVersAndSerialDevNo, delimiterPosition))
            {
                TransmissionErrors += "\n - Hardware version";
            }
            if (TransmissionErrors != string.Empty)
            {
                Error("There are differences between the previously saved and the received data of:" + TransmissionErrors);
            }
            // The current settings are overwritten from the reply first, so the New* values below
            // are checked against what the device now reports.
            HostName = Encoding.ASCII.GetString(receivedBytes, 16, 256).TrimEnd('\0');
            IpAddr = bytesToIpAddr(receivedBytes, 272);
            SubnetMask = bytesToIpAddr(receivedBytes, 276);
            DefGatewayAddr = bytesToIpAddr(receivedBytes, 280);
            MaintenanceIpAddr = bytesToIpAddr(receivedBytes, 284);
            setUseDhcp(receivedBytes);

            // With a non-zero status the settings are not compared, and configureDeviceRequest has
            // already set ChangedSettings to false.
            if(StatusErrorCode == 0)
            {
                string errorString = string.Empty;
                if (NewHostName != HostName)
                {
                    errorString += "\n - Host name";
                }
                if (NewIpAddr != IpAddr)
                {
                    errorString += "\n - IP-Address";
                }
                if (NewSubnetMask != SubnetMask)
                {
                    errorString += "\n - Subnet mask";
                }
                if (NewDefGatewayAddr != DefGatewayAddr)
                {
                    errorString += "\n - Default gateway";
                }
                if (NewMaintenanceIpAddr != MaintenanceIpAddr)
                {
                    errorString += "\n - Maintenance IP";
                }
                if (NewUseDhcp != UseDhcpCode)
                {
                    errorString += "\n - Use DHCP";
                }
                // When CheckPassword is set, the outcome is neither announced nor stored in
                // ChangedSettings, but any differences still go into TransmissionErrors.
                if (CheckPassword == false)
                {
                    if (errorString == string.Empty)
                    {
                        Message("New Settings changed successfully. \nDevice will reboot now.");
                        ChangedSettings = true;
                    }
                    else
                    {
                        Error("Change of" + errorString + "\nwasn't successful.");
                        ChangedSettings = false;
                    }
                }
                TransmissionErrors += errorString;
            }
        }

        public void configureDeviceRequest()
        {
            // sendCommandOld returns 454 zero bytes when no adapter got an answer, so an all-zero
            // buffer means no reply.
            byte[] responseBytes = sendCommandOld();
            if (responseBytes.All(b => b == 0))
            {
                ResponseReceived = false;
                Error("Error occured while sending / recieving. \nDevice isn't responding. \nMaybe device is inactive / rebooting.");
            }
            else
            {
                ResponseReceived = true;
                // Bytes 6 and 7 carry the status, decoded the same way as in the constructor.
                StatusErrorCode = BitConverter.ToUInt16(responseBytes, 6);
                bytesToStatusMessage();
                if (StatusErrorCode != 0)
                {
                    if (StatusErrorCode == 0x0100 || StatusErrorCode == 0x0200)
                    {
                        Error("invalid login");
                    }
                    else
                    {
                        Error(Status);
                    }
                    ChangedSettings = false;
                }
                // Runs even after an error status, so the device's current settings are still read
                // back.
                checkReceivedData(responseBytes);
            }
        }

        /// <summary>
        /// Sends the request through every adapter at once and takes the first answer that is not
        /// all zeros, so a quick failure on one adapter does not hide a reply on another. If IpAddr
        /// does not parse, no adapter answers or there are no adapters, 454 zero bytes are returned.
        /// </summary>
        public byte[] sendCommandOld()
        {
            // One slot per adapter; a slot stays null until its task stores an answer.
            byte[][] answers = new byte[Adapters.Count][];
            byte[] responseBytes = new byte[454];
            List<Task> tasks = new List<Task>();

            if (IPAddress.TryParse(IpAddr, out _))
            {
                foreach (var adapter in Adapters)
                {
                    // Built inside the loop, so each task gets its own array.
                    var sendBytes = convertToByteArray();
                    // Each task writes to the slot matching its adapter's position, so answers
                    // lines up with tasks.
                    var task = Task.Run(() => { answers[Adapters.IndexOf(adapter)] = sendCommandOld(adapter.ipAddresses.ElementAt(0), sendBytes); });
                    tasks.Add(task);
                }
                List<Task> pending = new List<Task>(tasks);
                // Stops at the first non-zero answer. Tasks still running are not awaited and go
                // on until their own timeout.
                while (pending.Count > 0 && responseBytes.All(b => b == 0))
                {
                    Task finished = pending[Task.WaitAny(pending.ToArray())];
                    pending.Remove(finished);
                    // A task that failed before sending leaves its slot null.
                    responseBytes = answers[tasks.IndexOf(finished)] ?? responseBytes;
                }
            }
            return responseBytes;
        }

        private byte[] sendCommandOld(IPAddress ip, byte[] sendBytes)
        {
            UdpClient udpClient;
            CancellationToken cancelationToken;
            byte[] response = new byte[454];

            try
            {
                // Port 0 binds to the adapter's address on a free port chosen by the system.
                IPEndPoint localEndPoint = new IPEndPoint(ip, 0);
                udpClient = new UdpClient(localEndPoint);

                CancellationTokenSource tokenSource = new CancellationTokenSource();
                tokenSource.CancelAfter(3000); //3000ms, shouldn't be higher
                cancelationToken = tokenSource.Token;

                // The receive loop is started first and given 50 ms before the request is sent.
                var receiveTask = Task.Run(() => { response = receiveResponseOld(ref udpClient, cancelationToken); });
                Task.Delay(50).Wait();

                // The request goes to CalvetoBroadcastEndpoint, not to IpAddr, so replies from
                // other devices can arrive, and receiveResponseOld filters them out.
                udpClient.Send(sendBytes, sendBytes.Length, CalvetoBroadcastEndpoint);

                try
                {
                    // Kill udpClient after some time when no response is received
                    receiveTask.Wait();
                }
                catch
                {
                }

                udpClient.Close();
                udpClient.Dispose();
            }
            catch (Exception)
            {
            }
            return response;
        }

        private byte[] receiveResponseOld(ref UdpClient udpClient, CancellationToken cancellationToken)
        {
            byte[] responseBytes = new byte[454];
            // The 200 ms timeout makes Receive return regularly so the cancellation check below
            // runs; the caller's token ends the loop after 3000 ms.
            udpClient.Client.ReceiveTimeout = 200;
            bool received = false;
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(IpAddr), 2355);

            while (!received)
            {
                try
                {
                    // Receive accepts datagrams from any sender and overwrites endPoint with the
                    // sender's address, so matching is done on the content.
                    responseBytes = udpClient.Receive(ref endPoint); //server ip && port

                    // Only service 258 with this switch's MAC ends the loop; other replies are
                    // read and ignored. A datagram shorter than 16 bytes makes the helpers throw
                    // and is treated like a timeout.
                    if (getService(responseBytes) == 258 && getMacAddress(responseBytes) == MacAddr)
                    {
                        received = true;
                    }
                }
                catch
                {
                    received = false; //went to timeout
                }

                try
                {
                    // Checked after every attempt, even a matching one, so a reply taken after
                    // cancellation is cleared and zeros are returned.
                    cancellationToken.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException)
                {
                    received = true;
                    Array.Clear(responseBytes, 0, responseBytes.Length);
                }
            }
            udpClient.Close();
            udpClient.Dispose();
            return responseBytes;
        }

        int getService(byte[] responseBytes)
        {
            // Bytes 4 and 5 little-endian, so 0x02 then 0x01 gives 258.
            return (responseBytes[5] << 8) + responseBytes[4];
        }

        string getMacAddress(byte[] responseBytes)
        {
            return BitConverter.ToString(responseBytes.Skip(10).Take(6).ToArray()).Replace('-', ':');
        }
        #endregion
    }

    class SortByIp : IComparer<CalvetoSwitch>
    {
        public int Compare(CalvetoSwitch x, CalvetoSwitch y)
        {
            string xIp = string.Empty;
            string yIp = string.Empty;
            // If either switch is null, both keys stay empty and the result is 0. An empty address
            // sorts before any real one.
            if (x != null && y != null)
            {
                if (!string.IsNullOrEmpty(x.IpAddr))
                {
                    xIp = padIp(x.IpAddr);
                }

                if (!string.IsNullOrEmpty(y.IpAddr))
                {
                    yIp = padIp(y.IpAddr);
                }
            }


            return xIp.CompareTo(yIp);
        }

        private string padIp(string ip)
        {
            int subIndex = ip.IndexOf('.');
            string oct1 = ip.Substring(0, subIndex++).PadLeft(3, '0');
            int nextindex = ip.IndexOf('.', subIndex);
            string oct2 = ip.Substring(subIndex, nextindex++ - subIndex);
            oct2 = oct2.PadLeft(3, '0');
            subIndex = ip.IndexOf('.', nextindex);
            string oct3 = ip.Substring(nextindex, subIndex++ - nextindex);
            oct3 = oct3.PadLeft(3, '0');
            string oct4 = ip.Substring(subIndex);
            oct4 = oct4.PadLeft(3, '0');
            return oct1 + oct2 + oct3 + oct4;
        }
    }
}
