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

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ServerLicense", Namespace = "http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public class ServerLicense
    {
        [DataMember]
        public LicenseResponseResult Result { get; set; }
        [DataMember]
        public System.DateTime ValidTo { get; set; }
        [DataMember]
        public int MaxPeriod { get; set; }
        [DataMember]
        public int SmallPeriod { get; set; }
        [DataMember]
        public System.DateTime IssueDate { get; set; }
        [DataMember]
        public int PanelId { get; set; }
        [DataMember]
        public byte[] Signature { get; set; }
        [DataMember]
        public string DashboardKey { get; set; }
        [DataMember]
        public string DataCenterKey { get; set; }

        // state of the local copy, set by LicensingManager
        public LicenseLocalResult LocalResult { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SiteLicenseManager.Port", Namespace = "http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public class SiteLicenseManagerPort
    {
        [DataMember]
        public int Num { get; set; }
        [DataMember]
        public ScannerPortType Type { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SiteLicenseManager.AuthorizedPanel", Namespace = "http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public class SiteLicenseManagerAuthorizedPanel
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public ScannerPortType PanelType { get; set; }
        [DataMember]
        public Architecture Architecture { get; set; }
        [DataMember]
        public int NumOfPorts { get; set; }
    }
}
