/*
 * Defines two entity classes. WorkOrderBB_PanelPanel is a work order for a back-side connection
 * between two panel ports. Its constructor checks rack equipment, looks up a scanner, requires the
 * two ports to be attached back to back, stores that port connection and sets the status to
 * Current. CheckToComplete later marks it Done when the outlet status or the first port's channel
 * shows a connection. MacIp pairs an IP string and a MAC string with a collection of ports, and
 * its helpers load it, list all of them, or delete or detach it together with terminal equipment
 * data that has the same IP and MAC.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Linq;

namespace ObnoLix
{
    /// <summary>
    /// Entity mapped as WorkOrderBB_PanelPanel and serialized by reference, so a graph with
    /// repeated references to one work order keeps a single instance.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "WorkOrderBB_PanelPanel")]
    public class WorkOrderBB_PanelPanel : WorkOrder
    {
        /// <summary>
        /// This function may cause unxpected behavior if the current DataBase context doen't include this table, so it is best to avoid calling it.
        /// Use 'PortConnectionReference.Include("Port1.RackEquipment").Include("Port2.RackEquipment")' to ensure proper loading of db data.
        /// (Instead call - PanelPorts(port)).
        /// </summary>
        public BasePanelPort PanelPort1
        {
            // Loads the connection with both ports if it is not yet present, then returns Port1
            // only when it is a BasePanelPort. Every other outcome becomes a
            // NullReferenceException with "DB ERROR": a non-panel port, a failed query or a
            // still-null connection.
            get
            {
                try
                {
                    if (this.PortConnection == null)
                    {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    Port port = this.PortConnection.Port1;
                    if (port is BasePanelPort)
                    {
                        return port as BasePanelPort;
                    }
                    else
                    {
                        throw new NullReferenceException("DB ERROR");
                    }
                }
                catch (Exception)
                {
                    // Rethrowing inside the catch also replaces the NullReferenceException thrown
                    // just above, so callers see one exception type and message whatever the
                    // cause.
                    throw new NullReferenceException("DB ERROR");
                }

            }
        }
        /// <summary>
        /// This function may cause unxpected behavior if the current DataBase context doen't include this table, so it is best to avoid calling it.
        /// Use 'PortConnectionReference.Include("Port1.RackEquipment").Include("Port2.RackEquipment")' to ensure proper loading of db data.
        /// (Instead call - PanelPorts(port)).
        /// </summary>
        public BasePanelPort PanelPort2
        {
            // Same as PanelPort1 but reads Port2, with the same single "DB ERROR" outcome for
            // every failure.
            get
            {
                try
                {
                    if (this.PortConnection == null)
                    {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    Port port = this.PortConnection.Port2;
                    if (port is BasePanelPort)
                    {
                        return port as BasePanelPort;
                    }
                    else
                    {
                        throw new NullReferenceException("DB ERROR");
                    }
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }
        /// <summary>
        /// Parameterless constructor used by CreateWorkOrderBB_PanelPanel, which skips the
        /// validation that Create performs.
        /// </summary>
        internal WorkOrderBB_PanelPanel() { }
        /// <summary>
        /// The base constructor runs first with the shared work-order fields and a fixed false
        /// flag. Any exception from Create therefore aborts construction only after the base has
        /// run.
        /// </summary>
        internal WorkOrderBB_PanelPanel(BasePanelPort panelPort1, BasePanelPort panelPort2, bool isConnect, int createdUser, int assignedUser, string details, WebEntities context) : base(isConnect, createdUser, assignedUser, details, context, false) { this.Create(panelPort1, panelPort2); }

        /// <summary>
        /// Acts only in server online mode when assignScanner is true; otherwise scanner keeps the
        /// value the caller passed in. Smart panel ports are asked first, and both of these calls
        /// run without a null check. After that, each fallback runs only while scanner is still
        /// null: attached scanner on port 1, then on port 2, then the channel of port 1, then of
        /// port 2.
        /// </summary>
        internal static void ValidateScannerConnection(BasePanelPort panelPort1, BasePanelPort panelPort2, ref Scanner scanner, bool assignScanner)
        {
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (assignScanner)
                {
                    if (panelPort1 is SmartPanelPort)
                        panelPort1.GetOrTestAttachedScanner(ref scanner, assignScanner);
                    if (panelPort2 is SmartPanelPort)
                        panelPort2.GetOrTestAttachedScanner(ref scanner, assignScanner);
                    if (scanner == null)
                        panelPort1.GetOrTestAttachedScanner(ref scanner, assignScanner);
                    if (scanner == null)
                        panelPort2.GetOrTestAttachedScanner(ref scanner, assignScanner);
                    if (scanner == null)
                        panelPort1.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner);
                    if (scanner == null)
                        panelPort2.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner);
                }
            }
        }


        /// <summary>
        /// Both ports must have rack equipment once their references are loaded, or the method
        /// throws with the resource message. The scanner is looked up before the attachment check,
        /// so that lookup also happens for pairs that are then rejected.
        /// </summary>
        private void Create(BasePanelPort panelPort1, BasePanelPort panelPort2)
        {
            WebEntities.LoadReference(panelPort1.RackEquipmentReference);
            WebEntities.LoadReference(panelPort2.RackEquipmentReference);
            if (panelPort1.RackEquipment == null || panelPort2.RackEquipment == null)
            {
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_PanelPanel_CannotCreate);
            }
            Scanner scanner = null;
            ValidateScannerConnection(panelPort1, panelPort2, ref scanner, true);
            this.Scanner = scanner;
            // The pair must already be cabled: port 2's back-side attached port has to equal
            // panelPort1 under !=, otherwise the method throws an InvalidOperationException with
            // no message.
            if (panelPort2.GetAttachedPort(Port.Side.Back, false) != panelPort1)
            {
                 throw new InvalidOperationException();            
            }
            // Takes the connection from port 2's back side, the same link just checked to reach
            // panelPort1. It uses local time for StartDate.
            this.PortConnection = panelPort2.GetPortConnection(Port.Side.Back, false);
            this.StartDate = DateTime.Now;
            this.SetStatus(WoStatus.Current);
        }
        /// <summary>
        /// Delegates to the shared port-to-port check; the context argument is not used here.
        /// </summary>
        internal override bool CanBeUpdated(WebEntities context)
        {
            return this.CanUpdatePortToPortWorkOrder();
        }
        /// <summary>
        /// Sets Done, resets StatusInScanner to 0 and stamps local time. Only work orders that are
        /// not new are registered with SetChanges as an update.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew)
        {
            this.SetStatus(WoStatus.Done);
            this.StatusInScanner = 0;
            this.CompletionDate = DateTime.Now;
            if(!isNew)
                this.SetChanges(context, ChangeStatus.Update);
        }
        /// <summary>
        /// Clears CompletionDate and always registers an update. The cancelMixed argument is not
        /// read.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed = false)
        {
            this.SetStatus(WoStatus.Cancelled);
            this.CompletionDate = null;
            this.SetChanges(context, ChangeStatus.Update);
        }
        /// <summary>
        /// Passes this class's type to the base lookup together with the port and trigger
        /// arguments.
        /// </summary>
        internal static void FindToComplete(BasePanelPort panelPort, bool isConnect, OutletStatus? status, bool discoveryTrigger)
        {
            WorkOrder.FindToComplete(panelPort, typeof(WorkOrderBB_PanelPanel), isConnect, status, discoveryTrigger);
        }
        /// <summary>
        /// Only connect work orders can complete here; disconnect orders return without any change.
        /// An outlet status of DeviceAndSwitch or Outlet completes it directly. For example, with
        /// status null, port 1's channel online and state Detected, it also completes. Reading
        /// PanelPort1 can throw "DB ERROR".
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
            bool complete = false;

            if (IsConnect != true)
            {
                return;
            }

            if ((status == OutletStatus.DeviceAndSwitch) || (status == OutletStatus.Outlet))
            {
                complete = true;
            }
            else
            {
                Channel panel1Channel = ChannelManager.Instance.GetChannel(PanelPort1.PortId, true, false);
                // A missing or offline channel leaves complete false, so the work order stays
                // open.
                if (panel1Channel != null && panel1Channel.OnlineChannel)
                {
                    if ((panel1Channel.ChannelState == OutletServerStatus.FullChannel) || (panel1Channel.ChannelState == OutletServerStatus.Detected))
                    {
                        complete = true;
                    }
                }
            }

            if (complete)
            {
                this.MakeDone(context, isNew);
                // Have to save changes because this object may not be saved out of here
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Create a new WorkOrderBB_PanelPanel object.
        /// </summary>
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static WorkOrderBB_PanelPanel CreateWorkOrderBB_PanelPanel(int woID, int status, global::System.DateTime startDate)
        {
            // Sets only the key, status and start date, with no port connection, scanner or
            // validation.
            WorkOrderBB_PanelPanel workOrderBB_PanelPanel = new WorkOrderBB_PanelPanel();
            workOrderBB_PanelPanel.WoID = woID;
            workOrderBB_PanelPanel.Status = status;
            workOrderBB_PanelPanel.StartDate = startDate;
            return workOrderBB_PanelPanel;
        }
    }

    /// <summary>
    /// Entity holding an IP and MAC pair linked to ports through the MacIpsToPorts relationship.
    /// </summary>
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "MacIp")]
    [DataContract(IsReference = true)]
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class MacIp : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Extensions
        /// <summary>
        /// Backing field for Timestamp. It is not an Edm scalar, so it is never stored in the
        /// database, only carried by data contract serialization.
        /// </summary>
        DateTime m_timestamp;
        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
        /// <summary>
        /// Called when deserialized.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Overwrites whatever Timestamp arrived in the serialized data with the current UTC
            // time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        public MacIp()
        {
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so Timestamp stays at
        /// DateTime.MinValue.
        /// </summary>
        public MacIp(string ip, string mac)
        {
            this.IP = ip;
            this.Mac = mac;
        }

        /// <summary>
        /// Eager-loads Ports, then calls LoadParent on each port. Returns null when no row has the
        /// given ID.
        /// </summary>
        internal static MacIp GetMacIp(int id, WebEntities context)
        {
            var macIp = context.MacIps.Include("Ports").FirstOrDefault(mi => mi.ID == id);
            if (macIp != null)     // Load all relevant objects
            {
                foreach (Port port in macIp.Ports)
                {
                    port.LoadParent();
                }
            }
            return macIp;
        }

        /// <summary>
        /// ToList runs the query before the wrapper is disposed, so the returned list already holds
        /// the MacIps with their Ports included.
        /// </summary>
        public static List<MacIp> GetMacIps()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                return context.MacIps.Include("Ports").ToList();
            }
        }

        /// <summary>
        /// With toExclude null, every linked port is marked updated and this MacIp is deleted.
        /// Otherwise ports whose PortId is not in toExclude are unlinked, and the MacIp is kept and
        /// recorded as an update. Example: ports 5 and 7 with toExclude [7] unlinks only port 5.
        /// </summary>
        internal void DeleteMacIp(List<Port> toExclude = null)
    {
        using (var wrapper = new WebEntityWrapper())
        {
            WebEntities context = wrapper.Context;
            // Loads the related ports first so that every linked port is enumerated below.
            if (!this.Ports.IsLoaded)
            {
                this.Ports.Load();
            }
            if (toExclude == null)
            {
                foreach (Port port in this.Ports)
                {
                    ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                }
                context.DeleteObject(this);
            }
            else
            {
                // Iterates over a snapshot because Remove changes the collection during the loop.
                foreach (Port port in this.Ports.ToList())
                {
                    if (toExclude.FirstOrDefault(p => p.PortId == port.PortId) == null)
                    {
                        this.Ports.Remove(port);
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                    }
                }
            }
            // Terminal equipment data is matched on exact IP and MAC string equality and copied
            // into a list before any rows are deleted.
            foreach (TerminalEquipmentData tepd in context.TerminalEquipmentDatas.Where(data => (data.IP == this.IP) && (data.MAC == this.Mac)).ToList())
            {
                tepd.Ports.Load();
                var pList = tepd.Ports.ToList();
                bool found = false;
                // Ports in toExclude keep their link and set found. Every other port has its
                // TerminalEquipmentData cleared and is marked updated.
                foreach (Port port in pList)
                {
                    if (toExclude != null)
                    {
                        if (toExclude.FirstOrDefault(p => p.PortId == port.PortId) != null)
                        {
                            found = true;
                            continue;
                        }                        
                    }
                    port.TerminalEquipmentData = null;
                    ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                }
                // A row is deleted only when no excluded port still points at it. In the 5 and 7
                // example, port 5 is detached and the row survives because of port 7.
                if (!found)
                {
                    context.DeleteObject(tepd);
                }
            }
            // All changes, including the deletes, are saved through this method's own wrapper
            // context.
            ChangeMonitor.Instance.SetChange(context, this, toExclude == null ? ChangeStatus.Delete : ChangeStatus.Update);
            context.SaveChanges();
        }
    }
        #endregion
        /// <summary>
        /// Create a new MacIp object.
        /// </summary>
        /// <param name="iD">Initial value of the ID property.</param>
        public static MacIp CreateMacIp(int iD)
        {
            // Goes through the parameterless constructor, so Timestamp is set to the current UTC
            // time.
            MacIp macIp = new MacIp();
            macIp.ID = iD;
            return macIp;
        }

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public global::System.Int32 ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Change events fire only when the key actually differs. IP and Mac below raise
                // them on every set.
                if (this._ID != value)
                {
                    this.ReportPropertyChanging("ID");
                    this._ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ID");
                }
            }
        }
        private global::System.Int32 _ID;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public global::System.String IP
        {
            get
            {
                return this._IP;
            }
            set
            {
                this.ReportPropertyChanging("IP");
                // The true argument lets null through, matching IsNullable on this column.
                this._IP = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IP");
            }
        }
        private global::System.String _IP;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public global::System.String Mac
        {
            get
            {
                return this._Mac;
            }
            set
            {
                this.ReportPropertyChanging("Mac");
                // Same nullable handling as IP.
                this._Mac = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Mac");
            }
        }
        private global::System.String _Mac;


        #endregion


        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "MacIpsToPorts", "Port")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Port> Ports
        {
            get
            {
                // Returns the related collection for MacIpsToPorts. The setter initializes it only
                // for a non-null value and ignores null.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Port>("ObnoLix.MacIpsToPorts", "Port");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Port>("ObnoLix.MacIpsToPorts", "Port", value);
                }
            }
        }


        #endregion
    }
}
