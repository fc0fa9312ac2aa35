/*
 * Snapshots a ChannelData as two plain integer lists, the PortId of each ordered port and the Id
 * of each connection, in source order.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObnoLix
{
    public class CachedChannelData
    {
        public List<int> OrderedPorts;
        public List<int> Connections;

        public CachedChannelData(ChannelData data)
        {
            OrderedPorts = data.OrderedPorts.Select(p => p.PortId).ToList();
            Connections = data.Connections.Select(c => c.Id).ToList();
        }
    }
}
