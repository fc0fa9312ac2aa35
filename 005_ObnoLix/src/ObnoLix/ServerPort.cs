/*
 * Represents a server port as an Entity Framework entity and handles loading, updating and
 * connecting it. `GetServerPort` loads a port by id with its `RackEquipment` eagerly loaded, then
 * calls `LoadRelativeScannerPort`. `Update` treats the current instance as a carrier of edited
 * values. It copies them onto a freshly loaded stored port and saves. When the compatibility flag
 * changes, it refreshes outlet status and the port's channel, then writes a log entry.
 * `AttachFrontPort` and `DetachFrontPort` link or unlink the front side and a panel port through
 * `PortConnectionManager`, then complete related data unless the work-order path leaves that to
 * the other side.
 */
using System;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using System.Collections.Generic;
using System.Linq;

using ObnoLix.Security;

using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using System.Xml.Serialization;

using ObnoLix.Resources;

namespace ObnoLix
{
    [DataContract(IsReference = true), Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "ServerPort")]
    public class ServerPort : RackEndDevicePort
    {
        /// <summary>
        /// Backing field for `MachineName`; the setter passes `true` to `SetValidValue`, so null is
        /// accepted.
        /// </summary>
        private string _MachineName;

        /// <summary>
        /// Set to the current UTC time when the object is constructed and again after
        /// deserialization; it is exposed only through the `Timestamp` data member.
        /// </summary>
        private DateTime m_timestamp;

        #region Factory Method

        /// <summary>
        /// Create a new ServerPort object.
        /// </summary>
        /// <param name="portId">Initial value of the PortId property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        /// <param name="isCompatible">Initial value of the IsCompatible property.</param>
        public static ServerPort CreateServerPort(int portId, int hwType, int connectorType, int portNum, int orientation, bool isCompatible)
        {
            // The constructor is internal, so outside code creates instances through this factory;
            // `MachineName` and the cable fields are left at their defaults.
            ServerPort serverport = new ServerPort();
            serverport.PortId = portId;
            serverport.HwType = hwType;
            serverport.ConnectorType = connectorType;
            serverport.PortNum = portNum;
            serverport.Orientation = orientation;
            serverport.IsCompatible = isCompatible;
            return serverport;
        }

        #endregion

        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string MachineName
        {
            get
            {
                return _MachineName;
            }
            set
            {
            // Change notifications are raised on every assignment, even when the value is
            // unchanged, because there is no equality guard here.
            ReportPropertyChanging("MachineName");
                    _MachineName = StructuralObject.SetValidValue(value, true);
            ReportPropertyChanged("MachineName");
            }
        }
        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public Server Server
        {
            get
            {
                try
                {
                    // Loads the equipment reference on demand when it is not yet populated. If the
                    // equipment is missing or is not a `Server`, a `NullReferenceException` is
                    // thrown. The catch below also replaces any load or cast exception with the
                    // same message, so callers see only "DB ERROR".
                    if (RackEquipment == null)
                        WebEntities.LoadReference(this.RackEquipmentReference);
                    Server val = RackEquipment as Server;
                    if (val == null) throw new NullReferenceException("DB ERROR");
                    return val;
                }
                catch (Exception ex)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
            set
            {
                try
                {
                    // Any exception from assigning the equipment surfaces to callers as a
                    // `NullReferenceException` with the message "DB ERROR".
                    this.RackEquipment = value;
                }
                catch (Exception ex)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        #endregion

        /// <summary>
        /// This member has no `EdmScalarProperty` attribute, so it travels only in data-contract
        /// serialization and is not mapped to a column.
        /// </summary>
        [DataMember()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// Stamps creation time as UTC, e.g. local 14:00 at UTC+2 is stored as 12:00.
        /// </summary>
        internal ServerPort()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Runs after the data members are filled in, so any `Timestamp` value received in the
        /// payload is overwritten with the time of deserialization.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Opens its own `WebEntityWrapper` around the lookup; the wrapper is disposed when the
        /// method returns.
        /// </summary>
        internal static ServerPort GetServerPort(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                return GetServerPort(portID, context);
            }
        }

        internal static ServerPort GetServerPort(int portID, WebEntities context)
        {
            // Narrows `Ports` to `ServerPort` rows and eagerly loads `RackEquipment`. It returns
            // the first port with a matching id, or null. `LoadRelativeScannerPort` is only called
            // when a port was found.
            var port = context.Ports.OfType<ServerPort>().Include("RackEquipment").FirstOrDefault(s => s.PortId == portID);
            if (port != null)
                port.LoadRelativeScannerPort();
            return port;
        }

        /// <summary>
        /// The instance this runs on holds the edited values; the stored port is reloaded in a new
        /// context, updated field by field, and that tracked copy is what gets saved and returned.
        /// </summary>
        internal ServerPort Update()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                ServerPort existing = GetServerPort(this.PortId, context);
                // An unknown id raises `ArgumentNullException` carrying the `Port_NotExists`
                // message with the id.
                if (existing == null) throw new ArgumentNullException(String.Format(ExceptionsResources.Port_NotExists, this.PortId));
                // The hardware type may not change while the front side has an attached port.
                // Keeping the same type while attached is still allowed.
                if (existing.GetAttachedPort(Port.Side.Front) != null && existing.HwType != this.HwType)
                    throw new InvalidOperationException(String.Format(ExceptionsResources.ServerPort_CannotUpdateHwType, (PanelHWType)this.HwType));
                existing.HwType = this.HwType;
                // Copper ports always get the default connector type. For example, a copper update
                // that carries any other `ConnectorType` is stored as `Default`; other hardware
                // types keep the value supplied.
                if (this.HwType == (byte)PanelHWType.Copper)
                {
                    existing.ConnectorType = (int)ObnoLix.ConnectorType.Default; // This is not relevant for CU, so force Universal
                }
                else
                {
                    existing.ConnectorType = this.ConnectorType;
                }
                // Cable color, length and type are copied as given, including null or empty
                // values.
                existing.CableColor = this.CableColor;
                existing.CableLength = this.CableLength;
                existing.CableType = this.CableType;
                context.ApplyCurrentValues<ServerPort>("Ports", existing);

                // Update last changed timestamp
                ChangeMonitor.Instance.SetChange(context, existing, ChangeStatus.Update);

                // This first save persists the field changes; the compatibility branch below saves
                // again separately.
                context.SaveChanges();
                // Only a change in `IsCompatible` triggers the extra work. The flag is set,
                // `SetOutletServerStatus(true, existing)` is called and saved, and then the
                // channel is recomputed.
                if (existing.IsCompatible != this.IsCompatible)
                {
                    existing.IsCompatible = this.IsCompatible;
                    ChannelManager.Instance.SetOutletServerStatus(true, existing);
                    context.SaveChanges();

                    //  We need to update channels
                    Channel c = null;
                    List<Port> connectedPorts = null;
                    // Any failure while looking up the channel or its ports is swallowed.
                    // `connectedPorts` then stays null and the channel update is skipped. Ports
                    // with id 0 or below are excluded from the list.
                    try
                    {
                        c = ChannelManager.Instance.GetChannel(existing.PortId, true);
                        connectedPorts = c.Ports.Where(cp => cp.Port.PortId > 0).Select(cp => cp.Port).ToList();
                    }
                    catch (Exception)
                    {
                    }
                    if(connectedPorts != null)
                        ChannelManager.Instance.UpdateChannelOnOutlet(context, connectedPorts);
                }

                // The message uses `PortNum` from the incoming values but `PortId` and `EquipID`
                // from the stored port. `RackEquipment` is available here because the lookup query
                // included it.
                LogManager.AddLog(Category.User, LogCategory.ServerPort, String.Format(LogsResources.Log_ServerPortUpdated, this.PortNum, existing.PortId, existing.RackEquipment.EquipID),
                    UserManager.GetCurrentUser(context));

                // The returned port belongs to the wrapper's context, which is disposed as the
                // method returns.
                return existing;
            }
        }

        /// <summary>
        /// The checks run in order: this front side must be free, then the panel port's side must
        /// be free, then hardware types must match. The first two raise `ArgumentNullException`.
        /// `panelPort` is cast to `BasePanelPort` to read its panel's hardware type, so a fiber
        /// server port cannot be attached to a copper panel.
        /// </summary>
        internal override void AttachFrontPort(Port panelPort, Port.Side panelPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
            // If already attached - exit
            if (this.GetPortConnection(Port.Side.Front, isPreloaded) != null)
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, panelPort.PortId));
            if (panelPort.GetPortConnection(panelPortSide, isPreloaded) != null)
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, this.PortId));

            // Check if HW Type of Server is the same as panel port (Fiber - Fiber)
            if (this.HwType != (byte)(panelPort as BasePanelPort).Panel.HwType)
                throw new InvalidOperationException(ExceptionsResources.ServerPort_CannotAttach);
            // The connection is created before any data completion, so `CompleteDataOnAttachFront`
            // sees the new link.
            PortConnectionManager.AttachPorts(this, Port.Side.Front, panelPort, panelPortSide, isWo, false);

            if (isWo && panelPortSide == Port.Side.Back)
            {
                // No need to set data, because this will be done on back ports
                return;
            }
            // Reached for every non-work-order attach, and for work-order attaches on the panel's
            // front side.
            CompleteDataOnAttachFront(panelPort, panelPortSide, context, isPreloaded);
        }

        /// <summary>
        /// Returns silently when the front side has no connection.
        /// </summary>
        internal override void DetachFrontPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
            PortConnection conn = this.GetPortConnection(Port.Side.Front, isPreloaded);
            if (conn == null) return;

            Port panelPort = null;
            Port.Side panelPortSide;
            // The connection may store this port as either end, so the other end is whichever of
            // `Port1` and `Port2` does not carry this id.
            if (conn.Port1.PortId == this.PortId)
            {
                panelPort = conn.Port2;
            }
            else panelPort = conn.Port1;

            // If this is WO - check that the port is SmartPanel Front Port
            if (isWo)
            {
                // In work-order mode, nothing is detached unless the other end is a
                // `BasePanelPort` with `InterConnect` architecture.
                if (!(panelPort is BasePanelPort) || (panelPort as BasePanelPort).Architecture != (int)ConnectType.InterConnect)
                    // Don't need to do anything - will be done on the other side
                    return;
            }

            // The far end's side is read from the connection before `DetachPorts` runs and is then
            // handed to `CompleteDataOnDetachFront`.
            panelPortSide = conn.Port1.PortId == this.PortId ? (Port.Side)conn.Port2Side : (Port.Side)conn.Port1Side;
            PortConnectionManager.DetachPorts(conn, context, isWo);

            CompleteDataOnDetachFront(panelPort, panelPortSide, isWo, context, isPreloaded);
        }
    }
}
