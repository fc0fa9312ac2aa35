/*
 * Holds one switch port record made of a MAC address, an IP and a port number, with settable
 * properties and a text form for logging.
 */
namespace SnmpProxyAPI
{
    public class SwitchPortData
    {
        private string mac;
        private string ip;
        private int port;

        public string Mac
        {
            get { return this.mac; }
            set { this.mac = value; }
        }

        public string Ip
        {
            get { return this.ip; }
            set { this.ip = value; }
        }

        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        public SwitchPortData(string mac, string ip, int port)
        {
            this.mac = mac;
            this.ip = ip;
            this.port = port;
        }

        /// <summary>
        /// For example, MAC "m", IP "i" and port 5 give "SwitchPortData[ MAC=m, IP=i, Port=5]".
        /// </summary>
        public override string ToString()
        {
            return "SwitchPortData[ MAC=" + mac + ", IP=" + ip + ", Port=" + port + "]";
        }
    }
}
