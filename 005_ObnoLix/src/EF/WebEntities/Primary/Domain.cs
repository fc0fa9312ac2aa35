/*
 * Represents a domain entity keyed by an integer ID, with a required name, and exposes the users
 * that belong to it through the FK_User_Domain association. Setters report changes to the object
 * context so edits are tracked for saving.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Domain")]
    [DataContract(IsReference = true)]
    public class Domain : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new Domain object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="domainName">Initial value of the DomainName property.</param>
        public static Domain CreateDomain(int id, string domainName)
        {
            // Sets both columns because ID is the key and DomainName cannot be null.
            Domain domain = new Domain();
            domain.ID = id;
            domain.DomainName = domainName;
            return domain;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int ID
        {
            get { return _ID; }
            set
            {
                // ID is the entity key, so it reports a change only when the new value differs
                // from the current one.
                if (_ID != value)
                {
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                }
            }
        }
        private int _ID;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string DomainName
        {
            get { return _DomainName; }
            set
            {
                ReportPropertyChanging("DomainName");
                // False makes SetValidValue reject a null name, in line with IsNullable = false on
                // this column.
                _DomainName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("DomainName");
            }
        }
        private string _DomainName;

        #endregion

        #region Navigation Properties

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_User_Domain", "User")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public EntityCollection<User> Users
        {
            get
            {
                // Returns the related collection held by the relationship manager under the
                // FK_User_Domain association, with User as the target role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User>("ObnoLix.FK_User_Domain", "User");
            }
            set
            {
                // A null argument is ignored. Otherwise the given collection is installed as this
                // domain's related users collection.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User>("ObnoLix.FK_User_Domain", "User", value);
                }
            }
        }

        #endregion
    }
}
