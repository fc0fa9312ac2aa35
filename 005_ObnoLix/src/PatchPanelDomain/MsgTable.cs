/*
 * Entity Framework entity whose only mapped member is the non-nullable key Id. The setter reports
 * the change before and after storing, so the object context tracks the edit.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "MsgTable")]
    [DataContract(IsReference = true)]
    public class MsgTable : EntityObject
    {
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Equal values skip the block, so assigning the same key raises no change
                // notifications.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;
    }
}
