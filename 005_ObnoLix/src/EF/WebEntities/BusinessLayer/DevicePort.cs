/*
 * Models a port on a device location as an Entity Framework entity that is also serialized as a
 * data contract. The Device and OutletPort properties walk relations: the Location reference and
 * the front-side connection. Any failure in Device, and any failure in reading OutletPort, is
 * rethrown as NullReferenceException("DB ERROR"). Terminal equipment values (SNMP fields, IP, MAC)
 * are kept on a separate TerminalEquipmentData entity. Their getters read it only when a row is
 * linked and otherwise return "", while their setters go through InitTerminalEquipmentData, which
 * can insert and save a new row first. Update copies values from a detached instance onto a
 * freshly loaded port, saves it, refreshes channel state and logs, and the attach and detach
 * overrides check the front side before delegating to PortConnectionManager.
 */
using System;
using System.Diagnostics;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.Security;
using System.Collections.Generic;

namespace ObnoLix
{
    /// <summary>
    /// DataContract with IsReference keeps object identity in the serialized graph, so a port
    /// reached through several relations is written once and referenced afterwards.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "DevicePort")]
    [DataContract(IsReference = true)]
    public class DevicePort : Port, ITerminalEquip
    {
        #region Factory Method

        /// <summary>
        /// Create a new DevicePort object.
        /// </summary>
        /// <param name="portId">Initial value of the PortId property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        /// <param name="isCompatible">Initial value of the IsCompatible property.</param>
        public static DevicePort CreateDevicePort(int portId, int hwType, int connectorType, int portNum, int orientation, bool isCompatible)
        {
            // The internal constructor has already stamped Timestamp with the current UTC time.
            // The factory then sets only these six scalars, leaving MachineName and every relation
            // unset.
            DevicePort devicePort = new DevicePort();
            devicePort.PortId = portId;
            devicePort.HwType = hwType;
            devicePort.ConnectorType = connectorType;
            devicePort.PortNum = portNum;
            devicePort.Orientation = orientation;
            devicePort.IsCompatible = isCompatible;
            return devicePort;
        }

        #endregion

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public bool IsCompatible
        {
            get { return _IsCompatible; }
            set
            {
                // Changing and Changed bracket the assignment so the entity's change tracker
                // records IsCompatible as modified.
                ReportPropertyChanging("IsCompatible");
                _IsCompatible = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsCompatible");
            }
        }
        private bool _IsCompatible;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string MachineName
        {
            get { return _MachineName; }
            set
            {
                ReportPropertyChanging("MachineName");
                // The second argument true lets null through, matching IsNullable = true on the
                // mapping attribute.
                _MachineName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MachineName");
            }
        }
        private string _MachineName;

        public Device Device
        {
            get
            {
                try
                {
                    // The Location reference is loaded only when it is not already in memory, and
                    // the loaded location must be a Device.
                    if (this.Location == null)
                    {
                        WebEntities.LoadReference(LocationReference);
                    }

                    Device device = this.Location as Device;
                    if (device == null)
                    {
                        throw new NullReferenceException("DB ERROR");
                    }
                    return device;
                }
                catch (Exception)
                {
                    // Every failure, including the type miss thrown just above, surfaces as the
                    // same message, so a caller cannot tell a failed load from a location that is
                    // not a Device.
                    throw new NullReferenceException("DB ERROR");
                }
            }
            set
            {
                try
                {
                    this.Location = value;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }


        public OutletPort OutletPort
        {
            get
            {
                try
                {
                    // Reads whatever is connected on the front side without preloading. A missing
                    // connection or a port that is not an OutletPort gives null instead of an
                    // error.
                    Port port = GetAttachedPort(Port.Side.Front, false);
                    if (port == null || !(port is OutletPort))
                    {
                        return null;
                    }
                    else
                    {
                        return port as OutletPort;
                    }
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }


        #region Properties
        /// <summary>
        /// Timestamp is not an EDM property. It is reset both in the constructor and after
        /// deserialization, so it holds the time this in-memory object was created, not a stored
        /// value.
        /// </summary>
        private DateTime m_timestamp;
        [DataMember]
        public DateTime Timestamp
        {
            set { m_timestamp = value; }
            get { return m_timestamp; }
        }
        

        public string SnmpContact 
        { 
            get
            {
                // A null EntityKey means no TerminalEquipmentData row is linked yet. Reading then
                // returns "" and creates nothing, so no getter in this region writes to the
                // database.
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.SnmpContact;
                }
                return "";
            }
            set
            {
                // Every setter in this region may first insert and save a new
                // TerminalEquipmentData row. The value itself is stored only when the caller later
                // saves the context that tracks this port.
                InitTerminalEquipmentData(); 
                TerminalEquipmentData.SnmpContact = value;
            }
        }
        public string SnmpDesc
        {
            get
            {
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.SnmpDesc;
                }
                return "";
            }
            set
            {
                InitTerminalEquipmentData();               
                TerminalEquipmentData.SnmpDesc = value;
            }
        }
        public string SnmpLocation
        {
            get
            {
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.SnmpLocation;
                }
                return "";
            }
            set
            {
                InitTerminalEquipmentData();
                TerminalEquipmentData.SnmpLocation = value;
            }
        }
        public string SnmpName 
        {
            get
            {
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.SnmpName;
                }
                return "";
            }
            set
            {
                InitTerminalEquipmentData();

                TerminalEquipmentData.SnmpName = value;
            }
        }
        public string IP
        {
            get
            {
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.IP;

                }
                return "";
            }
            set
            {
                InitTerminalEquipmentData();
                TerminalEquipmentData.IP = value;
            }
        }

