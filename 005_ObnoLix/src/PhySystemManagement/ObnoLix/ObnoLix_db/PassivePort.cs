/*
 * Models a port on a passive panel. It works out the port's front-side display state, exposes the
 * panel it sits on, loads itself by id, saves hardware and connector type edits, and finds
 * terminal equipment cabled to it. RefreshFrontState takes the front connection from a
 * caller-supplied list or from GetPortConnection. It then checks the far port and that port's
 * scanner, and lets work-order statuses override the plain connected or missing result. Update
 * reloads the stored port through GetPort, checks it, copies the two editable fields, saves,
 * records the change and writes a user log. The timestamp is reset to the current UTC time both on
 * construction and after deserialization.
 */
namespace ObnoLix
{
	using System;
    using System.Collections.Generic;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using SiteLicenseService;
    using Security;


    /// <summary>
    /// Represents a Port in a Rack Equipment
    /// </summary>
    [DataContract(IsReference = true), Serializable, EdmEntityType(NamespaceName = "ObnoLix", Name = "PassivePort")]
    public class PassivePort : BasePanelPort, IChannelScanned
    {
        #region Factory Method

        /// <summary>
        /// Create a new PassivePort object.
        /// </summary>
        /// <param name="portId">Initial value of the PortId property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        public static PassivePort CreatePassivePort(int portId, int hwType, int connectorType, int portNum, int orientation)
        {
            PassivePort passivePort = new PassivePort();
            passivePort.PortId = portId;
            passivePort.HwType = hwType;
            passivePort.ConnectorType = connectorType;
            passivePort.PortNum = portNum;
            passivePort.Orientation = orientation;
            return passivePort;
        }

        #endregion Factory Method

        #region Port Members

        /// <summary>
        /// Refreshes the front state of the port.
        /// This calculation requires attached rack equipment loading.
        /// </summary>
        internal override void RefreshFrontState(WebEntities context, List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            // The state starts as Unused, so a port with no front connection that the scanner does
            // not report as connected stays Unused.
            _frontState = FrontState.Unused;
            
            PortConnection portConn = null;

            // A cached list replaces the lookup and only its first entry is used; an empty list
            // yields null and is treated as no front connection.
            if (cachedFrontConns == null)
            {
                portConn = GetPortConnection(Side.Front, isPreloaded);   
            }
            else
            {
                portConn = cachedFrontConns.FirstOrDefault();
            }

            if (portConn != null)
            {
                // This port may be either end of the connection, so the ends are compared by
                // PortId and the other end is taken as the attached port.
                Port attachedPort = portConn.Port1.PortId == this.PortId ? portConn.Port2 : portConn.Port1;

                Scanner attachedScanner = null;
                bool hasAttachedScanner = false;

                if (attachedPort is BasePanelPort)
                {
                    // Only panel ports can report a scanner; for any other attached port
                    // hasAttachedScanner stays false and the state becomes Connected below.
                    hasAttachedScanner = (attachedPort as BasePanelPort).GetOrTestAttachedScanner(ref attachedScanner, false);
                }

                // is this a scanned port and does it have a connection?
                if (attachedPort is IScannedPort && hasAttachedScanner == true && 
                    (!(attachedPort as IScannedPort).IsConnected.GetValueOrDefault() || !(attachedPort as IScannedPort).IsConnected.HasValue))
                {
                    // The far port is scanned, has a scanner, and its IsConnected is false or
                    // null: that gives Missing in server online mode, otherwise Connected.
                    _frontState = (LicensingManager.Instance.IsServerOnlineMode()) ? FrontState.Missing : FrontState.Connected;
                }
                else
                {
                    _frontState = FrontState.Connected;
                }

                // The work-order checks run last, so they override Connected or Missing. For
                // example, Status AttachedWO with IsWoPastDue true gives WoConnectPastDue, while
                // false or null gives WoConnect.
                if (portConn.Status == (int)PortConnection.ConnectionStatus.AttachedWO)
                {
                    _frontState = FrontState.WoConnect;

                    if (portConn.IsWoPastDue.GetValueOrDefault() && portConn.IsWoPastDue.HasValue)
                    {
                        _frontState = FrontState.WoConnectPastDue;
                    }
                }

                if (portConn.Status == (int)PortConnection.ConnectionStatus.DetachedWO)
                {
                    _frontState = FrontState.WoDisconnect;

                    if (portConn.IsWoPastDue.GetValueOrDefault() && portConn.IsWoPastDue.HasValue)
                    {
                        _frontState = FrontState.WoDisconnectPastDue;
                    }
                }
            }
            else if (this is IScannedPort) // this is a scanned port and does not have a connection
            {
                // With no front connection, a scanned port whose own IsConnected is true becomes
                // Used; false or null leaves it Unused.
                if ((this as IScannedPort).IsConnected.GetValueOrDefault() && (this as IScannedPort).IsConnected.HasValue)
                {
                    _frontState = FrontState.Used;
                }
            }
        }

