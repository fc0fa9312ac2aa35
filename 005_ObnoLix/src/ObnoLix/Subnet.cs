/*
 * Describes an IP range as an Entity Framework entity: start and last address, community string,
 * retry count, timeout, optional enabled flag and optional name. It also links to `Switch`
 * entities through the `ObnoLix.SwitchSubnets` relationship. Mapped setters report changes to the
 * context and validate through `StructuralObject.SetValidValue`, which rejects null for strings
 * mapped as non-nullable. `Timestamp` is a serialized but unmapped value set to UTC now on
 * construction and after deserialization. `GetSubnet` reads one subnet by key from a context the
 * caller supplies.
 */
using System;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract(IsReference = true), Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Subnet")]
    public class Subnet : EntityObject
    {
        /// <summary>
        /// Backing fields for the mapped properties. `_IsEnabled` is nullable, so a subnet can be
        /// enabled, disabled, or unset.
        /// </summary>
        private int _Id;
        private string _StartIp;
        private string _LastIp;
        private string _Community;
        private int _Retries;
        private int _Timeout;
        private Nullable<bool> _IsEnabled;
        private string _Name;

        /// <summary>
        /// UTC time of construction or deserialization; not stored in the database.
        /// </summary>
        private DateTime m_timestamp;

        #region Factory Method

        /// <summary>
        /// Create a new Subnet object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="startIp">Initial value of the StartIp property.</param>
        /// <param name="lastIp">Initial value of the LastIp property.</param>
        /// <param name="community">Initial value of the Community property.</param>
        /// <param name="retries">Initial value of the Retries property.</param>
        /// <param name="timeout">Initial value of the Timeout property.</param>
        public static Subnet CreateSubnet(int id, string startIp, string lastIp, string community, int retries, int timeout)
        {
            // Sets the six required values; `IsEnabled` and `Name` remain null and no related
            // switches are added.
            Subnet subnet = new Subnet();
            subnet.Id = id;
            subnet.StartIp = startIp;
            subnet.LastIp = lastIp;
            subnet.Community = community;
            subnet.Retries = retries;
            subnet.Timeout = timeout;
            return subnet;
        }

        #endregion
        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the same id is a no-op with no notifications; other setters here
                // notify on every assignment.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string StartIp
        {
            get
            {
                return _StartIp;
            }
            set
            {
                // The address is kept as a string; only null is rejected here, and no format or
                // range check is made.
                ReportPropertyChanging("StartIp");
                _StartIp = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("StartIp");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string LastIp
        {
            get
            {
                return _LastIp;
            }
            set
            {
                // Same rule as `StartIp`: null is rejected, while content and ordering relative to
                // `StartIp` are not checked here.
                ReportPropertyChanging("LastIp");
                _LastIp = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LastIp");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string Community
        {
            get
            {
                return _Community;
            }
            set
            {
                // Mapped non-nullable, so a null community throws.
                ReportPropertyChanging("Community");
                _Community = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Community");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public int Retries
        {
            get
            {
                return _Retries;
            }
            set
            {
                // Any int is accepted, including zero or negative values.
                ReportPropertyChanging("Retries");
                _Retries = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Retries");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public int Timeout
        {
            get
            {
                return _Timeout;
            }
            set
            {
                // Any int is accepted; no unit or range is enforced here.
                ReportPropertyChanging("Timeout");
                _Timeout = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Timeout");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<bool> IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Null is a valid third state here, distinct from `false`.
                ReportPropertyChanging("IsEnabled");
                _IsEnabled = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                // Nullable; null and empty names are both accepted.
                _Name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Name");
            }
        }

        #endregion
        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [EdmRelationshipNavigationProperty("ObnoLix", "SwitchSubnets", "Switch")]
        public EntityCollection<Switch> Switches
        {
            get
            {
                // Returns the related-collection object that the relationship manager tracks for
                // this subnet. It is excluded from XML and SOAP serialization but still included
                // in data-contract serialization.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Switch>("ObnoLix.SwitchSubnets", "Switch");
            }
            set
            {
                // A null assignment is ignored; a non-null collection is handed to
                // `InitializeRelatedCollection` rather than assigned to a field.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Switch>("ObnoLix.SwitchSubnets", "Switch", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// Has no `EdmScalarProperty` attribute, so it is serialized but never persisted.
        /// </summary>
        [DataMember()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// Stamps the current UTC time.
        /// </summary>
        public Subnet() { m_timestamp = DateTime.Now.ToUniversalTime(); }

        /// <summary>
        /// Overwrites any `Timestamp` received during deserialization with the time deserialization
        /// completed.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) { m_timestamp = DateTime.Now.ToUniversalTime(); }

        #region Static Methods
        /// <summary>
        /// Returns the subnet with the given id from the supplied context, or null when none
        /// exists.
        /// </summary>
        internal static Subnet GetSubnet(int id, WebEntities context)
        {
            return context.Subnets.FirstOrDefault(l => l.Id == id);
        }
        #endregion
    }
}
