/*
 * Assembles a channel, meaning the chain of ports linked through port connections, from any member
 * port, and turns it into a Channel whose ports carry front and back states, error codes and an
 * overall OutletServerStatus. The ChannelManager singleton keeps a per-port cache of channel
 * membership behind a reader-writer lock. On a hit, GetChannelData reloads the chain by its stored
 * ids; on a miss, it walks connections recursively from the start port and caches what it finds.
 * CalculateChannelState then pads the chain with dummy ports to fit a channel definition and folds
 * scanner statuses into the server status. It then calls, by reflection, a public static
 * Calculate{Type}_S{scanner}_U{user} method that marks the ChannelPort entries through the shared
 * Mark helpers. Report building, outlet status updates and cache invalidation reuse the same walk
 * and cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CommonServersLib;

namespace ObnoLix
{
    /// <summary>
    /// Singleton: the constructor is private, so Instance is the only object, and the channel cache
    /// it holds is shared by every caller in the process.
    /// </summary>
    public class ChannelManager
    {
        /// <summary>
        /// Created once during type initialisation, before any caller can reach Instance.
        /// </summary>
        private static ChannelManager _instanse = new ChannelManager();
        public static ChannelManager Instance { get { return _instanse; } }

        /// <summary>
        /// Guards _portsChannelCache: lookups take it for reading, and every insert, removal, clear
        /// or replacement of the dictionary takes it for writing.
        /// </summary>
        private System.Threading.ReaderWriterLock _locker = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// Keyed by real port id. Each member port of a channel gets its own entry built from the
        /// same ChannelData, so a lookup by any member finds the whole channel's ordered port ids
        /// and connection ids.
        /// </summary>
        private Dictionary<int, CachedChannelData> _portsChannelCache;

        /// <summary>
        /// These three tokens become the text after "_S" and "_U" in the reflective method names,
        /// so they must match the handler names exactly; for example, "full" and "partial" give
        /// CalculateB_Sfull_Upartial.
        /// </summary>
        private const string CHANNEL_OPEN = "open";
        private const string CHANNEL_PARTIAL = "partial";
        private const string CHANNEL_FULL = "full";

        private ChannelManager()
        {
            _portsChannelCache = new Dictionary<int, CachedChannelData>();
            _locker = new System.Threading.ReaderWriterLock();
        }

        /// <summary>
        /// Get channel information by id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="refreshPortsState">if true then Port.Port.Behavior must be updated from DB</param>
        /// <param name="isPreloaded">means that Port partitions related to the channel are already loaded</param>
        /// <returns></returns>
        internal Channel GetChannel(int id, bool refreshPortsState = true, bool isPreloaded = false)
        {
            // An unknown port id makes GetChannelData return null, and CalculateChannelState
            // passes null through, so the caller gets null instead of an exception in that case. A
            // chain whose port and connection counts disagree still throws.
            var channelData = GetChannelData(id, refreshPortsState, isPreloaded);
            return CalculateChannelState(channelData);
        }

        /// <summary>
        /// validates two smart ports, if they arnt in the same connected channel.
        /// </summary>
        /// <param name="portId1">Smart port1 id</param>
        /// <param name="portId2">Smart port2 id</param>
        /// <param name="isPreloaded"> flag indicating whether the ports are preloded</param>
        /// <returns>true if the ports are valid (not in the same channel)</returns>
        public bool ValidateSmartPorts(int portId1, int portId2, bool isPreloaded = false)
        {
            // The result depends only on whether each port's channel contains at least one
            // SmartPanelPort; the two port lists are not compared with each other. If either port
            // id is unknown, its list is null and the method returns true.
            List<Port> port1ChannelPorts = this.GetChannelPorts(portId1, isPreloaded);
            List<Port> port2ChannelPorts = this.GetChannelPorts(portId2, isPreloaded);
            //check if they arent both smartports in the same channel
            if (port1ChannelPorts != null && port2ChannelPorts != null 
                && port1ChannelPorts.OfType<SmartPanelPort>().Count() > 0 && port2ChannelPorts.OfType<SmartPanelPort>().Count() > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the real ports of the channel that contains port id, in channel order, or null
        /// when the id is unknown. A cache hit reads only the Ports table; a miss builds the
        /// channel with a full port-state refresh and caches it.
        /// </summary>
        public List<Port> GetChannelPorts(int id, bool isPreloaded = false)
        {
            using (var w = new WebEntityWrapper())
            {
                var context = w.Context;

                var cachedChannelData = GetCachedChannel(id);

                if (cachedChannelData != null)
                {
                    // The cached entry holds only ids, so the Port entities are fetched again in
                    // this context; any id whose row is gone is simply absent from the result.
                    var ports = context.Ports.Where(WebEntities.BuildContainsExpression<Port, int>(p => p.PortId, cachedChannelData.OrderedPorts)).ToList();
                    ports.ForEach(p => p.LoadParent());
                    // The query returns rows in no guaranteed order, so each port is placed by its
                    // position in the cached id list. For example, cached ids [7, 3, 9] with rows
                    // returned as 3, 7, 9 come back as 7, 3, 9.
                    return ports.OrderBy(p => cachedChannelData.OrderedPorts.IndexOf(p.PortId)).ToList();
                }

                var channelData = this.GetChannelData(id, true, isPreloaded);
                if (channelData != null)
                {
                    return channelData.OrderedPorts;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns Channel data.
        /// </summary>
        /// <param name="id">Port id</param>
        /// <param name="refreshPortsState"></param>
        private ChannelData GetChannelData(int id, bool refreshPortsState = true, bool isPreloaded = false)
        {
            // Builds the ChannelData for the channel containing port id, or returns null when no
            // port has that id. The first call for an uncached channel also fills the cache for
            // all of its ports.
            using (var w = new WebEntityWrapper())
            {
                var context = w.Context;

                List<Port> ports = null;
                List<PortConnection> connections = null;

                // A hit is reused only when isPreloaded is false. With isPreloaded true, the graph
                // is walked again from the entities already in the context, but the cache entry is
                // left as it was.
                var cachedChannelData = GetCachedChannel(id);

                if (!isPreloaded && cachedChannelData != null)
                {
                    // Reloads the ports and connections named by the cached ids; LoadParent runs
                    // on each port here so later code can read its owning equipment.
                    ports = context.Ports.Where(WebEntities.BuildContainsExpression<Port, int>(p => p.PortId, cachedChannelData.OrderedPorts)).ToList();
                    ports.ForEach(p => p.LoadParent());
                    connections = context.PortConnections.Where(WebEntities.BuildContainsExpression<PortConnection, int>(c => c.Id, cachedChannelData.Connections)).ToList();
                }
                else
                {
                    var port = context.Ports.FirstOrDefault(p => p.PortId == id);
                    if (port == null)
                    {
                        return null;
                    }
                    if (!isPreloaded)
                    {
                        // Materialises every Port and PortConnection into this context and
                        // discards the lists; the walk below is then called with isPreloaded true,
                        // so it works from entities already loaded instead of querying per port.
                        context.Ports.ToList();
                        context.PortConnections.ToList();
                    }
                    connections = new List<PortConnection>();
                    // Fills connections with every connection reachable from the start port, in
                    // visit order.
                    GetChannelPortConnections(port, ref connections, true);
                    ports = GetAllChannelPorts(connections);
                    // A port with no connections yields no ports from the walk, so it forms a
                    // one-port channel with zero connections, which still satisfies the rule that
                    // connections = ports − 1.
                    if (ports.Count == 0)
                    {
                        //every channel has at least one port
                        port.LoadParent();
                        ports.Add(port);
                    }
                }

                var channelData = new ChannelData(ports, connections);
                if (cachedChannelData == null)
                {
                    // Only a miss writes the cache, so a stale entry stays until
                    // UpdateCachedChannels or ClearCachedChannels removes it. UpdateCachedChannel
                    // throws if any port here has PortId 0.
                    UpdateCachedChannel(channelData);
                }
                if (refreshPortsState)
                {
                    // Runs inside the using block because it needs the live context.
                    channelData.RefreshPortsStates(context);
                }

                return channelData;
            }
        }

        /// <summary>
        /// Depth-first walk over the connection graph. For each side of port, it takes that side's
        /// connection; if the connection is new, it records it and recurses into the port attached
        /// on that side. Each connection is added once before recursing, so the walk ends. For
        /// example, for A–B–C started at A, it records AB, then at B skips AB and records BC, then
        /// at C skips BC, giving [AB, BC]. Started from a middle port, the list begins wherever the
        /// first side leads. Recursion depth grows with the chain length.
        /// </summary>
        private void GetChannelPortConnections(Port port, ref List<PortConnection> res, bool isPreloaded=false)
        {
            PortConnection portConnection;
            Port portAttachedTo;

            foreach (Port.Side side in Enum.GetValues(typeof(Port.Side)))
            {
                portConnection = port.GetPortConnection(side, isPreloaded);

                if (portConnection != null)
                {
                    //if this port's connection is not already recorded and has not been processed, process it
                    if (!res.Contains(portConnection) && res.FirstOrDefault(c =>
                                (c.Port1.PortId == port.PortId && c.Port1Side == (int)side) ||
                                ((c.Port2.PortId == port.PortId && c.Port2Side == (int)side))) == null)
                    {
                        res.Add(portConnection);

                        portAttachedTo = port.GetAttachedPort(side, isPreloaded);
                        //"recursive call to find next port and his connections"
                        GetChannelPortConnections(portAttachedTo, ref res, isPreloaded);
                    }
                }
            }
        }
        
        /// <summary>
        /// Collects the distinct ports of the given connections, in the order they first appear,
        /// calling LoadParent once on each newly added port. An empty connection list gives an
        /// empty port list; GetChannelData handles that case by adding the start port itself.
        /// </summary>
        private List<Port> GetAllChannelPorts(List<PortConnection> portConnections)
        {
            List<Port> res = new List<Port>();
            
            foreach(var conn in portConnections)
            {
                if (!res.Contains(conn.Port1))
                {
                    conn.Port1.LoadParent();
                    res.Add(conn.Port1);
                }

                if (!res.Contains(conn.Port2))
                {
                    conn.Port2.LoadParent();
                    res.Add(conn.Port2);
                }
            }

            return res;
        }

        /// <summary>
        /// Calculates channel state and convert data from channelData to channel
        /// </summary>
        /// <param name="channelData"></param>
        /// <returns></returns>
        public Channel CalculateChannelState(ChannelData channelData)
        {
            // A null input, as GetChannelData returns for an unknown port, gives null, so the null
            // case passes straight through GetChannel.
            if (channelData == null)
                return null;

            Channel channel = new Channel();
            // Connection side pairs come from ChannelData in channel order. The count check below
            // compares them with the port count after dummy padding.
            channel.Connections = channelData.GetOrderedConnectionSides();
            // May insert dummy ports at either end, and throws InvalidOperationException when the
            // chain fits no definition.
            var channelPorts = AddChannelDummyPorts(channelData);
            foreach (var port in channelPorts)
            {
                channel.Ports.Add(new ChannelPort(port));
            }

            // A chain of n ports needs n − 1 connections. For example, 4 channel ports with only 2
            // connection entries throw InvalidConstraintException here, before any state is
            // calculated.
            if (channel.Connections.Count != channel.Ports.Count - 1)
            {
                throw new InvalidConstraintException("CHANNEL ERROR - invalid number of ports and connections");
            }

            // Fills ChannelState, port errors and port states; failures inside are logged, not
            // thrown.
            CalculateChannelOnlineState(channelData, channel);

            return channel;
        }

        /// <summary>
        /// Combines scanner and server views of the channel state, then lets the reflective handler
        /// adjust ports, then adds per-port alerts. Any exception anywhere in the body is logged
        /// and swallowed, leaving the channel as far as it got.
        /// </summary>
        private void CalculateChannelOnlineState(ChannelData channelData, Channel channel)
        {
            try
            {
                // Collects every CopperPort in the chain. Both loops below run once per collected
                // port, so a channel with two copper ports may run its handler twice.
                var smartPorts = channelData.OrderedPorts.OfType<CopperPort>().ToList();
                // Only the first PatchCord among the connections is passed to
                // IgnoreSmartPortScannerStatus.
                PatchCord pc = channelData.Connections.OfType<PatchCord>().FirstOrDefault();
                bool isSmartOnline = false;
                foreach (var smartPort in smartPorts) //smartport always has scannerstatus value for online system
                {
                    if (!IgnoreSmartPortScannerStatus(smartPort, pc))
                    {
                        // Folds this port's scanner status into the running channel state, so
                        // after the loop ChannelState reflects every copper port that is not
                        // ignored.
                        channel.ChannelState = ConvertScannerServerStatus(channel.ChannelState, (OutletStatus?)smartPort.ScannerStatus);
                        if (smartPort.ScannerStatus.HasValue)
                        {
                            // Only a status that is present and differs from 0xFF counts as an
                            // online reading.
                            if (smartPort.ScannerStatus != 0xFF && smartPort.ScannerStatus.HasValue == true)
                            {
                                isSmartOnline = true;
                            }
                        }
                    }
                }
                // if we didnt find a smartport with scannerstatus value from online- it means that there is sum channel with no smartport
                if (!isSmartOnline)
                {
                    // With no online reading, the state folded above is thrown away and the stored
                    // server status alone is used. This includes channels with no copper ports and
                    // channels whose ports were all ignored.
                    channel.ChannelState = channelData.ServerStatus;
                }

                foreach (CopperPort smartPort in smartPorts)
                {
                    // A null result means no handler applies: offline licence, no connections, no
                    // SmartPanelPort, or a scanner status outside open/partial/full.
                    string scannerChannelState = GetScannerChannelState(channelData, smartPort);
                    if (scannerChannelState != null)
                    {
                        // The handler name is built from channel type, scanner token and user
                        // token. For example, Type "D", a DeviceAndSwitch scanner status and
                        // ServerStatus Partial give "CalculateD_Sfull_Upartial".
                        string methodName = "Calculate" + channelData.Type + "_S" + scannerChannelState + "_U" + GetUserChannelState(channelData);
                        Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                        try
                        {
                            // Only public static methods of ChannelManager can match. A
                            // combination with no method, such as any B type with user state open,
                            // throws here and is only logged, so the channel keeps the state
                            // computed so far. Exceptions thrown inside a handler are logged the
                            // same way.
                            type.InvokeMember(methodName, System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, null,
                                                new object[] { channelData, channel, smartPort });
                        }
                        catch (Exception ex)
                        {
                            LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                        }
                    }
                }

                // Runs after the handlers so it only fills ports they left at ErrorCode.OK.
                AddPortsAlerts(channel, isSmartOnline);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Returns true only when the patch cord exists and is patched or detected, the given
        /// port's SmartPanel has PanelType 1, and the patch cord's Port1, read as a CopperPort, has
        /// a scanner status. The given port's own ScannerStatus is not read. Callers that get true
        /// skip their channel handling entirely.
        /// </summary>
        private static bool IgnoreSmartPortScannerStatus(CopperPort smartPort ,PatchCord pc)
        {
            //if scanner is online panel type + patchcords - it means we dont care about smartport because we have
            //the full info from the patch cord
            if (pc != null && (pc.Patched || pc.Detected))
            {
                if (smartPort.SmartPanel.PanelType == 1)
                {
                    var portScannerStatus = ((pc.Port1 as CopperPort).ScannerStatus);
                    if (portScannerStatus.HasValue)
                    {
                        if ((pc.Port1 as CopperPort).ScannerStatus.HasValue)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// converts Scanner Online system status to the server status
        /// </summary>
        /// <param name="serverStatus"></param>
        /// <param name="scannerStatus"></param>
        /// <returns></returns>
        private static OutletServerStatus ConvertScannerServerStatus(OutletServerStatus? serverStatus, OutletStatus? scannerStatus)
        {
            // Nothing known on either side gives Undefined.
            if (scannerStatus == null && serverStatus == null)
            {
                return OutletServerStatus.Undefined;
            }
            // No scanner reading leaves the server status unchanged.
            if (scannerStatus == null)
            {
                return serverStatus.Value;
            }
            if (serverStatus == null)
            {
                // With no server status, each scanner status maps to one server status; any value
                // not listed, such as Undefined, maps to Unused.
                switch (scannerStatus.Value)
                {
                    case OutletStatus.Open:
                        return OutletServerStatus.Undetected;
                    case OutletStatus.Outlet:
                        return OutletServerStatus.Detected;
                    case OutletStatus.DeviceOrSwitch:
                        return OutletServerStatus.Partial;
                    case OutletStatus.DeviceAndSwitch:
                        return OutletServerStatus.FullChannel;
                    case OutletStatus.Unstable:
                        return OutletServerStatus.Unstable;
                    default:// Undefined + no patch cord
                        return OutletServerStatus.Unused;
                }
            }

            // Converts the scanner reading alone by calling back into the null-server branch.
            OutletServerStatus convertedScanned = ConvertScannerServerStatus(null, scannerStatus);
            // Unstable from either source wins over any other value.
            if (convertedScanned == OutletServerStatus.Unstable || serverStatus == OutletServerStatus.Unstable)
                return OutletServerStatus.Unstable; 
            // Otherwise the result is whichever of the two has the larger underlying value in
            // OutletServerStatus, so the ranking depends on that enum's declaration order.
            return (OutletServerStatus)Math.Max((int)convertedScanned, (int)serverStatus.Value);
        }


        /// <summary>
        /// Adds dummy ports, if there is a mismatch between channel definitions and exisiting ports.
        /// Such situation may occur, when some equipment is suddenly removed, while some other equipment was present at the location.
        /// Compares channel defentions with port connections, so there is no need to check ports compatibility.
        /// Handling of incompatible exept in usual coverPort handling part.
        /// </summary>
        /// <param name="channelData"></param>
        /// <returns></returns>
        private List<Port> AddChannelDummyPorts(ChannelData channelData)
        {
            // Each inner list is one candidate full-length channel layout; GetOrderedTypes
            // supplies them, and they are tried in the order given.
            List<List<ChannelPortType>> channelDefinition = channelData.GetOrderedTypes();
            List<ChannelConnection> orderedConnectionSides = channelData.GetOrderedConnectionSides();
            List<Port> res = new List<Port>();
            // Works on a copy so channelData.OrderedPorts is not changed by the padding.
            foreach (Port port in channelData.OrderedPorts)
            {
                res.Add(port);
            }
            foreach (List<ChannelPortType> typesDef in channelDefinition)
            {
                // Either leaves res unchanged or pads it to exactly typesDef.Count: the number of
                // dummies added equals the definition length minus the real ports. Reaching that
                // length therefore means this definition matched, and no later one is tried.
                AddChannelDummyPorts(typesDef, orderedConnectionSides, ref res, channelData.Connections);
                if (res.Count == typesDef.Count)
                {
                    break;
                }
            }

            // The padded list must be as long as the first definition, even if a later definition
            // matched; otherwise the method throws. No match at all also leaves the length unequal
            // and throws.
            if (res.Count != channelDefinition[0].Count)
            {
                throw new InvalidOperationException("CHANNEL ERROR");
            }
            return res;
        }

        /// <summary>
        /// Finds the first offset in channelTypes where the real ports fit as a sub-channel, then
        /// fills every slot before and after them with dummy ports of the type that slot requires.
        /// </summary>
        private void AddChannelDummyPorts(List<ChannelPortType> channelTypes, List<ChannelConnection> orderedConnectionSides, ref List<Port> channelPorts, List<PortConnection> channelConnections)
        {
            int start = 0;

            // When no offset matches, start ends equal to channelTypes.Count, and the check below
            // returns without changes.
            for (start = 0; start < channelTypes.Count; start++)
            {
                if (IsSubChannelOf(channelTypes, orderedConnectionSides, channelPorts, channelConnections, start))
                {
                    //found significant sub channel
                    break;
                }
            }

            // Also rejects a match whose real ports would run past the end of the definition. For
            // example, 3 real ports at offset 2 of a 4-slot definition need 5 slots.
            if (start + channelPorts.Count > channelTypes.Count)
            {
                return;
            }
            // Read before any insertion, so the architecture comes from the first real port, and
            // every dummy uses it.
            PanelHWType architecture = (PanelHWType)(int)channelPorts.First().HwType;
            //add dummy vertical patch cords to the end and then beginning of channel
            for (int curEndPort = start + channelPorts.Count; curEndPort < channelTypes.Count; curEndPort++)
            {
                var dummyPort = Port.CreateInstance(channelTypes[curEndPort].Type, architecture);
                channelPorts.Add(dummyPort);
            }
            for (int curStartPort = start - 1; curStartPort >= 0; curStartPort--)
            {
                var dummyPort = Port.CreateInstance(channelTypes[curStartPort].Type, architecture);
                channelPorts.Insert(0, dummyPort);
            }
        }

        /// <summary>
        /// Checks if channel from index __fullStartIndex is conformant with sub channel of channel represented by fullPortList.
        /// __fullStartIndex index is first overlapping index, indices before that index are dummy ports that were added before.
        /// __fullConnectionList is suitable for compaing to port connection list, when previously calculated dummy ports are added.
        /// __channelConnectionList is directly aquired from Entity framework and has suitable connections sides order for comparing.
        /// </summary>
        /// <param name="fullPortList">may contain dummy ports</param>
        /// <param name="fullConnectionList">complete list of connection types that corresponds to some full length channel (not just to one of its sub channels)</param>
        /// <param name="subPortList">some sub channel of full channel that fullPortList represents</param>
        /// <param name="channelConnectionList">channel connection list directly aquired from Entity Framework</param>
        /// <param name="fullStartIndex">first not dummy port index in fullPortList</param>
        /// <returns>true if subPortList is sub channel of fullPortList</returns>
        private bool IsSubChannelOf(List<ChannelPortType> fullPortList, List<ChannelConnection> fullConnectionList, List<Port> subPortList, List<PortConnection> channelConnectionList, int fullStartIndex)
        {
            // Both lists must have exactly one connection fewer than ports; for example, a 4-slot
            // definition needs 3 connection entries. Any other shape throws, which
            // AddChannelDummyPorts does not catch.
            if (fullPortList.Count - 1 != fullConnectionList.Count || subPortList.Count - 1 != channelConnectionList.Count)
            {
                throw new InvalidOperationException("CHANNEL ERROR");
            }
            // Compares only the overlap. Real ports that run past the definition end are not
            // examined here, and the caller's length check rejects that case.
            for (int i = 0; i < subPortList.Count && (i + fullStartIndex) < fullPortList.Count; i++)
            {
                if (!AreSameType(fullPortList[i + fullStartIndex].Type, subPortList[i].GetType()))
                {
                    return false;
                }
                // Panel ports must also match the slot's architecture, not only its type group.
                if (subPortList[i] is BasePanelPort)
                {
                    if ((subPortList[i] as BasePanelPort).Architecture != (int)fullPortList[i + fullStartIndex].Architecture)
                    {
                        return false;
                    }
                }
                //do not compare last connection with sub channel end port - it does not make sense
                if (i != subPortList.Count - 1 && (i + fullStartIndex) != fullPortList.Count - 1)
                {
                    // A PortConnection may store the pair in either order, so both orientations
                    // are searched.
                    PortConnection pc = channelConnectionList.FirstOrDefault(c =>
                                (c.Port1.PortId == subPortList[i].PortId && c.Port2.PortId == subPortList[i+1].PortId) ||
                                (c.Port2.PortId == subPortList[i].PortId && c.Port1.PortId == subPortList[i+1].PortId));
                    if (pc == null)
                    {
                        return false;
                    }
                    if (!AreSameType(fullConnectionList[i + fullStartIndex], pc))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sides match in either orientation: a definition link (a, b) equals a connection with
        /// Port1Side a and Port2Side b, or with Port1Side b and Port2Side a.
        /// </summary>
        private bool AreSameType(ChannelConnection channelConnection, PortConnection portConnection)
        {
            if ((int)channelConnection.FromSide == portConnection.Port1Side && (int)channelConnection.ToSide == portConnection.Port2Side )
            {
                return true;
            }
            if ((int)channelConnection.FromSide == portConnection.Port2Side && (int)channelConnection.ToSide == portConnection.Port1Side)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loose type match used for fitting definitions. Identical types match, as do two
        /// RackEndDevicePort kinds, two SmartPanelPort kinds, and two BasePanelPort kinds that are
        /// both non-smart. A smart and a non-smart panel port never match each other.
        /// </summary>
        private bool AreSameType(Type typeA, Type typeB)
        {
            if (typeA == typeB)
            {
                return true;
            }

            if (typeof(RackEndDevicePort).IsAssignableFrom(typeA) && typeof(RackEndDevicePort).IsAssignableFrom(typeB))
            {
                return true;
            }

            if (typeof(SmartPanelPort).IsAssignableFrom(typeA) && typeof(SmartPanelPort).IsAssignableFrom(typeB))
            {
                return true;
            }

            if (typeof(BasePanelPort).IsAssignableFrom(typeA) && !typeof(SmartPanelPort).IsAssignableFrom(typeA)
                && typeof(BasePanelPort).IsAssignableFrom(typeB) && !typeof(SmartPanelPort).IsAssignableFrom(typeB))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Translates the copper port's scanner status into the _S token of the handler name, or
        /// null to skip handling.
        /// </summary>
        private string GetScannerChannelState(ChannelData channelData, CopperPort smartPort)
        {
            //if license = offline that there is no chance that we'll get scanner event
            bool licenseOffline = true;
            // Stays true unless the channel has at least one connection and at least one
            // SmartPanelPort.
            if (channelData.Connections.Count > 0 && channelData.OrderedPorts.OfType<SmartPanelPort>().Count() > 0)
                licenseOffline = false;

            // Also returns null when the site licence manager is not in server online mode.
            if (licenseOffline || !SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                return null;
            }

            if (smartPort != null && smartPort.ScannerStatus != null)
            {
                // Open and Outlet both give "open". Any other status, including Unstable, gives
                // null, so no handler runs for that port.
                switch ((OutletStatus)(byte)smartPort.ScannerStatus)
                {
                    case OutletStatus.Open:
                    case OutletStatus.Outlet:
                        return CHANNEL_OPEN;
                    case OutletStatus.DeviceOrSwitch:
                        return CHANNEL_PARTIAL;
                    case OutletStatus.DeviceAndSwitch:
                        return CHANNEL_FULL;
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Supplies the _U token from the stored server status: Partial gives "partial",
        /// FullChannel gives "full", and every other value, including Unstable, gives "open".
        /// </summary>
        private string GetUserChannelState(ChannelData channelData)
        {
            switch (channelData.ServerStatus)
            {
                case OutletServerStatus.Partial:
                    return CHANNEL_PARTIAL;
                case OutletServerStatus.FullChannel:
                    return CHANNEL_FULL;
                default:
                    return CHANNEL_OPEN;
            }
        }

        #region B_OpenState
        //ConnectorType: 3
        //Type: B  
        public static void CalculateB_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // B layout: smart end at index 0, smartless middle at 1, back end at 2. Each end with
            // PortId 0 gets a detected link to the middle port; afterwards the two ends are
            // checked for compatibility, and the middle port is not checked.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPort = channel.Ports[1];
            ChannelPort bVirtualBack = channel.Ports[2];
            // A null front connection on the middle port makes the detected link front-to-front;
            // otherwise front-to-back.
            var frontPortConnection = channelData.FindFrontConnection(smartlessChannelPort.Port);
            if (smartChannelPort.Port.PortId == 0) //smartChannelPort is virtual port
            {
                if (frontPortConnection == null)
                {
                    MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPort);
                }
                else
                {
                    MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPort);
                }
            }

            if (bVirtualBack.Port.PortId == 0) //virtual port
            {
                if (frontPortConnection == null)
                {
                    MarkDetectedFFConnection(ref bVirtualBack, ref smartlessChannelPort);
                }
                else
                {
                    MarkDetectedFBConnection(ref bVirtualBack, ref smartlessChannelPort);
                }
            }

            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref bVirtualBack);
        }

        //ConnectorType: 3
        //Type: B  
        public static void CalculateB_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Scanner and server agree on full, so only the two ends' compatibility is checked.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort bVirtualBack = channel.Ports[2];
            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref bVirtualBack);
        }

        //ConnectorType: 3
        //Type: B  
        public static void CalculateB_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Nothing changes when both ends are already compatible.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPort = channel.Ports[1];
            ChannelPort bVirtualBack = channel.Ports[2];
            if (smartChannelPort.IsCompatible && bVirtualBack.IsCompatible)
            {
                return;
            }
            var frontPortConnection = channelData.FindFrontConnection(smartlessChannelPort.Port);
            if (frontPortConnection == null)
            {
                // No front connection on the middle port and the middle is in use: the detected
                // front-to-front link goes to the smart end if it is PortId 0, and otherwise to
                // the back end. An unused or unknown PortUse falls back to compatibility checks.
                if (smartlessChannelPort.PortUse == true)
                {
                    if (smartChannelPort.Port.PortId == 0)
                    {
                        MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPort);
                    }
                    else
                    {
                        MarkDetectedFFConnection(ref bVirtualBack, ref smartlessChannelPort);
                    }
                }
                else
                {
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    CheckCompatibilityOfDetectedPort(ref bVirtualBack);
                }
            }
            else
            {
                // With a front connection, it is an unused middle port, not a used one, that
                // triggers the front-to-back detection; a PortUse of true or null falls back to
                // the checks.
                if (smartlessChannelPort.PortUse == false)
                {
                    if (smartChannelPort.Port.PortId == 0)
                    {
                        MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPort);
                    }
                    else
                    {
                        MarkDetectedFBConnection(ref bVirtualBack, ref smartlessChannelPort);
                    }
                }
                else
                {
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    CheckCompatibilityOfDetectedPort(ref bVirtualBack);
                }
            }
        }

        //ConnectorType: 3
        //Type: B  
        public static void CalculateB_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Splits the two ends into the one linked through the middle port's front connection
            // (active) and the other (passive), then decides from compatibility and middle
            // PortUse.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPort = channel.Ports[1];
            ChannelPort bVirtualBack = channel.Ports[2];
            var frontPortConnection = channelData.FindFrontConnection(smartlessChannelPort.Port);
            // True only when the middle port has a front connection and that connection touches
            // the smart end; then the smart end is active.
            bool areConnectionsNetural = frontPortConnection != null && (smartChannelPort.Port.PortId == frontPortConnection.Port1.PortId || smartChannelPort.Port.PortId == frontPortConnection.Port2.PortId);
            ChannelPort activeSmartChPort = areConnectionsNetural ? smartChannelPort : bVirtualBack;
            ChannelPort pasiveSmartChPort = areConnectionsNetural ? bVirtualBack : smartChannelPort;

            if (activeSmartChPort.IsCompatible)
            {
                if (pasiveSmartChPort.IsCompatible)
                {
                    // Both ends compatible: unknown middle PortUse flags both ends, a used middle
                    // marks the passive link missing, and an unused middle changes nothing.
                    if (smartlessChannelPort.PortUse == null)
                    {
                        activeSmartChPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                        pasiveSmartChPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                        return;
                    }
                    if (smartlessChannelPort.PortUse == true)
                    {
                        MarkMissingFBConnection(ref pasiveSmartChPort, ref smartlessChannelPort, ref channel);
                        return;
                    }
                }
                else
                {
                    // Active compatible but passive not: the state is raised one step with no port
                    // marking.
                    IncreaseChannelState(ref channel.ChannelState);
                    return;
                }
                return;
            }
            // Active end incompatible and middle unused: only the passive end is checked.
            if (smartlessChannelPort.PortUse == false)
            {
                CheckCompatibilityOfDetectedPort(ref pasiveSmartChPort);
                return;
            }
            // Active incompatible with the middle used or unknown raises the state; if the passive
            // end is incompatible too, both ends are also flagged.
            IncreaseChannelState(ref channel.ChannelState);
            if (!pasiveSmartChPort.IsCompatible)
            {
                activeSmartChPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                pasiveSmartChPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
            }
        }

        //ConnectorType: 3
        //Type: B 
        public static void CalculateB_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Scanner open, server partial: every real end gets a missing link to the middle port,
            // front-to-back when the middle has no front connection and front-to-front when it has
            // one. Ends with PortId 0 are left untouched.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPort = channel.Ports[1];
            ChannelPort bVirtualBack = channel.Ports[2];
            var frontPortConnection = channelData.FindFrontConnection(smartlessChannelPort.Port);
            if (smartChannelPort.Port.PortId != 0) //smartChannelPort is not virtual port
            {
                if (frontPortConnection == null)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPort, ref channel);
                }
                else
                {
                    MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPort, ref channel);
                }
            }
            if (bVirtualBack.Port.PortId != 0) //not virtual port
            {
                if (frontPortConnection == null)
                {
                    MarkMissingFBConnection(ref bVirtualBack, ref smartlessChannelPort, ref channel);
                }
                else
                {
                    MarkMissingFFConnection(ref bVirtualBack, ref smartlessChannelPort, ref channel);
                }
            }
        }

        //ConnectorType: 3
        //Type: B  
        public static void CalculateB_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Both ends get a missing mark. The end joined through the middle port's front
            // connection gets a front-to-front mark and the other end a front-to-back mark; when
            // there is no front connection, the back end is treated as the front-linked one.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPort = channel.Ports[1];
            ChannelPort bVirtualBack = channel.Ports[2];

            var frontPortConnection = channelData.FindFrontConnection(smartlessChannelPort.Port);
            if (frontPortConnection != null && (smartChannelPort.Port.PortId == frontPortConnection.Port1.PortId || smartChannelPort.Port.PortId == frontPortConnection.Port2.PortId))
            {
                MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPort, ref channel);
                MarkMissingFBConnection(ref bVirtualBack, ref smartlessChannelPort, ref channel);
                return;
            }

            MarkMissingFFConnection(ref bVirtualBack, ref smartlessChannelPort, ref channel);
            MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPort, ref channel);
        }
        #endregion

        #region C_FullState

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // C layout: smart end 0, smartless front 1, then the pair 2 and 3 at the far end. Each
            // half whose outer port is real gets a missing front-to-front mark.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];

            if (smartChannelPort.Port.PortId != 0) //smartChannelPort is not virtual port
            {
                MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            }
            if (cVirtualBack.Port.PortId != 0) //not virtual port
            {
                MarkMissingFFConnection(ref cVirtualFront, ref cVirtualBack, ref channel);
            }
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Same marks as the partial case, but applied whether or not the ends are real.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];
            MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            MarkMissingFFConnection(ref cVirtualFront, ref cVirtualBack, ref channel);
        }
        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sopen_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            //no changes
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Each half whose outer port has PortId 0 gets a detected front-to-front link; then
            // both outer ports are checked, and the check skips PortId 0.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];

            if (smartChannelPort.Port.PortId == 0)
            {
                MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
            if (cVirtualBack.Port.PortId == 0)
            {
                MarkDetectedFFConnection(ref cVirtualFront, ref cVirtualBack);
            }

            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref cVirtualBack);
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Only the outer ports' compatibility is checked.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort cVirtualBack = channel.Ports[3];
            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref cVirtualBack);
        }
        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Sfull_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Both halves get detected front-to-front links unconditionally, and no compatibility
            // check follows.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];
            MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            MarkDetectedFFConnection(ref cVirtualFront, ref cVirtualBack);
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // The half whose outer port is real is active. For example, with port 0 real, active
            // is 0 with front 1 and passive is 3 with front 2; with port 0 at PortId 0, the roles
            // swap.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];
            ChannelPort activeChPort = smartChannelPort.Port.PortId != 0 ? smartChannelPort : cVirtualBack;
            ChannelPort activeSmartlessChPortFront = smartChannelPort.Port.PortId != 0 ? smartlessChannelPortFront : cVirtualFront;
            ChannelPort pasiveChPort = smartChannelPort.Port.PortId != 0 ? cVirtualBack : smartChannelPort;
            ChannelPort pasiveSmartlessChPortFront = smartChannelPort.Port.PortId != 0 ? cVirtualFront : smartlessChannelPortFront;
            // Acts only when the active outer port is incompatible. If its front neighbour is
            // unused, the passive half is marked detected; otherwise the active port is flagged.
            if (!activeChPort.IsCompatible)
            {
                if (activeSmartlessChPortFront.PortUse == false)
                {
                    MarkDetectedFFConnection(ref pasiveChPort, ref pasiveSmartlessChPortFront);
                }
                else
                {
                    CheckCompatibilityOfDetectedPort(ref activeChPort);
                }
            }
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Decision table on the two outer ports' compatibility and the two front ports'
            // PortUse.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];
            if (smartChannelPort.IsCompatible && cVirtualBack.IsCompatible)
            {
                // Both compatible: both fronts unused marks the fronts; both unknown flags the
                // outer ports; both used flags all four. One unknown front flags the outer port on
                // that side. Any other mix, such as one used and one unused, changes nothing.
                if (smartlessChannelPortFront.PortUse == false && cVirtualFront.PortUse == false)
                {
                    smartlessChannelPortFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                    cVirtualFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                    return;
                }
                if (smartlessChannelPortFront.PortUse == null && cVirtualFront.PortUse == null)
                {
                    smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    cVirtualBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    return;
                }
                if (smartlessChannelPortFront.PortUse == true && cVirtualFront.PortUse == true) {
                    smartlessChannelPortFront.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    cVirtualFront.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    cVirtualBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    return;
                }
                if (smartlessChannelPortFront.PortUse == null && cVirtualFront.PortUse != null)
                {
                    smartChannelPort.Error = ErrorCode.WrongCompatibilityDefinition;
                    return;
                }

                if (smartlessChannelPortFront.PortUse != null)
                {
                    if (cVirtualFront.PortUse == null)
                    {
                        cVirtualBack.Error = ErrorCode.WrongCompatibilityDefinition;
                        return;
                    }
                }
                return;
            }

            // Both incompatible: both fronts unused marks the fronts, and neither unused flags
            // both outer ports. Otherwise only one front is unused, and the outer port on the
            // other side gets WrongCompatibilityDefinition.
            if (smartChannelPort.IsCompatible == false && cVirtualBack.IsCompatible == false)
            {
                if (smartlessChannelPortFront.PortUse == false && cVirtualFront.PortUse == false)
                {
                    smartlessChannelPortFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                    cVirtualFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                    return;
                }
                if (smartlessChannelPortFront.PortUse != false && cVirtualFront.PortUse != false)
                {
                    smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    cVirtualBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                    return;
                }
                if (smartlessChannelPortFront.PortUse == false)
                {
                    cVirtualBack.Error = ErrorCode.WrongCompatibilityDefinition;
                    return;
                }
                smartChannelPort.Error = ErrorCode.WrongCompatibilityDefinition;
            }
            else //only one is false
            {
                // Exactly one outer port is incompatible, so only its half gets a missing
                // front-to-front mark.
                if (!smartChannelPort.IsCompatible)
                {
                    MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
                }
                else
                {
                    MarkMissingFFConnection(ref cVirtualFront, ref cVirtualBack, ref channel);
                }
            }
        }

        //ConnectorType: 0T
        //Type: C  
        public static void CalculateC_Spartial_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Detects the half whose front port is in use. When both fronts are used, or neither
            // is, both halves are marked detected and both front ports get
            // OneSide_EndDeviceWasDetected.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualFront = channel.Ports[2];
            ChannelPort cVirtualBack = channel.Ports[3];
            if (smartlessChannelPortFront.PortUse == true && cVirtualFront.PortUse != true)
            {
                MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
            else if (smartlessChannelPortFront.PortUse != true && cVirtualFront.PortUse == true)
            {
                MarkDetectedFFConnection(ref cVirtualFront, ref cVirtualBack);
            }
            else
            {
                MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                MarkDetectedFFConnection(ref cVirtualFront, ref cVirtualBack);
                smartlessChannelPortFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                cVirtualFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
            }
        }

        /// <summary>
        /// Calculates channel state for a D channel when the scanner reports channel status as "full" **and** the Full Channel patch cord is attached **and** VPE is in partial state.
        /// </summary>
        /// <param name="channelData"></param>
        /// <param name="channel"></param>
        /// <param name="smartPanel"></param>
        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // D layout: smart end 0, smartless front 1, virtual 2, smartless back 3, with a patch
            // cord looked for between 1 and 2.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            // Without an attached patch cord, each end with PortId 0 is linked indirectly across
            // the neighbouring front or virtual port. A missing cord flags whichever of 1 or 2 is
            // the given smart panel, and throws if smartPanel is null; an attached cord gives
            // direct front-to-back detections.
            if (pc == null || !pc.Attached)
            {
                if (smartChannelPort.Port.PortId == 0) //virtual port, smartChannelPort is not a smart panel (it's other smartless equipment)
                {
                    MarkDetectedIndirectFBConnection(ref smartChannelPort, ref virtualPort, new List<ChannelPort> {smartlessChannelPortFront});
                }
                if (smartlessChannelPortBack.Port.PortId == 0) //virtual port, smartlessChannelPortFront is a smart panel.
                {
                    MarkDetectedIndirectFBConnection(ref smartlessChannelPortBack, ref smartlessChannelPortFront, new List<ChannelPort> {virtualPort});
                }
            }
            else if (pc.Missing)
            {
                if (smartPanel == null)
                {
                    throw new InvalidOperationException("CHANNEL ERROR");
                }
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)
                {
                    smartlessChannelPortFront.Error = ErrorCode.EndDeviceWasDetected;
                }
                else if (virtualPort.Port.PortId == smartPanel.PortId)
                {
                    virtualPort.Error = ErrorCode.EndDeviceWasDetected;
                }
            }
            else
            {
                if (smartChannelPort.Port.PortId == 0)
                {
                    MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                }
                if (smartlessChannelPortBack.Port.PortId == 0)
                {
                    MarkDetectedFBConnection(ref smartlessChannelPortBack, ref virtualPort);
                }
            }
            // With a missing cord, only the end on the smart panel's side is checked. For example,
            // smartPanel.PortId equal to port 1's id clears checkRight, so only port 0 is checked;
            // any other id clears checkLeft.
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // A cord that is absent, or neither patched nor detected, falls back to the
            // full/partial handler. Otherwise the ends are only checked, with the same one-side
            // rule for a missing cord.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateD_Sfull_Upartial(channelData, channel, smartPanel);
                return;
            }
            bool checkLeft = true, checkRight = true;
            if (pc!= null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Returns early when the cord is patched or detected, the panel has PanelType 1, and
            // both ports at the cord's position carry a scanner status. This test reads the
            // channel's own ports, not the cord's Port1 as IgnoreSmartPortScannerStatus does.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);
            if (pc != null && (pc.Patched || pc.Detected) && smartPanel.SmartPanel.PanelType == 1)
            {

                if ( ( (smartlessChannelPortFront.Port as CopperPort).ScannerStatus != null ) 
                    && ( (virtualPort.Port as CopperPort).ScannerStatus != null ) )
                {
                    //if licensed in online mode and the effected smart port is online then don't handle
                    return;
                }
            }
            // The rest is only the end compatibility checks, restricted to the smart panel's side
            // when the cord is missing.
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the partial handler when the cord is absent or neither patched nor
            // detected.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateD_Spartial_Upartial(channelData, channel, smartPanel);
                return;
            }
            // Both ends compatible: both halves are marked missing, then both ends get
            // OneSide_WrongCompatibilityDefinition. These flags are set last, so they replace any
            // error the missing marks put on the ends.
            if (smartChannelPort.IsCompatible && smartlessChannelPortBack.IsCompatible)
            {
                MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref virtualPort, ref channel);
                smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                smartlessChannelPortBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                return;
            }
            // Otherwise the incompatible half is marked missing; when both ends are incompatible,
            // only the left half is marked, and both ends are flagged below.
            if (smartChannelPort.IsCompatible == false)
            {
                MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            }
            else
            {
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref virtualPort, ref channel);
            }
            if (smartChannelPort.IsCompatible == false && smartlessChannelPortBack.IsCompatible == false)
            {
                smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                smartlessChannelPortBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
            }
        }

        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Scanner open, server partial: real ends get missing front-to-back marks, limited to
            // the smart panel's side when the cord is missing.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            bool checkLeft = true, checkRight = true;
            CopperPort smartPortInMissingPc = null;
            if (pc != null && pc.Missing)
            {
                // Passing the smart panel makes IncreaseChannelState start from that panel's
                // scanner reading, and it then only raises the state, never lowers it.
                smartPortInMissingPc = smartPanel;
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft && smartChannelPort.Port.PortId != 0) //smartChannelPort is not virtual port
            {
                MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel, smartPortInMissingPc);
            }
            if (checkRight && smartlessChannelPortBack.Port.PortId != 0) //not virtual port
            {
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref virtualPort, ref channel, smartPortInMissingPc);
            }
        }

        //ConnectorType: 1T
        //Type: D  
        public static void CalculateD_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the partial handler for an absent or unpatched, undetected cord;
            // otherwise both halves are marked missing front-to-back.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort virtualPort = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[3];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, virtualPort.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateD_Sopen_Upartial(channelData, channel, smartPanel);
                return;
            }
            MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            MarkMissingFBConnection(ref smartlessChannelPortBack, ref virtualPort, ref channel);
        }
        #endregion

        #region F_OpenState
        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sfull_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // F layout: smart 0, smartless front 1, virtual pair 2 and 3, smartless back 4, with
            // the cord between 1 and 2.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            // The back half is marked detected before any cord test, so it is set in every branch
            // that gets past the ignore check.
            MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);

            // An absent or unattached cord gives an indirect detection from 0 to 2 across 1. A
            // missing cord flags whichever of 1 or 2 is the smart panel, and throws if there is
            // none; an attached cord gives a direct detection on the front half.
            if (pc == null || !pc.Attached)
            {
                MarkDetectedIndirectFBConnection(ref smartChannelPort, ref cVirtualPortFront, new List<ChannelPort> {smartlessChannelPortFront});
                return;
            }
            if (pc.Missing)
            {
                if (smartPanel == null)
                {
                    throw new InvalidOperationException("CHANNEL ERROR");
                }
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)
                {
                    smartlessChannelPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    return;
                }
                if (cVirtualPortFront.Port.PortId == smartPanel.PortId)
                {
                    cVirtualPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    return;
                }
            }
            else
            {
                MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
        }
        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Handles the case where scanner and server both say partial, first by where a missing
            // cord's smart panel sits, then by which ends are real.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc != null && pc.Missing)
            {
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)  // integraded patchcord 1T case
                {
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    return;
                }
                if (cVirtualPortFront.Port.PortId == smartPanel.PortId) // integraded patchcord 1K case
                {
                    // Smart panel at port 2 with the back end at PortId 0: the back half is marked
                    // detected and nothing else runs.
                    if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
                    {
                        MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);
                        return;
                    }
                    // An incompatible back end is explained by an unused port 3, which flags port
                    // 2 as having seen an end device; otherwise the back end itself is flagged.
                    if (!smartlessChannelPortBack.IsCompatible)
                    {
                        if (cVirtualPortBack.PortUse == false)
                        {
                            cVirtualPortFront.Error = ErrorCode.EndDeviceWasDetected;
                            return;
                        }
                        CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
                        return;
                    }
                }
            }
            else
            {
                // With no missing cord, a real smart end is only checked, and nothing else runs.
                if (smartChannelPort.Port.PortId != 0)
                {
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    return;
                }
                // Smart end at PortId 0 and an incompatible real back end: an unused port 3 shifts
                // detection to the front half, indirect when the cord is not attached and direct
                // otherwise. If port 3 is not unused, the back end is flagged.
                if (smartlessChannelPortBack.Port.PortId != 0 && !smartlessChannelPortBack.IsCompatible)
                {
                    if (cVirtualPortBack.PortUse == false)
                    {
                        if (pc == null || !pc.Attached)
                        {
                            MarkDetectedIndirectFBConnection(ref smartChannelPort, ref cVirtualPortFront, new List<ChannelPort> {smartlessChannelPortFront});
                            return;
                        }
                        MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                        return;
                    }
                    CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
                }
            }
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the partial handler for an absent or unpatched, undetected cord;
            // otherwise the result depends on end compatibility and port 3's PortUse.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);
            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateF_Spartial_Upartial(channelData, channel, smartPanel);
                return;
            }
            if (smartChannelPort.IsCompatible && smartlessChannelPortBack.IsCompatible) /*both compatible*/
            {
                // Both ends compatible: a used port 3 marks the front half missing, and an unknown
                // PortUse flags the back end.
                if (cVirtualPortBack.PortUse == true)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
                    return;
                }
                if (cVirtualPortBack.PortUse == null)
                {
                    smartlessChannelPortBack.Error = ErrorCode.WrongCompatibilityDefinition;
                }
                return;
            }
            // Both incompatible: an unused port 3 leads only to a check of the smart end.
            // Otherwise both ends get OneSide_EndDeviceWasDetected and the state is raised one
            // step.
            if (!smartChannelPort.IsCompatible && !smartlessChannelPortBack.IsCompatible) /*both not compatible*/
            {
                if (cVirtualPortBack.PortUse == false)
                {
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    return;
                }
                smartChannelPort.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                smartlessChannelPortBack.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                IncreaseChannelState(ref channel.ChannelState);
                return;
            }
            // Exactly one end incompatible raises the state, except when only the back end is
            // incompatible and port 3 is unused.
            if (smartChannelPort.IsCompatible && !smartlessChannelPortBack.IsCompatible)
            {
                if (cVirtualPortBack.PortUse != false)
                {
                    IncreaseChannelState(ref channel.ChannelState);
                }
            }
            else
            {
                IncreaseChannelState(ref channel.ChannelState);
            }
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Spartial_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // An absent, unattached or missing cord leads only to detection of the back half. With
            // an attached, present cord, an unused port 3 moves detection to the front half.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || !pc.Attached || pc.Missing)
            {
                MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);
                return;
            }
            //From here: pc.Attached == true && pc.Missing == false
            if (cVirtualPortBack.PortUse == false)
            {
                MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
            else
            {
                MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);
            }
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sopen_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            //no changes
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the open/partial handler for an absent or unpatched, undetected cord;
            // otherwise the front half is marked missing front-to-back and the back half
            // front-to-front.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateF_Sopen_Upartial(channelData, channel, smartPanel);
                return;
            }
            MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            MarkMissingFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack, ref channel);
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // An absent or unattached cord marks only the back half missing.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || !pc.Attached)
            {
                MarkMissingFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack, ref channel);
                return;
            }
            // Missing cord: the half on the smart panel's side is marked missing, and the panel is
            // passed on so the state rise starts from its scanner reading. For a panel at port 2,
            // this needs a back port with a positive id.
            if (pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel, smartPanel);
                    return;
                }
                if (smartPanel.PortId == cVirtualPortFront.Port.PortId && smartlessChannelPortBack.Port.PortId > 0)
                {
                    MarkMissingFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack, ref channel, smartPanel);
                    return;
                }
            }
            else
            {
                // Attached and present cord: each real end gets the missing mark for its half.
                if (smartChannelPort.Port.PortId != 0)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
                }
                if (smartlessChannelPortBack.Port.PortId != 0)
                {
                    MarkMissingFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack, ref channel);
                }
            }
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // An absent or unattached cord gives an indirect front detection and checks of both
            // ends.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortBack = channel.Ports[3];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || !pc.Attached)
            {
                MarkDetectedIndirectFBConnection(ref smartChannelPort, ref cVirtualPortFront, new List<ChannelPort> {smartlessChannelPortFront});
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
                return;
            }
            // Missing cord: a smart panel at port 1 flags that port and checks only the smart end.
            // A panel at port 2 flags port 2, marks the back half detected when port 4 has PortId
            // 0, and checks only the back end. No smartPanel throws.
            if (pc.Missing)
            {
                if (smartPanel == null)
                {
                    throw new InvalidOperationException("CHANNEL ERROR");
                }
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)
                {
                    smartlessChannelPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                    return;
                }
                if (cVirtualPortFront.Port.PortId == smartPanel.PortId)
                {
                    if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
                    {
                        MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);
                    }
                    cVirtualPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
                    return;
                }
            }
            else
            {
                // Attached and present cord: each end with PortId 0 gets a detected link to its
                // neighbour, then both ends are checked.
                if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
                {
                    MarkDetectedFFConnection(ref smartlessChannelPortBack, ref cVirtualPortBack);
                }
                if (smartChannelPort.Port.PortId == 0) //virtual port
                {
                    MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                }
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
            }
        }

        //ConnectorType: 1T + 1K
        //Type: F  
        public static void CalculateF_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the full/partial handler for an absent or unpatched, undetected cord;
            // otherwise only end checks follow, one-sided when the cord is missing.
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[4];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateF_Sfull_Upartial(channelData, channel, smartPanel);
                return;
            }
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }
        #endregion
        #region H_State
        //Type: H  
        public static void CalculateH_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // H layout is variable length: ports 0 and 1 at the front and the last two at the
            // back. Each real end gets a missing mark, front-to-front at the front and
            // front-to-back at the back.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            if (smartChannelPort.Port.PortId != 0) //smartChannelPort is not virtual port
            {
                MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            }
            if (smartlessChannelPortBack.Port.PortId != 0) //not virtual port
            {
                MarkMissingFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack, ref channel);
            }
        }

        //Type: H  
        public static void CalculateH_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Both ends get their missing marks whether or not they are real.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            MarkMissingFFConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            MarkMissingFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack, ref channel);
        }

        //Type: H  
        public static void CalculateH_Sopen_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            //no changes
        }

        //Type: H  
        public static void CalculateH_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // The back trio is read from the end of the list. For example, with 6 ports it is
            // indexes 3, 4 and 5; with 4 ports, index count−3 is the same port as index 1.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            if (smartChannelPort.Port.PortId == 0)
            {
                MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
            // A back end with PortId 0 is detected directly from the middle virtual port when that
            // port has a positive id, and otherwise indirectly from the port before it.
            if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
            {
                if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
                {
                    MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                }
                else
                {
                    MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
                }
            }
            // Both ends are checked; the check skips any end with PortId 0.
            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //Type: H  
        public static void CalculateH_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Only the two ends' compatibility is checked.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //Type: H  
        public static void CalculateH_Sfull_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // The front pair is always marked detected. The back is detected directly when the
            // middle virtual port has a positive id and indirectly otherwise, and no compatibility
            // check follows.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
            {
                MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                return;
            }
            MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
        }

        //Type: H  
        public static void CalculateH_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Real smart end: nothing happens when it is compatible. When it is incompatible, an
            // unused front port moves detection to the back half and anything else flags the smart
            // end. A smart end with PortId 0 leads only to a back-end check.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            if (smartChannelPort.Port.PortId != 0)
            {
                if (!smartChannelPort.IsCompatible)
                {
                    if (smartlessChannelPortFront.PortUse == false)
                    {
                        if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
                        {
                            MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                            return;
                        }
                        MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
                        return;
                    }
                    CheckCompatibilityOfDetectedPort(ref smartChannelPort);
                }
            }
            else
            {
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
            }
        }

        //Type: H  
        public static void CalculateH_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // An unused front port leads only to a back-end check. Ends that differ in
            // compatibility raise the state.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            if (smartlessChannelPortFront.PortUse == false)
            {
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
                return;
            }
            if (smartChannelPort.IsCompatible != smartlessChannelPortBack.IsCompatible)
            {
                IncreaseChannelState(ref channel.ChannelState);
                return;
            }
            // An unknown front PortUse, or a used front with both ends incompatible, marks the
            // back half missing and flags both ends. Both compatible with a used front marks the
            // back half missing only; the remaining mix, an unused front, was handled above.
            if (smartlessChannelPortFront.PortUse == null ||
                (smartlessChannelPortFront.PortUse == true && !smartChannelPort.IsCompatible && !smartlessChannelPortBack.IsCompatible))
            {
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel);
                smartChannelPort.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                smartlessChannelPortBack.Error = ErrorCode.OneSide_WrongCompatibilityDefinition;
                return;
            }
            if (smartlessChannelPortFront.PortUse == true && smartChannelPort.IsCompatible && smartlessChannelPortBack.IsCompatible)
            {
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel);
            }
        }

        //Type: H  
        public static void CalculateH_Spartial_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // The front pair is always marked detected. When the front port is not in use, the
            // back half is detected too, and the front port plus the port that took the detection
            // flag get OneSide_EndDeviceWasDetected.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            if (smartlessChannelPortFront.PortUse == true)
            {
                MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                return;
            }
            MarkDetectedFFConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
            {
                MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                smartlessChannelPortFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                cVirtualPortMiddle.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                return;
            }
            MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
            smartlessChannelPortFront.Error = ErrorCode.OneSide_EndDeviceWasDetected;
            smartlessChannelPortMiddle.Error = ErrorCode.OneSide_EndDeviceWasDetected;
        }
        #endregion
        #region K_PartialState
        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sfull_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // K layout: front trio 0, 1, 2 and back trio at the last three indexes, with the cord
            // between 1 and 2. The back half is detected first, directly or indirectly by whether
            // the middle virtual port has a positive id, and then the front half is handled as in
            // F.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
            {
                MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
            }
            else
            {
                MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
            }
            // An absent or unattached cord gives an indirect front detection; a missing cord flags
            // the smart panel's port, throwing without one; an attached cord gives a direct front
            // detection.
            if (pc == null || !pc.Attached)
            {
                MarkDetectedIndirectFBConnection(ref smartChannelPort, ref cVirtualPortFront, new List<ChannelPort> {smartlessChannelPortFront});
                return;
            }
            if (pc.Missing)
            {
                if (smartPanel == null)
                {
                    throw new InvalidOperationException("CHANNEL ERROR");
                }
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)
                {
                    smartlessChannelPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    return;
                }
                if (cVirtualPortFront.Port.PortId == smartPanel.PortId)
                {
                    cVirtualPortFront.Error = ErrorCode.EndDeviceWasDetected;
                    return;
                }
            }
            else
            {
                MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
            }
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Special case: a missing cord whose smart panel is port 2, with the back end at
            // PortId 0. Only the back half is detected and the end checks are skipped.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc != null && pc.Missing && cVirtualPortFront.Port.PortId == smartPanel.PortId && smartlessChannelPortBack.Port.PortId == 0)
            {
                if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
                {
                    MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                    return;
                }
                MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort> {cVirtualPortMiddle});
                return;
            }
            // Otherwise only the end checks run, restricted to the smart panel's side when the
            // cord is missing.
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if  (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);

            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
            
            return;
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the partial handler for an absent or unpatched, undetected cord. Both
            // compatible marks the back half missing; both incompatible flags the ends and raises
            // the state; exactly one incompatible only raises the state.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateK_Spartial_Upartial(channelData, channel, smartPanel);
                return;
            }
            if (smartChannelPort.IsCompatible && smartlessChannelPortBack.IsCompatible)
            {
                MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel);
                return;
            }
            if (!smartChannelPort.IsCompatible && !smartlessChannelPortBack.IsCompatible)
            {
                smartChannelPort.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                smartlessChannelPortBack.Error = ErrorCode.OneSide_EndDeviceWasDetected;
                IncreaseChannelState(ref channel.ChannelState);
                return;
            }
            IncreaseChannelState(ref channel.ChannelState); //there is always an option that one host is unregistered
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Spartial_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Only the back half is detected, directly or indirectly; the front half is left as
            // is.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
            {
                MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
            }
            else
            {
                MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
            }
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sopen_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            //no changes
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the open/partial handler for an absent or unpatched, undetected cord;
            // otherwise both halves are marked missing front-to-back.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];

            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateK_Sopen_Upartial(channelData, channel, smartPanel);
                return;
            }
            MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
            MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel);
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // A missing cord marks only the half on the smart panel's side, passing the panel so
            // the state rise starts from its scanner reading. Otherwise each real end gets the
            // missing mark for its half.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }
            CopperPort smartPortInMissingPc = null;
            if (pc != null && pc.Missing)
            {
                smartPortInMissingPc = smartPanel;
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel, smartPortInMissingPc);
                    return;
                }
                if (smartPanel.PortId == cVirtualPortFront.Port.PortId && smartlessChannelPortBack.Port.PortId != 0)
                {
                    MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel, smartPortInMissingPc);
                    return;
                }
            }
            else
            {
                if (smartChannelPort.Port.PortId != 0)
                {
                    MarkMissingFBConnection(ref smartChannelPort, ref smartlessChannelPortFront, ref channel);
                }

                if (smartlessChannelPortBack.Port.PortId != 0)
                {
                    MarkMissingFBConnection(ref smartlessChannelPortBack, ref cVirtualPortMiddle, ref channel);
                }
            }
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Front half: an absent or unattached cord gives indirect detection, a missing cord
            // flags the smart panel's port, and an attached cord gives a direct detection when the
            // smart end has PortId 0. A back end with PortId 0 is detected in the attached case,
            // and in the missing case only when the panel is at port 2.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortMiddle = channel.Ports[portsCount - 3];
            ChannelPort cVirtualPortMiddle = channel.Ports[portsCount - 2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];
            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);

            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }
            if (pc == null || !pc.Attached)
            {
                MarkDetectedIndirectFBConnection(ref smartChannelPort, ref cVirtualPortFront, new List<ChannelPort> {smartlessChannelPortFront});
            }
            else if (pc.Missing)
            {
                if (smartPanel == null)
                {
                    throw new InvalidOperationException("CHANNEL ERROR");
                }
                if (smartlessChannelPortFront.Port.PortId == smartPanel.PortId)
                {
                    smartlessChannelPortFront.Error = ErrorCode.EndDeviceWasDetected;
                }
                else if (cVirtualPortFront.Port.PortId == smartPanel.PortId)
                {
                    if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
                    {
                        if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
                        {
                            MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                        }
                        else
                        {
                            MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
                        }
                        
                    }
                    cVirtualPortFront.Error = ErrorCode.EndDeviceWasDetected;
                }
            }
            else
            {
                if (smartlessChannelPortBack.Port.PortId == 0) //virtual port
                {
                    if (cVirtualPortMiddle.Port.PortId > 0) // if machine is registered
                    {
                        MarkDetectedFBConnection(ref cVirtualPortMiddle, ref smartlessChannelPortBack);
                    }
                    else
                    {
                        MarkDetectedIndirectFBConnection(ref smartlessChannelPortMiddle, ref smartlessChannelPortBack, new List<ChannelPort>() { cVirtualPortMiddle });
                    }
                }

                if (smartChannelPort.Port.PortId == 0) //virtual port
                {
                    MarkDetectedFBConnection(ref smartChannelPort, ref smartlessChannelPortFront);
                }
            }
            // End checks follow, restricted to the smart panel's side when the cord is missing.
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }

        //ConnectorType: 1T
        //Type: K  
        public static void CalculateK_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Falls back to the full/partial handler for an absent or unpatched, undetected cord;
            // otherwise only the end checks run.
            int portsCount = channel.Ports.Count;
            ChannelPort smartChannelPort = channel.Ports[0];
            ChannelPort smartlessChannelPortFront = channel.Ports[1];
            ChannelPort cVirtualPortFront = channel.Ports[2];
            ChannelPort smartlessChannelPortBack = channel.Ports[portsCount - 1];

            PatchCord pc = channelData.FindPatchcord(smartlessChannelPortFront.Port, cVirtualPortFront.Port);
            if (IgnoreSmartPortScannerStatus(smartPanel, pc))
            {
                //if licensed in online mode and the effected smart port is online then don't handle
                return;
            }

            if (pc == null || (!pc.Patched && !pc.Detected))
            {
                CalculateK_Sfull_Upartial(channelData, channel, smartPanel);
                return;
            }
            bool checkLeft = true, checkRight = true;
            if (pc != null && pc.Missing)
            {
                if (smartPanel.PortId == smartlessChannelPortFront.Port.PortId)
                {
                    checkRight = false;
                }
                else
                {
                    checkLeft = false;
                }
            }
            if (checkLeft)  
                CheckCompatibilityOfDetectedPort(ref smartChannelPort);
            if (checkRight)  
                CheckCompatibilityOfDetectedPort(ref smartlessChannelPortBack);
        }
        #endregion

        /// <summary>
        /// Converts an L type channel to a C type channel
        /// </summary>
        /// <param name="channelL">Input parameter with determination of Type L</param>
        /// <returns></returns>
        public static Channel ConvertLtoC(Channel channelL)
        {
            // Builds a four-port C-shaped view of an L channel from its first two and last two
            // ports. For example, a 6-port L contributes indexes 0, 1, 4 and 5; the middle ports
            // are left out.
            var showPortsCount = channelL.Ports.Count;
            var c = new List<ChannelPort>
                    {
                        channelL.Ports[0], // Front virtual port
                        channelL.Ports[1], // Front smart panel port
                        channelL.Ports[showPortsCount-2],// Actual port
                        channelL.Ports[showPortsCount-1], //Back virtual port
                    };
            // The view is a new Channel, so state changes a C handler makes to it reach the L
            // channel only through ConvertCtoL.
            var conC = new Channel { ChannelState = channelL.ChannelState, Ports = c };
            return conC;
        }

        /// <summary>
        /// Writes the four C positions and the channel state back into the matching positions of
        /// the L channel; its middle ports are left as they were. It relies on the C channel still
        /// having the four ports ConvertLtoC produced.
        /// </summary>
        public static void ConvertCtoL(Channel channelC, ref Channel channelL)
        {
            channelL.ChannelState = channelC.ChannelState;
            var showPortsCountC = channelC.Ports.Count;
            var showPortsCountL = channelL.Ports.Count;
            channelL.Ports[0] = channelC.Ports[0];// Front virtual port
            channelL.Ports[1] = channelC.Ports[1];// Front smart panel port
            channelL.Ports[showPortsCountL - 2] = channelC.Ports[showPortsCountC - 2];// Actual port
            channelL.Ports[showPortsCountL - 1] = channelC.Ports[showPortsCountC-1]; //Back virtual port
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sopen_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            // Each L handler runs the C handler of the same states on the four-port view and
            // copies the result back; the L methods below follow the same three steps.
            var channelC = ConvertLtoC(channel);
            CalculateC_Sopen_Upartial(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sopen_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Sopen_Ufull(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sopen_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Sopen_Uopen(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sfull_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Sfull_Upartial(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sfull_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Sfull_Ufull(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Sfull_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Sfull_Uopen(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Spartial_Upartial(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Spartial_Upartial(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }

        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Spartial_Ufull(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Spartial_Ufull(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }
        //ConnectorType: 0H
        //Type: L  
        public static void CalculateL_Spartial_Uopen(ChannelData channelData, Channel channel, CopperPort smartPanel)
        {
            var channelC = ConvertLtoC(channel);
            CalculateC_Spartial_Uopen(channelData, channelC, smartPanel);
            ConvertCtoL(channelC, ref channel);
        }
        #region Mark_Ports_FB
        /// <summary>
        /// Marks both fronts as detected and sets no error.
        /// </summary>
        private static void MarkDetectedFFConnection(ref ChannelPort port1, ref ChannelPort port2)
        {
            port1.ChannelFront = Port.FrontState.Detected;
            port2.ChannelFront = Port.FrontState.Detected;
        }
        /// <summary>
        /// Both outer ports get a detected front. Only port1's type is tested: if it is an end
        /// device, port2 gets EndDeviceWasDetected; otherwise port1 does. Every middle port gets
        /// both front and back detected; a null list is skipped.
        /// </summary>
        private static void MarkDetectedIndirectFBConnection(ref ChannelPort port1, ref ChannelPort port2, List<ChannelPort> middlePorts)
        {
            if (port1.Port is RackEndDevicePort || port1.Port is DevicePort)
            {
                port1.ChannelFront = Port.FrontState.Detected;
                port2.ChannelFront = Port.FrontState.Detected;
                port2.Error = ErrorCode.EndDeviceWasDetected;
            }
            else
            {
                port2.ChannelFront = Port.FrontState.Detected;
                port1.ChannelFront = Port.FrontState.Detected;
                port1.Error = ErrorCode.EndDeviceWasDetected;
            }
            if (middlePorts != null)
            {
                foreach (var port in middlePorts)
                {
                    port.ChannelFront = Port.FrontState.Detected;
                    port.ChannelBack = Port.BackState.Detected;
                }
            }
        }
        /// <summary>
        /// The end device side is chosen by port1's type alone. That side gets a detected front,
        /// and the other side gets a detected back and the EndDeviceWasDetected error.
        /// </summary>
        private static void MarkDetectedFBConnection(ref ChannelPort port1, ref ChannelPort port2)
        {
            if (port1.Port is RackEndDevicePort || port1.Port is DevicePort)
            {
                port1.ChannelFront = Port.FrontState.Detected;
                port2.ChannelBack = Port.BackState.Detected;
                port2.Error = ErrorCode.EndDeviceWasDetected;
            }
            else
            {
                port2.ChannelFront = Port.FrontState.Detected;
                port1.ChannelBack = Port.BackState.Detected;
                port1.Error = ErrorCode.EndDeviceWasDetected;
            }
        }
        /// <summary>
        /// Acts only on a pair made of one BasePanelPort and one RackEndDevicePort or DevicePort,
        /// in either order; any other pair is ignored.
        /// </summary>
        private static void MarkMissingFBConnection(ref ChannelPort port1, ref ChannelPort port2, ref Channel channel, CopperPort smartPortInMissingPc = null)
        {
            //it does not matter which port is which
            ChannelPort smartPort = null;
            ChannelPort missingPort = null;
            if (port1.Port is BasePanelPort )
            {
                if (port2.Port is RackEndDevicePort || port2.Port is DevicePort)
                {
                    smartPort = port1;
                    missingPort = port2;
                }
            }
            if (smartPort == null)
            {
                if (port2.Port is BasePanelPort)
                {
                    if (port1.Port is RackEndDevicePort || port1.Port is DevicePort)
                    {
                        smartPort = port2;
                        missingPort = port1;
                    }
                }
            }
            if (smartPort == null || missingPort == null)
            {
                return;
            }
            // A compatible device side gets a missing front, the panel side a missing back, and
            // the device side is flagged; an incompatible device side only raises the channel
            // state.
            if (missingPort.IsCompatible == true)
            {
                missingPort.ChannelFront = Port.FrontState.Missing;
                smartPort.ChannelBack = Port.BackState.Missing;
                missingPort.Error = ErrorCode.WrongCompatibilityDefinition;
            }
            else
            {
                IncreaseChannelState(ref channel.ChannelState, smartPortInMissingPc);
            }
        }

        /// <summary>
        /// Ports with PortId 0 are skipped; an incompatible real port gets
        /// WrongCompatibilityDefinition, and a compatible one keeps its current error.
        /// </summary>
        private static void CheckCompatibilityOfDetectedPort(ref ChannelPort chanelPort)
        {
            if (chanelPort.Port.PortId == 0)
            {
                return;
            }
            if (chanelPort.IsCompatible == false)
            {
                chanelPort.Error = ErrorCode.WrongCompatibilityDefinition;
            }
        }

        #endregion

        #region Mark_Ports_FF
        /// <summary>
        /// The end device side, found by checking port2 first and then port1, becomes the extension
        /// and the other port the host. A pair with no end device is ignored.
        /// </summary>
        private static void MarkMissingFFConnection(ref ChannelPort port1, ref ChannelPort port2, ref Channel channel, CopperPort smartPortInMissingPc = null)
        {
            ChannelPort smartlessHostPort = null;
            ChannelPort smartlessExtensionPort = null;
            if (port2.Port is RackEndDevicePort || port2.Port is DevicePort)
            {
                smartlessHostPort = port1;
                smartlessExtensionPort = port2;
            }
            else if (port1.Port is RackEndDevicePort || port1.Port is DevicePort)
            {
                smartlessHostPort = port2;
                smartlessExtensionPort = port1;
            }
            if (smartlessHostPort == null || smartlessExtensionPort == null)
            {
                return;
            }
            // Nothing is marked when both ports' fronts are in the WoConnect state.
            if (smartlessHostPort.Port.Front == Port.FrontState.WoConnect && 
                    smartlessExtensionPort.Port.Front == Port.FrontState.WoConnect)
            {
                //both ends lead to WO - so there should be no connection
                return;
            }
            // Compatible extension: an unknown host PortUse flags the extension, a used host flags
            // both, and an unused host changes nothing. Incompatible extension: the state is
            // raised unless the host is unused.
            if(smartlessExtensionPort.IsCompatible == true)
            {
                if (smartlessHostPort.PortUse == null)
                {
                    smartlessExtensionPort.Error = ErrorCode.WrongCompatibilityDefinition;
                }
                else if (smartlessHostPort.PortUse == true)
                {
                    smartlessHostPort.Error = ErrorCode.WrongCompatibilityDefinition;
                    smartlessExtensionPort.Error = ErrorCode.WrongCompatibilityDefinition;
                }
            }
            else
            {
                if (smartlessHostPort.PortUse == null || smartlessHostPort.PortUse == true)
                {
                    IncreaseChannelState(ref channel.ChannelState, smartPortInMissingPc);
                }
            }
        }

        /// <summary>
        /// Raises a state by one step: Unused, Undetected and Detected become Partial, and Partial
        /// becomes FullChannel. Any other starting state, such as FullChannel or Unstable, gives
        /// Unused.
        /// </summary>
        private static void IncreaseChannelState(ref OutletServerStatus state, CopperPort smartPortInMissingPc = null)
        {
            OutletServerStatus statusBefore = state;
            // With a smart port given, the step starts from that port's converted scanner status
            // instead of the current state. For example, an Outlet reading maps to Detected, so
            // the step gives Partial.
            if (smartPortInMissingPc != null)
            {
                statusBefore = ConvertScannerServerStatus(null, (OutletStatus?)smartPortInMissingPc.ScannerStatus);
            }
            var nextState = OutletServerStatus.Unused;
            switch (statusBefore)
            {
                case OutletServerStatus.Unused:
                case OutletServerStatus.Undetected:
                case OutletServerStatus.Detected:
                    nextState = OutletServerStatus.Partial;
                    break;
                case OutletServerStatus.Partial:
                    nextState = OutletServerStatus.FullChannel;
                    break;
            }
            // Without a smart port, the stepped value is always written, even Unused. With one, it
            // is written only if it compares greater than the current state.
            if (smartPortInMissingPc == null || nextState > state)
            {
                state = nextState;
            }
        }
        #endregion

        /// <summary>
        /// Adds alerts to ports that still have ErrorCode.OK after the handlers. Ports with PortId
        /// 0 are skipped, and so are panel ports without a panel or without a scanner port
        /// reference.
        /// </summary>
        private void AddPortsAlerts(Channel channel, bool isSmartOnline)
        {
            foreach (var channelPort in channel.Ports)
            {
                if (channelPort.Error == ErrorCode.OK &&
                    channelPort.Port.PortId != 0 &&
                    //scanner skip ports that aren't fed ot the scanner - scanner virtual port doens't represent the whole channel
                    !(channelPort.Port is BasePanelPort && ((channelPort.Port as BasePanelPort).Panel == null || (channelPort.Port as BasePanelPort).Panel.ScannerPortReference.EntityKey == null)))
                {
                    // An unused port gets the first alert that matches its front state, and
                    // `continue` stops it from getting a second one.
                    if (channelPort.ChannelFront == Port.FrontState.Connected && channelPort.PortUse == false)
                    {
                        channelPort.Error = ErrorCode.PortConnectedAndUnused;
                        continue;
                    }
                    if (channelPort.ChannelFront == Port.FrontState.Used && channelPort.PortUse == false)
                    {
                        channelPort.Error = ErrorCode.PortUsedByFullchannel;
                        continue;
                    }
                    if (channelPort.ChannelFront == Port.FrontState.Detected && channelPort.PortUse == false)
                    {
                        channelPort.Error = ErrorCode.PortDetectedAndUnused;
                        continue;
                    }
                    if (channelPort.ChannelFront == Port.FrontState.Missing && channelPort.PortUse == false)
                    {
                        channelPort.Error = ErrorCode.PortMissingAndUnused;
                        continue;
                    }

                    // Reached only for ports that are in use or whose front state is none of the
                    // four above. Because of the inner PortUse test, only the latter case can set
                    // the alert, and only when the channel is full and a scanner reading was
                    // online.
                    if (channel.ChannelState == OutletServerStatus.FullChannel)
                    {
                        if (isSmartOnline)
                        {
                            if (channelPort.PortUse == false)
                            {
                                channelPort.Error = ErrorCode.PortConnectedAndUnused;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one evaluated Channel per distinct channel that passes the filter; a null filter
        /// gives an empty list. The cache is not read or written here.
        /// </summary>
        internal static List<Channel> GetReportChannels(Reports.ChannelsFilters filter)
        {
            var res = new List<Channel>();
            if (filter == null)
                return res;
            using (var w = new WebEntityWrapper())
            {
                var entries = new List<int>();
                // Loads every port, with its equipment and location, and every connection whose
                // Status is not 1 into one context, so the walks below can run with isPreloaded
                // true.
                var allPorts = w.Context.Ports.Include("RackEquipment").Include("Location").ToList();
                var query = w.Context.PortConnections.Where(con => con.Status != 1).ToList();
                foreach (var con in query)
                {

                    // Takes the Port1 id from the reference's entity key, so the id is read
                    // without loading the Port1 entity.
                    int port1Id = int.Parse(con.Port1Reference.EntityKey.EntityKeyValues.First().Value.ToString());
                    // A connection whose Port1 already belongs to a processed channel is skipped,
                    // so a channel is not walked again from each of its connections.
                    if (entries.Contains(port1Id))
                    {
                        continue;
                    }
                    var connections = new List<PortConnection>();
                    ChannelManager.Instance.GetChannelPortConnections(con.Port1, ref connections, true);
                    var ports = ChannelManager.Instance.GetAllChannelPorts(connections);
                    // The HW type filter looks at the first port in walk order. A channel skipped
                    // here is not added to entries, so another of its connections may walk it
                    // again.
                    if (filter.HWTypes != null && ports.Count > 0)
                    {
                        var smallestHWType = ports.FirstOrDefault().HwType;
                        if (!filter.HWTypes.Contains(smallestHWType))
                        {
                            continue;
                        }
                    }

                    var ok = false;
                    // Records every port of this channel as seen. If any port was already seen,
                    // the channel overlaps one handled earlier and is dropped.
                    foreach (var p in ports)
                    {
                        if (entries.Contains(p.PortId))
                        {
                            ok = true;
                        }
                        else
                        {
                            entries.Add(p.PortId);
                        }
                    }

                    if (ok)
                    {
                        continue;
                    }
                    // Channels with fewer than two ports that have a positive id are not reported.
                    if (ports.Count(cp => cp.PortId > 0) < 2)
                    {
                        //there must be at least one equipment panel
                        continue;
                    }
                    var data = new ChannelData(ports, connections);
                    // Exceptions from the state calculation, such as a chain that fits no
                    // definition, are not caught here and end the whole report.
                    var channel = ChannelManager.Instance.CalculateChannelState(data);


                    //check state filter
                    if (filter.StatusIds != null && !filter.StatusIds.Contains((int)channel.ChannelState))
                    {
                        continue;
                    }

                    //find the first equipment panel and get its scanner id
                    var scannerId = 0;
                    // The scanner id comes from the first panel port with a positive id. It stays
                    // 0 when there is none, when the panel has no scanner port reference, or when
                    // no licence is found.
                    var panelPort = ports.OfType<BasePanelPort>().FirstOrDefault(p => p.PortId > 0);
                    if (panelPort != null)
                    {
                        var panel = panelPort.Panel;
                        if (panel.ScannerPortReference.EntityKey != null)
                        {
                            // Explicitly loads the scanner port together with its scanner and
                            // licence, so the reads below find them in this context.
                            panel.ScannerPortReference.CreateSourceQuery().Include("Scanner.ScannerLicense").ToList();
                            if (panel.ScannerPort != null && panel.ScannerPort.Scanner.ScannerLicense != null)
                            {
                                scannerId = panel.ScannerPort.Scanner.ScannerLicense.ScannerHWID;
                                channel.ScannerId = scannerId.ToString();
                            }
                        }
                    }

                    //check filter
                    if (filter.ScannerIds != null && !filter.ScannerIds.Contains(scannerId))
                    {
                        continue;
                    }

                    channel.InitReportValues();

                    res.Add(channel);
                }
            }
            return res;
        }

        /// <summary>
        /// set the smart panel port's state to be the calculated channel server status
        /// </summary>
        /// <param name="port">a port that may belong to a smart panel</param>
        internal void SetOutletServerStatus(bool isManual, Port port, bool isPreloaded=false)
        {
            // Copies the freshly calculated channel state onto the smart panel port of the given
            // port's channel. On a manual change into or out of FullChannel, it also queues switch
            // discovery or ICMP for the channel's switch ports. Nothing here saves the change.
            if (port == null)
                return;

            Channel channel = null;
            List<Port> channelPorts = null;
            try
            {
                // An unknown port makes GetChannel return null, so reading Ports throws; that
                // exception, like any other from the calculation, is logged and the method
                // returns.
                channel = GetChannel(port.PortId, true, isPreloaded);
                // Only ports with a positive id are real; dummies are dropped before looking for
                // the smart port and switch ports.
                channelPorts = channel.Ports.Where(cp => cp.Port.PortId > 0).Select(cp => cp.Port).ToList();//get the real ports in the channel
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                return;
            }

            SmartPanelPort smartPort = null;
            if (port is SmartPanelPort)//if the port is a smart port- return it
                smartPort = port as SmartPanelPort;
            else//else, find the attached smart port to the channel port
                smartPort = port.GetAttachedSmartPortInChannel(channelPorts);//get smart panel port 
            
            if (smartPort == null)
                return;
            
            // The old state is read before it is overwritten; the transition tests below depend on
            // comparing old and new.
            OutletServerStatus lastSate = (OutletServerStatus)smartPort.ChannelState;
            smartPort.ChannelState = (int)channel.ChannelState;
            if (isManual)//if the operation is manual start switches discovery if needed
            {
                var switchPorts = channelPorts.OfType<SwitchPort>();
                foreach (SwitchPort sp in switchPorts)
                {
                    // Entering FullChannel queues a manual discovery request for each switch.
                    // Leaving FullChannel starts ICMP for every MAC/IP entry of each switch port,
                    // loading that collection first if needed.
                    if (lastSate != OutletServerStatus.FullChannel && smartPort.ChannelState == (int)OutletServerStatus.FullChannel)
                        DiscoveryManager.Instance.AddSwitchRequest((sp).Switch, RequestType.Manual);
                    else if (lastSate == OutletServerStatus.FullChannel && smartPort.ChannelState != (int)OutletServerStatus.FullChannel)
                    {//activate icmp
                        if (sp.MacIps.IsLoaded == false)
                            sp.MacIps.Load();
                        foreach (MacIp mip in sp.MacIps)
                        {
                            DiscoveryManager.Instance.StartIcmp(mip.IP, sp.PortId, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records an Update change for the first OutletPort in the list; a list without one
        /// changes nothing.
        /// </summary>
        internal void UpdateChannelOnOutlet(WebEntities context, List<Port> channelPorts)
        {
            var middlePort = channelPorts.Where(p => p is OutletPort).FirstOrDefault();
            if (middlePort != null)
            {
                ChangeMonitor.Instance.SetChange(context, middlePort, ChangeStatus.Update);
            }
        }



        /// <summary>
        /// Stores a new CachedChannelData for every port of the channel under the write lock,
        /// replacing older entries for those ids. A port with PortId 0 throws, but entries written
        /// for earlier ports in the loop stay.
        /// </summary>
        private void UpdateCachedChannel(ChannelData data)
        {
            using (var l = new Locker(_locker, LockerType.Write))
            {
                foreach (var port in data.OrderedPorts)
                {
                    if (port.PortId == 0)//verify that were not trying to cach virtual ports
                    {
                        throw new System.Runtime.Serialization.InvalidDataContractException();
                    }
                    _portsChannelCache[port.PortId] = new CachedChannelData(data);
                }
            }
        }

        /// <summary>
        /// Returns the cached channel for a port id, or null when the port has no entry, under the
        /// read lock.
        /// </summary>
        private CachedChannelData GetCachedChannel(int portId)
        {
            using (var l = new Locker(_locker, LockerType.Read))
            {
                if (_portsChannelCache.ContainsKey(portId))
                {
                    return _portsChannelCache[portId];
                }
                return null;
            }
        }

        /// <summary>
        /// Empties the dictionary in place under the write lock.
        /// </summary>
        public void ClearCachedChannels()
        {
            using (var l = new Locker(_locker, LockerType.Write))
            {
                _portsChannelCache.Clear();
            }
        }

        /// <summary>
        /// clears cach if ports are not initialized
        /// </summary>
        internal void UpdateCachedChannels(List<Port> portsToUpdate = null)
        {
            // Null means drop everything, done by swapping in a new dictionary under the write
            // lock.
            using (var l = new Locker(_locker, LockerType.Write))
            {
                if (portsToUpdate == null)
                {
                    _portsChannelCache = new Dictionary<int, CachedChannelData>();
                    return;
                }

                // Invalidates whole channels: an entry for any listed port removes the entries of
                // every port in its cached channel. For example, a channel cached under ids 7, 3
                // and 9 loses all three when port 3 is listed.
                foreach (var port in portsToUpdate)
                {
                    if (_portsChannelCache.ContainsKey(port.PortId))
                    {
                        var cachedPort = _portsChannelCache[port.PortId];
                        if (cachedPort != null)
                        {
                            foreach (var id in cachedPort.OrderedPorts)
                            {
                                _portsChannelCache.Remove(id);
                            }
                        }
                    }
                }
            }
        }
    }
}
