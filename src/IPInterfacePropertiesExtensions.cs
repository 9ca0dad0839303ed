/*
 * Reads IPv4 unicast addresses and their masks from a network interface's IP properties and passes
 * them to IPAddressExtensions for broadcast and subnet checks. Single-value helpers take the first
 * IPv4 entry and fall back to IPAddress.None; list helpers collect every IPv4 entry in interface
 * order.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PelneDor
{
	internal static class IPInterfacePropertiesExtensions
	{
		public static IPAddress GetIPv4Address(this IPInterfaceProperties ipProperties)
		{
			IPAddress retVal = IPAddress.None;

			foreach (var unicastAddress in ipProperties.UnicastAddresses)
			{
				if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					retVal = unicastAddress.Address;
					break;
				}
			}

			return retVal;
		}

		public static List<IPAddress> GetIPv4AddressList(this IPInterfaceProperties ipProperties)
		{
			List<IPAddress> retVal = new List<IPAddress>();

			foreach (var unicastAddress in ipProperties.UnicastAddresses)
			{
				if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					retVal.Add(unicastAddress.Address);
				}
			}

			return retVal;
		}

		public static IPAddress GetIPv4Subnet(this IPInterfaceProperties ipProperties)
		{
			IPAddress retVal = IPAddress.None;

			foreach (var unicastAddress in ipProperties.UnicastAddresses)
			{
				if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					retVal = unicastAddress.IPv4Mask;
					break;
				}
			}

			return retVal;
		}

		public static List<IPAddress> GetIPv4SubnetList(this IPInterfaceProperties ipProperties)
		{
			List<IPAddress> retVal = new List<IPAddress>();

			foreach (var unicastAddress in ipProperties.UnicastAddresses)
			{
				if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					retVal.Add(unicastAddress.IPv4Mask);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Filling both lists in the same pass keeps address i and mask i together, the index
		/// pairing that the adapter overload of IsInSameSubnet relies on.
		/// </summary>
		public static void GetIPv4AddressSubnetList(this IPInterfaceProperties ipProperties, out List<IPAddress> ipAddresses, out List<IPAddress> subnets)
		{
			ipAddresses = new List<IPAddress>();
			subnets = new List<IPAddress>();
			foreach (var unicastAddress in ipProperties.UnicastAddresses)
			{
				if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					ipAddresses.Add(unicastAddress.Address);
					subnets.Add(unicastAddress.IPv4Mask);
				}
			}
		}


		public static IPAddress GetBroadcastAddress(this IPInterfaceProperties ipProperties)
		{
			return IPAddressExtensions.GetBroadcastAddress(ipProperties.GetIPv4Address(), ipProperties.GetIPv4Subnet());
		}

		public static bool IsInSameSubnet(this IPInterfaceProperties ipProperties, IPAddress address)
		{
			// Only the interface's first IPv4 address and mask are used, and that mask is applied
			// to both addresses.
			return IPAddressExtensions.IsInSameSubnet(ipProperties.GetIPv4Address(), address, ipProperties.GetIPv4Subnet());
		}

		public static bool IsInSameSubnet(this IPInterfaceProperties ipProperties, string address)
		{
			// A malformed address string throws FormatException through IPAddress.Parse.
			return IPAddressExtensions.IsInSameSubnet(ipProperties.GetIPv4Address(), address, ipProperties.GetIPv4Subnet());
		}
	}
}
