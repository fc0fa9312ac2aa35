/*
 * Creates, updates, lists and deletes alarm records through the single shared NotifyManager
 * instance. Most Raise methods build an Alarm with a category, a Message formatted from
 * AlarmsResources, a ResourceID naming that resource and comma-joined Parameters. They then hand
 * it to AddAlarm, which stores it, records an insert with ChangeMonitor and sends a trap through
 * TrapsManager. Methods given a WebEntities context add to that context, so AddAlarm's SaveChanges
 * calls also commit anything else pending in it; the others open their own WebEntityWrapper per
 * call. The static update and delete methods usually pair each entity change with a ChangeMonitor
 * record before saving, while bulk deletion by id goes straight to a stored procedure in batches.
 */
using ObnoLix.SiteLicenseService;
using ObnoLix.Utility;
using PropertiesHelper.Resources.Alarms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;

namespace ObnoLix
{
    public partial class NotifyManager
    {
        #region Constructions and Instance

        private const int ALARMS_LIMIT = 10000;
        /// <summary>
        /// Configuration key whose value is parsed as an int on each GetAlarms call to set the page
        /// size; a value int.Parse can't read makes GetAlarms throw.
        /// </summary>
        private const string ALARMS_COUNT = "AlarmsCount";
        /// <summary>
        /// Largest number of ids sent to the delete stored procedure in one call; DeleteAlarms
        /// splits longer lists into runs of this size.
        /// </summary>
        private const int DELETE_BULK = 5000;

        /// <summary>
        /// Single shared instance; the private constructor below keeps other code from creating
        /// more.
        /// </summary>
        public static NotifyManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        /// <summary>
        /// Created by the static field initializer before Instance is first read, so Instance never
        /// returns null.
        /// </summary>
        private static NotifyManager m_Instanse = new NotifyManager();

        private NotifyManager()
        {
        }

        #endregion

        #region Add Alarms

        /// <summary>
        /// Shared last step of the Raise methods: fills in date and status, stores the alarm in the
        /// given context, records the insert for change tracking and sends a trap. Saving here also
        /// commits other pending work in the caller's context.
        /// </summary>
        private void AddAlarm(Alarm alarm, WebEntities context)
        {

            // A date left at its default is replaced by local now; callers such as
            // RaiseGeneralAlarm that set Date keep their value.
            if (alarm.Date == DateTime.MinValue)
                alarm.Date = DateTime.Now;
            // New alarms start at status 0 whatever the caller set.
            alarm.Status = 0;
            // A message equal to the empty string skips both storing and the trap; a null message
            // still passes this test.
            if (alarm.Message != "")
            {
                try
                {
                    context.AddToAlarms(alarm);
                    // The alarm is saved first, then the change record is added and saved in a
                    // second call, so a failure while recording the change comes after the alarm
                    // is already stored.
                    context.SaveChanges();
                    ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Insert);
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    // Any exception from either save ends here and is not rethrown; only the
                    // duplicate-change cleanup runs, and the trap below is still sent.
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }

                // Sent whether or not storing succeeded, for each alarm whose message isn't the
                // empty string.
                TrapsManager.Instance.SendTrap(alarm);
            }
        }

        /// <summary>
        /// Raises a port-state alarm in the caller's context, choosing the message by the port's
        /// ScannerStatus. Example: status Unstable on panel "A" port 7 gives resource
        /// Alarm_UnstableStatePort with Parameters "A,7"; any status not listed falls to
        /// Alarm_UndefinedStatePort.
        /// </summary>
        internal void RaisePortScannerStateAlarm(int scannerId, CopperPort port, WebEntities context)
        {
            // The scanner is looked up in the caller's context; an unknown scannerId leaves
            // Scanner null rather than failing.
            Alarm alarm = new Alarm { Port = port,
                Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId),
                CategoryID = (int)AlarmsCategory.SmartPanelPort
            };

