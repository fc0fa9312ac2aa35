/*
 * Report model of one channel: a path of ports, the sides joining them, and an outlet server
 * state. Only ChannelState, Ports and Connections are serialized; the other properties are
 * computed from Ports on each read. The rack end device comes from the first switch port with
 * PortId above zero. The terminal equipment comes from the last device, server, switch or LAN port
 * with PortId above zero. Panels stays null until InitReportValues builds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract]
    public class Channel
    {
        [DataMember]
        public OutletServerStatus ChannelState;
        [DataMember]
        public List<ChannelPort> Ports;
        [DataMember]
        public List<ChannelConnection> Connections;
        private int? _scannerId;

        public Channel()
        {
            ChannelState = OutletServerStatus.Unused;
            Ports = new List<ChannelPort>();
            Connections = new List<ChannelConnection>();
        }

        public bool OnlineChannel
        {
            get
            {
                // True when at least one port in the path is a SmartPanelPort.
                return Ports.Select(p => p.Port).OfType<SmartPanelPort>().Count() > 0;
            }
        }

        public string ScannerId
        {
            get
            {
                // The id is formatted to two digits, so 7 gives "07"; an unset id shows the
                // localized None text.
                if (_scannerId.HasValue == true)
                    return _scannerId.Value.ToString("00");
                else
                    return PropertiesHelper.Helper.GetStringName("None");
            }
            set
            {
                // int.Parse throws on non-numeric text, so the None text the getter returns cannot
                // be assigned back.
                _scannerId = int.Parse(value);
            }
        }

        public string Status
        {
            get
            {
                return PropertiesHelper.Helper.GetCompexName("OutletServerStatus", ChannelState.ToString());
            }
        }

        public PanelHWType HwType
        {
            get
            {
                // Taken from the first port in the path only, then cast to PanelHWType.
                return (PanelHWType)Ports.Select(cp => cp.Port).FirstOrDefault().HwType;
            }
        }

        public string Panels
        {
            get;
            private set;
        }

        public string RackEndDevice
        {
            get
            {
                // The first switch port with PortId above zero counts as the rack end device;
                // RackEndDevicePortNum picks the same port.
                Port port = Ports.Select(cp => cp.Port).FirstOrDefault(p => p is SwitchPort && p.PortId > 0);
                if (port != null)
                    return (port.RackEquipment.EquipName);
                return string.Empty;
            }
        }

        public string RackEndDevicePortNum
        {
            get
            {
                Port port = Ports.Select(cp => cp.Port).FirstOrDefault(p => p is SwitchPort && p.PortId > 0);
                if (port != null)
                    return port.PortNum.ToString("00");
                return string.Empty;
            }
        }

        public string TerminalEquipmentName
        {
            get
            {
                // Ports with PortId of zero or less are skipped, and the last qualifying port in
                // path order is the terminal end.
                Port port = Ports.Select(cp => cp.Port).LastOrDefault(p => p.PortId > 0 && (p is DevicePort || p is ServerPort || p is SwitchPort || p is LanPort));
                if (port != null && port.PortId > 0)
                {
                    if (port is DevicePort)
                    {
                        return (port as DevicePort).Location.Name;
                    }
                    if (port is SwitchPort)
                    {
                        // With only one such switch port in the path, it is the same port
                        // RackEndDevice already reports, so the terminal name is left empty.
                        if (Ports.Count(p => p.Port is SwitchPort && p.Port.PortId > 0) == 1)
                            return "";
                    }
                    return port.RackEquipment.EquipName;
                }
                return string.Empty;
            }
        }

        public string TerminalEquipmentPortNum
        {
            get
            {
                Port port = Ports.Select(cp => cp.Port).LastOrDefault(p => p.PortId > 0 && (p is DevicePort || p is ServerPort || p is SwitchPort || p is LanPort));
                if (port != null)
                {

                    if (port is SwitchPort)
                    {
                        if (Ports.Count(p => p.Port is SwitchPort && p.Port.PortId > 0) == 1)
                            return "";
                    }
                    // LAN ports show a caption instead of a port number.
                    if (port is LanPort)
                        return PropertiesHelper.Resources.Captions.CaptionsResources.LAN;
                    
                    return port.PortNum.ToString("00");
                }
                return string.Empty;
            }
        }

        public void InitReportValues()
        {
            int i = 1;
            StringBuilder sb = new StringBuilder();
            string temp;
            foreach (Port port in Ports.Select(p => p.Port))
            {
                // Rack end device ports, device ports and ports with PortId of zero or less are
                // left out of the panel list.
                if (!(port is RackEndDevicePort) && !(port is DevicePort) && port.PortId > 0)
                {
                    if (port.RackEquipment != null)
                        temp = port.RackEquipment.EquipName;
                    else
                        temp = port.Location.Name;
                    sb.Append(temp + " ");
                    // Outlet ports add only their name; other ports add their name and port
                    // number. For example, equipment named P1 at port 3 adds "P1 3 / ".
                    if (!(port is OutletPort))
                        sb.Append(port.PortNum + " / ");
                    i++;
                }
            }
            Panels = sb.ToString();
        }
    }
}
