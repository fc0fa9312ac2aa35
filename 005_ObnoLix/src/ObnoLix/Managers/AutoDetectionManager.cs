/*
 * Keeps, for each scanner id, the ports reported within the last DETECTION_SECONDS, and turns two
 * successive reports of ports with the same hardware type into a patch cord. AddScanner must run
 * for a scanner before AddPort, or that scanner's reports are ignored. RemoveScanner, RemovePorts
 * and the RemovePort overloads drop waiting entries. All list access happens under a lock on the
 * dictionary, while the database lookups and the patch cord creation in AddPort run after the lock
 * is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObnoLix.Managers
{
    // Pairs the contact panel ports that a scanner with auto detection reports plugged within a short time into patch cords
    public class AutoDetectionManager
    {
        private const int DETECTION_SECONDS = 10;

        private static AutoDetectionManager m_instance = new AutoDetectionManager();
        private Dictionary<int, List<AutoDetectPort>> m_scanners;

        public static AutoDetectionManager Instance
        {
            get { return m_instance; }
        }

        private AutoDetectionManager()
        {
            m_scanners = new Dictionary<int, List<AutoDetectPort>>();
        }

        internal void AddScanner(int scannerId)
        {
            lock (m_scanners)
            {
                if (!m_scanners.ContainsKey(scannerId))
                {
                    m_scanners[scannerId] = new List<AutoDetectPort>();
                }
            }
        }

        internal void RemoveScanner(int scannerId)
        {
            lock (m_scanners)
            {
                m_scanners.Remove(scannerId);
            }
        }

        internal void RemovePorts(int scannerId)
        {
            lock (m_scanners)
            {
                if (m_scanners.ContainsKey(scannerId))
                {
                    m_scanners[scannerId].Clear();
                }
            }
        }

        internal void RemovePort(Port port)
        {
            lock (m_scanners)
            {
                foreach (List<AutoDetectPort> ports in m_scanners.Values)
                {
                    ports.RemoveAll(p => p.PortId == port.PortId);
                }
            }
        }

        internal void RemovePort(ContactPanelPort port, int scannerId)
        {
            lock (m_scanners)
            {
                if (m_scanners.ContainsKey(scannerId))
                {
                    m_scanners[scannerId].RemoveAll(p => p.PortId == port.PortId);
                }
            }
        }

        internal void AddPort(ContactPanelPort port, int scannerId)
        {
            AutoDetectPort pair;
            lock (m_scanners)
            {
                List<AutoDetectPort> ports;
                if (!m_scanners.TryGetValue(scannerId, out ports))
                {
                    return;
                }
                // Stale entries are pruned first: those already used in a pair, and those waiting
                // more than 10 seconds. Example: port A reported at 0 s and port B at 4 s pair up,
                // but if B comes at 12 s, A is dropped and B waits alone.
                ports.RemoveAll(p => p.Removed || (DateTime.Now - p.Timestamp).TotalSeconds > DETECTION_SECONDS);
                pair = ports.FirstOrDefault(p => p.PortId != port.PortId && p.HwType == (PanelHWType)port.HwType);
                if (pair == null)
                {
                    // A repeated report of the same port replaces its older entry, which restarts
                    // its 10 second window.
                    ports.RemoveAll(p => p.PortId == port.PortId);
                    ports.Add(new AutoDetectPort(port.PortId, (PanelHWType)port.HwType) { Timestamp = DateTime.Now });
                    return;
                }
                // The matched entry is only flagged here, and the next AddPort call prunes it.
                pair.Removed = true;
            }

            ContactPanelPort first = ContactPanelPort.GetPort(pair.PortId);
            ContactPanelPort second = ContactPanelPort.GetPort(port.PortId);
            // Both ports are reloaded. A cord is made only when each panel is attached to a
            // scanner port and the two scanner port types differ.
            if (first == null || second == null || first.ContactPanel.ScannerPort == null || second.ContactPanel.ScannerPort == null
                || first.ContactPanel.ScannerPort.Type == second.ContactPanel.ScannerPort.Type)
            {
                return;
            }
            // The port whose panel sits on a PP scanner port is always passed first, whichever of
            // the two was reported first.
            if (first.ContactPanel.ScannerPort.Type == (int)ScannerPortType.PP)
            {
                PortConnectionManager.AddPatchCordsByAutoDetect(first, second);
            }
            else
            {
                PortConnectionManager.AddPatchCordsByAutoDetect(second, first);
            }
        }
    }
}
