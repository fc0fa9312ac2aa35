/*
 * Entity Framework entity for a stored picture. It holds a key ID, a required Image byte array,
 * optional FileName and Description text, and the Location entities linked through
 * FK_Location_Picture. Each mapped setter calls the partial Changing hook, ReportPropertyChanging,
 * the validating assignment, ReportPropertyChanged and then the partial Changed hook, in that
 * order, so that change tracking records the edit. IsUsed and Timestamp carry no EDM scalar
 * attribute, so they travel only through data contract serialization. Timestamp is overwritten
 * with the current UTC time whenever an instance is deserialized.
 */
namespace ObnoLix {
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Picture")]
    public partial class Picture : EntityObject {
        /// <summary>
        /// A plain field with no EdmScalarProperty attribute, so assigning it raises no change
        /// notification; DataMember still includes it in serialized payloads.
        /// </summary>
        [DataMemberAttribute()]
        public bool IsUsed;
        
        /// <summary>
        /// Create a new Picture object.
        /// </summary>
        /// <param name="id">Initial value of ID.</param>
        /// <param name="image">Initial value of Image.</param>
        public static Picture CreatePicture(global::System.Int32 id, global::System.Byte[] image) {
            // Only the key and the non-nullable Image are set; FileName and Description stay null
            // and Timestamp keeps its default until deserialization.
            Picture picture = new Picture();
            picture.ID = id;
            picture.Image = image;
            return picture;
        }
        /// <summary>
        /// There are no comments for Property ID in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ID {
            get {
                return _ID;
            }
            set {
                // Assigning the value the key already holds returns early, so no change is
                // reported for the entity key and neither hook runs.
                if (_ID != value) {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private global::System.Int32 _ID;
        partial void OnIDChanging(global::System.Int32 value);
        partial void OnIDChanged();
        /// <summary>
        /// There are no comments for Property Image in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte[] Image {
            get {
                return StructuralObject.GetValidValue(_Image);
            }
            set {
                OnImageChanging(value);
                ReportPropertyChanging("Image");
                // Passing false marks Image as non-nullable, so SetValidValue rejects a null array
                // instead of storing it.
                _Image = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Image");
                OnImageChanged();
            }
        }
        private global::System.Byte[] _Image;
        partial void OnImageChanging(global::System.Byte[] value);
        partial void OnImageChanged();
        /// <summary>
        /// There are no comments for Property FileName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String FileName {
            get {
                return _FileName;
            }
            set {
                OnFileNameChanging(value);
                ReportPropertyChanging("FileName");
                // Passing true allows null, matching the nullable column declared in the
                // attribute.
                _FileName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FileName");
                OnFileNameChanged();
            }
        }
        private global::System.String _FileName;
        partial void OnFileNameChanging(global::System.String value);
        partial void OnFileNameChanged();
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Description {
            get {
                return _Description;
            }
            set {
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private global::System.String _Description;
        partial void OnDescriptionChanging(global::System.String value);
        partial void OnDescriptionChanged();
        /// <summary>
        /// There are no comments for ObnoLix.FK_Location_Picture in the schema.
        /// </summary>
        /// <summary>
        /// There are no comments for Locations in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Location_Picture", "Location")]
        public EntityCollection<Location> Locations {
            get {
                // The collection is fetched from the relationship manager on every read rather
                // than cached in a field of this class.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Location>("ObnoLix.FK_Location_Picture", "Location");
            }
            set {
                // A null assignment is silently ignored, so the existing related collection stays
                // in place.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Location>("ObnoLix.FK_Location_Picture", "Location", value);
                }
            }
        }
        /// <summary>
        /// No constructor sets this field, so a picture built locally holds DateTime.MinValue until
        /// a value is assigned or the object is deserialized.
        /// </summary>
        private DateTime m_timestamp;

        [DataMemberAttribute]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
        /// <summary>
        /// Runs after the data contract members have been filled in, so it sees the incoming
        /// Timestamp and replaces it.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Whatever Timestamp the sender serialized is discarded; a picture received at 12:00
            // UTC reads 12:00 UTC here regardless of its sent value.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }
    }
}
