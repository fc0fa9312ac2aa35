/*
 * Entity Framework entity for a lookup row with an integer key, a required name and a critical
 * flag. The factory sets all three through their setters. Each setter reports the change to the
 * change tracker before and after storing it, so edits are picked up by the owning context. No
 * relationships, validation beyond null checks, or other behavior are defined.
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
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="DashboardAlarmsDictionary")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DashboardAlarmsDictionary : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DashboardAlarmsDictionary object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="isCritical">Initial value of IsCritical.</param>
        public static DashboardAlarmsDictionary CreateDashboardAlarmsDictionary(global::System.Int32 id, global::System.String name, global::System.Boolean isCritical)
        {
            // Every column of this entity is required, so the factory fills the whole row. A null
            // name throws in the Name setter before the instance is returned.
            DashboardAlarmsDictionary dashboardAlarmsDictionary = new DashboardAlarmsDictionary();
            dashboardAlarmsDictionary.Id = id;
            dashboardAlarmsDictionary.Name = name;
            dashboardAlarmsDictionary.IsCritical = isCritical;
            return dashboardAlarmsDictionary;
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
                // Reassigning the current key skips change reporting entirely. Only a different
                // value is reported as a key change.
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
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                // False rejects null with a ConstraintException. Length and emptiness are not
                // checked here.
                _Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }
        private global::System.String _Name;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsCritical
        {
            get
            {
                return _IsCritical;
            }
            set
            {
                this.ReportPropertyChanging("IsCritical");
                // IsCritical is a non-nullable bool, so a row cannot hold an unknown state. A
                // fresh instance reads false until the flag is set.
                _IsCritical = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsCritical");
            }
        }
        private global::System.Boolean _IsCritical;

        #endregion
    
        /// <summary>
        /// No defaults are set beyond the type defaults: Id 0, Name null, IsCritical false.
        /// </summary>
        public DashboardAlarmsDictionary()
            : base()
        {
        }
    }
    
    #endregion
    
}
