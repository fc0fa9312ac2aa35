/*
 * Builds the content of an SNMP trap from an alarm. The constructor picks the trap OID from the
 * alarm's category, then assembles variable bindings that pair brand-configured OIDs with alarm
 * fields. Every OID is read by key through BrandConfManager, and the server name is read through
 * ConfigWrapper. Oid and Varbinds are plain settable properties, so callers can replace either
 * after construction.
 */
using System.Collections.Generic;
using CommonControlLib.Brands;
using ObnoLix.Utility;
using PropertiesHelper.Resources.Alarms;
using SnmpProxyAPI;
using static SnmpProxyAPI.MessageConstants;

namespace ObnoLix.Discovery
{
    public class Trap
    {
        /// <summary>
        /// Stays null when the alarm's category is null or matches none of the switch cases.
        /// </summary>
        private string m_oid; 
        private List<SnmpVarBind> m_varbinds;

        public string Oid
        {
            get
            {
                return m_oid;
            }
            set
            {
                m_oid = value;
            }

        }

        public List<SnmpVarBind> Varbinds
        {
            get
            {
                return m_varbinds;
            }
            set
            {
                m_varbinds = value;
            }
        }

        public Trap(Alarm alarm)
        {
            // A null CategoryID matches no case. A Scanner alarm reads the "ScannerTrapOID" key.
            // SmartPanel and ScannerPort alarms both read "PanelTrapOID".
            switch ((AlarmsCategory?)alarm.CategoryID)
            {
                case AlarmsCategory.Scanner:
                    m_oid = BrandConfManager.Instance.Read("ScannerTrapOID");
                    break;
                case AlarmsCategory.SmartPanel:
                case AlarmsCategory.ScannerPort:
                    m_oid = BrandConfManager.Instance.Read("PanelTrapOID");
                    break;
                case AlarmsCategory.PatchCord:
                    m_oid = BrandConfManager.Instance.Read("PCTrapOID");
                    break;
                case AlarmsCategory.WorkOrder:
                    m_oid = BrandConfManager.Instance.Read("WOTrapOID");
                    break;
                case AlarmsCategory.SmartPanelPort:
                    m_oid = BrandConfManager.Instance.Read("PanelPortTrapOID");
                    break;
                case AlarmsCategory.Discovery:
                    m_oid = BrandConfManager.Instance.Read("DiscoveryTrapOID");
                    break;
                case AlarmsCategory.Licensing:
                    m_oid = BrandConfManager.Instance.Read("LicensingTrapOID");
                    break;
                case AlarmsCategory.General:
                    m_oid = BrandConfManager.Instance.Read("GeneralTrapOID");
                    break;
                case AlarmsCategory.ActiveDirectory:
                    m_oid = BrandConfManager.Instance.Read("ActiveDirectoryTrapOID");
                    break;
                case AlarmsCategory.ContactPort:
                    m_oid = BrandConfManager.Instance.Read("ContactPortTrapOID");
                    break;
                case AlarmsCategory.PassivePort:
                    m_oid = BrandConfManager.Instance.Read("PassivePortTrapOID");
                    break;
            }

            // Six bindings in a fixed order: server name, date, alarm id, alarm details, object
            // details and message. The date is sent with type STRING, and only the alarm id uses
            // INTEGER.
            m_varbinds = new List<SnmpVarBind>(){
                new SnmpVarBind(BrandConfManager.Instance.Read("ServerNameOID"), SnmpType.STRING, ConfigWrapper.Instance.Read("ServerName")),
			    new SnmpVarBind(BrandConfManager.Instance.Read("DateOID"), SnmpType.STRING, alarm.Date),
			    new SnmpVarBind(BrandConfManager.Instance.Read("AlarmIdOID"), SnmpType.INTEGER, alarm.AlarmID),
                new SnmpVarBind(BrandConfManager.Instance.Read("AlarmDetailsOID"), SnmpType.STRING, alarm.GetAlarmTrapDetails()),
                new SnmpVarBind(BrandConfManager.Instance.Read("ObjectDetailsOID"), SnmpType.STRING, alarm.GetAlarmObjectTrapDetails()),
                new SnmpVarBind(BrandConfManager.Instance.Read("MessageOID"), SnmpType.STRING, alarm.Message)
		    };

            // The scanner id is added as a seventh binding only when the alarm has a scanner.
            if (alarm.Scanner != null)
            {
                // Loads the license reference on demand, so ScannerLicense is populated before
                // ScannerHWID is read.
                if (!alarm.Scanner.ScannerLicenseReference.IsLoaded)
                {
                    alarm.Scanner.ScannerLicenseReference.Load();
                }
                m_varbinds.Add(new SnmpVarBind(BrandConfManager.Instance.Read("ScannerIdOID"), SnmpType.INTEGER, alarm.Scanner.ScannerLicense.ScannerHWID));
            }
        }
    }
}
