/*
 * Port is an Entity Framework entity for a connectable port, with key and scalar properties,
 * relationship properties, and logic that works out its front and back state from its port
 * connections and finds the port at the other end of a connection. Connection lookups either
 * filter the loaded PortConnections1/PortConnections2 collections (isPreloaded) or query
 * PortConnections in a fresh WebEntities context. Most higher-level helpers go through
 * GetPortConnections: attached port, patch cord, channel-scanned port and smart port. The
 * CompleteDataOn* methods run the work that follows an attach or detach: gather the channel's
 * ports from ChannelManager, copy or clear MAC/IP data, update channel state, and save with one
 * retry after duplicate changes are removed. They then call the channel-scan hooks on both ends
 * and raise an alarm when the other port is on its front.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using PropertiesHelper.Resources.Captions;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(BasePanelPort))]
    [KnownType(typeof(RackEndDevicePort))]
    [KnownType(typeof(OutletPort))]
    [KnownType(typeof(DevicePort))]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Port")]
    public partial class Port : EntityObject
    {
        /// <summary>
        /// RefreshBackState only assigns Unused or Connected; Missing and Detected reach a port
        /// only through the Back setter or subclass code, since the backing field is protected.
        /// </summary>
        public enum BackState
        {
            Unused,
            Connected,
            Missing,
            Detected
        }
        
        /// <summary>
        /// RefreshFrontState assigns only Unused, Connected and the four Wo values; Used, Missing,
        /// Mixed and Detected are never assigned in this class except through the Front setter or
        /// subclass code.
        /// </summary>
        public enum FrontState
        {
            Unused,
            Used,
            Missing,
            Connected,
            WoConnect,
            WoDisconnect,
            WoConnectPastDue,
            WoDisconnectPastDue,
            Mixed,
            Detected
        }

        /// <summary>
        /// Side values are cast to byte and compared with Port1Side/Port2Side on PortConnection, so
        /// Back matches a stored 0, Front a 1 and Unknown a 2; reordering the members would change
        /// which stored connections match.
        /// </summary>
        public enum Side
        { 
            Back,
            Front,
            Unknown
        }

        #region Declarations

        /// <summary>
        /// The state fields are in-memory values, not model columns; they start as Unused and keep
        /// that value until a Refresh method or the Back/Front setter changes them.
        /// </summary>
        protected BackState _backState = BackState.Unused;
        protected FrontState _frontState = FrontState.Unused;

        #endregion

        #region Factory Method

        /// <summary>
        /// Create a new Port object.
        /// </summary>
        /// <param name="portId">Initial value of the PortId property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        public static Port CreatePort(global::System.Int32 portId, global::System.Int32 hwType, global::System.Int32 connectorType, global::System.Int32 portNum, int orientation)
        {
            // Builds a plain Port, never a subclass; CreateInstance is the path that yields a
            // concrete port type. Values go through the property setters, so notifications fire,
            // except for PortId when portId is 0, because the PortId setter skips a value equal to
            // the default 0.
            Port port = new Port();
            port.PortId = portId;
            port.HwType = hwType;
            port.ConnectorType = connectorType;
            port.PortNum = portNum;
            port.Orientation = orientation;
            return port;
        }

        #endregion


        #region Primitive Properties
    
        /// <summary>
        /// PortId is the entity key. The setter runs the partial hooks and change reports only when
        /// the value differs, so setting 7 on a port that already holds 7 does nothing.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember]
        public int PortId
        {
            get { return _PortId; }
            set
            {
                if (_PortId != value)
                {
                    // The order is partial hook, ReportPropertyChanging, store,
                    // ReportPropertyChanged, partial hook, so the change tracker sees the old
                    // value before the write and the new value after it.
                    OnPortIdChanging(value);
                    ReportPropertyChanging("PortId");
                    _PortId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PortId");
                    OnPortIdChanged();
                }
            }
        }
        private int _PortId;
        partial void OnPortIdChanging(int value);
        partial void OnPortIdChanged();
    
        /// <summary>
        /// Unlike PortId, this setter has no equality check; ConnectorType, PortNum and Orientation
        /// behave the same way. Writing an unchanged value still reports a change to the tracker
        /// and calls both partial hooks.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int HwType
        {
            get
            {
                return _HwType;
            }
            set
            {
                OnHwTypeChanging(value);
                ReportPropertyChanging("HwType");
                _HwType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("HwType");
                OnHwTypeChanged();
            }
        }
        private int _HwType;
        partial void OnHwTypeChanging(int value);
        partial void OnHwTypeChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public int ConnectorType
        {
            get
            {
                return _ConnectorType;
            }
            set
            {
                OnConnectorTypeChanging(value);
                ReportPropertyChanging("ConnectorType");
                _ConnectorType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ConnectorType");
                OnConnectorTypeChanged();
            }
        }
        private int _ConnectorType;
        partial void OnConnectorTypeChanging(int value);
        partial void OnConnectorTypeChanged();

        /// <summary>
        /// PortLabel appends PortNum to the lower-cased PORT caption for ports that are not device,
        /// outlet or LAN ports.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int PortNum
        {
            get
            {
                return _PortNum;
            }
            set
            {
                OnPortNumChanging(value);
                ReportPropertyChanging("PortNum");
                _PortNum = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PortNum");
                OnPortNumChanged();
            }
        }
        private int _PortNum;
        partial void OnPortNumChanging(int value);
        partial void OnPortNumChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public int Orientation
        {
            get
            {
                return _Orientation;
            }
            set
            {
                OnOrientationChanging(value);
                ReportPropertyChanging("Orientation");
                _Orientation = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Orientation");
                OnOrientationChanged();
            }
        }
        private int _Orientation;
        partial void OnOrientationChanging(int value);
        partial void OnOrientationChanged();
    

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Each navigation property reads its relationship through the RelationshipManager by model
        /// relationship name and role, so these strings must match the model exactly. A connection
        /// can reach this port through FK_PortConnection1 or FK_PortConnection2, so connection
        /// lookups search both collections.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PortConnection1_Port", "PortConnection")]
        public EntityCollection<PortConnection> PortConnections1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PortConnection>("ObnoLix.FK_PortConnection1_Port", "PortConnection");
            }
            set
            {
                // A null assignment is ignored, so the collection cannot be cleared by setting it
                // to null; items must be removed instead.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PortConnection>("ObnoLix.FK_PortConnection1_Port", "PortConnection", value);
                }
            }
        }
        
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PortConnection2_Port", "PortConnection")]
        public EntityCollection<PortConnection> PortConnections2
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PortConnection>("ObnoLix.FK_PortConnection2_Port", "PortConnection");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PortConnection>("ObnoLix.FK_PortConnection2_Port", "PortConnection", value);
                }
            }
        }
        
        /// <summary>
        /// The setter writes EntityReference.Value, so assigning null removes the link;
        /// LocationReference, by contrast, ignores null.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_Location", "Location")]
        public Location Location
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Port_Location", "Location").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Port_Location", "Location").Value = value;
            }
        }

        /// <summary>
        /// ParentName and LoadParent test this reference's EntityKey to see whether a location is
        /// linked without loading it.
        /// </summary>
        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<Location> LocationReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Port_Location", "Location");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Location>("ObnoLix.FK_Port_Location", "Location", value);
                }
            }
        }
        
        /// <summary>
        /// ParentName checks rack equipment before location, so a port linked to both is named
        /// after its rack equipment.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_RackEquipment", "RackEquipment")]
        public RackEquipment RackEquipment
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Port_RackEquipment", "RackEquipment").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Port_RackEquipment", "RackEquipment").Value = value;
            }
        }

        /// <summary>
        /// LoadParent and ParentName use this reference's EntityKey and IsLoaded to decide whether
        /// to load the equipment.
        /// </summary>
        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<RackEquipment> RackEquipmentReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Port_RackEquipment", "RackEquipment");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RackEquipment>("ObnoLix.FK_Port_RackEquipment", "RackEquipment", value);
                }
            }
        }

        /// <summary>
        /// MacIps is loaded on demand by ClearMacIp, ClearMacIpOld, IsMacIpExists and the discovery
        /// methods, each of which tests IsLoaded first so the collection is not queried twice.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "MacIpsToPorts", "MacIp")]
        public EntityCollection<MacIp> MacIps
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MacIp>("ObnoLix.MacIpsToPorts", "MacIp");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MacIp>("ObnoLix.MacIpsToPorts", "MacIp", value);
                }
            }
        }
        
        /// <summary>
        /// FK_PortBack_MPO and FK_PortFront_MPO are two distinct relationships to the MPO type, so
        /// a port can reference different MPO entities through MPOBack and MPOFront.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PortBack_MPO", "MPO")]
        public MPO MPOBack
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortBack_MPO", "MPO").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortBack_MPO", "MPO").Value = value;
            }
        }

        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<MPO> MPOBackReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortBack_MPO", "MPO");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MPO>("ObnoLix.FK_PortBack_MPO", "MPO", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PortFront_MPO", "MPO")]
        public MPO MPOFront
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortFront_MPO", "MPO").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortFront_MPO", "MPO").Value = value;
            }
        }

        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<MPO> MPOFrontReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MPO>("ObnoLix.FK_PortFront_MPO", "MPO");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MPO>("ObnoLix.FK_PortFront_MPO", "MPO", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_Cassette", "Cassette")]
        public Cassette Cassette
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cassette>("ObnoLix.FK_Port_Cassette", "Cassette").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cassette>("ObnoLix.FK_Port_Cassette", "Cassette").Value = value;
            }
        }

        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<Cassette> CassetteReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cassette>("ObnoLix.FK_Port_Cassette", "Cassette");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Cassette>("ObnoLix.FK_Port_Cassette", "Cassette", value);
                }
            }
        }

        /// <summary>
        /// ClearMacIp loads this reference and deletes the linked entity when the port is an
        /// ITerminalEquip.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_TerminalEquipmentData", "TerminalEquipmentData")]
        public TerminalEquipmentData TerminalEquipmentData
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TerminalEquipmentData>("ObnoLix.FK_Port_TerminalEquipmentData", "TerminalEquipmentData").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TerminalEquipmentData>("ObnoLix.FK_Port_TerminalEquipmentData", "TerminalEquipmentData").Value = value;
            }
        }

        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<TerminalEquipmentData> TerminalEquipmentDataReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TerminalEquipmentData>("ObnoLix.FK_Port_TerminalEquipmentData", "TerminalEquipmentData");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<TerminalEquipmentData>("ObnoLix.FK_Port_TerminalEquipmentData", "TerminalEquipmentData", value);
                }
            }
        }
        
        /// <summary>
        /// Alarms uses the same null-ignoring collection setter as the other collection
        /// navigations.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_Port", "Alarm")]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Port", "Alarm");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Port", "Alarm", value);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Back and Front expose the state fields for data-contract serialization; the setters
        /// write without notification, and the next Refresh call overwrites what they wrote.
        /// </summary>
        [DataMemberAttribute()]
        public BackState Back
        {
            get
            {
                return _backState;
            }
            set
            {
                _backState = value;
            }
        }

        [DataMemberAttribute()]
        public FrontState Front
        {
            get
            {
                return _frontState;
            }
            set
            {
                _frontState = value;
            }
        }

        /// <summary>
        /// Passes no cached lists, so each side does its own GetPortConnection lookup; with
        /// isPreloaded false that means two separate database queries.
        /// </summary>
        internal void RefreshState(WebEntities context, bool isPreloaded = false)
        {
            RefreshFrontState(context, null, isPreloaded);
            RefreshBackState(context, null, isPreloaded);
        }

        /// <summary>
        /// Refresh Front State
        /// </summary>
        internal virtual void RefreshFrontState(WebEntities context, List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            // Resetting first means a port with no live front connection ends as Unused instead of
            // keeping an earlier state.
            _frontState = FrontState.Unused;

            PortConnection frontCon = null;
            // A supplied list is used as given and only its first element counts, without the side
            // and Detached filtering that GetPortConnections applies; an empty list yields Unused.
            if (cachedFrontConns == null)
            {
                frontCon = GetPortConnection(Side.Front, isPreloaded);
            } else
            {
                frontCon = cachedFrontConns.FirstOrDefault();
            }

            // Trace: Status AttachedWO with IsWoPastDue true goes from Connected to WoConnect and
            // then to WoConnectPastDue. Any other status returned here stays Connected. Because
            // the check is == true, only a true value counts as past due.
            if (frontCon != null)
            {
                _frontState = FrontState.Connected;

                if (frontCon.Status == (byte)PortConnection.ConnectionStatus.AttachedWO)
                {
                    _frontState = FrontState.WoConnect;

                    if (frontCon.IsWoPastDue == true)
                        _frontState = FrontState.WoConnectPastDue;
                }

                // The two status checks are independent ifs, but only one can match because Status
                // holds a single value.
                if (frontCon.Status == (byte)PortConnection.ConnectionStatus.DetachedWO)
                {
                    _frontState = FrontState.WoDisconnect;

                    if (frontCon.IsWoPastDue == true)
                        _frontState = FrontState.WoDisconnectPastDue;
                }
            }
        }

        /// <summary>
        /// Refersh Back State
        /// </summary>
        internal virtual void RefreshBackState(WebEntities context, List<PortConnection> cachedBackConns = null, bool isPreloaded = false)
        {
            // Resetting first means a port whose back connection is missing or not attached
            // reports Unused.
            _backState = BackState.Unused;

            PortConnection backCon = null;
            if (cachedBackConns == null)
            {
                backCon = GetPortConnection(Side.Back, isPreloaded);
            }
            else
            {
                backCon = cachedBackConns.FirstOrDefault();
            }

            // Only Attached and AttachedWO count on the back. A DetachedWO back connection leaves
            // the state Unused, whereas the same status on the front produces WoDisconnect.
            if (backCon != null)
            {
                if (backCon.Status == (byte)PortConnection.ConnectionStatus.Attached || backCon.Status == (byte)PortConnection.ConnectionStatus.AttachedWO)
                {
                    _backState = BackState.Connected;
                }
            }
        }

        /// <summary>
        /// The name combines a caption chosen by runtime type with the parent's name; a
        /// SmartPanelPort on equipment named R1 gives the SMARTPANEL caption, a space, and R1. A
        /// port with neither key returns an empty string. If no type test matches, the caption is
        /// empty and the result begins with a space.
        /// </summary>
        public string ParentName
        {
            get
            {
                if (this.RackEquipmentReference.EntityKey != null)
                {
                    WebEntities.LoadReference(RackEquipmentReference);
                    string eqTypeName = "";
                    // The type tests run in this order and the first match wins; a LanPort is
                    // labelled with the SCANNER caption.
                    if (this is SmartPanelPort)
                    {
                        eqTypeName = CaptionsResources.SMARTPANEL;
                    } else if (this is ContactPanelPort)
                    {
                        eqTypeName = CaptionsResources.CONTACTPANEL;
                    } else if (this is PassivePort)
                    {
                        eqTypeName = CaptionsResources.PASSIVEPANEL;
                    } else if (this is ServerPort)
                    {
                        eqTypeName = CaptionsResources.SERVER;
                    } else if (this is SwitchPort)
                    {
                        eqTypeName = CaptionsResources.SWITCH;
                    }
                    else if (this is LanPort)
                    {
                        eqTypeName = CaptionsResources.SCANNER;
                    }
                       
                    return eqTypeName + " " + this.RackEquipment.EquipName;

                }
                else if (this.LocationReference.EntityKey != null)
                {
                    WebEntities.LoadReference(LocationReference);
                    string loTypeName = "";
                    // OutletPort is tested before DevicePort; other location-linked types get an
                    // empty caption.
                    if (this is OutletPort)
                    {
                        loTypeName = CaptionsResources.OUTLET;
                    } else if (this is DevicePort)
                    {
                        loTypeName = CaptionsResources.DEVICE;
                    }

                    return loTypeName + " " + this.Location.Name;
                }
                else
                    return "";
            }
        }

        public virtual string PortLabel
        {
            get
            {
                // Device and outlet ports get an empty label. A LanPort gets the LAN caption
                // followed by the lower-cased PORT caption, with no number. Any other port gets
                // the lower-cased PORT caption and its PortNum, so PortNum 12 ends in " 12".
                if (this is DevicePort || this is OutletPort)
                    return "";
                else if (this is LanPort)
                    return CaptionsResources.LAN + " " + CaptionsResources.PORT.ToLower();
                else
                    return CaptionsResources.PORT.ToLower() + " " + PortNum.ToString();
            }
        }

        /// <summary>
        /// Selects work orders whose status is neither Done nor Cancelled and whose connection has
        /// this port on either end. ToList runs the query inside the using block, before the
        /// wrapper is disposed.
        /// </summary>
        public List<WorkOrder> GetActiveWorkOrders()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                return context.WorkOrders.Where(wo => wo.Status != (int)WoStatus.Done && wo.Status != (int)WoStatus.Cancelled &&
                    (wo.PortConnection.Port1.PortId == this.PortId || wo.PortConnection.Port2.PortId == this.PortId)).ToList();
            }
        }

        /// <summary>
        /// Find the attached panel port and include its scanner port in the rack equipment query
        /// </summary>
        public void LoadRelativeScannerPort()
        {
            // The front neighbour is checked first and the back second; if both are BasePanelPort,
            // the back one wins because it overwrites backPort.
            BasePanelPort backPort = null;

            // These lookups pass no isPreloaded, so each one queries PortConnections through its
            // own context.
            Port frontPort = GetAttachedPort(Port.Side.Front);
            if (frontPort != null && frontPort is BasePanelPort)
            {
                backPort = frontPort as BasePanelPort;
            }

            Port midPort = GetAttachedPort(Port.Side.Back);
            if (midPort != null && midPort is BasePanelPort)
            {
                backPort = midPort as BasePanelPort;
            }

            if (backPort == null) return;

            // Only contact and smart panel ports trigger the query. Its result is discarded:
            // ToList just forces it to run, so the BasePanel and its ScannerPort are materialized
            // into the context that tracks backPort's reference.
            if (backPort is ContactPanelPort || backPort is SmartPanelPort)
            {
                backPort.RackEquipmentReference.CreateSourceQuery().OfType<BasePanel>().Include("ScannerPort").ToList();
            }
        }

        /// <summary>
        /// Patch cords are looked up only on smart panel ports; any other type gets an empty list.
        /// The result holds the live front connections that are PatchCord instances.
        /// </summary>
        public List<PatchCord> GetPatchCords(bool isPreloaded = false)
        {
            List<PatchCord> pcs = new List<PatchCord>();
            
            if (!(this is SmartPanelPort))
            {
                return pcs;
            }

            pcs = GetPortConnections(Port.Side.Front, isPreloaded).OfType<PatchCord>().ToList();

            return pcs;
        }

        /// <summary>
        /// Returns the first front patch cord whose status is Attached or DetachedWO. An AttachedWO
        /// cord is skipped, so a port whose only cord awaits a connect order gets null, and
        /// non-smart ports always get null.
        /// </summary>
        public PatchCord GetPatchCord(bool isPreloaded = false)
        {
            PatchCord pc = null;

            if (!(this is SmartPanelPort))
            {
                return pc;
            }

            pc = GetPortConnections(Port.Side.Front, isPreloaded).OfType<PatchCord>().FirstOrDefault(pcf => pcf.Status == (byte)PortConnection.ConnectionStatus.Attached || pcf.Status == (byte)PortConnection.ConnectionStatus.DetachedWO);

            return pc;
        }

        /// <summary>
        /// Searches only the in-memory PortConnections1/2 collections, never a fresh query. A
        /// connection matches when otherPortId sits on either end with the given side and the
        /// connection is not Detached; side therefore describes the other port's end. Example:
        /// Port1 4 on Front, Port2 this port, so IsConnectionExists(Front, 4) returns true.
        /// </summary>
        public bool IsConnectionExists(Port.Side side, int otherPortId)
        {
            List<PortConnection> cons = this.PortConnections1.Where(con => (((con.Port1.PortId == otherPortId && con.Port1Side == (byte)side) ||
                (con.Port2.PortId == otherPortId && con.Port2Side == (byte)side)) &&
                !(con.Status == (byte)PortConnection.ConnectionStatus.Detached))).ToList();
            cons.AddRange(this.PortConnections2.Where(con => (((con.Port1.PortId == otherPortId && con.Port1Side == (byte)side) ||
                (con.Port2.PortId == otherPortId && con.Port2Side == (byte)side)) &&
                !(con.Status == (byte)PortConnection.ConnectionStatus.Detached))).ToList());

            return (cons.Count > 0);
        }

        /// <summary>
        /// Takes the first result of GetPortConnections, so result order decides which live
        /// connection wins. In preloaded mode, PortConnections1 matches come before
        /// PortConnections2 matches; the database order is not fixed because the query has no
        /// OrderBy.
        /// </summary>
        public PortConnection GetPortConnection(Port.Side side, bool isPreloaded = false)
        {
            return GetPortConnections(side, isPreloaded).FirstOrDefault();
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the filter reads: this port is Port1 on side,
        /// or this port is Port2 on side; the whole condition must also not be Detached. The
        /// preloaded path filters loaded collections in memory, while the other path queries the
        /// wrapper's context, which the using block disposes when the method returns.
        /// </summary>
        public List<PortConnection> GetPortConnections(Port.Side side, bool isPreloaded = false)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                if (isPreloaded)
                {
                    // Both relationship collections are scanned because a connection can reference
                    // this port through either foreign key.
                    List<PortConnection> portCons = this.PortConnections1.Where(con => (
                        con.Port1.PortId == this.PortId && con.Port1Side == (byte)side ||
                        con.Port2.PortId == this.PortId && con.Port2Side == (byte)side) &&
                      !(con.Status == (byte)PortConnection.ConnectionStatus.Detached)).ToList();
                    portCons.AddRange(this.PortConnections2.Where(con => (
                    con.Port1.PortId == this.PortId && con.Port1Side == (byte)side ||
                    con.Port2.PortId == this.PortId && con.Port2Side == (byte)side) &&
                  !(con.Status == (byte)PortConnection.ConnectionStatus.Detached)).ToList());


                    return portCons;
                } else
                {
                    // Loads every Port row into this context before the connection query runs.
                    List<Port> ports = context.Ports.ToList();
                    List<PortConnection> portCons = context.PortConnections.Where(con => ((
                   con.Port1.PortId == this.PortId && con.Port1Side == (byte)side ||
                   con.Port2.PortId == this.PortId && con.Port2Side == (byte)side) &&
                 !(con.Status == (byte)PortConnection.ConnectionStatus.Detached))).ToList();

                    return portCons;
                }
               
            }
        }

        /// <summary>
        /// Returns the opposite end: with Port1 5 and Port2 9, a port with id 9 gets port 5. A null
        /// connection returns null, and a connection that has this PortId on neither end throws
        /// InvalidOperationException. Port1 is tested first, so a connection with this port on both
        /// ends returns Port2.
        /// </summary>
        private Port GetAttachedPort(PortConnection connection)
        {
            if (connection == null) return null;

            if (connection.Port1.PortId == this.PortId)
                return connection.Port2;
            else if (connection.Port2.PortId == this.PortId)
                return connection.Port1;
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Takes the first live connection on the given side and returns its other end, or null
        /// when that side has no connection.
        /// </summary>
        public Port GetAttachedPort(Side side, bool isPreloaded = false)
        {
            return GetAttachedPort(GetPortConnection(side, isPreloaded));
        }

        /// <summary>
        /// Search order is this port itself, the front neighbour, then the back neighbour. Last, if
        /// the front neighbour is a smart panel port whose panel has PanelType PP and a
        /// CrossConnect architecture, the same search repeats from that port. Returns null when
        /// nothing matches.
        /// </summary>
        public IChannelScanned GetAttachedChannelScannedPort()
        {
            if (this is IChannelScanned)
            {
                return this as IChannelScanned;
            }

            // Each GetAttachedPort call here queries the database, because isPreloaded defaults to
            // false.
            Port frontPort = GetAttachedPort(Port.Side.Front);
            if (frontPort != null && frontPort is IChannelScanned)
            {
                return frontPort as IChannelScanned;
            }

            Port backPort = GetAttachedPort(Port.Side.Back);
            if (backPort != null && backPort is IChannelScanned)
            {
                return backPort as IChannelScanned;
            }

            // Only a front smart panel is followed; a smart panel on the back is never hopped
            // across.
            if (frontPort != null && frontPort is SmartPanelPort)
            {
                SmartPanel sm = (frontPort as SmartPanelPort).SmartPanel;
                if (sm.PanelType == (byte)ScannerPortType.PP &&
                    sm.Architecture == (int)ConnectType.CrossConnect)
                {
                    return frontPort.GetAttachedChannelScannedPort();
                }
            }

            return null;
        }

        /// <summary>
        /// Back checks only the back neighbour; Front and Unknown both take the else branch. That
        /// branch checks the front neighbour and can hop a PP cross-connect smart panel, continuing
        /// with the overload that searches every direction from there.
        /// </summary>
        public IChannelScanned GetAttachedChannelScannedPort(Port.Side side)
        {
            if ((int)side == (int)Port.Side.Back)
            {
                var port = GetAttachedPort(Port.Side.Back);
                if (port != null && port is IChannelScanned)
                {
                    return port as IChannelScanned;
                }
            }
            else
            {
                var port = GetAttachedPort(Port.Side.Front);
                if (port != null && port is IChannelScanned)
                {
                    return port as IChannelScanned;
                }
                if (port != null && port is SmartPanelPort)
                {
                    SmartPanel sm = (port as SmartPanelPort).SmartPanel;
                    if (sm.PanelType == (byte)ScannerPortType.PP &&
                        sm.Architecture == (int)ConnectType.CrossConnect)
                    {
                        return port.GetAttachedChannelScannedPort();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Pass channelPorts to reuse a list already fetched; null asks ChannelManager by PortId.
        /// No smart ports gives null, and exactly one gives that port whatever its PanelType. Two
        /// or more give the first with PanelType CC, or null if none has it.
        /// </summary>
        public SmartPanelPort GetAttachedSmartPortInChannel(List<Port> channelPorts = null)
        {
            if (channelPorts == null)
            {
                channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId);
            }
            List<SmartPanelPort> sportTs = channelPorts.OfType<SmartPanelPort>().ToList();
            if (sportTs.Count == 0)
            {
                return null;
            }
            else
            {
                if (sportTs.Count == 1)
                    return sportTs.First();
                else
                    return sportTs.FirstOrDefault(p => p.SmartPanel.PanelType == (byte)ScannerPortType.CC);
            }
        }

        /// <summary>
        /// The back neighbour is checked before the front; `is` is false for null, so a missing
        /// neighbour just falls through to the next check.
        /// </summary>
        public SmartPanelPort GetAttachedSmartPort(bool isPreloaded = false)
        {
            Port attachedPort;

            attachedPort = GetAttachedPort(Port.Side.Back, isPreloaded);
            if (attachedPort is SmartPanelPort)
            {
                return attachedPort as SmartPanelPort;
            }

            attachedPort = GetAttachedPort(Port.Side.Front, isPreloaded);
            if (attachedPort is SmartPanelPort)
            {
                return attachedPort as SmartPanelPort; ;
            }

            return null;
        }

        /// <summary>
        /// Returns false at once when scanner is already set, without searching. Otherwise a hit
        /// returns true. With isGetScanner false the method only tests and leaves scanner null;
        /// with true it loads ScannerPort including Scanner and writes the Scanner through ref.
        /// </summary>
        public bool GetOrTestConnectedScannerFromChannel(ref Scanner scanner, bool isGetScanner)
        {
            if (scanner != null) return false;

            List<Port> channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId);
            // A smart panel with a scanner port link takes priority over a contact panel. The
            // EntityKey check tests the link without loading the scanner port.
            SmartPanelPort smPort = channelPorts.OfType<SmartPanelPort>().FirstOrDefault(port => port.SmartPanel.ScannerPortReference.EntityKey != null);
            if (smPort != null)
            {
                if (isGetScanner)
                {
                    // ToList forces the query, so ScannerPort and its Scanner are materialized
                    // before ScannerPort.Scanner is read.
                    smPort.SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
                    scanner = smPort.SmartPanel.ScannerPort.Scanner;
                }

                return true;
            }

            ContactPanelPort coPort = channelPorts.OfType<ContactPanelPort>().FirstOrDefault(port => port.ContactPanel.ScannerPortReference.EntityKey != null);
            if (coPort != null)
            {
                if (isGetScanner)
                {
                    coPort.ContactPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
                    scanner = coPort.ContactPanel.ScannerPort.Scanner;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// An ITerminalEquip port gets empty IP and MAC strings. Otherwise an IChannelScanned port
        /// loses all its MacIps links. Any other type changes nothing and saves nothing. Each
        /// changing path marks the port as updated through ChangeMonitor before SaveChanges on the
        /// wrapper's context.
        /// </summary>
        public virtual void ClearMacIpOld()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                if (this is ITerminalEquip)
                {
                    ITerminalEquip tData = this as ITerminalEquip;
                    if (tData != null)
                    {
                        tData.IP = "";
                        tData.MAC = "";
                        ChangeMonitor.Instance.SetChange(context, tData as Port, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                }
                else if (this is IChannelScanned)
                {
                    if (!MacIps.IsLoaded)
                    {
                        MacIps.Load();
                    }

                    // Removing the first item until the collection is empty avoids changing it
                    // while enumerating, which a foreach over MacIps would throw on.
                    while (MacIps.Count > 0)
                    {
                        MacIps.Remove(MacIps.First());
                    }
                    ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Clear Mac and Ip
        /// </summary>
        public void ClearMacIp()
        {
            // Unlike ClearMacIpOld, this deletes the TerminalEquipmentData entity instead of
            // blanking fields, and its two interface checks are independent, so a port
            // implementing both gets both treatments. SetChange and SaveChanges run for every port
            // type, even when nothing was cleared. CompleteDiscoveryDataOnDetach calls this once
            // per channel port.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                if (this is ITerminalEquip)
                {
                    ITerminalEquip tData = this as ITerminalEquip;
                    if (tData != null)
                    {
                        WebEntities.LoadReference(TerminalEquipmentDataReference);
                        if (this.TerminalEquipmentData != null)
                        {
                            // DeleteObject marks the related entity for deletion in this context,
                            // and the SaveChanges below commits it.
                            context.DeleteObject(this.TerminalEquipmentData);
                        }

                    }
                }

                if (this is IChannelScanned)
                {
                    if (!MacIps.IsLoaded)
                    {
                        MacIps.Load();
                    }

                    while (MacIps.Count > 0)
                    {
                        MacIps.Remove(MacIps.First());
                    }
                }
                ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                    context.SaveChanges();
            }
        }

        /// <summary>
        /// Loads MacIps if needed, then compares IP with plain equality and MAC ignoring case, so a
        /// stored "Ab" matches "aB". Because ToLower is called on both values, mac and each stored
        /// Mac must be non-null.
        /// </summary>
        public virtual bool IsMacIpExists(string ip, string mac)
        {
            if (!MacIps.IsLoaded)
            {
                MacIps.Load();
            }
            
            if (MacIps.FirstOrDefault(mi => mi.IP == ip && mi.Mac.ToLower() == mac.ToLower()) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Loads each parent reference only when it has a key, is not yet loaded, and its Value is
        /// still null, so repeated calls do not query again.
        /// </summary>
        internal void LoadParent()
        {
            if (!this.RackEquipmentReference.IsLoaded && RackEquipmentReference.EntityKey != null)
            {
                if (this.RackEquipment == null)
                {
                    this.RackEquipmentReference.Load();
                }
            }

            if (!this.LocationReference.IsLoaded && LocationReference.EntityKey != null)
            {
                if (this.Location == null)
                {
                    this.LocationReference.Load();
                }
            }
        }
        #endregion

        #region Internal Static Methods
                
        /// <summary>
        /// Matches the exact type, not assignability: a type derived from SwitchPort falls through
        /// to NotImplementedException. hwType matters only for SmartPanelPort, where Copper gives
        /// CopperPort and any other value gives FiberPort; for example, (typeof(SmartPanelPort),
        /// Copper) returns a CopperPort.
        /// </summary>
        internal static Port CreateInstance(Type t, PanelHWType hwType)
        {
            if (t == typeof(SwitchPort))
            {
                return new SwitchPort();
            }
            else if (t == typeof(ServerPort))
            {
                return new ServerPort();
            }
            else if (t == typeof(RackEndDevicePort))
            {
                return new RackEndDevicePort();
            }
            else if (t == typeof(OutletPort))
            {
                return new OutletPort();
            }
            else if (t == typeof(DevicePort))
            {
                return new DevicePort();
            }
            else if (t == typeof(BasePanelPort))
            {
                return new BasePanelPort();
            }
            else if (t == typeof(SmartPanelPort))
            {
                if (hwType == PanelHWType.Copper)
                {
                    return new CopperPort();
                }
                else
                {
                    return new FiberPort();
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// The base attach and detach methods are empty, so calling them on a type that does not
        /// override them has no effect.
        /// </summary>
        internal virtual void DetachFrontPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
        }

        internal virtual void AttachFrontPort(Port otherPort, Port.Side otherPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
        }
        internal virtual void DetachBackPort(WebEntities context, bool isWo, bool isPreloaded = false)
        {
        }

        internal virtual void AttachBackPort(Port otherPort, Port.Side otherPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
        {
        }

        /// <summary>
        /// Order: fetch the channel, copy discovery data, update channel state, save, run scan
        /// hooks on both ends, raise a connected alarm when the other port is on its front, then
        /// save again. side is the other port's side. Any exception is logged and swallowed, so
        /// callers never see a failure; this includes a failed retry save.
        /// </summary>
        internal void CompleteDataOnAttachFront(Port attachedPort, Port.Side side, WebEntities context, bool isPreloaded = false)
        {
            try
            {
                //Handle channel
                List<Port> channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId, isPreloaded);

                CompleteDiscoveryDataOnAttach(channelPorts, context);

                CompleteChannelStateOnAttach(channelPorts, context, isPreloaded);

                // If the save throws for any reason, ChangeMonitor removes duplicate change
                // records and the save is tried once more; a second failure goes to the outer
                // catch.
                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }

                // The scan hooks run after the first save, so they see discovery and state changes
                // that are already stored.
                CompleteChannelScanOnAttach(Side.Front, context, isPreloaded);

                attachedPort.CompleteChannelScanOnAttach(side, context, isPreloaded);

                if (side == Side.Front)
                {
                    // The alarm receives this port's front connection, fetched again with
                    // GetPortConnection.
                    NotifyManager.Instance.RaisePcConnectedAlarm(null, this.GetPortConnection(Side.Front, isPreloaded), context);
                }

                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Same sequence as CompleteDataOnAttachFront, except the scan starts from this port's back
        /// and no alarm is raised.
        /// </summary>
        internal void CompleteDataOnAttachBack(Port attachedPort, Port.Side side, WebEntities context, bool isPreloaded = false)
        {
            try
            {
                //Handle channel
                List<Port> channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId, isPreloaded);

                CompleteDiscoveryDataOnAttach(channelPorts, context);

                CompleteChannelStateOnAttach(channelPorts, context, isPreloaded);

                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }

                CompleteChannelScanOnAttach(Side.Back, context, isPreloaded);

                // side is passed unchanged to the other port's hook, so it must name that port's
                // end of the connection.
                attachedPort.CompleteChannelScanOnAttach(side, context, isPreloaded);
                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Channel lists for both this port and the detached port are fetched before any change.
        /// Each port then gets discovery cleanup and a channel state update, followed by a save and
        /// the scan hooks on both ends. If the detached port was on its front, a disconnected alarm
        /// carrying isWo is raised, then a final save runs.
        /// </summary>
        internal void CompleteDataOnDetachFront(Port detachedPort, Port.Side side, bool isWo, WebEntities context, bool isPreloaded = false)
        {
            try
            {
                //Handle channel
                List<Port> channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId, isPreloaded);
                List<Port> detachedChannelPorts = ChannelManager.Instance.GetChannelPorts(detachedPort.PortId, isPreloaded);

                CompleteDiscoveryDataOnDetach(channelPorts, context);

                detachedPort.CompleteDiscoveryDataOnDetach(detachedChannelPorts, context);

                CompleteChannelStateOnDetach(channelPorts, context, isPreloaded);

                detachedPort.CompleteChannelStateOnDetach(detachedChannelPorts, context, isPreloaded);

                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }

                CompleteChannelScanOnDetach(Side.Front, context, isPreloaded);

                detachedPort.CompleteChannelScanOnDetach(side, context, isPreloaded);

                // side is the detached port's side, so the alarm fires only when that port was
                // attached on its front.
                if (side == Side.Front)
                {
                    NotifyManager.Instance.RaisePcDisconnectedAlarm(null, null, this, detachedPort, isWo, context);
                }


                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Back counterpart of CompleteDataOnDetachFront, with no alarm and no isWo flag.
        /// </summary>
        internal void CompleteDataOnDetachBack(Port detachedPort, Port.Side side, WebEntities context, bool isPreloaded = false)
        {
            try
            {
                //Handle channel
                List<Port> channelPorts = ChannelManager.Instance.GetChannelPorts(this.PortId, isPreloaded);
                List<Port> detachedChannelPorts = ChannelManager.Instance.GetChannelPorts(detachedPort.PortId, isPreloaded);

                CompleteDiscoveryDataOnDetach(channelPorts, context);

                detachedPort.CompleteDiscoveryDataOnDetach(detachedChannelPorts, context);

                CompleteChannelStateOnDetach(channelPorts, context, isPreloaded);

                detachedPort.CompleteChannelStateOnDetach(detachedChannelPorts, context, isPreloaded);

                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }

                CompleteChannelScanOnDetach(Side.Back, context, isPreloaded);

                detachedPort.CompleteChannelScanOnDetach(side, context, isPreloaded);

                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Only ports with a positive PortId are considered; the first SwitchPort among them is the
        /// MAC/IP source. If it has entries, each other such port receives them. Terminal ports
        /// take the first entry's IP and Mac only, and channel-scanned ports get every entry they
        /// lack.
        /// </summary>
        internal virtual void CompleteDiscoveryDataOnAttach(List<Port> channelPorts, WebEntities context)
        {
            Port switchPort = channelPorts.FirstOrDefault(s => s.PortId > 0 &&s is SwitchPort);

            if (switchPort != null)
            {
                if (!switchPort.MacIps.IsLoaded)
                {
                    switchPort.MacIps.Load();
                }

                if (switchPort.MacIps.Count > 0)
                {
                    foreach (Port port in channelPorts.Where(p => p.PortId > 0 && p.PortId != switchPort.PortId))
                    {
                        // FirstOrDefault is evaluated twice, but both calls read the same loaded
                        // collection, whose Count was just checked above zero.
                        if (port is ITerminalEquip)
                        {
                            (port as ITerminalEquip).IP = switchPort.MacIps.FirstOrDefault().IP;
                            (port as ITerminalEquip).MAC = switchPort.MacIps.FirstOrDefault().Mac;
                            ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                        }
                        else if (port is IChannelScanned)
                        {
                            foreach (MacIp macIp in switchPort.MacIps)
                            {
                                // IsMacIpExists stops the same IP/MAC pair from being added twice;
                                // SetChange runs once per added entry.
                                if (!(port as IChannelScanned).IsMacIpExists(macIp.IP, macIp.Mac))
                                {
                                    (port as IChannelScanned).MacIps.Add(macIp); 
                                    ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                                }
                            }
                        }
                    }
                }
                else if (channelPorts.FirstOrDefault(s => s.PortId > 0 && s is SmartPanelPort) == null)
                {
                    // When the switch has no entries and the channel has no smart panel port,
                    // AddSwitchRequest is called only if exactly two positive-id ports are
                    // RackEndDevicePort or DevicePort; a count of 1 or 3 skips it.
                    if (channelPorts.Count(c => c.PortId > 0 && (c is RackEndDevicePort || c is DevicePort)) == 2)
                    {
                        DiscoveryManager.Instance.AddSwitchRequest((switchPort as SwitchPort).Switch, RequestType.Manual);
                    }
                }
            }
        }

        /// <summary>
        /// Complete Discovery Data On Detach
        /// </summary>
        internal virtual void CompleteDiscoveryDataOnDetach(List<Port> channelPorts, WebEntities context)
        {
            // With no switch in the channel, ClearMacIp runs on every channel port, including
            // ports with PortId 0 or less because this loop has no id filter, and each call saves
            // on its own. With a switch and no smart panel port, StartIcmp runs for each of the
            // switch's IPs; with both present nothing happens.
            Port switchPort = channelPorts.FirstOrDefault(s => s.PortId > 0 && s is SwitchPort);
            if (switchPort == null)
            {
                foreach (Port port in channelPorts)
                {
                    port.ClearMacIp();
                }
            }
            else if (channelPorts.FirstOrDefault(s => s.PortId > 0 && s is SmartPanelPort) == null)
            {
                if (!switchPort.MacIps.IsLoaded)
                {
                    switchPort.MacIps.Load();
                }

                // Each IP is passed together with the switch's PortId and false.
                foreach (MacIp mi in switchPort.MacIps)
                {
                    DiscoveryManager.Instance.StartIcmp(mi.IP, switchPort.PortId, false);
                }
            }
        }

        /// <summary>
        /// Complete Channel Scan On Attach
        /// </summary>
        internal virtual void CompleteChannelScanOnAttach(Side side, WebEntities context, bool isPreloaded = false)
        {
        }

        /// <summary>
        /// Complete Channel Scan On Detach
        /// </summary>
        internal virtual void CompleteChannelScanOnDetach(Side side, WebEntities context, bool isPreloaded = false)
        {
        }

        /// <summary>
        /// Complete Channel State On Attach
        /// </summary>
        internal virtual void CompleteChannelStateOnAttach(List<Port> channelPorts, WebEntities context, bool isPreloaded = false)
        {
            // Receives true and the first smart panel port in the channel, or null when the
            // channel has none.
            ChannelManager.Instance.SetOutletServerStatus(true, channelPorts.OfType<SmartPanelPort>().FirstOrDefault(), isPreloaded);
            ChannelManager.Instance.UpdateChannelOnOutlet(context, channelPorts);
        }

        /// <summary>
        /// Complete Channel State On Detach
        /// </summary>
        internal virtual void CompleteChannelStateOnDetach(List<Port> channelPorts, WebEntities context, bool isPreloaded = false)
        {
            // Passes the same arguments as CompleteChannelStateOnAttach, so attach and detach
            // update channel state identically in the base class.
            ChannelManager.Instance.SetOutletServerStatus(true, channelPorts.OfType<SmartPanelPort>().FirstOrDefault(), isPreloaded);
            ChannelManager.Instance.UpdateChannelOnOutlet(context, channelPorts);
        }

        #endregion

        #region  Static Methods


        /// <summary>
        /// Loads one port by id in a fresh context and returns null when no row matches.
        /// </summary>
        internal static Port GetPortNoRef(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // FirstOrDefault runs the query inside the using block, before the wrapper is
                // disposed.
                return context.Ports.FirstOrDefault(p => p.PortId == portID);
            }
        }

        #endregion

        #region Comparison

        /// <summary>
        /// Orders by PortId ascending: x.PortId 3 against y.PortId 7 gives a negative result. Both
        /// arguments must be non-null.
        /// </summary>
        public int Compare(Port x, Port y)
        {
            return x.PortId.CompareTo(y.PortId);
        }

        #endregion
    }
}
