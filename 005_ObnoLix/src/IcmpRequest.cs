/*
 * Holds one ICMP check: the target IP, the switch port id it belongs to, a connection flag, and
 * the time to act.
 */
using System;

namespace ObnoLix
{
    internal class IcmpRequest : Request
    {
        private string m_ip;
        private int m_switchPortId;
        private bool m_isConn;
        /// <summary>
        /// ActionTime starts at DateTime.MaxValue, which compares later than any real time, until a
        /// caller sets it.
        /// </summary>
        private DateTime m_actionTime = DateTime.MaxValue;

        public string Ip
        {
            get { return m_ip; }
            set { m_ip = value; }
        }

        public int SwPortId
        {
            get { return m_switchPortId; }
            set { m_switchPortId = value; }
        }

        public bool Connection
        {
            get { return m_isConn; }
            set { m_isConn = value; }
        }

        public DateTime ActionTime
        {
            get { return m_actionTime; }
            set { m_actionTime = value; }
        }

        public IcmpRequest(int swPortId, string ip, bool isConn)
        {
            SwPortId = swPortId;
            Ip = ip;
            Connection = isConn;
        }
    }
}
