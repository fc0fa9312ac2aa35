/*
 * Entity Framework entity for an MPO connector row: an integer key plus a navigation reference to
 * its Cassette through the FK_MPO_Cassette relationship. Its setters report each change so that
 * the object context tracks it.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// An MPO connector of a cassette; ports point to it through MPOFront / MPOBack.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "MPO")]
    [DataContract(IsReference = true)]
    public class MPO : EntityObject
    {
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Change notifications are raised only when the value really changes, so assigning
                // the same key leaves the entity unmodified.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_MPO_Cassette", "Cassette")]
        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        public Cassette Cassette
        {
            get
            {
                // Reads and writes go through the relationship manager's reference end. Reading
                // gives null when no cassette is related or when it has not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cassette>("ObnoLix.FK_MPO_Cassette", "Cassette").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Cassette>("ObnoLix.FK_MPO_Cassette", "Cassette").Value = value;
            }
        }
    }
}
