/*
 * Two Entity Framework work-order entities for front-side patch connections: one between two panel
 * ports (a PP panel and a CC panel) and one between an outlet port and a device port. Each
 * constructor takes a port pair. In online mode it checks that a scanner can be reached, then
 * records the existing front PortConnection and starts at Prospective. Execute calls MakeCurrent
 * from Prospective and MakePastDue from Current, and CheckToComplete decides from an outlet status
 * or channel state whether to call MakeDone. MakeDone sets Done, raises an alarm only when the
 * status really changed, and completes the port data for attach or detach; the panel order also
 * switches LEDs on ContactPanelPort ends.
 */
namespace ObnoLix
{
    using System;
    using System.Data;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Work order for a front patch between a PP panel port and a CC panel port; both ends are
    /// always derived from PortConnection rather than stored separately.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="WorkOrderFF_PanelPanel")]
    public class WorkOrderFF_PanelPanel : WorkOrder, IExecutableWo
    {
        #region Navigation Properties
    
        /// <summary>
        /// Checks Port1 before Port2 and returns the first end that is a BasePanelPort on a panel
        /// whose PanelType equals ScannerPortType.PP. Any failure, including no match, a null panel
        /// or a connection that cannot be loaded, comes out as NullReferenceException("DB ERROR"),
        /// so the original cause is lost.
        /// </summary>
        public BasePanelPort PPPort
        {
            get
            {
                try
                {
                    if (PortConnection == null)
                    {
                        // The connection is loaded first because its two port references are
                        // reached through it; if it is still null afterwards, the next line throws
                        // and the catch turns that into "DB ERROR".
                        WebEntities.LoadReference(PortConnectionReference);
                        WebEntities.LoadReference(PortConnection.Port1Reference);
                        WebEntities.LoadReference(PortConnection.Port2Reference);
                    }
                    if ((PortConnection.Port1 is BasePanelPort) && (PortConnection.Port1 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.PP)
                    {
                        return PortConnection.Port1 as BasePanelPort;
                    }
                    if ((PortConnection.Port2 is BasePanelPort) && (PortConnection.Port2 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.PP)
                    {
                        return PortConnection.Port2 as BasePanelPort;
                    }
                    
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }
        /// <summary>
        /// Same lookup as PPPort but matches ScannerPortType.CC; if both ends are on CC panels,
        /// Port1 wins.
        /// </summary>
        public BasePanelPort CCPort
        {
            get
            {
                try
                {
                    if (PortConnection == null)
                    {
                        WebEntities.LoadReference(PortConnectionReference);
                        WebEntities.LoadReference(PortConnection.Port1Reference);
                        WebEntities.LoadReference(PortConnection.Port2Reference);
                    }
                    if ((PortConnection.Port1 is BasePanelPort) && (PortConnection.Port1 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.CC)
                    {
                        return PortConnection.Port1 as BasePanelPort;
                    }
                    if ((PortConnection.Port2 is BasePanelPort) && (PortConnection.Port2 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.CC)
                    {
                        return PortConnection.Port2 as BasePanelPort;
                    }

                    throw new NullReferenceException("DB ERROR");                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
                
            }
        }

        #endregion
        internal WorkOrderFF_PanelPanel()
        { }
        /// <summary>
        /// Create runs after the base constructor and the date assignments, so a failed port check
        /// throws InvalidOperationException out of the constructor.
        /// </summary>
        internal WorkOrderFF_PanelPanel(BasePanelPort ppPort, BasePanelPort ccPort, bool isConnect, DateTime start,
                                        DateTime end, int createdUser, int assignedUser, string details, WebEntities context, bool isSystemWo = false)
            : base(isConnect, createdUser, assignedUser, details, context, isSystemWo)
        {
           
            StartDate = start;
            DueDate = end;
            IsSystemWo = isSystemWo;
            Create(ppPort, ccPort);
        }
        /// <summary>
        /// Only checked in online mode; offline, scanner is left as passed in. The four lookups run
        /// in order (PP attached, CC attached, PP via channel, CC via channel), and &amp;&amp;
        /// short-circuits, so the first one returning true stops the rest. The method throws only
        /// when all four fail.
        /// </summary>
        internal static void ValidateScannerConnection(BasePanelPort ppPort, BasePanelPort ccPort, ref Scanner scanner, bool assignScanner)
        {
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (!ppPort.GetOrTestAttachedScanner(ref scanner, assignScanner) && !ccPort.GetOrTestAttachedScanner(ref scanner, assignScanner) &&
                    !ppPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner) && !ccPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner))
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panels_NotAttachedToScanner);
            }
        }

        private void Create(BasePanelPort ppPort, BasePanelPort ccPort)
        {
            WebEntities.LoadReference(ppPort.RackEquipmentReference);
            WebEntities.LoadReference(ccPort.RackEquipmentReference);

            Scanner scanner = null;
            ValidateScannerConnection(ppPort, ccPort, ref scanner, true);
            Scanner = scanner;

           // Requires ccPort to be the port currently attached to ppPort's front; a mismatch
           // throws with no message.
           if (ppPort.GetAttachedPort(Port.Side.Front, false) != ccPort)
                throw new InvalidOperationException();
            PortConnection = ppPort.GetPortConnection(Port.Side.Front, false);
            if (ppPort is SmartPanelPort || ccPort is SmartPanelPort)
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.PortConnections_InvalidPortAttachment);
                
            // PPPort and CCPort are resolved by panel type, not from the arguments, so a pair
            // whose panels are not one PP and one CC fails here with "DB ERROR" instead.
            if ((ConnectType)PPPort.Architecture == ConnectType.InterConnect || (ConnectType)CCPort.Architecture == ConnectType.InterConnect)
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_PatchCord_CannotCreateWithInter);
            // Prospective is the starting state that Execute later advances through MakeCurrent.
            SetStatus(WoStatus.Prospective);
        }

        internal override bool CanBeUpdated(WebEntities context)
        {
            return CanUpdatePortToPortWorkOrder();
        }

        /// <summary>
        /// LEDs are turned off only if the order was marked as in the scanner and the server is
        /// online; the scanner flag and completion date are reset either way before the update is
        /// recorded.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed = false)
        {
            if (StatusInScanner == (int)WoInScanner.InScanner && SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (PPPort is ContactPanelPort) (PPPort as ContactPanelPort).SendLedCommand(false, true);
                if (CCPort is ContactPanelPort) (CCPort as ContactPanelPort).SendLedCommand(false, true);
            }
            StatusInScanner = (int)WoInScanner.NotInScanner;
            SetStatus(WoStatus.Cancelled);
            CompletionDate = null;
            SetChanges(context, ChangeStatus.Update);
        }

        /// <summary>
        /// Forwards to the base overload, passing this type so only panel-to-panel orders are
        /// searched.
        /// </summary>
        internal static void FindToComplete(Port port, bool isConnect, OutletStatus? status, bool discoveryTrigger)
        {
            FindToComplete(port, typeof(WorkOrderFF_PanelPanel), isConnect, status, discoveryTrigger);
        }

        /// <summary>
        /// A completion through CheckPortUse works for both connect and disconnect orders. The
        /// status and channel tests below apply only when IsConnect is true.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
            if (CheckPortUse())
            {
                MakeDone(context, isNew);
                context.SaveChanges();
                return;
            }
            bool isStatusComplete = false;
            // IsConnect is nullable: for null, !null is null and ?? gives true, so both null and
            // false return here.
            if (!IsConnect ?? true)
                return;
            
            // An explicit DeviceAndSwitch status completes the order at once; otherwise the
            // channel of the CC port must be online and in the FullChannel state.
            if (status != null && status == OutletStatus.DeviceAndSwitch)
                isStatusComplete = true;
            else
            {
                Channel ch = ChannelManager.Instance.GetChannel(CCPort.PortId, true, false);
                if (ch != null && ch.OnlineChannel && ch.ChannelState == OutletServerStatus.FullChannel)
                {
                    isStatusComplete = true;
                }
            }

            if (isStatusComplete)
            {
                MakeDone(context, isNew);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// LEDs are switched off only when an end is a ContactPanelPort and the server is online,
        /// with rack equipment loaded first when its key is set. The alarm fires only if SetStatus
        /// reports a change, so calling this on a Done order raises no second alarm. New orders
        /// skip SetChanges. IsConnect true completes an attach from PP to CC front; false or null
        /// completes a detach.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew)
        {
            if (CanExecute() && SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (PPPort.RackEquipmentReference.EntityKey != null)
                {
                    WebEntities.LoadReference(PPPort.RackEquipmentReference);
                }
                if (PPPort is ContactPanelPort)
                    (PPPort as ContactPanelPort).SendLedCommand(false, true);
                if (CCPort.RackEquipmentReference.EntityKey != null)
                {
                    WebEntities.LoadReference(CCPort.RackEquipmentReference);
                }
                if (CCPort is ContactPanelPort)
                    (CCPort as ContactPanelPort).SendLedCommand(false, true);
            }
              bool stateChanged = SetStatus(WoStatus.Done);
            CompletionDate = DateTime.Now;
            StatusInScanner = (int) WoInScanner.NotInScanner;
            if (stateChanged)
            {
                int? scannerID = null;
                // The scanner id is filled only online and only when a scanner key exists;
                // otherwise the alarm is raised with null.
                if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode() && ScannerReference.EntityKey != null)
                {
                    WebEntities.LoadReference(ScannerReference);
                    scannerID = Scanner.EquipID;
                }
                NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
            }
            if (!isNew)
                SetChanges(context, ChangeStatus.Update);
            if (IsConnect ?? false)
                PPPort.CompleteDataOnAttachFront(CCPort, Port.Side.Front, context, false);
            else
                PPPort.CompleteDataOnDetachFront(CCPort, Port.Side.Front, true, context, false);
        }

        /// <summary>
        /// Sends an LED-on command to each ContactPanelPort end, online only. A success on either
        /// end marks the order InScanner, and a later failure does not clear it. Non-contact ends
        /// are skipped.
        /// </summary>
        public void AddToScanner()
        {
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (PPPort != null)
                {
                    if (PPPort is ContactPanelPort)
                    {
                        ContactPanelPort cPort = PPPort as ContactPanelPort;
                        WebEntities.LoadReference(cPort.RackEquipmentReference);
                        if (cPort.SendLedCommand(true, true))
                            StatusInScanner = (int) WoInScanner.InScanner;
                    }
                }
                if (CCPort != null)
                {
                    if (CCPort is ContactPanelPort)
                    {
                        ContactPanelPort cPort = CCPort as ContactPanelPort;
                        WebEntities.LoadReference(cPort.RackEquipmentReference);
                        if (cPort.SendLedCommand(true, true))
                            StatusInScanner = (int) WoInScanner.InScanner;
                    }
                }
            }
        }


