/*
 * SmartPanelPort is the abstract entity base shared by copper and fiber smart panel ports. It
 * tracks LED and channel state, works out a front-panel state from port connections or patch cords
 * (split into interconnect and cross-connect), and offers lookups by port id or by panel and port
 * number. Update and enablePanelPort reload the stored port, apply changes, and send scanner
 * commands through ScannerManager. They then record the change with ChangeMonitor, save, and log.
 * AttachFrontPort checks for patch-cord conflicts before PortConnectionManager builds a new cord.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.Security;
using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    /// <summary>
    /// PP parent entity class.
    /// Used mainly for PP inheritence purpposes.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CopperPort))]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "SmartPanelPort")]
    [DataContract(IsReference = true)]
    [KnownType(typeof(FiberPort))]
    public abstract class SmartPanelPort : BasePanelPort
    {
        /// <summary>
        /// Backing fields for the two mapped scalar properties below; null in _LedStatus means the
        /// LED state is not known.
        /// </summary>
        private bool? _LedStatus;
        private int _ChannelState;

        /// <summary>
        /// Nullable LED flag. SendLedCommand reads it across the panel's ports to see whether
        /// another port's LED is already lit.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public bool? LedStatus
        {
            get { return _LedStatus; }
            set
            {
                // The changing/changed pair around the assignment lets the entity change tracker
                // record the old and new value, so SaveChanges writes the column.
                ReportPropertyChanging("LedStatus");
                _LedStatus = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LedStatus");
            }
        }

        /// <summary>
        /// Non-nullable channel state mapped to the entity model, with the same change reporting as
        /// LedStatus.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int ChannelState
        {
            get { return _ChannelState; }
            set
            {
                ReportPropertyChanging("ChannelState");
                _ChannelState = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ChannelState");
            }
        }

        /// <summary>
        /// Refresh frontState for PPort
        /// </summary>
        internal override void RefreshFrontState(WebEntities context, List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            // Resets to Unused before either branch runs, so a stale state from an earlier refresh
            // never survives when no rule below applies.
            _frontState = FrontState.Unused;

            // Architecture decides the rule set: interconnect ports read their front
            // PortConnection, and any other value is treated as cross-connect and read through
            // patch cords.
            if (Architecture == (int)ConnectType.InterConnect) // for IC 
                SetFrontForInterconnect(context, cachedFrontConns, isPreloaded);
            else // for CC
                SetFrontForCrossconnect(context, cachedFrontConns, isPreloaded);
        }

        /// <summary>
        /// set interconnect state for PPort
        /// </summary>
        private void SetFrontForInterconnect(WebEntities context,
            List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            // Repeats the caller's architecture test, so calling this directly on a cross-connect
            // port leaves _frontState unchanged.
            if (Architecture == (int)ConnectType.InterConnect)
            {
                _frontState = FrontState.Unused;

                PortConnection conn = null;

                // A non-null cache is trusted as the front connections, and only its first entry
                // is used; otherwise the connection is read from the port itself.
                if (cachedFrontConns == null)
                    conn = GetPortConnection(Port.Side.Front, isPreloaded);
                else
                    conn = cachedFrontConns.FirstOrDefault();

                if (conn != null)
                {
                    Scanner scanner = null;
                    // With a scanner in play (online server, scanned port, panel linked to a
                    // scanner port), the live IsConnected flag splits Connected from Missing.
                    // Passing false only tests that the link exists, without loading the scanner.
                    if (LicensingManager.Instance.IsServerOnlineMode() && (this as IScannedPort != null) &&
                        GetOrTestAttachedScanner(ref scanner, false))  // not connected (scanner exists)
                    {
                        if (IsConnected != true)
                        {
                            _frontState = FrontState.Missing;
                        }
                        else
                        {
                            _frontState = FrontState.Connected;
                        }
                    }
                    else
                    {
                        // Without scanner data, a recorded connection is taken as connected.
                        _frontState = FrontState.Connected;
                    }

                    // Work-order status runs after the connected/missing choice and overrides it.
                    // For example, a connection with Status AttachedWO and IsWoPastDue true ends
                    // as WoConnectPastDue, whatever the scanner reported.
                    if (conn.Status == (int)PortConnection.ConnectionStatus.AttachedWO)
                    {
                        _frontState = FrontState.WoConnect;

                        if (conn.IsWoPastDue == true)
                            _frontState = FrontState.WoConnectPastDue;
                    }

                    // This is a separate if rather than else-if, but a connection has one Status
                    // value, so at most one of the two work-order blocks applies.
                    if (conn.Status == (int)PortConnection.ConnectionStatus.DetachedWO)
                    {
                        _frontState = FrontState.WoDisconnect;

                        if (conn.IsWoPastDue == true)
                            _frontState = FrontState.WoDisconnectPastDue;
                    }
                }
                else
                {
                    // With no front connection, the port still counts as Used when its scanner
                    // reports a connection. A copper port attached on the back side whose
                    // ScannerStatus is DeviceAndSwitch counts as Used too; otherwise it stays
                    // Unused.
                    if (this as IScannedPort != null && (this as IScannedPort).IsConnected == true)
                        _frontState = FrontState.Used;
                    else
                    {
                        Port attachedPort = GetAttachedPort(Port.Side.Back, isPreloaded);
                        if (attachedPort != null && attachedPort is CopperPort)
                        {
                            if ((attachedPort as CopperPort).ScannerStatus == (int) OutletStatus.DeviceAndSwitch)
                            {
                                _frontState = FrontState.Used;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// set crossconnect state for PPort
        /// </summary>
        private void SetFrontForCrossconnect(WebEntities context,
            List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            List<PatchCord> pcList = null;

            // A cache supplied by the caller is filtered to patch cords only, so any other
            // PortConnection types in it are ignored.
            if (cachedFrontConns == null)
                pcList = GetPatchCords(isPreloaded);
            else
                pcList = cachedFrontConns.OfType<PatchCord>().ToList();

            // More than one patch cord on the front cannot map to a single state, so the port is
            // shown as Mixed.
            if (pcList.Count > 1)
                _frontState = FrontState.Mixed;
            else
            {
                _frontState = FrontState.Unused;

                if (pcList.Count == 1)
                {
                    PatchCord pc = pcList[0];

                    // Connected plus designed gives Connected, detected but not designed gives
                    // Detected, and designed but not detected gives Missing. A cord that is
                    // neither keeps Unused.
                    if (pc.IsConnected && pc.IsDesigned)
                        _frontState = FrontState.Connected;
                    else if (pc.IsConnected && !pc.IsDesigned)
                        _frontState = FrontState.Detected;
                    else if (!pc.IsConnected && pc.IsDesigned)
                        _frontState = FrontState.Missing;

                    // A pending work order overrides the detection-based state, and IsWoPastDue ==
                    // true picks the past-due variant, so a null IsWoPastDue counts as not past
                    // due.
                    if (pc.Status == (int)PortConnection.ConnectionStatus.AttachedWO)
                    {
                        _frontState = FrontState.WoConnect;

                        if (pc.IsWoPastDue == true)
                            _frontState = FrontState.WoConnectPastDue;
                    }
                    else if (pc.Status == (int)PortConnection.ConnectionStatus.DetachedWO)
                    {
                        _frontState = FrontState.WoDisconnect;

                        if (pc.IsWoPastDue == true)
                            _frontState = FrontState.WoDisconnectPastDue;
                    }
                }
                else
                {
                    // With no patch cord, a scanner-reported connection gives Used, as does a
                    // copper port of its own whose ScannerStatus is DeviceAndSwitch.
                    if (this as IScannedPort != null && (this as IScannedPort).IsConnected == true)
                        _frontState = FrontState.Used;
                    else if (this as CopperPort != null && (this as CopperPort).ScannerStatus == (int)OutletStatus.DeviceAndSwitch)
                        _frontState = FrontState.Used;
                }
            }
        }
        /// <summary>
        /// SQLEntityFramework Object Set
        /// </summary>
        public SmartPanel SmartPanel
        {
            // Loads RackEquipment on first access and casts it to SmartPanel. A missing reference,
            // a failed load, or equipment that is not a SmartPanel all end in
            // NullReferenceException("DB ERROR"), so the getter never returns null.
            get
            {
                try
                {
                    if (RackEquipment == null)
                        WebEntities.LoadReference(RackEquipmentReference);
                    var comp = (SmartPanel)RackEquipment;
                    // A null after loading is thrown here and then caught below, which rethrows
                    // the same message.
                    if (comp == null) throw new NullReferenceException("DB ERROR");
                    return comp;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
            // Any exception from the entity reference setter is replaced by the generic DB ERROR
            // exception, so the original cause is not passed on.
            set
            {
                try
                {
                    RackEquipment = value;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }

        }


        /// <summary>
        /// Gets the ContactPanelPort
        /// </summary>
        public ContactPanelPort ContactPanelPort_toDelete
        {
            get 
            {
                try
                {
                    // Looks on the back side for an attached ContactPanelPort. Any other kind of
                    // attached port gives null, while a lookup failure becomes DB ERROR.
                    Port attachedPP = GetAttachedPort(Port.Side.Back);

                    if (attachedPP == null || !(attachedPP is ContactPanelPort)) return null;

                    return attachedPP as ContactPanelPort;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }


        /// <summary>
        /// Exposed as a data member, but the OnDeserialized handler below overwrites the field
        /// after deserialization, so a received value is replaced with the receiving side's current
        /// UTC time.
        /// </summary>
        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
        /// <summary>
        /// NonSerialized keeps the field out of binary serialization; the value travels only
        /// through the Timestamp data member.
        /// </summary>
        [NonSerialized()]
        private DateTime m_timestamp;
        /// <summary>
        /// Gets whether the port is interconnect
        /// </summary>
        public bool IsInterconnect
        {
            get
            {
                // True only for the InterConnect value; every other Architecture value is handled
                // as cross-connect by RefreshFrontState.
                return (Architecture == (int)ConnectType.InterConnect);
            }
        }

        /// <summary>
        /// Gets whether the scanned port is not in use
        /// </summary>
        public bool IsNotUsed
        {
            get
            {
                // Only scanned ports can be not used. A null or false IsConnected gives true, true
                // gives false, and a port that is not IScannedPort always gives false.
                return (this as IScannedPort != null ? (((this as IScannedPort).IsConnected.HasValue ? (this as IScannedPort).IsConnected.Value == false : true)) : false);
            }
        }

        /// <summary>
        /// Gets whether the scanned port is in use
        /// </summary>
        public bool IsUsed
        {
            get
            {
                // True only when the port is scanned and IsConnected is exactly true. With
                // IsConnected null, IsNotUsed is true and IsUsed is false.
                return ((this as IScannedPort) != null ? (this as IScannedPort).IsConnected == true : false);
            }
        }
        /// <summary>
        /// Gets whether the port is not scanned
        /// </summary>
        public bool IsUnknown
        {
            get
            {
                // A port that does not implement IScannedPort has no scanner data, so its use
                // state is unknown and both IsUsed and IsNotUsed are false.
                return ((this as IScannedPort) == null);
            }
        }

        #region Sync methods

        /// <summary>
        /// constructor for PP 
        /// </summary>
        internal SmartPanelPort() 
        {
            // Stamps each new instance with the current UTC time; OnDeserialized does the same for
            // instances built by a serializer.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }
        /// <summary>
        /// serialization
        /// </summary>

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Runs after deserialization finishes, so it replaces whatever Timestamp value arrived
            // with the current UTC time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }


        /// <summary>
        /// get PPort by ID
        /// </summary>
        internal static SmartPanelPort GetPanelPort(int portID, WebEntities context)
        {
            // Runs the precompiled id query against the caller's context, with RackEquipment
            // eagerly loaded. It returns null when no smart panel port has that id.
            SmartPanelPort ppObj = m_queryGetPanelPort(context, portID);
            return ppObj;
        }
        internal static SmartPanelPort GetPanelPort(int portID)
        {
            // This overload opens its own short-lived context, so the returned entity comes from a
            // context disposed before the caller receives it.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                return m_queryGetPanelPort(context, portID);
            }
        }


        /// <summary>
        /// get Fiber PPort by ID
        /// </summary>
        internal static FiberPort GetFiberPanelPort(int portID, WebEntities context)
        {
            // Finds a smart panel port that is also a FiberPort with the given id, or null,
            // loading RackEquipment with it.
            return context.Ports.OfType<SmartPanelPort>().OfType<FiberPort>().Include("RackEquipment").FirstOrDefault(p => p.PortId == portID);
        }

        internal static SmartPanelPort GetPanelPort(int panelID, int portNum, int portType, WebEntities context)
        {
            // Matches on three keys: the port number, the owning panel's EquipID, and the panel's
            // PanelType compared with the portType argument.
            return context.Ports.OfType<SmartPanelPort>().Include("RackEquipment").FirstOrDefault(p => p.PortNum == portNum && (p.RackEquipment as SmartPanel).PanelType == portType && p.RackEquipment.EquipID == panelID);
        }

        internal static FiberPort GetFiberPanelPort(int panelID, int portNum, int portType, WebEntities context)
        {
            // Same three-key match as the overload above, limited to fiber ports.
            return context.Ports.OfType<SmartPanelPort>().OfType<FiberPort>().Include("RackEquipment").FirstOrDefault(p => p.PortNum == portNum && (p.RackEquipment as SmartPanel).PanelType == portType && p.RackEquipment.EquipID == panelID);
        }


        internal static SmartPanelPort GetPort(int id)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // Same lookup as GetPanelPort(int), written as an inline query rather than the
                // compiled one.
                return context.Ports.OfType<SmartPanelPort>().Include("RackEquipment").FirstOrDefault(pp => pp.PortId == id);
            }
        }

        /// <summary>
        /// Update fields for PPort
        /// </summary>
        internal SmartPanelPort Update()
        {
            // The current instance carries the desired values. The stored port pp is loaded fresh,
            // compared field by field, and only the differences are applied and saved.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // An unknown PortId stops the update before any scanner command or database call.
                SmartPanelPort pp = GetPort(PortId);
                if (pp == null) throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, this.PortId));

                bool hasBeenChanged = false;

                // implemented the records field update as update field for ScysID
                if (pp is IScannedPort && this is IScannedPort && (pp as IScannedPort).EnablePortUse != (this as IScannedPort).EnablePortUse)
                {
                    // A changed EnablePortUse sends the enable command to the scanner and stores
                    // the new flag through PanelPortUpdatePortUse, together with the stored
                    // connection state.
                    pp.EnablePortUseScan((this as IScannedPort).EnablePortUse);
                    context.PanelPortUpdatePortUse(pp.PortId, (this as IScannedPort).EnablePortUse, (pp as IScannedPort).IsConnected);
                    hasBeenChanged = true;
                }

                // On an architecture change, SmartPanel is read first, and its getter throws when
                // the panel cannot be loaded. The new value is then copied onto the tracked
                // "Ports" entity.
                if (pp.Architecture != this.Architecture)
                {
                    if (pp.SmartPanel == null) throw new ArgumentNullException("Smart Panel is missing");

                    if (this.Architecture != pp.Architecture)
                    {
                        pp.Architecture = this.Architecture;
                        context.ApplyCurrentValues<SmartPanelPort>("Ports", pp);
                        hasBeenChanged = true;
                    }
                }

                // For copper ports the channel-scan setting is always passed on and the port
                // always counts as changed, so saving and logging happen even without other
                // differences.
                if (pp is CopperPort)
                {
                    (pp as CopperPort).ManageChannelScanning((this as CopperPort).EnableChannelScan, context);
                    hasBeenChanged = true;
                }

                // Nothing is saved or logged when no field differed.
                if (hasBeenChanged)
                {
                    try
                    {
                        // The change record is added before SaveChanges, so the update and its
                        // change entry are stored together.
                        ChangeMonitor.Instance.SetChange(context, pp, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                    catch
                    {
                        // When saving fails, duplicate change entries are removed from the context
                        // before the exception is rethrown to the caller.
                        ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                        throw;
                    }

                    // The log entry is written only after a successful save and names the port
                    // number, port id and panel EquipID.
                    LogManager.AddLog(Category.User, LogCategory.SmartPanelPort, String.Format(Resources.LogsResources.Log_PanelPortUpdated, PortNum, pp.PortId, pp.RackEquipment.EquipID),
                    UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
                }

                return pp;
            }
        }

        /// <summary>
        /// Turns port use on for a scanned port: it sets the flag, sends the enable command to the
        /// scanner, stores the flag with the connection state, records the change, saves and logs.
        /// A port that is not scanned is left untouched.
        /// </summary>
        internal void enablePanelPort()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                SmartPanelPort pp = GetPort(PortId);
                if (pp == null) throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, PortId));

                // implemented the records field update as update field for ScysID
                if (pp is IScannedPort)
                {
                    pp.EnablePortUse = true;

                    pp.EnablePortUseScan((pp as IScannedPort).EnablePortUse);
                    context.PanelPortUpdatePortUse(pp.PortId, (pp as IScannedPort).EnablePortUse, (pp as IScannedPort).IsConnected);

                    try
                    {
                        ChangeMonitor.Instance.SetChange(context, pp, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                    catch
                    {
                        // Same failure handling as Update: duplicate change entries are removed
                        // and the exception is rethrown, so no log entry is written.
                        ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                        throw;
                    }

                    LogManager.AddLog(Category.User, LogCategory.SmartPanelPort, String.Format(Resources.LogsResources.Log_PanelPortUpdated, PortNum, pp.PortId, pp.RackEquipment.EquipID),
                    UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
                }
            }

        }

        internal string GetPanelPortTrapDetails()
        {
            // Builds trap text as the parent name, a comma and space, then the port label, for
            // example "Panel 3, A12".
            return ParentName + ", " + PortLabel;
        }

        internal SmartPanelPort GetConnectedPatchCordPort(bool isPreloaded = false)
        {
            // Interconnect ports have no patch cord, so only cross-connect ports look for a peer.
            if (Architecture == (int)ConnectType.InterConnect) // for IC 
                return null;

            Port cpp = GetAttachedPort(Port.Side.Front, isPreloaded);

            // Returns the port attached on the front side only when it is a smart panel port; any
            // other kind gives null.
            if (cpp == null || !(cpp is SmartPanelPort)) return null;

            return cpp as SmartPanelPort;
        }


        internal SmartPanelPort OfflineGetPCWorkOrderPort(WebEntities context)
        {
            // Used only in offline mode: in online mode, and for interconnect ports, it returns
            // null straight away.
            if (LicensingManager.Instance.IsServerOnlineMode())
                return null;

            if (Architecture == (int)ConnectType.InterConnect) // for IC 
                return null;

            WebEntities.LoadReference(RackEquipmentReference);

            // Takes the first smart patch-cord work order on this port and returns its
            // cross-connect port, or null when there is none.
            var patchCord = WorkOrdersManager.Instance.GetPortWorkOrders(PortId, context)
                .OfType<WorkOrderFF_SmartPatchCord>().FirstOrDefault();

            if (patchCord != null)
                return patchCord.CCPort;

            return null;
        }


        internal bool SendLedCommand(bool isLedOn)
        {
            // With no scanner port linked to the panel, no LED command can be routed, so false is
            // returned.
            if (SmartPanel.ScannerPortReference.EntityKey == null)
                return false;

            SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
            ScannerPort scPort = SmartPanel.ScannerPort;
            // Looks for any port on the same panel whose LED is already on.
            SmartPanelPort panelPort = SmartPanel.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.LedStatus == true);

            // Turning an LED on is refused while another port on the panel is lit. A request to
            // turn it off goes ahead either way.
            if (panelPort != null)
            {
                if (isLedOn == true)
                {
                    return false;
                }
            }
            // A scanner port that is linked to no scanner cannot receive the command.
            if (scPort.Scanner == null)
            {
                return false;
            }

            // The command is routed by scanner port number and type plus this port's number, each
            // cast to byte, and queued for the scanner's EquipID. True means queued, not
            // confirmed.
            ScannerManager.Instance.AddCommand(new SetPortLedCommand((byte)scPort.PortNum, (ScannerPortType)scPort.Type, (byte)PortNum, isLedOn), scPort.Scanner.EquipID);
            return true;
        }

        /// <summary>
        /// Sends the enable port command to the attached scanner
        /// </summary>
        public void EnablePortUseScan(bool? isEnabled)
        {
            // Loads the panel and its scanner port with the scanner when they are not yet in
            // memory, so the scPort.Scanner read below has data.
            if (SmartPanel == null)
            {
                RackEquipmentReference.CreateSourceQuery().ToList();
            }
            if (SmartPanel != null)
            {
                if (SmartPanel.ScannerPort == null)
                {
                    SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
                }
            }

            ScannerPort scPort = SmartPanel.ScannerPort;

            if (scPort != null)
            {
                // isEnabled is cast to bool, so a null value throws here before any command is
                // queued. A panel with no scanner port sends nothing.
                var cmd = new EnablePortCommand((byte)scPort.PortNum, (ScannerPortType)scPort.Type, (byte)PortNum, (bool)isEnabled);

                // Loads the scanner on demand, because the command needs its EquipID to reach the
                // right device.
                if (scPort.Scanner == null)
                    scPort.ScannerReference.CreateSourceQuery().ToList();

                ScannerManager.Instance.AddCommand(cmd, scPort.Scanner.EquipID);
            }
        }
        #endregion

        /// <summary>
        /// Overridden from BasePanelPort class. We need to handle connecting/disconnecting for SmartPanelPort because
        ///  of the patch-cords.
        /// </summary>
        internal override void AttachFrontPort(Port port, Port.Side portSide, WebEntities context, bool isWo,
            bool isPreloaded = false)
        {
            // Outside work orders, an online server refuses manual patch cords on a cross-connect
            // panel, because scanners are then expected to detect them.
            if (LicensingManager.Instance.IsServerOnlineMode() && !isWo)
            {
                if (SmartPanel.Architecture == (int)ConnectType.CrossConnect)
                    throw new InvalidOperationException(ExceptionsResources.PC_CreateFailed_AttachWhenOnline);
            }

            // Linking two smart panel ports makes a patch cord. Any other port falls through to
            // the base attach, and only for interconnect ports.
            if (port is SmartPanelPort)
            {
                var currentFrontPatchCord = port.GetPatchCord(isPreloaded);
                var patchCordBack = GetPatchCord(isPreloaded);

                // Both ports already having a patch cord is rejected outright.
                if (currentFrontPatchCord != null && patchCordBack != null)
                {
                    throw new ArgumentNullException(string.Format(
                        ExceptionsResources.PortConnections_InvalidPortAttachment));
                }

                //make sure new port is letgal
                if (currentFrontPatchCord != null && currentFrontPatchCord.Status != (int)PortConnection.ConnectionStatus.Detached)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, port.PortId));
                }

                //make sure current port is letgal
                if (patchCordBack != null && patchCordBack.Status != (int)PortConnection.ConnectionStatus.Detached)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, PortId));
                }

                // Each existing cord must be in Detached status before a new one is built between
                // this port and the target.
                PatchCord pc = PortConnectionManager.AttachPatchCordPorts(this, port, isWo, context);

                // A work-order attach leaves the cord pending. A direct attach marks it connected
                // and designed at once.
                if (!isWo)
                {
                    CompletePatchCordAttach(pc, context);
                }
            }
            else
            {
                // A cross-connect port attached to a port that is not a smart panel port is
                // neither linked nor rejected.
                if (Architecture == (int)ConnectType.InterConnect) // for IC 
                {
                    base.AttachFrontPort(port, portSide, context, isWo, isPreloaded);
                }
            }
        }


        /// <summary>
        /// Sets scanner for command, currently overridden only by PPorts
        /// </summary>
        /// <param name="scanner">ref to what to change</param>
        /// <param name="isGetScanner">true to get scanner, false to test</param>
        /// <returns>if found, true, else false</returns>
        internal override bool GetOrTestAttachedScanner(ref Scanner scanner, bool isGetScanner)
        {
            // Works only when no scanner was passed in; a non-null scanner gives false. In test
            // mode it returns true as soon as the panel has a scanner port key, and in get mode it
            // also loads that scanner into the ref argument.
            if (scanner == null)
            {
                if (SmartPanel.ScannerPortReference.EntityKey == null)
                    return false;

                if (isGetScanner)
                {
                    SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

                    // In get mode, true can still come with a null scanner when the scanner port
                    // has no scanner linked.
                    if (SmartPanel.ScannerPort == null)
                        return false;

                    scanner = SmartPanel.ScannerPort.Scanner;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finishes a direct attach by flagging the cord both detected and designed.
        /// RefreshFrontState then shows it as Connected, and the change is saved at once. A null
        /// cord is ignored.
        /// </summary>
        internal void CompletePatchCordAttach(PatchCord pc, WebEntities context)
        {
            if (pc != null)
            {
                pc.IsConnected = true;
                pc.IsDesigned = true;
                context.SaveChanges();
            }
        }

        // compiled version of:
        // from p in context.Ports.OfType<SmartPanelPort>().Include("RackEquipment") where p.PortId == portId select p
        private static readonly Func<WebEntities, int, SmartPanelPort> m_queryGetPanelPort =
            System.Data.Objects.CompiledQuery.Compile<WebEntities, int, SmartPanelPort>(
                (context, portId) => context.Ports.OfType<SmartPanelPort>()
                                               .Include("RackEquipment")
                                               .FirstOrDefault(p => p.PortId == portId));

    }
}
