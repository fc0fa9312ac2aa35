/*
 * Entity Framework entity for a dashboard row. It holds a URL, an update period, a configuration
 * timestamp, an optional authorization flag and an optional virtual path, and links one-to-many to
 * DashboardGraph entities through the FK_DashboardGraph_Dashboard association. Each mapped setter
 * reports the change to the change tracker before and after storing the value, so the owning
 * context sees edits made through these properties. An unmapped Timestamp sits beside the mapped
 * columns. It is serialized as a data member and stamped with the current UTC time both on
 * construction and on deserialization.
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
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Dashboard")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Dashboard : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Dashboard object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="url">Initial value of Url.</param>
        /// <param name="updatePeriod">Initial value of UpdatePeriod.</param>
        /// <param name="configTimestamp">Initial value of ConfigTimestamp.</param>
        public static Dashboard CreateDashboard(global::System.Int32 id, global::System.String url, global::System.Int32 updatePeriod, global::System.DateTime configTimestamp)
        {
            // The factory assigns the required columns through their setters, so each assignment
            // runs the same change reporting and null checks a later edit would. The optional
            // Authorized and VirtualPath stay null.
            Dashboard dashboard = new Dashboard();
            dashboard.Id = id;
            dashboard.Url = url;
            dashboard.UpdatePeriod = updatePeriod;
            dashboard.ConfigTimestamp = configTimestamp;
            return dashboard;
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
                // Id is the entity key. The equality check skips change reporting when the same
                // key is assigned again, so only a real key change goes through
                // ReportPropertyChanging.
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
        public global::System.String Url
        {
            get
            {
                return _Url;
            }
            set
            {
                this.ReportPropertyChanging("Url");
                // Passing false makes SetValidValue reject a null Url with a ConstraintException,
                // matching IsNullable=false in the attribute above. An empty string is still
                // accepted.
                _Url = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Url");
            }
        }
        private global::System.String _Url;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 UpdatePeriod
        {
            get
            {
                return _UpdatePeriod;
            }
            set
            {
                this.ReportPropertyChanging("UpdatePeriod");
                _UpdatePeriod = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UpdatePeriod");
            }
        }
        private global::System.Int32 _UpdatePeriod;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime ConfigTimestamp
        {
            get
            {
                return _ConfigTimestamp;
            }
            set
            {
                this.ReportPropertyChanging("ConfigTimestamp");
                _ConfigTimestamp = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ConfigTimestamp");
            }
        }
        private global::System.DateTime _ConfigTimestamp;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Boolean> Authorized
        {
            get
            {
                return _Authorized;
            }
            set
            {
                this.ReportPropertyChanging("Authorized");
                // The field is a nullable boolean, so null, true and false are three distinct
                // stored states.
                _Authorized = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Authorized");
            }
        }
        private Nullable<global::System.Boolean> _Authorized;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String VirtualPath
        {
            get
            {
                return _VirtualPath;
            }
            set
            {
                this.ReportPropertyChanging("VirtualPath");
                // Unlike Url, passing true lets VirtualPath be set to null.
                _VirtualPath = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("VirtualPath");
            }
        }
        private global::System.String _VirtualPath;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_DashboardGraph_Dashboard", "DashboardGraph")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        public EntityCollection<DashboardGraph> DashboardGraphs
        {
            get
            {
                // Both accessors go through the relationship manager by association name and role.
                // DashboardGraph.Dashboard uses the same names, so adding a graph here and setting
                // that graph's Dashboard edit one and the same relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DashboardGraph>("ObnoLix.FK_DashboardGraph_Dashboard", "DashboardGraph");
            }
            set
            {
                // A null collection is ignored, leaving the existing related collection in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DashboardGraph>("ObnoLix.FK_DashboardGraph_Dashboard", "DashboardGraph", value);
                }
            }
        }

        #endregion

        public Dashboard()
            : base()
        {
            // The time is stored in UTC so the value does not depend on the server's local time
            // zone.
            timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// This field has no EdmScalarPropertyAttribute, so it is not mapped to a column and change
        /// tracking never sees it.
        /// </summary>
        private DateTime timestamp;

        /// <summary>
        /// Timestamp is sent with the data contract, but any value received over the wire is
        /// replaced on arrival by OnDeserialized.
        /// </summary>
        [DataMember()]
        public DateTime Timestamp
        {
            get
            {
                return timestamp;
            }
            set 
            {
                timestamp = value;
            }
        }

        /// <summary>
        /// This runs after the data contract serializer fills the object, which bypasses the
        /// constructor. Resetting timestamp here makes Timestamp show when the receiver rebuilt the
        /// object, not when the sender created it.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            timestamp = DateTime.Now.ToUniversalTime();
        }
    }
    
    #endregion
    
}
