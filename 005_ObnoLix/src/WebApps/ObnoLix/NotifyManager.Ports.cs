/*
 * Builds Alarm entities for work-order, scanner-port and panel-port events, and passes the ones it
 * completes to AddAlarm with the caller's context. Each alarm's ResourceID names a string in
 * AlarmsResources, which is read in AlarmsResources.Culture and formatted into Message. Parameters
 * keeps the format arguments as comma-separated text. RaiseWoAlarm picks the resource name by
 * work-order type and state, and RaiseScannerPortAlarm builds it from panel kind, medium and
 * state. The two private helpers fill in an alarm that their caller created.
 */
using System;
using System.Linq;
using PropertiesHelper.Resources.Alarms;

namespace ObnoLix
{
    public partial class NotifyManager
    {
        // work order closed or past due
        internal void RaiseWoAlarm(int? scannerId, WorkOrder wo, WebEntities context)
        {
            bool pastDue = wo.Status == (int)WoStatus.PastDue;
            // Only Done and PastDue orders raise an alarm; any other status returns before the
            // context is touched.
            if (!pastDue && wo.Status != (int)WoStatus.Done)
            {
                return;
            }
            // A null IsConnect counts as a disconnect order.
            bool isConnect = wo.IsConnect == true;
            string name;
            // Order matters. The two end-device panel types are checked first and have past-due
            // names of their own. Every other past-due order takes the PC names in the next
            // branch, whatever its type, and only closed orders are told apart further by type.
            if (wo is WorkOrderFF_EndDevicePanel)
            {
                name = pastDue ? (isConnect ? "Alarm_WoSmartPanelEndDeviceConnectPastDue" : "Alarm_WoSmartPanelEndDeviceDisconnectPastDue")
                               : (isConnect ? "Alarm_WoSmartPanelEndDeviceConnectClosed" : "Alarm_WoSmartPanelEndDeviceDisconnectClosed");
            }
            else if (wo is WorkOrderFB_EndDevicePanel)
            {
                name = pastDue ? (isConnect ? "Alarm_WoPanelEndDeviceConnectPastDue" : "Alarm_WoPanelEndDeviceDisconnectPastDue")
                               : (isConnect ? "Alarm_WoPanelEndDeviceConnectClosed" : "Alarm_WoPanelEndDeviceDisconnectClosed");
            }
            else if (pastDue)
            {
                name = isConnect ? "Alarm_WoPcConnectPastDue" : "Alarm_WoPcDisconnectPastDue";
            }
            else if (wo is ScannerPortPanelWorkOrder)
            {
                name = isConnect ? "Alarm_WoScannerPortConnectClosed" : "Alarm_WoScannerPortDisconnectClosed";
            }
            else if (wo is WorkOrderFF_OutletDevice)
            {
                name = isConnect ? "Alarm_WoDeviceConnectClosed" : "Alarm_WoDeviceDisconnectClosed";
            }
            else if (wo is WorkOrderBB_PanelOutlet)
            {
                name = isConnect ? "Alarm_WoOutletConnectClosed" : "Alarm_WoOutletDisconnectClosed";
            }
            else if (wo is WorkOrderBB_PanelPanel)
            {
                name = isConnect ? "Alarm_WoPanelPassiveConnectClosed" : "Alarm_WoPanelPassiveDisonnectClosed";
            }
            else
            {
                name = isConnect ? "Alarm_WoPcConnectedClosed" : "Alarm_WoPcDisconnectedClosed";
            }
            // Scanner stays null without a query when scannerId is null, and also when no Scanner
            // has that EquipID.
            Alarm alarm = new Alarm
            {
                WorkOrder = wo,
                Scanner = scannerId == null ? null : context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId),
                CategoryID = (int)AlarmsCategory.WorkOrder,
                ResourceID = name,
                Message = String.Format(AlarmsResources.ResourceManager.GetString(name, AlarmsResources.Culture), wo.WoID),
                Parameters = wo.WoID.ToString()
            };
            AddAlarm(alarm, context);
        }

