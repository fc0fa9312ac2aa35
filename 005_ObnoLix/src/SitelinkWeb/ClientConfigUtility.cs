/*
 * Reads and writes named settings in Configuration.xml in the application's base directory through
 * one shared instance. Every method loads the whole file on each call, so values are never cached,
 * and each write loads, changes and saves the full file. Reads return an empty string for any
 * missing element, and writes add an element when it is absent. The public constants name the
 * child elements that the rest of the program reads and writes.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace ObnoLix.Utility
{
    public class ConfigWrapper
    {
        #region Singleton
        /// <summary>
        /// Created once when the class is first used; the private constructor keeps other code from
        /// making more instances.
        /// </summary>
        private static ConfigWrapper m_Instanse = new ConfigWrapper();
        public static ConfigWrapper Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        private ConfigWrapper() { }
        #endregion

        #region Configuration file names

        const string CONFIGURATION_FILE = "Configuration.xml";

        #endregion

        #region Xml configuration elements constants

        /// <summary>
        /// Element names under the root of Configuration.xml; each setting is stored as the text of
        /// the element with this name.
        /// </summary>
        public const string SITE_IP = "SiteLicenseIP";
        public const string SERVER_IP = "ServerIP";
        public const string SERVER_VERSION = "ServerVersion";
        public const string DB_NAME = "DBName";
        public const string DB_SERVER = "DBServer";
        public const string DB_USER = "DBUser";
        public const string DB_PASSWORD = "DBPassword";
        public const string DEBUG_LOG = "DebugLog";
        public const string ALARMS_COUNT = "AlarmsCount";
        public const string WO_COUNT = "WorkOrdersCount";
        public const string LOG_COUNT = "LogsCount";
        public const string SYS_NAME = "ServerName";
        public const string SYS_CONTACT = "SysContact";
        public const string SYS_LOCATION = "SysLocation";
        public const string SYS_DOWN = "SysDown";
        public const string DISABLE_OUTLET = "DisableOutlet";
        public const string EMAIL_SENT = "EmailSent";
        public const string CURRENT_CULTURE = "Culture";
        public const string AD_GROUP = "ADGroup";
        public const string LAST_DISCOVERY = "LastDiscovery";
        public const string IS_DISCOVERY_STARTED = "IsDiscoveryStarted";
        public const string LAST_BACKUP = "LastBackup";

        public const string SERVER_WAN_NAME = "ServerWanName";
        #endregion

        #region Write methods

        /// <summary>
        /// This function reads configuration information from file 
        /// according to the elemName.
        /// </summary>
        public string Read(string elemName)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIGURATION_FILE);

            // The file must exist and hold well-formed XML, or XElement.Load throws.
            XElement config = XElement.Load(filePath);
            // A missing element yields an empty string rather than null, so callers can't tell an
            // absent setting from an empty one.
            string elemValue = config.Element(elemName) == null ? "" : config.Element(elemName).Value;

            return elemValue;
        }

        /// <summary>
        /// This function updates/writes configuration information to file 
        /// according to the elemName.
        /// </summary>
        public void Write(string elemName, string elemValue)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIGURATION_FILE);
            XElement config = XElement.Load(filePath);
            // SetElementValue replaces the element's text, adds the element when it is absent, and
            // removes it when elemValue is null.
            config.SetElementValue(elemName, elemValue);
            config.Save(filePath);
        }

        /// <summary>
        /// This function reads configuration information from file 
        /// according to the elemName array.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Read(string[] elemNames)
        {
            System.Collections.Generic.Dictionary<string, string> dic =
                new System.Collections.Generic.Dictionary<string, string>();
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIGURATION_FILE);

            XElement config = XElement.Load(filePath);
            string elemValue = "";
            foreach (string elemName in elemNames)
            {
                elemValue = config.Element(elemName) == null ? "" : config.Element(elemName).Value;
                // Dictionary.Add throws if the same name appears twice in elemNames.
                dic.Add(elemName, elemValue);
            }
            return dic;
        }

        /// <summary>
        /// This function updates/writes configuration information to file 
        /// according to the KeyValuePair dictinary.
        /// </summary>
        public void Write(System.Collections.Generic.Dictionary<string, string> parameters)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIGURATION_FILE);
            XElement config = XElement.Load(filePath);
            // All pairs are applied to one loaded copy and saved together, so the file is written
            // once per call.
            foreach (var kvp in parameters)
            {
                config.SetElementValue(kvp.Key, kvp.Value);
            }
            config.Save(filePath);
        }
        #endregion
    }
}
