using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace ObnoLix.SiteLicenseService
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Architecture", Namespace = "http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public enum Architecture : byte
    {
        [EnumMember]
        CrossConnect,
        [EnumMember]
        InterConnect
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicenseResponseResult", Namespace = "http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public enum LicenseResponseResult
    {
        [EnumMember]
        Ack,
        [EnumMember]
        NAckNoLicense,
        [EnumMember]
        NAckScannerLimit,
        [EnumMember]
        NAckServerLimit,
        [EnumMember]
        NAckSiteLicenseExpired,
        [EnumMember]
        NAckSiteLicenseCorrupted,
        [EnumMember]
        NAckChannelLimit
    }
}
