/*
 * Entity Framework entity for a dashboard alarm row: a key, a message, a creation date, an integer
 * send status and an optional parameters string. The factory builds an instance with every
 * required column set. Each setter reports the change to the change tracker around the store, so
 * the owning context picks up edits. No relationships or extra logic are defined on this type.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Web.Services;
using System.Data.Objects.SqlClient;

namespace ObnoLix
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="DashboardAlarm")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DashboardAlarm : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DashboardAlarm object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="message">Initial value of Message.</param>
        /// <param name="createDate">Initial value of CreateDate.</param>
        /// <param name="sendStatus">Initial value of SendStatus.</param>
        public static DashboardAlarm CreateDashboardAlarm(global::System.Int32 id, global::System.String message, global::System.DateTime createDate, global::System.Int32 sendStatus)
        {
            // Values pass through the property setters, so a null message throws here, at
            // construction, rather than later. Parameters is left null.
            DashboardAlarm dashboardAlarm = new DashboardAlarm();
            dashboardAlarm.Id = id;
            dashboardAlarm.Message = message;
            dashboardAlarm.CreateDate = createDate;
            dashboardAlarm.SendStatus = sendStatus;
            return dashboardAlarm;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the key value the entity already holds does nothing, so no change is
                // reported for an unchanged key.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
        	    }
            }
        }
        private global::System.Int32 _Id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Message
        {
            get
            {
                return _Message;
            }
            set
            {
                this.ReportPropertyChanging("Message");
                // With false, SetValidValue throws a ConstraintException on a null Message. An
                // empty string still passes.
                _Message = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Message");
            }
        }
        private global::System.String _Message;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                this.ReportPropertyChanging("CreateDate");
                // CreateDate is stored exactly as given. Unlike the timestamp on Dashboard, the
                // setter does no UTC conversion and keeps whatever DateTimeKind the caller
                // supplies.
                _CreateDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CreateDate");
            }
        }
        private global::System.DateTime _CreateDate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 SendStatus
        {
            get
            {
                return _SendStatus;
            }
            set
            {
                this.ReportPropertyChanging("SendStatus");
                // SendStatus is a plain integer and the setter accepts any value. The meaning of
                // each code is left to the code that reads and writes it.
                _SendStatus = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SendStatus");
            }
        }
        private global::System.Int32 _SendStatus;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                this.ReportPropertyChanging("Parameters");
                // Passing true allows null, matching IsNullable=true on the attribute.
                _Parameters = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Parameters");
            }
        }
        private global::System.String _Parameters;

        #endregion
    
        /// <summary>
        /// No defaults are set here. The required columns keep their type defaults (Id 0, Message
        /// null, CreateDate DateTime.MinValue, SendStatus 0) until the factory or a caller assigns
        /// them.
        /// </summary>
        public DashboardAlarm()
            : base()
        {
        }
    }
    
    #endregion
    
}
