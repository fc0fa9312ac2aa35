using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace CommonControlLib.Brands
{
    /// <summary>
    /// Singleton class to control content of the Brand and Skin Configuration file.
    /// </summary>
    public class BrandConfManager
    {
        /// <summary>
        /// Brand Configuration File
        /// </summary>
        private const string BRAND_CONFIGURATION_FILE = "CommonControlLib.Brands.BrandConf.xml";

        /// <summary>
        /// Prefix of Skin Configuration File
        /// </summary>
        private const string SKIN_CONFIGURATION_FILE_PREFIX = "CommonControlLib.Brands.Skin.Skin_";

        /// <summary>
        /// Suffix of Skin Configuration File
        /// </summary>
        private const string SKIN_CONFIGURATION_FILE_SUFFIX = ".xml";

        /// <summary>
        /// Name of the Brand
        /// </summary>
        public const string BRAND_NAME = "BrandName";

        /// <summary>
        ///  Name of the System
        /// </summary>
        public const string SYSTEM_NAME = "SystemName";

        /// <summary>
        ///  Path of the Help File
        /// </summary>
        public const string HELP_FILE_PATH = "HelpFilePath";

        /// <summary>
        ///  OID of the SNMP
        /// </summary>
        public const string SNMP_OID = "SnmpOID";

        /// <summary>
        ///  OID of the Scanner Trap
        /// </summary>
        public const string SCANNER_TRAP_OID = "ScannerTrapOID";

        /// <summary>
        ///  OID of the Panel Trap
        /// </summary>
        public const string PANEL_TRAP_OID = "PanelTrapOID";

        /// <summary>
        ///  OID of the Panel Port Trap
        /// </summary>
        public const string PANELPORT_TRAP_OID = "PanelPortTrapOID";

        /// <summary>
        ///  OID of the Outlet Trap
        /// </summary>
        public const string OUTLET_TRAP_OID = "OutletTrapOID";

        /// <summary>
        ///  OID of the PC Trap
        /// </summary>
        public const string PC_TRAP_OID = "PCTrapOID";

        /// <summary>
        ///  OID of the Work Outlet Trap
        /// </summary>
        public const string WO_TRAP_OID = "WOTrapOID";

        /// <summary>
        ///  OID of the Discovery Trap
        /// </summary>
        public const string DISCOVERY_TRAP_OID = "DiscoveryTrapOID";

        /// <summary>
        ///  OID of the Licensing Trap
        /// </summary>
        public const string LICENSING_TRAP_OID = "LicensingTrapOID";

        /// <summary>
        ///  OID of the General Trap
        /// </summary>
        public const string GENERAL_TRAP_OID = "GeneralTrapOID";

        /// <summary>
        ///  OID of the Active Directory Trap
        /// </summary>
        public const string ACTIVE_DIRECTORY_TRAP_OID = "ActiveDirectoryTrapOID";

        /// <summary>
        ///  OID of the Server Name
        /// </summary>
        public const string SERVER_NAME_OID = "ServerNameOID";

        /// <summary>
        ///  OID of the Date
        /// </summary>
        public const string DATE_OID = "DateOID";

        /// <summary>
        ///  OID of the Alarm Id
        /// </summary>
        public const string ALARM_ID_OID = "AlarmIdOID";

        /// <summary>
        ///  OID of the Alarm Details
        /// </summary>
        public const string ALARM_DETAILS_OID = "AlarmDetailsOID";

        /// <summary>
        ///  OID of the Message
        /// </summary>
        public const string MESSAGE_OID = "MessageOID";

        /// <summary>
        ///  OID of the Object Details
        /// </summary>
        public const string OBJECT_DETAILS_OID = "ObjectDetailsOID";

        /// <summary>
        ///  OID of the Scanner Id
        /// </summary>
        public const string SCANNER_ID_OID = "ScannerIdOID";

        /// <summary>
        ///  OID of the Contact Port
        /// </summary>
        public const string CONTACTPORT_TRAP_OID = "ContactPortTrapOID";

        /// <summary>
        ///  OID of the Passive Port
        /// </summary>
        public const string PASSIVEPORT_TRAP_OID = "PassivePortTrapOID";

        /// <summary>
        /// ChilWindow Logo Position
        /// </summary>
        public const string CHILD_WINDOW_LOGO_POSITION = "ChildWindowLogoPosition";

        /// <summary>
        /// Child Window Logo Height for the Panel Feedback 
        /// </summary>
        public const string PF_CHILD_WINDOW_LOGO_HEIGHT = "PFChildWindowLogoHeight";

        /// <summary>
        /// Child Window Logo Width for the Panel Feedback 
        /// </summary>
        public const string PF_CHILD_WINDOW_LOGO_WIDTH = "PFChildWindowLogoWidth";

        /// <summary>
        /// Child Window Logo Height for the Dashboard. 
        /// </summary>
        public const string DASHBOARD_CHILD_WINDOW_LOGO_HEIGHT = "DashboardChildWindowLogoHeight";

        /// <summary>
        /// Child Window Logo Width for the Dashboard. 
        /// </summary>
        public const string DASHBOARD_CHILD_WINDOW_LOGO_WIDTH = "DashboardChildWindowLogoWidth";

        /// <summary>
        /// Styles of the windows for Panel Feedback
        /// </summary>
        public const string PF_CHILD_WINDOW_STYLE = "PFChildWindowStyle";

        /// <summary>
        ///  Language chooser parameter of the Help File Path
        /// </summary>
        private const string HELP_FILE_PATH_PARAMETER = "{lang}";

        /// <summary>
        ///  Brand Configuration File content
        /// </summary>
        private XDocument _brandConfFileContent;

        /// <summary>
        ///  Brand Configuration dictionary
        /// </summary>
        private Dictionary<string, string> _brandConfDictionary;

        /// <summary>
        ///  Skin Configuration File content
        /// </summary>
        private XDocument _skinConfFileContent;

        /// <summary>
        /// Singelton Instance
        /// </summary>
        private static BrandConfManager _instanse = new BrandConfManager();

        /// <summary>
        /// singleton instance property
        /// </summary>
        public static BrandConfManager Instance
        {
            // Every caller shares one instance. It is built by the static field initializer, so
            // the brand and skin files are read only once, when the type is first used.
            get { return _instanse; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private BrandConfManager()
        {
            // The resource name is the full manifest name of the embedded file. Default namespace,
            // folder and file name must match it exactly.
            Stream brandStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(BRAND_CONFIGURATION_FILE);
            _brandConfFileContent = XDocument.Load(XmlReader.Create(brandStream));
            _brandConfDictionary = new Dictionary<string, string>();
            string brandName = string.Empty;

            // BrandName is cached right away, so Read serves it from the dictionary without
            // querying the XML again.
            if (this._brandConfFileContent != null && this._brandConfFileContent.Root.Element(BRAND_NAME) != null)
            {
                brandName = this._brandConfFileContent.Root.Element(BRAND_NAME).Value;
                _brandConfDictionary.Add(BRAND_NAME, brandName);
            }

            // Without a brand name no skin file is loaded and _skinConfFileContent stays null, so
            // Read then looks only at the brand file.
            if (!string.IsNullOrEmpty(brandName))
            {
                // The skin resource is derived from the brand. For example, brand "Blue" gives
                // "CommonControlLib.Brands.Skin.Skin_Blue.xml".
                string skinConfigurationFileName = SKIN_CONFIGURATION_FILE_PREFIX + brandName + SKIN_CONFIGURATION_FILE_SUFFIX;
                Stream skinStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(skinConfigurationFileName);
                this._skinConfFileContent = XDocument.Load(XmlReader.Create(skinStream));
            }
        }

        /// <summary>
        /// Reads a value from Brand Configuration File
        /// </summary>
        /// <param name="elemName">The name of the element</param>
        /// <returns></returns>
        public string Read(string elemName)
        {
            string elemValue = "";

            // On a miss, TryGetValue resets elemValue to null. A name found in neither file
            // therefore returns null, not the empty string it was first given.
            if (!(_brandConfDictionary.TryGetValue(elemName, out elemValue)))
            {
                // The brand file takes precedence: the skin file is consulted only when the brand
                // root has no element of that name.
                if (this._brandConfFileContent != null)
                {
                    if (this._brandConfFileContent.Root.Element(elemName) != null)
                    {
                        // Only found values are cached. A name absent from both files is searched
                        // again on every call.
                        elemValue = this._brandConfFileContent.Root.Element(elemName).Value;
                        _brandConfDictionary.Add(elemName, elemValue);
                    }
                    else if (this._skinConfFileContent != null && this._skinConfFileContent.Root.Element(elemName) != null)
                    {
                        elemValue = this._skinConfFileContent.Root.Element(elemName).Value;
                        _brandConfDictionary.Add(elemName, elemValue);
                    }
                }
            }

            return elemValue;
        }

        /// <summary>
        /// Gets Help File Path from the Configuration File
        /// Changes the Parameter {lang} with selected Language (if it is contains) 
        /// </summary>
        /// <param name="culture">Selected Language</param>
        /// <returns>The Help File Path</returns>
        public string GetHelpFilePath(string culture)
        {
            string path = Read(BrandConfManager.HELP_FILE_PATH);
            // Instance is this same object, because the constructor is private and only one
            // instance exists.
            if (Instance.Read(BrandConfManager.HELP_FILE_PATH).Contains(BrandConfManager.HELP_FILE_PATH_PARAMETER))
            {                 
                // The {lang} placeholder is replaced with the lower-cased culture. For example,
                // "help/{lang}/index.htm" with "de-DE" gives "help/de-de/index.htm".
                return path.Replace(BrandConfManager.HELP_FILE_PATH_PARAMETER, culture.ToLower());
            }
            return path;
        }    
    }
}
