/*
 * Models one port of a panel as an abstract Entity Framework entity, with fiber and copper
 * subtypes, and follows its relationships to find what is plugged in on either side. The static
 * getters fetch a port by id or by panel, number and panel type, either in the caller's context or
 * in a short-lived wrapper. Update loads the stored copy, applies only the scanned enabled flag
 * and the architecture after validation, then saves and logs. The navigation methods load the
 * panel on demand and choose direct references or the paired port across a patch cord by panel
 * type. The scanner methods queue LED, outlet and port commands through ScannerManager.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PropertiesHelper.Resources.Exceptions;
using PropertiesHelper.Resources.Contract.FaultContracts;
using ObnoLix.Security;
using PropertiesHelper;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using ObnoLix.ComplexCondition;
using Resources;
using System.Diagnostics;
using System.Data.Objects;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "PanelPort")]
    [DataContract(IsReference = true)]
    [KnownType(typeof(FiberPort))]
    [KnownType(typeof(CopperPort))]
    public abstract class PanelPort : EntityObject
    {
        /// <summary>
        /// Set to the current UTC time both in the constructor and after deserialization, so a
        /// received value is always replaced by the receiver's clock.
        /// </summary>
        [DataMember]
        public DateTime Timestamp { get; set; }
        #region calculated properies

        /// <summary>
        /// Compares the nullable Architecture with the Interconnect value, so a port whose
        /// Architecture is null reports false.
        /// </summary>
        public bool IsInterconnect
        {
            get
            {
                return (Architecture == (int)ArchitectureType.Interconnect);
            }
        }

        /// <summary>
        /// Only ports that implement IScannedPort can be "not used". A null IsConnected counts as
        /// not used, so for a scanned port exactly one of IsNotUsed and IsUsed is true.
        /// </summary>
        public bool IsNotUsed
        {
            get
            {
                if (this is IScannedPort)
                    if ((this as IScannedPort).IsConnected == null || (this as IScannedPort).IsConnected == false)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Needs IsConnected to be exactly true. A null or false value, or a port that is not an
        /// IScannedPort, gives false.
        /// </summary>
        public bool IsUsed
        {
            get
            {
                if (this is IScannedPort)
                    if ((this as IScannedPort).IsConnected == true)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// The complement of the two properties above for non-scanned ports. Such a port reports
        /// false for both IsUsed and IsNotUsed.
        /// </summary>
        public bool IsUnknown//when the port is not scanned
        {
            get
            {
                if (this is IScannedPort)
                    return false;
                return true;
            }
        }
        #endregion


        #region compiled queries
        /// <summary>
        /// Compiled once and shared by every caller. It takes the context and port id, eagerly
        /// loads eight navigation paths and returns null when no row has that id.
        /// </summary>
        static readonly Func<WebEntities, int, PanelPort> m_queryGetPanelPort = CompiledQuery.Compile((WebEntities context, int portId)
            => context.PanelPort.Include("Panel").Include("PPPatchCord").Include("CCPatchCord").Include("PPWorkOrders").Include("CCWorkOrders").Include("SwitchPort").Include("Outlet").Include("PassivePort").FirstOrDefault(p => p.PanelPortID == portId));
        #endregion


        #region constructor
        /// <summary>
        /// Internal, so instances are created only inside this assembly, through the concrete
        /// subtypes.
        /// </summary>
        internal PanelPort() 
        {
            this.Timestamp = DateTime.Now.ToUniversalTime();
        }
        #endregion

        /// <summary>
        /// Runs after data-contract or binary deserialization and overwrites the Timestamp that was
        /// sent with the local current UTC time.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            this.Timestamp = DateTime.Now.ToUniversalTime();
        }

        #region public methods
        
        /// <summary>
        /// Includes no related entities, so Panel, patch cords and other references are not eagerly
        /// loaded on the returned port. Returns null when the id is not found.
        /// </summary>
        internal static PanelPort GetPanelPortNoRef(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities ctx = wrapper.Context;
                return ctx.PanelPort.FirstOrDefault(p => p.PanelPortID == portID);
            }
        }
        /// <summary>
        /// returns a panelPort with all his references
        /// </summary>
        internal static PanelPort GetPanelPort(int portID,WebEntities context)
        {
            // Runs the shared compiled query in the caller's context, so the port and everything
            // it includes stay tracked there and can be saved with it.
            PanelPort port = m_queryGetPanelPort(context,portID);          
            return port;
        }
        /// <summary>
        /// Runs the same compiled query in its own wrapper, so all included references are
        /// materialized before the wrapper is disposed.
        /// </summary>
        internal static PanelPort GetPanelPort(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities ctx = wrapper.Context;
                return m_queryGetPanelPort(ctx, portID);
            }
        }
        /// <summary>
        /// Filters to the FiberPort subtype before matching the id, so a copper port with that id
        /// gives null. Switch port, outlet and passive port are not included.
        /// </summary>
        internal static FiberPort GetFiberPanelPort(int portID, WebEntities context)
        {
            return context.PanelPort.OfType<FiberPort>().Include("Panel").Include("PPPatchCord").Include("CCPatchCord").
                Include("PPWorkOrders").Include("CCWorkOrders").
                FirstOrDefault(p => p.PanelPortID == portID);
        }

        /// <summary>
        /// Matches on port number, the panel's PanelType (passed as portType) and the panel's
        /// EquipID. For example, panelID 7, portNum 3 and the patch-panel type value find port 3 of
        /// equipment 7 only when that panel is a patch panel. If several rows match, FirstOrDefault
        /// takes one.
        /// </summary>
        internal static PanelPort GetPanelPort(int panelID, int portNum, int portType, WebEntities context)
        {
            return context.PanelPort.Include("Panel").Include("SwitchPort.Switch").Include("Outlet").Include("PassivePort").
                FirstOrDefault(p => p.Num == portNum && p.Panel.PanelType == portType && p.Panel.EquipID == panelID);
        }
        /// <summary>
        /// Same match as the overload above, limited to fiber ports, and only Panel is included.
        /// </summary>
        internal static FiberPort GetFiberPanelPort(int panelID, int portNum, int portType, WebEntities context)
        {

            return context.PanelPort.OfType<FiberPort>().Include("Panel").
                FirstOrDefault(p => p.Num == portNum && p.Panel.PanelType == portType && p.Panel.EquipID == panelID);

        }

        /// <summary>
        /// Treats this instance as a carrier of new values and the database row as the target. Only
        /// the scanned enabled flag and Architecture are compared. The stored copy, not this, is
        /// what gets changed and returned, and nothing is saved or logged unless one of them
        /// differs.
        /// </summary>
        internal PanelPort Update()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            
            {

                WebEntities context = wrapper.Context;
                PanelPort dbPort = context.PanelPort.Include("Panel").Include("PPPatchCord").Include("CCPatchCord").Include("PPWorkOrders").Include("CCWorkOrders").
                    FirstOrDefault(pp => pp.PanelPortID == this.PanelPortID);
                bool changed = false;

                // A missing row raises ArgumentNullException, with the port id formatted into the
                // message.
                if (dbPort == null)
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_NotExists,this.PanelPortID));

                //only utp Interconnect ports can be acted on, and only isEnabled can be changed
                if (dbPort is IScannedPort && this is IScannedPort)
                {
                    // Both copies must be scanned ports. The nullable comparison counts null
                    // against false as a change, so moving from null to false also sends a
                    // command.
                    bool? oldIsEnabled = (dbPort as IScannedPort).IsEnabled;
                    bool? newIsEnabled = (this as IScannedPort).IsEnabled;
                    if (oldIsEnabled != newIsEnabled)
                    {
                        // The scanner command is queued here, before the architecture checks
                        // below, which can still throw before SaveChanges runs.
                        dbPort.EnablePortUseScan((this as IScannedPort).IsEnabled);
                        // Passes the new enabled value together with the stored connected value,
                        // so the connection state is not taken from the incoming object.
                        context.UpdateScannedPort(dbPort.PanelPortID, (this as IScannedPort).IsEnabled, (dbPort as IScannedPort).IsConnected);
                        changed = true;
                    }
                }
                    #region update architecture

                if (dbPort.Architecture != this.Architecture)
                {
                   // Panel is eager-loaded by the query above. Without it the panel-type and
                   // panel-architecture checks below could not run.
                   if(dbPort.Panel==null)
                       throw new ArgumentNullException("Panel is missing");

                    //if new port architecture is different from panel architecture
                   if (this.Architecture != dbPort.Architecture)
                   {
                       // An Interconnect panel may not hold a CrossConnect port, whatever the
                       // port's current value.
                       if (dbPort.Panel.Architecture == (int)ArchitectureType.Interconnect &&
                           this.Architecture == (int)ArchitectureType.CrossConnect)
                       {
                           throw new InvalidOperationException(ExceptionsResources.PanelPort_CannotChangeToCrossInInter);
                       }
                      
                       if (this.Architecture == (int)ArchitectureType.CrossConnect)
                       {
                           // Moving to CrossConnect is refused while the port still has a switch
                           // side. On a patch panel that means a set SwitchPort key or an open
                           // switch-port work order in PPWorkOrders. A work order is open when its
                           // status is neither Confirmed nor Rejected.
                           if (dbPort.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel)
                           {
                               // EntityKey is checked instead of SwitchPort, so an attached switch
                               // port is detected even though this query never loaded it.
                               if (dbPort.SwitchPortReference.EntityKey != null ||
                                   dbPort.PPWorkOrders.OfType<SwitchPortWorkOrder>().Count(wo => wo.Status != (int)StatusType.Confirmed && wo.Status != (int)StatusType.Rejected) > 0)
                               {
                                   throw new InvalidOperationException(ExceptionsResources.Panel_UpdateFailed_DetachSwitchFromPP);
                               }
                           }
                           else
                           {
                               // On a panel that is not a patch panel, the blockers are an
                               // attached outlet key or an open switch-port work order in
                               // CCWorkOrders.
                               if (dbPort.OutletReference.EntityKey != null || dbPort.CCWorkOrders.OfType<SwitchPortWorkOrder>().Count(wo => wo.Status != (int)StatusType.Confirmed && wo.Status != (int)StatusType.Rejected) > 0)
                               {
                                   throw new InvalidOperationException(ExceptionsResources.Panel_UpdateFailed_DetachOutletFromCC);
                               }
                           }
                       }
                       else
                       {
                           // Any other target value, including null, is refused while cords or
                           // open patch-cord work orders exist on either side. For example, one
                           // Confirmed patch-cord work order and no cords allows the change, but
                           // one pending order blocks it.
                           if (dbPort.PPPatchCord.Count > 0
                               || dbPort.CCPatchCord.Count > 0 || dbPort.PPWorkOrders.OfType<PatchCordWorkOrder>().Count(wo => wo.Status != (int)StatusType.Confirmed && wo.Status != (int)StatusType.Rejected) > 0||
                               dbPort.CCWorkOrders.OfType<PatchCordWorkOrder>().Count(wo => wo.Status != (int)StatusType.Confirmed && wo.Status != (int)StatusType.Rejected) > 0)
                           {
                               throw new InvalidOperationException(ExceptionsResources.PanelPort_UpdateFailed_InterWithPC);
                           }
                       }

                       // Written to the tracked copy and also registered with ChangeMonitor as an
                       // update in the same context before saving.
                       dbPort.Architecture = this.Architecture;
                       context.ApplyCurrentValues("PanelPort", dbPort);
                       ChangeMonitor.Instance.SetChange(context, dbPort, ChangeStatus.Update);
                       changed = true;
                   }
                }
                    #endregion

                // SaveChanges runs once for both kinds of change. The log message uses this
                // instance's Num, not the stored copy's.
                if (changed)
                {
                    context.SaveChanges();
                    //log update
                    LogManager.AddLog(Category.User, LogCategory.PanelPort, String.Format(LogsResources.Log_PanelPortUpdated, this.Num),
                        ObnoLix.Security.UserManager.GetCurrentUser(context), TraceEventType.Information);

                }

                // The tracked copy is returned even when nothing changed; in that case it matches
                // the database as loaded.
                return dbPort;
            }
        }

        /// <summary>
        /// Interconnect ports have no patch cord, so they return null at once; a null Architecture
        /// continues. The collection is chosen by panel type, and the first cord whose IsConnected
        /// is true is returned. The collection is not explicitly loaded here, unlike in
        /// GetConnectedPort.
        /// </summary>
        internal PatchCord GetConnectedPatchCord()
        {
            if (this.Architecture == (int)ArchitectureType.Interconnect)
                return null;

            WebEntities.LoadReference(PanelReference);
            if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel)
                return PPPatchCord.FirstOrDefault(pc => pc.IsConnected == true);

            return CCPatchCord.FirstOrDefault(pc => pc.IsConnected == true);
        }

      
        /// <summary>
        /// Returns the port at the other end of this port's first patch cord. From a patch panel it
        /// reads the cord's CCPort; from any other panel type it reads PPPort. Interconnect ports
        /// and ports without cords give null.
        /// </summary>
        internal PanelPort GetConnectedPort()
        {
            if (this.Architecture == (int)ArchitectureType.Interconnect)
                return null;

            WebEntities.LoadReference(PanelReference);
            if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel)
            {
                if (!PPPatchCord.IsLoaded)
                    PPPatchCord.Load();
              
                if (PPPatchCord != null && PPPatchCord.Count > 0)
                {
                    // The source query goes to the store with CCPort included, so the paired port
                    // is materialized even if the collection was loaded without it. With several
                    // cords, the database decides which one comes first.
                    PatchCord connectedPC = PPPatchCord.CreateSourceQuery().Include("CCPort").FirstOrDefault(); //find the first pc and take it's pair

                    return connectedPC.CCPort;
                }
            }
            else
            {
                if (!CCPatchCord.IsLoaded)
                    CCPatchCord.Load();
              
                if (CCPatchCord != null && CCPatchCord.Count > 0)
                {
                    // The result is discarded. Running the query attaches each cord's PPPort to
                    // the context, so relationship fix-up fills PPPort on the already loaded cords
                    // read on the next line.
                    CCPatchCord.CreateSourceQuery().Include("PPPort").FirstOrDefault();
                    return CCPatchCord.FirstOrDefault().PPPort;

                }
            }

            return null;
        }
        /// <summary>
        /// returns the PC which his work order is attached to the port
        /// </summary>
        /// <returns></returns>
        internal PanelPort OfflineGetPCWorkOrderPort()
        {
            if (ObnoLix.SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
                return null;

            if (this.Architecture == (int)ArchitectureType.Interconnect)
                return null;

            WebEntities.LoadReference(PanelReference);
            if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel)
            {
                if (!PPWorkOrders.IsLoaded)
                    PPWorkOrders.Load();
              
                // The count is taken over the work orders already in memory. The store query below
                // then picks the first patch-cord work order together with its opposite port.
                if (PPWorkOrders.OfType<PatchCordWorkOrder>() != null && PPWorkOrders.OfType<PatchCordWorkOrder>().Count()>0 )
                {

                    //ok if this is a PC wo                
                    PatchCordWorkOrder pcwo = PPWorkOrders.CreateSourceQuery().Include("CCPort").FirstOrDefault(wo => wo is PatchCordWorkOrder) as PatchCordWorkOrder; //find the first pc and take it's pair
                    if (pcwo != null)
                        return pcwo.CCPort;
                }
            }
            else
            {
                if (!CCWorkOrders.IsLoaded)
                    CCWorkOrders.Load();
              
                if (CCWorkOrders.OfType<PatchCordWorkOrder>() != null && CCWorkOrders.OfType<PatchCordWorkOrder>().Count()>0)
                {
                    // On a panel that is not a patch panel, the work order's PPPort is the
                    // opposite end.
                    PatchCordWorkOrder pcwo = CCWorkOrders.CreateSourceQuery().Include("PPPort").FirstOrDefault(wo => wo is PatchCordWorkOrder) as PatchCordWorkOrder; //find the first pc and take it's pair
                    if (pcwo != null)
                        return pcwo.PPPort;
                }
            }

            return null;
        }


        /// <summary>
        /// PanelReference.Load always queries the store, even when Panel is already present.
        /// Interconnect ports and ports on CrossConnect panels use their direct switch port.
        /// Patch-panel ports reach a switch through the CCPort of their first patch cord that has
        /// one. Everything else gives null.
        /// </summary>
        internal SwitchPort GetAttachedSwitchPort()
        {
            this.PanelReference.Load();

            if (this.Architecture == (int)ArchitectureType.Interconnect || this.Panel.PanelType == (int)DevicesProperties.ComponentType.CrossConnect)//for the Interconnect we
            {                                                                                                      // can return the port  even if it's not enabled
                if (this.SwitchPortReference.EntityKey != null)
                    this.SwitchPortReference.CreateSourceQuery().Include("Switch").ToList();

                return  SwitchPort;
            }
            else
                if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel)//means architecture is crossconnect
            {
                if (!PPPatchCord.IsLoaded)
                    PPPatchCord.Load();

                // The include path loads the cord's CCPort, its SwitchPort and that switch in one
                // query, so the return below needs no further loading.
                PatchCord pc = PPPatchCord.CreateSourceQuery().Include("CCPort.SwitchPort.Switch").FirstOrDefault(p=>p.CCPort != null);//LINQ
                if (pc != null && pc.CCPort != null)
                {
                    return pc.CCPort.SwitchPort;
                }
            }
            return null;
        }

        /// <summary>
        /// The outlet is tried first, and a passive port is returned only when no outlet is found.
        /// Each lookup may cross a patch cord through GetConnectedPort.
        /// </summary>
        internal IStateIndicator GetAttachedOutletOrPassive(bool isFullLoaded)
        {
            IStateIndicator device = GetAttachedOutlet(isFullLoaded) as IStateIndicator;

            if (device == null)
                device = GetAttachedPassivePort(isFullLoaded) as IStateIndicator;

            return device;
        }
        /// <summary>
        /// Looks only at this port's own Outlet and PassivePort as already present; it neither
        /// loads them nor follows patch cords. An outlet wins and yields its first device;
        /// otherwise the passive port's server port is loaded and returned. Null if neither exists.
        /// </summary>
        internal ITerminalEquip GetAttachedTerminalEquip(bool isFullLoaded)
        {
            ITerminalEquip terminalEquip = null;
            if (this.Outlet != null)
            {
                if (!this.Outlet.Devices.IsLoaded)
                    this.Outlet.Devices.Load();
              

                terminalEquip = this.Outlet.Devices.FirstOrDefault();  //LINQ
            }
            else if (this.PassivePort != null)
            {
                WebEntities.LoadReference(this.PassivePort.ServerPortReference);
                terminalEquip = this.PassivePort.ServerPort;
            }

            return terminalEquip;
        }
        /// <summary>
        /// gets the outlet attached or by pc pair,otherwise null
        /// </summary>
        /// <returns></returns>
        internal Outlet GetAttachedOutlet(bool isFullLoaded)
        {
            // Ports on panels whose hardware type is Card never have an outlet.
            WebEntities.LoadReference(PanelReference);
            if (this.Panel.HwType == (int)SysCommonProperties.HardwareType.Card)
                return null;

            // The panel's own Architecture decides here, not the port's. Patch panels and
            // Interconnect cross-connect panels own the outlet directly; other panels reach it
            // through the paired port.
            if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel
                || (this.Panel.PanelType == (int)DevicesProperties.ComponentType.CrossConnect
                        && this.Panel.Architecture == (int)ArchitectureType.Interconnect))
            { 
                if (isFullLoaded)
                {
                    // With isFullLoaded, the outlet is fetched with its panel port, devices and
                    // MacIp records. The list is discarded because fix-up fills Outlet on this
                    // port.
                    this.OutletReference.CreateSourceQuery().Include("PanelPort").Include("Devices").Include("MacIp").ToList();
                }
                else
                {
                    WebEntities.LoadReference(this.OutletReference);
                }              
                return this.Outlet;
            }
            else
            {
                // For example, a port on a CrossConnect panel with CrossConnect architecture goes
                // through its first patch cord to the PPPort and returns that port's outlet.
                PanelPort connectedPort = GetConnectedPort();
                if (connectedPort != null)
                {
                    if (isFullLoaded)
                    {
                        connectedPort.OutletReference.CreateSourceQuery().Include("PanelPort").Include("Devices").Include("MacIp").ToList();
                    }
                    else
                    {
                        WebEntities.LoadReference(connectedPort.OutletReference);
                    }
                    return connectedPort.Outlet;
                    
                }
            }
            return null;
        }

        internal PassivePort GetAttachedPassivePort(bool isFullLoaded)
        {
            // Follows the same direct-or-paired rule as GetAttachedOutlet, but it has no Card
            // hardware check.
            WebEntities.LoadReference(PanelReference);

            if (this.Panel.PanelType == (int)DevicesProperties.ComponentType.PatchPanel
                  || (this.Panel.PanelType == (int)DevicesProperties.ComponentType.CrossConnect
                          && this.Panel.Architecture == (int)ArchitectureType.Interconnect))
            {
                if (isFullLoaded)
                {
                    // The full load brings the server port with its server, MacIp records and
                    // passive panel, so callers can read ServerPort without another query.
                    this.PassivePortReference.CreateSourceQuery().Include("PanelPort").Include("ServerPort.Server").Include("MacIp").Include("PassivePanel").ToList();
                }
                else
                {
                    WebEntities.LoadReference(this.PassivePortReference);
                }              
                return this.PassivePort;
            }
            else
            {
                PanelPort connectedPort = GetConnectedPort();
                if (connectedPort != null)
                {
                    if (isFullLoaded)
                    {
                        connectedPort.PassivePortReference.CreateSourceQuery().Include("PanelPort").Include("ServerPort.Server").Include("MacIp").Include("PassivePanel").ToList(); 
                    }
                    else
                    {
                        WebEntities.LoadReference(connectedPort.PassivePortReference);
                    }
                    return connectedPort.PassivePort;

                }
            }
            return null;        
        }
        /// <summary>
        /// Sends a command to the scanner to enable/disable outlet led (led is the one the the panel)
        /// <returns> true if succeeded send the command, false if not</returns>
        /// </summary>
        internal bool SendLedCommand(bool isLedOn)
        {   
            //we want to enable led if we should,and we won't disable led of other ports(enable when isLedOn=true: but led isn't on now
            //or disable led if isLedOn=false + all the other ports has no enabled led)

            this.PanelReference.CreateSourceQuery().Include("PanelPorts").Include("ScannerPort.Scanner").ToList();
            
            if (this.Panel.ScannerPort == null)
                return false;

            ScannerPort scannerPort = this.Panel.ScannerPort;
            // A request to turn on is refused when any port on the panel, this one included,
            // already has LedStatus set. A request to turn off skips this test. For example, if
            // port 4's LED is on, turning on port 7 returns false, while turning off port 7 is
            // queued.
            if (this.Panel.PanelPorts.FirstOrDefault(p => p.LedStatus) != null)
            {
                if (isLedOn)
                    return false;
            }
                    
            if (scannerPort.Scanner == null)
                return false;

            // True only means the command was queued for the scanner with that EquipID, not that
            // the LED changed. The command carries the scanner port number and type plus this
            // port's Num.
            SetPortLedCommand command = new SetPortLedCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, this.Num, isLedOn);
            ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);         
            return true;
        }
        /// <summary>
        /// Sends a command to the scanner to enable the outlet
        /// </summary>
        internal void EnableScanning()
        {
            // The panel is reloaded with its scanner chain only when a link is missing, and then
            // the enabling command is queued. Without a scanner port nothing is sent and nothing
            // is reported to the caller.
            if (this.Panel == null
                || (this.Panel != null && this.Panel.ScannerPort == null)
                || this.Panel != null && this.Panel.ScannerPort != null && this.Panel.ScannerPort.Scanner == null)
            {
                this.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").ToList();
            }

            ScannerPort scannerPort = this.Panel.ScannerPort;
            if (scannerPort != null)
            {
                EnableOutletCommand command = new EnableOutletCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, Num, true);
                ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);
            }
        }

        /// <summary>
        /// Sends a command to the scanner to disable the outlet
        /// </summary>
        internal void DisableScanning()
        {
            // Disabling is sent only when nothing is attached or the attached device is itself
            // disabled. An enabled outlet or passive port keeps scanning on.
            IStateIndicator attachedDevice = GetAttachedOutletOrPassive(false) as IStateIndicator;//isFullLoaded is false cause we don't need the connected port to be loaded
            if (attachedDevice == null || ((attachedDevice != null) && !attachedDevice.IsEnabled)) 
            {
                // Unlike EnableScanning, the panel and scanner chain are always reloaded here,
                // even when already present.
                this.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").ToList();

                ScannerPort scannerPort = this.Panel.ScannerPort;
                if (scannerPort != null)
                {
                    EnableOutletCommand command = new EnableOutletCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, Num, false);
                    ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);
                }
            }
        }
        /// <summary>
        /// Marks the attached outlet, or else the passive port, as active through StateHelper. When
        /// a switch port is reachable, it moves every MacIp record of that switch port onto the
        /// outlet or passive port and copies the first record's IP and MAC onto the first device or
        /// server port. SaveChanges is not called here.
        /// </summary>
        internal void CompletePortAttach()
        {
            
            Outlet outlet = GetAttachedOutlet(true);
            PassivePort passivePort = null;
            if (outlet != null)
                StateHelper.SetOutletServerStatus(true, this, outlet.Devices.FirstOrDefault(), outlet);
            else
            {
                passivePort = GetAttachedPassivePort(true);
                if (passivePort != null)
                    StateHelper.SetOutletServerStatus(true, this, passivePort.ServerPort, passivePort);
            }

            SwitchPort switchPort = GetAttachedSwitchPort();         

            if (switchPort != null)
            {
                // MacIp is loaded explicitly so the loop sees every record, not only those already
                // in memory.
                switchPort.MacIp.Load();
                foreach (MacIp macIp in switchPort.MacIp)
                {
                    if (outlet != null)
                        macIp.Outlet = outlet;
                    else if (passivePort != null)
                    {
                        macIp.PassivePort = passivePort;
                        WebEntities.LoadReference(passivePort.ServerPortReference);
                    }
                }


                if (switchPort.MacIp.FirstOrDefault() != null)
                {
                    if (outlet != null && outlet.Devices.FirstOrDefault() != null)
                    {
                        outlet.Devices.FirstOrDefault().IP = switchPort.MacIp.FirstOrDefault().IP;
                        outlet.Devices.FirstOrDefault().MAC = switchPort.MacIp.FirstOrDefault().Mac;
                    }
                    else if (passivePort != null && passivePort.ServerPort != null)
                    {
                        passivePort.ServerPort.IP = switchPort.MacIp.FirstOrDefault().IP;
                        passivePort.ServerPort.MAC = switchPort.MacIp.FirstOrDefault().Mac;
                    }
                }
                // ChangeMonitor is told about the update in a new context, and only when a switch
                // port was found. Without one, the status change above is not reported to it.
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;
                    if (outlet != null)
                        ChangeMonitor.Instance.SetChange(context, outlet, ChangeStatus.Update);
                    else if (passivePort != null)
                        ChangeMonitor.Instance.SetChange(context, passivePort, ChangeStatus.Update);
                }
            }
        }

        /// <summary>
        /// Clears the MacIp data of the attached outlet or, when there is none, of the passive
        /// port, then calls StateHelper with the same true flag that CompletePortAttach uses.
        /// </summary>
        internal void CompletePortDetach()
        {
            
            Outlet outlet = GetAttachedOutlet(true);
            if (outlet != null)
            {
                outlet.ClearMacIp();
                StateHelper.SetOutletServerStatus(true, this, outlet.Devices.FirstOrDefault(), outlet);                
            }
            else
            {
                PassivePort passivePort = GetAttachedPassivePort(true);
                if (passivePort != null)
                {
                    passivePort.ClearMacIp();                  
                    StateHelper.SetOutletServerStatus(true, this, passivePort.ServerPort, passivePort);
                }
            }
        }


		/// <summary>
		/// Update calls this with the new enabled value. The panel and scanner port are reloaded
		/// only when missing; a present scanner port with no scanner is not reloaded. When a
		/// scanner port exists, a null isEnabled makes Value throw InvalidOperationException.
		/// </summary>
		public void EnablePortUseScan(bool? isEnabled)
		{
			if (this.Panel == null ||
				 (this.Panel != null && this.Panel.ScannerPort == null))
				this.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").ToList();

			ScannerPort scannerPort = this.Panel.ScannerPort;
			if (scannerPort != null)
			{

				   EnablePortCommand command = new EnablePortCommand(scannerPort.PortNum,
					(ScannerPortType)scannerPort.Type, Num, isEnabled.Value);

				ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);
			}

		}

        #endregion

        #region entity properties

        private int _PanelPortID;
        private int _Num;
        private bool _LedStatus;
        private int? _Architecture;

        /// <summary>
        /// The entity key. Unlike the other scalar setters, it raises the change notifications only
        /// when the value actually differs.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int PanelPortID
        {
            get
            {
                return _PanelPortID;
            }
            set
            {
                if (_PanelPortID != value)
                {
                    ReportPropertyChanging("PanelPortID");
                    _PanelPortID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PanelPortID");
                }
            }
        }

        /// <summary>
        /// Raises the changing and changed notifications on every set, even with an equal value.
        /// Num is the port number that the scanner commands carry.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Num
        {
            get
            {
                return _Num;
            }
            set
            {
                ReportPropertyChanging("Num");
                _Num = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Num");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public bool LedStatus
        {
            get
            {
                return _LedStatus;
            }
            set
            {
                ReportPropertyChanging("LedStatus");
                _LedStatus = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LedStatus");
            }
        }

        /// <summary>
        /// Nullable. A null never equals the Interconnect or CrossConnect values, so it falls
        /// through every architecture test in the methods above.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public int? Architecture
        {
            get
            {
                return _Architecture;
            }
            set
            {
                ReportPropertyChanging("Architecture");
                _Architecture = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Architecture");
            }
        }

        /// <summary>
        /// Read through the relationship manager. Value stays null until the panel is included or
        /// loaded, which is why most methods load PanelReference first.
        /// </summary>
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_tblPanelPort_tblPanel", "Panel")]
        [XmlIgnore]
        [DataMember]
        public Panel Panel
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Panel>("ObnoLix.FK_tblPanelPort_tblPanel", "Panel").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Panel>("ObnoLix.FK_tblPanelPort_tblPanel", "Panel").Value = value;
            }
        }

        /// <summary>
        /// The setter ignores null, so a payload without this reference leaves the current one in
        /// place. A non-null value is attached with InitializeRelatedReference.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public EntityReference<Panel> PanelReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Panel>("ObnoLix.FK_tblPanelPort_tblPanel", "Panel");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Panel>("ObnoLix.FK_tblPanelPort_tblPanel", "Panel", value);
                }
            }
        }

        /// <summary>
        /// The outlet wired directly to this port. The methods above fall back to the paired port's
        /// outlet when the panel rules say so.
        /// </summary>
        [DataMember]
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_PanelPort_Outlet", "Outlet")]
        [XmlIgnore]
        public Outlet Outlet
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Outlet>("ObnoLix.FK_PanelPort_Outlet", "Outlet").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Outlet>("ObnoLix.FK_PanelPort_Outlet", "Outlet").Value = value;
            }
        }

        [DataMember]
        [Browsable(false)]
        public EntityReference<Outlet> OutletReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Outlet>("ObnoLix.FK_PanelPort_Outlet", "Outlet");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Outlet>("ObnoLix.FK_PanelPort_Outlet", "Outlet", value);
                }
            }
        }

        /// <summary>
        /// The switch port wired directly to this port. Update and GetAttachedSwitchPort test its
        /// key through SwitchPortReference without loading it.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_PanelPort_SwitchPort", "SwitchPort")]
        public SwitchPort SwitchPort
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SwitchPort>("ObnoLix.FK_PanelPort_SwitchPort", "SwitchPort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SwitchPort>("ObnoLix.FK_PanelPort_SwitchPort", "SwitchPort").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<SwitchPort> SwitchPortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SwitchPort>("ObnoLix.FK_PanelPort_SwitchPort", "SwitchPort");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SwitchPort>("ObnoLix.FK_PanelPort_SwitchPort", "SwitchPort", value);
                }
            }
        }

        /// <summary>
        /// Used by the methods above when the panel is a patch panel; the other end is then read
        /// from each cord's CCPort.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_PatchCord_PanelPort", "PatchCord")]
        public EntityCollection<PatchCord> PPPatchCord
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_PanelPort", "PatchCord");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_PanelPort", "PatchCord", value);
                }
            }
        }

        /// <summary>
        /// Used when the panel is not a patch panel; the other end is read from each cord's PPPort.
        /// </summary>
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_PatchCord_PanelPort2", "PatchCord")]
        [XmlIgnore]
        [DataMember]
        public EntityCollection<PatchCord> CCPatchCord
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_PanelPort2", "PatchCord");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_PanelPort2", "PatchCord", value);
                }
            }
        }

        [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_PanelPort", "Alarm")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_PanelPort", "Alarm");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_PanelPort", "Alarm", value);
                }
            }
        }

        /// <summary>
        /// Work orders on the patch-panel side. Update counts its open switch-port and patch-cord
        /// orders, and OfflineGetPCWorkOrderPort pairs through them.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_WorkOrder_PanelPort", "WorkOrder")]
        [SoapIgnore]
        public EntityCollection<WorkOrder> PPWorkOrders
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PanelPort", "WorkOrder");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PanelPort", "WorkOrder", value);
                }
            }
        }

        /// <summary>
        /// Work orders on the other side, read through PPPort by OfflineGetPCWorkOrderPort and
        /// checked by Update in the same way.
        /// </summary>
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_WorkOrder_PanelPort1", "WorkOrder")]
        [DataMember]
        [XmlIgnore]
        public EntityCollection<WorkOrder> CCWorkOrders
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PanelPort1", "WorkOrder");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PanelPort1", "WorkOrder", value);
                }
            }
        }

        /// <summary>
        /// The passive port wired directly to this port, used when no outlet is attached.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("ObnoLix", "FK_PassivePort_PanelPort", "PassivePort")]
        public PassivePort PassivePort
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PassivePort>("ObnoLix.FK_PassivePort_PanelPort", "PassivePort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PassivePort>("ObnoLix.FK_PassivePort_PanelPort", "PassivePort").Value = value;
            }
        }

        /// <summary>
        /// Like the other reference setters, a null value is ignored rather than clearing the
        /// relationship.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public EntityReference<PassivePort> PassivePortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PassivePort>("ObnoLix.FK_PassivePort_PanelPort", "PassivePort");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PassivePort>("ObnoLix.FK_PassivePort_PanelPort", "PassivePort", value);
                }
            }
        }

        #endregion

    }


}
