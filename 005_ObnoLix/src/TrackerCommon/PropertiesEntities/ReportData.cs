/*
 * Entity Framework entity for a block of report data. It holds a key ReportDataID, a nullable Data
 * byte array and a reference to its GeneratedReport through FK_ReportData_GeneratedReport. Scalar
 * setters call the partial hooks and the change tracking reports around each assignment. An
 * unmapped Timestamp is set to the current UTC time both by the constructor and after
 * deserialization, so every instance carries the time it was materialised in this process.
 */
namespace ObnoLix {
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// There are no comments for ReportData in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="ReportData")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ReportData : EntityObject {
        /// <summary>
        /// Create a new ReportData object.
        /// </summary>
        /// <param name="reportDataID">Initial value of ReportDataID.</param>
        public static ReportData CreateReportData(global::System.Int32 reportDataID) {
            // The constructor runs here, so a report created through the factory already has its
            // Timestamp set.
            ReportData reportData = new ReportData();
            reportData.ReportDataID = reportDataID;
            return reportData;
        }
        /// <summary>
        /// There are no comments for Property ReportDataID in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ReportDataID {
            get {
                return _ReportDataID;
            }
            set {
                // Reassigning the current key is a no-op, so no key change is reported.
                if (_ReportDataID != value) {
                    OnReportDataIDChanging(value);
                    ReportPropertyChanging("ReportDataID");
                    _ReportDataID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ReportDataID");
                    OnReportDataIDChanged();
                }
            }
        }
        private global::System.Int32 _ReportDataID;
        partial void OnReportDataIDChanging(global::System.Int32 value);
        partial void OnReportDataIDChanged();
        /// <summary>
        /// There are no comments for Property Data in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Byte[] Data {
            get {
                return StructuralObject.GetValidValue(_Data);
            }
            set {
                OnDataChanging(value);
                ReportPropertyChanging("Data");
                // Passing true permits null, so a ReportData may exist with no payload.
                _Data = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Data");
                OnDataChanged();
            }
        }
        private global::System.Byte[] _Data;
        partial void OnDataChanging(global::System.Byte[] value);
        partial void OnDataChanged();
        /// <summary>
        /// There are no comments for ObnoLix.FK_ReportData_GeneratedReport in the schema.
        /// </summary>
        /// <summary>
        /// There are no comments for GeneratedReport in the schema.
        /// </summary>
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ReportData_GeneratedReport", "GeneratedReport")]
        [XmlIgnoreAttribute()]
        [DataMemberAttribute()]
        public GeneratedReport GeneratedReport {
            get {
                // Reads the Value of the same EntityReference that GeneratedReportReference
                // exposes, so the two properties always reflect one relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<GeneratedReport>("ObnoLix.FK_ReportData_GeneratedReport", "GeneratedReport").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<GeneratedReport>("ObnoLix.FK_ReportData_GeneratedReport", "GeneratedReport").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for GeneratedReport in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<GeneratedReport> GeneratedReportReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<GeneratedReport>("ObnoLix.FK_ReportData_GeneratedReport", "GeneratedReport");
            }
            set {
                // A null reference is ignored and the current EntityReference is left as it was.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<GeneratedReport>("ObnoLix.FK_ReportData_GeneratedReport", "GeneratedReport", value);
                }
            }
        }

        #region timestamp for db sync
        /// <summary>
        /// Timestamp has no EdmScalarProperty attribute, so it is not tracked as a mapped column;
        /// DataMember still sends it with the entity.
        /// </summary>
        [DataMemberAttribute]
        public System.DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        DateTime m_timestamp;

        /// <summary>
        /// Covers instances created in code, such as those from CreateReportData.
        /// </summary>
        public ReportData()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }
        /// <summary>
        /// DataContractSerializer does not call constructors, so this hook is what gives
        /// deserialized instances a fresh Timestamp.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Overwrites the serialized value; the receiver keeps its own local UTC time and drops
            // the sender's.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }
        #endregion
    }
}
