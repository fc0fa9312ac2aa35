/*
 * Defines the base entity for locations, with Rack, Outlet and Device registered as known subtypes
 * so serializers can carry them through a member typed as Location. Scalar setters report changes
 * to the object context. Address, Picture, Ports and Alarms are reached through the relationship
 * manager by named foreign-key associations. Parent, Children and Timestamp are serialized members
 * without EDM mapping attributes; they hold an in-memory tree and the time an instance was built
 * or received. Static helpers resolve a location by key against a context and compute the next
 * SequentialNum among siblings that share a parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    [Serializable]
    [KnownType(typeof(Rack))]
    [KnownType(typeof(Outlet))]
    [KnownType(typeof(Device))]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Location")]
    [DataContract(IsReference = true)]
    public class Location : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new Location object.
        /// </summary>
        /// <param name="locationID">Initial value of the LocationID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="sequentialNum">Initial value of the SequentialNum property.</param>
        public static Location CreateLocation(int locationID, string name, int type, int sequentialNum)
        {
            // Assigns only the non-nullable columns, so ParentID, X and Y stay null.
            Location location = new Location();
            location.LocationID = locationID;
            location.Name = name;
            location.Type = type;
            location.SequentialNum = sequentialNum;
            return location;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int LocationID
        {
            get { return _LocationID; }
            set
            {
                // LocationID is the entity key, so it reports a change only when the value
                // actually differs. Assigning the current key again does nothing.
                if (_LocationID != value)
                {
                    ReportPropertyChanging("LocationID");
                    _LocationID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LocationID");
                }
            }
        }
        private int _LocationID;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                ReportPropertyChanging("Name");
                // The false argument makes SetValidValue reject null, which matches the
                // non-nullable Name column.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? ParentID
        {
            // Null marks a top-level location. GetSequential groups siblings by this value.
            get { return _ParentID; }
            set
            {
                ReportPropertyChanging("ParentID");
                _ParentID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ParentID");
            }
        }
        private int? _ParentID;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Type
        {
            // Holds the location kind as an int. Device sets it to LocationType.Device after
            // deserializing an unsaved instance.
            get { return _Type; }
            set
            {
                ReportPropertyChanging("Type");
                _Type = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Type");
            }
        }
        private int _Type;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int SequentialNum
        {
            // SetSequentialNum fills this with the next number among siblings that share the same
            // ParentID.
            get { return _SequentialNum; }
            set
            {
                ReportPropertyChanging("SequentialNum");
                _SequentialNum = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SequentialNum");
            }
        }
        private int _SequentialNum;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public double? X
        {
            get { return _X; }
            set
            {
                ReportPropertyChanging("X");
                _X = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("X");
            }
        }
        private double? _X;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public double? Y
        {
            get { return _Y; }
            set
            {
                ReportPropertyChanging("Y");
                _Y = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Y");
            }
        }
        private double? _Y;

        #endregion

        #region Navigation Properties

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Address_Location", "Address")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public Address Address
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("ObnoLix.FK_Address_Location", "Address").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("ObnoLix.FK_Address_Location", "Address").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Address> AddressReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("ObnoLix.FK_Address_Location", "Address");
            }
            set
            {
                // A null argument is ignored rather than clearing the association.
                // PictureReference, Ports and Alarms follow the same rule.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Address>("ObnoLix.FK_Address_Location", "Address", value);
                }
            }
        }

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Location_Picture", "Picture")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public Picture Picture
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Picture>("ObnoLix.FK_Location_Picture", "Picture").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Picture>("ObnoLix.FK_Location_Picture", "Picture").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Picture> PictureReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Picture>("ObnoLix.FK_Location_Picture", "Picture");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Picture>("ObnoLix.FK_Location_Picture", "Picture", value);
                }
            }
        }

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Port_Location", "Port")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public EntityCollection<Port> Ports
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Port>("ObnoLix.FK_Port_Location", "Port");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Port>("ObnoLix.FK_Port_Location", "Port", value);
                }
            }
        }

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_Location", "Alarm")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Location", "Alarm");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Location", "Alarm", value);
                }
            }
        }

        #endregion

        private DateTime m_timestamp;
        /// <summary>
        /// Starts as an empty list so AddChild works on a new instance. It is in-memory state,
        /// separate from the ParentID column.
        /// </summary>
        private List<Location> m_children = new List<Location>();
        /// <summary>
        /// Initializes the timestamp of the model
        /// </summary>
        public Location()
        {
            // Timestamp marks creation time in UTC. OnDeserialized replaces it when an instance is
            // received.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        // Properties

        /// <summary>
        /// Set/Get Location Parent
        /// </summary>
        [DataMember]
        public Location Parent { get; set; }

        /// <summary>
        /// Set/Get Childs
        /// </summary>
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public List<Location> Children
        {
            set { m_children = value; }
            get { return m_children; }
        }

        /// <summary>
        /// Adds a child Location to the children collection.
        /// </summary>
        /// <param name="newChild">New Child Location</param>
        public void AddChild(Location newChild)
        {
            // Appends without checking for duplicates or null, and does not set the child's Parent
            // or ParentID. Those links are made separately.
            m_children.Add(newChild);
        }

        [DataMember]
        public DateTime Timestamp
        {
            set { m_timestamp = value; }
            get { return m_timestamp; }
        }

        /// <summary>
        /// Called after the model is deserialized and fills up the Timestamp field.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Any serialized Timestamp value is overwritten with the current UTC time. After
            // transfer, it tells when the object arrived rather than when it was built.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        public static void CheckEntityExist(WebEntities context, int entityId)
        {
            object obj;
            // Throws InvalidOperationException instead of returning false, so callers can use this
            // as a guard before work that needs the location to exist.
            if (!context.TryGetObjectByKey(BuildEntityKey(entityId), out obj))
            {
                throw new InvalidOperationException(String.Format(
                    PropertiesHelper.Resources.Exceptions.ExceptionsResources.Location_NotExists, entityId));
            }
        }

        internal static EntityKey BuildEntityKey(int locationID)
        {
            // The key names the Locations entity set and its LocationID member, so it can resolve
            // a Device or any other subtype stored in that set.
            return WebEntities.BuildEntityKey(locationID, "WebEntities.Locations", "LocationID");
        }

        internal static Location GetLocationById(int locationId, WebEntities context)
        {
            object obj;
            EntityKey key = BuildEntityKey(locationId);
            if (!context.TryGetObjectByKey(key, out obj))
            {
                throw new InvalidOperationException(String.Format(
                    PropertiesHelper.Resources.Exceptions.ExceptionsResources.Location_NotExists, locationId));
            }
            // Returns whatever type the context materialized, such as a Device, typed here as
            // Location. A missing id throws rather than returning null.
            return (Location)obj;
        }

        internal static int GetSequential(WebEntities context, int? parentId)
        {
            // Counts siblings first because Max over no rows cannot produce an int; with no
            // siblings, numbering starts at 1. The first clause matches top-level locations when
            // parentId is null, and the second matches children of the given parent.
            if (context.Locations.Count(l => (parentId == null && l.ParentID == null) || l.ParentID == parentId) == 0)
            {
                return 1;
            }
            // Otherwise the number is one past the largest among siblings, not one past the count.
            // For example, siblings numbered 1, 2 and 5 give 6.
            return 1 + (context.Locations.Where(l => (parentId == null && l.ParentID == null) || l.ParentID == parentId).Max(l1 => l1.SequentialNum));
        }

        internal int GetSequential(WebEntities context)
        {
            // Uses this instance's ParentID, so ParentID must be set before numbering for the
            // number to come from the right siblings.
            return Location.GetSequential(context, this.ParentID);
        }

        internal void SetSequentialNum(WebEntities context)
        {
            this.SequentialNum = GetSequential(context);
        }

        internal void RefreshPortsStates(WebEntities context, bool isPreloaded = false)
        {
            foreach (Port port in this.Ports)
            {
                // Refreshes each port in the Ports collection, passing isPreloaded through
                // unchanged.
                port.RefreshState(context, isPreloaded);
            }
        }
    }
}
