/*
 * Result codes for a license reply: Ack accepts, and each NAck value names why a request was
 * refused.
 */
using System.Runtime.Serialization;

namespace SiteLicenseServer
{
    [DataContract]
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
        NAckChannelLimit,
    }
}
