/*
 * Maps a named cluster that owns a collection of switches and offers two read helpers. One finds a
 * cluster by ID, with its switches, inside a caller's context. The other opens its own context and
 * returns every cluster sorted by name. Timestamp is not stored: it is set to the current UTC time
 * whenever an instance is constructed or deserialized, so it records when this copy came into
 * being.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Cluster")]
    public class Cluster : EntityObject
    {
        #region Private fields

        private Int32 _Id;
        private String _Name;

        #endregion

        #region Factory Method

        /// <summary>
        /// Uses the parameterless constructor, so Timestamp is set before Id and Name are assigned
        /// through their setters.
        /// </summary>
        public static Cluster CreateCluster(Int32 id, String name)
        {
            return new Cluster()
            {
                Id = id,
                Name = name,
            };
        }
        #endregion

        #region Serializable Propreties

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Id is the entity key; change events fire only when the new value differs.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Name reports a change on every assignment, and SetValidValue with false rejects
                // null.
                this.ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }

        #endregion

        #region Navigation Properties

        [DataMember()]
        [XmlIgnore()]
        [System.Xml.Serialization.SoapIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Switch_Cluster", "Switch")]
        public EntityCollection<Switch> Switches
        {
            get
            {
                // Reads the switches on the Switch end of FK_Switch_Cluster through the
                // relationship manager.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Switch>("ObnoLix.FK_Switch_Cluster", "Switch");
            }
            set
            {
                // A null collection is ignored, leaving the existing related collection in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Switch>("ObnoLix.FK_Switch_Cluster", "Switch", value);
                }
            }
        }
        #endregion

        #region Non-Serializable properties

        private DateTime m_timestamp;

        /// <summary>
        /// Last update time TimeStamp
        /// </summary>
        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// Update our timestamp when deserializing
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            // Deserialized copies get a fresh UTC time instead of the sender's value.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        public Cluster()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        #endregion

        /// <summary>
        /// Sets Name through its setter, so change reporting applies; Id stays 0 until assigned.
        /// </summary>
        public Cluster(String name)
        {
            Name = name;
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        internal static Cluster GetCluster(Int32 id, WebEntities context)
        {
            // Eager-loads Switches in the caller's context; returns null when no cluster has this
            // ID.
            return context.Clusters.Include("Switches").FirstOrDefault(mi => mi.Id == id);
        }

        public static List<Cluster> GetClusters()
        {
            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;
                // Including Switches.Cluster also fills each switch's back-reference. ToList runs
                // the query before the using block disposes the wrapper, so the returned list is
                // already populated.
                return (db.Clusters.Include("Switches.Cluster").OrderBy(c => c.Name).ToList());
            }

        }
    }
}
