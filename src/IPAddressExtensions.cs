/*
 * Extension methods that do IPv4/IPv6 subnet arithmetic on raw address bytes: masking an address
 * down to its network address, filling the host bits to get the broadcast address, and comparing
 * two addresses for subnet membership. The byte-level helpers GetSubnetAddress and
 * GetBroadcastAddress are the base, and every IsInSameSubnet overload eventually reaches the
 * four-IPAddress version, which masks both addresses. String overloads parse first; most of them
 * return false or IPAddress.None on bad text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace PelneDor
{
	public static class IPAddressExtensions
	{
		public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
		{
			byte[] addressBytes = address.GetAddressBytes();
			byte[] maskBytes = subnetMask.GetAddressBytes();
			if (addressBytes.Length != maskBytes.Length)
			{
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
			}

			byte[] result = new byte[addressBytes.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (byte)(addressBytes[i] | maskBytes[i] ^ 255);
			}

			return new IPAddress(result);
		}

		public static IPAddress GetSubnetAddress(this IPAddress address, IPAddress subnetMask)
		{
			byte[] addressBytes = address.GetAddressBytes();
			byte[] maskBytes = subnetMask.GetAddressBytes();
			if (addressBytes.Length != maskBytes.Length)
			{
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
			}

			byte[] result = new byte[addressBytes.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (byte)(addressBytes[i] & maskBytes[i]);
			}

			return new IPAddress(result);
		}

		public static IPAddress GetSubnetAddress(this IPAddress address, string subnetMask)
		{
			// An unparsable mask yields IPAddress.None rather than an exception.
			IPAddress retVal = IPAddress.None;
			if (IPAddress.TryParse(subnetMask, out IPAddress ip))
			{
				retVal = GetSubnetAddress(address, ip);
			}

			return retVal;
		}

		public static bool IsInSameSubnet(this Constants.Adapter adapter, string address, string subnetMask)
		{
			bool result = false;

			// Loops though the list, rolls over to the next on failure
			for (int i = 0; i < adapter.ipAddresses.Count; i++)
			{
				if (IsInSameSubnet(adapter.ipAddresses.ElementAt(i), adapter.subnets.ElementAt(i), address, subnetMask))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		public static bool IsInSameSubnet(IPAddress address1, IPAddress subnetMask1, string address2, string subnetMask2)
		{
			bool result = false;
			if (IPAddress.TryParse(address2, out IPAddress ip1) && IPAddress.TryParse(subnetMask2, out IPAddress ip2))
			{
				// Test the two ip's and subnets
				result = IsInSameSubnet(address1, subnetMask1, ip1, ip2);
			}

			return result;
		}

		public static bool IsInSameSubnet(IPAddress address1, IPAddress subnetMask1, IPAddress address2, IPAddress subnetMask2)
		{
			// First, test the two addresses with the same subnet
			IPAddress network1a = address1.GetSubnetAddress(subnetMask1);
			IPAddress network2a = address2.GetSubnetAddress(subnetMask1);
			bool test1 = network1a.Equals(network2a);

			// then test the other way as well to the make sure the assertion works 
			// both ways.
			IPAddress network1b = address1.GetSubnetAddress(subnetMask2);
			IPAddress network2b = address2.GetSubnetAddress(subnetMask2);
			bool test2 = network1b.Equals(network2b);

			return test1 && test2;
		}

		public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
		{
			// Flop the address order so it works linear
			return IsInSameSubnet(address, subnetMask, address2, subnetMask);
		}

		public static bool IsInSameSubnet(this IPAddress address2, string address, string subnetMask)
		{
			bool result = false;

			// If both addresses parse correctly, then check it.
			if (IPAddress.TryParse(address, out IPAddress ip1) && IPAddress.TryParse(subnetMask, out IPAddress ip2))
			{
				result = IsInSameSubnet(address2, ip1, ip2);
			}

			return result;
		}

		public static bool IsInSameSubnet(this IPAddress address2, string address, IPAddress subnetMask)
		{
			// Unlike the all-string overload, IPAddress.Parse throws FormatException on bad text
			// instead of returning false.
			return IsInSameSubnet(address2, IPAddress.Parse(address), subnetMask);
		}

		public static bool IsIpAvailable(this List<IPAddress> addresses, String testAddress)
		{
			return !addresses.Exists(x => x.ToString() == testAddress);
		}

		public static IPAddress ParseDecimal(this string ipText)
		{
			// Uses this expression to filter
			// leading 0's from IPv4 segments
			// see https://regex101.com/r/eR7yJ6/1
			ipText = Regex.Replace(ipText, "0*([0-9]+)", "${1}");
			return IPAddress.Parse(ipText);
		}
	}
}
