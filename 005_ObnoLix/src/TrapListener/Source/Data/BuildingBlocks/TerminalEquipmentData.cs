/*
 * Defines the TerminalEquipmentData entity, which records identifying data for a piece of terminal
 * equipment: its SNMP name, contact, description and location, plus IP and MAC strings, keyed by
 * Id. It is linked to many Port entities through the FK_Port_TerminalEquipmentData relationship.
 * Each scalar setter wraps the assignment in ReportPropertyChanging and ReportPropertyChanged so
 * the Entity Framework context can track the edit, and the Ports collection is read and
 * initialized through the entity's RelationshipManager.
 */
namespace ObnoLix
{
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects.DataClasses;
    using System.Data.Objects;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using ObnoLix;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "TerminalEquipmentData")]
    [DataContract(IsReference = true)]
    public class TerminalEquipmentData : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new TerminalEquipmentData object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static TerminalEquipmentData CreateTerminalEquipmentData(int id)
        {
            // Only the key is set; every string property starts as null, and Ports starts with no
            // related ports until ports are added or loaded.
            TerminalEquipmentData terminalEquipmentData = new TerminalEquipmentData();
            terminalEquipmentData.Id = id;
            return terminalEquipmentData;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// Id is the entity key and cannot be null.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the current Id raises no notifications, so an unchanged key does not
                // mark the entity modified.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string SnmpName
        {
            get
            {
                return _SnmpName;
            }
            set
            {
                this.ReportPropertyChanging("SnmpName");
                // The true flag lets SnmpName be null; this setter reports a change even when the
                // same value is assigned again.
                this._SnmpName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SnmpName");
            }
        }
        private string _SnmpName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string SnmpContact
        {
            get
            {
                return _SnmpContact;
            }
            set
            {
                this.ReportPropertyChanging("SnmpContact");
                // SnmpContact, like the other SNMP fields, is stored as given, with no format
                // check in this class.
                this._SnmpContact = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SnmpContact");
            }
        }
        private string _SnmpContact;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string SnmpDesc
        {
            get
            {
                return _SnmpDesc;
            }
            set
            {
                this.ReportPropertyChanging("SnmpDesc");
                // SnmpDesc accepts null, like every string property here.
                this._SnmpDesc = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SnmpDesc");
            }
        }
        private string _SnmpDesc;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string SnmpLocation
        {
            get
            {
                return _SnmpLocation;
            }
            set
            {
                this.ReportPropertyChanging("SnmpLocation");
                // SnmpLocation is a nullable free-text column, set the same way as the other SNMP
                // fields.
                this._SnmpLocation = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SnmpLocation");
            }
        }
        private string _SnmpLocation;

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
                this.ReportPropertyChanging("IP");
                // IP is kept as plain text and is not parsed or validated here, so any string,
                // including an empty one, is accepted.
                this._IP = StructuralObject.SetValidValue(value, true);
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
                // MAC is also stored verbatim; any normalization of case or separators would have
                // to happen before assignment.
                this._MAC = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MAC");
            }
        }
        private string _MAC;

        #endregion

        #region Navigation Properties

        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Port_TerminalEquipmentData", "Port")]
        [DataMember()]
        public EntityCollection<Port> Ports
        {
            get
            {
                // Returns the EntityCollection for the relationship, so adding or removing ports
                // in it changes which ports are linked to this equipment once the context saves.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ObnoLix.Port>("ObnoLix.FK_Port_TerminalEquipmentData", "Port");
            }
            set
            {
                // A null assignment is ignored; a non-null collection is bound to this entity
                // through InitializeRelatedCollection.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ObnoLix.Port>("ObnoLix.FK_Port_TerminalEquipmentData", "Port", value);
                }
            }
        }

        #endregion
    }
}
