/*
 * Lists the kinds of discovery traps as a data contract; members with an EnumMember Value are
 * serialized under that spaced text, such as PatchCord as "Patch Cord", and the rest under their
 * own names.
 */
using System.Runtime.Serialization;

namespace ObnoLix.Discovery
{
    [DataContract]
    public enum TrapType
    {
        [EnumMember]
        Scanner,
        [EnumMember]
        Panel,
        [EnumMember]
        Outlet,
        [EnumMember(Value = "Patch Cord")]
        PatchCord,
        [EnumMember(Value = "Work Order")]
        WorkOrder,
        [EnumMember(Value = "Panel Port")]
        PanelPort,
        [EnumMember]
        Discovery,
        [EnumMember]
        Licensing,
        [EnumMember]
        General,
        [EnumMember(Value = "Active Directory")]
        ActiveDirectory,
        [EnumMember]
        ContactPort,
        [EnumMember]
        PassivePort
    }
}
