/*
 * Defines the work-order entity for an Entity Framework object context, with one concrete subclass
 * for a panel-to-outlet link. Scalar setters report changes to the change tracker, and navigation
 * properties read and write through the RelationshipManager. Lifecycle changes go through
 * SetStatus, which maps each work-order status onto the linked PortConnection's status and
 * refreshes cached channels when that status moves. FindToComplete finds an open order of one
 * exact type on a port; it completes the order at once on discovery, or otherwise leaves the
 * decision to the subclass's CheckToComplete. WorkOrderBB_PanelOutlet creates an order on an
 * existing back-side connection and completes connect orders once outlet or channel state shows
 * the link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Xml.Serialization;
using ObnoLix.SiteLicenseService;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using ObnoLix.Security;
using System.Data;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    /// <summary>
    /// IsReference=true makes the data contract serializer keep object identity, so an object
    /// reached twice (such as one User that is both creator and assignee) is written once. The
    /// KnownType entries let it handle subclasses where only WorkOrder is declared.
    /// </summary>
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "WorkOrder")]
    [KnownType(typeof(WorkOrderFF_OutletDevice))]
    [KnownType(typeof(WorkOrderFF_SmartPatchCord))]
    [KnownType(typeof(WorkOrderBB_PanelOutlet))]
    [KnownType(typeof(WorkOrderBB_PanelPanel))]
    [KnownType(typeof(WorkOrderFF_EndDevicePanel))]
    [KnownType(typeof(WorkOrderFB_EndDevicePanel))]
    [KnownType(typeof(WorkOrderFF_PanelPanel))]
    [KnownType(typeof(ScannerPortPanelWorkOrder))]
    [Serializable]
    public abstract class WorkOrder : EntityObject
    {
        /// <summary>
        /// Implementations move the order to Done. In the subclass below, isNew=true skips the
        /// change-monitor notification.
        /// </summary>
        internal abstract void MakeDone(WebEntities context, bool isNew);
        /// <summary>
        /// Implementations move the order to Cancelled. The subclass below does not read
        /// cancelMixed.
        /// </summary>
        internal abstract void MakeCancel(WebEntities context, bool cancelMixed = false);
        /// <summary>
        /// FindToComplete calls this when the trigger is not discovery; the implementation decides
        /// from the outlet status or channel state whether the order is finished.
        /// </summary>
        internal abstract void CheckToComplete(OutletStatus? status,WebEntities context, bool isNew);
        /// <summary>
        /// Update checks this gate before it reschedules an order's dates.
        /// </summary>
        internal abstract bool CanBeUpdated(WebEntities context);

        #region Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int WoID
        {
            get { return this._WoID; }
            set
            {
                // Unlike the other scalar setters, this one reports a change only when the key
                // value actually differs.
                if (this._WoID != value)
                {
                    this.ReportPropertyChanging("WoID");
                    this._WoID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("WoID");
                }
            }
        }
        private int _WoID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int Status
        {
            get { return this._Status; }
            set
            {
                // The change is reported even when the same value is assigned again; callers store
                // a WoStatus cast to int.
                this.ReportPropertyChanging("Status");
                this._Status = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Status");
            }
        }
        private int _Status;

        /// <summary>
        /// MakeDone sets this to WoInScanner.NotInScanner.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> StatusInScanner
        {
            get { return this._StatusInScanner; }
            set
            {
                this.ReportPropertyChanging("StatusInScanner");
                this._StatusInScanner = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StatusInScanner");
            }
        }
        private Nullable<int> _StatusInScanner;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public System.DateTime StartDate
        {
            get { return this._StartDate; }
            set
            {
                this.ReportPropertyChanging("StartDate");
                this._StartDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartDate");
            }
        }
        private DateTime _StartDate;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<System.DateTime> DueDate
        {
            get { return this._DueDate; }
            set
            {
                this.ReportPropertyChanging("DueDate");
                this._DueDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DueDate");
            }
        }
        private Nullable<System.DateTime> _DueDate;

        /// <summary>
        /// MakeDone sets this to the local current time and MakeCancel clears it to null.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> CompletionDate
        {
            get
            {
                return this._CompletionDate;
            }
            set
            {
                this.ReportPropertyChanging("CompletionDate");
                this._CompletionDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CompletionDate");
            }
        }
        private Nullable<global::System.DateTime> _CompletionDate;

        /// <summary>
        /// True for a connect order, false for a disconnect order. SetStatus casts it to bool, so
        /// it must hold a value before any status change on a connection-based order.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<bool> IsConnect
        {
            get { return this._IsConnect; }
            set
            {
                this.ReportPropertyChanging("IsConnect");
                this._IsConnect = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsConnect");
            }
        }
        private Nullable<bool> _IsConnect;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<bool> FullDisconnect
        {
            get
            {
                return this._FullDisconnect;
            }
            set
            {
                this.ReportPropertyChanging("FullDisconnect");
                this._FullDisconnect = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FullDisconnect");
            }
        }
        private Nullable<bool> _FullDisconnect;
        

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string Details
        {
            get
            {
                return this._Details;
            }
            set
            {
                this.ReportPropertyChanging("Details");
                // The second argument allows null; without it SetValidValue would reject a null
                // string.
                this._Details = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Details");
            }
        }
        private string _Details;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsSystemWo
        {
            get
            {
                return this._IsSystemWo;
            }
            set
            {
                this.ReportPropertyChanging("IsSystemWo");
                this._IsSystemWo = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsSystemWo");
            }
        }
        private Nullable<bool> _IsSystemWo;

        /// <summary>
        /// The getter returns the reference's Value, which stays null until the related Scanner is
        /// loaded or attached. XmlIgnore and SoapIgnore keep it out of XML and SOAP output, while
        /// DataMember keeps it in data-contract output.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_Scanner", "Scanner")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public Scanner Scanner
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_WorkOrder_Scanner", "Scanner").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_WorkOrder_Scanner", "Scanner").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Scanner> ScannerReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_WorkOrder_Scanner", "Scanner");
            }
            set
            {
                // A null assignment is ignored, so the existing reference is kept.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_WorkOrder_Scanner", "Scanner", value);
                }
            }
        }

        /// <summary>
        /// GetWorkOrder loads this only for ScannerPortPanelWorkOrder instances.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_ScannerPort", "ScannerPort")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public ScannerPort ScannerPort
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_WorkOrder_ScannerPort", "ScannerPort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_WorkOrder_ScannerPort", "ScannerPort").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<ScannerPort> ScannerPortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_WorkOrder_ScannerPort", "ScannerPort");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScannerPort>("ObnoLix.FK_WorkOrder_ScannerPort", "ScannerPort", value);
                }
            }
        }

        /// <summary>
        /// Both this and CreatedUser point at User, but through separate foreign keys.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_UserAssigned", "User")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public User AssignedUser
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserAssigned", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserAssigned", "User").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<User> AssignedUserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserAssigned", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("ObnoLix.FK_WorkOrder_UserAssigned", "User", value);
                }
            }
        }

        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_UserCreated", "User")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public User CreatedUser
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserCreated", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserCreated", "User").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<User> CreatedUserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_WorkOrder_UserCreated", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("ObnoLix.FK_WorkOrder_UserCreated", "User", value);
                }
            }
        }

        /// <summary>
        /// The connection this order acts on. SetStatus and the subclass port accessors dereference
        /// it, so it must be set or loadable before they run.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_PortConnection", "PortConnection")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public PortConnection PortConnection
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_WorkOrder_PortConnection", "PortConnection").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_WorkOrder_PortConnection", "PortConnection").Value = value;
            }
        }

        /// <summary>
        /// A non-null EntityKey shows a connection is linked even when PortConnection itself is not
        /// loaded yet. CanUpdatePortToPortWorkOrder and SetChanges rely on this.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public EntityReference<PortConnection> PortConnectionReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_WorkOrder_PortConnection", "PortConnection");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PortConnection>("ObnoLix.FK_WorkOrder_PortConnection", "PortConnection", value);
                }
            }
        }

        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_WorkOrder", "Alarm")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_WorkOrder", "Alarm");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_WorkOrder", "Alarm", value);
                }
            }
        }

        /// <summary>
        /// Carries no EdmScalarPropertyAttribute, so it is not a mapped column; it travels only as
        /// a data member.
        /// </summary>
        [DataMember]
        public DateTime Timestamp
        {
            get
            {
                return m_timestamp;
            }
            set
            {
                m_timestamp = value;
            }
        }
        private DateTime m_timestamp;


        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        internal WorkOrder()
        {
            // Records the UTC moment of construction.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// For a system order, both creator and assignee are the admin user. Otherwise the creator
        /// is the context's current user and the assignee is looked up by assignedUser.
        /// </summary>
        internal WorkOrder(bool isConnect, int createdUser, int assignedUser, string details, WebEntities context, bool isSystemWo = false)
        {
            IsConnect = isConnect;
            CreatedUser = isSystemWo ? UserManager.GetAdminUser() : UserManager.GetCurrentUser(context);
            AssignedUser = isSystemWo ? UserManager.GetAdminUser() : User.GetUserById(assignedUser, context);
            Details = details;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens its own context for the lookup, and disposes it when done. The match needs an open
        /// status (Current, Prospective or PastDue), the exact runtime type (so subclasses of type
        /// do not match) and the same direction. With no match nothing happens; on a discovery
        /// trigger the order is marked Done and saved, otherwise CheckToComplete decides and saves.
        /// </summary>
        protected static void FindToComplete(Port port,Type type, bool isConnect, OutletStatus? status, bool discoveryTrigger)
        {
            using (var webEntityWrapper = new WebEntityWrapper())
            {
                var context = webEntityWrapper.Context;
                WorkOrder workOrder = null;
                port.LoadParent();

                var portWorkOrders = WorkOrdersManager.Instance.GetPortWorkOrders(port.PortId, context);

                // IsConnect is compared as a nullable, so an order whose IsConnect is null never
                // matches.
                workOrder = portWorkOrders.FirstOrDefault(wo=>(wo.Status==(int)WoStatus.Current || wo.Status==(int)WoStatus.Prospective || wo.Status == (int)WoStatus.PastDue) 
                    && wo.GetType() == type && wo.IsConnect == isConnect);

                if (workOrder != null)
                {
                    if (discoveryTrigger)
                    {
                        workOrder.MakeDone(context,false);
                        context.SaveChanges();
                    }
                    else
                        workOrder.CheckToComplete(status,context,false);
                }
            }
        }

        /// <summary>
        /// Returns true only when a connection key exists, the order is IExecutableWo, its status
        /// is open, and neither end port has another active order of the same type. The key check
        /// comes before Load, so Load is never called without a linked connection.
        /// </summary>
        protected bool CanUpdatePortToPortWorkOrder()
        {
            if (PortConnectionReference.EntityKey == null)
                return false;
            if (!(this is IExecutableWo))
                return false;
            if (this.PortConnection == null)
                PortConnectionReference.Load();
            if (this.Status != (int)WoStatus.PastDue && this.Status != (int)WoStatus.Prospective && this.Status != (int)WoStatus.Current)
                return false;

            // Example: if order 7 and order 9 are both WorkOrderBB_PanelOutlet and both are active
            // on Port1, checking order 7 finds order 9 and returns false.
            if(this.PortConnection.Port1.GetActiveWorkOrders().FirstOrDefault(wo=>wo.WoID!=this.WoID && wo.GetType()==this.GetType())!=null)
                return false;
            if (this.PortConnection.Port2.GetActiveWorkOrders().FirstOrDefault(wo => wo.WoID != this.WoID && wo.GetType() == this.GetType()) != null)
                return false;

            return true;

        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Resets the timestamp to the time of deserialization, so the value sent by the other
            // side is replaced.
            m_timestamp=DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Loads only the scalar properties; no navigation references are loaded before the context
        /// wrapper is disposed.
        /// </summary>
        internal static WorkOrder GetWorkOrderNoRef(int id)
        {
            using (var webEntityWrapper = new WebEntityWrapper())
            {
                var context = webEntityWrapper.Context;

                return context.WorkOrders.FirstOrDefault(wo => wo.WoID == id);
            }
        }

        internal static WorkOrder GetWorkOrder(int id, WebEntities context)
        {
            // Loads AssignedUser together with the order.
            var wo= context.WorkOrders.Include("AssignedUser").FirstOrDefault(workOrder => workOrder.WoID == id);
            // On a miss, the tracked work orders are refreshed with store values winning over
            // local ones, and the query runs once more. A second miss returns null.
            if (wo == null)
            {
                context.Refresh(RefreshMode.StoreWins,context.WorkOrders);
                wo = context.WorkOrders.Include("AssignedUser").FirstOrDefault(workOrder => workOrder.WoID == id);
            }

            // A scanner-port-panel order loads only its ScannerPort. Any other order loads its
            // connection, both ports and each port's rack equipment, which expects the connection
            // and both ports to exist.
            if (wo is ScannerPortPanelWorkOrder)
                wo.ScannerPortReference.Load();
            else if (wo != null)
            {
                wo.PortConnectionReference.Load();
                wo.PortConnection.Port1Reference.Load();
                wo.PortConnection.Port1.RackEquipmentReference.Load();

                wo.PortConnection.Port2Reference.Load();
                wo.PortConnection.Port2.RackEquipmentReference.Load();

            }
            return wo;
        }

        #endregion



        /// <summary>
        /// The assignee and details are copied every time. The dates are only applied when the
        /// order is not Done, and then only after validation, CanBeUpdated, and a cancel that
        /// releases the connection status; the order then restarts as Prospective.
        /// </summary>
        internal void Update(WebEntities context, WorkOrder workOrder, User assignedUser)
        {
            if (AssignedUser != assignedUser)
                AssignedUser = assignedUser;
            Details=workOrder.Details;

            if(DueDate!=workOrder.DueDate || StartDate!=workOrder.StartDate)
            {
                // When workOrder.DueDate is null, the lifted comparison is false, so an open-ended
                // due date passes this check.
                if (workOrder.DueDate < workOrder.StartDate)
                    throw new InvalidOperationException(ExceptionsResources.WO_InvalidDates);
                if (!CanBeUpdated(context))
                    throw new InvalidOperationException(String.Format(ExceptionsResources.WO_UpdateFailed, WoID));

                // A Done order keeps its old dates, and no exception is thrown for it.
                if (Status != (int)WoStatus.Done)
                {
                    // MakeCancel runs before the new dates and the Prospective status are set. For
                    // a connect order whose connection is not yet Attached, this first puts the
                    // connection back to Detached; Prospective may then overwrite that with
                    // ProspectiveConnect.
                    MakeCancel(context);
                    DueDate = workOrder.DueDate;
                    StartDate = workOrder.StartDate;
                    SetStatus(WoStatus.Prospective);
                }
            }
        }

        /// <summary>
        /// Reports this order to ChangeMonitor with the given status, then reports its connection
        /// and scanner port as updated when they are loaded.
        /// </summary>
        internal void SetChanges(WebEntities context, ChangeStatus status)
        {
            ChangeMonitor.Instance.SetChange(context, this, status);
            if (PortConnection == null && PortConnectionReference.EntityKey != null)
                PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2");
            if (PortConnection != null)
                ChangeMonitor.Instance.SetChange(context, PortConnection, ChangeStatus.Update);

            if (ScannerPort == null && ScannerPortReference.EntityKey != null)
                ScannerPortReference.CreateSourceQuery();
            if (ScannerPort != null)
                ChangeMonitor.Instance.SetChange(context, ScannerPort, ChangeStatus.Update);
            
        }

        /// <summary>
        /// Only calls SetStatus, so the connection-status mapping for Current applies.
        /// </summary>
        public void MakeCurrent(WebEntities context)
        {
            SetStatus(WoStatus.Current);
        }

        /// <summary>
        /// Example: "&lt;localized type name&gt; 42" for WoID 42.
        /// </summary>
        internal string GetWoTrapDetails()
        {
            return GetWoTypeName() + " " + WoID;
        }

        internal string GetWoTypeName()
        {
            // Looks up a resource key such as "WorkOrder_WorkOrderBB_PanelOutlet". When no string
            // is found, the raw type name is used.
            string woTypeName = PropertiesHelper.Helper.GetStringName("WorkOrder_" + GetType().Name);
            if (woTypeName == null)
                woTypeName = GetType().Name;
            return woTypeName;
        }

        /// <summary>
        /// Returns true when the status actually changed. For ScannerPortPanelWorkOrder, only
        /// Status is set. For any other order the connection status follows the new status, and the
        /// connection must already be loaded or attached, since it is dereferenced without a check.
        /// </summary>
        internal bool SetStatus(WoStatus newStatus)
        {
            var updateTimestamp = !(Status == (int)newStatus);
            Status = (int) newStatus;
            if(this is ScannerPortPanelWorkOrder)
                return updateTimestamp;
            
            var isMixed = false;
            var oldPortStatus=PortConnection.Status;
            // isMixed is true only when both ends of the connection are on the back side.
            if (PortConnection.Port1Side == (int)Port.Side.Back && PortConnection.Port2Side == (int)Port.Side.Back)
                isMixed=true;

            switch ((WoStatus)Status)
            {
                // Prospective changes the connection status only when isMixed is true, and Current
                // only when it is false. In the other case the connection status is left as it
                // was.
                case WoStatus.Prospective:
                    if(isMixed)
                        PortConnection.Status = ((bool) IsConnect) ? (int) PortConnection.ConnectionStatus.ProspectiveConnect : (int) PortConnection.ConnectionStatus.ProspectiveDisconnect;
                    break;
                case WoStatus.Current:
                    if (!isMixed)
                        PortConnection.Status = ((bool)IsConnect) ? (int)PortConnection.ConnectionStatus.AttachedWO : (int)PortConnection.ConnectionStatus.DetachedWO;
                    break;
                // Example: a connect order becoming Done sets the connection to Attached, and a
                // disconnect order sets it to Detached.
                case WoStatus.Done:
                    PortConnection.Status = ((bool) IsConnect) ? (int) PortConnection.ConnectionStatus.Attached : (int) PortConnection.ConnectionStatus.Detached;
                    break;
                // Cancelling reverts an unsettled connection: a connect order's connection goes to
                // Detached and a disconnect order's to Attached. A connection that is already
                // Attached or Detached is kept.
                case WoStatus.Cancelled: //leave status if it's connect or disconnect
                    if (PortConnection.Status != (int)PortConnection.ConnectionStatus.Attached && PortConnection.Status != (int)PortConnection.ConnectionStatus.Detached)
                        PortConnection.Status = ((bool) IsConnect) ? (int) PortConnection.ConnectionStatus.Detached : (int) PortConnection.ConnectionStatus.Attached;
                    break;

            }

            // Assigned on every call, so leaving PastDue clears the flag. PastDue itself has no
            // case above, so it changes only this flag.
            PortConnection.IsWoPastDue = (Status == (int)WoStatus.PastDue);
            // Ports are loaded and cached channels refreshed only when the connection status
            // really changed.
            if (oldPortStatus != PortConnection.Status)
            {
                PortConnection.LoadPorts();
                ChannelManager.Instance.UpdateCachedChannels(new List<Port>{PortConnection.Port1, PortConnection.Port2});
            }
            return updateTimestamp;
        }
    }

    #region WorkOrderBB_PanelOutlet

    /// <summary>
    /// Object representing an Entity with a key of type Int32 bound to entity set 'WorkOrders'.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "WorkOrderBB_PanelOutlet")]
    public class WorkOrderBB_PanelOutlet : WorkOrder
    {
        #region Properties

        /// <summary>
        /// Loads the connection with both ports when it is not loaded yet, then returns whichever
        /// end is an OutletPort. Any failure, including no OutletPort at either end, is rethrown as
        /// NullReferenceException("DB ERROR").
        /// </summary>
        public OutletPort OutletPort
        {
            get
            {
                try
                {
                    // The query is enumerated with ToList so its results are materialized into the
                    // context, which lets PortConnection resolve on the next line.
                    if (PortConnection == null)
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    if (PortConnection.Port1 is OutletPort)
                        return PortConnection.Port1 as OutletPort;
                    if (PortConnection.Port2 is OutletPort)
                        return PortConnection.Port2 as OutletPort;
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        /// <summary>
        /// Works like OutletPort. Port1 is checked first, so if both ends are BasePanelPort, Port1
        /// wins.
        /// </summary>
        public BasePanelPort PanelPort
        {
            get
            {
                try
                {
                    if (PortConnection == null)
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    if (PortConnection.Port1 is BasePanelPort)
                        return PortConnection.Port1 as BasePanelPort;
                    if (PortConnection.Port2 is BasePanelPort)
                        return PortConnection.Port2 as BasePanelPort;
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }


        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        internal WorkOrderBB_PanelOutlet()
        {
        }

        /// <summary>
        /// The base constructor sets the users, direction and details first, and then Create binds
        /// the ports.
        /// </summary>
        internal WorkOrderBB_PanelOutlet(BasePanelPort panelPort, OutletPort outletPort, bool isConnect,
            int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            Create(panelPort, outletPort);
        }

        /// <summary>
        /// Does nothing unless the server is in online mode and assignScanner is true. The two
        /// calls may fill scanner through the ref parameter; otherwise the caller's value is
        /// unchanged.
        /// </summary>
        internal static void ValidateScannerConnection(BasePanelPort panelPort, OutletPort outletPort, ref Scanner scanner, bool assignScanner)
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                if (assignScanner)
                {
                    panelPort.GetOrTestAttachedScanner(ref scanner, assignScanner);
                    panelPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner);
                }
            }
        }

        /// <summary>
        /// Validates the ports, resolves the scanner, and takes over the outlet's existing
        /// back-side connection. PortConnection is assigned before SetStatus, because SetStatus
        /// dereferences it.
        /// </summary>
        private void Create(BasePanelPort panelPort, OutletPort outletPort)
        {
            WebEntities.LoadReference(panelPort.RackEquipmentReference);
            WebEntities.LoadReference(outletPort.LocationReference);
            // An order cannot be made when the panel has no rack equipment or the outlet port has
            // no outlet.
            if (panelPort.RackEquipment == null || outletPort.Outlet == null)
                throw new InvalidOperationException(ExceptionsResources.WO_OutletPort_CannotCreate);
            // A smart panel port of the CC type in a cross-connect architecture is rejected.
            if (panelPort is SmartPanelPort && panelPort.Panel.PanelType == (int)ScannerPortType.CC &&
                panelPort.Architecture == (int)ConnectType.CrossConnect)
                throw new InvalidOperationException(ExceptionsResources.WO_Outlet_CrossConnectCC);

            Scanner scanner=null;
            ValidateScannerConnection(panelPort,outletPort,ref scanner , true);
            Scanner = scanner;

            // The outlet's back side must already be attached to this panel port; otherwise a bare
            // InvalidOperationException is thrown.
            if (outletPort.GetAttachedPort(Port.Side.Back) != panelPort)
                throw new InvalidOperationException();
            
            PortConnection = outletPort.GetPortConnection(Port.Side.Back);
            
            // Uses local time, while Timestamp uses UTC.
            StartDate = DateTime.Now;
            SetStatus(WoStatus.Current);
        }

        #region Abstract
        internal override bool CanBeUpdated(WebEntities context)
        {
            return CanUpdatePortToPortWorkOrder();
        }

        /// <summary>
        /// Sets the connection to its final Attached or Detached state through SetStatus and
        /// records the local completion time. Nothing is saved here; callers call SaveChanges.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew)
        {
            SetStatus(WoStatus.Done);
            StatusInScanner = (int)WoInScanner.NotInScanner;
            CompletionDate = DateTime.Now;
            if (!isNew) 
                SetChanges(context, ChangeStatus.Update);
        }

        /// <summary>
        /// Unlike MakeDone, this always reports the change to the change monitor.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed=false)
        {
            SetStatus(WoStatus.Cancelled);
            

            CompletionDate = null;
            SetChanges(context, ChangeStatus.Update);
        }

        /// <summary>
        /// Narrows the base search to orders of exactly this type.
        /// </summary>
        internal static void FindToComplete(BasePanelPort panelPort, bool isConnect, OutletStatus? status, bool discoveryTrigger)
        {
            FindToComplete(panelPort, typeof(WorkOrderBB_PanelOutlet), isConnect, status, discoveryTrigger);
        }

        /// <summary>
        /// Only connect orders can complete here; a null or false IsConnect returns at once. An
        /// outlet status of DeviceAndSwitch or Outlet completes the order directly. Otherwise the
        /// panel port's channel must be online and in FullChannel or Detected state. Example:
        /// status null with an online channel in Detected state leads to MakeDone and an immediate
        /// save.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
            bool trySetDone = false;
            if (IsConnect == null || IsConnect == false) //no need in disconnect
                return;
            if (status == OutletStatus.DeviceAndSwitch || status == OutletStatus.Outlet)
            {
                trySetDone = true;
            }
            else
            {
                var chan = ChannelManager.Instance.GetChannel(PanelPort.PortId);
                if (chan != null && chan.OnlineChannel)
                {
                    if (chan.ChannelState == OutletServerStatus.FullChannel ||
                        chan.ChannelState == OutletServerStatus.Detected)
                    {
                        trySetDone = true;
                    }
                }
            }
            if (trySetDone)
            {
                MakeDone(context,isNew);
                context.SaveChanges();
            }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Create a new WorkOrders object.
        /// </summary>
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static WorkOrderBB_PanelOutlet CreateWorkOrderBB_PanelOutlet(int woID, int status, DateTime startDate)
        {
            // Uses the default constructor and sets only the key, status and start date. SetStatus
            // is not called, so no connection status changes, and the users and connection remain
            // unset.
            WorkOrderBB_PanelOutlet workOrderBB_PanelOutlet = new WorkOrderBB_PanelOutlet();
            workOrderBB_PanelOutlet.WoID = woID;
            workOrderBB_PanelOutlet.Status = status;
            workOrderBB_PanelOutlet.StartDate = startDate;
            return workOrderBB_PanelOutlet;
        }
        #endregion

    }

    #endregion
}
