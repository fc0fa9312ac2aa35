using System;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Outlet")]
    [DataContract(IsReference = true)]
    public class Outlet : Location
    {
    }
}
