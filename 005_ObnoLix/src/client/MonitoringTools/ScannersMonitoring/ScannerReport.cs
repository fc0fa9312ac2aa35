/*
 * Reports that a scanner sends about its own ports, attached panels, panel ports, LEDs and patch
 * cords. Execute applies a report to the database through a fresh entity context, marks changes,
 * and may raise alarms and complete or cancel work orders. SyncToScanner does the reverse. It adds
 * a table of the stored state for the scanner whose EquipID sits in the DataSet's "Scanner" table,
 * or adds nothing when empty. PanelPortReport shares the panel-port lookup, which parks the report
 * as a temporary report while the scanner port has no panel.
 */
using ObnoLix.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data;

namespace ObnoLix
{
    /// <summary>
    /// Base of every report. Execute applies the report for one scanner, and SyncToScanner adds
    /// this type's state table to an outgoing DataSet.
    /// </summary>
    [Serializable]
    public abstract class ScannerReport
    {
        public DateTime m_time;
        internal abstract void Execute(Scanner scanner);
        /// <summary>
        /// Overrides that fill a table read the scanner id from row 0 of ds.Tables["Scanner"], so
        /// that table and row must exist beforehand.
        /// </summary>
        internal abstract void SyncToScanner(DataSet ds, WebEntities context);
    }

    /// <summary>
    /// A scanner port found a panel or module, or lost one. It carries the identity, firmware,
    /// hardware and layout values the scanner read.
    /// </summary>
    [Serializable]
    public class ScannerPortReport:ScannerReport
    {


        public ScannerPortType m_type;
        public byte m_number;
        public int m_id;
        public bool m_isConnected;
        public int m_fw;
        public int m_hw;
        public PanelVersion m_version;
        public PanelHWType m_hwType;
        public int m_numOfPorts;
        public BoxType m_boxType;
         public bool m_is_Module_only; 

