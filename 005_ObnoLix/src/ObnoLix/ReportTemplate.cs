/*
 * Entity Framework entity for a saved report template. Its scalar setters report each change to
 * the change tracker. It also links to a scheduled backup and to the generated reports made from
 * it. GetReportTemplateById looks the template up by entity key, first in the context's object
 * cache and then in the store, and throws when no template has that id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "ReportTemplate")]
    public class ReportTemplate : EntityObject
    {
        /// <summary>
        /// Backing fields, changed only through the properties so that changes are reported.
        /// </summary>
        private int _ReportTemplateID;
        private string _Name;
        private int _Category;
        private string _Filtering;
        private string _Charts;

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int ReportTemplateID
        {
            get { return _ReportTemplateID; }
            set
            {
                // Only the key setter skips reporting when the value is unchanged; the other
                // setters report a change on every assignment.
                if (_ReportTemplateID != value)
                {
                    ReportPropertyChanging("ReportTemplateID");
                    _ReportTemplateID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ReportTemplateID");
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
                // Passing false makes SetValidValue reject null, matching the non-nullable column.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }

        /// <summary>
        /// ReportTemplateCategory of the template
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Category
        {
            get { return _Category; }
            set
            {
                ReportPropertyChanging("Category");
                _Category = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Category");
            }
        }

        /// <summary>
        /// "key=value;" pairs of the report filters
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string Filtering
        {
            get { return _Filtering; }
            set
            {
                ReportPropertyChanging("Filtering");
                // Passing true allows null, matching the nullable column.
                _Filtering = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Filtering");
            }
        }

        /// <summary>
        /// "chart=type;" pairs of the report charts
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string Charts
        {
            get { return _Charts; }
            set
            {
                ReportPropertyChanging("Charts");
                _Charts = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Charts");
            }
        }

        [DataMember]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_ReportTemplate_ScheduledBackup", "ScheduledBackup")]
        [XmlIgnore]
        [SoapIgnore]
        public ScheduledBackup Schedule
        {
            get
            {
                // Read through the relationship manager by association name; the value is null
                // when no schedule is linked or the reference has not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduledBackup>("ObnoLix.FK_ReportTemplate_ScheduledBackup", "ScheduledBackup").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduledBackup>("ObnoLix.FK_ReportTemplate_ScheduledBackup", "ScheduledBackup").Value = value;
            }
        }

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_GeneratedReport_ReportTemplate", "GeneratedReport")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public EntityCollection<GeneratedReport> GeneratedReports
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<GeneratedReport>("ObnoLix.FK_GeneratedReport_ReportTemplate", "GeneratedReport");
            }
            set
            {
                // A null assignment is ignored, so the collection cannot be cleared this way.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<GeneratedReport>("ObnoLix.FK_GeneratedReport_ReportTemplate", "GeneratedReport", value);
                }
            }
        }

        internal static EntityKey BuildEntityKey(int reportTemplateId)
        {
            // Builds a key in the WebEntities.ReportTemplates set with ReportTemplateID as its
            // only member.
            return WebEntities.BuildEntityKey(reportTemplateId, "WebEntities.ReportTemplates", "ReportTemplateID");
        }

        internal static ReportTemplate GetReportTemplateById(int reportTemplateId, WebEntities context)
        {
            object obj;
            EntityKey key = BuildEntityKey(reportTemplateId);
            // An unknown id throws InvalidOperationException with the localized message instead of
            // returning null.
            if (!context.TryGetObjectByKey(key, out obj))
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplateId));
            }
            return (ReportTemplate)obj;
        }
    }
}
