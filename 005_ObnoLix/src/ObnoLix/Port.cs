/*
 * Entity Framework entity classes for a panel port and for a fibre cassette, with rules for how a
 * panel port may be connected and what happens when its Architecture changes. BasePanelPort checks
 * each Architecture change before the value is stored. After storing it, the port may move an
 * existing connection to a device port onto the other side. The attach and detach methods check
 * that both ends are free and that the channel allows the smart ports. They then hand off to
 * PortConnectionManager and then to the matching CompleteData step. Cassette stores a layout and
 * derives its MPO and port counts from its Type through switch statements.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using PropertiesHelper.Resources;
using Exceptions = PropertiesHelper.Resources.Exceptions;
namespace ObnoLix
{
    /// <summary>
    /// BasePanelPort represents a port of a panel
    /// </summary>
    [Serializable]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="BasePanelPort")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ObnoLix.ContactPanelPort))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ObnoLix.PassivePort))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ObnoLix.SmartPanelPort))]
    public class BasePanelPort : Port
    {
        /// <summary>
        /// Create a new BasePanelPort object.
        /// </summary>
        public static BasePanelPort CreateBasePanelPort(int portId, int hwType, int connectorType, int portNum, int orientation)
        {
            // Only these five values are set, so Architecture, EnablePortUse and IsConnected start
            // as null and no architecture hooks run here.
            return new BasePanelPort() { PortId = portId, HwType = hwType, ConnectorType = connectorType, PortNum = portNum, Orientation=orientation};
        }
 
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public int? Architecture
        {
            get
            {
                return _Architecture;
            }
            set
            {
                // Runs before the backing field changes, so the hook can still read the old
                // Architecture; if it throws InvalidOperationException, nothing is reported or
                // stored.
                this.OnArchitectureChanging(value);
                this.ReportPropertyChanging("Architecture");
                // For a nullable int, SetValidValue accepts null as well as any number, so
                // clearing the value is allowed.
                this._Architecture = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Architecture");
                // Runs after the new value is stored and compares it with _oldArchitecture, which
                // the changing hook captured from the old value.
                this.OnArchitectureChanged();
            }
        }
        /// <summary>
        /// Null means no architecture has been set; the hooks treat null as "nothing to validate or
        /// move".
        /// </summary>
        private int? _Architecture;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public bool? EnablePortUse
        {
            get
            {
                return _EnablePortUse;
            }
            set
            {
                // Unlike Architecture, this setter has no hooks, and it reports a change even when
                // the same value is assigned again.
                this.ReportPropertyChanging("EnablePortUse");
                this._EnablePortUse = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EnablePortUse");
            }
        }
        private bool? _EnablePortUse;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute()]
            [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
            public bool? IsConnected
            {
                get
                {
                    return _IsConnected;
                }
                set
                {
                    // Same plain pattern as EnablePortUse: report, store, report, with no
                    // validation and no equality check.
                    this.ReportPropertyChanging("IsConnected");
                    this._IsConnected = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsConnected");
                }
            }
            private bool? _IsConnected;
        
    
        /// <summary>
        /// gets or sets attached panel
        /// </summary>
        public new BasePanel Panel
        {
            // Hides the base Panel so that callers get the parent equipment typed as BasePanel.
            get
            {
                try
                {
                    // The parent reference is loaded only when it is not already in memory;
                    // LoadParent comes from the base Port.
                    if (RackEquipment == null)
                    {
                        LoadParent();
                    }
                    // The `as` cast returns null when the parent equipment exists but is not a
                    // BasePanel.
                    return RackEquipment as BasePanel;
                }
                catch (Exception)
                {
                    // Any failure, including one from LoadParent, is rethrown as a
                    // NullReferenceException with the text "DB ERROR", and the inner exception is
                    // dropped.
                    throw new NullReferenceException("DB ERROR");
                }
            }
            set
            {
                try
                {
                    // Any BasePanel can be assigned here because it is stored through the general
                    // RackEquipment reference.
                    RackEquipment = value;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }
        
        /// <summary>
        /// Holds the Architecture value from before the latest assignment; OnArchitectureChanging
        /// writes it and OnArchitectureChanged reads it, so the two calls must stay paired in the
        /// setter.
        /// </summary>
        private int? _oldArchitecture = null;

        /// <summary>
        /// Called when architecture has changing
        /// </summary>
        private void OnArchitectureChanging(int? value)
        {
            // The check runs only when going from one non-null value to a different non-null
            // value. For example, 0→1 is checked, while null→1, 1→null and 1→1 are not.
            if (Architecture != null && value != null && Architecture != value)
            {
                // Inside this call Architecture still returns the old value, so the branch on
                // Architecture == 0 there tests the port's current, not its requested,
                // architecture.
                VerifyPanelPortArchitectureChange();
            }

            // Recorded on every assignment, even when validation was skipped, so the changed hook
            // always compares against the value that was just replaced.
            _oldArchitecture = Architecture;
        }

        /// <summary>
        /// Called when architecture has changed
        /// </summary>
        private void OnArchitectureChanged()
        {
            // Nothing moves when either value is null, when the value did not change, or when the
            // port has no parent equipment key (for example a port that is not yet tied to a
            // panel).
            if (Architecture == null || _oldArchitecture == null || _oldArchitecture == Architecture || RackEquipmentReference.EntityKey == null)
            {
                return;
            }

            // The wrapper supplies its own context, which is disposed at the end of the using
            // block; the changes below are saved through it.
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                Side sideToAttach;
                Side sideToDettach;
                // The new value decides the direction. With 0 the connection moves from Front to
                // Back; with any other value it moves from Back to Front. For example, 1→0 looks
                // up the Front connection and rewrites this port's side on it to Back.
                if (Architecture == 0)
                {
                    sideToAttach = Side.Back;
                    sideToDettach = Side.Front;
                }
                else
                {
                    sideToAttach = Side.Front;
                    sideToDettach = Side.Back;
                }

                // The connection on the side this port is leaving; if that side has none, nothing
                // changes.
                var connection = GetPortConnection(sideToDettach);
                if (connection != null)
                {
                    // Only connections with a RackEndDevicePort or DevicePort at either end are
                    // moved; any other connection on that side is left as it is.
                    if (connection.Port1 is RackEndDevicePort || connection.Port1 is DevicePort ||
                        connection.Port2 is RackEndDevicePort || connection.Port2 is DevicePort)
                    {
                        // The end that belongs to this port is found by PortId; only that end's
                        // side number is rewritten, and the other end keeps its side.
                        if (connection.Port1.PortId == PortId)
                        {
                            connection.Port1Side = (int)sideToAttach;
                        }
                        else
                        {
                            connection.Port2Side = (int)sideToAttach;   
                        }

                        // Marks the connection as updated for the change monitor and then saves at
                        // once, so the move is persisted while the Architecture setter is still
                        // running.
                        ChangeMonitor.Instance.SetChange(context, connection, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Verifies invalid cases of port architecture change
        /// </summary>
        private void VerifyPanelPortArchitectureChange()
        {
            // Reading Panel may load the parent, and it throws NullReferenceException("DB ERROR")
            // if that load fails.
            var panel = Panel;
            // On a panel whose own Architecture is 1, no port may change its architecture.
            if (panel.Architecture == 1)
            {
                throw new InvalidOperationException(Exceptions.ExceptionsResources.PanelPort_CannotChangeToCrossInInter);
            }
            // On a panel with Architecture 0 and PanelType 1, port architecture changes are
            // rejected as well.
            if (panel.Architecture == 0 && panel.PanelType == 1)
            {
                throw new InvalidOperationException(Exceptions.ExceptionsResources.PanelPort_CannotChangeCcToInterInCross);
            }
            // The old value is tested here. A port leaving architecture 0 must not have both sides
            // attached, must have a free Back on PanelType 1, and must have a free Front on
            // PanelType 0. For example, PanelType 0 with a Front connection throws.
            if (Architecture == 0)
            {
                var attachedPort = GetAttachedPort(Side.Front);
                var secondiaryAttachedPort = GetAttachedPort(Side.Back);
                if (attachedPort != null && secondiaryAttachedPort != null)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                }
                if (panel.PanelType == 1 && secondiaryAttachedPort != null)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                }
                if (panel.PanelType == 0 && attachedPort != null)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                }
            }
            else
            {
                // A port leaving any non-zero architecture may not have a Front connection; a Back
                // connection does not block the change.
                var attachedPort = GetAttachedPort(Side.Front);
                if (attachedPort != null)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.Panel_UpdateFailed_DisconnectPatchCords);
                }
            }
        }

        /// <summary>
        /// Sets the LED of a port that has one (smart and contact panel ports); false for a port without a LED
        /// </summary>
        internal bool SetLedStatus(bool ledState)
        {
            // The SmartPanelPort check comes first; any port type other than these two is left
            // untouched and false is returned.
            if (this is SmartPanelPort)
            {
                (this as SmartPanelPort).LedStatus = ledState;
            }
            else if (this is ContactPanelPort)
            {
                (this as ContactPanelPort).LedStatus = ledState;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// trap details of the patch cord on the front of the port, or of the port itself
        /// </summary>
        internal string GetPcTrapDetails()
        {
            // A Front connection supplies the trap details; without one, the details are built
            // from this port alone.
            PortConnection pc = GetPortConnection(Side.Front);
            return pc != null ? pc.GetPcTrapDetails() : PortConnection.GetPortTrapDetails(this);
        }

        /// <summary>
        /// Gets attached switch port
        /// </summary>
        /// <param name="searchIndirect"></param>
        /// <returns></returns>
        internal SwitchPort GetAttachedSwitchPort(bool searchIndirect)
        {
            // The indirect search asks ChannelManager for every port in this port's channel and
            // returns the first SwitchPort, or null if there is none; Architecture plays no part
            // in this path.
            if (searchIndirect)
            {
                var channelPorts = ChannelManager.Instance.GetChannelPorts(PortId);
                return channelPorts.OfType<SwitchPort>().FirstOrDefault();
            }

            // Loads the parent equipment before the direct lookup, so that the attached-port
            // search has the panel in memory.
            WebEntities.LoadReference(RackEquipmentReference);

            // With Architecture 1 the direct neighbour is on the Front; with 0 or null it is on
            // the Back. The `as` cast gives null when the neighbour is a different port type.
            if (Architecture == 1) 
            {
                var attachedPort = GetAttachedPort(Side.Front);
                return attachedPort as SwitchPort;
            }
            else
            {
                var attachedPort = GetAttachedPort(Side.Back);
                return attachedPort as SwitchPort;
            }
        }

        /// <summary>
        /// Gets attached server port
        /// </summary>
        /// <param name="searchIndirect"></param>
        /// <returns></returns>
        internal ServerPort GetAttachedServerPort(bool searchIndirect)
        {
            // Same two-path search as GetAttachedSwitchPort, filtered for ServerPort.
            if (searchIndirect)
            {
                var channelPorts = ChannelManager.Instance.GetChannelPorts(PortId);
                return channelPorts.OfType<ServerPort>().FirstOrDefault();
            }

            WebEntities.LoadReference(RackEquipmentReference);

            // Architecture 1 selects the Front neighbour; every other value, null included,
            // selects the Back neighbour.
            if (Architecture == 1) 
            {
                var attachedPort = GetAttachedPort(Side.Front);
                return attachedPort as ServerPort;
            }
            else
            {
                var attachedPort = GetAttachedPort(Side.Back);
                return attachedPort as ServerPort;
            }
        }

        /// <summary>
        /// Gets attached rack end device port
        /// </summary>
        /// <param name="searchIndirect"></param>
        /// <returns></returns>
        internal RackEndDevicePort GetAttachedRackEndDevicePort(bool searchIndirect)
        {
            // Same search again, filtered for RackEndDevicePort; the channel path returns the
            // first match found in the channel port list.
            if (searchIndirect)
            {
                var channelPorts = ChannelManager.Instance.GetChannelPorts(PortId);
                return channelPorts.OfType<RackEndDevicePort>().FirstOrDefault();
            }

            WebEntities.LoadReference(RackEquipmentReference);

            // The side is chosen the same way as in the switch and server lookups.
            if (Architecture == 1) 
            {
                var attachedPort = GetAttachedPort(Side.Front);
                return attachedPort as RackEndDevicePort;
            }
            else
            {
                var attachedPort = GetAttachedPort(Side.Back);
                return attachedPort as RackEndDevicePort;
            }
        }

        /// <summary>
        /// Attach another port to back of the panel port
        /// </summary>
        /// <param name="otherPort">other port to attach</param>
        /// <param name="otherPortSide">other port side</param>
        /// <param name="context">context</param>
        /// <param name="isWo">is this connection is work order port connection</param>
        /// <param name="isPreloaded">is entities preloaded</param>
        internal override void AttachBackPort(Port otherPort, Port.Side otherPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
            // Runs the query for the parent equipment together with its Ports, so they are loaded
            // before the checks; the resulting list itself is discarded.
            RackEquipmentReference.CreateSourceQuery().Include("Ports").ToList();

            // On a smart panel with PanelType 1 whose port has Architecture 0, the Back of the
            // port may not take an outlet port or another smart panel port.
            if (this.RackEquipment is ObnoLix.SmartPanel && (this.RackEquipment as ObnoLix.SmartPanel).PanelType == 1 && Architecture == 0)
            {
                if (otherPort is OutletPort)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.PanelPort_CannotAttachCrossToOutlet);
                }
                if (otherPort is SmartPanelPort)
                {
                    throw new InvalidOperationException(Exceptions.ExceptionsResources.PanelPort_CannotAttachCcToPanel);
                }

            }

            // Both ends must be free on the sides being joined; an existing connection on either
            // side throws before anything is changed.
            if (GetPortConnection(Side.Back, isPreloaded) != null)
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.Port_AttachedAlready, otherPort.PortId));
            }
            if (otherPort.GetPortConnection(otherPortSide, isPreloaded) != null)
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.Port_AttachedAlready, PortId));
            }

            // ChannelManager decides whether joining these two ports would put too many smart
            // ports in one channel.
            if (!ChannelManager.Instance.ValidateSmartPorts(PortId, otherPort.PortId, isPreloaded))
            {
                throw new InvalidOperationException(Exceptions.ExceptionsResources.Channel_TooManySmart);
            }

            // Ensure parent object exists
            otherPort.LoadParent();

            // The connection is created first, and only then is the data completed; unlike the
            // front attach, the completion step runs for work-order connections too.
            PortConnectionManager.AttachPorts(otherPort, otherPortSide, this, Side.Back, isWo, isPreloaded);
            CompleteDataOnAttachBack(otherPort, otherPortSide, context, isPreloaded);
        }

        /// <summary>
        /// Attach another port to front of the panel port
        /// </summary>
        /// <param name="port">other port to attach</param>
        /// <param name="portSide">other port side</param>
        /// <param name="context">context</param>
        /// <param name="isWo">is this connection is work order port connection</param>
        /// <param name="isPreloaded">is entities preloaded</param>
        internal override void AttachFrontPort(Port port, Port.Side portSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
            // The same free-end rule as the back attach applies, but there are no panel-type or
            // outlet restrictions on the Front.
            if (GetPortConnection(Side.Front, isPreloaded) != null)
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.Port_AttachedAlready, port.PortId));
            }
            if (port.GetPortConnection(portSide, isPreloaded) != null)
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.Port_AttachedAlready, PortId));
            }
            // The other port's parent is loaded only when it has a key but is not in memory, so a
            // port with no parent key is passed on without one.
            if (port.RackEquipmentReference.EntityKey != null && port.RackEquipment == null)
            {
                WebEntities.LoadReference(port.RackEquipmentReference);
            }

            if (!ChannelManager.Instance.ValidateSmartPorts(PortId, port.PortId, isPreloaded))
            {
                throw new InvalidOperationException(Exceptions.ExceptionsResources.Channel_TooManySmart);
            }

            PortConnectionManager.AttachPorts(port, portSide, this, Side.Front, isWo, isPreloaded);
            // For work-order connections the link is created but the completion step is skipped.
            if (!isWo)
            {
                CompleteDataOnAttachFront(port, portSide, context, isPreloaded);
            }
        }

        /// <summary>
        /// Detach back port
        /// </summary>
        internal override void DetachBackPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
            // A missing Back connection throws InvalidOperationException, whereas DetachFrontPort
            // returns silently in the same case.
            var connection = GetPortConnection(Side.Back, isPreloaded);
            if (connection == null)
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.PanelPort_NotAttached, PortId));
            }

            // The far end is chosen by comparing PortId with Port1. It is read before DetachPorts
            // and passed to the completion step.
            Port otherPort = connection.Port1.PortId == PortId ? connection.Port2 : connection.Port1;
            PortConnectionManager.DetachPorts(connection, context, isWo);
            CompleteDataOnDetachBack(otherPort, Side.Back, context, isPreloaded);
        }

        /// <summary>
        /// Detach front port
        /// </summary>
        internal override void DetachFrontPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
            var connection = GetPortConnection(Side.Front, isPreloaded);
            if (connection == null)
            {
                // With nothing on the Front this is a no-op and raises no error.
                return;
            }

            // When isWo is true the method does nothing at all, so the Front connection stays
            // attached.
            if (!isWo)
            {
                // The far end's stored side number is cast back to Side, so the completion step
                // gets the side the other port was using.
                Side sideToDetach = connection.Port1.PortId == PortId ? (Side)connection.Port2Side : (Side)connection.Port1Side;
                Port otherPort = connection.Port1.PortId == PortId ? connection.Port2 : connection.Port1;
                PortConnectionManager.DetachPorts(connection, context, isWo);
                CompleteDataOnDetachFront(otherPort, sideToDetach, isWo, context, isPreloaded);
            }
        }

        /// <summary>
        /// Complete channle state on attach connection
        /// </summary>
        /// <param name="channelPorts"></param>
        /// <param name="context"></param>
        /// <param name="isPreloaded">is preloaded entities</param>
        internal override void CompleteChannelStateOnAttach(List<Port> channelPorts, WebEntities context, bool isPreloaded = false)
        {
            // Only the first port in the channel that implements IChannelScanned is used; an empty
            // list or a list without one skips the block.
            var scannedPort = channelPorts.FirstOrDefault(p => p is IChannelScanned);
            var scannedChannelPort = scannedPort == null ? null : scannedPort as IChannelScanned;
            if (scannedChannelPort != null)
            {
                // Sets the outlet server status to true for this port. It then marks the scanned
                // port, and its attached terminal equipment when there is one, as updated.
                ChannelManager.Instance.SetOutletServerStatus(true, this, isPreloaded);
                ChangeMonitor.Instance.SetChange(context, scannedChannelPort as Port, ChangeStatus.Update);
                if (scannedChannelPort.AttachedTermEquipment(isPreloaded) != null)
                {
                    ChangeMonitor.Instance.SetChange(context, scannedChannelPort.AttachedTermEquipment(isPreloaded) as Port, ChangeStatus.Update);
                }
            }

            // The outlet channel update runs in every case, whether or not a scanned port was
            // found.
            ChannelManager.Instance.UpdateChannelOnOutlet(context, channelPorts);
        }

        /// <summary>
        /// Complete channle state on detach connection
        /// </summary>
        /// <param name="channelPorts"></param>
        /// <param name="context"></param>
        /// <param name="isPreloaded">is preloaded entities</param>
        internal override void CompleteChannelStateOnDetach(List<Port> channelPorts, WebEntities context, bool isPreloaded = false)
        {
            // Same search as on attach, keeping the first IChannelScanned port in the list.
            var scannedPort = channelPorts.FirstOrDefault(p => p is IChannelScanned);
            var scannedChannelPort = scannedPort == null ? null : scannedPort as IChannelScanned;
            if (scannedChannelPort != null)
            {
                // As on attach, the status flag passed is true; unlike attach, the terminal
                // equipment is not marked as changed.
                ChannelManager.Instance.SetOutletServerStatus(true, this, isPreloaded);
                ChangeMonitor.Instance.SetChange(context, scannedChannelPort as Port, ChangeStatus.Update);
            }

            // Runs for every detach, including channels without a scanned port.
            ChannelManager.Instance.UpdateChannelOnOutlet(context, channelPorts);
        }

        /// <summary>
        /// Gets or Test attached scanner
        /// if not find-> scanner is null and return false
        /// </summary>
        /// <param name="scanner">the attached scanner -> null is invalid</param>
        /// <param name="isGetScanner">true/false when true means we want out scanner
        /// in this case we will return the attached scanner out</param>
        /// <returns>True/False is there attached scanner</returns>
        internal virtual bool GetOrTestAttachedScanner(ref Scanner scanner, bool isGetScanner)
        {
            // The base version reports no scanner and leaves the ref argument as it is; it is
            // virtual so subclasses can override it.
            return false;
        }

        /// <summary>
        /// enable\disable port use scan from scanner only true\ false else remove from array
        /// </summary>
        /// <param name="isEnabled">true\false</param>
        public void EnablePortUseScanFromScanner(bool? isEnabled)
        {
            // The method only loads related data: the parent, the panel's ScannerPort with its
            // Scanner, and then that Scanner. Each read of Panel goes through the loading getter
            // above.
            if (Panel == null)
            {
                // Executing the source query loads the parent equipment into the context; the list
                // that comes back is not used.
                RackEquipmentReference.CreateSourceQuery().ToList();
            }
            if (Panel != null && Panel.ScannerPort == null)
            {
                // Loads the scanner port together with its Scanner in one query, when the panel
                // has no scanner port in memory.
                Panel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
            }

            var attachedScanner = Panel.ScannerPort;
            // A scanner port that is present but lacks its Scanner gets that reference loaded
            // separately.
            if (attachedScanner != null && attachedScanner.Scanner == null)
            {
                attachedScanner.ScannerReference.CreateSourceQuery().ToList();
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Cassette")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class Cassette : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// what is the size of an LC to LC cassette
        /// </summary>
        public static int LC_TO_LC_6X6_NUM_OF_PORTS = 6;
        /// <summary>
        /// what is the size of an LC to LC cassette
        /// </summary>
        public static int LC_TO_LC_12X12_NUM_OF_PORTS = 12;
        /// <summary>
        /// what is the size of an LC to MPO cassette
        /// </summary>
        public static int LC_TO_MPO_NUM_OF_PORTS_FOR_MPO = 6;
        /// <summary>
        /// how many MPOs in an LC to MPO cassette
        /// </summary>
        public static int LC_TO_MPO_NUM_OF_MPOS = 2;
        /// <summary>
        /// what is the size of an MPO to MPO cassette
        /// </summary>
        public static int MPO_TO_MPO_NUM_OF_PORTS_IN = 6;

        /// <summary>
        /// Create a new Cassette object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        /// <param name="numOfPortsInFrontRow">Initial value of the NumOfPortsInFrontRow property.</param>
        /// <param name="numOfPortsInFrontColumn">Initial value of the NumOfPortsInFrontColumn property.</param>
        /// <param name="numOfPortsInBackRow">Initial value of the NumOfPortsInBackRow property.</param>
        /// <param name="numOfPortsInBackColumn">Initial value of the NumOfPortsInBackColumn property.</param>
        /// <param name="portOrientation">Initial value of the PortOrientation property.</param>
        public static Cassette CreateCassette(int id, int type, int orientation, int numOfPortsInFrontRow, int numOfPortsInFrontColumn, int numOfPortsInBackRow, int numOfPortsInBackColumn, int portOrientation)
        {
            // The parameters set every non-nullable scalar; Usize stays null, and the navigation
            // properties start empty.
            Cassette cassette = new Cassette();
            cassette.Id = id;
            cassette.Type = type;
            cassette.Orientation = orientation;
            cassette.NumOfPortsInFrontRow = numOfPortsInFrontRow;
            cassette.NumOfPortsInFrontColumn = numOfPortsInFrontColumn;
            cassette.NumOfPortsInBackRow = numOfPortsInBackRow;
            cassette.NumOfPortsInBackColumn = numOfPortsInBackColumn;
            cassette.PortOrientation = portOrientation;
            return cassette;
        }

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Unlike the other setters, Id reports a change only when the value actually
                // differs, so assigning the same key again does nothing.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    this._Id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// Key field of the entity (EntityKeyProperty=true).
        /// </summary>
        private int _Id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                // Type is read by the count properties below as a CassetteType; assigning a value
                // they do not list makes them throw InvalidCastException.
                this.ReportPropertyChanging("Type");
                this._Type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");
            }
        }
        private int _Type;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Orientation
        {
            get
            {
                return _Orientation;
            }
            set
            {
                this.ReportPropertyChanging("Orientation");
                this._Orientation = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Orientation");
            }
        }
        private int _Orientation;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<double> Usize
        {
            get
            {
                return _Usize;
            }
            set
            {
                // Nullable, so a cassette may have no size; the other scalars in this class are
                // non-nullable ints.
                this.ReportPropertyChanging("Usize");
                this._Usize = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Usize");
            }
        }
        private Nullable<double> _Usize;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NumOfPortsInFrontRow
        {
            get
            {
                return _NumOfPortsInFrontRow;
            }
            set
            {
                // Front row and column counts feed NumOfPorts only for CassetteType.Default, where
                // the two are multiplied.
                this.ReportPropertyChanging("NumOfPortsInFrontRow");
                this._NumOfPortsInFrontRow = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPortsInFrontRow");
            }
        }
        private int _NumOfPortsInFrontRow;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NumOfPortsInFrontColumn
        {
            get
            {
                return _NumOfPortsInFrontColumn;
            }
            set
            {
                this.ReportPropertyChanging("NumOfPortsInFrontColumn");
                this._NumOfPortsInFrontColumn = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPortsInFrontColumn");
            }
        }
        private int _NumOfPortsInFrontColumn;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NumOfPortsInBackRow
        {
            get
            {
                return _NumOfPortsInBackRow;
            }
            set
            {
                this.ReportPropertyChanging("NumOfPortsInBackRow");
                this._NumOfPortsInBackRow = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPortsInBackRow");
            }
        }
        private int _NumOfPortsInBackRow;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NumOfPortsInBackColumn
        {
            get
            {
                return _NumOfPortsInBackColumn;
            }
            set
            {
                this.ReportPropertyChanging("NumOfPortsInBackColumn");
                this._NumOfPortsInBackColumn = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPortsInBackColumn");
            }
        }
        private int _NumOfPortsInBackColumn;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PortOrientation
        {
            get
            {
                return _PortOrientation;
            }
            set
            {
                this.ReportPropertyChanging("PortOrientation");
                this._PortOrientation = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PortOrientation");
            }
        }
        private int _PortOrientation;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Cassette_RackEquipment", "RackEquipment")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public RackEquipment RackEquipment
        {
            get
            {
                // Reads the single related RackEquipment through the relationship manager; the
                // result is null when the relationship is not loaded or not set.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Cassette_RackEquipment", "RackEquipment").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Cassette_RackEquipment", "RackEquipment").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<RackEquipment> RackEquipmentReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Cassette_RackEquipment", "RackEquipment");
            }
            set
            {
                // Assigning null is ignored, so the existing reference object is kept.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RackEquipment>("ObnoLix.FK_Cassette_RackEquipment", "RackEquipment", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_MPO_Cassette", "MPO")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<MPO> MPOes
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MPO>("ObnoLix.FK_MPO_Cassette", "MPO");
            }
            set
            {
                // As with the reference above, a null collection assignment is ignored.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MPO>("ObnoLix.FK_MPO_Cassette", "MPO", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_Cassette", "Port")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<Port> Ports
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Port>("ObnoLix.FK_Port_Cassette", "Port");
            }
            set
            {
                // The Ports collection is replaced only by a non-null collection.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Port>("ObnoLix.FK_Port_Cassette", "Port", value);
                }
            }
        }

        #endregion
        /// <summary>
        /// indicates the num of mpos in the front side cassette type represents
        /// </summary>
        public int NumOfMPOsFront
        {
            get
            {
                // Type is cast to CassetteType. LC-to-LC, LC-to-MPO and Empty have no front MPOs;
                // the MPO-to-MPO types give 1, 2 or 3. CassetteType.Default is not listed here, so
                // it falls to the exception like any unknown value.
                switch ((CassetteType)this.Type)
                {
                    case CassetteType.LCtoLC_6X6:
                    case CassetteType.LCtoMPO_12X2:
                    case CassetteType.LCtoLC_12X12:
                        return 0;
                    case CassetteType.MPOtoMPO_1X1:
                        return 1;
                    case CassetteType.MPOtoMPO_2X1:
                    case CassetteType.MPOtoMPO_2X2:
                        return 2;
                    case CassetteType.MPOtoMPO_3X1:
                    case CassetteType.MPOtoMPO_3X2:
                        return 3;
                    case CassetteType.Empty:
                        return 0;
                    default:
                        // Reached for Default and for any Type with no matching case.
                        throw new InvalidCastException();
                }
            }
        }

        /// <summary>
        /// indicates the num of mpos in the back side cassette type represents
        /// </summary>
        public int NumOfMPOsBack
        {
            get
            {
                // Back MPO counts are 1 for the ...X1 types and 2 for the ...X2 types; Default
                // again falls through to the exception.
                switch ((CassetteType)this.Type)
                {
                    case CassetteType.LCtoLC_6X6:
                    case CassetteType.LCtoLC_12X12:
                        return 0;
                    case CassetteType.LCtoMPO_12X2:
                        // Derived from the port count: NumOfPorts gives 2 × 6 = 12 for this type,
                        // and 12 / 6 = 2 back MPOs.
                        return this.NumOfPorts / Cassette.LC_TO_MPO_NUM_OF_PORTS_FOR_MPO;
                    case CassetteType.MPOtoMPO_1X1:
                    case CassetteType.MPOtoMPO_2X1:
                    case CassetteType.MPOtoMPO_3X1:
                        return 1;
                    case CassetteType.MPOtoMPO_2X2:
                    case CassetteType.MPOtoMPO_3X2:
                        return 2;
                    case CassetteType.Empty:
                        return 0;
                    default:
                        throw new InvalidCastException();
                }
            }
        }

        /// <summary>
        /// return indicates the num of PortsInFront the cassette contains (taken from its type)
        /// </summary>
        public int NumOfPorts
        {
            get
            {
                // This switch does handle Default, so a Default cassette has a port count even
                // though its MPO counts throw.
                switch ((CassetteType)this.Type)
                {
                    case CassetteType.LCtoLC_6X6:
                        return Cassette.LC_TO_LC_6X6_NUM_OF_PORTS;
                    case CassetteType.LCtoLC_12X12:
                        return Cassette.LC_TO_LC_12X12_NUM_OF_PORTS;
                    case CassetteType.LCtoMPO_12X2:
                        // 2 MPOs × 6 ports each = 12 ports.
                        return Cassette.LC_TO_MPO_NUM_OF_MPOS * Cassette.LC_TO_MPO_NUM_OF_PORTS_FOR_MPO;
                    case CassetteType.MPOtoMPO_1X1:
                    case CassetteType.MPOtoMPO_2X1:
                    case CassetteType.MPOtoMPO_3X1:
                    case CassetteType.MPOtoMPO_2X2:
                    case CassetteType.MPOtoMPO_3X2:
                        // Back MPOs times 6. For example, MPOtoMPO_3X2 gives 2 × 6 = 12 and
                        // MPOtoMPO_2X1 gives 1 × 6 = 6.
                        return this.NumOfMPOsBack * Cassette.MPO_TO_MPO_NUM_OF_PORTS_IN;
                    case CassetteType.Empty:
                        return 0;
                    case CassetteType.Default:
                        // Taken from the stored layout instead of a constant. For example, 4 ports
                        // per front row and 3 per front column give 12 ports.
                        return this.NumOfPortsInFrontRow * this.NumOfPortsInFrontColumn;
                    default:
                        // Any Type outside the listed cases throws InvalidCastException, as in the
                        // two MPO count properties.
                        throw new InvalidCastException();
                }
            }
        }
    }
}
