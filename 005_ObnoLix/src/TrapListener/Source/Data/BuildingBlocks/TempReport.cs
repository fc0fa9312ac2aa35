/*
 * Defines the TempReport entity, which stores a scanner report as text keyed by ReportID and
 * linked to a Scanner and a ScannerPort. The Report text is written by SerializeReport, which
 * binary-serializes a ScannerReport and Base64-encodes it; DeserializeReport reverses that, so the
 * two must be used as a pair. DeleteReports opens its own context and removes every TempReport
 * whose ScannerPort has the given ID. Setters report changes before and after assignment so the
 * Entity Framework context tracks them, and the reference properties read and write through the
 * entity's RelationshipManager.
 */
namespace ObnoLix
{
    using System;
    using System.ComponentModel;
    using System.Data.EntityClient;
    using System.Data.Objects.DataClasses;
    using System.Data.Objects;
    using System.Linq;
    using ObnoLix;
    using System.Data.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "TempReport")]
    [DataContract(IsReference = true)]
    public class TempReport : EntityObject
    {
        #region Static Methods

        /// <summary>
        /// Deserialize scanner report
        /// </summary>
        /// <param name="report">serialized scanner report</param>
        internal static ScannerReport DeserializeReport(string report)
        {
            // Convert.FromBase64String throws FormatException on malformed text, so the input must
            // be a string produced by SerializeReport.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(report));
            // A MemoryStream built over a byte array already starts at position 0, so reading
            // begins at the first byte.
            ms.Position = 0;
            BinaryFormatter bf = new BinaryFormatter();
            // The cast throws InvalidCastException if the stream holds an object that is not a
            // ScannerReport.
            return (ScannerReport)bf.Deserialize(ms);
        }

        /// <summary>
        /// Delete temporary scanner report
        /// </summary>
        /// <param name="portID">port ID</param>
        internal static void DeleteReports(int portID)
        {
            // The wrapper is disposed when the using block ends, so the deletes must be saved
            // inside it.
            using (var context = new WebEntityWrapper())
            {
                var webEntities = context.Context;

                // The query is deferred and runs when the foreach enumerates it; it matches
                // through the related ScannerPort's key, not through a column on TempReport.
                var reports = from r in webEntities.TempReports
                              where r.ScannerPort.ScannerPortID == portID
                              select r;

                foreach (var report in reports)
                {
                    // DeleteObject only marks each entity as deleted in the context; no rows are
                    // removed until SaveChanges below, and when nothing matches, that call has
                    // nothing to write.
                    webEntities.DeleteObject(report);
                }
                webEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Serialize scanner report
        /// </summary>
        /// <param name="report">scanner report</param>
        internal static string SerializeReport(ScannerReport report)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream s = new MemoryStream();
            // Serialize throws SerializationException if ScannerReport or anything it references
            // is not marked serializable.
            bf.Serialize(s, report); 

            // Wrapping the bytes in System.Data.Linq.Binary and calling ToArray gives back the
            // same bytes as s.ToArray().
            var binary = new Binary(s.ToArray());
            byte[] byteArray = binary.ToArray();
            // This Base64 string is the form stored in Report and read back by DeserializeReport.
            return Convert.ToBase64String(byteArray);
        }

        #endregion

        #region Factory Method
        /// <summary>
        /// Create a new TempReport object.
        /// </summary>
        /// <param name="reportID">Initial value of the ReportID property.</param>
        public static TempReport CreateTempReport(int reportID)
        {
            // Only the key is set; Report, Scanner and ScannerPort are left empty until assigned.
            TempReport tempReport = new TempReport();
            tempReport.ReportID = reportID;
            return tempReport;
        }
        #endregion

        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable=false)]
        [DataMemberAttribute()]
        public int ReportID
        {
            get
            {
                return _ReportID;
            }
            set
            {
                // An assignment of the current value raises no change notifications and leaves the
                // entity unmodified.
                if (_ReportID != value)
                {
                    this.ReportPropertyChanging("ReportID");
                    this._ReportID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ReportID");
                }
            }
        }
        private int _ReportID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Report
        {
            get
            {
                return _Report;
            }
            set
            {
                this.ReportPropertyChanging("Report");
                // The true flag lets Report be null; unlike ReportID, this setter reports a change
                // even when the value is the same.
                this._Report = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Report");
            }
        }
        private string _Report;

        #endregion

        #region Navigation Properties

        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_TempReport_Scanner", "Scanner")]
        [DataMember()]
        public ObnoLix.Scanner Scanner
        {
            get
            {
                // Returns the Value of the FK_TempReport_Scanner reference, which is null when no
                // Scanner is attached through that relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.Scanner>("ObnoLix.FK_TempReport_Scanner", "Scanner").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.Scanner>("ObnoLix.FK_TempReport_Scanner", "Scanner").Value = value;
            }
        }
        /// <summary>
        /// Returns the EntityReference object for this relationship that contains a reference to the related End.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ObnoLix.Scanner> ScannerReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.Scanner>("ObnoLix.FK_TempReport_Scanner", "Scanner");
            }
            set
            {
                // A null assignment is ignored; a non-null reference is bound to this entity's
                // relationship through InitializeRelatedReference.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ObnoLix.Scanner>("ObnoLix.FK_TempReport_Scanner", "Scanner", value);
                }
            }
        }
    
        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_TempReport_ScannerPort", "ScannerPort")]
        [DataMember()]
        public ObnoLix.ScannerPort ScannerPort
        {
            get
            {
                // Works the same way as Scanner, but through the FK_TempReport_ScannerPort
                // relationship, which DeleteReports filters on.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_TempReport_ScannerPort", "ScannerPort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_TempReport_ScannerPort", "ScannerPort").Value = value;
            }
        }
        /// <summary>
        /// Returns the EntityReference object for this relationship that contains a reference to the related End.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ObnoLix.ScannerPort> ScannerPortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_TempReport_ScannerPort", "ScannerPort");
            }
            set
            {
                // A null assignment is ignored, as with ScannerReference.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_TempReport_ScannerPort", "ScannerPort", value);
                }
            }
        }

        #endregion
    }
}
