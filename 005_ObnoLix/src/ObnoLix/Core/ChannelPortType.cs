using System;

namespace ObnoLix
{
    /// <summary>
    /// One hop of a channel template (ChannelData.GetOrderedTypes): the port type and, for panel ports, the panel architecture.
    /// </summary>
    public class ChannelPortType
    {
        public Type Type { get; private set; }

        public ConnectType Architecture { get; private set; }

        public ChannelPortType(Type portType, ConnectType architecture = ConnectType.CrossConnect)
        {
            Type = portType;
            Architecture = architecture;
        }
    }
}
