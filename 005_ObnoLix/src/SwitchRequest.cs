/*
 * Discovery request for one switch. The constructor copies the switch's id, name, IP and MAC, sets
 * the request type, and makes the switch the only entry of Switches. Started stays false until a
 * caller sets it.
 */
using System;
using SnmpProxyAPI;

namespace ObnoLix
{
    internal class SwitchRequest : DiscoveryRequest
    {
        private int m_id;
        private string m_name;
        private string m_ip;
        private string m_mac;
        private bool m_started;
        private DateTime m_sendTime;

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Ip
        {
            get { return m_ip; }
            set { m_ip = value; }
        }

        public string Mac
        {
            get { return m_mac; }
            set { m_mac = value; }
        }

        public bool Started
        {
            get { return m_started; }
            set { m_started = value; }
        }

        public DateTime SendTime
        {
            get { return m_sendTime; }
            set { m_sendTime = value; }
        }

        public SwitchRequest(RequestType type, Switch sw)
        {
            Id = sw.EquipID;
            Name = sw.EquipName;
            Ip = sw.IP;
            Mac = sw.MAC;
            Type = type;
            // SendTime is local time 60 seconds after construction, so a request built at 10:00:00
            // reads 10:01:00.
            SendTime = DateTime.Now.AddSeconds(60);

            Switches.Add(sw);
        }
    }
}
