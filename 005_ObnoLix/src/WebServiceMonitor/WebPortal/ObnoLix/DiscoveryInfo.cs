using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// The discovery subnets and the discovery schedule, as the UI shows them (SubnetManager.GetDiscovery).
    /// </summary>
    [DataContract]
    public class DiscoveryInfo
    {
        [DataMember]
        public List<Subnet> Subnets { get; set; }

        [DataMember]
        public ScheduledBackup SchedulingConfig { get; set; }
    }
}
