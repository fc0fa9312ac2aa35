/*
 * Outlet location entity, whose outlet port is the first of its Ports.
 */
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
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // An outlet deserialized with LocationID 0 gets its Type set to Outlet.
            if (LocationID == 0)
            {
                this.Type = (int)LocationType.Outlet;
            }
        }

        public OutletPort Port
        {
            get
            {
                return this.Ports.FirstOrDefault() as OutletPort;
            }
        }

        /// <summary>
        /// Trap details consist of the outlet name alone.
        /// </summary>
        internal string GetOutletTrapDetails()
        {
            return Name;
        }
    }
}
