/*
 * Defines the XML-style tag strings for request and response messages, as one opening and one
 * closing constant per element. The two strings of a pair differ only by the slash after '<', so a
 * value is wrapped as OPEN + value + CLOSE. For example, REQUEST_ID_OPEN + "7" + REQUEST_ID_CLOSE
 * gives <RequestId>7</RequestId>. The fields are static readonly rather than const, so their
 * values are read at run time and cannot serve as switch case labels or attribute arguments.
 */
namespace SnmpProxyAPI
{
    /// <summary>
    /// Internal to its assembly, so only code compiled with it can build or match messages using
    /// these tags.
    /// </summary>
    class Tags
    {
        public static readonly string REQUEST_OPEN = "<Request>";
        public static readonly string REQUEST_CLOSE = "</Request>";
        public static readonly string RESPONSE_OPEN = "<Response>";
        public static readonly string RESPONSE_CLOSE = "</Response>";
        /// <summary>
        /// Tag text follows the constant name apart from case and underscores, so MESSAGE_TYPE_OPEN
        /// is &lt;MessageType&gt;.
        /// </summary>
        public static readonly string MESSAGE_TYPE_OPEN = "<MessageType>";
        public static readonly string MESSAGE_TYPE_CLOSE = "</MessageType>";
        public static readonly string REQUEST_ID_OPEN = "<RequestId>";
        public static readonly string REQUEST_ID_CLOSE = "</RequestId>";
        /// <summary>
        /// FirstIp and LastIp are separate elements, and each has its own open and close pair.
        /// </summary>
        public static readonly string FIRST_IP_OPEN = "<FirstIp>";
        public static readonly string FIRST_IP_CLOSE = "</FirstIp>";
        public static readonly string LAST_IP_OPEN = "<LastIp>";
        public static readonly string LAST_IP_CLOSE = "</LastIp>";
        public static readonly string TIMEOUT_OPEN = "<Timeout>";
        public static readonly string TIMEOUT_CLOSE = "</Timeout>";
        public static readonly string RETRIES_OPEN = "<Retries>";
        public static readonly string RETRIES_CLOSE = "</Retries>";
        /// <summary>
        /// This tag is &lt;IP&gt; in capitals, unlike the mixed-case &lt;IpList&gt; above, so text
        /// must be matched with its exact spelling.
        /// </summary>
        public static readonly string IP_LIST_OPEN = "<IpList>";
        public static readonly string IP_LIST_CLOSE = "</IpList>";
        public static readonly string IP_ELEMENT_OPEN = "<IP>";
        public static readonly string IP_ELEMENT_CLOSE = "</IP>";
        public static readonly string PORT_OPEN = "<Port>";
        public static readonly string PORT_CLOSE = "</Port>";
        public static readonly string LIST_SIZE_OPEN = "<ListSize>";
        public static readonly string LIST_SIZE_CLOSE = "</ListSize>";
        public static readonly string READ_COMMUNITY_OPEN = "<ReadCommunity>";
        public static readonly string READ_COMMUNITY_CLOSE = "</ReadCommunity>";
        /// <summary>
        /// Constants named with ELEMENT drop that word in the tag text, so OID_ELEMENT gives
        /// &lt;Oid&gt;, and IP, Trap, Time and SwitchName work the same way.
        /// </summary>
        public static readonly string OID_LIST_OPEN = "<OidList>";
        public static readonly string OID_LIST_CLOSE = "</OidList>";
        public static readonly string OID_ELEMENT_OPEN = "<Oid>";
        public static readonly string OID_ELEMENT_CLOSE = "</Oid>";
        public static readonly string VAR_TYPE_OPEN = "<VarType>";
        public static readonly string VAR_TYPE_CLOSE = "</VarType>";
        public static readonly string VAR_VALUE_OPEN = "<VarValue>";
        public static readonly string VAR_VALUE_CLOSE = "</VarValue>";
        public static readonly string VARBIND_OPEN = "<VarBind>";
        public static readonly string VARBIND_CLOSE = "</VarBind>";
        public static readonly string VARBIND_LIST_OPEN = "<VarBindList>";
        public static readonly string VARBIND_LIST_CLOSE = "</VarBindList>";
        /// <summary>
        /// This is the only tag text that keeps an underscore. Because "&lt;IP" is also a prefix of
        /// it, a search must use whole tags including '&gt;'.
        /// </summary>
        public static readonly string IP_VARBIND_LIST_OPEN = "<IP_VarBindList>";
        public static readonly string IP_VARBIND_LIST_CLOSE = "</IP_VarBindList>";
        public static readonly string IS_TABLE_OPEN = "<IsTable>";
        public static readonly string IS_TABLE_CLOSE = "</IsTable>";
        public static readonly string TABLE_VARBIND_LIST_OPEN = "<TableVarBindList>";
        public static readonly string TABLE_VARBIND_LIST_CLOSE = "</TableVarBindList>";
        public static readonly string SNMP_ERROR_CODE_OPEN = "<SnmpErrorCode>";
        public static readonly string SNMP_ERROR_CODE_CLOSE = "</SnmpErrorCode>";

