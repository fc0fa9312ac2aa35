/*
 * Models a port on an end device in a rack as an Entity Framework entity, adding mapped cable and
 * compatibility columns to the base Port and serving as its own terminal equipment.
 * RefreshFrontState works out the front state from the front connection, the panel port at its
 * other end, the server's online mode and any pending work-order status, with later checks
 * overriding earlier ones. The SNMP, IP and MAC properties read and write a separate
 * TerminalEquipmentData entity, which is created and saved on the first write and loaded on each
 * read; ClearMacIpOld deletes it. The KnownType attributes let the data contract serializer send
 * the SwitchPort, LanPort and ServerPort subclasses wherever this type is declared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Data;
using System.ServiceModel;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;


namespace ObnoLix
{
    [Serializable]
    [KnownType(typeof(SwitchPort))]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "RackEndDevicePort")]
    [DataContract(IsReference = true)]
    [KnownType(typeof(LanPort))]
    [KnownType(typeof(ServerPort))]
    public class RackEndDevicePort : Port, IChannelScanned, ITerminalEquip 
	{
        private bool _IsCompatible;
        private bool? _IsUplinkPort;
        private int? _CableType;
        private int? _CableColor;
        private double? _CableLength;

        public static RackEndDevicePort CreateRackEndDevicePort(int portId, int hwType, int connectorType, int portNum, int orientation, bool isCompatible)
        {
            return new RackEndDevicePort() { PortId = portId, HwType = hwType, ConnectorType = connectorType, PortNum = portNum, Orientation = orientation, IsCompatible = isCompatible };
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public bool IsCompatible
        {
            get { return _IsCompatible; }
            set
            {
                ReportPropertyChanging("IsCompatible");
                _IsCompatible = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsCompatible");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public bool? IsUplinkPort
        {
            get { return _IsUplinkPort; }
            set
            {
                ReportPropertyChanging("IsUplinkPort");
                _IsUplinkPort = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsUplinkPort");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? CableType
        {
            get { return _CableType; }
            set
            {
                ReportPropertyChanging("CableType");
                _CableType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableType");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public int? CableColor
        {
            get { return _CableColor; }
            set
            {
                ReportPropertyChanging("CableColor");
                _CableColor = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableColor");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public double? CableLength
        {
            get { return _CableLength; }
            set
            {
                ReportPropertyChanging("CableLength");
                _CableLength = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableLength");
            }
        }

        #region Implementation of Port

        /// <summary>
        /// The state starts as Unused and changes only when a front connection exists. A supplied
        /// cache is trusted, and its first entry is taken as the front connection; otherwise the
        /// connection is looked up.
        /// </summary>
        internal override void RefreshFrontState(WebEntities context, List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            _frontState = FrontState.Unused;

            PortConnection cond = null;
            if (cachedFrontConns == null)
            {
                cond = GetPortConnection(Side.Front, isPreloaded);
            }
            else
            {
                cond = cachedFrontConns.FirstOrDefault();
            }

            if (cond != null)
            {
                // If either end's side is Unknown, the base class decides the state and none of
                // the rules below apply.
                if (cond.Port1Side == (int)Side.Unknown || cond.Port2Side == (int)Side.Unknown)
                {
                    base.RefreshFrontState(context, cachedFrontConns);
                    return;
                }

                Port panelPort = (cond.Port1.PortId == PortId) ? cond.Port2 : cond.Port1;

                // The panel port's parent is loaded before the scanner test, which is made only
                // for BasePanelPort ends; for any other end, result stays false.
                panelPort.LoadParent();

                Scanner s = null;

                bool result = false;
                if (panelPort is BasePanelPort)
                {
                    result = (panelPort as BasePanelPort).GetOrTestAttachedScanner(ref s, false);
                }

                // With online mode on and a scanned panel port, the state is Missing only when a
                // scanner was found, the panel is interconnect and the port's IsConnected is not
                // true. For example, an interconnect panel with a scanner whose IsConnected is
                // null or false gives Missing, and true gives Connected. Since result is true only
                // for BasePanelPort ends, the cast to BasePanelPort is reached only for those.
                if (LicensingManager.Instance.IsServerOnlineMode() && panelPort is IScannedPort)
                {
                    if (result && (panelPort as BasePanelPort).Architecture == (int)ConnectType.InterConnect && (panelPort as IScannedPort).IsConnected != true)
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
                    _frontState = FrontState.Connected;
                }

                // Work-order statuses override everything above: a pending attach or detach
                // becomes WoConnect or WoDisconnect, or its PastDue form when IsWoPastDue is true,
                // so a past-due pending attach reads WoConnectPastDue even on a Missing link.
                if (cond.Status == (int)PortConnection.ConnectionStatus.AttachedWO)
                {
                    _frontState = FrontState.WoConnect;
                    if (cond.IsWoPastDue == true)
                    {
                        _frontState = FrontState.WoConnectPastDue;
                    }
                }

                if (cond.Status == (int)PortConnection.ConnectionStatus.DetachedWO)
                {
                    _frontState = FrontState.WoDisconnect;
                    if (cond.IsWoPastDue == true)
                    {
                        _frontState = FrontState.WoDisconnectPastDue;
                    }
                }
            }
        }

        /// <summary>
        /// The port is its own terminal equipment, so the flag plays no part and this instance is
        /// returned.
        /// </summary>
        public ITerminalEquip AttachedTermEquipment(bool isPreloaded = false)
        {
            return this;
        }

        #endregion

        #region Implementation of ITerminalEquip
        public string SnmpContact
        {
            get
            {
                {
                    // With no TerminalEquipmentData key, the getter returns an empty string
                    // without going to the store. Otherwise it loads the reference and reads the
                    // field, which can mean a load on each get. The other SNMP, IP and MAC getters
                    // follow the same pattern.
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.SnmpContact;
                    }
                    return "";
                } 
            }
            set 
            { 
                // Writing any of these properties first makes sure a TerminalEquipmentData exists,
                // creating and saving one if needed.
                InitTerminalEquipmentData();
                TerminalEquipmentData.SnmpContact = value;
            }
        }

        public string SnmpDesc
        {
            get
            {
                {
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.SnmpDesc;
                    }
                    return "";
                } 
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
                {
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.SnmpLocation;
                    }
                    return "";
                } 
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
                {
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.SnmpName;
                    }
                    return "";
                } 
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
                {
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.IP;
                    }
                    return "";
                }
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
                {
                    if (TerminalEquipmentDataReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        return TerminalEquipmentData.MAC;
                    }
                    return "";
                } 
            }
            set 
            {
                InitTerminalEquipmentData();
                TerminalEquipmentData.MAC = value;
            }
        }


        /// <summary>
        /// When there is no key yet, a new TerminalEquipmentData is assigned to this port and saved
        /// at once through a separate short-lived context, so it is stored before the caller writes
        /// its field. When a key exists, the reference is only loaded.
        /// </summary>
        private void InitTerminalEquipmentData()
        {
            if (TerminalEquipmentDataReference.EntityKey == null)
            {
                TerminalEquipmentData = new TerminalEquipmentData();
                using (WebEntityWrapper context = new WebEntityWrapper())
                {
                    WebEntities ctxt=context.Context;
                    
                    ctxt.AddToTerminalEquipmentDatas(TerminalEquipmentData);
                    ctxt.SaveChanges();

                }
            }
            else
            {
                WebEntities.LoadReference(TerminalEquipmentDataReference);
            }
        }

        /// <summary>
        /// Loads the terminal equipment data and, if there is any, deletes it, records an Update
        /// change for this port with ChangeMonitor and saves, all within one new context. A port
        /// without that data is left as it is.
        /// </summary>
        public override void ClearMacIpOld()
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities ctx = context.Context;
                WebEntities.LoadReference(TerminalEquipmentDataReference);
                if (TerminalEquipmentData != null)
                {
                    ctx.DeleteObject(TerminalEquipmentData);
                    ChangeMonitor.Instance.SetChange(ctx, this,
                                                     ChangeStatus.Update);
                    ctx.SaveChanges();
                }
            }
        }

        #endregion
    }
}
