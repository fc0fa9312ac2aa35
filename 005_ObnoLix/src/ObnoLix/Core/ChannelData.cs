/*
 * Builds an ordered view of a chain of ports from loose lists of ports and connections. The
 * constructor first classifies the chain into a ChannelType from counts of panel ports by
 * Architecture, smart panels and outlets. It then picks a chain end suited to that type and walks
 * the connections to fill OrderedPorts. Finally it derives ServerStatus from how many device ports
 * were reached. Each step reads what the previous one set, so the order of the three constructor
 * calls matters. The internal helpers then give expected port-type sequences and connection-side
 * sequences for Type, sized by the panel pairs GetPanelsPatchcords finds, look up connections, and
 * refresh the front and back state of each ordered port.
 */
using PropertiesHelper.Resources.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix;

namespace ObnoLix
{
    /// <summary>
    /// Only the four DataMember fields belong to the data contract. The Find and Get helpers read
    /// OrderedPorts, Connections and Type, so they expect those fields to be consistent with each
    /// other, as the constructor leaves them.
    /// </summary>
    [DataContract]
    public class ChannelData
    {
        /// <summary>
        /// Ports in walk order, from the end chosen by GetChannelFirstPort to the last port the
        /// walk reaches. Input ports the walk never reaches are not included.
        /// </summary>
        [DataMember]
        public List<Port> OrderedPorts;

        /// <summary>
        /// The connection list given to the constructor, stored as is; every lookup in this class
        /// scans it from the start.
        /// </summary>
        [DataMember]
        public List<PortConnection> Connections;

        /// <summary>
        /// Set once in the constructor by GetChannelType, before ports are ordered, and read by
        /// GetChannelFirstPort, GetOrderedTypes and GetOrderedConnectionSides.
        /// </summary>
        [DataMember]
        public ChannelType Type;

        /// <summary>
        /// Starts as Unused and is recomputed by InitServerStatus as the last step of construction.
        /// </summary>
        [DataMember]
        public OutletServerStatus ServerStatus = OutletServerStatus.Unused;
        
        /// <summary>
        /// The three calls below depend on each other in this order: the type chooses the start
        /// port, and the ordered ports decide the status.
        /// </summary>
        public ChannelData(List<Port> ports, List<PortConnection> connections)
        {
            // A null port list, an empty port list or a null connection list all raise
            // NullReferenceException before any work is done; an empty connection list is
            // accepted.
            if (ports == null || ports.Count == 0 || connections == null)
            {
                throw new NullReferenceException();
            }
            // Type must be known before SetChannelPortsAndConnections runs, because
            // GetChannelFirstPort switches on it to choose where the walk begins.
            Type = GetChannelType(ports, connections);
            SetChannelPortsAndConnections(ports, connections);
            // Runs last because it counts device ports in OrderedPorts and checks Connections,
            // both of which are set by the call above.
            InitServerStatus();
        }
        
