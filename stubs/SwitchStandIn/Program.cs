// Stand-in for the switches on the plant network, which are devices and are not here. It plays
// the switches listed in switches.txt beside it and answers the search and configure requests of
// shared/protocol.md on UDP 127.0.0.1:2355, keeping every change in memory only.
// Start: mono SwitchStandIn.exe [password]   (the password it expects; empty by default)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SwitchStandIn
{
    static class Program
    {
        const ushort SearchService = 257;
        const ushort ConfigureService = 258;

        static void Main(string[] args)
        {
            string password = args.Length > 0 ? args[0] : "";
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "switches.txt");
            List<byte[]> switches = File.ReadAllLines(dataFile)
                .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
                .Select(parseSwitch)
                .ToList();

            using (UdpClient udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, 2355)))
            {
                Console.WriteLine("Switch stand-in playing {0} switches on 127.0.0.1:2355", switches.Count);
                while (true)
                {
                    IPEndPoint sender = null;
                    byte[] request = udpClient.Receive(ref sender);
                    if (request.Length < 8)
                    {
                        continue;
                    }

                    ushort service = BitConverter.ToUInt16(request, 6);
                    if (service == SearchService)
                    {
                        foreach (byte[] state in switches)
                        {
                            send(udpClient, sender, state, SearchService, 0);
                        }
                    }
                    else if (service == ConfigureService && request.Length == 550)
                    {
                        byte[] state = switches.FirstOrDefault(s => s.Skip(10).Take(6).SequenceEqual(request.Skip(10).Take(6)));
                        if (state != null)
                        {
                            send(udpClient, sender, state, ConfigureService, configure(state, request, password));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the login and, when it holds, takes the new host name, addresses and DHCP flag.
        /// Returns the status of the reply.
        /// </summary>
        static ushort configure(byte[] state, byte[] request, string password)
        {
            if (asciiField(request, 292, 128) != "administrator")
            {
                return 0x0100;
            }
            if (asciiField(request, 420, 128) != password)
            {
                return 0x0200;
            }

            // host name (16-271) and IP, mask, gateway, maintenance IP (272-287) lie at the same
            // offsets in the request and the reply
            Array.Copy(request, 16, state, 16, 272);
            state[452] = request[548];
            return 0;
        }

        static void send(UdpClient udpClient, IPEndPoint receiver, byte[] state, ushort service, ushort status)
        {
            byte[] reply = (byte[])state.Clone();
            BitConverter.GetBytes(service).CopyTo(reply, 4);
            BitConverter.GetBytes(status).CopyTo(reply, 6);
            udpClient.Send(reply, reply.Length, receiver);
        }

        /// <summary>
        /// Makes the 454-byte reply of one line of switches.txt, status and service left zero.
        /// </summary>
        static byte[] parseSwitch(string line)
        {
            string[] fields = line.Split(';');
            byte[] state = new byte[454];
            state[0] = 0x01;
            state[1] = 0xC6;
            state[2] = 1;
            BitConverter.GetBytes(Convert.ToUInt16(fields[1], 16)).CopyTo(state, 8);
            fields[0].Split(':').Select(part => Convert.ToByte(part, 16)).ToArray().CopyTo(state, 10);
            Encoding.ASCII.GetBytes(fields[2]).CopyTo(state, 16);
            for (int i = 0; i < 4; i++)
            {
                IPAddress.Parse(fields[3 + i]).GetAddressBytes().CopyTo(state, 272 + 4 * i);
            }
            state[452] = byte.Parse(fields[7]);
            byte[] serial = BitConverter.GetBytes(uint.Parse(fields[8]));
            Array.Reverse(serial);
            serial.CopyTo(state, 288);
            Encoding.ASCII.GetBytes(fields[9]).CopyTo(state, 292);
            Encoding.ASCII.GetBytes(fields[10] + "\0" + fields[8]).CopyTo(state, 372);
            state[453] = byte.Parse(fields[11]);
            return state;
        }

        static string asciiField(byte[] data, int start, int length)
        {
            return Encoding.ASCII.GetString(data, start, length).TrimEnd('\0');
        }
    }
}
