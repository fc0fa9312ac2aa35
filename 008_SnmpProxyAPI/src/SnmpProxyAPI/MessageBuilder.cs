/*
 * Builds the tagged text requests that the proxy API sends, with one static method per message
 * type, each returning the finished string. Every builder opens the request, writes the message
 * type first and then its fields one per line, indented by TAB_SPACE, and closes the request. Most
 * builders that take parameters end with the request id. Lists are written as an open tag, a size
 * element holding the count, one element per entry and a close tag, with varbind lists shared
 * through AddVarbindArray and AddVarbind. Before returning, each builder hands the text to
 * printRequest, which may write a masked copy to the console.
 */
using System;
using System.Text;

namespace SnmpProxyAPI {
    /// <summary>
    /// Stateless apart from three read-only strings; each builder works on its own new
    /// StringBuilder.
    /// </summary>
    internal class MessageBuilder {
        /// <summary>
        /// The line ending comes from the platform, so the request text uses the running system's
        /// separator.
        /// </summary>
        private static readonly String NEW_LINE = Environment.NewLine;
        /// <summary>
        /// One indent level is three spaces; AppendSpace repeats it once per level.
        /// </summary>
        private static readonly String TAB_SPACE = "   ";
        /// <summary>
        /// Text put in place of each community value in the console copy of a request.
        /// </summary>
        private static readonly String MASKED_VALUE = "****";

        /// <summary>
        /// Writes the message type, first and last IP, timeout, retries and request id. Strings are
        /// inserted as given, and the ints are appended as decimal text, e.g. a timeout of 2000
        /// gives 2000 between the timeout tags.
        /// </summary>
        public static String BuildIcmpDiscoveryRequest(String firstIp, String lastIp, int timeout,
                                                       int retries, int requestId) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            // Appending the message type constant writes its ToString text between the type tags.
            sb.Append(MessageConstants.MessageType.ICMP_DISCOVERY);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.FIRST_IP_OPEN);
            sb.Append(firstIp);
            sb.Append(Tags.FIRST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.LAST_IP_OPEN);
            sb.Append(lastIp);
            sb.Append(Tags.LAST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIMEOUT_OPEN);
            sb.Append(timeout);
            sb.Append(Tags.TIMEOUT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.RETRIES_OPEN);
            sb.Append(retries);
            sb.Append(Tags.RETRIES_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            // addRequestId writes no indent of its own, so the caller appends TAB_SPACE first to
            // line it up with the other fields.
            addRequestId(sb, requestId);

            closeRequest(sb);
            // The returned string is taken from sb again, so masking done for printing never
            // reaches the caller.
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same field layout as the ICMP request plus the read community and an OID list;
        /// oids must be non-null because its Length is read for the size element.
        /// </summary>
        public static String BuildSnmpDiscoveryRequest(String firstIp, String lastIp, int timeout,
                                                       int retries, String community, String[] oids,
                                                       int requestId, bool isFullDiscovery) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            // isFullDiscovery picks which of the two discovery message types goes in the type
            // element.
            sb.Append(isFullDiscovery ? MessageConstants.MessageType.FULL_SNMP_DISCOVERY :
                                        MessageConstants.MessageType.SNMP_DISCOVERY);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.FIRST_IP_OPEN);
            sb.Append(firstIp);
            sb.Append(Tags.FIRST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.LAST_IP_OPEN);
            sb.Append(lastIp);
            sb.Append(Tags.LAST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIMEOUT_OPEN);
            sb.Append(timeout);
            sb.Append(Tags.TIMEOUT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.RETRIES_OPEN);
            sb.Append(retries);
            sb.Append(Tags.RETRIES_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.READ_COMMUNITY_OPEN);
            // The community sits in the read-community tags, which is what lets printRequest mask
            // it in the printed copy.
            sb.Append(community);
            sb.Append(Tags.READ_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.OID_LIST_OPEN);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(TAB_SPACE);
            sb.Append(Tags.LIST_SIZE_OPEN);
            // The size element carries the count ahead of the entries, e.g. two OIDs give 2
            // followed by two OID elements at two indent levels.
            sb.Append(oids.Length);
            sb.Append(Tags.LIST_SIZE_CLOSE);
            sb.Append(NEW_LINE);

