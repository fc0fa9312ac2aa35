/*
 * Byte-backed enum with two members, serialized as a WCF data contract.
 */
using System.Runtime.Serialization;

namespace SiteLicenseServer
{
    [DataContract]
    public enum Architecture : byte
    {
        [EnumMember]
        CrossConnect,
        [EnumMember]
        InterConnect,
    }
}