        public string MAC
        {
            get
            {
                if (TerminalEquipmentDataReference.EntityKey != null)
                {
                    WebEntities.LoadReference(TerminalEquipmentDataReference);
                    return TerminalEquipmentData.MAC;
                }
                return "";
            }
            set
            {
                InitTerminalEquipmentData();
                TerminalEquipmentData.MAC = value;
            }
        }
        #endregion

        private void InitTerminalEquipmentData()
        {
            // With no linked row, a new one is assigned to the navigation property, added through
            // a short-lived wrapper context and saved at once. Otherwise the existing row is
            // loaded so the setter writes into it.
            if (TerminalEquipmentDataReference.EntityKey == null)
            {
                TerminalEquipmentData = new TerminalEquipmentData();
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;
                    context.AddToTerminalEquipmentDatas(TerminalEquipmentData);
                    context.SaveChanges();
                }
            }
            else
            {
                WebEntities.LoadReference(TerminalEquipmentDataReference);
            }
        }

        /// <summary>
        /// This method load fully relation of DevicePort according portId
        /// </summary>
        /// <param name="portID">portID</param>
        /// <returns></returns>
        internal static DevicePort GetDevicePort(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Include eagerly loads the owning Location. FirstOrDefault gives null when no
                // device port has this id, and LoadRelativeScannerPort runs only for a found port
                // while the context is still open.
                DevicePort retValue = context.Ports.OfType<DevicePort>().Include("Location").FirstOrDefault(s => s.PortId == portID);
                if (retValue != null)
                {
                    retValue.LoadRelativeScannerPort();
                }
                return retValue;
            }
        }

        internal DevicePort() 
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Called after the model is deserialized and fills up the Timestamp field.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        internal DevicePort Update()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // The stored port is reloaded by id, and this instance only supplies the new
                // values.
                DevicePort device = DevicePort.GetDevicePort(this.PortId);
                if (device == null)
                {
                    // The message reads Location.LocationID from this instance, so Location must
                    // already be set on it, or building the message fails.
                    throw new ArgumentNullException(
                        String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Device_NotExists, Location.LocationID));
                }

                // the port comes detached (from the client): its MAC and IP only as far as it carries them
                if (this.TerminalEquipmentData != null)
                {
                    device.MAC = this.TerminalEquipmentData.MAC;
                    device.IP = this.TerminalEquipmentData.IP;
                }
                // SnmpName is overwritten with MachineName, so both hold the same text after an
                // update. This setter can also create the TerminalEquipmentData row.
                device.SnmpName = MachineName;
                device.MachineName = MachineName;
                device.IsCompatible = this.IsCompatible;

                // ApplyCurrentValues copies device's scalar values onto the entity with the same
                // key in the Ports set. The change is recorded before SaveChanges so it is
                // captured with this save.
                context.ApplyCurrentValues("Ports", device);
                ChangeMonitor.Instance.SetChange(context, device, ChangeStatus.Update);
                context.SaveChanges();

                // The outlet server status is set only after the save, so it works on the
                // persisted state.
                ChannelManager.Instance.SetOutletServerStatus(true, device, false);

                // Each read of OutletPort looks up the front connection again. When an outlet is
                // attached, its channel is refreshed in the same context.
                if (device.OutletPort != null)
                {
                    ChannelManager.Instance.UpdateChannelOnOutlet(context, new List<Port>() { device.OutletPort });
                }

                // The log entry goes through device.Device, which throws "DB ERROR" when the
                // port's location is not a Device.
                LogManager.AddLog(ObnoLix.Category.User, LogCategory.Location,
                    string.Format(Resources.LogsResources.Log_LocationUpdated, LocationType.Device, device.Device.Name, device.Device.LocationID, device.Device.Name, "", ""),
                    UserManager.GetCurrentUser(context), TraceEventType.Information
                    );
                return (device);
            }
        }

        internal override void AttachFrontPort(Port outletPort, Port.Side outletPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
            // Both front sides must be free. The second message casts outletPort to OutletPort, so
            // a port of another type that is already connected throws an invalid cast at that
            // point.
            if (this.GetPortConnection(Port.Side.Front, isPreloaded) != null)
            {
                throw new System.ArgumentNullException(
                    String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Device_AttachedAlready, Device.LocationID));
            }
            
            if (outletPort.GetPortConnection(Port.Side.Front, isPreloaded) != null)
            {
                throw new System.ArgumentNullException(
                    String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Outlet_AttachedToDeviceAlready, ((OutletPort)outletPort).Outlet.LocationID));
            }
            // The link is always front-to-front whatever outletPortSide says. That argument only
            // reaches CompleteDataOnAttachFront.
            PortConnectionManager.AttachPorts(this, Port.Side.Front, outletPort, Port.Side.Front, isWo,false);

            // With isWo set, the ports are linked but the follow-up data completion is skipped.
            if (!isWo)
            {
                CompleteDataOnAttachFront(outletPort, outletPortSide, context, isPreloaded);
            }    
    
        }


        internal override void CompleteDiscoveryDataOnAttach(List<Port> channelPorts, WebEntities context)
        {

            // An outlet must be attached at the front. Otherwise OutletPort is null and reading
            // MacIps throws.
            if (!this.OutletPort.MacIps.IsLoaded)
            {
                this.OutletPort.MacIps.Load();
            }

            // Discovery data fills in only when both MAC and IP are still "". For example, with
            // outlet entries A then B, both values come from B. Assigning them can create the
            // TerminalEquipmentData row.
            if (MAC == "" && IP == "" && this.OutletPort.MacIps.Count > 0)
            {
                MAC = this.OutletPort.MacIps.LastOrDefault().Mac;
                IP = this.OutletPort.MacIps.LastOrDefault().IP;
            }
        }

        internal override void DetachFrontPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
            PortConnection pc = this.GetPortConnection(Port.Side.Front, isPreloaded);
            if (pc != null)
            {

                // When isWo is true, nothing is detached at all.
                if (!isWo)
                {
                    // The far end and its side are taken from whichever slot of the connection
                    // does not hold this port. They are read before DetachPorts runs, while the
                    // connection still names them.
                    Port.Side otherSide = (Port.Side)(pc.Port1.PortId == this.PortId ? pc.Port2Side : pc.Port1Side);
                    Port otherPort = pc.Port1.PortId == this.PortId ? pc.Port2 : pc.Port1;

                    PortConnectionManager.DetachPorts(pc, context, isWo);
                    CompleteDataOnDetachFront(otherPort, otherSide, isWo, context, isPreloaded);
                }
            }
        }
        public override void ClearMacIpOld()
        {
           
                    using (WebEntityWrapper wrapper = new WebEntityWrapper())
                    {
                        WebEntities context = wrapper.Context;
                        // The linked row is loaded first. If one exists, it is deleted through a
                        // new wrapper context and an update is recorded for this port before
                        // saving, so the MAC and IP getters return "" again.
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        if (this.TerminalEquipmentData != null)
                        {
                            context.DeleteObject(this.TerminalEquipmentData);
                            ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                            context.SaveChanges();
                        }
                    }
                
      
        }
        
    }
}