        /// <summary>
        /// Maps the number of device ports in the chain to a status: 0 gives Undetected or Unused,
        /// 1 gives Partial or Unused, 2 gives FullChannel, and three or more give Unused.
        /// </summary>
        private void InitServerStatus()
        {
            // Only RackEndDevicePort and DevicePort entries with a PortId other than 0, the int
            // default, are counted. Example: a RackEndDevicePort with id 7, two panels and a
            // DevicePort with id 0 count as 1, and with four ordered ports the status becomes
            // Partial.
            var deviceCount = OrderedPorts.OfType<RackEndDevicePort>().Count(p => p.PortId != default(int)) +
                               OrderedPorts.OfType<DevicePort>().Count(p => p.PortId != default(int));
            // The status is reset first so that every case that sets nothing, including a count
            // above two, ends as Unused.
            ServerStatus = OutletServerStatus.Unused;
            switch (deviceCount)
            {
                // With no device port, the status is Undetected only when the chain holds at least
                // one BasePanelPort and the connection list is not empty. A lone panel with no
                // connections stays Unused.
                case 0:
                    if (OrderedPorts.OfType<BasePanelPort>().Count() > 0)
                    {
                        if (Connections.Count() > 0)
                        {
                            ServerStatus = OutletServerStatus.Undetected;    
                        }
                    }
                    break;
                case 1:
                    // A single device port that reached no other port stays Unused; once the walk
                    // reached any further port, the status is Partial.
                    if (OrderedPorts.Count() > 1)
                    {
                        ServerStatus = OutletServerStatus.Partial;
                    }
                    break;
                case 2:
                    ServerStatus = OutletServerStatus.FullChannel;
                    break;
                // Three or more counted device ports fall through here and keep the Unused value
                // set above.
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Walks from the chosen first port, asking GetChannelNextPort each time for the port
        /// across a connection that does not lead back to the previous port. The walk stops when
        /// that call returns null.
        /// </summary>
        private void SetChannelPortsAndConnections(List<Port> ports, List<PortConnection> connections)
        {
            // Assigned before the first-port search because GetChannelFirstPort filters ports by
            // how many entries of Connections touch them.
            Connections = connections;
            List<Port> orderedPorts = new List<Port>();
            Port firstPort = GetChannelFirstPort(ports);
            Port prevPort = null;
            Port processedPort = null;
            while(firstPort != null)
            {
                orderedPorts.Add(firstPort);
                // processedPort keeps the port just added, so that after firstPort moves on,
                // prevPort is the port the walk came from. Example: in S–P–Q, when the walk is at
                // P, prevPort is S, so the connection to S is skipped and Q comes next.
                processedPort = firstPort;
                firstPort = GetChannelNextPort(ports, firstPort, prevPort);
                prevPort = processedPort;
            }

            OrderedPorts = orderedPorts;            
        }

        /// <summary>
        /// Takes the port's first side-1 connection and first side-0 connection, keeps one that
        /// does not touch prevPort by PortId, and returns the port at its other end. It returns
        /// null when no connection qualifies, which ends the walk in SetChannelPortsAndConnections.
        /// </summary>
        private Port GetChannelNextPort(List<Port> ports, Port port, Port prevPort)
        {
            PortConnection connection = null;
            // Only the first connection per side is seen, since both helpers use FirstOrDefault.
            // They match the port with ==, while the tests below compare PortId.
            PortConnection frontConnection = FindFrontConnection(port);
            PortConnection backConnection = FindBackConnection(port);
            if (frontConnection != null)
            {
                if (prevPort == null)
                {
                    connection = frontConnection;
                }
                else if (frontConnection.Port1.PortId != prevPort.PortId &&
                    frontConnection.Port2.PortId != prevPort.PortId)
                {
                    connection = frontConnection;
                }                
            }
            // The back connection is tested after the front one, so when both qualify the back one
            // overwrites the front. At the start (prevPort null), a port with both sides connected
            // therefore walks out along its back connection.
            if (backConnection != null)
            {
                if (prevPort == null)
                {
                    connection = backConnection;
                }
                else if (backConnection.Port1.PortId != prevPort.PortId &&
                    backConnection.Port2.PortId != prevPort.PortId)
                {
                    connection = backConnection;
                }
            }
            if (connection != null)
            {
                // The neighbour is the connection's other end, taken from the connection object
                // itself rather than looked up in the ports list. If neither end has the current
                // port's PortId, the method falls through to null.
                if (connection.Port1.PortId == port.PortId)
                {
                    return connection.Port2;
                }
                else if (connection.Port2.PortId == port.PortId)
                {
                    return connection.Port1;
                }
            }
            // Also reached when the only connections lead back to prevPort, which marks the far
            // end of the chain.
            return null;
        }

        /// <summary>
        /// Chooses the port the walk starts from. Candidates are ports touched by fewer than two
        /// connections, which are the chain's ends. A preference order that depends on Type picks
        /// among them, and if nothing matches, the first candidate is used.
        /// </summary>
        private Port GetChannelFirstPort(List<Port> ports)
        {
            // With a single port there is nothing to choose; the constructor rules out an empty
            // list, so this returns that one port.
            if (ports.Count() <= 1)
            {
                return ports.FirstOrDefault();
            }
            
            // Matches ports with ==, so a port with no connections is a candidate too. Example: in
            // S–P–Q, where P has a connection on each side, only S and Q qualify.
            var portsWithOneConnection = ports.Where(p => Connections.Count(con => con.Port1 == p || con.Port2 == p) < 2).ToList();
            Port tempPort = null;
            switch (Type)
            {
                case ChannelType.A:
                case ChannelType.B:
                    // For A and B, the first choice is a RackEndDevicePort end that has a
                    // connection with side 1 on both ends, the side value FindFrontConnection
                    // treats as front. Otherwise the first BasePanelPort end is used.
                    tempPort = portsWithOneConnection.OfType<RackEndDevicePort>()
                        .FirstOrDefault(p => Connections.Count(c => c.Port1Side == 1 && c.Port2Side == 1 && 
                            (c.Port1.PortId == p.PortId || c.Port2.PortId == p.PortId)) > 0);
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<BasePanelPort>().FirstOrDefault();
                    }
                    break;
                case ChannelType.C:
                case ChannelType.H:
                case ChannelType.F:
                case ChannelType.L:
                case ChannelType.K:
                    // The first choice is a RackEndDevicePort end with a touching connection that
                    // has a SmartPanelPort at either end. The fallbacks are a SmartPanelPort end,
                    // then an OutletPort end.
                    tempPort = portsWithOneConnection.OfType<RackEndDevicePort>()
                        .FirstOrDefault(p => Connections.Count(c => (c.Port1.PortId == p.PortId || c.Port2.PortId == p.PortId) &&
                            (c.Port1 is SmartPanelPort || c.Port2 is SmartPanelPort)) > 0);
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<SmartPanelPort>().FirstOrDefault();
                    }
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<OutletPort>().FirstOrDefault();
                    }
                    break;
                case ChannelType.D:
                case ChannelType.D1:
                    // For D and D1 a SwitchPort end comes first, then any RackEndDevicePort end,
                    // with no check on its connections.
                    tempPort = portsWithOneConnection.OfType<SwitchPort>().FirstOrDefault();
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<RackEndDevicePort>().FirstOrDefault();
                    }
                    break;
                case ChannelType.E:
                case ChannelType.G1:
                case ChannelType.G: 
                    // The first choice is a RackEndDevicePort end with a side-1-to-side-1
                    // connection that has a BasePanelPort at either end. The fallbacks are a
                    // non-smart BasePanelPort end with Architecture 1, then an OutletPort end.
                    tempPort = portsWithOneConnection.OfType<RackEndDevicePort>()
                        .FirstOrDefault(p => Connections.Count(c => c.Port1Side == 1 && c.Port2Side == 1 &&
                            (c.Port1.PortId == p.PortId || c.Port2.PortId == p.PortId) && 
                            (c.Port1 is BasePanelPort || c.Port2 is BasePanelPort)) > 0);
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<BasePanelPort>().FirstOrDefault(p => !(p is SmartPanelPort) && p.Architecture == 1);
                    }
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<OutletPort>().FirstOrDefault();
                    }
                    break;
                case ChannelType.F1:
                case ChannelType.K1: 
                    // Works like the E/G group, except the connection needs side 0 on at least one
                    // end and the panel fallback requires Architecture 0.
                    tempPort = portsWithOneConnection.OfType<RackEndDevicePort>()
                        .FirstOrDefault(p => Connections.Count(c => (c.Port1Side == 0 || c.Port2Side == 0) &&
                           (c.Port1.PortId == p.PortId || c.Port2.PortId == p.PortId) &&
                            (c.Port1 is BasePanelPort || c.Port2 is BasePanelPort)) > 0);
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<BasePanelPort>().FirstOrDefault(p => !(p is SmartPanelPort) && p.Architecture == 0);
                    }
                    if (tempPort == null)
                    {
                        tempPort = portsWithOneConnection.OfType<OutletPort>().FirstOrDefault();
                    }
                    break;
            }
            // Used when no preference matched. If every port is touched by two or more
            // connections, the candidate list is empty and First throws InvalidOperationException.
            if (tempPort == null)
            {
                tempPort = portsWithOneConnection.First();
            }
            return tempPort;
        }
        /// <summary>
        /// Classifies the chain from counts alone: BasePanelPorts split by Architecture 0 and 1,
        /// smart panels in each group, and OutletPorts. Connections matter only to detect a
        /// side-0-to-side-0 link between two Architecture 0 panels. The loop handles a long chain
        /// of Architecture 0 panels by removing two at a time until a rule fits.
        /// </summary>
        private static ChannelType GetChannelType(List<Port> ports, List<PortConnection> connections)
        {
            var panelsXc = ports.OfType<BasePanelPort>().Where(p => p.Architecture == 0).ToList();
            var panelsX = ports.OfType<BasePanelPort>().Where(p => p.Architecture == 1).ToList();
            var XCpanelsCount = panelsXc.Count;
            var XCSmartCount = panelsXc.OfType<SmartPanelPort>().Count();
            var XPanelsCount = panelsX.Count;
            var XSmartCount = panelsX.OfType<SmartPanelPort>().Count();
            var OutletsCount = ports.OfType<OutletPort>().Count();
            
            // Throws InvalidOperationException with a resource message for more than two smart
            // Architecture 0 panels, more than one smart Architecture 1 panel, or smart panels in
            // both groups. The checks below can therefore assume at most one group has smart
            // panels.
            if (XCSmartCount > 2 || XSmartCount > 1 || (XCSmartCount > 0 && XSmartCount > 0))
            {
                throw new InvalidOperationException(ExceptionsResources.Channel_TooManySmart);
            }
            while (true)
            {
                // One Architecture 1 panel and nothing else gives A, or B when that panel is
                // smart.
                if (XCpanelsCount == 0 && XPanelsCount == 1 && OutletsCount == 0)
                {
                    if (XSmartCount == 0)
                    {
                        return ChannelType.A;
                    }
                    return ChannelType.B;
                }
                // No Architecture 0 panel plus exactly two Architecture 1 panels or outlets gives
                // C when an Architecture 1 panel is smart, otherwise E.
                if (XCpanelsCount == 0 && XPanelsCount + OutletsCount == 2)
                {
                        if (XSmartCount == 1)
                    {
                        return ChannelType.C;
                    }
                    return ChannelType.E;
                }
                // One or two Architecture 0 panels alone: a connection joining two of them with
                // side 0 on both ends gives K or K1, and its absence gives D or D1. In each pair
                // the first value is chosen when any Architecture 0 panel is smart.
                if (1 <= XCpanelsCount && XCpanelsCount <= 2 && XPanelsCount + OutletsCount == 0)
                {
                    var xcConnection = connections.FirstOrDefault(c =>
                        panelsXc.Contains(c.Port1) && panelsXc.Contains(c.Port2)
                        && c.Port1Side == 0 && c.Port2Side == 0);
                    if (xcConnection == null)
                    {
                        if (XCSmartCount > 0)
                        {
                            return ChannelType.D;
                        }
                        return ChannelType.D1;
                    }
                    if (XCSmartCount > 0)
                    {
                        return ChannelType.K;
                    }
                    return ChannelType.K1;
                }
                // One or two Architecture 0 panels plus exactly one Architecture 1 panel or
                // outlet. This gives H when that panel is smart, F when an Architecture 0 panel is
                // smart, and F1 otherwise; the check above rules out both being smart.
                if (1 <= XCpanelsCount && XCpanelsCount <= 2 && XPanelsCount + OutletsCount == 1)
                {
                        if (XSmartCount == 1)
                    {
                        return ChannelType.H;
                    }
                    if (XCSmartCount > 0)
                    {
                        return ChannelType.F;
                    }
                    return ChannelType.F1;
                }
                // Two Architecture 0 panels plus two others. G needs both Architecture 0 panels to
                // be smart, and a smart Architecture 1 panel gives L. A single smart Architecture
                // 0 panel falls through to G1.
                if (XCpanelsCount == 2 && XPanelsCount + OutletsCount == 2)
                {
                    if (XCSmartCount == 2)
                    {
                        return ChannelType.G;
                    }
                    if (XSmartCount > 0)
                    {
                        return ChannelType.L;
                    }
                    return ChannelType.G1;
                }
                // Three or four Architecture 0 panels alone go straight to K or K1, without the
                // side-0 link check used for one or two.
                if (3 <= XCpanelsCount && XCpanelsCount <= 4 && XPanelsCount + OutletsCount == 0)
                {
                    if (XCSmartCount > 0)
                    {
                        return ChannelType.K;
                    }
                    return ChannelType.K1;
                }
                // When no rule fits and there are at most two Architecture 0 panels, the loop ends
                // and the type is E.
                if (XCpanelsCount <= 2)
                {
                    break;
                }
                // Otherwise two Architecture 0 panels are dropped from the count and the rules run
                // again; smart counts keep their values. Example: six such panels plus one outlet
                // fail at 6 and at 4, then at 2 the one-other rule gives F or F1.
                XCpanelsCount -= 2;
            }
            // Reached by chains that fit no rule, for example ports with no panels or outlets at
            // all, or three Architecture 1 panels and nothing else; these are treated as E.
            return ChannelType.E;
        }
        /// <summary>
        /// Returns the first connection in which the port, compared with ==, sits on side 1, or
        /// null if there is none. Further side-1 connections on the same port are ignored.
        /// </summary>
        internal PortConnection FindFrontConnection(Port port)
        {
            return Connections.FirstOrDefault(con => (con.Port1 == port && con.Port1Side == 1) || 
                (con.Port2 == port && con.Port2Side == 1));
        }

        /// <summary>
        /// Does the same search for side 0; GetChannelNextPort and GetPanelsPatchcords see at most
        /// one connection per side through these helpers.
        /// </summary>
        internal PortConnection FindBackConnection(Port port)
        {
            return Connections.FirstOrDefault(con => (con.Port1 == port && con.Port1Side == 0) ||
                (con.Port2 == port && con.Port2Side == 0));
        }

        /// <summary>
        /// Returns the shared side-1 connection of both ports when it is one object and a
        /// PatchCord. If neither port has one, both lookups are null and compare equal, but null
        /// fails the is test, so the result is null.
        /// </summary>
        internal PatchCord FindPatchcord(Port port1, Port port2)
        {
            var port1Con = FindFrontConnection(port1);
            var port2Con = FindFrontConnection(port2);
            if (port1Con == port2Con && port1Con is PatchCord)
            {
                return port1Con as PatchCord;
            }
            return null;
        }

        /// <summary>
        /// Builds one or two expected sequences of port types, listed from the first position to
        /// the last, for the current Type. When a Type has two, the first ends with OutletPort and
        /// DevicePort and the second with a FrontToFront BasePanelPort and ServerPort.
        /// </summary>
        internal List<List<ChannelPortType>> GetOrderedTypes()
        {
            List<List<ChannelPortType>> result = new List<List<ChannelPortType>>();
            // Derived from OrderedPorts, so it reflects the ordered chain. H, F1, L, K1, G1 and K
            // add two FrontToBack BasePanelPort positions per entry, and zero entries add none.
            var panelsCount = GetPanelsPatchcords().Count;
            switch (Type)
            {
                case ChannelType.A:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(ServerPort)),                     
                    });
                    break;
                case ChannelType.B:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(ServerPort)),
                    });                    
                    break;
                case ChannelType.C:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(OutletPort)),
                        new ChannelPortType(typeof(DevicePort)),
                    });
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(ServerPort)),
                    });
                    break;
                case ChannelType.D:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(ServerPort)),
                    });
                    break;
                case ChannelType.D1:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(ServerPort)),
                    });
                    break;
                case ChannelType.E:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(OutletPort)),
                        new ChannelPortType(typeof(DevicePort)),
                    });
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(ServerPort)),
                    });
                    break;
                case ChannelType.H:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts.Add(new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack)); 
                        }
                        channelParts.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts);
                        break;
                    }
                // F lists its two smart panels as fixed positions and does not use panelsCount.
                case ChannelType.F:
                    
                        result.Add(new List<ChannelPortType>()
                        {
                            new ChannelPortType(typeof(SwitchPort)),
                            new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                            new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                            new ChannelPortType(typeof(OutletPort)),
                            new ChannelPortType(typeof(DevicePort)),
                        });
                        result.Add(new List<ChannelPortType>()
                        {
                            new ChannelPortType(typeof(SwitchPort)),
                            new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                            new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                            new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                            new ChannelPortType(typeof(ServerPort)),
                        });
                        break;
                case ChannelType.F1:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts.Add(new ChannelPortType(typeof(OutletPort)));
                        channelParts.Add(new ChannelPortType(typeof(DevicePort)));
                        
                        result.Add(channelParts);

                        var channelParts2 = new List<ChannelPortType>();
                        channelParts2.Add(new ChannelPortType(typeof(SwitchPort)));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack)); 
                        }
                        channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront));
                        channelParts2.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts2);
                        break;
                    }
                case ChannelType.L:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts.Add(new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts.Add(new ChannelPortType(typeof(OutletPort)));
                        channelParts.Add(new ChannelPortType(typeof(DevicePort)));

                        result.Add(channelParts);


                        var channelParts2 = new List<ChannelPortType>();
                        channelParts2.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts2.Add(new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToFront));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront));
                        channelParts2.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts2);
                        break;
                    }
                // Example: with two panel entries, the K1 sequence is SwitchPort, four FrontToBack
                // BasePanelPort positions and ServerPort, six in all.
                case ChannelType.K1:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts);
                        break;
                    }
                case ChannelType.G1:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts.Add(new ChannelPortType(typeof(OutletPort)));
                        channelParts.Add(new ChannelPortType(typeof(DevicePort)));


                        result.Add(channelParts);

                        var channelParts2 = new List<ChannelPortType>();
                        channelParts2.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts2.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront));
                        channelParts2.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts2);

                        break;
                    }
                case ChannelType.K:
                    {
                        var channelParts = new List<ChannelPortType>();
                        channelParts.Add(new ChannelPortType(typeof(SwitchPort)));
                        channelParts.Add(new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack));
                        channelParts.Add(new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack));
                        for (int i = 0; i < panelsCount; i++)
                        {
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                            channelParts.Add(new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToBack));
                        }
                        channelParts.Add(new ChannelPortType(typeof(ServerPort)));

                        result.Add(channelParts);

                        break;

                    }
                // G has a fixed length in both sequences and does not use panelsCount.
                case ChannelType.G:
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(OutletPort)),
                        new ChannelPortType(typeof(DevicePort)),
                    });
                    result.Add(new List<ChannelPortType>()
                    {
                        new ChannelPortType(typeof(SwitchPort)),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(SmartPanelPort), ConnectType.FrontToBack),
                        new ChannelPortType(typeof(BasePanelPort), ConnectType.FrontToFront),
                        new ChannelPortType(typeof(ServerPort)),
                    });
                    break;
            }
            return result;
        }

        /// <summary>
        /// Lists the pair of sides used between consecutive positions of the sequence from
        /// GetOrderedTypes. For every Type, when panelsCount is at least one, this list has one
        /// entry fewer than that Type's first sequence. Example, K1 with two entries: (Front,Back),
        /// one (Front,Front),(Back,Back) pair, then (Front,Front),(Back,Front), which gives five
        /// entries for six positions.
        /// </summary>
        internal List<ChannelConnection> GetOrderedConnectionSides()
        {
            List<ChannelConnection> result = new List<ChannelConnection>();
            var panelsCount = GetPanelsPatchcords().Count;
            switch (Type)
            {
                case ChannelType.A:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.B:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.C:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.D:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.D1:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.E:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.H:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    // Runs panelsCount - 1 times because the fixed entries before and after
                    // already cover one panel entry. With panelsCount 0 the list keeps its four
                    // fixed entries while the H sequence has three positions.
                    for (int i = 0; i < panelsCount - 1; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.F:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.F1:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    // Runs the full panelsCount times here because the entries before and after
                    // the loop are single sides, not pairs.
                    for (int i = 0; i < panelsCount; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.L:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    for (int i = 0; i < panelsCount; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.K1:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    for (int i = 0; i < panelsCount - 1; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.G1:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    for (int i = 0; i < panelsCount; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
                case ChannelType.K:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    for (int i = 0; i < panelsCount - 1; i++)
                    {
                        result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                        result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    }
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Front));
                    break;
                case ChannelType.G:
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    result.Add(new ChannelConnection(Port.Side.Back, Port.Side.Back));
                    result.Add(new ChannelConnection(Port.Side.Front, Port.Side.Front));
                    break;
            }
            return result;
        }

        /// <summary>
        /// Groups the non-smart Architecture 0 panel ports of OrderedPorts. A panel whose front
        /// connection leads to another such panel is paired with it, and that partner is skipped
        /// later. A panel with no front connection is listed alone with a null partner. A panel
        /// whose front connection leads anywhere else is left out. Example: P1–P2 and P3–P4 joined
        /// side 1 to side 1 give two entries, which is the panelsCount the two Get methods above
        /// use.
        /// </summary>
        internal List<KeyValuePair<Port, Port>> GetPanelsPatchcords()
        {
            List<KeyValuePair<Port, Port>> panels = new List<KeyValuePair<Port, Port>>();
            var xcPanels = OrderedPorts.OfType<BasePanelPort>().Where(p => 
                p.Architecture == 0 && !(p is SmartPanelPort)).ToList();
            List<BasePanelPort> processedPanels = new List<BasePanelPort>();
            foreach (var panel in xcPanels)
            {
                if (!processedPanels.Contains(panel))
                {
                    var panelConnection = FindFrontConnection(panel);
                    if (panelConnection == null)
                    {
                        panels.Add(new KeyValuePair<Port, Port>(panel, null));
                    }
                    else
                    {
                        // The partner is the connection's other end by PortId. The as cast yields
                        // null for any other port type, and null is never in xcPanels because
                        // OfType drops nulls, so such panels add no entry.
                        var secondConnectionPanel = (panelConnection.Port1.PortId == panel.PortId ?
                            panelConnection.Port2 : panelConnection.Port1) as BasePanelPort;
                        if (xcPanels.Contains(secondConnectionPanel))
                        {
                            panels.Add(new KeyValuePair<Port, Port>(panel, secondConnectionPanel));
                            // Only the partner needs marking, since the loop has already moved
                            // past the current panel.
                            processedPanels.Add(secondConnectionPanel);
                        }
                    }
                }
            }
            return panels;
        }

        /// <summary>
        /// For each ordered port, loads its parent first, then passes all of its side-1 connections
        /// to RefreshFrontState and all of its side-0 connections to RefreshBackState. Unlike the
        /// Find helpers, these filters match by PortId and keep every match, not only the first.
        /// </summary>
        internal void RefreshPortsStates(WebEntities context)
        {
            foreach (Port port in OrderedPorts)
            {
                port.LoadParent();
                List<PortConnection> frontConnections = Connections.Where(con => (con.Port1.PortId == port.PortId && con.Port1Side == 1) ||
                     (con.Port2.PortId == port.PortId && con.Port2Side == 1)).ToList();
                port.RefreshFrontState(context, frontConnections, false);
                List<PortConnection> backConnections = Connections.Where(con => (con.Port1.PortId == port.PortId && con.Port1Side == 0) ||
                    (con.Port2.PortId == port.PortId && con.Port2Side == 0)).ToList();
                port.RefreshBackState(context, backConnections, false);
            }
        }
    }
}
