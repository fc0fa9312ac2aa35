/*
 * Holds one auto-detected panel port: its id, panel hardware type, a timestamp and a removed flag;
 * the constructor leaves Timestamp at its default.
 */
using System;

namespace ObnoLix.Managers
{
    public class AutoDetectPort
    {
        public int PortId { get; set; }

        public PanelHWType HwType { get; set; }
        
        public DateTime Timestamp { get; set; }

        public bool Removed { get; set; }

        public AutoDetectPort(int id, PanelHWType hwType)
        {
            PortId = id;
            HwType = hwType;
        }
    }
}