        /// <summary>
        /// Other statuses are ignored, so calling this on a PastDue, Done or Cancelled order does
        /// nothing.
        /// </summary>
        public void Execute(WebEntities context)
        {
            // The query result is discarded; it is run to materialize the connection into the
            // context before the status handlers read PPPort and CCPort.
            if (PortConnection == null)
                PortConnectionReference.CreateSourceQuery().FirstOrDefault();
            switch (Status)
            {
                case (int)WoStatus.Prospective:
                    MakeCurrent(context);
                    break;
                case (int)WoStatus.Current:
                    MakePastDue(context);
                    break;
            }
        }

        /// <summary>
        /// Three paths. With a contact port and online mode: LEDs off if InScanner, PastDue, the
        /// flag cleared, then an alarm. With a contact port and offline mode: only the status
        /// changes. With no contact port: PastDue, the flag cleared and an alarm, whatever the
        /// mode.
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            if (CanExecute())
            {
                if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
                {
                    if (StatusInScanner == (int) WoInScanner.InScanner)
                    {
                        if (PPPort is ContactPanelPort)
                            (PPPort as ContactPanelPort).SendLedCommand(false, true);
                        if (CCPort is ContactPanelPort)
                            (CCPort as ContactPanelPort).SendLedCommand(false, true);
                    }
                    SetStatus(WoStatus.PastDue);
                    StatusInScanner = (int) WoInScanner.NotInScanner;
                    // The scanner id comes from the reference's entity key, parsing its first key
                    // value, so the Scanner entity does not need to be loaded.
                    int? scannerID = ScannerReference.EntityKey == null ? (int?) null : int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString());
                    NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
                }
                else
                    SetStatus(WoStatus.PastDue);
            }
            else
            {
                SetStatus(WoStatus.PastDue);
                StatusInScanner = (int) WoInScanner.NotInScanner;
                int? scannerID = ScannerReference.EntityKey == null ? (int?) null : int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString());
                NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
            }
            
        }

        /// <summary>
        /// True when either end is a ContactPanelPort, which is the only port type here that
        /// receives LED commands; the getters throw instead of returning null.
        /// </summary>
        public bool CanExecute()
        {
            if (PPPort != null && PPPort is ContactPanelPort)
                return true;
            if (CCPort != null && CCPort is ContactPanelPort)
                return true;
            return false;
        }

        /// <summary>
        /// Looks only at ends that are IScannedPort and whose panel has a scanner port key; with no
        /// such end it returns false. Each scanned end must already have IsConnected equal to
        /// IsConnect. Example: PP scanned and connected, CC not scanned, IsConnect true gives true.
        /// </summary>
        private bool CheckPortUse()
        {
            bool isScannedPort = CCPort is IScannedPort && (CCPort.Panel.ScannerPortReference.EntityKey != null);
            bool isPPScannedPort = PPPort is IScannedPort && (PPPort.Panel.ScannerPortReference.EntityKey != null);
            if (!isScannedPort && !isPPScannedPort)
                return false;
            if (isPPScannedPort && PPPort.IsConnected != IsConnect)
                return false;
            if (isScannedPort && CCPort.IsConnected != IsConnect)
                return false;
            return true;
        }

        #region Factory Method  
        /// <summary>
        /// Create a new WorkOrderFF_PanelPanel object.
        /// </summary>        
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static WorkOrderFF_PanelPanel CreateWorkOrderFF_PanelPanel(int woID, int status, global::System.DateTime startDate)
        {
            // Uses the parameterless constructor, so no port checks, scanner assignment or base
            // setup run; only the three given properties are set.
            WorkOrderFF_PanelPanel workOrderFF_PanelPanel = new WorkOrderFF_PanelPanel();
            workOrderFF_PanelPanel.WoID = woID;
            workOrderFF_PanelPanel.Status = status;
            workOrderFF_PanelPanel.StartDate = startDate;
            return workOrderFF_PanelPanel;
        }
        #endregion
    }

    /// <summary>
    /// Work order for a front patch between an outlet port and a device port; as above, both ends
    /// are read from PortConnection.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="WorkOrderFF_OutletDevice")]
    public class WorkOrderFF_OutletDevice : WorkOrder, IExecutableWo
    {
        #region Navigation Properties
    
        /// <summary>
        /// Returns the first end, Port1 before Port2, that is an OutletPort, with no panel-type
        /// check; every failure becomes NullReferenceException("DB ERROR").
        /// </summary>
        public OutletPort OutletPort
        {
            get
            {
                try
                {
                    if (PortConnection == null)
                    {
                        // The list is discarded; loading the connection with both ports included
                        // is the purpose, so the checks below find them populated.
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    if (PortConnection.Port1 is OutletPort)
                    {
                        return PortConnection.Port1 as OutletPort;
                    }
                    if (PortConnection.Port2 is OutletPort)
                    {
                        return PortConnection.Port2 as OutletPort;
                    }
                    
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }

            }
        }
        /// <summary>
        /// Same lookup as OutletPort but for a DevicePort end.
        /// </summary>
        public DevicePort DevicePort
        {
            get
            {
                try
                {
                    if (PortConnection == null)
                    {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    if (PortConnection.Port1 is DevicePort)
                    {
                        return PortConnection.Port1 as DevicePort;
                    }
                    if (PortConnection.Port2 is DevicePort)
                    {
                        return PortConnection.Port2 as DevicePort;
                    }
             
                    throw new NullReferenceException("DB ERROR");                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
              
            }
        }

        #endregion
        internal WorkOrderFF_OutletDevice()
        {
        }
        /// <summary>
        /// Unlike the panel order, there is no system-order flag; the base constructor gets five
        /// arguments.
        /// </summary>
        internal WorkOrderFF_OutletDevice(OutletPort outletPort, DevicePort devicePort, DateTime start, DateTime end,
                                          bool isConnect, int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            StartDate = start;
            DueDate = end;
            Create(outletPort, devicePort);
        }

        /// <summary>
        /// Online only: just the outlet port's channel is consulted for a scanner, and failure
        /// throws with the outlet-device message.
        /// </summary>
        internal static void ValidateScannerConnection(OutletPort outletPort, DevicePort devicePort, ref Scanner scanner, bool assignScanner)
        {
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (!outletPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner))
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_OutletDevice_CannotCreate);
            }
        }

        /// <summary>
        /// Locations rather than rack equipment are loaded. The device port must be attached to the
        /// outlet's front. There are no smart-port or architecture checks here.
        /// </summary>
        private void Create(OutletPort outletPort, DevicePort devicePort)
        {
            WebEntities.LoadReference(devicePort.LocationReference);
            WebEntities.LoadReference(outletPort.LocationReference);

            Scanner scanner = null;
            ValidateScannerConnection(outletPort, devicePort, ref scanner, true);
            Scanner = scanner; 

            if (outletPort.GetAttachedPort(Port.Side.Front, false) != devicePort)
                throw new InvalidOperationException();
            PortConnection = outletPort.GetPortConnection(Port.Side.Front, false);
                    
            SetStatus(WoStatus.Prospective);
        }

        internal override bool CanBeUpdated(WebEntities context)
        {
            return CanUpdatePortToPortWorkOrder();
        }

        /// <summary>
        /// No LED commands are sent, because this order type never reaches the scanner.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed = false)
        {
            StatusInScanner = (int)WoInScanner.NotInScanner;
            SetStatus(WoStatus.Cancelled);
            CompletionDate = null;
            SetChanges(context, ChangeStatus.Update);
        }

        internal static void FindToComplete(OutletPort port, bool isConnect, OutletStatus? status, bool discoveryTrigger)
        {
            FindToComplete(port, typeof(WorkOrderFF_OutletDevice), isConnect, status, discoveryTrigger);
        }

        /// <summary>
        /// Has no CheckPortUse step, so only connect orders can complete here, through a
        /// DeviceAndSwitch status or a full online channel on the outlet port.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {            
            bool isStatusComplete = false;
            if (!IsConnect ?? true)
                return;
            if (status != null && status == OutletStatus.DeviceAndSwitch)
                isStatusComplete = true;
            else
            {
                Channel ch = ChannelManager.Instance.GetChannel(OutletPort.PortId, true, false);
                if (ch != null && ch.OnlineChannel && ch.ChannelState == OutletServerStatus.FullChannel)
                {
                    isStatusComplete = true;
                }
            }

            if (isStatusComplete)
            {
                MakeDone(context, isNew);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// No LED step. The scanner id is taken from the key whatever the licensing mode. Port data
        /// is completed from the DevicePort toward the OutletPort, the reverse of the panel order's
        /// direction.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew)
        {
            bool stateChanged = SetStatus(WoStatus.Done);
            CompletionDate = DateTime.Now;
            StatusInScanner = (int)WoInScanner.NotInScanner;
            if (stateChanged)
            {
                int? scannerID = ScannerReference.EntityKey == null ? (int?) null : int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString());
                NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
            }
            if (!isNew)
                SetChanges(context, ChangeStatus.Update);
            if (IsConnect ?? false)
                DevicePort.CompleteDataOnAttachFront(OutletPort, Port.Side.Front, context, false);
            else
                DevicePort.CompleteDataOnDetachFront(OutletPort, Port.Side.Front, true, context, false);
        }

        /// <summary>
        /// There is no PortConnection preload here; the OutletPort and DevicePort getters load the
        /// connection themselves when needed.
        /// </summary>
        public void Execute(WebEntities context)
        {
            switch (Status)
            {
                case (int)WoStatus.Prospective:
                    MakeCurrent(context);
                    break;
                case (int)WoStatus.Current:
                    MakePastDue(context);
                    break;
            }
        }

        /// <summary>
        /// Online, the alarm is raised before the status is set; offline, only the status changes.
        /// StatusInScanner is not touched.
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                int? scannerID = ScannerReference.EntityKey == null ? (int?)null : int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString());
                NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
            }
            SetStatus(WoStatus.PastDue);
        }
               
        /// <summary>
        /// Has no body, so StatusInScanner is never set to InScanner for this order type.
        /// </summary>
        public void AddToScanner()
        {
        }

        /// <summary>
        /// Always false, so no scanner LED paths run for outlet-device orders.
        /// </summary>
        public bool CanExecute()
        {
            return false;
        }

        #region Factory Method  
        /// <summary>
        /// Create a new WorkOrderFF_OutletDevice object.
        /// </summary>        
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static WorkOrderFF_OutletDevice CreateWorkOrderFF_OutletDevice(int woID, int status, global::System.DateTime startDate)
        {
            // Same as the panel factory: the parameterless constructor, with only the ID, status
            // and start date set and no validation.
            WorkOrderFF_OutletDevice workOrderFF_OutletDevice = new WorkOrderFF_OutletDevice();
            workOrderFF_OutletDevice.WoID = woID;
            workOrderFF_OutletDevice.Status = status;
            workOrderFF_OutletDevice.StartDate = startDate;
            return workOrderFF_OutletDevice;
        }
        #endregion
    }
}
