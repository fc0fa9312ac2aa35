/*
 * Represents a generated report as an Entity Framework entity exposed over WCF. A key, a required
 * name and a creation date are mapped columns, while the report's template and its data are
 * reached through two relationships held by the entity's RelationshipManager. Each relationship is
 * exposed twice, as the related object and as its EntityReference, and both forms use the same
 * relationship and role names, so they read the same reference. GetGeneratedReportById is the
 * lookup path: it builds the entity key through BuildEntityKey and resolves it against a context,
 * throwing when no report matches. Timestamp is not mapped and is reset to the current UTC time on
 * construction and after deserialization.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Data;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix 
{ 
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "GeneratedReport")]
    public class GeneratedReport : EntityObject
    {
        private int _GeneratedReportID;
        private string _Name;
        private DateTime _CreationDate;
        private DateTime m_timestamp;

        /// <summary>
        /// Sets the three non-nullable members and leaves both relationships unset.
        /// </summary>
        public static GeneratedReport CreateGeneratedReport(int generatedReportID, string name, DateTime creationDate)
        {
            return new GeneratedReport() { GeneratedReportID = generatedReportID, Name = name, CreationDate = creationDate };
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int GeneratedReportID
        {
            get { return _GeneratedReportID; }
            set
            {
                if (_GeneratedReportID != value)
                {
                    ReportPropertyChanging("GeneratedReportID");
                    _GeneratedReportID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GeneratedReportID");
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                ReportPropertyChanging("Name");
                // The false argument makes a null name fail with an exception, matching IsNullable
                // = false on the column.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public DateTime CreationDate
        {
            get { return _CreationDate; }
            set
            {
                ReportPropertyChanging("CreationDate");
                _CreationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CreationDate");
            }
        }

        /// <summary>
        /// Sent in the data contract but excluded from XML and SOAP serialization; reading and
        /// writing go through the relationship's EntityReference Value.
        /// </summary>
        [DataMember]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_GeneratedReport_ReportTemplate", "ReportTemplate")]
        [XmlIgnore]
        [SoapIgnore]
        public ReportTemplate ReportTemplate
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportTemplate>("ObnoLix.FK_GeneratedReport_ReportTemplate", "ReportTemplate").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportTemplate>("ObnoLix.FK_GeneratedReport_ReportTemplate", "ReportTemplate").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<ReportTemplate> ReportTemplateReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportTemplate>("ObnoLix.FK_GeneratedReport_ReportTemplate", "ReportTemplate");
            }
            // A null assignment is ignored; a non-null reference, such as one produced by
            // deserialization, is attached to this entity's relationship manager through
            // InitializeRelatedReference.
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ReportTemplate>("ObnoLix.FK_GeneratedReport_ReportTemplate", "ReportTemplate", value);
                }
            }
        }

        /// <summary>
        /// Same pattern as the template, on the relationship that links ReportData to this report.
        /// </summary>
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_ReportData_GeneratedReport", "ReportData")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public ReportData ReportData
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportData>("ObnoLix.FK_ReportData_GeneratedReport", "ReportData").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportData>("ObnoLix.FK_ReportData_GeneratedReport", "ReportData").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<ReportData> ReportDataReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ReportData>("ObnoLix.FK_ReportData_GeneratedReport", "ReportData");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ReportData>("ObnoLix.FK_ReportData_GeneratedReport", "ReportData", value);
                }
            }
        }

        /// <summary>
        /// The key is built in the WebEntities.GeneratedReports set with GeneratedReportID as its
        /// member, so it only resolves to this entity type.
        /// </summary>
        internal static EntityKey BuildEntityKey(int generatedReportId)
        {
            return WebEntities.BuildEntityKey(generatedReportId, "WebEntities.GeneratedReports", "GeneratedReportID");
        }

        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set
            {
                    m_timestamp = value;
            }
        }

        public GeneratedReport()
        {
            //Timestamp equals DateTime.Now converted to UTC
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Constructors do not run during data contract deserialization, so the received Timestamp
        /// is replaced here with the receiver's current UTC time.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            //Timestamp equals DateTime.Now converted to UTC
            m_timestamp = DateTime.Now.ToUniversalTime();
        }
        /// <summary>
        /// Resolves the report by entity key rather than by a query. On a miss it throws
        /// InvalidOperationException with the not-exists message formatted with the id, so callers
        /// never receive null.
        /// </summary>
        internal static GeneratedReport GetGeneratedReportById(int generatedReportId, WebEntities context)
        {
            object obj;
            EntityKey key = BuildEntityKey(generatedReportId);
            // TryGetObjectByKey returns an instance the context already tracks before it goes to
            // the store.
            if (!context.TryGetObjectByKey(key, out obj))
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.Report_NotExists, generatedReportId));
            }
            return (GeneratedReport)obj;
        }
    }
}
