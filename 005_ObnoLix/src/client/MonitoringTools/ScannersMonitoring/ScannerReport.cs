using ObnoLix.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data;

namespace ObnoLix
{
    [Serializable]
    public abstract class ScannerReport
    {
        public DateTime m_time;
        internal abstract void Execute(Scanner scanner);
        internal abstract void SyncToScanner(DataSet ds, WebEntities context);
    }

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

        internal override void Execute(Scanner scanner)
        {
            using (WebEntityWrapper wew = new WebEntityWrapper())
            {
                WebEntities context = wew.Context;
                int scannerID = scanner.EquipID;
                ScannerPort port = ScannerPort.GetScannerPort(this.m_number, (byte)this.m_type, scannerID, context);
                if (port != null)
                {

                    /////// for RMT-10375 ///////
                    bool oldModule = port.IsModule;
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

                    WebEntities.LoadReference(port.BasePanelReference);
                    if (port.BasePanel != null)
                    {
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

                    bool fChangedState = (port.IsConnected.HasValue && port.IsConnected.Value) != m_isConnected;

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
                    bool fDeviceMoved = (byte)port.PanelHWType.Value == (byte)PanelHWType.None;
                    bool fPanelIsMoved = scanner.CheckPanelMove(m_number, (byte)m_type, m_id, m_fw, m_hw);

                    if (!fPanelIsMoved)
                    {
                        if ((!m_isConnected) && (port.BasePanel == null) && (!port.IsModule)) // case after disconnect panel
                        {
                            port.PanelHWID = 0;
                            port.PanelFW = 0;
                            port.PanelHW = 0;
                            port.PanelHWType = (byte)PanelHWType.None;
                            port.PanelVersion = (byte)PanelVersion.NoVersion;
                            port.PanelNumOfPort = 0;
                            port.BoxType = (byte)BoxType.Empty;
                            port.IsModule = false;  

                        }

                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                        if (port.BasePanel != null)
                        {
                            ChangeMonitor.Instance.SetChange(context, port.BasePanel, ChangeStatus.Update);                              
                        }
                    }

                    context.SaveChanges();

                    //Raise alarm for cheching device before update
					if (fChangedState)
						NotifyManager.Instance.RaiseScannerPortAlarm(scannerID, port, fDeviceMoved, m_isConnected,context,port.IsModule, oldIsConnected, oldModule);

                    // Panel is connected/disconnected
                    if (!fPanelIsMoved)
                    {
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

        internal override void SyncToScanner(System.Data.DataSet ds, WebEntities context)
        {
        }
    }

}