            // Each OID gets its own line in array order; an empty array leaves a size of 0 and no
            // elements.
            foreach(String oid in oids) {
                sb.Append(TAB_SPACE);
                sb.Append(TAB_SPACE);
                sb.Append(Tags.OID_ELEMENT_OPEN);
                sb.Append(oid);
                sb.Append(Tags.OID_ELEMENT_CLOSE);
                sb.Append(NEW_LINE);
            }

            sb.Append(TAB_SPACE);
            sb.Append(Tags.OID_LIST_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            addRequestId(sb, requestId);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Like the SNMP discovery request, but with an optional switch-name list in place of the
        /// OIDs.
        /// </summary>
        public static String BuildLordaliaDiscoveryRequest(String firstIp, String lastIp, int timeout, int retries,
                                                        String community, String[] switchSysNames, int requestId) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            // A null switchSysNames selects the plain discovery type and omits the name list; any
            // array, even an empty one, selects the sys-name type and writes the list, with size 0
            // for an empty array.
            sb.Append(switchSysNames == null ? MessageConstants.MessageType.RENLEVIO_DISCOVERY :
                                               MessageConstants.MessageType.RENLEVIO_DISCOVERY_SYS_NAME_BASE);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.FIRST_IP_OPEN);
            sb.Append(firstIp);
            sb.Append(Tags.FIRST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.LAST_IP_OPEN);
            sb.Append(lastIp);
            sb.Append(Tags.LAST_IP_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIMEOUT_OPEN);
            sb.Append(timeout);
            sb.Append(Tags.TIMEOUT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.RETRIES_OPEN);
            sb.Append(retries);
            sb.Append(Tags.RETRIES_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.READ_COMMUNITY_OPEN);
            sb.Append(community);
            sb.Append(Tags.READ_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            //sysnames:
            if(switchSysNames != null) {
                sb.Append(TAB_SPACE);
                sb.Append(Tags.SWITCH_NAME_LIST_OPEN);
                sb.Append(NEW_LINE);

                sb.Append(TAB_SPACE);
                sb.Append(TAB_SPACE);
                sb.Append(Tags.LIST_SIZE_OPEN);
                sb.Append(switchSysNames.Length);
                sb.Append(Tags.LIST_SIZE_CLOSE);
                sb.Append(NEW_LINE);

                // The names are written in array order, each at two indent levels inside the list
                // tags.
                for(int i = 0; i < switchSysNames.Length; i++) {
                    sb.Append(TAB_SPACE);
                    sb.Append(TAB_SPACE);
                    sb.Append(Tags.SWITCH_NAME_ELEMENT_OPEN);
                    sb.Append(switchSysNames[i]);
                    sb.Append(Tags.SWITCH_NAME_ELEMENT_CLOSE);
                    sb.Append(NEW_LINE);
                }

                sb.Append(TAB_SPACE);
                sb.Append(Tags.SWITCH_NAME_LIST_CLOSE);
                sb.Append(NEW_LINE);
            }

            sb.Append(TAB_SPACE);
            addRequestId(sb, requestId);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Targets a single IP element instead of a first/last range and adds the table flag after
        /// the OID list; oids must be non-null because its Length is read.
        /// </summary>
        public static String BuildSnmpGetRequest(String ip, int timeout, int retries,
                                                 String community, String[] oids, bool isTable, int requestId) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.SNMP_GET);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_ELEMENT_OPEN);
            sb.Append(ip);
            sb.Append(Tags.IP_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIMEOUT_OPEN);
            sb.Append(timeout);
            sb.Append(Tags.TIMEOUT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.RETRIES_OPEN);
            sb.Append(retries);
            sb.Append(Tags.RETRIES_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.READ_COMMUNITY_OPEN);
            sb.Append(community);
            sb.Append(Tags.READ_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.OID_LIST_OPEN);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(TAB_SPACE);
            sb.Append(Tags.LIST_SIZE_OPEN);
            sb.Append(oids.Length);
            sb.Append(Tags.LIST_SIZE_CLOSE);
            sb.Append(NEW_LINE);

            foreach(String oid in oids) {
                sb.Append(TAB_SPACE);
                sb.Append(TAB_SPACE);
                sb.Append(Tags.OID_ELEMENT_OPEN);
                sb.Append(oid);
                sb.Append(Tags.OID_ELEMENT_CLOSE);
                sb.Append(NEW_LINE);
            }

            sb.Append(TAB_SPACE);
            sb.Append(Tags.OID_LIST_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IS_TABLE_OPEN);
            // A bool appends as its ToString text, True or False.
            sb.Append(isTable);
            sb.Append(Tags.IS_TABLE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            addRequestId(sb, requestId);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Carries only the message type, with no fields and no request id.
        /// </summary>
        public static String BuildLoadDiscoveryRequest() {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.LOAD_LAST_DISCOVERY);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// The community goes in the read-community tags here as well; the values to write come
        /// from the varbind list.
        /// </summary>
        public static String BuildSnmpSetRequest(String ip, String community, int timeout, int retries,
                                                 SnmpVarBind[] snmpVarBinds, int requestId) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.SNMP_SET);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_ELEMENT_OPEN);
            sb.Append(ip);
            sb.Append(Tags.IP_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIMEOUT_OPEN);
            sb.Append(timeout);
            sb.Append(Tags.TIMEOUT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.RETRIES_OPEN);
            sb.Append(retries);
            sb.Append(Tags.RETRIES_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.READ_COMMUNITY_OPEN);
            sb.Append(community);
            sb.Append(Tags.READ_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            // A spaceCount of 1 puts the list tags at one TAB_SPACE and each varbind one level
            // deeper, matching the OID lists built inline elsewhere.
            AddVarbindArray(sb, snmpVarBinds, 1);

            sb.Append(TAB_SPACE);
            addRequestId(sb, requestId);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Sends the IP list, trap OID, varbinds and tickTime in a time element, with no request
        /// id. targetIps must be non-null because its Length is read, while a null varbinds array
        /// becomes an empty list.
        /// </summary>
        public static String BuildStartTrapRingerRequest(String[] targetIps, String trapOid, SnmpVarBind[] varbinds, int tickTime) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.START_TRAP_RINGER);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            //ip list:
            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_LIST_OPEN);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(TAB_SPACE);
            sb.Append(Tags.LIST_SIZE_OPEN);
            sb.Append(targetIps.Length);
            sb.Append(Tags.LIST_SIZE_CLOSE);
            sb.Append(NEW_LINE);

            // Each target IP is written as its own IP element at two indent levels.
            foreach (String ip in targetIps) {
                sb.Append(TAB_SPACE);
                sb.Append(TAB_SPACE);
                sb.Append(Tags.IP_ELEMENT_OPEN);
                sb.Append(ip);
                sb.Append(Tags.IP_ELEMENT_CLOSE);
                sb.Append(NEW_LINE);
            }

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_LIST_CLOSE);
            sb.Append(NEW_LINE);

            //oid:
            sb.Append(TAB_SPACE);
            // The trap OID is a single element at one indent level, outside the varbind list.
            sb.Append(Tags.OID_ELEMENT_OPEN);
            sb.Append(trapOid);
            sb.Append(Tags.OID_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            //VarBind:
            AddVarbindArray(sb, varbinds, 1);

            //time:
            sb.Append(TAB_SPACE);
            sb.Append(Tags.TIME_ELEMENT_OPEN);
            sb.Append(tickTime);
            sb.Append(Tags.TIME_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Only the message type is sent.
        /// </summary>
        public static String BuildStopTrapRingerRequest() {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.STOP_TRAP_RINGER);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same IP list, trap OID and varbind layout as the trap ringer request, without a
        /// time element or request id.
        /// </summary>
        public static String BuildSendSnmpTrapRequest(String[] targetIps, String trapOid, SnmpVarBind[] varbinds) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.SEND_SNMP_TRAP);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            //ip list:
            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_LIST_OPEN);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(TAB_SPACE);
            sb.Append(Tags.LIST_SIZE_OPEN);
            sb.Append(targetIps.Length);
            sb.Append(Tags.LIST_SIZE_CLOSE);
            sb.Append(NEW_LINE);

            foreach(String ip in targetIps) {
                sb.Append(TAB_SPACE);
                sb.Append(TAB_SPACE);
                sb.Append(Tags.IP_ELEMENT_OPEN);
                sb.Append(ip);
                sb.Append(Tags.IP_ELEMENT_CLOSE);
                sb.Append(NEW_LINE);
            }

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_LIST_CLOSE);
            sb.Append(NEW_LINE);

            //oid:
            sb.Append(TAB_SPACE);
            sb.Append(Tags.OID_ELEMENT_OPEN);
            sb.Append(trapOid);
            sb.Append(Tags.OID_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            //varBinds:
            AddVarbindArray(sb, varbinds, 1);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Describes an agent by IP, port and both communities plus its varbinds; the write
        /// community is masked in the printed copy along with the read community.
        /// </summary>
        public static String BuildSnmpAgent(String ipAddress, int port, String readCommunity,
                                            String writeCommunity, SnmpVarBind[] varBinds) {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.SNMP_AGENT);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.IP_ELEMENT_OPEN);
            sb.Append(ipAddress);
            sb.Append(Tags.IP_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.PORT_OPEN);
            sb.Append(port);
            sb.Append(Tags.PORT_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.READ_COMMUNITY_OPEN);
            sb.Append(readCommunity);
            sb.Append(Tags.READ_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.WRITE_COMMUNITY_OPEN);
            sb.Append(writeCommunity);
            sb.Append(Tags.WRITE_COMMUNITY_CLOSE);
            sb.Append(NEW_LINE);

            AddVarbindArray(sb, varBinds, 1);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Writes a varbind list at spaceCount indent levels: the open tag, a size element, each
        /// varbind one level deeper, then the close tag.
        /// </summary>
        private static void AddVarbindArray(StringBuilder sb, SnmpVarBind[] varBinds, int spaceCount) {
            AppendSpace(sb, spaceCount);
            sb.Append(Tags.VARBIND_LIST_OPEN);
            sb.Append(NEW_LINE);

            // A null array is treated as empty, giving size 0 and no varbind elements instead of
            // an exception.
            int length = (null == varBinds) ? 0 : varBinds.Length;
            AppendSpace(sb, spaceCount+1);
            sb.Append(Tags.LIST_SIZE_OPEN);
            sb.Append(length);
            sb.Append(Tags.LIST_SIZE_CLOSE);
            sb.Append(NEW_LINE);

            // Varbinds are written in array order, each through AddVarbind at one level deeper
            // than the list tags.
            for(int i = 0; i < length; i++) {
                AddVarbind(sb, varBinds[i], spaceCount + 1);
            }

            AppendSpace(sb, spaceCount);
            sb.Append(Tags.VARBIND_LIST_CLOSE);
            sb.Append(NEW_LINE);
        }

        /// <summary>
        /// Writes one varbind as its OID, type name and value, each one level deeper than the
        /// varbind tags.
        /// </summary>
        private static void AddVarbind(StringBuilder sb, SnmpVarBind varBind, int spaceCount) {
            AppendSpace(sb, spaceCount);
            sb.Append(Tags.VARBIND_OPEN);
            sb.Append(NEW_LINE);

            AppendSpace(sb, spaceCount+1);
            sb.Append(Tags.OID_ELEMENT_OPEN);
            sb.Append(varBind.Oid);
            sb.Append(Tags.OID_ELEMENT_CLOSE);
            sb.Append(NEW_LINE);

            MessageConstants.SnmpType type = varBind.Type;
            AppendSpace(sb, spaceCount + 1);
            sb.Append(Tags.VAR_TYPE_OPEN);
            // The type is written as its ToString text.
            sb.Append(type.ToString());
            sb.Append(Tags.VAR_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            AppendSpace(sb, spaceCount+1);
            sb.Append(Tags.VAR_VALUE_OPEN);
            // STRING and IP_ADDRESS values are sent as comma-separated character codes; every
            // other type appends Value through its own ToString, e.g. an int 5 gives 5.
            sb.Append(((type == MessageConstants.SnmpType.STRING || type == MessageConstants.SnmpType.IP_ADDRESS)
                        ? FormatStringValueToSend(varBind.Value.ToString()) : varBind.Value));
            sb.Append(Tags.VAR_VALUE_CLOSE);
            sb.Append(NEW_LINE);

            AppendSpace(sb, spaceCount);
            sb.Append(Tags.VARBIND_CLOSE);
            sb.Append(NEW_LINE);
        }

        private static String FormatStringValueToSend(String value) {
            String fixedValue = "";
            if(value.Length > 0) {
                char[] cValue = value.ToCharArray();
                for(int i = 0; i < cValue.Length; i++) {
                    fixedValue += ((int)cValue[i]);
                    fixedValue += ",";
                }
                // Each code is followed by a comma, so the last one is cut off to leave commas
                // only between codes.
                if(fixedValue.EndsWith(",")) {
                    fixedValue = fixedValue.Substring(0, fixedValue.Length - 1);
                }
            }
            return fixedValue;
        }

        /// <summary>
        /// Appends spaceCount indent units; a count of zero or less appends nothing.
        /// </summary>
        private static void AppendSpace(StringBuilder sb, int spaceCount) {
            for(int i = 0; i < spaceCount; i++) {
                sb.Append(TAB_SPACE);
            }
        }

        /// <summary>
        /// Prints a masked copy of the request unless the GET_TRAPS or SNMP_AGENT_CHANGE type name
        /// appears anywhere in it; the check is a substring search over the whole text, not only
        /// the type element.
        /// </summary>
        private static void printRequest(String request) {
            if(request.IndexOf(MessageConstants.MessageType.GET_TRAPS.ToString()) < 0 && /*if it is not requesting trap*/
                request.IndexOf(MessageConstants.MessageType.SNMP_AGENT_CHANGE.ToString()) < 0) {
                // The read and write community values are replaced with MASKED_VALUE only in this
                // printed copy.
                String printable = maskElement(request, Tags.READ_COMMUNITY_OPEN, Tags.READ_COMMUNITY_CLOSE);
                printable = maskElement(printable, Tags.WRITE_COMMUNITY_OPEN, Tags.WRITE_COMMUNITY_CLOSE);
                Console.WriteLine("Request To Send:");
                Console.WriteLine(printable);
                Console.WriteLine("End Of Request");
            }
        }

        /// <summary>
        /// Replaces the text between every openTag and the next closeTag after it with
        /// MASKED_VALUE; an empty tag returns the request unchanged.
        /// </summary>
        private static String maskElement(String request, String openTag, String closeTag) {
            if(String.IsNullOrEmpty(openTag) || String.IsNullOrEmpty(closeTag)) {
                return request;
            }
            int start = request.IndexOf(openTag);
            while(start >= 0) {
                int valueStart = start + openTag.Length;
                int end = request.IndexOf(closeTag, valueStart);
                // An open tag with no close tag after it stops the masking and leaves the rest of
                // the text as it is.
                if(end < 0) {
                    break;
                }
                request = request.Substring(0, valueStart) + MASKED_VALUE + request.Substring(end);
                // The next search starts just past the inserted mask, so a mask is never
                // rescanned; e.g. an open tag at index 10 with length 5 gives valueStart 15, and
                // the search resumes at 19.
                start = request.IndexOf(openTag, valueStart + MASKED_VALUE.Length);
            }
            return request;
        }

        //Common XML stuff begins from here....
        private static void openRequest(StringBuilder sb) {
            // Every request starts with the request open tag on its own line.
            sb.Append(Tags.REQUEST_OPEN);
            sb.Append(NEW_LINE);
        }

        private static void closeRequest(StringBuilder sb) {
            // Field lines already end in NEW_LINE, so this extra break leaves an empty line before
            // the close tag, and the text ends with no trailing newline.
            sb.Append(NEW_LINE);
            sb.Append(Tags.REQUEST_CLOSE);
        }

        private static void addRequestId(StringBuilder sb, int requestId) {
            // Writes the request id line and leaves the indentation to the caller.
            sb.Append(Tags.REQUEST_ID_OPEN);
            sb.Append(requestId);
            sb.Append(Tags.REQUEST_ID_CLOSE);
            sb.Append(NEW_LINE);
        }

        /// <summary>
        /// Carries only the message type; printRequest skips printing it because the text holds the
        /// GET_TRAPS name.
        /// </summary>
        public static String BuildGetTrapsRequest() {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.GET_TRAPS);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Carries only the message type and, like the get-traps request, is never printed, because
        /// the text holds the SNMP_AGENT_CHANGE name.
        /// </summary>
        public static String BuildSnmpAgentChange() {
            StringBuilder sb = new StringBuilder();
            openRequest(sb);

            sb.Append(TAB_SPACE);
            sb.Append(Tags.MESSAGE_TYPE_OPEN);
            sb.Append(MessageConstants.MessageType.SNMP_AGENT_CHANGE);
            sb.Append(Tags.MESSAGE_TYPE_CLOSE);
            sb.Append(NEW_LINE);

            closeRequest(sb);
            printRequest(sb.ToString());
            return sb.ToString();
        }
    }
}
