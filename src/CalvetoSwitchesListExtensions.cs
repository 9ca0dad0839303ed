/*
 * Extension methods that prepare a list of switches for display and configuration. They flag
 * switches whose IP string is shared, give every switch the same adapter list, number each switch
 * and collect all main and maintenance addresses. Each one walks the list with ForEach and changes
 * the switch objects in place.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace PelneDor
{
    static class CalvetoSwitchesListExtensions
    {
        /// <summary>
        /// Each switch is compared with every other one, so the cost grows with the square of the
        /// count, and addresses match only as identical strings. The flag is only ever set here, so
        /// a switch flagged by an earlier call stays flagged.
        /// </summary>
        public static void CheckSameIp(this List<CalvetoSwitch> calvetoSwitches)
        {
            calvetoSwitches.ForEach(calvetoSwitch =>
            {
                if (calvetoSwitches.Exists(x => x.IpAddr == calvetoSwitch.IpAddr && x != calvetoSwitch))
                {
                    calvetoSwitch.SameIp = true;
                }
            });
        }

        /// <summary>
        /// Every switch receives the same list reference, so later changes to adapters are seen by
        /// all switches.
        /// </summary>
        public static void SetAdapters(this List<CalvetoSwitch> calvetoSwitches, List<Constants.Adapter> adapters)
        {
            calvetoSwitches.ForEach(calvetoSwitch =>
            {
                calvetoSwitch.Adapters = adapters;
            });
        }

        /// <summary>
        /// Gives each switch its position in the list, which calvetoSwitchToRow shows 1-based.
        /// </summary>
        public static void SetIndices(this List<CalvetoSwitch> calvetoSwitches)
        {
            int offset = 0;

            calvetoSwitches.ForEach(calvetoSwitch =>
            {
                // IndexOf scans from the start for each element, so the third switch gets 2 and is
                // shown as 3.
                calvetoSwitch.Index = calvetoSwitches.IndexOf(calvetoSwitch);

                calvetoSwitch.Index -= offset;
                if (calvetoSwitch.Index != calvetoSwitches.IndexOf(calvetoSwitch) - offset)
                {
                    offset = calvetoSwitches.IndexOf(calvetoSwitch) - calvetoSwitch.Index;
                }
            });
        }

        /// <summary>
        /// Returns both the main and the maintenance address of every switch except calveto. Throws if
        /// either string is not a valid IP address.
        /// </summary>
        public static List<IPAddress> GetIPAddresses(this List<CalvetoSwitch> calvetoSwitches, CalvetoSwitch calveto = null)
        {
            var ips = new List<IPAddress>();

            calvetoSwitches.ForEach(calvetoSwitch =>
            {
                // The comparison is by reference, so with the default null every switch
                // contributes, main address first and then maintenance address.
                if (calvetoSwitch != calveto)
                {
                    ips.Add(IPAddress.Parse(calvetoSwitch.IpAddr));
                    ips.Add(IPAddress.Parse(calvetoSwitch.MaintenanceIpAddr));
                }
            });

            return ips;
        }
    }
}
