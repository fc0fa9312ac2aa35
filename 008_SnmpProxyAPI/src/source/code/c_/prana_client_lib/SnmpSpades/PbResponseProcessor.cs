/*
 * Parses tag-delimited text responses and hands the extracted values to an SnmpApiListener.
 * ProcessResponse cuts out the outer response tags, reads the message type and dispatches to one
 * Process method per type. Each Process method pulls fields out with GetTabContent, splits
 * repeated elements with GetListContent and builds varbinds with GetSnmpVarBind before calling the
 * matching listener method. Tag lookups always use the first occurrence in the given text, so
 * nested data is handled by first cutting out a parent element and then searching inside it. Any
 * exception from parsing or from a listener callback is caught and printed in ProcessResponse.
 */
using System;
using SnmpProxy;

namespace SnmpProxyAPI
{
    class PbResponseProcessor : ResponseProcessor
    {
        /// <summary>
        /// Target of every callback; set once in the constructor and never replaced.
        /// </summary>
        private SnmpApiListener apiListener;

        public PbResponseProcessor(SnmpApiListener apiListener)
        {
            this.apiListener = apiListener;
        }

        public void ProcessResponse(string response, QueueElement element)
        {
            // A null reply, or one that is empty once outer whitespace is trimmed and NUL
            // characters are removed, is dropped without any callback.
            if (response == null || response.Trim().Replace("\0", "").Length == 0)
            {//if the response is empty, there's nothing to do
                return;
            }
            try
            {
                // Replies whose text contains the GET_TRAPS or SNMP_AGENT_CHANGE type name
                // anywhere are not echoed; every other reply is printed in full before parsing.
                if (response.IndexOf(MessageConstants.MessageType.GET_TRAPS.ToString()) < 0 && 
                    response.IndexOf(MessageConstants.MessageType.SNMP_AGENT_CHANGE.ToString()) < 0)
                {//if it's not a trap
                    Console.WriteLine("Response Print:");
                    Console.WriteLine(response);
                    Console.WriteLine("End Of Response Print");
                }

                // All later parsing works only on the text between the first response open tag and
                // the first response close tag.
                string content = GetTabContent(response, Tags.RESPONSE_OPEN, Tags.RESPONSE_CLOSE);
                string typeStr = GetTabContent(content, Tags.MESSAGE_TYPE_OPEN, Tags.MESSAGE_TYPE_CLOSE);
                // The parse is case-sensitive; a name matching no member throws and lands in the
                // catch below, while a numeric string parses to that value and, if it is not a
                // handled member, falls to the default case and is ignored.
                MessageConstants.MessageType type = (MessageConstants.MessageType)Enum.Parse(typeof(MessageConstants.MessageType), typeStr, false);
                switch (type)
                {
                    case MessageConstants.MessageType.ICMP_DISCOVERY:
                        ProcessIcmpDiscovery(content);
                        break;
                    case MessageConstants.MessageType.SNMP_DISCOVERY:
                        ProcessSnmpDiscovery(content);
                        break;
                    // Full and plain SNMP discovery replies share one layout and one handler.
                    case MessageConstants.MessageType.FULL_SNMP_DISCOVERY:
                        ProcessSnmpDiscovery(content);
                        break;
                    case MessageConstants.MessageType.SNMP_GET:
                        ProcessSnmpGet(content);
                        break;
                    case MessageConstants.MessageType.SNMP_SET:
                        ProcessSnmpSet(content);
                        break;
                    case MessageConstants.MessageType.RENLEVIO_DISCOVERY:
                        ProcessPranaDiscovery(content);
                        break;
                    case MessageConstants.MessageType.GET_TRAPS:
                        ProcessGetTraps(content);
                        break;
                    case MessageConstants.MessageType.SNMP_AGENT_CHANGE:
                        ProcessSnmpAgentChange(content);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Parse errors, such as a missing close tag, a non-numeric field or a bad list
                // size, end up here along with exceptions from listener callbacks; callbacks
                // already made for this reply are not undone.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns the text between the first openTag and the first closeTag, each searched from
        /// the start of text; with tags &lt;a&gt; and &lt;/a&gt;, "x&lt;a&gt;12&lt;/a&gt;y" gives
        /// "12". A missing close tag makes the length negative, so Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetTabContent(string text, string openTag, string closeTag)
        {
            string content = text;
            int openPos = text.IndexOf(openTag) + openTag.Length;
            int closePos = text.IndexOf(closeTag);
            content = text.Substring(openPos, closePos - openPos);
            return content;
        }

        /// <summary>
        /// Reads the request id that ties a reply back to its request; Convert.ToInt32 throws on
        /// non-numeric or out-of-range text.
        /// </summary>
        private int GetRequestId(string text)
        {
            string content = GetTabContent(text, Tags.REQUEST_ID_OPEN, Tags.REQUEST_ID_CLOSE);
            int requestId = Convert.ToInt32(content);
            return requestId;
        }

        /// <summary>
        /// Uses the first list-size tag in text, so a list's own size tag has to appear before any
        /// size tags of lists nested inside its elements.
        /// </summary>
        private int GetListSize(string text) {
            string content = GetTabContent(text, Tags.LIST_SIZE_OPEN, Tags.LIST_SIZE_CLOSE);
            return Convert.ToInt32(content);
        }

        /// <summary>
        /// ICMP discovery carries only addresses, so the listener gets null for the MAC array.
        /// </summary>
        private void ProcessIcmpDiscovery(string text)
        {
            int requestId = GetRequestId(text);
            string ipList = GetTabContent(text, Tags.IP_LIST_OPEN, Tags.IP_LIST_CLOSE);
            string[] ipElements = GetListContent(ipList, Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
            
            apiListener.OnIcmpDiscovery(ipElements, null, requestId);
        }

        /// <summary>
        /// Each element of the IP list pairs one address with its varbind list, so index i of
        /// ipElements and varbindLists describes the same device.
        /// </summary>
        private void ProcessSnmpDiscovery(string text)
        {
            int requestId = GetRequestId(text);
            string ipList = GetTabContent(text, Tags.IP_LIST_OPEN, Tags.IP_LIST_CLOSE);
            string[] ipVarbindListElements = GetListContent(ipList, Tags.IP_VARBIND_LIST_OPEN, Tags.IP_VARBIND_LIST_CLOSE);

            SnmpVarBind[][] varbindLists = new SnmpVarBind[ipVarbindListElements.Length][];
            string[] ipElements = new string[ipVarbindListElements.Length];
            for (int i = 0; i < ipVarbindListElements.Length; i++)
            {
                string ip = GetTabContent(ipVarbindListElements[i], Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
                ipElements[i] = ip;

                string[] varbindElements = GetListContent(ipVarbindListElements[i], Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
                SnmpVarBind[] varbinds = new SnmpVarBind[varbindElements.Length];
                for (int j = 0; j < varbindElements.Length; j++)
                {
                    varbinds[j] = GetSnmpVarBind(varbindElements[j]);
                }
                varbindLists[i] = varbinds;
            }
            // MAC addresses are not part of this reply, so null is passed for them.
            apiListener.OnSnmpDiscovery(ipElements, null, varbindLists, requestId);
        }

        private void ProcessPranaDiscovery(string text)
        {
            //prana discovery is a combination of an icmp discovery and an snmp discovery
            //the results should be sent separately (single icmp callback and single snmp callback)

            int requestId = GetRequestId(text);

            //parse and callback the icmp response first
            string icmpList = GetTabContent(text, Tags.PRANA_ICMP_LIST_OPEN, Tags.PRANA_ICMP_LIST_CLOSE);
            // Each ICMP element carries an IP and a MAC tag; the two arrays are filled in
            // parallel, so index i in both belongs to the same host.
            string[] icmpElements = GetListContent(icmpList, Tags.PRANA_ICMP_OPEN, Tags.PRANA_ICMP_CLOSE);

            string[] ipElements = new string[icmpElements.Length];
            string[] macElements = new string[icmpElements.Length];

            for (int i = 0; i < icmpElements.Length; i++)
            {
                string ipContent = GetTabContent(icmpElements[i], Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
                string macContent = GetTabContent(icmpElements[i], Tags.MAC_OPEN, Tags.MAC_CLOSE);

                ipElements[i] = ipContent;
                macElements[i] = macContent;
            }
            // This callback fires before the SNMP and switch sections are parsed, so if a later
            // section fails the listener has already received the ICMP results.
            apiListener.OnIcmpDiscovery(ipElements, macElements, requestId);

            //parse and callback the snmp response
            string snmpList = GetTabContent(text, Tags.PRANA_SNMP_LIST_OPEN, Tags.PRANA_SNMP_LIST_CLOSE);
            string[] snmpElements = GetListContent(snmpList, Tags.PRANA_SNMP_OPEN, Tags.PRANA_SNMP_CLOSE);

            // New arrays are allocated instead of reusing the ones passed to OnIcmpDiscovery, so a
            // listener that keeps those references does not see them overwritten.
            ipElements = new string[snmpElements.Length];
            macElements = new string[snmpElements.Length];
            SnmpVarBind[][] snmpVarBindsArray = new SnmpVarBind[snmpElements.Length][];

            for (int i = 0; i < snmpElements.Length; i++)
            {
                string ipContentSnmp = GetTabContent(snmpElements[i], Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
                string macContentSnmp = GetTabContent(snmpElements[i], Tags.MAC_OPEN, Tags.MAC_CLOSE);

                ipElements[i] = ipContentSnmp;
                macElements[i] = macContentSnmp;

                string varbindListContent = GetTabContent(snmpElements[i], Tags.VARBIND_LIST_OPEN, Tags.VARBIND_LIST_CLOSE);
                string[] varbindContents = GetListContent(varbindListContent, Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
                SnmpVarBind[] snmpVarBinds = new SnmpVarBind[varbindContents.Length];
                for (int j = 0; j < varbindContents.Length; j++)
                {
                    string content = varbindContents[j];
                    SnmpVarBind varbind = GetSnmpVarBind(content);
                    snmpVarBinds[j] = varbind;
                }
                snmpVarBindsArray[i] = snmpVarBinds;
            }
            apiListener.OnSnmpDiscovery(ipElements, macElements, snmpVarBindsArray, requestId);

            //parse and callback the snmp-switches response
            string switchList = GetTabContent(text, Tags.PRANA_SWITCH_LIST_OPEN, Tags.PRANA_SWITCH_LIST_CLOSE);
            // Each switch element holds the switch IP and a list of port entries, each with its
            // own IP, MAC and port number.
            string[] switchElements = GetListContent(switchList, Tags.PRANA_SWITCH_OPEN, Tags.PRANA_SWITCH_CLOSE);

            ipElements = new string[switchElements.Length];
            SwitchPortData[][] switchPortDataArray = new SwitchPortData[switchElements.Length][];

            for (int i = 0; i < switchElements.Length; i++)
            {
                string ipContentSwitch = GetTabContent(switchElements[i], Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);

                ipElements[i] = ipContentSwitch;

                string switchDataListContent = GetTabContent(switchElements[i], Tags.SWITCH_DATA_LIST_OPEN, Tags.SWITCH_DATA_LIST_CLOSE);
                string[] switchDataContents = GetListContent(switchDataListContent, Tags.SWITCH_DATA_OPEN, Tags.SWITCH_DATA_CLOSE);
                SwitchPortData[] switchPortDataElements = new SwitchPortData[switchDataContents.Length];
                for (int j = 0; j < switchDataContents.Length; j++)
                {
                    string content = switchDataContents[j];
                    string ip = GetTabContent(content, Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
                    string mac = GetTabContent(content, Tags.MAC_OPEN, Tags.MAC_CLOSE);
                    // int.Parse throws FormatException on a non-numeric port, which stops the
                    // switch section after the ICMP and SNMP callbacks have already run.
                    int port = int.Parse(GetTabContent(content, Tags.SWITCH_PORT_OPEN, Tags.SWITCH_PORT_CLOSE));
                    switchPortDataElements[j] = new SwitchPortData(mac, ip, port);
                }
                switchPortDataArray[i] = switchPortDataElements;
            }
            // switchPortDataArray[i] holds the port entries of the switch at ipElements[i].
            apiListener.OnSpecificPbDiscovery(ipElements, switchPortDataArray, requestId);
        }

        /// <summary>
        /// The reply is either a flat varbind list or, when the is-table flag is true, a table list
        /// whose rows are varbind lists; the error code is read in both cases and passed on
        /// unchanged.
        /// </summary>
        private void ProcessSnmpGet(string text)
        {
            int requestId = GetRequestId(text);
            string ip = GetTabContent(text, Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
            // bool.Parse accepts True or False in any letter case with surrounding whitespace;
            // anything else throws.
            bool isTable = bool.Parse(GetTabContent(text, Tags.IS_TABLE_OPEN, Tags.IS_TABLE_CLOSE));
            int error = int.Parse(GetTabContent(text, Tags.SNMP_ERROR_CODE_OPEN, Tags.SNMP_ERROR_CODE_CLOSE));

            if (!isTable)
            {
                //non-table case
                string varbindList = GetTabContent(text, Tags.VARBIND_LIST_OPEN, Tags.VARBIND_LIST_CLOSE);
                string[] varbindElements = GetListContent(varbindList, Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
                SnmpVarBind[] varbinds = new SnmpVarBind[varbindElements.Length];
                for (int j = 0; j < varbindElements.Length; j++)
                {
                    varbinds[j] = GetSnmpVarBind(varbindElements[j]);
                }
                apiListener.OnSnmpGet(ip, varbinds, error, requestId);
            }
            else
            {
                //table case
                string tableList = GetTabContent(text, Tags.TABLE_VARBIND_LIST_OPEN, Tags.TABLE_VARBIND_LIST_CLOSE);
                // The row count comes from the table's own size tag, which must come before the
                // size tags inside the rows; each row becomes one inner array of varbindTable.
                string[] varbindLists = GetListContent(tableList, Tags.VARBIND_LIST_OPEN, Tags.VARBIND_LIST_CLOSE);
                SnmpVarBind[][] varbindTable = new SnmpVarBind[varbindLists.Length][];
                for (int i = 0; i < varbindLists.Length; i++)
                {
                    string[] varbindElements = GetListContent(varbindLists[i], Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
                    SnmpVarBind[] varbindList = new SnmpVarBind[varbindElements.Length];
                    for (int j = 0; j < varbindElements.Length; j++)
                    {
                        varbindList[j] = GetSnmpVarBind(varbindElements[j]);
                    }
                    varbindTable[i] = varbindList;
                }
                apiListener.OnSnmpTableGet(ip, varbindTable, error, requestId);
            }
        }

        /// <summary>
        /// A set reply is reported only by device IP, error code and request id; no varbinds are
        /// parsed.
        /// </summary>
        private void ProcessSnmpSet(string text)
        {
            int requestId = GetRequestId(text);
            string ip = GetTabContent(text, Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
            int error = int.Parse(GetTabContent(text, Tags.SNMP_ERROR_CODE_OPEN, Tags.SNMP_ERROR_CODE_CLOSE));
            apiListener.OnSnmpCommand(ip, error, requestId);
        }

        /// <summary>
        /// Builds one varbind from its OID, type name and value tags. The type name is parsed
        /// ignoring case; INTEGER and LONG values become numbers, and types not listed below keep
        /// the raw value string.
        /// </summary>
        private SnmpVarBind GetSnmpVarBind(string content)
        {
            string oid = GetTabContent(content, Tags.OID_ELEMENT_OPEN, Tags.OID_ELEMENT_CLOSE);
            string varTypeStr = GetTabContent(content, Tags.VAR_TYPE_OPEN, Tags.VAR_TYPE_CLOSE);
            MessageConstants.SnmpType varType = (MessageConstants.SnmpType)Enum.Parse(typeof(MessageConstants.SnmpType), varTypeStr, true);
            string varValueStr = GetTabContent(content, Tags.VAR_VALUE_OPEN, Tags.VAR_VALUE_CLOSE);
            object varValue = varValueStr;

            switch (varType)
            {
                case MessageConstants.SnmpType.INTEGER:
                    varValue = int.Parse(varValueStr);
                    break;
                case MessageConstants.SnmpType.LONG:
                    varValue = long.Parse(varValueStr);
                    break;
                case MessageConstants.SnmpType.STRING:
                case MessageConstants.SnmpType.IP_ADDRESS:
                    // STRING and IP_ADDRESS values arrive as comma-separated decimal character
                    // codes, so "72,105" becomes "Hi"; an empty value stays an empty string
                    // instead of being split.
                    char[] charSplit = new char[] { ',' };
                    if (varValueStr.Length > 0)
                    {
                        string[] charList = varValueStr.Split(charSplit);
                        char[] chars = new char[charList.Length];
                        for (int k = 0; k < charList.Length; k++)
                        {
                            // Each code is cast straight to a UTF-16 char; a non-numeric part,
                            // including an empty one from two consecutive commas, makes int.Parse
                            // throw.
                            char c = (char)int.Parse(charList[k]);
                            chars[k] = c;
                        }
                        varValue = new string(chars);
                    }
                    else
                    {
                        varValue = varValueStr;
                    }
                    break;
            }
            return new SnmpVarBind(oid, varType, varValue);
        }

        /// <summary>
        /// Splits text into the contents of size consecutive elements, where size comes from the
        /// list-size tag inside text. Each pass takes the first open and close tag pair, so
        /// elements are returned in the order they appear.
        /// </summary>
        private string[] GetListContent(string text, string openTag, string closeTag)
        {
            int size = GetListSize(text);
            // The product is computed as long so a huge declared size cannot overflow int and pass
            // the check; size 3 with tags of 4 and 5 characters needs at least 27 characters.
            long minListLength = (long)size * (openTag.Length + closeTag.Length);
            if (size < 0 || minListLength > text.Length)
            {//every element needs at least its open and close tags in the text
                throw new FormatException("List size " + size + " does not match the list content");
            }
            string[] content = new string[size];
            for (int i = 0; i < size; i++)
            {
                int openPos = text.IndexOf(openTag) + openTag.Length;
                int closePos = text.IndexOf(closeTag);
                content[i] = text.Substring(openPos, closePos - openPos);
                // Dropping everything up to the end of the consumed close tag is what moves the
                // search on, since IndexOf always starts at the beginning.
                text = text.Substring(closePos + closeTag.Length);//cut off the front
            }
            return content;
        }

        /// <summary>
        /// Each trap element yields its own OnSnmpTrap call in list order, with its source IP,
        /// arrival time as a long and its varbinds. Traps carry no request id, and an error in one
        /// trap stops the rest after the earlier ones were delivered.
        /// </summary>
        private void ProcessGetTraps(string text)
        {
            string trapsList = GetTabContent(text, Tags.TRAPS_LIST_OPEN, Tags.TRAPS_LIST_CLOSE);
            string[] trapsListElements = GetListContent(trapsList, Tags.TRAP_ELEMENT_OPEN, Tags.TRAP_ELEMENT_CLOSE);
            foreach (string trapElement in trapsListElements)
            {
                string ip = GetTabContent(trapElement, Tags.IP_ELEMENT_OPEN, Tags.IP_ELEMENT_CLOSE);
                long timeArrived = long.Parse(GetTabContent(trapElement, Tags.TIME_ELEMENT_OPEN, Tags.TIME_ELEMENT_CLOSE));
                string varbindListTag = GetTabContent(trapElement, Tags.VARBIND_LIST_OPEN, Tags.VARBIND_LIST_CLOSE);
                string[] varbindStrings = GetListContent(varbindListTag, Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
                SnmpVarBind[] varbinds = new SnmpVarBind[varbindStrings.Length];
                for (int j = 0; j < varbindStrings.Length; j++)
                {
                    varbinds[j] = GetSnmpVarBind(varbindStrings[j]);
                }
                apiListener.OnSnmpTrap(ip, timeArrived, varbinds);
            }
        }

        /// <summary>
        /// An agent change with an empty varbind list produces no callback; otherwise all varbinds
        /// go to OnAgentChange in one call.
        /// </summary>
        private void ProcessSnmpAgentChange(string text)
        {
            string varbindListTag = GetTabContent(text, Tags.VARBIND_LIST_OPEN, Tags.VARBIND_LIST_CLOSE);
            string[] varbindStrings = GetListContent(varbindListTag, Tags.VARBIND_OPEN, Tags.VARBIND_CLOSE);
            if (varbindStrings.Length > 0)
            {
                SnmpVarBind[] varbinds = new SnmpVarBind[varbindStrings.Length];
                for (int j = 0; j < varbindStrings.Length; j++)
                {
                    varbinds[j] = GetSnmpVarBind(varbindStrings[j]);
                }
                apiListener.OnAgentChange(varbinds);
            }
        }
    }
}
