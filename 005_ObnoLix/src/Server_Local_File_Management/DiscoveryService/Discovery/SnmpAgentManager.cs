/*
 * Keeps the local SNMP agent's system name, location and contact in one shared SnmpAgent. The
 * values are loaded from configuration when the singleton is first built, then handed as varbinds
 * to DiscoveryManager to open the agent. UpdateSnmpAgent sends changed values to the running agent
 * with an SNMP set on the loopback address unless isFromMib is true. It then stores the values in
 * memory, writes them back to configuration, records an update in the database and logs it. Init
 * must load configuration before opening the agent, because the varbinds come from the loaded
 * values.
 */
using System.Collections.Generic;
using ObnoLix.Utility;
using ObnoLix.Resources;
using ObnoLix.Security;
using System.Diagnostics;
using System.Linq;

namespace ObnoLix.Discovery
{
    public class SnmpAgentManager
    {
        private const int COMM_PORT = 2243;
        private const string CONFIGURATION_FILE = "Configuration.xml";

        /// <summary>
        /// Holds the Local snmp agent device entity
        /// </summary>
        private static SnmpAgent m_snmpAgentData = new SnmpAgent();

        /// <summary>
        /// The single instance of the snmp agent
        /// </summary>
        private static SnmpAgentManager m_Instanse = new SnmpAgentManager();

        /// <summary>
        /// Gets the single instance of this class
        /// </summary>
        public static SnmpAgentManager Instance
        {
            get { return m_Instanse; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpAgentManager"/> class.
        /// </summary>
        private SnmpAgentManager()
        {
            // Running Init here loads and opens the agent as soon as Instance is first touched;
            // m_snmpAgentData is declared above m_Instanse so it is initialized first, though
            // LoadFromConfig replaces it anyway.
            Init();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        internal void Init()
        {
            LoadFromConfig();
            DiscoveryManager.Instance.OpenSnmpAgent(m_snmpAgentData.GetSnmpVarBinds());
        }

        /// <summary>
        /// Gets the snmp agent detailes.
        /// </summary>
        internal SnmpAgent GetSnmpAgent()
        {
            return m_snmpAgentData;
        }

        /// <summary>
        /// Updates the snmp agent.
        /// </summary>
        /// <param name="agent">The agent.</param>
        internal void UpdateSnmpAgent(SnmpAgent agent, bool isFromMib)
        {
            // When isFromMib is true no SNMP set is sent; only the stored copy, configuration,
            // database and log are updated.
            if (!isFromMib)
            {
                List<SnmpProxyAPI.SnmpVarBind> varBinds = new List<SnmpProxyAPI.SnmpVarBind>();
                // Only fields that differ from the stored copy become varbinds, using the MIB-II
                // sysName, sysLocation and sysContact OIDs; if only SysLocation changed, the set
                // carries a single varbind.
                if (m_snmpAgentData.SysName != agent.SysName)
                {
                    varBinds.Add(new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.5.0", SnmpProxyAPI.MessageConstants.SnmpType.STRING, agent.SysName));
                }
                if (m_snmpAgentData.SysLocation != agent.SysLocation)
                {
                    varBinds.Add(new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.6.0", SnmpProxyAPI.MessageConstants.SnmpType.STRING, agent.SysLocation));
                }
                if (m_snmpAgentData.SysContact != agent.SysContact)
                {
                    varBinds.Add(new SnmpProxyAPI.SnmpVarBind("1.3.6.1.2.1.1.4.0", SnmpProxyAPI.MessageConstants.SnmpType.STRING, agent.SysContact));
                }
                DiscoveryManager.Instance.SnmpSet("127.0.0.1", varBinds.ToArray());
            }

            // Copying must come after the comparisons above; done first, every field would already
            // match and no varbind would be built.
            m_snmpAgentData.SysName = agent.SysName;
            m_snmpAgentData.SysLocation = agent.SysLocation;
            m_snmpAgentData.SysContact = agent.SysContact;

            // Saves under the same keys LoadFromConfig reads, so the values are picked up again on
            // the next load.
            SaveToConfig();

            using (WebEntityWrapper Ref = new WebEntityWrapper())
            {
                WebEntities dbContext = Ref.Context;
                // Marks the agent as updated in the change monitor before SaveChanges commits
                // within the same context.
                ChangeMonitor.Instance.SetChange(dbContext, m_snmpAgentData, ChangeStatus.Update);
                dbContext.SaveChanges();

                LogManager.AddLog(Category.User, LogCategory.SNMP, LogsResources.Log_SnmpAgentUpdated, UserManager.GetCurrentUser(dbContext), TraceEventType.Information);
            }
        }

        /// <summary>
        /// Loads from configuration file
        /// </summary>
        private void LoadFromConfig()
        {
            // A fresh object is built on every load, so values from an earlier load are not
            // carried over.
            m_snmpAgentData = new SnmpAgent();

            // SysName is kept under the key ServerName; any key absent from the returned
            // dictionary leaves that property at its SnmpAgent default.
            Dictionary<string, string> snmpSettings = ConfigWrapper.Instance.Read(new string[] { "ServerName", "SysLocation", "SysContact" });
            foreach (var item in snmpSettings)
            {
                if (item.Key == "ServerName") m_snmpAgentData.SysName = item.Value;
                if (item.Key == "SysLocation") m_snmpAgentData.SysLocation = item.Value;
                if (item.Key == "SysContact") m_snmpAgentData.SysContact = item.Value;
            }
        }

        /// <summary>
        /// Save to configuration file
        /// </summary>
        private void SaveToConfig()
        {
            Dictionary<string, string> snmpSettings = new Dictionary<string, string>();
            snmpSettings.Add("ServerName", m_snmpAgentData.SysName);
            snmpSettings.Add("SysLocation", m_snmpAgentData.SysLocation);
            snmpSettings.Add("SysContact", m_snmpAgentData.SysContact);

            ConfigWrapper.Instance.Write(snmpSettings);
        }

    }
}