        /// <summary>
        /// The flow runs in order: overwrite the port's panel fields, check them against the
        /// attached panel, and work out whether the connection or module state changed. Then handle
        /// a moved panel, save, raise an alarm if needed, and complete or cancel panel work orders.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                int scannerID = scanner.EquipID;
                // When no port matches the number, type and scanner, nothing is changed and only a
                // warning is logged.
                ScannerPort port = ScannerPort.GetScannerPort(this.m_number, (byte)this.m_type, scannerID, context);
                if (port != null)
                {

                    /////// for RMT-10375 ///////
                    bool oldModule = port.IsModule;
                    // Module and connection values from before the overwrite, used below to detect
                    // a change and passed to the alarm.
                    bool oldIsConnected = port.IsConnected.HasValue && port.IsConnected.Value;
                    /////////////////////////////


                    port.IsModule = m_is_Module_only;
                    port.PanelHWID = m_id;
                    port.PanelFW = m_fw;
                    port.PanelHW = m_hw;
                    port.PanelHWType = (byte)m_hwType;
                    port.PanelVersion = (byte)m_version;
                    port.PanelNumOfPort = m_numOfPorts;
                    port.BoxType = (byte)m_boxType;

                    // The attached panel and its cassettes are loaded so they can be compared with
                    // the reported values.
                    WebEntities.LoadReference(port.BasePanelReference);
                    if (port.BasePanel != null)
                    {
                        // A mismatch surfaces as InvalidOperationException. It is logged as a
                        // warning, and processing continues with the reported values kept.
                        try
                        {
                            port.BasePanel.Cassettes.Load();

                            port.VerifyScannerPortAndPanelMatching(port.BasePanel);
                        }
                        catch (InvalidOperationException)
                        {
                            LogManager.AddLog(Category.General, LogCategory.ScannerPort,
                              "Connected panel type is different from a real panel type", null, TraceEventType.Warning);

                        }

                    }

                    // Compares the stored connection flag, before the write below, with the
                    // reported one. A null stored value counts as disconnected.
                    bool fChangedState = (port.IsConnected.HasValue && port.IsConnected.Value) != m_isConnected;

                    // If the connection state is unchanged, a port that stays connected but
                    // switches between module and panel still counts as a change.
                    if (!fChangedState)
                    {
                        //for RMT-10375
                        if (port.IsConnected.GetValueOrDefault() == m_isConnected &&
                            m_isConnected && 
                            oldModule != port.IsModule)
                            fChangedState = true;

                        /////////
                    }
                    port.IsConnected = m_isConnected;
                    // PanelHWType was already overwritten above, so this is true when the scanner
                    // reported hardware type None.
                    bool fDeviceMoved = (byte)port.PanelHWType.Value == (byte)PanelHWType.None;
                    // The outcome of this check picks between the update branch and the work-order
                    // cancel path below.
                    bool fPanelIsMoved = scanner.CheckPanelMove(m_number, (byte)m_type, m_id, m_fw, m_hw);

                    if (!fPanelIsMoved)
                    {
                        // A disconnect with no panel and no module clears every panel field back
                        // to its empty value.
                        if ((!m_isConnected) && (port.BasePanel == null) && (!port.IsModule)) // case after disconnect panel
                        {
                            port.PanelHWID = 0;
                            port.PanelFW = 0;
                            port.PanelHW = 0;
                            port.PanelHWType = (byte)PanelHWType.None;
                            port.PanelVersion = (byte)PanelVersion.Undefined;
                            port.PanelNumOfPort = 0;
                            port.BoxType = (byte)BoxType.Undefined;
                            port.IsModule = false;  

                        }

                        // On a move, neither the port nor the panel is passed to ChangeMonitor.
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                        if (port.BasePanel != null)
                        {
                            ChangeMonitor.Instance.SetChange(context, port.BasePanel, ChangeStatus.Update);                              
                        }
                    }

                    // Saving comes before the alarm, so the alarm code receives the updated port.
                    context.SaveChanges();

                    //Raise alarm for cheching device before update
					if (fChangedState)
						NotifyManager.Instance.RaiseScannerPortAlarm(scannerID, port, fDeviceMoved, m_isConnected,context,port.IsModule, oldIsConnected, oldModule);

                    // Panel is connected/disconnected
                    if (!fPanelIsMoved)
                    {
                        // A connect or disconnect in place can complete pending panel work orders,
                        // while a move cancels them instead.
                        ScannerPortPanelWorkOrder.FindToComplete(port);
                    }
                    else // panel has been moved
                    {
                        ScannerPortPanelWorkOrder.FindToCancel(port);
                    }
                }
                else
                {
                    LogManager.AddLog(Category.General, LogCategory.ScannerPort,
                       "Scanner port is not found", null, TraceEventType.Warning);

                }

            }
        }

        /// <summary>
        /// Scanner port state is not sent back to the scanner, so nothing is added.
        /// </summary>
        internal override void SyncToScanner(System.Data.DataSet ds, WebEntities context)
        {
        }
    }

    // report about a panel port of a scanner port: kept as a temporary report until a panel is attached to the scanner port
    [Serializable]
    public abstract class PanelPortReport : ScannerReport
    {
        public ScannerPortType m_scannerPortType;
        public byte m_scannerPortNum;
        public byte m_panelPortNum;

        /// <summary>
        /// Resolves the panel port this report refers to, or null. With no scanner port it logs a
        /// warning. With no attached panel it serializes this report into the port's TempReports
        /// and saves it, so it is kept until a panel is attached.
        /// </summary>
        protected BasePanelPort GetPanelPort(Scanner scanner, WebEntities context)
        {
            ScannerPort port = ScannerPort.GetScannerPort(m_scannerPortNum, (int)m_scannerPortType, scanner.EquipID, context);
            if (port == null)
            {
                LogManager.AddLog(Category.General, LogCategory.ScannerPort, "Scanner port is not found", null, TraceEventType.Warning);
                return null;
            }
            if (port.BasePanel == null)
            {
                port.TempReports.Add(new TempReport { Report = TempReport.SerializeReport(this) });
                context.SaveChanges();
                return null;
            }
            int panelId = port.BasePanel.EquipID;
            // The panel port is matched by the attached panel's EquipID and the reported panel
            // port number. Null results if none exists.
            return context.Ports.OfType<BasePanelPort>().Include("RackEquipment").FirstOrDefault(p => p.RackEquipment.EquipID == panelId && p.PortNum == m_panelPortNum);
        }

        internal override void SyncToScanner(DataSet ds, WebEntities context)
        {
        }
    }

    // the scanner found a patch cord connected or disconnected between a PP and a CC panel port
    [Serializable]
    public class PatchcordReport : ScannerReport
    {
        public byte m_scannerPpPort;
        public byte m_panelPpPort;
        public byte m_scannerCcPort;
        public byte m_panelCcPort;
        public bool m_isConnected;
        public int m_woId;
        public PanelHWType m_type;

        /// <summary>
        /// Work happens in two contexts. The first updates the cord, saves it and raises the alarm.
        /// Then patch-cord work orders are completed by cord id. The second context reloads the
        /// cord and detaches its ports if it is now disconnected and not designed.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            int pcId;
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                ScannerPort ppPort = ScannerPort.GetScannerPort(m_scannerPpPort, (int)ScannerPortType.PP, scanner.EquipID, context);
                ScannerPort ccPort = ScannerPort.GetScannerPort(m_scannerCcPort, (int)ScannerPortType.CC, scanner.EquipID, context);
                // Both scanner ports must exist and both must carry a SmartPanel, or the report is
                // dropped with a warning.
                if (ppPort == null || ccPort == null || !(ppPort.BasePanel is SmartPanel) || !(ccPort.BasePanel is SmartPanel))
                {
                    LogManager.AddLog(Category.General, LogCategory.ScannerPort, "Patch cord report: panel ports are not found", null, TraceEventType.Warning);
                    return;
                }
                // a new cord, or else the one that the ports already have
                PatchCord added = m_isConnected ? PortConnectionManager.AddPatchCordByScannerReport(scanner.EquipID, m_scannerPpPort, m_panelPpPort, m_scannerCcPort, m_panelCcPort) : null;
                // If a connect report creates a cord, it is reloaded by id into this context.
                // Otherwise, including for every disconnect, the existing cord is looked up by the
                // two panels and panel port numbers.
                PatchCord pc = added != null
                    ? PortConnectionManager.GetPatchCord(added.Id, context)
                    : PortConnectionManager.GetPatchCord(ppPort.BasePanel.EquipID, ccPort.BasePanel.EquipID, m_panelPpPort, m_panelCcPort, context);
                // No matching cord means no update, alarm or work-order step.
                if (pc == null)
                {
                    return;
                }
                pc.IsConnected = m_isConnected;
                ChangeMonitor.Instance.SetChange(context, pc, ChangeStatus.Update);
                context.SaveChanges();
                NotifyManager.Instance.RaiseSmartPcAlarm(scanner.EquipID, pc,
                    SmartPanelPort.GetPanelPort(ppPort.BasePanel.EquipID, m_panelPpPort, (int)ScannerPortType.PP, context),
                    SmartPanelPort.GetPanelPort(ccPort.BasePanel.EquipID, m_panelCcPort, (int)ScannerPortType.CC, context),
                    context, m_type);
                // Only the id leaves this context, and the cord is loaded again later in a new
                // one.
                pcId = pc.Id;
            }
            WorkOrderFF_SmartPatchCord.FindToComplete(pcId, m_woId);
            // The cord is re-read after work-order completion, so its latest IsConnected and
            // IsDesigned decide the detach.
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                PatchCord pc = PortConnectionManager.GetPatchCord(pcId, context);
                if (pc != null && !pc.IsConnected && !pc.IsDesigned)
                {
                    PortConnectionManager.DetachPorts(pc, context, false);
                }
            }
        }

        /// <summary>
        /// Lists the scanner's cords that are connected or designed, one row each with both ends'
        /// scanner port and panel port numbers.
        /// </summary>
        internal override void SyncToScanner(DataSet ds, WebEntities context)
        {
            int scannerId = (int)ds.Tables["Scanner"].Rows[0]["EquipID"];
            DataTable table = ds.Tables.Add("Patchcord");
            table.Columns.Add("ScannerPpPort", typeof(byte));
            table.Columns.Add("PanelPpPort", typeof(byte));
            table.Columns.Add("ScannerCcPort", typeof(byte));
            table.Columns.Add("PanelCcPort", typeof(byte));
            table.Columns.Add("IsConnected", typeof(bool));
            table.Columns.Add("IsDesigned", typeof(bool));
            foreach (PatchCord pc in PortConnectionManager.GetScannerPatchCords(scannerId, context).Where(p => p.IsConnected || p.IsDesigned))
            {
                pc.LoadPorts();
                SmartPanelPort pp = pc.PortPP;
                SmartPanelPort cc = pc.PortCC;
                WebEntities.LoadReference(pp.SmartPanel.ScannerPortReference);
                WebEntities.LoadReference(cc.SmartPanel.ScannerPortReference);
                // A cord is skipped when either of its panels is not attached to a scanner port.
                if (pp.SmartPanel.ScannerPort != null && cc.SmartPanel.ScannerPort != null)
                {
                    table.Rows.Add((byte)pp.SmartPanel.ScannerPort.PortNum, (byte)pp.PortNum, (byte)cc.SmartPanel.ScannerPort.PortNum, (byte)cc.PortNum, pc.IsConnected, pc.IsDesigned);
                }
            }
        }
    }

    // the outlet state the scanner sensed on a copper panel port
    [Serializable]
    public class OutletReport : PanelPortReport
    {
        public OutletStatus m_status;

        /// <summary>
        /// A report whose status equals the stored ScannerStatus returns early, so it raises no
        /// alarm and triggers no work-order search.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            CopperPort port;
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                port = GetPanelPort(scanner, context) as CopperPort;
                if (port == null || port.ScannerStatus == (int)m_status)
                {
                    return;
                }
                port.ScannerStatus = (int)m_status;
                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                context.SaveChanges();
                NotifyManager.Instance.RaisePortScannerStateAlarm(scanner.EquipID, port, context);
                ChannelManager.Instance.SetOutletServerStatus(false, port);
                // A second save stores what SetOutletServerStatus changed after the first save and
                // the alarm.
                context.SaveChanges();
            }
            // Any status other than Open is passed as connected.
            WorkOrdersManager.Instance.FindWorkOrdersToComplete(port, m_status != OutletStatus.Open, m_status, false);
        }

        /// <summary>
        /// One row per copper port on every panel attached to this scanner, carrying whether
        /// channel scan is enabled.
        /// </summary>
        internal override void SyncToScanner(DataSet ds, WebEntities context)
        {
            int scannerId = (int)ds.Tables["Scanner"].Rows[0]["EquipID"];
            DataTable table = ds.Tables.Add("Outlet");
            table.Columns.Add("ScannerPortType", typeof(byte));
            table.Columns.Add("ScannerPortNum", typeof(byte));
            table.Columns.Add("PanelPortNum", typeof(byte));
            table.Columns.Add("IsEnabled", typeof(bool));
            foreach (ScannerPort sp in context.ScannerPorts.Include("BasePanel.Ports").Where(p => p.Scanner.EquipID == scannerId && p.BasePanel != null).ToList())
            {
                foreach (CopperPort port in sp.BasePanel.Ports.OfType<CopperPort>())
                {
                    table.Rows.Add((byte)sp.Type, (byte)sp.PortNum, (byte)port.PortNum, port.EnableChannelScan);
                }
            }
        }
    }

    // LED state of a panel port as the scanner shows it
    [Serializable]
    public class LedStateReport : PanelPortReport
    {
        public bool m_ledState;

        /// <summary>
        /// SetLedStatus returning false skips marking and saving. This also happens when the port
        /// cannot be resolved.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                BasePanelPort port = GetPanelPort(scanner, context);
                if (port == null || !port.SetLedStatus(m_ledState))
                {
                    return;
                }
                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Only ports whose LED is on get a row. A null SmartPanelPort LedStatus counts as off, and
        /// other port types are never listed.
        /// </summary>
        internal override void SyncToScanner(DataSet ds, WebEntities context)
        {
            int scannerId = (int)ds.Tables["Scanner"].Rows[0]["EquipID"];
            DataTable table = ds.Tables.Add("LedState");
            table.Columns.Add("ScannerPortType", typeof(byte));
            table.Columns.Add("ScannerPortNum", typeof(byte));
            table.Columns.Add("PanelPortNum", typeof(byte));
            foreach (ScannerPort sp in context.ScannerPorts.Include("BasePanel.Ports").Where(p => p.Scanner.EquipID == scannerId && p.BasePanel != null).ToList())
            {
                foreach (BasePanelPort port in sp.BasePanel.Ports.OfType<BasePanelPort>())
                {
                    if ((port is SmartPanelPort && (port as SmartPanelPort).LedStatus == true) || (port is ContactPanelPort && (port as ContactPanelPort).LedStatus))
                    {
                        table.Rows.Add((byte)sp.Type, (byte)sp.PortNum, (byte)port.PortNum);
                    }
                }
            }
        }
    }

    // a contact or fiber panel port sensed a plug connected or removed
    [Serializable]
    public class PortConnectionReport : PanelPortReport
    {
        public bool m_isConnected;

        /// <summary>
        /// This type keeps the empty SyncToScanner of PanelPortReport.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            BasePanelPort port;
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                port = GetPanelPort(scanner, context);
                // A null port also fails this check, so an unresolved or parked report ends here
                // with no work-order search.
                if (!(port is IScannedPort))
                {
                    return;
                }
                (port as IScannedPort).IsConnected = m_isConnected;
                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                context.SaveChanges();
                NotifyManager.Instance.RaisePanelPortAlarm(scanner.EquipID, port, context);
            }
            // A contact port that connects is handed to auto-detection, and one that disconnects
            // is removed from it.
            if (port is ContactPanelPort && m_isConnected)
            {
                AutoDetectionManager.Instance.AddPort(port as ContactPanelPort, scanner.EquipID);
            }
            else if (port is ContactPanelPort)
            {
                AutoDetectionManager.Instance.RemovePort(port as ContactPanelPort, scanner.EquipID);
            }
            // Runs after the context is closed, with no outlet status.
            WorkOrdersManager.Instance.FindWorkOrdersToComplete(port, m_isConnected, null, false);
        }
    }

    // LED state of a scanner port as the scanner shows it
    [Serializable]
    public class LedScannerPortReport : ScannerReport
    {
        public ScannerPortType m_type;
        public byte m_number;
        public bool m_ledState;

        /// <summary>
        /// The LED flag is written and saved even if it already had the reported value. An unknown
        /// port is ignored without a log entry.
        /// </summary>
        internal override void Execute(Scanner scanner)
        {
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                ScannerPort port = ScannerPort.GetScannerPort(m_number, (int)m_type, scanner.EquipID, context);
                if (port != null)
                {
                    port.LedStatus = m_ledState;
                    ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// One row, type and number, for each port of this scanner whose LED is on. Null LedStatus
        /// is left out.
        /// </summary>
        internal override void SyncToScanner(DataSet ds, WebEntities context)
        {
            int scannerId = (int)ds.Tables["Scanner"].Rows[0]["EquipID"];
            DataTable table = ds.Tables.Add("LedScannerPort");
            table.Columns.Add("Type", typeof(byte));
            table.Columns.Add("Number", typeof(byte));
            foreach (ScannerPort sp in context.ScannerPorts.Where(p => p.Scanner.EquipID == scannerId && p.LedStatus == true).ToList())
            {
                table.Rows.Add((byte)sp.Type, (byte)sp.PortNum);
            }
        }
    }

}
