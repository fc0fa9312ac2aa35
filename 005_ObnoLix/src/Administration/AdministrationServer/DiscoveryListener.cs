/*
 * Handles the SNMP proxy callbacks for the discovery requests kept by DiscoveryManager. An ICMP
 * answer either closes a request or pushes its ActionTime forward. Switch port data from
 * OnSpecificPbDiscovery is buffered per request in m_switchesData, and a system-name get is sent
 * to each switch; each OnSnmpGet reply matches that name to a switch of the request and counts the
 * outstanding gets down. Both paths then call CompleteIfFinished, which writes the MAC/IP pairs to
 * the database once the request is done. Gets with no request update terminal equipment details
 * instead, and m_switchesData is shared across callbacks under a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SnmpProxyAPI;
using ObnoLix.Utility;

namespace ObnoLix
{
    // Receives the SNMP proxy results of the discovery requests of DiscoveryManager and stores them
    public class DiscoveryListener : SnmpApiListener
    {
        private const string SYS_NAME_OID = "1.3.6.1.2.1.1.5.0";

        // port data of the responding switches per request, until their system name is known
        private Dictionary<int, Dictionary<string, SwitchPortData[]>> m_switchesData = new Dictionary<int, Dictionary<string, SwitchPortData[]>>();

        public void OnIcmpDiscovery(string[] ips, string[] macs, int requestId)
        {
            IcmpRequest request = DiscoveryManager.Instance.GetRequest(requestId) as IcmpRequest;
            if (request == null)
            {
                return;
            }
            // The request is kept only when it is not a connection request and its own IP is
            // missing from the answered ips (or ips is null); any other answer removes it.
            if (!request.Connection && (ips == null || !ips.Contains(request.Ip)))
            {
                // no answer: the MacIp ages out
                request.ActionTime = DateTime.Now.AddSeconds(DiscoveryManager.AGING);
                return;
            }
            DiscoveryManager.Instance.RemoveRequest(request);
        }

        public void OnSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId)
        {
        }

        public void OnFullSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId)
        {
        }

        public void OnSpecificPbDiscovery(string[] ips, SwitchPortData[][] switchsData, int requestId)
        {
            DiscoveryRequest request = DiscoveryManager.Instance.GetRequest(requestId) as DiscoveryRequest;
            if (request == null)
            {
                return;
            }
            lock (m_switchesData)
            {
                if (!m_switchesData.ContainsKey(requestId))
                {
                    m_switchesData[requestId] = new Dictionary<string, SwitchPortData[]>();
                }
                // A negative count is treated as zero; the count is then added to rather than set,
                // so several callbacks for one request accumulate their switches.
                if (request.GetSwitchesCount < 0)
                {
                    request.GetSwitchesCount = 0;
                }
                request.GetSwitchesCount += ips.Length;
                for (int i = 0; i < ips.Length; i++)
                {
                    // switchsData is read in step with ips, so it must have at least as many
                    // entries; a repeated IP overwrites the earlier port data.
                    m_switchesData[requestId][ips[i]] = switchsData[i];
                }
                // Only port entries that carry an IP are passed on as IP/MAC pairs.
                List<SwitchPortData> known = switchsData.SelectMany(d => d).Where(d => !string.IsNullOrEmpty(d.Ip)).ToList();
                request.AddIpsMacs(known.Select(d => d.Ip).ToArray(), known.Select(d => d.Mac).ToArray());
            }
            // The gets are sent outside the lock; each reply comes back to OnSnmpGet with this
            // requestId and the switch IP.
            foreach (string ip in ips)
            {
                DiscoveryManager.Instance.SnmpGet(ip, GetCommunity(ip), new string[] { SYS_NAME_OID }, false, requestId);
            }
            // Checked here as well as in OnSnmpGet, since either callback may be the last one a
            // request gets.
            CompleteIfFinished(request);
        }

        public void OnSnmpGet(string ip, SnmpVarBind[] varbinds, int errorCode, int requestId)
        {
            DiscoveryRequest request = DiscoveryManager.Instance.GetRequest(requestId) as DiscoveryRequest;
            if (request == null)
            {
                // A reply with no matching request is a standalone system-details get; only
                // successful replies change terminal equipment.
                if (errorCode == 0 && varbinds != null)
                {
                    UpdateTerminalEquipment(ip, varbinds);
                }
                return;
            }
            lock (m_switchesData)
            {
                // sysName stays null on an error code, on null varbinds, or when the reply has no
                // system-name OID; reply OIDs are compared after trimming a leading dot.
                SnmpVarBind sysName = errorCode == 0 && varbinds != null ? varbinds.FirstOrDefault(v => v.Oid.TrimStart('.') == SYS_NAME_OID) : null;
                // Names are compared lower-cased, so a reply of "SW1" matches EquipName "sw1"; the
                // first matching switch gets the IP and the buffered port data.
                Switch sw = sysName == null ? null : request.Switches.FirstOrDefault(s => s.EquipName.ToLower() == sysName.Value.ToString().ToLower());
                if (sw != null && m_switchesData.ContainsKey(requestId) && m_switchesData[requestId].ContainsKey(ip))
                {
                    sw.IP = ip;
                    sw.AddPortData(m_switchesData[requestId][ip]);
                }
                // Every reply, matched or not, counts down once the GetSwitchesCount that
                // OnSpecificPbDiscovery added to.
                --request.GetSwitchesCount;
            }
            CompleteIfFinished(request);
        }

        public void OnSnmpTableGet(string ip, SnmpVarBind[][] varbinds, int errorCode, int requestId)
        {
        }

        public void OnSnmpCommand(string ip, int errorCode, int requestId)
        {
        }

        public void OnSnmpTrap(string source, long timeReceived, SnmpVarBind[] parameters)
        {
        }

        // the northbound agent's system values were set from its MIB
        public void OnAgentChange(SnmpVarBind[] varbinds)
        {
            // Starts from a copy of the current values, so OIDs absent from varbinds keep them;
            // OIDs are matched exactly, without trimming a leading dot.
            SnmpAgent current = Discovery.SnmpAgentManager.Instance.GetSnmpAgent();
            SnmpAgent agent = new SnmpAgent { SysName = current.SysName, SysLocation = current.SysLocation, SysContact = current.SysContact };
            foreach (SnmpVarBind varbind in varbinds)
            {
                if (varbind.Oid == "1.3.6.1.2.1.1.5.0")
                    agent.SysName = varbind.Value.ToString();
                else if (varbind.Oid == "1.3.6.1.2.1.1.6.0")
                    agent.SysLocation = varbind.Value.ToString();
                else if (varbind.Oid == "1.3.6.1.2.1.1.4.0")
                    agent.SysContact = varbind.Value.ToString();
            }
            // The agent is updated only when at least one value actually changed.
            if (agent.SysName != current.SysName || agent.SysLocation != current.SysLocation || agent.SysContact != current.SysContact)
                Discovery.SnmpAgentManager.Instance.UpdateSnmpAgent(agent, true);
        }

        // system details asked for a device (DiscoveryManager.SnmpGet(ip))
        private static void UpdateTerminalEquipment(string ip, SnmpVarBind[] varbinds)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Every terminal equipment with this IP is updated, with Ports loaded so each port
                // can be marked changed.
                foreach (TerminalEquipmentData data in context.TerminalEquipmentDatas.Include("Ports").Where(t => t.IP == ip).ToList())
                {
                    foreach (SnmpVarBind varbind in varbinds)
                    {
                        // A null value is stored as an empty string, and OIDs other than these
                        // four are ignored.
                        string value = varbind.Value == null ? "" : varbind.Value.ToString();
                        switch (varbind.Oid.TrimStart('.'))
                        {
                            case "1.3.6.1.2.1.1.1.0": data.SnmpDesc = value; break;
                            case "1.3.6.1.2.1.1.4.0": data.SnmpContact = value; break;
                            case "1.3.6.1.2.1.1.5.0": data.SnmpName = value; break;
                            case "1.3.6.1.2.1.1.6.0": data.SnmpLocation = value; break;
                        }
                    }
                    foreach (Port port in data.Ports)
                    {
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                    }
                }
                context.SaveChanges();
            }
        }

        // the community of the enabled subnet whose range holds the address
        private static string GetCommunity(string ip)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // Enabled subnets are loaded with ToList so IpNumber runs in memory, since LINQ to
                // Entities can't translate it; the first subnet whose StartIp..LastIp range holds
                // the address wins.
                Subnet subnet = wrapper.Context.Subnets.Where(s => s.IsEnabled == true).ToList()
                    .FirstOrDefault(s => IpNumber(s.StartIp) <= IpNumber(ip) && IpNumber(ip) <= IpNumber(s.LastIp));
                string community = subnet == null ? "public" : subnet.Community;
                // Anything from an '@' after the first character is dropped, e.g. "abc@x" gives
                // "abc"; with no matching subnet the community is "public".
                return community.IndexOf('@') > 0 ? community.Substring(0, community.IndexOf('@')) : community;
            }
        }

        private static long IpNumber(string ip)
        {
            return ip.Split('.').Aggregate(0L, (number, part) => number * 256 + long.Parse(part));
        }

        // stores the MAC/IP addresses found on the switch ports when all subnets and switch names have answered
        private void CompleteIfFinished(DiscoveryRequest request)
        {
            lock (m_switchesData)
            {
                // Removing the buffered entry under the lock lets only the first call that finds
                // all conditions true go on; later calls for the same request find no entry and
                // return.
                if (!request.IsFinished || !request.IsGetSwitchesFinished || !m_switchesData.ContainsKey(request.RequestId))
                {
                    return;
                }
                m_switchesData.Remove(request.RequestId);
            }
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                foreach (Switch sw in request.Switches)
                {
                    request.MapMacToIp(sw);
                    Switch dbSwitch = context.RackEquipment.OfType<Switch>().Include("Ports").FirstOrDefault(s => s.EquipID == sw.EquipID);
                    if (dbSwitch == null)
                    {
                        continue;
                    }
                    // Computed before dbSwitch.IP is overwritten; an empty reply IP leaves the
                    // stored IP unchanged and raises no alarm.
                    bool isIpChanged = !string.IsNullOrEmpty(sw.IP) && dbSwitch.IP != sw.IP;
                    if (!string.IsNullOrEmpty(sw.IP))
                    {
                        dbSwitch.IP = sw.IP;
                    }
                    dbSwitch.DiscoveryRunning = false;
                    foreach (SwitchPort port in dbSwitch.Ports.OfType<SwitchPort>())
                    {
                        foreach (SwitchPortData data in sw.PortsData.Where(d => d.Port == port.PortNum))
                        {
                            // Only pairs not already on the port are added and mark it changed; a
                            // missing IP is stored as an empty string.
                            if (!port.IsMacIpExists(data.Ip ?? "", data.Mac))
                            {
                                port.MacIps.Add(new MacIp(data.Ip ?? "", data.Mac));
                                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                            }
                        }
                    }
                    ChangeMonitor.Instance.SetChange(context, dbSwitch, ChangeStatus.Update);
                    // Each switch is saved on its own, and its alarm is raised only after that
                    // save.
                    context.SaveChanges();
                    if (isIpChanged)
                    {
                        NotifyManager.Instance.RaiseDiscoveryAlarm(dbSwitch, true);
                    }
                }
            }
            // A global request also clears the IsDiscoveryStarted setting; manual requests only
            // log, and other types finish without a log entry.
            if (request is GlobalRequest)
            {
                ConfigWrapper.Instance.Write("IsDiscoveryStarted", "false");
                LogManager.AddLog(Category.User, LogCategory.Discovery, ObnoLix.Resources.LogsResources.Log_DiscoveryFinished, null, TraceEventType.Information);
            }
            else if (request.Type == RequestType.Manual)
            {
                LogManager.AddLog(Category.User, LogCategory.Discovery, ObnoLix.Resources.LogsResources.Log_SwitchDiscoveryFinished, null, TraceEventType.Information);
            }
            DiscoveryManager.Instance.RemoveRequest(request);
        }
    }
}