        /// <summary>
        /// Getter/Setter of the PassivePort's Panel
        /// </summary>
        /// <exception cref="System.NullReferenceException">If panel object is null</exception>
        public PassivePanel PassivePanel
        {
            // Loads RackEquipment on demand. Any failure, including equipment that is not a
            // PassivePanel, is rethrown as a NullReferenceException with the same message.
            get
            {
                try
                {
                    if (RackEquipment == null)
                    {
                        WebEntities.LoadReference(RackEquipmentReference);
                    }

                    var passivePanel = RackEquipment as PassivePanel;

                    if(passivePanel == null)
                        throw new NullReferenceException("DB ERROR");

                    return passivePanel;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }

            set
            {
                try
                {
                    // Any exception raised by assigning the equipment is replaced by a
                    // NullReferenceException.
                    RackEquipment = value;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        #endregion Port Members

        #region Timestamp

        private DateTime m_timestamp;
        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// deserialization constructor
        /// </summary>
        public PassivePort()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The deserialized Timestamp value is overwritten with the time of receipt, so the
            // sender's value is not kept.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        #endregion Timestamp

        #region Methods

        internal static PassivePort GetPort(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // RackEquipment is included so it is already loaded when the wrapper is disposed;
                // Update's log reads port.RackEquipment.EquipID. The call returns null when no
                // passive port has that id.
                return context.Ports.OfType<PassivePort>().Include("RackEquipment").FirstOrDefault(p => p.PortId == portID);
            }
        }

        #endregion Methods

        #region Update

        internal PassivePort Update()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // Validations
                var port = GetPort(PortId);

                if (port == null)
                {
                    // The exception message is formatted with this instance's PortId.
                    throw new ArgumentNullException(String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Port_NotExists, PortId));
                }
                else if (port.GetAttachedPort(Port.Side.Front, false) != null && port.HwType != HwType) //cant change hw type if fibers are attached on the front
                {
                    // HwType can only change while nothing is attached on the front side; saving
                    // with the same HwType is always allowed.
                    throw new InvalidOperationException(String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.PassivePort_CannotUpdateHwType, (PanelHWType)HwType));
                }

                // Only HwType and ConnectorType are copied from this instance onto the loaded
                // port; all other values on this instance are ignored.
                port.HwType = HwType;
                port.ConnectorType = ConnectorType;

                context.ApplyCurrentValues("Ports", port);
                // The change is registered in the same context before SaveChanges, so it is
                // recorded against the entity being saved.
                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                context.SaveChanges();

                // The log takes PortNum from this instance but PortId and EquipID from the
                // reloaded port.
                LogManager.AddLog(Category.User, LogCategory.PassivePort, String.Format(Resources.LogsResources.Log_PassivePortUpdated, PortNum, port.PortId, port.RackEquipment.EquipID), UserManager.GetCurrentUser(context),
                    System.Diagnostics.TraceEventType.Information);

                return port;
            }
        }
        #endregion Update

        /// <summary>
        /// Retrives the ITermEquip attached to the passive port. The cable can be either front or back. 
        /// If There is no such attachment null will be returned.
        /// </summary>
        public ITerminalEquip AttachedTermEquipment(bool isPreloaded = false)
        {
            // The front side is checked first, so when both sides lead to terminal equipment the
            // front one is returned. The back side is used only when the front has no terminal
            // equipment.
            var aport = GetAttachedPort(Port.Side.Front, isPreloaded);

            if (aport != null)
                if (aport is ITerminalEquip)
                    return aport as ITerminalEquip;

            aport = GetAttachedPort(Port.Side.Back, isPreloaded);

            if (aport != null)
                if (aport is ITerminalEquip)
                    return aport as ITerminalEquip;

            return null;
        }

	}
}
