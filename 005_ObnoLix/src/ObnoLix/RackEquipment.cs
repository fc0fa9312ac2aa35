/*
 * Maps one rack equipment row to an Entity Framework entity and holds the port and cassette logic
 * its subtypes share. Scalar setters raise change notifications around each write so the object
 * context can track edits. Navigation properties reach the rack, ports, cassettes and alarms
 * through the relationship manager. GetRackEquipment loads an item plus the extra references its
 * type needs; callers then refresh port states, read connections or rebuild ports.
 * AssignPortsToCassettes expects numbered ports to exist already, links runs of them to cassettes
 * in collection order, saves, and passes MPO-based cassettes to two helpers that split each
 * cassette's ports evenly among new MPO rows.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// Base entity for panels, end devices and scanners. The KnownType list lets the data contract
    /// serializer accept those subtypes wherever a RackEquipment is declared, and IsReference keeps
    /// shared references in a serialized graph as one object.
    /// </summary>
    [KnownType(typeof(BasePanel))]
    [KnownType(typeof(RackEndDevice))]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "RackEquipment")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    [KnownType(typeof(Scanner))]
    public class RackEquipment : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new RackEquipment object.
        /// </summary>
        /// <param name="equipID">Initial value of the EquipID property.</param>
        /// <param name="equipType">Initial value of the EquipType property.</param>
        public static RackEquipment CreateRackEquipment(global::System.Int32 equipID, global::System.Int32 equipType)
        {
            // Only the key and the type code are set here; every nullable column stays null, and
            // Timestamp already holds the construction time.
            RackEquipment rackEquipment = new RackEquipment();
            rackEquipment.EquipID = equipID;
            rackEquipment.EquipType = equipType;
            return rackEquipment;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 EquipID
        {
            get
            {
                return _EquipID;
            }
            set
            {
                // Unlike the other setters, this one skips both notifications when the key is
                // unchanged, so assigning the same id does nothing.
                if (_EquipID != value)
                {
                    ReportPropertyChanging("EquipID");
                    _EquipID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EquipID");
                }
            }
        }
        private global::System.Int32 _EquipID;
        /// <summary>
        /// Row width used by the Default horizontal cassette layout to flip alternate rows of
        /// ports.
        /// </summary>
        private const int MAX_NUM_OF_PORTS_IN_ROW = 24;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 EquipType
        {
            get
            {
                return _EquipType;
            }
            set
            {
                // Reports a change on every assignment, even when the value is the same.
                ReportPropertyChanging("EquipType");
                _EquipType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EquipType");
            }
        }
        private global::System.Int32 _EquipType;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String EquipName
        {
            get
            {
                return _EquipName;
            }
            set
            {
                ReportPropertyChanging("EquipName");
                // The true argument lets null through, matching the column's IsNullable setting.
                _EquipName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("EquipName");
            }
        }
        private global::System.String _EquipName;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> Unum
        {
            get
            {
                return _Unum;
            }
            set
            {
                ReportPropertyChanging("Unum");
                _Unum = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Unum");
            }
        }
        private Nullable<global::System.Int32> _Unum;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> Usize
        {
            get
            {
                return _Usize;
            }
            set
            {
                ReportPropertyChanging("Usize");
                _Usize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Usize");
            }
        }
        private Nullable<global::System.Int32> _Usize;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String AssetTag
        {
            get
            {
                return _AssetTag;
            }
            set
            {
                ReportPropertyChanging("AssetTag");
                _AssetTag = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AssetTag");
            }
        }
        private global::System.String _AssetTag;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String ModelNumber
        {
            get
            {
                return _ModelNumber;
            }
            set
            {
                ReportPropertyChanging("ModelNumber");
                _ModelNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ModelNumber");
            }
        }
        private global::System.String _ModelNumber;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                ReportPropertyChanging("SerialNumber");
                _SerialNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SerialNumber");
            }
        }
        private global::System.String _SerialNumber;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String Manufacturer
        {
            get
            {
                return _Manufacturer;
            }
            set
            {
                ReportPropertyChanging("Manufacturer");
                _Manufacturer = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Manufacturer");
            }
        }
        private global::System.String _Manufacturer;

        #endregion
        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_RackEquipment_Rack", "Rack")]
        public Rack Rack
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Rack>("ObnoLix.FK_RackEquipment_Rack", "Rack").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Rack>("ObnoLix.FK_RackEquipment_Rack", "Rack").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Rack> RackReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Rack>("ObnoLix.FK_RackEquipment_Rack", "Rack");
            }
            set
            {
                // A null assignment is ignored, leaving the existing reference in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Rack>("ObnoLix.FK_RackEquipment_Rack", "Rack", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_RackEquipment", "Port")]
        public EntityCollection<Port> Ports
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Port>("ObnoLix.FK_Port_RackEquipment", "Port");
            }
            set
            {
                // A null value is ignored rather than clearing or replacing the collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Port>("ObnoLix.FK_Port_RackEquipment", "Port", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Cassette_RackEquipment", "Cassette")]
        public EntityCollection<Cassette> Cassettes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Cassette>("ObnoLix.FK_Cassette_RackEquipment", "Cassette");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Cassette>("ObnoLix.FK_Cassette_RackEquipment", "Cassette", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_RackEquipment", "Alarm")]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_RackEquipment", "Alarm");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_RackEquipment", "Alarm", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// The base class allows no ports and subtypes override this. CalculateNumOfPorts caps its
        /// count at this value, so without an override its result is 0.
        /// </summary>
        public virtual int MaxNumOfPorts
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Base default of zero cassettes, for subtypes to override.
        /// </summary>
        public virtual int MaxNumOfCassettes
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Backing field for Timestamp, set from the clock rather than read from the database.
        /// </summary>
        private DateTime m_timestamp;
        [DataMember]
        public DateTime Timestamp
        {
            get
            {
                return m_timestamp;
            }
            set
            {
                m_timestamp = value;
            }
        }

        public RackEquipment()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after data contract deserialization and replaces whatever Timestamp arrived in
            // the payload with the current time in UTC.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Looks up equipment by key and returns null when none matches. For scanners and smart
        /// panels it also loads the related entities those subtypes use, so callers get a prepared
        /// object from one call.
        /// </summary>
        internal static RackEquipment GetRackEquipment(int id, WebEntities context)
        {
            RackEquipment re = context.RackEquipment.FirstOrDefault(r => r.EquipID == id);

            if (re != null)
            {
                // The type code picks the subtype cast; the cast depends on the row having been
                // materialized as that subtype.
                if (re.EquipType == (int)EquipmentType.Scanner)
                {
                    WebEntities.LoadReference((re as Scanner).ScannerLicenseReference);
                    ScannerManager.Instance.ReplaceFields(re as Scanner);
                }

                if (re.EquipType == (int)EquipmentType.SmartPanel)
                {
                    WebEntities.LoadReference((re as SmartPanel).ScannerPortReference);
                    (re as SmartPanel).Ports.Load();
                }
            }
            return re;
        }

        /// <summary>
        /// For each port in Ports, fetches that port's front and back connections and passes each
        /// list to the matching refresh call. isPreloaded is passed through unchanged.
        /// </summary>
        internal void RefreshPortsStates(WebEntities context, bool isPreloaded = false)
        {
            foreach (Port port in Ports)
            {
                List<PortConnection> frontConnections = port.GetPortConnections(Port.Side.Front, true);
                List<PortConnection> backConnections = port.GetPortConnections(Port.Side.Back, true);

                port.RefreshFrontState(context, frontConnections, isPreloaded);
                port.RefreshBackState(context, backConnections, isPreloaded);
            }
        }

        /// <summary>
        /// Returns the non-detached connections that touch this equipment's ports on the given
        /// side, using its own short-lived context. Because &amp;&amp; binds tighter than ||, a
        /// connection matches when Port1 is one of these ports on that side, or Port2 is. Example:
        /// a connection from port 7 Front to another device matches a Front query when port 7
        /// belongs here.
        /// </summary>
        public List<PortConnection> GetPortConnections(Port.Side side)
        {
            // Ids are captured first, so the query on the new context compares plain integers
            // rather than entities tracked by another context.
            List<int> portIds = Ports.Select(p => p.PortId).ToList();
            using (var wew = new WebEntityWrapper())
            {
                var context = wew.Context;
                List<Port> portsList = context.Ports.ToList();
                List<PortConnection> conList = context.PortConnections.Where(con =>
                    (portIds.Contains(con.Port1.PortId) && (con.Port1Side == (int)side) ||
                    portIds.Contains(con.Port2.PortId) && (con.Port2Side == (int)side)) &&
                    (con.Status != (int)PortConnection.ConnectionStatus.Detached)).ToList();
                // ToList has already run the query, so the list is complete before the using block
                // disposes the wrapper.
                return conList;
            }
        }

        /// <summary>
        /// Clears obsolete port connections first, then marks every port of this equipment for
        /// deletion. Nothing is saved here, so the caller's SaveChanges commits the deletes.
        /// </summary>
        internal void DeletePorts(WebEntities context)
        {
            CleanupManager.Instance.DeleteObsoletePortConnections(context);
            // Ports is copied first because deleting a port removes it from this collection, which
            // would change the collection during the loop.
            List<Port> portList = Ports.ToList();
            foreach (Port port in portList)
            {
                context.DeleteObject(port);
            }
        }

        /// <summary>
        /// Reads the hardware type from the subtype that stores it: panel types through BasePanel,
        /// servers and switches through RackEndDevice, and null for any other type code. The cast
        /// follows EquipType, so an object whose runtime type disagrees with its code throws
        /// InvalidCastException.
        /// </summary>
        public PanelHWType? HwType
        {
            get
            {
                switch ((EquipmentType)this.EquipType)
                {
                    case EquipmentType.ContactPanel:
                    case EquipmentType.PassivePanel:
                    case EquipmentType.SmartPanel:
                        return (PanelHWType)((BasePanel)this).HwType;
                    case EquipmentType.Server:
                    case EquipmentType.Switch:
                        return (PanelHWType)((RackEndDevice)this).HwType;
                    default:
                        break;
                }

                return null;
            }
        }

        /// <summary>
        /// Same dispatch as HwType, but for the connection architecture: panel types read it from
        /// BasePanel, scanners from Scanner, and every other type code returns null.
        /// </summary>
        public ConnectType? ConnectType
        {
            get
            {
                switch ((EquipmentType)this.EquipType)
                {
                    case EquipmentType.ContactPanel:
                    case EquipmentType.PassivePanel:
                    case EquipmentType.SmartPanel:
                        return (ConnectType)((BasePanel)this).Architecture.Value;
                    case EquipmentType.Scanner:
                        return (ConnectType)((Scanner)this).Architecture;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Does nothing in the base class; subtypes that own ports override it to create them.
        /// </summary>
        internal virtual void AddPorts(WebEntities context)
        {

        }

        /// <summary>
        /// With no cassettes the count is the subtype's own NumOfPorts; otherwise it is the sum
        /// over the cassettes. Either way it is capped at MaxNumOfPorts. Example: cassettes of 12
        /// and 24 ports give 36, and with MaxNumOfPorts of 24 the result is 24. An instance that is
        /// neither BasePanel nor RackEndDevice and has no cassettes gets 0.
        /// </summary>
        protected int CalculateNumOfPorts()
        {
            int numOfPorts = 0;

            if (Cassettes == null || Cassettes.Count == 0)
            {
                if (this is BasePanel)
                {
                    numOfPorts = (this as BasePanel).NumOfPorts;
                }
                else if (this is RackEndDevice)
                {
                    numOfPorts = (this as RackEndDevice).NumOfPorts;
                }
            }
            else
            {
                foreach (Cassette cst in Cassettes)
                {
                    numOfPorts += cst.NumOfPorts;
                }
            }

            if (numOfPorts > MaxNumOfPorts)
            {
                numOfPorts = MaxNumOfPorts;
            }

            return numOfPorts;
        }

        /// <summary>
        /// Links ports to cassettes, then sets orientation and MPO groupings per cassette type.
        /// Ports must already exist numbered 1, 2, 3 and upward, because each is found by exact
        /// PortNum and a missing number makes First throw. Example: cassettes of 12 and 24 ports,
        /// in collection order, take ports 1–12 and 13–36.
        /// </summary>
        internal void AssignPortsToCassettes(WebEntities context)
        {
            // Without cassettes nothing changes, and ports keep whatever cassette links they
            // already have.
            if (Cassettes == null || Cassettes.Count == 0)
            {
                return;
            }

            int nextPortNum;
            nextPortNum = 1;
            foreach (Cassette cst in Cassettes)
            {
                for (int i = 0; i < cst.NumOfPorts; i++)
                {
                    // The count check runs before the lookup, so surplus cassette ports fail with
                    // this message rather than a First failure on a missing number.
                    if (nextPortNum > Ports.Count())
                    {
                        throw new InvalidOperationException("Cassettes port are greater than equipment ports");
                    }
                    Ports.First(p => p.PortNum == nextPortNum).Cassette = cst;
                    // Each port starts with its cassette's orientation; the switch below overrides
                    // it for some cassette types.
                    Ports.First(p => p.PortNum == nextPortNum).Orientation = cst.PortOrientation;
                    nextPortNum++;
                }
            }

            // After the loop nextPortNum is one past the last assigned number. Only end devices
            // may keep ports beyond the cassettes; for other equipment, 24 cassette ports on 30
            // equipment ports throws here.
            if (!(this is RackEndDevice) && nextPortNum - 1 != Ports.Count())
            {
                throw new InvalidOperationException("equipment port are greater than cassettes ports");
            }

            // The cassette links are saved before the per-type pass. A later failure there,
            // including NotImplementedException for an unlisted type, leaves these links already
            // stored.
            context.SaveChanges();

            foreach (Cassette cst in Cassettes)
            {
                switch ((CassetteType)cst.Type)
                {
                    case CassetteType.LCtoMPO_12X2:
                        AssignPortsToMPOBack(cst, context);
                        // After the back MPOs are built, the first six ports of the cassette, in
                        // collection order, get orientation 180.
                        foreach (Port port in cst.Ports.Take(6))
                        {
                            port.Orientation = 180;
                        }
                        break;
                    case CassetteType.MPOtoMPO_1X1:
                    case CassetteType.MPOtoMPO_2X1:
                    case CassetteType.MPOtoMPO_3X1:
                    case CassetteType.MPOtoMPO_2X2:
                    case CassetteType.MPOtoMPO_3X2:
                        AssignPortsToMPOBack(cst, context);
                        AssignPortsToMPOFront(cst, context);
                        break;
                    // This method does not save the orientation changes in this branch itself.
                    // They are stored only if a later cassette's MPO step calls SaveChanges;
                    // otherwise the caller must save.
                    case CassetteType.Default:
                        // The horizontal layout flips alternate rows of MAX_NUM_OF_PORTS_IN_ROW
                        // ports; the vertical layout flips every even index (0, 2, 4 and so on).
                        if (cst.Orientation == (int)CassettePortsOrientation.Horizontal)
                        {
                            for (int i = 0; i < cst.Ports.Count(); )
                            {
                                Port p = cst.Ports.ElementAt(i);
                                p.Orientation = 180;
                                i++;
                                // After each full row, i skips one extra row. Trace: indices 0–23
                                // are set, i reaches 24, and 24 % 24 is 0, so i becomes 48.
                                // Indices 48–71 are set, then i jumps to 96, so 24–47 and 72–95
                                // keep their orientation.
                                if (i % MAX_NUM_OF_PORTS_IN_ROW == 0)
                                {
                                    i += MAX_NUM_OF_PORTS_IN_ROW;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < cst.Ports.Count(); i += 2)
                            {
                                Port p = cst.Ports.ElementAt(i);
                                p.Orientation = 180;
                            }
                        }
                        break;
                    case CassetteType.LCtoLC_6X6:
                    case CassetteType.LCtoLC_12X12:
                    // These types keep the orientation copied from the cassette and get no MPOs.
                    case CassetteType.Empty:
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Creates NumOfMPOsFront MPO rows for one cassette and gives each an equal run of its
        /// ports as MPOFront, from the cassette's lowest PortNum upward. Each MPO is saved once
        /// before and once after its ports are linked. Example: 24 cassette ports and 2 MPOs give
        /// ports n..n+11 to the first and n+12..n+23 to the second.
        /// </summary>
        private void AssignPortsToMPOFront(Cassette cst, WebEntities context)
        {
            // Sorted by PortNum so First and Last give the cassette's range; an empty list makes
            // First throw.
            List<Port> cstPorts = Ports.Where(p => p.Cassette != null && p.Cassette.Id == cst.Id).OrderBy(p => p.PortNum).ToList();
            int firstPortNum = cstPorts.First().PortNum;
            int nextPortNum = firstPortNum;
            for (int mpoCount = 0; mpoCount < cst.NumOfMPOsFront; mpoCount++)
            {
                MPO mpo = new MPO();
                mpo.Cassette = cst;
                context.AddToMPOes(mpo);
                context.SaveChanges();
                if (nextPortNum > firstPortNum + cstPorts.Count())
                {
                    throw new InvalidOperationException("mpo port are greater than equipment ports");
                }
                // This is integer division, so 25 ports over 2 MPOs gives 12 each; only 24 ports
                // are assigned and the final check throws.
                int portCount = cstPorts.Count() / cst.NumOfMPOsFront;
                for (int i = 0; i < portCount; i++)
                {
                    // The lookup is by number across all equipment ports, so the cassette's ports
                    // must be contiguous for each run to stay inside it.
                    Ports.First(p => p.PortNum == nextPortNum).MPOFront = mpo;
                    nextPortNum++;
                }
                context.SaveChanges();
            }
            // With zero MPOs the loop never runs and nextPortNum - 1 is one below the first port,
            // so this also throws.
            if (nextPortNum - 1 != cstPorts.Last().PortNum)
            {
                throw new InvalidOperationException("equipment port are greater than mpo ports");
            }
        }

        /// <summary>
        /// Back-side counterpart of AssignPortsToMPOFront, using NumOfMPOsBack and MPOBack with the
        /// same even split and checks. It adds all the MPOs first and saves only once, after the
        /// loop.
        /// </summary>
        private void AssignPortsToMPOBack(Cassette cst, WebEntities context)
        {
            List<Port> cstPorts = Ports.Where(p => p.Cassette != null && p.Cassette.Id == cst.Id).OrderBy(p => p.PortNum).ToList();
            int firstPortNum = cstPorts.First().PortNum;
            int nextPortNum = firstPortNum;
            for (int mpoCount = 0; mpoCount < cst.NumOfMPOsBack; mpoCount++)
            {
                MPO mpo = new MPO();
                mpo.Cassette = cst;
                context.AddToMPOes(mpo);
                if (nextPortNum > firstPortNum + cstPorts.Count())
                {
                    throw new InvalidOperationException("mpo port are greater than equipment ports");
                }
                int portCount = cstPorts.Count() / cst.NumOfMPOsBack;
                for (int i = 0; i < portCount; i++)
                {
                    Ports.First(p => p.PortNum == nextPortNum).MPOBack = mpo;
                    nextPortNum++;
                }
            }
            // This single save commits all the new MPOs and their port links together.
            context.SaveChanges();
            if (nextPortNum - 1 != cstPorts.Last().PortNum)
            {
                throw new InvalidOperationException("equipment port are greater than mpo ports");
            }
        }
    }
}