        // panel connected to / disconnected from a scanner port
        internal void RaiseScannerPortAlarm(int scannerId, ScannerPort port, bool fDeviceMoved, bool isConnected, WebEntities context,
                                            bool isModule, bool oldIsConnected, bool oldModule)
        {
            // No alarm unless the connection state or the module flag changed, and the alarm then
            // describes only the new state.
            if (isConnected == oldIsConnected && isModule == oldModule)
            {
                return;
            }
            string kind = port.BasePanel != null ? "Designed" : "New";
            string media = port.PanelHWType == (int)PanelHWType.FiberOptics ? "Fiber" : "Copper";
            string state = isModule ? "DisconnectedModule" : (isConnected ? "Connected" : "Disconnected");
            // isModule wins over isConnected. For example, a port with a BasePanel, fiber
            // hardware, isModule false and isConnected true gives
            // Alarm_DesignedFiberPanelConnected, while a port with no BasePanel, copper hardware
            // and isModule true gives Alarm_NewCopperPanelDisconnectedModule.
            string name = "Alarm_" + kind + media + "Panel" + state;
            // Without a designed panel, the alarm names the port by its hardware id and
            // RackEquipment stays null.
            string panelName = port.BasePanel != null ? port.BasePanel.EquipName : port.PanelHWID.ToString();
            // GetString gives null for an unknown resource name, and Message is then left empty
            // instead of being formatted.
            string message = AlarmsResources.ResourceManager.GetString(name, AlarmsResources.Culture);
            Alarm alarm = new Alarm
            {
                Scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerId),
                RackEquipment = port.BasePanel,
                CategoryID = (int)AlarmsCategory.ScannerPort,
                ResourceID = name,
                Message = message == null ? "" : String.Format(message, panelName, port.PortNum),
                Parameters = panelName + "," + port.PortNum
            };
            AddAlarm(alarm, context);
        }

        private void SetAlarmPropertiesByPortType(BasePanelPort port, ref Alarm alarm)
        {
            // The port must implement IScannedPort, since the result of the as-cast is read
            // directly; a null IsConnected counts as disconnected.
            bool isConnected = (port as IScannedPort).IsConnected ?? false;
            string panelName = port.RackEquipment != null ? port.RackEquipment.EquipName : "";
            // Fiber and G2 ports fall under SmartPanelPort; any other port type is treated as a
            // contact port and gets the module cable messages.
            if (port is FiberPort)
            {
                alarm.CategoryID = (int)AlarmsCategory.SmartPanelPort;
                alarm.ResourceID = isConnected ? "Alarm_FiberPortConnected" : "Alarm_FiberPortDisconnected";
            }
            else if (port is G2Port)
            {
                alarm.CategoryID = (int)AlarmsCategory.SmartPanelPort;
                alarm.ResourceID = isConnected ? "Alarm_G2PortConnected" : "Alarm_G2PortDisconnected";
            }
            else
            {
                alarm.CategoryID = (int)AlarmsCategory.ContactPort;
                alarm.ResourceID = isConnected ? "Alarm_CableConnectedToModule" : "Alarm_CableDisconnectedFromModule";
            }
            // Arguments go port number first, then panel name, which is the reverse of
            // RaiseScannerPortAlarm, so each set of resource strings must expect its own
            // positions.
            alarm.Message = String.Format(AlarmsResources.ResourceManager.GetString(alarm.ResourceID, AlarmsResources.Culture), port.PortNum, panelName);
            alarm.Parameters = port.PortNum + "," + panelName;
        }

        private void SetDisablePortScanByPortType(BasePanelPort port, ref Alarm alarm)
        {
            string panelName = port.RackEquipment != null ? port.RackEquipment.EquipName : "";
            // Only ContactPanelPort is told apart here; every other port type, fiber and G2
            // included, gets Alarm_OutletDisabled under SmartPanelPort.
            alarm.CategoryID = (int)(port is ContactPanelPort ? AlarmsCategory.ContactPort : AlarmsCategory.SmartPanelPort);
            alarm.ResourceID = port is ContactPanelPort ? "Alarm_PortDisabled" : "Alarm_OutletDisabled";
            alarm.Message = String.Format(AlarmsResources.ResourceManager.GetString(alarm.ResourceID, AlarmsResources.Culture), port.PortNum, panelName);
            alarm.Parameters = port.PortNum + "," + panelName;
        }
    }
}
