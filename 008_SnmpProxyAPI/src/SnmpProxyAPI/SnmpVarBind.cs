/*
 * Holds one OID, its SNMP type and a value as a mutable triple. MessageBuilder reads all three to
 * write a varbind element, turning STRING and IP_ADDRESS values into character codes.
 */
using System;

namespace SnmpProxyAPI {
    public class SnmpVarBind {
        private String oid;
        private SnmpProxyAPI.MessageConstants.SnmpType snmpType;
        private Object snmpValue;

        public SnmpVarBind(String oid, SnmpProxyAPI.MessageConstants.SnmpType snmpType, Object snmpValue) {
            this.oid = oid;
            this.snmpType = snmpType;
            this.snmpValue = snmpValue;
        }

        public String Oid {
            get { return oid; }
            set { oid = value; }
        }
        public SnmpProxyAPI.MessageConstants.SnmpType Type {
            get { return snmpType; }
            set { snmpType = value; }
        }
        public Object Value {
            get { return snmpValue; }
            set { snmpValue = value; }
        }
        /// <summary>
        /// Text for debugging; a null Value shows as nothing after Value=.
        /// </summary>
        public override String ToString() {
            return "SnmpVarBind[OID=" + oid + ", Type=" + snmpType.ToString() + ", Value=" + Value + "]";
        }
    }
}
