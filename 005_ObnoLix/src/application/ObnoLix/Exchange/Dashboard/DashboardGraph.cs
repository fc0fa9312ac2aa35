/*
 * Entity Framework entity that places one graph on a dashboard. It holds integer position and
 * size, a template, a periodicity, a graph id and two optional string parameters, plus a
 * many-to-one link back to Dashboard. The link is exposed twice: as the related Dashboard object
 * and as its EntityReference. Both read the same FK_DashboardGraph_Dashboard association that
 * Dashboard.DashboardGraphs uses from the other end. Every mapped setter wraps the store in change
 * notifications so the context tracks edits, and the nullable strings are the only columns allowed
 * to be null.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web.Services;
using System.Data.Objects.SqlClient;

namespace ObnoLix
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="DashboardGraph")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DashboardGraph : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DashboardGraph object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="x">Initial value of X.</param>
        /// <param name="y">Initial value of Y.</param>
        /// <param name="width">Initial value of Width.</param>
        /// <param name="height">Initial value of Height.</param>
        /// <param name="grpahTemplate">Initial value of GrpahTemplate.</param>
        /// <param name="graphPeriodicity">Initial value of GraphPeriodicity.</param>
        /// <param name="graphId">Initial value of GraphId.</param>
        public static DashboardGraph CreateDashboardGraph(global::System.Int32 id, global::System.Int32 x, global::System.Int32 y, global::System.Int32 width, global::System.Int32 height, global::System.Int32 grpahTemplate, global::System.Int32 graphPeriodicity, global::System.Int32 graphId)
        {
            // All eight required integer columns are set here. Param1, Param2 and the Dashboard
            // link are left for the caller, so a graph created this way belongs to no dashboard
            // until Dashboard or DashboardReference is set.
            DashboardGraph dashboardGraph = new DashboardGraph();
            dashboardGraph.Id = id;
            dashboardGraph.X = x;
            dashboardGraph.Y = y;
            dashboardGraph.Width = width;
            dashboardGraph.Height = height;
            dashboardGraph.GrpahTemplate = grpahTemplate;
            dashboardGraph.GraphPeriodicity = graphPeriodicity;
            dashboardGraph.GraphId = graphId;
            return dashboardGraph;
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
                // The key setter reports a change only when the value differs, so writing back the
                // same Id leaves the key untouched in the change tracker.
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
        public global::System.Int32 X
        {
            get
            {
                return _X;
            }
            set
            {
                this.ReportPropertyChanging("X");
                // X, Y, Width and Height are plain Int32 values with no range check, so negative
                // or zero sizes pass through unchanged.
                _X = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("X");
            }
        }
        private global::System.Int32 _X;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Y
        {
            get
            {
                return _Y;
            }
            set
            {
                this.ReportPropertyChanging("Y");
                _Y = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Y");
            }
        }
        private global::System.Int32 _Y;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Width
        {
            get
            {
                return _Width;
            }
            set
            {
                this.ReportPropertyChanging("Width");
                _Width = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Width");
            }
        }
        private global::System.Int32 _Width;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Height
        {
            get
            {
                return _Height;
            }
            set
            {
                this.ReportPropertyChanging("Height");
                _Height = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Height");
            }
        }
        private global::System.Int32 _Height;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 GrpahTemplate
        {
            get
            {
                return _GrpahTemplate;
            }
            set
            {
                this.ReportPropertyChanging("GrpahTemplate");
                // GrpahTemplate is also the name passed to change reporting. Renaming the property
                // without changing this string would make the change report name a property the
                // entity does not have.
                _GrpahTemplate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GrpahTemplate");
            }
        }
        private global::System.Int32 _GrpahTemplate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 GraphPeriodicity
        {
            get
            {
                return _GraphPeriodicity;
            }
            set
            {
                this.ReportPropertyChanging("GraphPeriodicity");
                // GraphPeriodicity is stored as a raw integer. This class fixes no unit or allowed
                // range for it.
                _GraphPeriodicity = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GraphPeriodicity");
            }
        }
        private global::System.Int32 _GraphPeriodicity;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Param1
        {
            get
            {
                return _Param1;
            }
            set
            {
                this.ReportPropertyChanging("Param1");
                // Passing true permits null. Param1 and Param2 carry no format rule in this class,
                // so their content is defined by the callers that set and read them.
                _Param1 = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Param1");
            }
        }
        private global::System.String _Param1;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Param2
        {
            get
            {
                return _Param2;
            }
            set
            {
                this.ReportPropertyChanging("Param2");
                _Param2 = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Param2");
            }
        }
        private global::System.String _Param2;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 GraphId
        {
            get
            {
                return _GraphId;
            }
            set
            {
                this.ReportPropertyChanging("GraphId");
                // GraphId is a required integer separate from the Id key. The setter treats it
                // like any other column and performs no lookup.
                _GraphId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GraphId");
            }
        }
        private global::System.Int32 _GraphId;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_DashboardGraph_Dashboard", "Dashboard")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        public Dashboard Dashboard
        {
            get
            {
                // Reading returns the reference's Value, which is null when no dashboard is
                // related or the reference has not been loaded. Setting it changes the
                // association, and the relationship manager keeps Dashboard.DashboardGraphs on the
                // other end in step.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dashboard>("ObnoLix.FK_DashboardGraph_Dashboard", "Dashboard").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dashboard>("ObnoLix.FK_DashboardGraph_Dashboard", "Dashboard").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Dashboard> DashboardReference
        {
            get
            {
                // Returns the EntityReference itself, so callers can use Load or CreateSourceQuery
                // to fetch the related dashboard on demand.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dashboard>("ObnoLix.FK_DashboardGraph_Dashboard", "Dashboard");
            }
            set
            {
                // A null reference is ignored, so the existing association stays intact. A
                // non-null one is installed as this entity's reference for the association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dashboard>("ObnoLix.FK_DashboardGraph_Dashboard", "Dashboard", value);
                }
            }
        }

        #endregion
    
        /// <summary>
        /// Nothing is set beyond the base constructor. Unlike Dashboard, this entity has no
        /// unmapped state to initialize.
        /// </summary>
        public DashboardGraph()
            : base()
        {
        }
    }
    
    #endregion
    
}
