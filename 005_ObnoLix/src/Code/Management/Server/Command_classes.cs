/*
 * Defines the serializable commands exchanged with scanners, grouped into scanner-port commands,
 * whole-scanner commands, patch-cord commands and panel-port commands. Each concrete class carries
 * its parameters in public fields set by an internal constructor, and overrides Execute(int
 * scannerID). Most Execute bodies that act open a WebEntities context through WebEntityWrapper and
 * look up the target ScannerPort by port number, port type and scanner id. They then change the
 * entity, flag it with ChangeMonitor and call SaveChanges once at the end. A missing port, panel,
 * patch cord or work order ends Execute without saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using System.Data;


namespace ObnoLix
{        
    #region Scanner ports commands


    /// <summary>
    /// Reports a panel attached to or detached from a scanner port; panel description and the
    /// scanner's license hardware id are captured at construction so AddToLicenseSite needs no
    /// database context.
    /// </summary>
    [Serializable]
    public class ScannerPortAttachCommand : ScannerPortCommand
    {
        /// <summary>
        /// True takes the attach path in Execute; false takes the detach path, where ClearPort
        /// copies this value into port.IsAttached.
        /// </summary>
        public bool m_isAttached;
        public ConnectType m_connectType;
        /// <summary>
        /// Read only by AddToLicenseSite, which passes it to AddScannerPort.
        /// </summary>
        public int m_numOfPortsInPanel;
        public PanelHWType m_hwtype;
        public BoxType m_boxtype;
        public PanelVersion m_panelversion;

        /// <summary>
        /// ScannerHWID of the scanner's license, used as the licensing key; it is a different value
        /// from the scannerID passed to Execute.
        /// </summary>
        private int m_scannerId;
        /// <summary>
        /// Taken from scanner.Architecture, narrowed through a byte before the cast to ConnectType.
        /// </summary>
        private ConnectType m_scannerConnectType;
        #region Constructors

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        internal ScannerPortAttachCommand()
        {

        }

        /// <summary>
        /// portNum is narrowed to a byte, so 257 would be stored as 1; scanner must be non-null and
        /// have a license for the reads below.
        /// </summary>
        internal ScannerPortAttachCommand(int portNum, ScannerPortType type, bool isAttached, ConnectType connectType, Scanner scanner, int numOfPortsInPanel, PanelHWType hwType, BoxType BoxType, PanelVersion panelVersion)
        {
            m_number = (byte)portNum;
            m_scannerPortType = type;
            m_isAttached = isAttached;
            m_connectType = connectType;
            m_hwtype = hwType;
            m_boxtype = BoxType;
            m_panelversion = panelVersion;
            m_numOfPortsInPanel = numOfPortsInPanel;
            // The ScannerLicense navigation must be loaded before ScannerHWID is read on the next
            // line.
            WebEntities.LoadReference(scanner.ScannerLicenseReference);
            m_scannerId = scanner.ScannerLicense.ScannerHWID;
            m_scannerConnectType = (ConnectType)(byte) scanner.Architecture;
        }

        #endregion // Constructors

        /// <summary>
        /// Attach only sets IsAttached when CheckPanelID passes, then runs a temp report if a panel
        /// is linked; detach clears the port. In both branches, including a failed panel check, the
        /// port and its panel are flagged and saved. A port that is not found is skipped silently.
        /// </summary>
        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                ScannerPort port = ScannerPort.GetScannerPort((int)m_number, (int)m_scannerPortType, scannerID, dc);
                if (port != null)
                {
                    // BasePanel is read below in both branches, so its reference is loaded first.
                    WebEntities.LoadReference(port.BasePanelReference);
                    // handle attach
                    if (m_isAttached)
                    {
                        // On failure the port keeps its current flags, but it is still flagged and
                        // saved below.
                        if (port.CheckPanelID())
                        {
                            port.IsAttached = m_isAttached;
                            if (port.BasePanel != null)
                                port.ExecuteTempReport(dc);
                        }
                        else
                        {
                            LogManager.AddLog(Category.General, LogCategory.ScannerPort, "Panel Id does not match scannerId, scanner port or scanner type", null, TraceEventType.Warning);
                        }  
                    }
                    //handle detach
                    else
                    {
                        // ClearPort sets BasePanel to null, so after a detach only the port itself
                        // is flagged below.
                        ClearPort(port);
                    }
                    
                    ChangeMonitor.Instance.SetChange(dc, port, ChangeStatus.Update);
                    if (port.BasePanel != null)
                    {
                        // The panel is flagged as well so its update is published alongside the
                        // port's.
                        ChangeMonitor.Instance.SetChange(dc, (RackEquipment)port.BasePanel, ChangeStatus.Update);
                    }
                    dc.SaveChanges();
                }
            }
        }

        // Clear the port from panel information on full disconnect call
        internal void CompleteDetach(int scannerID)
        {
            // The GetScannerPort result is used without a null check, so the port must exist for
            // this scanner; IsAttached ends up as m_isAttached as it stands.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                ScannerPort port = ScannerPort.GetScannerPort((int)m_number, (int)m_scannerPortType, scannerID, dc);

                ClearPort(port);

                ChangeMonitor.Instance.SetChange(dc, port, ChangeStatus.Update);
                dc.SaveChanges();
            }
        }

        /// <summary>
        /// Resets the panel-related fields of the port in memory only; the caller flags the change
        /// and saves.
        /// </summary>
        private void ClearPort(ScannerPort port)
        {
            port.BasePanel = null;
            port.IsActive = false;
            port.IsConnected = false;
            port.IsAttached = m_isAttached;
            port.PanelHWID = 0;
            port.PanelFW = 0;
            port.PanelHW = 0;
            port.PanelHWType = 0;
            port.PanelVersion = 6;
            port.PanelNumOfPort = 0;
            port.BoxType = 8;
            port.IsModule = false;
        }

        /// <summary>
        /// Only smart, contact and passive panels touch the license; any other type returns Ack at
        /// once. Attach returns AddScannerPort's result, while detach calls RemoveScannerPort and
        /// returns Ack regardless. Example: PassivePanel with m_isAttached false removes the port
        /// and returns Ack.
        /// </summary>
        internal SiteLicenseService.LicenseResponseResult AddToLicenseSite(EquipmentType panelType)
        {
            SiteLicenseService.LicenseResponseResult res = SiteLicenseService.LicenseResponseResult.Ack;
            switch (panelType)
            {
                case EquipmentType.SmartPanel:
                case EquipmentType.ContactPanel:
                case EquipmentType.PassivePanel:
                    break;
                default:
                    return SiteLicenseService.LicenseResponseResult.Ack;
            }

            if (m_isAttached)
            {
                // The local ScannerPortType is cast to the licensing service's enum by its
                // underlying value.
                res = SiteLicenseService.LicensingManager.Instance.AddScannerPort(
                   m_scannerId, (SiteLicenseService.ScannerPortType)m_scannerPortType, m_number, m_numOfPortsInPanel);

            }
            else
            {
                SiteLicenseService.LicensingManager.Instance.RemoveScannerPort(
                 m_scannerId, (SiteLicenseService.ScannerPortType)m_scannerPortType, m_number);

            }
            return res;
        }
    }

    // Command to activate scanner port
    [Serializable]
    public class ScannerPortActivateCommand : ScannerPortCommand
    {        
        /// <summary>
        /// Value copied into port.IsActive when the port has a panel.
        /// </summary>
        public bool m_isActive;

        /// <summary>
        /// Ports table supplied by the creator and carried with the command.
        /// </summary>
        public DataTable m_portsTable;

        #region Constructors

        internal ScannerPortActivateCommand()
        {

        }

        /// <summary>
        /// portNum is narrowed to a byte, as in the other port commands.
        /// </summary>
        internal ScannerPortActivateCommand(int portNum, ScannerPortType type, bool isActive, DataTable panelPortsTable)
        {
            m_number = (byte)portNum;
            m_scannerPortType = type;
            m_isActive = isActive;
            m_portsTable = panelPortsTable;
        }

        #endregion // Constructors 


        /// <summary>
        /// Logs a warning and saves nothing when the port or its panel is missing. Otherwise it
        /// sets IsActive and flags the port and panel, and for a contact panel it also flags every
        /// panel port that has a port attached on the front side, together with that attached port.
        /// One SaveChanges covers all of these.
        /// </summary>
        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                ScannerPort port = ScannerPort.GetScannerPort((int)m_number, (int)m_scannerPortType, scannerID, dc);
                if (port != null) 
                {
                    WebEntities.LoadReference(port.BasePanelReference);
                    if (port.BasePanel != null)
                    {
                        port.IsActive = m_isActive;

                        ChangeMonitor.Instance.SetChange(dc, port, ChangeStatus.Update);
                        ChangeMonitor.Instance.SetChange(dc, (RackEquipment)port.BasePanel, ChangeStatus.Update);

                        if (port.BasePanel is ContactPanel)
                        {
                            // The id is copied into a local so the query below compares the store
                            // column against a plain value.
                            int contactPanelId = port.BasePanel.EquipID;
                            // Include loads each port's RackEquipment so the filter and later
                            // reads see the owning panel.
                            List<ContactPanelPort> portsOnSide = dc.Ports.OfType<ContactPanelPort>().Include("RackEquipment").Where(p => p.RackEquipment.EquipID == contactPanelId).ToList();
                            foreach (ContactPanelPort p in portsOnSide)
                            {
                                // Ports with nothing attached on the front side are left
                                // unflagged.
                                Port backport = p.GetAttachedPort(Port.Side.Front);
                                if (backport != null)
                                {
                                    ChangeMonitor.Instance.SetChange(dc, p, ChangeStatus.Update);
                                    ChangeMonitor.Instance.SetChange(dc, backport, ChangeStatus.Update);
                                }
                            }


                        }



                        dc.SaveChanges();
                    }
                    else
                    {
                        LogManager.AddLog(Category.General, LogCategory.Scanner, String.Format("Activate command: Panel is null"), null, TraceEventType.Warning);
                    }
                }
                else
                {
                    // Message reads as the port type name followed directly by the number, such as
                    // a type name then 3.
                    LogManager.AddLog(Category.General, LogCategory.Scanner, String.Format("Activate command: Scanner port {0}{1} is null", m_scannerPortType.ToString(), m_number), null, TraceEventType.Warning);
                }
            }
        }
    }

    /// <summary>
    /// Starts or stops scanning on a scanner port; only the stop case changes server data.
    /// </summary>
    [Serializable]
    public class ScannerPortScanCommand : ScannerPortCommand
    {
        public bool m_isEnabled;

        #region Constructors

        internal ScannerPortScanCommand()
        {

        }

        /// <summary>
        /// The isConnect argument is stored as m_isEnabled.
        /// </summary>
        internal ScannerPortScanCommand(int num, ScannerPortType type, bool isConnect)
        {
            m_number = (byte)num;
            m_scannerPortType = type;
            m_isEnabled = isConnect;
        }

        #endregion // Constructors 

        // if it is a disable/stop command, change the active scanner port work order to error
        internal override void Execute(int scannerID)
        {
            // An enable command leaves the database untouched.
            if (m_isEnabled == false)
            {
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities dc = wrapper.Context;

                    ScannerPort port = ScannerPort.GetScannerPort((int)m_number, (int)m_scannerPortType, scannerID, dc);
                    // The store query narrows to in-scanner panel work orders on a port with the
                    // same number and type; the in-memory FirstOrDefault then keeps the one whose
                    // ScannerPort is the same entity as port, which adds the scanner match. If
                    // port is null nothing matches, because null ports were filtered out. Only the
                    // first match is reset.
                    var wo = dc.WorkOrders.OfType<ScannerPortPanelWorkOrder>().Include("ScannerPort.BasePanel").Where(
                         w => w.ScannerPort != null && w.ScannerPort.PortNum == m_number && w.ScannerPort.Type == (int)m_scannerPortType && w.StatusInScanner == (int)WoInScanner.InScanner).AsEnumerable().FirstOrDefault(w => w.ScannerPort == port);
                    if(wo != null)
                    {
                        // The work order flags itself through SetChanges rather than through
                        // ChangeMonitor directly.
                        wo.StatusInScanner = (int)WoInScanner.NotInScanner;
                        wo.SetChanges(dc, ChangeStatus.Update);
                        dc.SaveChanges();
                    }
                    

                }
            }
        }
    }

    /// <summary>
    /// Sets the LED state of the whole panel behind a scanner port.
    /// </summary>
    [Serializable]
    public class PanelLedCommand : ScannerPortCommand
    {
        public bool m_ledState;

        #region Constructors

        internal PanelLedCommand()
        {

        }

        internal PanelLedCommand(int portNum, ScannerPortType type, bool led)
        {
            m_number = (byte)portNum;
            m_scannerPortType = type;
            m_ledState = led;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                ScannerPort port = ScannerPort.GetScannerPort((int)m_number, (int)m_scannerPortType, scannerID, dc);
                if (port != null)
                {
                    WebEntities.LoadReference(port.BasePanelReference);
                    if (port.BasePanel != null)
                    {
                        // Changes the panel's LedStatus, not a single panel port's; the port
                        // itself is not flagged.
                        port.BasePanel.LedStatus = m_ledState;
                        ChangeMonitor.Instance.SetChange(dc, (RackEquipment)port.BasePanel, ChangeStatus.Update);
                        dc.SaveChanges();
                    }
                }
            }
        }
    }

    [Serializable]
    public class PoeModeCommand : ScannerPortCommand
    {
        /// <summary>
        /// Power-over-Ethernet mode carried to the scanner for this port.
        /// </summary>
        public PoeMode m_mode;

        #region Constructors

        internal PoeModeCommand()
        {

        }
        internal PoeModeCommand(int scannerPortNum, ScannerPortType type, PoeMode mode)
        {
            m_number = (byte)scannerPortNum;
            m_scannerPortType = type;
            m_mode = mode;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {
        }
    }

    [Serializable]
    // this cause all the scanner patch cord ports to rescan the devices patch cords - if scanner port higher than 5 will send to all comports, if lower will send to single comport
    public class RescanPanelPatchCordsCommand : ScannerPortCommand
    {
        #region Constructors

        /// <summary>
        /// Leaves the port number and type at their defaults.
        /// </summary>
        internal RescanPanelPatchCordsCommand()
        {

        }

        internal RescanPanelPatchCordsCommand(int scannerPort, ScannerPortType type)
        {
            m_number = (byte)scannerPort;
            m_scannerPortType = type;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    #endregion // Scanner ports commands

    #region Scanner commands

    // for all scanner purpose, devicer aka panels scan
    [Serializable]
    public class PanelScanCommand : ScannerCommand
    {
        /// <summary>
        /// Requests a panel scan on the scanner as a whole; it has no fields.
        /// </summary>
        internal override void Execute(int scannerID)
        {

        }
    }

    // for all scanner purpose, device patch cord scan
    [Serializable]
    public class PatchCordScanCommand : ScannerCommand
    {
        #region Constructors

        /// <summary>
        /// Takes no parameters; the command has no fields of its own.
        /// </summary>
        public PatchCordScanCommand()
        { }


        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    // for all scanner purpose, device patch cord scan
    [Serializable]
    public class RescanScannerPatchCordsCommand : ScannerCommand
    {
        #region Constructors

        /// <summary>
        /// Takes no parameters, like PatchCordScanCommand.
        /// </summary>
        public RescanScannerPatchCordsCommand()
        { }


        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }


    // sets the scanner state (e.g. reset), the scanner reloads its data from the server afterwards
    [Serializable]
    public class SetScannerStateCommand : ScannerCommand
    {
        /// <summary>
        /// Target state sent to the scanner.
        /// </summary>
        public ScannerState m_state;

        #region Constructors

        internal SetScannerStateCommand()
        {

        }

        internal SetScannerStateCommand(ScannerState state)
        {
            m_state = state;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    #endregion // Scanner commands

    #region PatchCordsCommands

    /// <summary>
    /// Base for commands that name one patch cord by both of its ends: each end is a scanner port
    /// (pp or cc) plus the panel port number behind it.
    /// </summary>
    [Serializable]
    public abstract class PatchCordCommand : ScannerCommand
    {
        // patch cords are always the same so there is no need to set scanner
        public byte m_scannerPpPort;
        /// <summary>
        /// Panel port on the panel behind m_scannerPpPort.
        /// </summary>
        public byte m_panelPpPort;
        /// <summary>
        /// Scanner port of type cc that reaches the second panel.
        /// </summary>
        public byte m_scannerCcPort;
        /// <summary>
        /// Panel port on the panel behind m_scannerCcPort.
        /// </summary>
        public byte m_panelCcPort;

        protected PatchCordCommand()
        {
        }
    }


    [Serializable]
    public class DesignPatchCordCommand : PatchCordCommand
    {
        public bool m_isDesigned;

        #region Constructors

        internal DesignPatchCordCommand()
        {

        }

        /// <summary>
        /// Arguments come in the order scanner pp, scanner cc, panel pp, panel cc, which differs
        /// from the field declaration order; each is narrowed to a byte.
        /// </summary>
        internal DesignPatchCordCommand(int scannerPpPort, int scannerCcPort, int panelPpPort, int panelCcPort, bool isDesign)
        {
            m_scannerPpPort = (byte)scannerPpPort;
            m_scannerCcPort = (byte)scannerCcPort;
            m_panelPpPort = (byte)panelPpPort;
            m_panelCcPort = (byte)panelCcPort;
            m_isDesigned = isDesign;
        }

        #endregion // Constructors 

        /// <summary>
        /// Sets or clears the designed flag of the patch cord whose ends are given, but only when
        /// both scanner ports exist and both sit on smart panels; otherwise nothing changes.
        /// Clearing the flag on a cord that is not connected detaches it, and any other case flags
        /// the cord for update.
        /// </summary>
        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                //update design patch code
                int portsNum = 0, ppType = 0, ccType = 1;
                // The pp end is looked up with type 0 and the cc end with type 1, the fixed values
                // set just above.
                ScannerPort ppPort = ScannerPort.GetScannerPort((int)m_scannerPpPort, ppType, scannerID, dc);
                ScannerPort ccPort = ScannerPort.GetScannerPort((int)m_scannerCcPort, ccType, scannerID, dc);
                if (ppPort != null && ccPort != null)
                {
                    WebEntities.LoadReference(ppPort.BasePanelReference);
                    WebEntities.LoadReference(ccPort.BasePanelReference);
                    if (ppPort.BasePanel != null && ccPort.BasePanel != null)
                    {
                        if (ppPort.BasePanel is SmartPanel && ccPort.BasePanel is SmartPanel)
                        {
                            // The cord is found from the two panel ids and the two panel port
                            // numbers; when no cord matches, nothing is saved.
                            PatchCord pc = PortConnectionManager.GetPatchCord(ppPort.BasePanel.EquipID, ccPort.BasePanel.EquipID, m_panelPpPort, m_panelCcPort, dc);
                            if (pc != null)
                            {
                                // Sometimes scanner is sending the designed requests of DM<->SCM and SCM<->DM at the same time
                                // In that case SCM<->DM replaces DM<->SCM at the server
                                // triggering the change monitor to cause an update event without dettaching ports cause there is one active - causes the server to send both ports to scanner
                                // THAT'S WHY NEED TO DETECT THE CASE ITS THE SAME CABLE IN THE TWO COMMANDS CAUSING THE PORT ACROSS TO BE SENT

                                List<Port> list = new List<Port>();
                                // Only when the designed flag is cleared and either end has more
                                // than one cord in status 0 or 3, the far ends of those cords are
                                // collected. Example: cord X-Y where X also has X-Z, so X has two
                                // cords: the list becomes Y, Z, X, and the filter below flags only
                                // Z.
                                if (!m_isDesigned)
                                {
                                    var pr1 = pc.Port1.GetPatchCords(false).Where(pc1 => pc1.Status == 0 || pc1.Status == 3).ToList();
                                    var pr2 = pc.Port2.GetPatchCords(false).Where(pc1 => pc1.Status == 0 || pc1.Status == 3).ToList();
                                    if (pr1.Count > 1 || pr2.Count > 1)
                                    {
                                        foreach (PatchCord p in pr1)
                                        {
                                            // Deduplicated by PortId, so a port reached through
                                            // several cords is flagged once.
                                            if (list.FirstOrDefault(p1 => p1.PortId == p.Port2.PortId) == null) //if field doesn't exist already add
                                                list.Add(p.Port2);
                                        }

                                        foreach (PatchCord p in pr2)
                                        {
                                            if (list.FirstOrDefault(p1 => p1.PortId == p.Port1.PortId) == null) //if field doesn't exist already add
                                                list.Add(p.Port1);
                                        }
                                    }
                                }

                                // The cord's own two ports are excluded; they are covered by the
                                // detach or by the cord update below.
                                foreach (Port p in list.Where(p => p.PortId != pc.Port1.PortId && p.PortId != pc.Port2.PortId).ToList())
                                {
                                    ChangeMonitor.Instance.SetChange(dc, p, ChangeStatus.Update);
                                }


                                // The new flag is set first so the test below sees it.
                                pc.IsDesigned = m_isDesigned;
                                // A cord that is neither connected nor designed is removed through
                                // DetachPorts; otherwise the cord is only flagged.
                                if (!pc.IsConnected && !pc.IsDesigned)
                                {
                                    PortConnectionManager.DetachPorts(pc, dc, false);
                                }
                                else
                                {
                                    ChangeMonitor.Instance.SetChange(dc, pc, ChangeStatus.Update);
                                }
                                // On an UpdateException the context's Changes are refreshed with
                                // ClientWins, which keeps the local values over the store's, and
                                // the save is retried once; a second failure propagates to the
                                // caller.
                                try
                                {
                                    dc.SaveChanges();
                                }
                                catch (UpdateException)
                                {
                                    dc.Refresh(System.Data.Objects.RefreshMode.ClientWins, dc.Changes);
                                    dc.SaveChanges();
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks a work order as held by the scanner; Execute reads only m_id, and the cord-end fields
    /// travel with the command.
    /// </summary>
    [Serializable]
    public class PatchCordWorkOrderCommand : PatchCordCommand
    {
        /// <summary>
        /// True for a connect work order and false for a disconnect.
        /// </summary>
        public bool m_isConnect;

        /// <summary>
        /// WoID of the work order this command refers to.
        /// </summary>
        public int m_id;

        /// <summary>
        /// Set together with m_isConnect to mark a full disconnect.
        /// </summary>
        public bool m_isFullDisconnect;

        #region Constructors

        internal PatchCordWorkOrderCommand()
        {

        }

        /// <summary>
        /// Port numbers are narrowed to bytes as they are stored.
        /// </summary>
        internal PatchCordWorkOrderCommand(int woID, int scannerPpPort, int scannerCcPort, int panelPpPort, int panelCcPort, bool isConnect, bool isFullDisconnect)
        {
            m_id = woID;
            m_scannerPpPort = (byte)scannerPpPort;
            m_scannerCcPort = (byte)scannerCcPort;
            m_panelPpPort = (byte)panelPpPort;
            m_panelCcPort = (byte)panelCcPort;
            m_isConnect = isConnect;
            m_isFullDisconnect = isFullDisconnect;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                // An unknown id leaves the database unchanged.
                WorkOrder wo = dc.WorkOrders.FirstOrDefault(w => w.WoID == m_id);
                if (wo != null)
                {
                    wo.StatusInScanner = (int)WoInScanner.InScanner;
                    dc.SaveChanges();
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of PatchCordWorkOrderCommand that marks the work order as no longer in the
    /// scanner; it carries only the id.
    /// </summary>
    [Serializable]
    public class RemovePatchCordWorkOrderCommand : ScannerCommand
    {
        public int m_id;

        #region Constructors

        internal RemovePatchCordWorkOrderCommand()
        {

        }

        internal RemovePatchCordWorkOrderCommand(int woID)
        {
            m_id = woID;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                WorkOrder wo = dc.WorkOrders.FirstOrDefault(w => w.WoID == m_id);
                if (wo != null)
                {
                    // Saved directly, without a ChangeMonitor flag, as in
                    // PatchCordWorkOrderCommand.
                    wo.StatusInScanner = (int)WoInScanner.NotInScanner;
                    dc.SaveChanges();
                }
            }
        }
    }

    #endregion // PatchCordCommands

    #region Panel Port Commands

    /// <summary>
    /// Base for commands that address one port on a panel: the scanner port type and number locate
    /// the panel, and m_panelPortNum picks the port on it.
    /// </summary>
    [Serializable]
    public abstract class PanelPortCommand : ScannerCommand
    {
        public ScannerPortType m_scannerPortType;
        public byte m_scannerPortNum;
        public byte m_panelPortNum;

        protected PanelPortCommand()
        {
        }
    }

    /// <summary>
    /// Asks for the outlet of a single panel port.
    /// </summary>
    [Serializable]
    public class GetOutletCommand : PanelPortCommand
    {
        #region Constructors

        internal GetOutletCommand()
        {

        }

        internal GetOutletCommand(int scannerPort, ScannerPortType type, int panelPortNum)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    /// <summary>
    /// Enables or disables the outlet of a single panel port.
    /// </summary>
    [Serializable]
    public class EnableOutletCommand : PanelPortCommand
    {
        public bool m_isEnabled;

        #region Constructors

        internal EnableOutletCommand()
        {

        }

        internal EnableOutletCommand(int scannerPort, ScannerPortType type, int panelPortNum, bool isEnabled)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
            m_isEnabled = isEnabled;
        }

        #endregion // Constructors 
        
        internal override void Execute(int scannerID)
        {

        }
    }

    // Enables or disables patch cord
    [Serializable]
    public class EnablePatchcordCommand : PanelPortCommand
    {
        /// <summary>
        /// With no constructor declared, the language supplies a public parameterless one, so all
        /// fields start at their defaults.
        /// </summary>
        public bool m_isEnabled;

        internal override void Execute(int scannerID)
        {

        }
    }

    // Enables or disables panel port such as passive, RM or CM
    [Serializable]
    public class EnablePortCommand : PanelPortCommand
    {
        /// <summary>
        /// Value sent to enable or disable the addressed panel port.
        /// </summary>
        public bool m_isEnabled;

        #region Constructors

        internal EnablePortCommand()
        {

        }

        internal EnablePortCommand(int scannerPort, ScannerPortType type, int panelPortNum, bool isEnabled)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
            m_isEnabled = isEnabled;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    /// <summary>
    /// Sets the LED of one panel port, as opposed to PanelLedCommand, which sets the LED of a whole
    /// panel.
    /// </summary>
    [Serializable]
    public class SetPortLedCommand : PanelPortCommand
    {
        public bool m_ledState;

        #region Constructors

        internal SetPortLedCommand()
        {

        }

        internal SetPortLedCommand(int scannerPort, ScannerPortType type, int panelPortNum, bool led)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
            m_ledState = led;
        }

        #endregion // Constructors 

        /// <summary>
        /// The panel port is matched by the panel's EquipID and its PortNum. When no port matches,
        /// or SetLedStatus returns false, Execute returns before anything is flagged or saved.
        /// </summary>
        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities dc = wrapper.Context;
                ScannerPort port = ScannerPort.GetScannerPort((int)m_scannerPortNum, (int)m_scannerPortType, scannerID, dc);
                if (port != null && port.BasePanel != null)
                {
                    // Copied into a local so the query compares against a plain value.
                    int panelId = port.BasePanel.EquipID;
                    BasePanelPort panelPort = dc.Ports.OfType<BasePanelPort>().FirstOrDefault(p => p.RackEquipment.EquipID == panelId && p.PortNum == m_panelPortNum);
                    // A false result from SetLedStatus means nothing is saved; true flags the
                    // panel port and saves it.
                    if (panelPort == null || !panelPort.SetLedStatus(m_ledState))
                    {
                        return;
                    }
                    ChangeMonitor.Instance.SetChange(dc, panelPort, ChangeStatus.Update);
                    dc.SaveChanges();
                }
            }
        }
    }

    [Serializable]
    public class PortPoeModeCommand : PanelPortCommand
    {
        /// <summary>
        /// Power-over-Ethernet mode for the single addressed panel port.
        /// </summary>
        public PoeMode m_mode;

        #region Constructors

        internal PortPoeModeCommand()
        {

        }

        internal PortPoeModeCommand(int scannerPort, ScannerPortType type, int panelPortNum, PoeMode mode)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
            m_mode = mode;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    // the scanner answers with an outlet report of the panel port
    [Serializable]
    public class RescanOutletCommand : PanelPortCommand
    {
        #region Constructors

        internal RescanOutletCommand()
        {

        }

        /// <summary>
        /// Port numbers are narrowed to bytes as in the other panel-port commands.
        /// </summary>
        internal RescanOutletCommand(int scannerPort, ScannerPortType type, int panelPortNum)
        {
            m_scannerPortNum = (byte)scannerPort;
            m_scannerPortType = type;
            m_panelPortNum = (byte)panelPortNum;
        }

        #endregion // Constructors 

        internal override void Execute(int scannerID)
        {

        }
    }

    /// <summary>
    /// Asks the scanner for its connect type; it has no fields.
    /// </summary>
    [Serializable]
    public class GetScannerConnectTypeCommand : ScannerCommand
    {
        internal override void Execute(int scannerID)
        {
        }
    }
        #endregion // Panel Port Commands

}
