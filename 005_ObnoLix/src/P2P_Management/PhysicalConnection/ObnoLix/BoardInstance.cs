/*
 * Exposes an SNMP agent's system-group values as a WCF data contract and turns them into an array
 * of SNMP variable bindings. Name, contact, location, id and timestamp are stored fields.
 * Description, object id and services are computed on every read from brand configuration,
 * resources or a constant, so values written to them are dropped. Deserialization stamps the
 * current UTC time, and GetSnmpVarBinds reads all seven values at call time.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using System.Data;
using System.Data.SqlClient;
using ObnoLix.Discovery;
using PropertiesHelper.Resources.Messages;
using System.Web;

namespace ObnoLix
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SnmpAgent : EntityObject
    {


        private const string CONFIGURATION_FILE = "Configuration.xml";
        private const string SYS_DESCRIPTION_PREFIX = "SNMP_DESC_";

        private int m_id;
        private string m_sysName;
        private string m_sysContact;
        private string m_sysLocation;
        private DateTime m_timestamp;

        /// <summary>
        /// A new instance starts with id 1, and its string fields stay null until they are
        /// assigned.
        /// </summary>
        internal SnmpAgent()
        {
            m_id = 1;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysName
        {
            get { return m_sysName; }
            set { m_sysName = value; }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysContact
        {
            get { return m_sysContact; }
            set { m_sysContact = value; }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysLocation
        {
            get { return m_sysLocation; }
            set { m_sysLocation = value; }
        }

        /// <summary>
        /// this parameter ALWAYS returns value from properties.
        /// NO SETTER ALLOWED!
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysDescription
        {
            // The resource key is the prefix plus the configured brand name, so brand "X" reads
            // the MessageResources property "SNMP_DESC_X" by reflection. If no such property
            // exists, GetProperty returns null and this getter throws.
            get 
            {
                string sysDescResourceStr = SYS_DESCRIPTION_PREFIX + CommonControlLib.Brands.BrandConfManager.Instance.Read("BrandName");
                Type msgResourcesType = typeof(MessageResources);
                string sysDesc = (string)msgResourcesType.GetProperty(sysDescResourceStr).GetValue(new MessageResources(), null);
                return sysDesc; 
            }
            // The empty setter lets the data contract serializer assign the member, but any
            // incoming value is discarded.
            set { } //not in use
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysObjectId
        {
            get 
            {
                // This is read from brand configuration on every access and is never cached or
                // stored.
                string sysObjectIdStr = CommonControlLib.Brands.BrandConfManager.Instance.Read("SnmpOID");
                return sysObjectIdStr; 
            }
            set { } //not in use
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SysServices
        {
            // This is a constant 1 whatever was deserialized or assigned.
            get { return 1; }
            set { } //not in use
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // This runs after WCF deserialization and replaces any timestamp the sender supplied
            // with the receiver's current UTC time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        internal SnmpProxyAPI.SnmpVarBind[] GetSnmpVarBinds()
        {
            // Each OID is paired with the property of matching meaning, and the third entry
            // carries a constant 0 rather than a property. The computed getters run here, so a
            // missing brand resource makes this call throw.
            SnmpProxyAPI.SnmpVarBind[] varBinds = 
                new SnmpProxyAPI.SnmpVarBind[]
                {
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.1.0",SnmpProxyAPI.MessageConstants.SnmpType.STRING,this.SysDescription),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.2.0",SnmpProxyAPI.MessageConstants.SnmpType.STRING,this.SysObjectId),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.3.0",SnmpProxyAPI.MessageConstants.SnmpType.LONG,0),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.4.0",SnmpProxyAPI.MessageConstants.SnmpType.STRING,this.SysContact),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.5.0",SnmpProxyAPI.MessageConstants.SnmpType.STRING,this.SysName),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.6.0",SnmpProxyAPI.MessageConstants.SnmpType.STRING,this.SysLocation),
                    new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.7.0",SnmpProxyAPI.MessageConstants.SnmpType.LONG,this.SysServices)
                };

            return varBinds;
        }

        // winner of most pointless functions award.
        internal static SnmpAgent GetSnmpAgent(int id, WebEntities context)
        {
            // The agent comes from the SnmpAgentManager singleton rather than from a lookup by id
            // in the given context.
            return SnmpAgentManager.Instance.GetSnmpAgent();
        }



    }

}