            // A null port returns after the scanner lookup above has already run, without adding
            // anything.
            if (null == port) return;
            // The panel name comes from the port's SmartPanel, which must be reachable here.
            string panelName = port.SmartPanel.EquipName;
            switch (port.ScannerStatus)
            {
                case (int)OutletStatus.Open:
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_OpenStateSmartPort, panelName, port.PortNum);
                        // ResourceID keeps the name of the resource whose format produced Message.
                        alarm.ResourceID = "Alarm_OpenStateSmartPort";
                        break;
                    }
                case (int)OutletStatus.Outlet:
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_OutletStatePort, panelName, port.PortNum);
                        alarm.ResourceID = "Alarm_OutletStatePort";
                        break;
                    }
                case (int)OutletStatus.DeviceOrSwitch:
                    {

                        alarm.Message = String.Format(AlarmsResources.Alarm_PartialStatePort, panelName, port.PortNum);
                        alarm.ResourceID = "Alarm_PartialStatePort";
                        break;
                    }
                case (int)OutletStatus.DeviceAndSwitch:
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_FullStatePort, panelName, port.PortNum);
                        alarm.ResourceID = "Alarm_FullStatePort";
                        break;
                    }
                case (int)OutletStatus.Unstable:
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UnstableStatePort, panelName, port.PortNum);
                        alarm.ResourceID = "Alarm_UnstableStatePort";
                        break;
                    }
                default:
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UndefinedStatePort, panelName, port.PortNum);
                        alarm.ResourceID = "Alarm_UndefinedStatePort";
                        break;
                    }
            }
            // Parameters repeats the two format arguments joined by a comma, in the same order as
            // in Message.
            alarm.Parameters = (panelName + "," + port.PortNum);
            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Picks one of eight messages from three choices: designed or not, connected or not,
        /// copper or any other hardware type. IsDesigned and IsConnected are compared with true, so
        /// any other value takes the else branch. In all eight branches ppPort supplies the first
        /// name and number and ccPort the second.
        /// </summary>
        internal void RaiseSmartPcAlarm(int scannerId, PatchCord patchCord, SmartPanelPort ppPort, SmartPanelPort ccPort, WebEntities context, PanelHWType patchCordType)
        {
            // Returns without an alarm when there is no patch cord; ppPort and ccPort are read
            // without a null check, so callers must pass both.
            if (null == patchCord) return;
            Alarm alarm = new Alarm
            {
                Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId),
                CategoryID = (int)AlarmsCategory.PatchCord,
                PortConnection = patchCord
            };

            if (patchCord.IsDesigned == true)
            {
                if (patchCord.IsConnected == true)
                {
                    if (patchCordType == PanelHWType.Copper)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_DesignedCopperPcConnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_DesignedCopperPcConnected";
                        // Parameters has the four values in message order, e.g. panels "PP1" port
                        // 2 and "CC1" port 5 give "PP1,2,CC1,5".
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                    else
                    {
                        // Any hardware type other than Copper is reported with the fiber wording.
                        alarm.Message = String.Format(AlarmsResources.Alarm_DesignedFiberPcConnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_DesignedFiberPcConnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                }
                else
                {
                    if (patchCordType == PanelHWType.Copper)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_DesignedCopperPcDisconnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_DesignedCopperPcDisconnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_DesignedFiberPcDisconnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_DesignedFiberPcDisconnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                }
            }
            else
            {
                if (patchCord.IsConnected == true)
                {
                    if (patchCordType == PanelHWType.Copper)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UnknownCopperPcConnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_UnknownCopperPcConnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UnknownFiberPcConnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_UnknownFiberPcConnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                }
                else
                {
                    if (patchCordType == PanelHWType.Copper)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UnknownCopperPcDisconnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_UnknownCopperPcDisconnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_UnknownFiberPcDisconnected, ppPort.SmartPanel.EquipName, ppPort.PortNum, ccPort.SmartPanel.EquipName, ccPort.PortNum);
                        alarm.ResourceID = "Alarm_UnknownFiberPcDisconnected";
                        alarm.Parameters = (ppPort.SmartPanel.EquipName + "," + ppPort.PortNum + "," + ccPort.SmartPanel.EquipName + "," + ccPort.PortNum);
                    }
                }
            }
            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Raises a patch-cord connected alarm for a connection between a panel port and another
        /// port, after several checks that can return without an alarm.
        /// </summary>
        internal void RaisePcConnectedAlarm(int? scannerId, PortConnection patchCord, WebEntities context)
        {
            if (null == patchCord) return;
            // Skips PatchCord instances and connections where either port's rack equipment
            // reference has no key.
            if (patchCord is PatchCord || patchCord.Port1.RackEquipmentReference.EntityKey == null || patchCord.Port2.RackEquipmentReference.EntityKey == null) return;
            // Connections in AttachedWO or DetachedWO status produce no alarm.
            if (patchCord.Status == (int)PortConnection.ConnectionStatus.AttachedWO || patchCord.Status == (int)PortConnection.ConnectionStatus.DetachedWO) return;
            BasePanelPort p = null;
            Port x = null;
            // p is the panel-port end, preferring Port1; x is the other end. If neither end is a
            // BasePanelPort, p is null and the check below returns.
            if (patchCord.Port1 is BasePanelPort)
            {
                p = patchCord.Port1 as BasePanelPort;
                x = patchCord.Port2;
            }
            else
            {
                p = patchCord.Port2 as BasePanelPort;
                x = patchCord.Port1;
            }
            if (null == p || null == x) return;

            // Parent equipment is loaded so Panel and RackEquipment can be read below.
            p.LoadParent();
            x.LoadParent();

            // No alarm while either scanned end whose panel has a scanner port assigned still
            // reports IsConnected false; ends without a scanner port don't block the alarm.
            if (((p is IScannedPort) && (p.Panel.ScannerPortReference.EntityKey != null) && ((p as IScannedPort).IsConnected == false)) ||
                ((x is IScannedPort) && ((x as BasePanelPort).Panel.ScannerPortReference.EntityKey != null) && ((x as IScannedPort).IsConnected == false)))
                return;

            Alarm alarm = new Alarm();

            // An explicit scanner id wins. Otherwise the scanner attached to p is tried, then the
            // one attached to x if x is a panel port, and the alarm keeps no scanner when neither
            // yields one.
            if (scannerId != null) alarm.Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId.Value);
            else
            {
                Scanner scanner = null;
                if (p.GetOrTestAttachedScanner(ref scanner, true) == false)
                    if (x is BasePanelPort) (x as BasePanelPort).GetOrTestAttachedScanner(ref scanner, true);
                if (scanner != null) alarm.Scanner = scanner;
            }

            alarm.CategoryID = (int)AlarmsCategory.PatchCord;
            alarm.PortConnection = patchCord;

            // The hardware type of p alone decides copper versus fiber wording; any value other
            // than Copper gets fiber.
            PanelHWType hwType = (PanelHWType)p.HwType;

            if (hwType == PanelHWType.Copper)
            {
                if (x is BasePanelPort)
                {
                    // Between two panel ports, p is named first when its panel type is PP,
                    // otherwise x is named first. Example: p on panel "C" port 4 (not PP) and x on
                    // "P" port 9 give Parameters "P,9,C,4".
                    if (p.Panel.PanelType == (byte)ScannerPortType.PP)
                    {

                        alarm.Message = String.Format(AlarmsResources.Alarm_CopperPcConnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                        alarm.ResourceID = "Alarm_CopperPcConnected";
                        alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_CopperPcConnected, x.RackEquipment.EquipName, x.PortNum, p.RackEquipment.EquipName, p.PortNum);
                        alarm.ResourceID = "Alarm_CopperPcConnected";
                        alarm.Parameters = (x.RackEquipment.EquipName + "," + x.PortNum + "," + p.RackEquipment.EquipName + "," + p.PortNum);
                    }
                }
                else
                {
                    // When x is not a panel port the Ic message is used and p is named first.
                    alarm.Message = String.Format(AlarmsResources.Alarm_CopperIcPcConnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                    alarm.ResourceID = "Alarm_CopperIcPcConnected";
                    alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                }
            }
            else
            {
                if (x is BasePanelPort)
                {
                    if (p.Panel.PanelType == (byte)ScannerPortType.PP)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_FiberPcConnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                        alarm.ResourceID = "Alarm_FiberPcConnected";
                        alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_FiberPcConnected, x.RackEquipment.EquipName, x.PortNum, p.RackEquipment.EquipName, p.PortNum);
                        alarm.ResourceID = "Alarm_FiberPcConnected";
                        alarm.Parameters = (x.RackEquipment.EquipName + "," + x.PortNum + "," + p.RackEquipment.EquipName + "," + p.PortNum);
                    }
                }
                else
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_FiberIcPcConnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                    alarm.ResourceID = "Alarm_FiberIcPcConnected";
                    alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                }
            }

            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Raises a patch-cord disconnected alarm either from a connection or, when patchCord is
        /// null, from two loose ports; isWo only matters in the second case.
        /// </summary>
        internal void RaisePcDisconnectedAlarm(int? scannerId, PortConnection patchCord, Port port1, Port port2, bool isWo, WebEntities context)
        {
            // A given connection overrides the port1 and port2 arguments with its own ends.
            if (patchCord != null) { port1 = patchCord.Port1; port2 = patchCord.Port2; }

            // Smart panel ports on either end are excluded; this type check is false for null, so
            // the null test follows it.
            if (port1 is SmartPanelPort || port2 is SmartPanelPort) return;
            if (null == port1 || null == port2) return;
            BasePanelPort p = null;
            Port x = null;
            if (port1 is BasePanelPort)
            {
                p = port1 as BasePanelPort;
                x = port2;
            }
            else
            {
                p = port2 as BasePanelPort;
                x = port1;
            }
            // Same end choice as the connected alarm: p is the panel port, preferring port1, and x
            // the other end.
            if (null == p || null == x) return;

            // Each flag is the end's IsConnected when it is scanned and its panel has a scanner
            // port, else null for unknown; x must also be a BasePanelPort to get a value.
            bool? port1IsConnected = ((p is IScannedPort) && (p.Panel.ScannerPortReference.EntityKey != null)) ? (p as IScannedPort).IsConnected : null;
            bool? port2IsConnected = ((x is IScannedPort) && (x is BasePanelPort) && ((x as BasePanelPort).Panel.ScannerPortReference.EntityKey != null)) ? (x as IScannedPort).IsConnected : null;

            // With a connection, the alarm needs one known end to read false and the other true or
            // unknown. Example: false and null raises it; false and false, or true and true,
            // return.
            if (patchCord != null)
            {
                if (patchCord is PatchCord) return;
                if (port1.RackEquipmentReference.EntityKey == null || port2.RackEquipmentReference.EntityKey == null) return;

                if (patchCord.Status == (int)PortConnection.ConnectionStatus.AttachedWO || patchCord.Status == (int)PortConnection.ConnectionStatus.DetachedWO) return;
                if (!((port1IsConnected == false && (port2IsConnected == true || port2IsConnected == null)) || (port2IsConnected == false && (port1IsConnected == true || port1IsConnected == null)))) return;
            }
            else if (!isWo)
            {
                // Without a connection and outside a work order, return when one end reads false
                // and the other is known; false with unknown still raises the alarm. With isWo set
                // no flag test is made.
                if ((port1IsConnected == false && port2IsConnected != null) || (port2IsConnected == false && port1IsConnected != null)) return;
            }

            Alarm alarm = new Alarm();

            // Scanner choice follows the same order as in RaisePcConnectedAlarm.
            if (scannerId != null) alarm.Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId.Value);
            else
            {
                Scanner scanner = null;
                if (p.GetOrTestAttachedScanner(ref scanner, true) == false)
                    if (x is BasePanelPort) (x as BasePanelPort).GetOrTestAttachedScanner(ref scanner, true);
                if (scanner != null) alarm.Scanner = scanner;
            }

            alarm.CategoryID = (int)AlarmsCategory.PatchCord;
            // Unlike the connected alarm, this one is tied to the panel port p rather than to the
            // connection, which may be null here.
            alarm.Port = p;

            PanelHWType hwType = (PanelHWType)p.HwType;

            // Naming order and the copper or fiber choice follow the same rules as the connected
            // alarm, using the Disconnected resources.
            if (hwType == PanelHWType.Copper)
            {
                if (x is BasePanelPort)
                {
                    if (p.Panel.PanelType == (byte)ScannerPortType.PP)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_CopperPcDisconnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                        alarm.ResourceID = "Alarm_CopperPcDisconnected";
                        alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_CopperPcDisconnected, x.RackEquipment.EquipName, x.PortNum, p.RackEquipment.EquipName, p.PortNum);
                        alarm.ResourceID = "Alarm_CopperPcDisconnected";
                        alarm.Parameters = (x.RackEquipment.EquipName + "," + x.PortNum + "," + p.RackEquipment.EquipName + "," + p.PortNum);
                    }
                }
                else
                {
                    // With a non-panel far end the Ic message is used and p is named first.
                    alarm.Message = String.Format(AlarmsResources.Alarm_CopperIcPcDisconnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                    alarm.ResourceID = "Alarm_CopperIcPcDisconnected";
                    alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                }
            }
            else
            {
                if (x is BasePanelPort)
                {
                    if (p.Panel.PanelType == (byte)ScannerPortType.PP)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_FiberPcDisconnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                        alarm.ResourceID = "Alarm_FiberPcDisconnected";
                        alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_FiberPcDisconnected, x.RackEquipment.EquipName, x.PortNum, p.RackEquipment.EquipName, p.PortNum);
                        alarm.ResourceID = "Alarm_FiberPcDisconnected";
                        alarm.Parameters = (x.RackEquipment.EquipName + "," + x.PortNum + "," + p.RackEquipment.EquipName + "," + p.PortNum);
                    }
                }
                else
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_FiberIcPcDisconnected, p.RackEquipment.EquipName, p.PortNum, x.RackEquipment.EquipName, x.PortNum);
                    alarm.ResourceID = "Alarm_FiberIcPcDisconnected";
                    alarm.Parameters = (p.RackEquipment.EquipName + "," + p.PortNum + "," + x.RackEquipment.EquipName + "," + x.PortNum);
                }
            }

            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Only scanned ports raise this alarm; the remaining fields come from
        /// SetAlarmPropertiesByPortType, which gets the alarm by reference.
        /// </summary>
        internal void RaisePanelPortAlarm(int scannerId, BasePanelPort port, WebEntities context)
        {
            if (!(port is IScannedPort)) return;
            // An unknown scannerId leaves Scanner null, since FirstOrDefault finds nothing.
            Alarm alarm = new Alarm { Port = port,
                Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId)
            };

            SetAlarmPropertiesByPortType(port, ref alarm);

            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Same flow as RaisePanelPortAlarm, with SetDisablePortScanByPortType filling in the
        /// alarm.
        /// </summary>
        internal void RaiseDisablePortPortAlarm(int scannerId, BasePanelPort port, WebEntities context)
        {
            if (!(port is IScannedPort)) return;
            Alarm alarm = new Alarm { Port = port,
                Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId)
            };
            SetDisablePortScanByPortType(port, ref alarm);
            AddAlarm(alarm, context);
        }

        /// <summary>
        /// Opens its own context; ScannerState.Off gives a fault message and any other state a
        /// restored message. CrossConnect architecture picks the plain resource, any other value
        /// the _Inter variant.
        /// </summary>
        internal void RaiseScannerAlarm(int scannerId, ScannerState state)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm { Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId),
                    CategoryID = (int)AlarmsCategory.Scanner
                };
                // scannerId must match a Scanner, since its name and architecture are read without
                // a null check.
                alarm.Parameters = (alarm.Scanner.EquipName);

                if (state == ScannerState.Off)
                {
                    if (alarm.Scanner.Architecture == (int)ConnectType.CrossConnect)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_ScannerFault, alarm.Scanner.EquipName);
                        alarm.ResourceID = "Alarm_ScannerFault";
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_ScannerFault_Inter, alarm.Scanner.EquipName);
                        alarm.ResourceID = "Alarm_ScannerFault_Inter";
                    }
                }
                else
                {
                    if (alarm.Scanner.Architecture == (int)ConnectType.CrossConnect)
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_ScannerRestored, alarm.Scanner.EquipName);
                        alarm.ResourceID = "Alarm_ScannerRestored";
                    }
                    else
                    {
                        alarm.Message = String.Format(AlarmsResources.Alarm_ScannerRestored_Inter, alarm.Scanner.EquipName);
                        alarm.ResourceID = "Alarm_ScannerRestored_Inter";
                    }
                }

                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Raises a connect-type conflict alarm for a scanner at most once, refreshing the stored
        /// alarm instead of adding a second one.
        /// </summary>
        internal void RaiseScannerConflictAlarm(int scannerEquipId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                // The cutoff named yesterday is one hour before now, so repeated conflicts refresh
                // the stored alarm no more than about once an hour.
                DateTime yesterday = DateTime.Now.AddHours(-1);
                Scanner scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerEquipId);
                string interScannerMessage = (String.Format(AlarmsResources.Alarm_ScannerConnectType_Inter, scanner.EquipName));
                string crossScannerMessage = (String.Format(AlarmsResources.Alarm_ScannerConnectType, scanner.EquipName));
                // Matches an existing alarm for this scanner by either formatted message, so it is
                // found whichever architecture the scanner has now.
                Alarm alarm = context.Alarms.FirstOrDefault(a => (a.Message == interScannerMessage || a.Message == crossScannerMessage) && a.Scanner.EquipID == scannerEquipId);

                if (alarm != null)
                {
                    // A recent match is left alone; an older one gets a new date and a delete plus
                    // insert change pair, then is saved. No trap is sent on this path, and no new
                    // alarm is created either way.
                    if (alarm.Date < yesterday)
                    {
                        alarm.Date = DateTime.Now;
                        ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Delete);
                        ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Insert);
                        context.SaveChanges();
                    }
                    return;
                }
                
                // Reached only when no matching alarm exists; the message reuses the string
                // already formatted for the search.
                alarm = new Alarm { Scanner = scanner, CategoryID = (int)AlarmsCategory.Scanner };
                alarm.Parameters = (alarm.Scanner.EquipName);

                if (alarm.Scanner.Architecture == (int)ConnectType.CrossConnect)
                {
                    alarm.Message = crossScannerMessage;
                    alarm.ResourceID = "Alarm_ScannerConnectType";
                }
                else
                {
                    alarm.Message = interScannerMessage;
                    alarm.ResourceID = "Alarm_ScannerConnectType_Inter";
                }

                AddAlarm(alarm, context);
            }

        }
        
        /// <summary>
        /// The caller's text goes to Details, while Message is formatted from the scanner name;
        /// scannerEquipId must match a Scanner.
        /// </summary>
        internal void RaiseScannerOperationFailed(int scannerEquipId, string message)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm { Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerEquipId),
                    Details = message,
                    CategoryID = (int)AlarmsCategory.Scanner
                };
                alarm.Parameters = (alarm.Scanner.EquipName);

                if (alarm.Scanner.Architecture == (int)ConnectType.CrossConnect)
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_ScannerOperationFailed, alarm.Scanner.EquipName);
                    alarm.ResourceID = "Alarm_ScannerOperationFailed";
                }
                else
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_ScannerOperationFailed_Inter, alarm.Scanner.EquipName);
                    alarm.ResourceID = "Alarm_ScannerOperationFailed_Inter";
                }

                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Ties the alarm to the switch as RackEquipment; isIpChanged picks the IP resource with
        /// the switch's IP, otherwise the MAC resource with its MAC.
        /// </summary>
        internal void RaiseDiscoveryAlarm(Switch sw, bool isIpChanged)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm();
                alarm.RackEquipment = sw;
                alarm.CategoryID = (int)AlarmsCategory.Discovery;

                if (isIpChanged)
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_DiscoverySwitchIp, sw.EquipName, sw.IP);
                    alarm.ResourceID = "Alarm_DiscoverySwitchIp";
                    alarm.Parameters = sw.EquipName + "," + sw.IP;
                }
                else
                {
                    alarm.Message = String.Format(AlarmsResources.Alarm_DiscoverySwitchMac, sw.EquipName, sw.MAC);
                    alarm.ResourceID = "Alarm_DiscoverySwitchMac";
                    alarm.Parameters = sw.EquipName + "," + sw.MAC;
                }

                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Raises a discovery alarm about an address seen at a port, with the message format chosen
        /// at run time by alarmType.
        /// </summary>
        internal void RaiseDiscoveryAlarm(Port lastChannelPort, ITerminalEquip termEquip, MacIp macip, string alarmType)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;

                // Returns without an alarm when either the last channel port or the address pair
                // is missing; termEquip may be null.
                if (lastChannelPort == null || macip == null)
                    return;

                Alarm alarm = new Alarm();
                // The alarm anchors to the terminal equipment's port when given, else the last
                // channel port; termEquip is cast to Port, so it must be a Port when not null.
                Port termPort = termEquip == null ? lastChannelPort : termEquip as Port;
                // A port with a location key ties the alarm to that location, loading it first if
                // needed; otherwise the alarm is tied to the port itself.
                if (termPort.LocationReference.EntityKey != null)
                {
                    if (termPort.LocationReference.IsLoaded != true)
                    {
                        termPort.LocationReference.Load();
                    }
                    alarm.Location = termPort.Location;
                }
                else alarm.Port = termPort;
                alarm.CategoryID = (int)AlarmsCategory.Discovery;

                System.Resources.ResourceManager rm = AlarmsResources.ResourceManager;
                // alarmType is both the resource key for the format string and the stored
                // ResourceID.
                String msg = rm.GetString(alarmType);
                // Five format arguments: terminal name or the ENDDEVICE caption, terminal label
                // with a leading space or empty, last channel port parent name and label, then the
                // address. Example: IP "a" and MAC "m" give "a/m", while an empty IP gives " m".
                alarm.Message = String.Format(msg, termEquip != null ? (termEquip as Port).ParentName : PropertiesHelper.Resources.Captions.CaptionsResources.ENDDEVICE,
                    termEquip != null ? " " + (termEquip as Port).PortLabel : "",
                    lastChannelPort != null ? lastChannelPort.ParentName : "",
                    lastChannelPort != null ? lastChannelPort.PortLabel : "",
                    (macip.IP != "" ? (macip.IP + "/") : " " ) + macip.Mac);
                alarm.ResourceID = alarmType;
                // Parameters joins the same five values with commas, so a terminal label keeps its
                // leading space after the comma.
                alarm.Parameters = ((termEquip != null ? (termEquip as Port).ParentName : PropertiesHelper.Resources.Captions.CaptionsResources.ENDDEVICE) + "," + (termEquip != null ? " " + (termEquip as Port).PortLabel : "" ) + "," + (lastChannelPort != null ? lastChannelPort.ParentName : "") + "," +
                (lastChannelPort != null ? lastChannelPort.PortLabel : "") + "," + ((macip.IP != "" ? (macip.IP + "/") : " ") + macip.Mac));


                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Stores just the Discovery category and the given message, with no ResourceID or
        /// Parameters.
        /// </summary>
        internal void RaiseDiscoverySwitchAlarm(string message, Switch sw)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm();
                alarm.CategoryID = (int)AlarmsCategory.Discovery;
                alarm.Message = message;
                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Adds a Licensing alarm for the message unless one with the same text already exists from
        /// today, in which case that one is refreshed instead.
        /// </summary>
        internal void RaiseLicensingAlarm(string message)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                // Loads all earlier alarms with exactly the same message text.
                List<Alarm> alarms = context.Alarms.Where(a => a.Message == message).ToList();
                foreach (Alarm alarmItem in alarms)
                {
                    DateTime alarmDate = alarmItem.Date;
                    // Dates are compared as local short date strings, so a match means an alarm
                    // from today. The first match is redated, recorded as deleted and reinserted,
                    // saved and trapped, and the method returns without a new alarm.
                    if (alarmDate.ToShortDateString() == DateTime.Now.Date.ToShortDateString())
                    {
                        alarmItem.Date = DateTime.Now;
                        ChangeMonitor.Instance.SetChange(context, alarmItem, ChangeStatus.Delete);
                        ChangeMonitor.Instance.SetChange(context, alarmItem, ChangeStatus.Insert);
                        context.SaveChanges();
                        TrapsManager.Instance.SendTrap(alarmItem);
                        return;
                    }
                }

                // No alarm from today matched, so a new Licensing alarm goes through AddAlarm; it
                // carries no ResourceID.
                Alarm alarm = new Alarm();
                alarm.CategoryID = (int)AlarmsCategory.Licensing;
                alarm.Message = message;
                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Maps each refusal result to a message and passes it to the string overload, which opens
        /// its own context; results not listed raise nothing.
        /// </summary>
        internal void RaiseLicensingAlarm(LicenseResponseResult result)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;

                switch (result)
                {
                    case (LicenseResponseResult.NAckNoLicense):
                        Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_NoLicense);
                        break;
                    case (LicenseResponseResult.NAckServerLimit):
                        Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_ServerLimit);
                        break;
                    case (LicenseResponseResult.NAckScannerLimit):
                        Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_ScannersLimit);
                        break;
                    case (LicenseResponseResult.NAckChannelLimit):
                        // A channel limit is worded by server mode: online mode uses PanelsLimit,
                        // otherwise OfflinePanelsLimit.
                        if (LicensingManager.Instance.IsServerOnlineMode() == true)
                            Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_PanelsLimit);
                        else
                            Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_OfflinePanelsLimit);
                        break;
                    case (LicenseResponseResult.NAckSiteLicenseCorrupted):
                        Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_SiteCorrupted);
                        break;
                    case (LicenseResponseResult.NAckSiteLicenseExpired):
                        Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_Expired);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ResourceID is found by comparing the message with known resource strings; the SMTP one
        /// is compared after formatting with userLogin, which then becomes Parameters. Any other
        /// text gets "General".
        /// </summary>
        internal void RaiseGeneralAlarm(string message, DateTime date, string details = null, string userLogin = null)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm();
                alarm.CategoryID = (int)AlarmsCategory.General;
                alarm.Message = message;

                if (message == AlarmsResources.Alarm_ServerDown)
                {
                    alarm.ResourceID = "Alarm_ServerDown";
                }
                else if (message == AlarmsResources.Alarm_ServerUp)
                {
                    alarm.ResourceID = "Alarm_ServerUp";
                }
                else if (message == AlarmsResources.Alarm_OfflineToOnlineTransition)
                {
                    alarm.ResourceID = "Alarm_OfflineToOnlineTransition";
                }
                else if (message == string.Format(AlarmsResources.Alarm_SmtpFailure, userLogin))
                {
                    alarm.ResourceID = "Alarm_SmtpFailure";
                    alarm.Parameters = userLogin;
                }
                else
                {
                    alarm.ResourceID = "General";
                }
                // The caller's date is kept; AddAlarm only replaces DateTime.MinValue with now.
                alarm.Date = date;
                alarm.Details = details;
                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// Each alarm from here gets the ActiveDirectory category and the Alarm_ADSyncFailed
        /// resource, whatever the message says.
        /// </summary>
        internal void RaiseADAlarm(string message, string details = null)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = new Alarm();
                alarm.CategoryID = (int)AlarmsCategory.ActiveDirectory;
                alarm.Message = message;
                alarm.ResourceID = "Alarm_ADSyncFailed";
                alarm.Details = details;
                AddAlarm(alarm, context);
            }
        }

        /// <summary>
        /// One page of alarms plus the total row count, serializable as a data contract.
        /// </summary>
        [DataContract]
        public class AlarmsData
        {
            [DataMember]
            public List<Alarm> Alarms { get; set; }
            [DataMember]
            public int Count { get; set; }

            public AlarmsData(List<Alarm> alarms, int count)
            {
                Alarms = alarms;
                Count = count;
            }
        }

        #endregion

        #region Update Alarms

        /// <summary>
        /// Copies user, details, status and ResourceID from the given alarm onto the stored one
        /// found by AlarmID, and returns the stored entity. An assignedUserId with no matching user
        /// clears the assignment, because FirstOrDefault yields null.
        /// </summary>
        static internal Alarm UpdateAlarm(Alarm alarm, int assignedUserId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                if (alarm == null)
                {
                    throw new ArgumentNullException("Null reference", "alarm");
                }
                Alarm existingAlarm = context.Alarms.FirstOrDefault(a => a.AlarmID == alarm.AlarmID);
                User assignedUser = context.Users.FirstOrDefault(u => u.UserID == assignedUserId);
                existingAlarm.User = assignedUser;
                existingAlarm.Details = alarm.Details;
                existingAlarm.Status = alarm.Status;
                existingAlarm.ResourceID = alarm.ResourceID;

                // Closing sets CompletionDate and sends a trap only the first time; closing an
                // alarm that already has a completion date keeps that date and sends nothing.
                if (alarm.Status == (byte)AlarmStatus.Closed)
                {
                    if (!existingAlarm.CompletionDate.HasValue)
                    {
                        existingAlarm.CompletionDate = DateTime.Now;
                        TrapsManager.Instance.SendTrap(existingAlarm);
                    }
                }
                // Reopening or marking as new clears CompletionDate; other statuses leave it as it
                // is.
                if (alarm.Status == (byte)AlarmStatus.Open || alarm.Status == (byte)AlarmStatus.New)
                {
                    existingAlarm.CompletionDate = null;
                }

                ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Update);
                context.SaveChanges();

                return existingAlarm;
            }
        }

        #endregion

        #region Delete Alarms

        /// <summary>
        /// Pages alarms newest first by AlarmID. startId 0 starts at the top; any other value
        /// returns only ids below it, so passing the lowest id of one page gets the next. Example:
        /// startId 500 with a page size of 100 returns up to 100 alarms with ids under 500, highest
        /// first.
        /// </summary>
        static internal AlarmsData GetAlarms(int startId, int count)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                List<Alarm> alarms = new List<Alarm>();
                WebEntities context = webEntities.Context;

                if (startId == 0)
                {
                    alarms = context.Alarms.OrderByDescending(alarm => alarm.AlarmID).Take(int.Parse(ConfigWrapper.Instance.Read(ALARMS_COUNT))).ToList();
                }
                else
                {
                    alarms = context.Alarms.Where(a => a.AlarmID < startId).OrderByDescending(alarm => alarm.AlarmID).Take(int.Parse(ConfigWrapper.Instance.Read(ALARMS_COUNT))).ToList();
                }

                // Count is the number of rows in the whole table, not in the page.
                return new AlarmsData(alarms, context.Alarms.Count());
            }
        }

        static internal int GetAlarmsCount()
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                return context.Alarms.Count();
            }
        }

        /// <summary>
        /// Deletes alarms by id through the AlarmsDeleteByIDList stored procedure, bypassing the
        /// entity context and writing no change records.
        /// </summary>
        static internal void DeleteAlarms(List<AlarmId> ids)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
            {
                connection.Open();

                SqlCommand command = connection.CreateCommand();
                command.CommandText = "AlarmsDeleteByIDList";
                command.CommandType = CommandType.StoredProcedure;
                var idParameter = new SqlParameter
                {
                    ParameterName = "@IDs",
                    SqlDbType = SqlDbType.Structured
                };
                // One-column int table passed as the structured @IDs parameter; its rows are
                // refilled for each batch.
                DataTable dt = new DataTable("DataType");
                dt.Columns.Add("Id", typeof(int));

                try
                {
                    // Sends the first DELETE_BULK ids, then removes them from the caller's list
                    // and repeats while more remain. Example: 12000 ids go as 5000, 5000 and 2000;
                    // the last batch is not removed, so the list ends with 2000 entries. An empty
                    // list sends nothing.
                    while ( ids.Count > 0 )
                    {
                        // The same parameter object is cleared and added again so each execute
                        // sees the refilled table.
                        command.Parameters.Clear();
                        dt.Rows.Clear();
                        foreach(AlarmId element in ids.Take(DELETE_BULK))
                        {
                            dt.Rows.Add(element.Id);
                        }
                        idParameter.Value = dt;
                        command.Parameters.Add(idParameter);
                        command.ExecuteNonQuery();
                        if (ids.Count > DELETE_BULK)
                        {
                            ids.RemoveRange(0, DELETE_BULK);
                        }
                        else break;
                    };
                }
                catch (Exception ex)
                {
                    // Failures are logged and rethrown; batches already executed stay deleted,
                    // since no transaction wraps the loop.
                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Deletion by scanner runs in the database through the context's AlarmsDeleteByScannerID
        /// call, with the command timeout raised to 180 seconds; no change records are written
        /// here.
        /// </summary>
        static internal void DeleteAlarms(int scannerId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                context.CommandTimeout = 180;
                context.AlarmsDeleteByScannerID(scannerId);
            }
        }

        /// <summary>
        /// Deletes alarms whose location id is in locationsId, recording a Delete change for each,
        /// and saves once at the end.
        /// </summary>
        static internal void DeleteLocationAlarms(int[] locationsId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;

                IEnumerable<Alarm> alarms = context.Alarms.Where(WebEntities.BuildContainsExpression<Alarm, int>(a => a.Location.LocationID, locationsId));

                foreach (Alarm alarm in alarms)
                {
                    context.DeleteObject(alarm);
                    ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Delete);
                }

                context.SaveChanges();
            }
        }
        /// <summary>
        /// The first alarm is read before the table is emptied, because a query afterwards would
        /// find none. It is passed to ChangeMonitor with DeleteAll and is null when the table was
        /// already empty.
        /// </summary>
        static internal void DeleteAllAlarms()
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = context.Alarms.FirstOrDefault();
                
                ConfigurationManager.Instance.DeleteAllFromTable("Alarm");
                ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.DeleteAll);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// An id with no alarm does nothing.
        /// </summary>
        static internal void DeleteAlarm(int alarmId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Alarm alarm = context.Alarms.FirstOrDefault(a => a.AlarmID == alarmId);
                if (alarm != null)
                {
                    context.DeleteObject(alarm);
                    ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Delete);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Alarms for the listed work orders are loaded into a list before deleting; each deletion
        /// gets a change record, and one save commits them all.
        /// </summary>
        static internal void DeleteWoAlarms(List<int> woIds)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                
                List<Alarm> alarms = context.Alarms.Where(WebEntities.BuildContainsExpression<Alarm, int>(wo => wo.WorkOrder.WoID, woIds)).ToList<Alarm>();
                foreach (Alarm alarm in alarms)
                {
                    context.DeleteObject(alarm);
                    ChangeMonitor.Instance.SetChange(context, alarm, ChangeStatus.Delete);
                }

                context.SaveChanges();
            }
        }

        #endregion
    }
}
