/*
 * Request kinds and varbind value types shared across the API; the proxy clients also look up
 * member names as text when checking the queue for pending poll requests.
 */
namespace SnmpProxyAPI
{
    public class MessageConstants
    {
        public enum MessageType
        {
            ICMP_DISCOVERY = 0,
            SNMP_DISCOVERY = 1,
            FULL_SNMP_DISCOVERY = 2,
            RENLEVIO_DISCOVERY = 3,
            RENLEVIO_DISCOVERY_SYS_NAME_BASE = 4,
            SNMP_GET = 5,
            SNMP_SET = 6,
            /// <summary>
            /// The proxy client finds a queued trap poll by searching message strings for this
            /// name, GET_TRAPS, and SNMP_AGENT_CHANGE is found the same way, so renaming either
            /// changes that duplicate check.
            /// </summary>
            GET_TRAPS = 7,
            LOAD_LAST_DISCOVERY = 8,
            START_TRAP_RINGER = 9,
            STOP_TRAP_RINGER = 10,
            SEND_SNMP_TRAP = 11,
            SNMP_AGENT = 12,
            SNMP_AGENT_CHANGE = 13
        }
        public enum SnmpType
        {
            STRING = 0,
            LONG = 1,
            INTEGER = 2,
            IP_ADDRESS = 3
        }
    
    }
}
