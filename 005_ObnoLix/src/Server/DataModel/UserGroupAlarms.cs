/*
 * Maps an Entity Framework entity named UserGroupAlarms with key Id, a CategoryId and a PermGroup
 * reached through the FK_UserGroupAlarms_PermGroup relationship. Scalar setters wrap each write in
 * ReportPropertyChanging and ReportPropertyChanged so the object context can track modifications.
 * The navigation properties hold no fields and go through the RelationshipManager.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "UserGroupAlarms")]
    [DataContract(IsReference = true)]
    [Serializable()]
    public class UserGroupAlarms : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Sets only the required non-nullable scalars; PermGroup must be assigned separately.
        /// </summary>
        public static UserGroupAlarms CreateUserGroupAlarms(int id, int categoryId)
        {
            return new UserGroupAlarms
            {
                Id = id,
                CategoryId = categoryId
            };
        }

        #endregion

        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Skips change notification when the key is set to its current value.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public int CategoryId
        {
            get
            {
                return _CategoryId;
            }
            set
            {
                // Unlike Id, reports a change on every set, even when the value is unchanged.
                ReportPropertyChanging("CategoryId");
                _CategoryId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CategoryId");
            }
        }
        private int _CategoryId;

        #endregion

        #region Navigation Properties

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_UserGroupAlarms_PermGroup", "PermGroup")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        public PermGroup PermGroup
        {
            get
            {
                // Returns the reference's Value, which is null when the related PermGroup is not
                // set or not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember()]
        public EntityReference<PermGroup> PermGroupReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup", value);
                }
            }
        }

        #endregion
    }
}
