/*
 * Entity Framework entity for a history record. It holds an object type and a state as required
 * strings, a required integer value, a required date, and two optional category strings. The
 * factory sets the required columns through their setters. Each setter reports the change to the
 * change tracker around the store, so the owning context tracks edits. There are no relationships
 * or derived values; all meaning of the columns is left to the code that writes and queries them.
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
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="DataHistory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DataHistory : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DataHistory object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="objectType">Initial value of ObjectType.</param>
        /// <param name="state">Initial value of State.</param>
        /// <param name="value">Initial value of Value.</param>
        /// <param name="date">Initial value of Date.</param>
        public static DataHistory CreateDataHistory(global::System.Int32 id, global::System.String objectType, global::System.String state, global::System.Int32 value, global::System.DateTime date)
        {
            // The factory covers every non-nullable column. An instance built here lacks only the
            // two optional categories, which stay null.
            DataHistory dataHistory = new DataHistory();
            dataHistory.Id = id;
            dataHistory.ObjectType = objectType;
            dataHistory.State = state;
            dataHistory.Value = value;
            dataHistory.Date = date;
            return dataHistory;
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
                // Same key guard as the other entities: assigning the current Id reports nothing,
                // and only a different value goes through change reporting.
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
        public global::System.String ObjectType
        {
            get
            {
                return _ObjectType;
            }
            set
            {
                this.ReportPropertyChanging("ObjectType");
                // ObjectType passes false, so setting it to null throws a ConstraintException from
                // SetValidValue. An empty string is still allowed.
                _ObjectType = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ObjectType");
            }
        }
        private global::System.String _ObjectType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String State
        {
            get
            {
                return _State;
            }
            set
            {
                this.ReportPropertyChanging("State");
                // State follows the same rule as ObjectType: null throws and an empty string is
                // stored.
                _State = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("State");
            }
        }
        private global::System.String _State;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Value
        {
            get
            {
                return _Value;
            }
            set
            {
                this.ReportPropertyChanging("Value");
                // Value is a required Int32 separate from Id. No range check is made, so negative
                // and zero values are stored as given.
                _Value = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Value");
            }
        }
        private global::System.Int32 _Value;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                this.ReportPropertyChanging("Date");
                // Date is stored exactly as supplied, with whatever DateTimeKind it carries. No
                // conversion to UTC or local time happens here.
                _Date = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Date");
            }
        }
        private global::System.DateTime _Date;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Category1
        {
            get
            {
                return _Category1;
            }
            set
            {
                this.ReportPropertyChanging("Category1");
                // Category1 and Category2 both accept null, so a record can be saved with neither,
                // one or both set.
                _Category1 = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Category1");
            }
        }
        private global::System.String _Category1;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Category2
        {
            get
            {
                return _Category2;
            }
            set
            {
                this.ReportPropertyChanging("Category2");
                _Category2 = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Category2");
            }
        }
        private global::System.String _Category2;

        #endregion
    
        /// <summary>
        /// No defaults are set. Until the factory or a caller fills them, ObjectType and State are
        /// null, Value is 0 and Date is DateTime.MinValue.
        /// </summary>
        public DataHistory()
            : base()
        {
        }
    }
    
    #endregion
    
}
