/*
 * Collects discovery results as two parallel lists, IPs and MACs, and fills in missing IP
 * addresses on a switch's ports by matching each port's MAC against them. AddIpsMacs appends a
 * batch and bumps the inherited Count, and MapMacToIp reads the lists. Clear must come last,
 * because it nulls both lists and Switches, so any later call to these members meets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnmpProxyAPI;

namespace ObnoLix
{
    internal class DiscoveryRequest : Request
    {
        /// <summary>
        /// m_ips and m_macs are parallel, with the MAC at index i paired to the IP at index i, so
        /// each AddIpsMacs batch needs arrays of equal length to keep them aligned.
        /// </summary>
        private List<string> m_ips = new List<string>();
        private List<string> m_macs = new List<string>();
        private List<Switch> m_switches = new List<Switch>();

        private RequestType m_requestType;

        public List<Switch> Switches
        {
            get { return m_switches; }
            set { m_switches = value; }
        }

        public RequestType Type
        {
            get { return m_requestType; }
            set { m_requestType = value; }
        }

        public int Timeout { get; set; }

        public DiscoveryRequest() { }

        public DiscoveryRequest(int subnetsNum)
        {
            SubnetsNum = subnetsNum;
        }

        public void AddIpsMacs(string[] ips, string[] macs)
        {
            ++Count;
            m_ips.AddRange(ips);
            m_macs.AddRange(macs);
        }

        /// <summary>
        /// Maps MACs to IPs
        /// Those MACs that were not mapped to IPs are less then zero
        /// </summary>
        /// <param name="sw"></param>
        public void MapMacToIp(Switch sw)
        {
            int idx;
            foreach (var item in sw.PortsData)
            {
                if (item.Ip == "" || item.Ip == null)
                {
                    // Only ports with a null or empty Ip are filled. IndexOf takes the first equal
                    // MAC, so with macs {M1, M2, M1} and ips {A, B, C}, a port with Mac M1 gets A.
                    idx = m_macs.IndexOf(item.Mac);
                    if (idx >= 0)
                    {
                        item.Ip = m_ips.ElementAt(idx);
                    }
                }
            }
        }

        public override void Clear()
        {
            m_ips.Clear();
            m_ips = null;
            m_macs.Clear();
            m_macs = null;
            foreach (var item in m_switches)
            {
                item.ClearPortData();
            }
            m_switches.Clear();
            m_switches = null;
        }
    }
}
