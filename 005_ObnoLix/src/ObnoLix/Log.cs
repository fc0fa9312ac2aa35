/*
 * Entity Framework entity for one activity log row. Each scalar setter reports the change to the
 * entity's change tracking before and after storing the value. The User reference goes through the
 * FK_Log_User relationship.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// One entry of the activity log (LogManager.AddLog).
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Log")]
    [DataContract(IsReference = true)]
    public class Log : EntityObject
    {
        /// <summary>
        /// The key reports a change only when the value differs, unlike the other setters, which
        /// report even when the new value is the same.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int LogID
        {
            get { return _LogID; }
            set
            {
                if (_LogID != value)
                {
                    ReportPropertyChanging("LogID");
                    _LogID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LogID");
                }
            }
        }
        private int _LogID;

        /// <summary>
        /// ObnoLix.Category of the entry (User / General)
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Type
        {
            get { return _Type; }
            set
            {
                ReportPropertyChanging("Type");
                _Type = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Type");
            }
        }
        private int _Type;

        /// <summary>
        /// LogCategory of the entry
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
        private int _Category;

        /// <summary>
        /// System.Diagnostics.TraceEventType of the entry
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Severity
        {
            get { return _Severity; }
            set
            {
                ReportPropertyChanging("Severity");
                _Severity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Severity");
            }
        }
        private int _Severity;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Message
        {
            get { return _Message; }
            set
            {
                ReportPropertyChanging("Message");
                // The false argument makes Message non-nullable, so assigning null throws.
                _Message = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Message");
            }
        }
        private string _Message;

        /// <summary>
        /// LogManager.AddLog sets this from DateTime.Now, so it holds local time.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public DateTime Timestamp
        {
            get { return _Timestamp; }
            set
            {
                ReportPropertyChanging("Timestamp");
                _Timestamp = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Timestamp");
            }
        }
        private DateTime _Timestamp;

        /// <summary>
        /// Navigation to the user who made the entry; it is hidden from XML and SOAP serialization
        /// but kept as a data member.
        /// </summary>
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Log_User", "User")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public User User
        {
            get
            {
                // Reading or setting Value reads or replaces the single related User through the
                // relationship manager; it is null when no user is related.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_Log_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_Log_User", "User").Value = value;
            }
        }

        /// <summary>
        /// Looks the entry up by key in the given context and returns null when no entry has that
        /// id.
        /// </summary>
        internal static Log GetLog(int id, WebEntities context)
        {
            return context.Logs.FirstOrDefault(l => l.LogID == id);
        }
    }
}
