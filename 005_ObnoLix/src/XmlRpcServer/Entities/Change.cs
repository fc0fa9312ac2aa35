/*
 * Describes one recorded change to a stored entity: which entity it is (type and ID), its parent
 * now and before, a status code, and when the change happened. Every field except TimeStamp is
 * part of the entity key. The nested Comparer treats two changes as equal on exactly those six key
 * fields, so changes that differ only in time compare equal. Setters report property changing and
 * changed so the Entity Framework context tracks edits. RelatedObject and TempId are not mapped to
 * the store.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Change")]
    public class Change : EntityObject
    {
        #region Private fields

        /// <summary>
        /// Backing fields for the mapped scalar properties; writing through the setters below is
        /// what reports changes to the context.
        /// </summary>
        private String _EntityType;
        private Int32 _EntityID;
        private String _ParentEntityType;
        private Int32 _ParentID;
        private Int32 _OldParentID;
        private Int32 _Status;
        private DateTime _TimeStamp;

        /// <summary>
        /// Public field, not marked DataMember and not mapped to the store, so it never reaches the
        /// database.
        /// </summary>
        public Int32 TempId;
        #endregion

        #region Factory Method

        /// <summary>
        /// Sets every mapped property through its setter, so each assignment is reported to change
        /// tracking; RelatedObject and TempId stay unset.
        /// </summary>
        public static Change CreateChange(String entityType, Int32 entityID, String parentEntityType, Int32 parentID, Int32 oldParentID, Int32 status, DateTime timeStamp)
        {
            return new Change()
            {
                EntityType = entityType,
                EntityID = entityID,
                ParentEntityType = parentEntityType,
                ParentID = parentID,
                OldParentID = oldParentID,
                Status = status,
                TimeStamp = timeStamp,
            };
        }
        #endregion

        #region Serializable Propreties

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public String EntityType
        {
            get
            {
                return _EntityType;
            }
            set
            {
                // Change notifications fire only when the value actually differs; SetValidValue
                // with false rejects null because the column is not nullable.
                if (_EntityType != value)
                {
                    this.ReportPropertyChanging("EntityType");
                    _EntityType = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("EntityType");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public Int32 EntityID
        {
            get
            {
                return _EntityID;
            }
            set
            {
                if (_EntityID != value)
                {
                    this.ReportPropertyChanging("EntityID");
                    _EntityID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("EntityID");
                }
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public String ParentEntityType
        {
            get
            {
                return _ParentEntityType;
            }
            set
            {
                if (_ParentEntityType != value)
                {
                    this.ReportPropertyChanging("ParentEntityType");
                    _ParentEntityType = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("ParentEntityType");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public Int32 ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                if (_ParentID != value)
                {
                    this.ReportPropertyChanging("ParentID");
                    _ParentID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ParentID");
                }
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public Int32 OldParentID
        {
            get
            {
                return _OldParentID;
            }
            set
            {
                if (_OldParentID != value)
                {
                    this.ReportPropertyChanging("OldParentID");
                    _OldParentID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("OldParentID");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public Int32 Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (_Status != value)
                {
                    this.ReportPropertyChanging("Status");
                    _Status = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Status");
                }
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public DateTime TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                // Unlike the key setters, TimeStamp reports a change on every assignment, even of
                // the same value.
                this.ReportPropertyChanging("TimeStamp");
                _TimeStamp = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TimeStamp");
            }
        }

        #endregion

        #region Non-Serializable properties

        /// <summary>
        /// Holds the entity the change refers to; it is a DataMember but has no store mapping, so
        /// it is never loaded from or saved to the database.
        /// </summary>
        private EntityObject m_relatedObject;

        [DataMember()]
        public EntityObject RelatedObject
        {
            get
            {
                return m_relatedObject;
            }
            set
            {
                m_relatedObject = value;
            }
        }

        #endregion

        #region "Helper methods"

        #region Nested type: Comparer

        /// <summary>
        /// Equality comparer that ignores TimeStamp and RelatedObject and compares the six key
        /// fields.
        /// </summary>
        internal class Comparer : IEqualityComparer<Change>
        {
            #region IEqualityComparer<Change> Members

            public bool Equals(Change x, Change y)
            {
                // All six key fields must match; the string fields use ordinal value equality, so
                // two nulls count as equal here.
                if (x.EntityType == y.EntityType &&
                    x.EntityID == y.EntityID &&
                    x.Status == y.Status &&
                    x.ParentEntityType == y.ParentEntityType &&
                    x.ParentID == y.ParentID &&
                    x.OldParentID == y.OldParentID)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Mixes the same six fields so that equal changes hash alike. ParentID is shifted left
            /// 12 and right 20, OldParentID left 20 and right 12, and Status left 28, so only
            /// Status's low four bits survive; this spreads the integers over different bit
            /// positions before the XOR. EntityType and ParentEntityType must be non-null, or
            /// calling GetHashCode on them throws.
            /// </summary>
            public Int32 GetHashCode(Change obj)
            {
                return (obj.EntityType.GetHashCode() ^
                        obj.ParentEntityType.GetHashCode() ^
                        obj.EntityID ^
                        (obj.ParentID << 12 | obj.ParentID >> 20) ^
                        (obj.OldParentID << 20 | obj.OldParentID >> 12) ^
                        obj.Status << 28);
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
