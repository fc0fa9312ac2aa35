/*
 * Maps a network switch to an Entity Framework entity derived from RackEndDevice, with nullable
 * address, PoE and discovery fields plus a cluster reference and a subnet collection. AddPorts
 * must run after NumOfPorts can be computed: it creates regular ports and then uplink ports,
 * saving each one as it goes. CheckPoE validates a requested PoE mode against this switch's ports
 * and against other switches sharing the same smart panels, while GetInvalidPoe supplies the
 * conflicting mode. UpdateSubnets and GetCommunityWoVlan open their own short-lived contexts to
 * reconcile subnet links and to pick an SNMP community. PortsData is an in-memory buffer of client
 * port data, shared by callers under a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data;
using SnmpProxyAPI;
using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using System.Data.SqlClient;
using ObnoLix.HelperClasses;

namespace ObnoLix
{
    /// <summary>
    /// IsReference on the data contract preserves object identity, so graphs that point back to
    /// this switch, such as its ports, serialize without endless recursion.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Switch")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class Switch : RackEndDevice
    {
        #region Constants

        // the maximum number of U that a switch can occupy.
        private const int MAX_U_SIZE = 8;
        // the maximum number of ports in a switch's row in U.
        private const int MAX_NUM_OF_PORTS_IN_ROW = 24;
        #endregion
        #region Factory Method

        /// <summary>
        /// Create a new Switch object.
        /// </summary>
        /// <param name="equipID">Initial value of the EquipID property.</param>
        /// <param name="equipType">Initial value of the EquipType property.</param>
        /// <param name="numOfPorts">Initial value of the NumOfPorts property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="isCompatible">Initial value of the IsCompatible property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        public static Switch CreateSwitch(int equipID, int equipType, int numOfPorts, int connectorType, bool isCompatible, int hwType)
        {
            // Only the non-nullable values are set here; every nullable property stays null until
            // assigned, and AddPorts later defaults PortOffset and NumOfUplinkPorts to 0.
            Switch switchObj = new Switch();
            switchObj.EquipID = equipID;
            switchObj.EquipType = equipType;
            switchObj.NumOfPorts = numOfPorts;
            switchObj.ConnectorType = connectorType;
            switchObj.IsCompatible = isCompatible;
            switchObj.HwType = hwType;
            return switchObj;
        }

        #endregion
        #region Primitive Properties
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                // The Changing/Changed pair must bracket the assignment so the object context
                // records the old and new value for change tracking; the same pattern repeats in
                // every setter below.
                this.ReportPropertyChanging("IP");
                // The true argument permits null, matching IsNullable = true in the mapping.
                _IP = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IP");
            }
        }
        private string _IP;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string MAC
        {
            get
            {
                return _MAC;
            }
            set
            {
                this.ReportPropertyChanging("MAC");
                _MAC = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MAC");
            }
        }
        private string _MAC;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> ManagementPort
        {
            get
            {
                return _ManagementPort;
            }
            set
            {
                this.ReportPropertyChanging("ManagementPort");
                _ManagementPort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ManagementPort");
            }
        }
        private Nullable<global::System.Int32> _ManagementPort;
    
        /// <summary>
        /// Holds the integer form of the PoeMode enum, and AddPorts copies it to each new port's
        /// PoeType.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> PoeMode
        {
            get
            {
                return _PoeMode;
            }
            set
            {
                this.ReportPropertyChanging("PoeMode");
                _PoeMode = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PoeMode");
            }
        }
        private Nullable<global::System.Int32> _PoeMode;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> PortOffset
        {
            get
            {
                return _PortOffset;
            }
            set
            {
                this.ReportPropertyChanging("PortOffset");
                _PortOffset = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PortOffset");
            }
        }
        private Nullable<global::System.Int32> _PortOffset;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> IsMaster
        {
            get
            {
                return _IsMaster;
            }
            set
            {
                this.ReportPropertyChanging("IsMaster");
                _IsMaster = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsMaster");
            }
        }
        private Nullable<global::System.Boolean> _IsMaster;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> MemberNum
        {
            get
            {
                return _MemberNum;
            }
            set
            {
                this.ReportPropertyChanging("MemberNum");
                _MemberNum = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MemberNum");
            }
        }
        private Nullable<global::System.Int32> _MemberNum;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> SnmpNum
        {
            get
            {
                return _SnmpNum;
            }
            set
            {
                this.ReportPropertyChanging("SnmpNum");
                _SnmpNum = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SnmpNum");
            }
        }
        private Nullable<global::System.Int32> _SnmpNum;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> DiscoveryRunning
        {
            get
            {
                return _DiscoveryRunning;
            }
            set
            {
                this.ReportPropertyChanging("DiscoveryRunning");
                _DiscoveryRunning = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DiscoveryRunning");
            }
        }
        private Nullable<global::System.Boolean> _DiscoveryRunning;

        #endregion

        /// <summary>
        /// List of ports data from client
        /// </summary>
        private List<SwitchPortData> m_portsData = new List<SwitchPortData>();

        #region Navigation Properties
    
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Switch_Cluster", "Cluster")]
        public Cluster Cluster
        {
            get
            {
                // Reads through the relationship manager, so the result is null when no cluster is
                // related or the reference has not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cluster>("ObnoLix.FK_Switch_Cluster", "Cluster").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cluster>("ObnoLix.FK_Switch_Cluster", "Cluster").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Cluster> ClusterReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cluster>("ObnoLix.FK_Switch_Cluster", "Cluster");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place rather
                // than being cleared.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Cluster>("ObnoLix.FK_Switch_Cluster", "Cluster", value);
                }
            }
        }
    
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "SwitchSubnets", "Subnet")]
        public EntityCollection<Subnet> Subnets
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Subnet>("ObnoLix.SwitchSubnets", "Subnet");
            }
            set
            {
                // As with ClusterReference, assigning null leaves the current subnet collection
                // untouched.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Subnet>("ObnoLix.SwitchSubnets", "Subnet", value);
                }
            }
        }
    
        #endregion
        #region Methods
    
        public override int MaxNumOfPorts
        {
            get 
            {
                // 8 U times 24 ports per row times 2 gives 384.
                return MAX_U_SIZE * MAX_NUM_OF_PORTS_IN_ROW * 2;
            }
        }

        internal string GetSwitchTrapDetails()
        {
            return EquipName + ", " + IP;
        }

        public override int MaxNumOfCassettes
        {
            // A fixed limit of 4, independent of the switch's size.
            get { return 4; }
        }

        /// <summary>
        /// Ports data from client
        /// </summary>
        public List<SwitchPortData> PortsData
        {
            get
            {
                // The field can be null when the object was created by data contract
                // deserialization, which skips field initializers, so it is recreated on first
                // access.
                if (m_portsData == null)
                {
                    m_portsData = new List<SwitchPortData>();
                }

                // The list instance is the lock object, the same one AddPortData and ClearPortData
                // lock on while they modify it.
                lock (m_portsData)
                {
                    return m_portsData;
                }
            }
        }

        /// <summary>
        /// Create and add ports for a switch.
        /// </summary>
        /// <param name="context"></param>
        internal override void AddPorts(WebEntities context)
        {
            // Recomputed first so the loop bound and the uplink boundary below use the current
            // count.
            NumOfPorts = CalculateNumOfPorts();
            
            // port numbering starts from 1
            PortOffset = PortOffset ?? 0;
            // Defaulting both nullable counts keeps the loop bound non-null; with 24 ports and 2
            // uplinks the loop creates port numbers 1 to 26.
            NumOfUplinkPorts = NumOfUplinkPorts ?? 0;

            // create ports for it
            for (int portNum = 1; portNum <= NumOfPorts + NumOfUplinkPorts; portNum++)
            {
                SwitchPort port = new SwitchPort();
                port.PortNum = portNum;
                // Setting the reference attaches the port to this switch, so the new port is
                // related when it is saved.
                port.RackEquipmentReference.Value = this;
                port.PoeType = PoeMode;
                port.IsCompatible = IsCompatible;
                port.HwType = HwType;
                port.ConnectorType = ConnectorType;

                // Numbers past NumOfPorts are the uplinks; in the 24 + 2 example, ports 25 and 26
                // are flagged.
                if (portNum > NumOfPorts)
                {
                    port.IsUplinkPort = true;
                }

                // add it into context
                context.AddToPorts(port);
                // save changes to the database
                context.SaveChanges();
            }
        }

        #endregion

        /// <summary>
        /// Getting switch from DB
        /// </summary>
        /// <param name="switchID">Switch Id</param>
        /// <param name="context">Web Entities</param>
        /// <returns>The switch object</returns>
        internal static Switch GetSwitch(int switchID, WebEntities context)
        {
            // OfType narrows the equipment set to switches, Include eager-loads their ports in the
            // same query, and FirstOrDefault yields null when no switch has that ID.
            var switchObj = context.RackEquipment
                               .OfType<Switch>()
                               .Include("Ports")
                               .FirstOrDefault(s => s.EquipID == switchID);
            return switchObj;
        }


        /// <summary>
        /// Throws InvalidOperationException when newMode would clash with the PoE type already used
        /// on this switch or on another switch cabled to the same smart panel; Default skips every
        /// check.
        /// </summary>
        internal void CheckPoE(PoeMode newMode, int? switchPortNum = null)
        {
            if (newMode != ObnoLix.PoeMode.Default)
            {
                // The port collection is loaded on demand so the checks below see every port.
                if (Ports.IsLoaded == false)
                    Ports.Load();
                // The opposite type is what conflicts; for example, requesting TypeA makes TypeB
                // the invalid type.
                PoeMode invalidPoE = GetInvalidPoe(newMode);
                // With a single port being changed, any other port already using the conflicting
                // type rejects the change.
                if (switchPortNum != null)
                {
                    if (Ports.OfType<SwitchPort>().FirstOrDefault
                        (sp => (sp.PoeType == (int)invalidPoE) && (sp.PortNum != switchPortNum)) != null)
                        throw new InvalidOperationException(ExceptionsResources.POE_InvalidSwitchPortType);
                }
                else
                {
                    // For a whole-switch change, the count must be 0 or exactly NumOfPorts; with
                    // 24 ports, 0 or 24 conflicting ports pass and 3 throws.
                    int count_issue = Ports.OfType<SwitchPort>().Count(sp => sp.PoeType == (int)invalidPoE);
                    if (count_issue != NumOfPorts && count_issue > 0)
                        throw new InvalidOperationException(ExceptionsResources.POE_InvalidSwitchPortType);
                }
                // A separate context is used for the cross-switch check and is disposed when the
                // check ends.
                using (WebEntityWrapper wrapperForCopperPorts = new WebEntityWrapper())
                {
                    WebEntities context = wrapperForCopperPorts.Context;

                    // We need to load all the switch ports because of the side effect of lazy loading -
                    // When we say "foreach (CopperPort copperport in ...)" and then check the conditions,
                    // the copperPorts objects will reset their switch ports.
                    // We do not really need "deviceSwitchPortsForSideEffect" - it is needed only for loading all the switch ports.
                    var deviceSwitchPortsForSideEffect = context.Ports.OfType<SwitchPort>().ToList();

                    // For each port, its front-side peer is followed, and only copper ports lead
                    // to a smart panel to inspect.
                    foreach (SwitchPort port in Ports)
                    {
                        Port attachedPort = port.GetAttachedPort(Port.Side.Front);

                        // We want to check only copper ports
                        if (attachedPort != null && attachedPort is CopperPort)
                        {
                            SmartPanel sp = (attachedPort as CopperPort).SmartPanel;

                            // Every copper port on that panel is checked; a port attached to a
                            // different switch (EquipID differs) with the conflicting type throws.
                            foreach (CopperPort copperPort in sp.Ports)
                            {
                                SwitchPort switchPort = copperPort.GetAttachedSwitchPort(true);
                                // If PoeType is valid - it's ok
                                if (switchPort != null && switchPort.PoeType == (int)invalidPoE && switchPort.Switch.EquipID != EquipID)
                                    throw new InvalidOperationException(ExceptionsResources.Poe_InvalidType);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Maps TypeA to TypeB and TypeB to TypeA; any other mode maps to Default, which is also
        /// the value CheckPoE skips.
        /// </summary>
        internal static PoeMode GetInvalidPoe(PoeMode newMode)
        {
            switch (newMode)
            {
                case ObnoLix.PoeMode.TypeA:
                    return ObnoLix.PoeMode.TypeB;
                case ObnoLix.PoeMode.TypeB:
                    return ObnoLix.PoeMode.TypeA;
                default:
                    return ObnoLix.PoeMode.Default;
            }
        }

        /// <summary>
        /// Clear all switch's ports discovery data.
        /// </summary>
        internal void ClearDiscoveryData(WebEntities context)
        {
            // Removes the MAC/IP records of every switch port through DeleteMacIp.
            foreach (SwitchPort port in Ports.OfType<SwitchPort>())
            {
                // Mac Ip data
                var ports = port.MacIps.ToList();
                if (ports.Count != 0)
                {
                    foreach (MacIp ip in ports)
                        ip.DeleteMacIp();
                }
            }
        }

        /// <summary>
        /// Process the clients data
        /// </summary>
        /// <param name="portsData">New ports data</param>
        internal void AddPortData(SwitchPortData[] portsData)
        {
            // Appends a whole batch while holding the list's lock, so another holder of that lock
            // cannot interleave a clear or append with it.
            lock (PortsData)
            {
                PortsData.AddRange(portsData);
            }
        }

        /// <summary>
        /// Empty the clients data
        /// </summary>
        internal void ClearPortData()
        {
            lock (PortsData)
            {
                PortsData.Clear();
            }
        }

        /// <summary>
        /// Update the switch subnets
        /// </summary>
        /// <param name="subnets">New updated subnets</param>
        internal void UpdateSubnets(List<Subnet> subnets)
        {
            // Replaces this switch's subnet links with the given set, flags every subnet that
            // changes and the switch itself through ChangeMonitor, and then saves once.
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Only the IDs are used; ToDictionary throws ArgumentException if two subnets
                // share an Id.
                var switchSubnetsIds = subnets.ToDictionary(s => s.Id).Keys.ToArray();
                
                // A deferred query against this context, executed when the add loop enumerates it;
                // subnets whose IDs are not in the database are not added.
                var subnetsToUpdate = context.Subnets.Where(WebEntities.BuildContainsExpression<Subnet, int>(s => s.Id, switchSubnetsIds));

                var subnetsToDelete = new List<Subnet>();
                // Removals are collected first and applied afterwards, because removing while
                // indexing the collection would shift elements and skip some.
                for (int i = 0; i < Subnets.Count(); i++)
                {
                    if (!switchSubnetsIds.Contains(Subnets.ElementAt(i).Id))
                        subnetsToDelete.Add(Subnets.ElementAt(i));
                }

                // Each removed subnet is flagged as updated before it is unlinked.
                foreach (Subnet subnetToDelete in subnetsToDelete)
                {
                    if (Subnets.Contains(subnetToDelete))
                    {
                        // Notify change on the deleted subnet
                        ChangeMonitor.Instance.SetChange(context, subnetToDelete, ChangeStatus.Update);
                        Subnets.Remove(subnetToDelete);
                    }
                }

                // Only subnets not already linked are added and flagged, so re-sending an
                // unchanged set adds nothing.
                foreach (Subnet subnetToUpdate in subnetsToUpdate)
                {
                    if (!Subnets.Contains(subnetToUpdate))
                    {
                        ChangeMonitor.Instance.SetChange(context, subnetToUpdate, ChangeStatus.Update);
                        Subnets.Add(subnetToUpdate);
                    }
                }

                // The switch is flagged even when no subnet changed, and a single SaveChanges then
                // persists the removals and additions together.
                ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                context.SaveChanges();
            }
        }


        /// <summary>
        /// Returns the SNMP community of this switch's subnet with any text from the first '@'
        /// onward removed, or null when no subnet matches.
        /// </summary>
        internal string GetCommunityWoVlan()
        {
            List<Subnet> subnets = new List<Subnet>();
            using (WebEntityWrapper wrapperWeb = new WebEntityWrapper())
            {
                WebEntities edm = wrapperWeb.Context;
                // All subnets are loaded into a list before the context is disposed, so the
                // fallback search below runs in memory.
                subnets = edm.Subnets.ToList();
            }
            Subnet subnet = Subnets.FirstOrDefault();
            // IPAddress.Parse throws if IP is null or not a valid address, even when a linked
            // subnet exists.
            IPAddress equipmentIP = IPAddress.Parse(IP);
            if (subnet == null)
                foreach (Subnet subnet1 in subnets)
                {
                    IPAddress subnetRangeIP = IPAddress.Parse(subnet1.StartIp);
                    if (equipmentIP.IsInSameSubnet(subnetRangeIP, IPAddress.Parse("255.255.255.0")))
                    {
                        subnet = subnet1;
                        break;
                    }
                }
            if (subnet == null)
                return null;
            // Index 0 is excluded, so a leading '@' returns the community unchanged; "public@10"
            // yields "public".
            if (subnet.Community.IndexOf('@') > 0)
            {
                int tmp = subnet.Community.IndexOf('@');
                return subnet.Community.Substring(0, tmp);
            }
            return subnet.Community;
        }
    }
}
