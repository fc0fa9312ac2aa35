namespace ObnoLix {
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// There are no comments for ObnoLix.Permission in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Permission")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Permission : EntityObject {
        /// <summary>
        /// Create a new Permission object.
        /// </summary>
        /// <param name="treeID">Initial value of TreeID.</param>
        public static Permission CreatePermission(global::System.Int32 treeID) {
            // Only the key is required here. Name may stay null, and parent, children and groups
            // start empty.
            Permission permission = new Permission();
            permission.TreeID = treeID;
            return permission;
        }
        /// <summary>
        /// There are no comments for Property TreeID in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 TreeID {
            get {
                return _TreeID;
            }
            set {
                // Assigning the current value does nothing, so no notifications fire. TreeID is
                // the entity key, and Entity Framework refuses a real change to it once the object
                // is tracked.
                if (_TreeID != value) {
                    OnTreeIDChanging(value);
                    // Changing is reported before the field is written and Changed after it, so
                    // the change tracker sees the value on both sides of the write.
                    ReportPropertyChanging("TreeID");
                    _TreeID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TreeID");
                    OnTreeIDChanged();
                }
            }
        }
        private global::System.Int32 _TreeID;
        partial void OnTreeIDChanging(global::System.Int32 value);
        partial void OnTreeIDChanged();
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Name {
            get {
                return _Name;
            }
            set {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                // The true argument allows null, matching IsNullable=true on the attribute.
                _Name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
        /// <summary>
        /// There are no comments for ObnoLix.FK_PermTree_PermTree in the schema.
        /// </summary>
        /// <summary>
        /// There are no comments for Children in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PermTree_PermTree", "PermTree1")]
        public EntityCollection<Permission> Children {
            get {
                // Children and Parent are the two ends of the self-referencing
                // FK_PermTree_PermTree association. "PermTree1" is the child end and "PermTree"
                // the parent end, and both role names must match the model exactly.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree1");
            }
            set {
                // A null assignment is ignored, so setting Children to null leaves the current
                // collection in place.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree1", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Parent in the schema.
        /// </summary>
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PermTree_PermTree", "PermTree")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        public Permission Parent {
            get {
                // Null for a node with no parent, or when the parent has not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Parent in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Permission> ParentReference {
            get {
                // Exposes the reference itself, so callers can check IsLoaded or call Load before
                // reading Parent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Permission>("ObnoLix.FK_PermTree_PermTree", "PermTree", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for ObnoLix.PermGroupNodes in the schema.
        /// </summary>
        /// <summary>
        /// There are no comments for PermGroup in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "PermGroupNodes", "PermGroup")]
        public EntityCollection<PermGroup> PermGroup {
            get {
                // Groups reached through the PermGroupNodes association by its "PermGroup" role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PermGroup>("ObnoLix.PermGroupNodes", "PermGroup");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PermGroup>("ObnoLix.PermGroupNodes", "PermGroup", value);
                }
            }
        }
    }
}
