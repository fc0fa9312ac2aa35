/*
 * Discovery request built from a subnet count, with the given switches appended to its own list.
 */
using System.Collections.Generic;
using SnmpProxyAPI;

namespace ObnoLix
{
    internal class GlobalRequest : DiscoveryRequest
    {
        public GlobalRequest() { }

        public GlobalRequest(int subnetsNum, List<Switch> switches)
        {
            SubnetsNum = subnetsNum;
            Switches.AddRange(switches);
        }
    }
}