        /// <summary>
        /// WriteCommunity mirrors ReadCommunity above, and like every tag here it carries no
        /// attributes.
        /// </summary>
        public static readonly string WRITE_COMMUNITY_OPEN = "<WriteCommunity>";
        public static readonly string WRITE_COMMUNITY_CLOSE = "</WriteCommunity>";

        /// <summary>
        /// Each list tag pairs with an item tag named the same way without "List", such as
        /// &lt;PranaIcmpList&gt; and &lt;PranaIcmp&gt;.
        /// </summary>
        public static readonly string PRANA_ICMP_LIST_OPEN = "<PranaIcmpList>";
        public static readonly string PRANA_ICMP_LIST_CLOSE = "</PranaIcmpList>";
        public static readonly string PRANA_ICMP_OPEN = "<PranaIcmp>";
        public static readonly string PRANA_ICMP_CLOSE = "</PranaIcmp>";

        /// <summary>
        /// MAC is in capitals in both the constant name and the tag text.
        /// </summary>
        public static readonly string MAC_OPEN = "<MAC>";
        public static readonly string MAC_CLOSE = "</MAC>";

        public static readonly string PRANA_SNMP_LIST_OPEN = "<PranaSnmpList>";
        public static readonly string PRANA_SNMP_LIST_CLOSE = "</PranaSnmpList>";
        public static readonly string PRANA_SNMP_OPEN = "<PranaSnmp>";
        public static readonly string PRANA_SNMP_CLOSE = "</PranaSnmp>";

        public static readonly string PRANA_SWITCH_LIST_OPEN = "<PranaSwitchList>";
        public static readonly string PRANA_SWITCH_LIST_CLOSE = "</PranaSwitchList>";
        public static readonly string PRANA_SWITCH_OPEN = "<PranaSwitch>";
        public static readonly string PRANA_SWITCH_CLOSE = "</PranaSwitch>";

        /// <summary>
        /// "&lt;SwitchData" is a prefix of "&lt;SwitchDataList&gt;", so text searches must include
        /// the closing '&gt;' to tell the two apart.
        /// </summary>
        public static readonly string SWITCH_DATA_LIST_OPEN = "<SwitchDataList>";
        public static readonly string SWITCH_DATA_LIST_CLOSE = "</SwitchDataList>";
        public static readonly string SWITCH_DATA_OPEN = "<SwitchData>";
        public static readonly string SWITCH_DATA_CLOSE = "</SwitchData>";
        public static readonly string SWITCH_PORT_OPEN = "<SwitchPort>";
        public static readonly string SWITCH_PORT_CLOSE = "</SwitchPort>";

        //TRAPS
        public static readonly string TRAPS_LIST_OPEN = "<TrapsList>";
        /// <summary>
        /// "&lt;Trap" is likewise a prefix of "&lt;TrapsList&gt;", so matching a Trap item needs
        /// the complete tag.
        /// </summary>
        public static readonly string TRAPS_LIST_CLOSE = "</TrapsList>";
        public static readonly string TRAP_ELEMENT_OPEN = "<Trap>";
        public static readonly string TRAP_ELEMENT_CLOSE = "</Trap>";
        public static readonly string TIME_ELEMENT_OPEN = "<Time>";
        public static readonly string TIME_ELEMENT_CLOSE = "</Time>";

        /// <summary>
        /// SwitchName items follow the same list-and-item naming pattern as the other list groups.
        /// </summary>
        public static readonly string SWITCH_NAME_LIST_OPEN = "<SwitchNameList>";
        public static readonly string SWITCH_NAME_LIST_CLOSE = "</SwitchNameList>";
        public static readonly string SWITCH_NAME_ELEMENT_OPEN = "<SwitchName>";
        public static readonly string SWITCH_NAME_ELEMENT_CLOSE = "</SwitchName>";
    }
}
