/*
 * Defines three entity types. ScannerPortPanelWorkOrder tracks attaching a panel to, or detaching
 * it from, a scanner port. Its constructors link the port and scanner and mark the order current.
 * FindToComplete opens its own context, finds the port's current order and runs CheckToComplete,
 * which checks hardware type, version and license, queues an attach command to the scanner and
 * then marks the order done. MakeCancel reverses a queued command, flags the affected equipment as
 * changed and detaches the panel. ScheduledBackup holds a backup schedule and computes its next
 * run time, and Server creates its numbered ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using CommonServersLib;
using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using System.ServiceModel;

namespace ObnoLix
{
    ///<summary>
    /// There are no comments for ScannerPortPanelWorkOrder in the schema.
    ///</summary>
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "ScannerPortPanelWorkOrder")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class ScannerPortPanelWorkOrder : WorkOrder
    {
        /// <summary>
        /// Sets only the key and required fields through the parameterless constructor. Unlike the
        /// other constructors, it never runs Create, so no port or scanner is linked and
        /// StatusInScanner stays unset.
        /// </summary>
        public static ScannerPortPanelWorkOrder CreateScannerPortPanelWorkOrder(int woID, int status, System.DateTime startDate)
        {
            ScannerPortPanelWorkOrder scannerPortPanelWorkOrder = new ScannerPortPanelWorkOrder();
            scannerPortPanelWorkOrder.WoID = woID;
            scannerPortPanelWorkOrder.Status = status;
            scannerPortPanelWorkOrder.StartDate = startDate;
            return scannerPortPanelWorkOrder;
        }

        internal ScannerPortPanelWorkOrder() { }
        /// <summary>
        /// Resolves the port by ID in the given context. A missing port raises
        /// ArgumentNullException, with a message formatted from the ID, before any linking happens.
        /// </summary>
        internal ScannerPortPanelWorkOrder(int scannerPortID, bool isConnect, int createdUser, int assignedUser, String details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context, false)
        {
            ScannerPort scannerPort = ScannerPort.GetScannerPort(scannerPortID, context);
            if (scannerPort == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.ScannerPort_NotExists, scannerPortID));
            }

            Create(scannerPort);
        }

        /// <summary>
        /// Overload for callers that already hold the port entity. There is no null check here, so
        /// a null port fails inside Create when its ScannerReference is read.
        /// </summary>
        internal ScannerPortPanelWorkOrder(ScannerPort scannerPort, bool isConnect, int createdUser, int assignedUser, String details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context, false)
        {
            Create(scannerPort);
        }

        /// <summary>
        /// Links the port, then loads the port's scanner reference so that Scanner is populated.
        /// Dates, Current status and NotInScanner are set only when the port has a scanner;
        /// otherwise the order keeps whatever the base constructor assigned.
        /// </summary>
        private void Create(ScannerPort scannerPort)
        {
            ScannerPort = scannerPort;
            WebEntities.LoadReference(scannerPort.ScannerReference);

            if (scannerPort.Scanner != null)
            {
                Scanner = scannerPort.Scanner;
                this.StartDate = DateTime.Now;
                this.DueDate = DateTime.Now;
                this.SetStatus(WoStatus.Current);
                this.StatusInScanner = (int)WoInScanner.NotInScanner;
            }
        }

        /// <summary>
        /// Marks the order Done, clears the in-scanner flag and stamps the completion time. When
        /// isNew is true, SetChanges is skipped and no Update change is reported; only orders that
        /// already exist are reported.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew)
        {
            this.SetStatus(WoStatus.Done);
            this.StatusInScanner = (int)WoInScanner.NotInScanner;
            this.CompletionDate = DateTime.Now;

            if (!isNew)
            {
                SetChanges(context, ChangeStatus.Update);
            }
        }

        /// <summary>
        /// Cancels the order in three stages: it reverses a command already sent to the scanner,
        /// sets Cancelled with no completion date, and then, only if the port still has a base
        /// panel, flags the related equipment, detaches the panel and saves. With no base panel,
        /// nothing is saved here.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed = false)
        {
            //If port is updated send remove command to its scanner.
            if (StatusInScanner == (int)WoInScanner.InScanner)
            {
                WebEntities.LoadReference(ScannerReference);
                ScannerManager.Instance.GetScanner(Scanner.EquipID, context);
                // Queues a scan command with isConnect false for this port. AddToScanner sets
                // StatusInScanner back to InScanner when a scanner and port are found.
                AddToScanner(false);
            }

            this.SetStatus(WoStatus.Cancelled);
            this.CompletionDate = null;

            WebEntities.LoadReference(ScannerPort.BasePanelReference);
            if (ScannerPort.BasePanel != null)
            {
                if (ScannerPort.BasePanel is ContactPanel)
                {
                    int contactPanelId = (ScannerPort.BasePanel as ContactPanel).EquipID;
                    // Loads every contact panel port that belongs to this panel, with
                    // RackEquipment included so the filter and later reads have the parent panel.
                    List<ContactPanelPort> ports = context.Ports.OfType<ContactPanelPort>().Include("RackEquipment").Where(p => p.RackEquipment.EquipID == contactPanelId).ToList();
                    foreach (ContactPanelPort port in ports)
                    {
                        Port connectedFront = port.GetAttachedPort(Port.Side.Front, false);
                        // Only ports whose front side has an attached port are flagged. Both ends
                        // of that link are reported as Update.
                        if (connectedFront != null)
                        {
                            ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                            ChangeMonitor.Instance.SetChange(context, connectedFront, ChangeStatus.Update);
                        }
                    }
                }

                // The panel is flagged before the reference is cleared on the next line; after
                // that, the port no longer points to it.
                ChangeMonitor.Instance.SetChange(context, (RackEquipment)ScannerPort.BasePanel, ChangeStatus.Update);
                ScannerPort.BasePanel = null;
                this.SetChanges(context, ChangeStatus.Update);
                // Saves within the caller's context, so any other pending changes in that context
                // are saved too.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns false if the port is already attached to its panel, or if another order on the
        /// same port is still open. For example, with order 7 under check and order 9 on the port
        /// PastDue, the result is false; if order 7 is the port's only open order, the result is
        /// true.
        /// </summary>
        internal override bool CanBeUpdated(WebEntities context)
        {
            // Running the port's source query with these Includes loads BasePanel and WorkOrders
            // into the context, so the navigation properties read below are populated.
            var lst1 = ScannerPortReference.CreateSourceQuery().Include("BasePanel").Include("WorkOrders").ToList();
            if (ScannerPort.BasePanel != null && ScannerPort.IsAttached == true)
            {
                return false;
            }

            // WoID != WoID leaves out this order itself. Current, PastDue and Prospective count as
            // open; Done or Cancelled orders do not block.
            if (ScannerPort.WorkOrders.FirstOrDefault(wo => wo.WoID != WoID && (wo.Status == (int)WoStatus.Current || wo.Status == (int)WoStatus.PastDue || wo.Status == (int)WoStatus.Prospective)) != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the stored IsConnect flag. Casting a null IsConnect to bool throws
        /// InvalidOperationException.
        /// </summary>
        internal void AddToScanner()
        {
            AddToScanner((bool)this.IsConnect);
        }

        /// <summary>
        /// Turns the scanner's LEDs off, then queues a ScannerPortScanCommand for the port number
        /// and type. If either the scanner or the port is missing, no command is queued and
        /// StatusInScanner is left unchanged.
        /// </summary>
        private void AddToScanner(bool isConnect)
        {
            WebEntities.LoadReference(ScannerReference);
            if (Scanner != null)
            {
                Scanner.SetLedsToOff();
                WebEntities.LoadReference(ScannerPortReference);
                if (ScannerPort != null)
                {
                                         // The stored port type is narrowed to a byte before being
                                         // cast to the ScannerPortType enum.
                                         ScannerPortScanCommand command = new ScannerPortScanCommand(ScannerPort.PortNum, (ScannerPortType)(byte)ScannerPort.Type, isConnect);
                    ScannerManager.Instance.AddCommand(command, Scanner.EquipID);
                    StatusInScanner = (int)WoInScanner.InScanner;
                }
            }
        }

        /// <summary>
        /// Uses a private context that is disposed at the end of the using block. Only the first
        /// Current order of this port type is handled, and a port with no such order returns at
        /// once. Both handled exceptions are raised by CheckToComplete before SaveChanges, so
        /// nothing is saved in those cases; any other exception propagates.
        /// </summary>
        internal static void FindToComplete(ScannerPort port)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Status is copied into an int local so the query compares integer columns.
                int current = (int)WoStatus.Current;
                ScannerPortPanelWorkOrder wo = context.WorkOrders.OfType<ScannerPortPanelWorkOrder>().Include("ScannerPort.BasePanel").FirstOrDefault(pw => pw.ScannerPort.ScannerPortID == port.ScannerPortID && pw.Status == current);
                if (wo == null)
                {
                    return;
                }
                try
                {
                    // isNew is false, so MakeDone reports the order as an Update.
                    wo.CheckToComplete(null, context, false);
                    if (wo.ScannerPort.BasePanel != null)
                    {
                        ChangeMonitor.Instance.SetChange(context, (RackEquipment)wo.ScannerPort.BasePanel, ChangeStatus.Update);
                    }
                    context.SaveChanges();
                    // The alarm uses the scanner of the port passed by the caller, not the entity
                    // loaded in this context.
                    NotifyManager.Instance.RaiseWoAlarm(port.Scanner.EquipID, wo, context);

                    // Only G2Smart panels get their switch port changes updated, and only after
                    // the save above.
                    if (wo.ScannerPort.BasePanel != null && wo.ScannerPort.BasePanel.PanelVersion == (int)PanelVersion.G2Smart)
                    {
                        context.UpdatePanelSwitchPortsChanges(wo.ScannerPort.BasePanel.EquipID);
                    }
                }
                catch (HwTypeException)
                {
                    // Logs the port's expected hardware type next to the panel's actual type, read
                    // from the caller's port object.
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, string.Format(ExceptionsResources.Panel_CannotAttachInvalidTypes, port.PanelHWType, ((PanelHWType)(byte)port.BasePanel.HwType).ToString()));
                }
                catch (LicensingException ex)
                {
                    NotifyManager.Instance.RaiseLicensingAlarm(ex.Result);
                }
            }
        }

        /// <summary>
        /// When the port has a Current order, it calls the caller's port to detach its panel, using
        /// this method's new context. Nothing is saved directly in this method.
        /// </summary>
        internal static void FindToCancel(ScannerPort port)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                int current = (int)WoStatus.Current;
                ScannerPortPanelWorkOrder wo = context.WorkOrders.OfType<ScannerPortPanelWorkOrder>().Include("ScannerPort.BasePanel").FirstOrDefault(pw => pw.ScannerPort.ScannerPortID == port.ScannerPortID && pw.Status == current);
                if (wo != null)
                {
                    port.DisattachPanel(true, context);
                }
            }
        }

        /// <summary>
        /// Acts only when the wanted IsConnect state differs from the port's IsAttached; otherwise
        /// it goes straight to MakeDone. This is a lifted bool? comparison, so null and false count
        /// as different. If they differ but the port has no base panel, it returns without MakeDone
        /// and the order stays open. A wrong hardware type or version, or a rejected license,
        /// throws before anything is queued or marked done.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
            if (IsConnect != ScannerPort.IsAttached)
            {
                WebEntities.LoadReference(ScannerPort.BasePanelReference);
                // CrossConnect stays the architecture unless the panel is a SmartPanel or a
                // ContactPanel, each of which supplies its own Architecture value. That .Value
                // throws if it is null.
                ConnectType architecture = ConnectType.CrossConnect;
                if (ScannerPort.BasePanel == null)
                {
                    return;
                }
                if (ScannerPort.BasePanel is ObnoLix.SmartPanel)
                {
                    architecture = (ConnectType)(byte)(ScannerPort.BasePanel as SmartPanel).Architecture.Value;
                }
                if (ScannerPort.BasePanel is ObnoLix.ContactPanel)
                {
                    architecture = (ConnectType)(byte)(ScannerPort.BasePanel as ContactPanel).Architecture.Value;
                }
                // The panel's actual hardware type and version must equal the ones recorded on the
                // port; either mismatch raises HwTypeException. A null PanelHWType or PanelVersion
                // on the port throws InvalidOperationException at .Value instead.
                if ((byte)ScannerPort.BasePanel.HwType != (byte)ScannerPort.PanelHWType.Value)
                {
                    throw new HwTypeException();
                }
                if (ScannerPort.BasePanel.PanelVersion != ScannerPort.PanelVersion.Value)
                {
                    throw new HwTypeException();
                }

                WebEntities.LoadReference(ScannerPort.ScannerReference);
                ScannerPortAttachCommand command = new ScannerPortAttachCommand(ScannerPort.PortNum, (ScannerPortType)(byte)ScannerPort.Type, (bool)IsConnect, architecture, Scanner, ScannerPort.BasePanel.NumOfPorts, (PanelHWType)(byte)ScannerPort.PanelHWType.Value, (BoxType)(byte)ScannerPort.BoxType, (PanelVersion)(byte)ScannerPort.PanelVersion.Value);

                // The license is checked before the command is queued, so a response other than
                // Ack leaves the scanner without the command.
                if (ScannerPort.BasePanel.ManagedInSiteLicense)
                {
                    SiteLicenseService.LicenseResponseResult result = command.AddToLicenseSite((EquipmentType)ScannerPort.BasePanel.EquipType);

                    if (result != SiteLicenseService.LicenseResponseResult.Ack)
                    {
                        throw new LicensingException(result);
                    }
                }

                ScannerManager.Instance.AddCommand(command, ScannerPort.Scanner.EquipID);
                // Patch cords are updated only after the command is queued.
                ScannerPort.SetScannerIdToPatchCords(ScannerPort.BasePanel);

                if (IsConnect == true)
                {
                    // Only a connect order activates the panel; a disconnect order leaves
                    // activation alone.
                    ScannerPort.ActivatePanel(true);
                }
            }

            MakeDone(context, isNew);
        }
    }

    ///<summary>
    /// There are no comments for ScheduledBackup in the schema.
    ///</summary>
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "ScheduledBackup")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class ScheduledBackup : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new ScheduledBackup object.
        /// </summary>
        /// <param name="backupID">Initial value of the BackupID property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="frequency">Initial value of the Frequency property.</param>
        /// <param name="hour">Initial value of the Hour property.</param>
        /// <param name="jobName">Initial value of the JobName property.</param>
        public static ScheduledBackup CreateScheduledBackup(int backupID, int type, int frequency, int hour, string jobName)
        {
            // Assigns only the key and non-nullable fields. MonthInYear, DayOfWeek and DayInMonth
            // stay null until UpdateSceduler sets them.
            global::ObnoLix.ScheduledBackup scheduledBackup = new global::ObnoLix.ScheduledBackup();
            scheduledBackup.BackupID = backupID;
            scheduledBackup.Type = type;
            scheduledBackup.Frequency = frequency;
            scheduledBackup.Hour = hour;
            scheduledBackup.JobName = jobName;
            return scheduledBackup;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// There are no comments for Property BackupID in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]

        [DataMemberAttribute()]
        public int BackupID
        {

            get
            {
                return _BackupID;
            }

            set
            {

                // BackupID alone skips change reporting when the value is unchanged. The other
                // setters report a change on every assignment.
                if (_BackupID != value)
                {
                    this.ReportPropertyChanging("BackupID");
                    this._BackupID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("BackupID");
                }

            }
        }
        private int _BackupID;

        /// <summary>
        /// There are no comments for Property Type in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]

        [DataMemberAttribute()]
        public int Type
        {

            get
            {
                return _Type;
            }

            set
            {

                this.ReportPropertyChanging("Type");
                this._Type = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");

            }
        }
        private int _Type;

        /// <summary>
        /// There are no comments for Property Frequency in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]

        [DataMemberAttribute()]
        public int Frequency
        {

            get
            {
                return _Frequency;
            }

            set
            {

                this.ReportPropertyChanging("Frequency");
                this._Frequency = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Frequency");

            }
        }
        private int _Frequency;

        /// <summary>
        /// There are no comments for Property MonthInYear in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]

        [DataMemberAttribute()]
        public Nullable<int> MonthInYear
        {

            get
            {
                return _MonthInYear;
            }

            set
            {

                this.ReportPropertyChanging("MonthInYear");
                this._MonthInYear = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MonthInYear");

            }
        }
        private Nullable<int> _MonthInYear;

        /// <summary>
        /// There are no comments for Property DayOfWeek in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]

        [DataMemberAttribute()]
        public Nullable<int> DayOfWeek
        {

            get
            {
                return _DayOfWeek;
            }

            set
            {

                this.ReportPropertyChanging("DayOfWeek");
                this._DayOfWeek = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DayOfWeek");

            }
        }
        private Nullable<int> _DayOfWeek;

        /// <summary>
        /// There are no comments for Property DayInMonth in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]

        [DataMemberAttribute()]
        public Nullable<int> DayInMonth
        {

            get
            {
                return _DayInMonth;
            }

            set
            {

                this.ReportPropertyChanging("DayInMonth");
                this._DayInMonth = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DayInMonth");

            }
        }
        private Nullable<int> _DayInMonth;

        /// <summary>
        /// There are no comments for Property Hour in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]

        [DataMemberAttribute()]
        public int Hour
        {

            get
            {
                return _Hour;
            }

            set
            {

                this.ReportPropertyChanging("Hour");
                this._Hour = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Hour");

            }
        }
        private int _Hour;

        /// <summary>
        /// There are no comments for Property JobName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]

        [DataMemberAttribute()]
        public string JobName
        {

            get
            {
                return _JobName;
            }

            set
            {

                this.ReportPropertyChanging("JobName");
                // The false argument marks JobName as non-nullable, so assigning null throws a
                // constraint exception.
                this._JobName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("JobName");

            }
        }
        private string _JobName;

        #endregion

        /// <summary>
        /// There are no comments for ReportTemplates in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ReportTemplate_ScheduledBackup", "ReportTemplate")]
        public EntityCollection<global::ObnoLix.ReportTemplate> ReportTemplates
        {
            get
            {
                // Reads the templates linked through the relationship manager. The setter below
                // initializes the collection only when given a non-null value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ObnoLix.ReportTemplate>("ObnoLix.FK_ReportTemplate_ScheduledBackup", "ReportTemplate");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ObnoLix.ReportTemplate>("ObnoLix.FK_ReportTemplate_ScheduledBackup", "ReportTemplate", value);
                }
            }
        }

        /// <summary>
        /// Lacks EdmScalarPropertyAttribute, unlike the mapped properties above; it is carried only
        /// as a data member.
        /// </summary>
        [DataMemberAttribute()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
        private DateTime m_timestamp;

        #region Constructors
        /// <summary>
        /// Default constructor for the ScheduledBackup object.
        /// </summary>
        public ScheduledBackup()
        {
            // Each new instance starts with the current UTC time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        #endregion

        /// <summary>
        /// Overwrites every schedule field, including the ones the chosen type ignores. DayOfWeek
        /// is stored as the enum's integer, so Sunday is 0.
        /// </summary>
        internal void UpdateSceduler(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek, int dayInMonth, int hour)
        {
            Type = (int)type;
            Frequency = frequency;
            DayOfWeek = (int)dayOfWeek;
            DayInMonth = dayInMonth;
            MonthInYear = monthInYear;
            Hour = hour;
        }

        /// <summary>
        /// Returns the next run time for the schedule Type, based on the local time. A Type that
        /// matches no case returns DateTime.MaxValue. Fields a case needs must be set: a null
        /// DayInMonth, DayOfWeek or MonthInYear makes the cast throw, and a zero Frequency on
        /// Hourly throws DivideByZeroException.
        /// </summary>
        internal DateTime CalculateScheduledDate()
        {
            DateTime scheduledDate = DateTime.MaxValue;
            DateTime now = DateTime.Now;
            switch (Type)
            {
                case (int)SchedulingType.Secondly:
                    // Truncates to the whole second, then adds Frequency seconds. For example,
                    // 10:15:30.700 with Frequency 5 gives 10:15:35.
                    scheduledDate = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, 0);
                    scheduledDate = scheduledDate.AddSeconds(Frequency);
                    break;
                case (int)SchedulingType.Minutely:
                    // Truncates to the minute. For example, 10:15:30 with Frequency 10 gives
                    // 10:25:00.
                    scheduledDate = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
                    scheduledDate = scheduledDate.AddMinutes(Frequency);
                    break;
                case (int)SchedulingType.Hourly:
                    // Rounds the hour down to a multiple of Frequency, then adds one step. For
                    // example, at 10:40 with Frequency 4, 10/4*4 = 8, so the result is 08:00 + 4 h
                    // = 12:00.
                    scheduledDate = new DateTime(now.Year, now.Month, now.Day, (now.Hour / Frequency) * Frequency, 0, 0);
                    scheduledDate = scheduledDate.AddHours(Frequency);
                    break;
                case (int)SchedulingType.Daily:
                    scheduledDate = new DateTime(now.Year, now.Month, now.Day, Hour, 0, 0);
                    // Moves forward only when today's slot has passed; an exactly equal time keeps
                    // today. For example, with Hour 2 at 10:15 and Frequency 3, the result is
                    // 02:00 three days later.
                    if (now > scheduledDate)
                    {
                        scheduledDate = scheduledDate.AddDays(Frequency);
                    }

                    break;
                case (int)SchedulingType.Weekly:
                    // The difference between the target weekday and today's weekday. For a Monday
                    // (1) target on a Wednesday (3), days = -2; with Frequency 1 this becomes 5,
                    // the following Monday at Hour.
                    int days = (int)DayOfWeek - (int)now.DayOfWeek;
                    // When today is the target day but the hour has passed, it also jumps a whole
                    // Frequency of weeks.
                    if (days < 0 || (days == 0 && now > new DateTime(now.Year, now.Month, now.Day, Hour, 0, 0)))
                    {
                        days += Frequency * 7;
                    }

                    scheduledDate = now.AddDays(days);
                    scheduledDate = new DateTime(scheduledDate.Year, scheduledDate.Month, scheduledDate.Day, Hour, 0, 0);
                    break;
                case (int)SchedulingType.Monthly:
                    // The day is capped at the month's length. For example, DayInMonth 31 in a
                    // 28-day February uses the 28th. AddMonths then keeps day 28 rather than going
                    // back to 31.
                    scheduledDate = new DateTime(now.Year, now.Month, Math.Min((int)DayInMonth, DateTime.DaysInMonth(now.Year, now.Month)), Hour, 0, 0);
                    if (now > scheduledDate)
                    {
                        scheduledDate = scheduledDate.AddMonths(Frequency);
                    }
                    break;
                case (int)SchedulingType.Yearly:

                    DateTime cur = DateTime.Now;
                    // Same capping as Monthly, applied in MonthInYear of the current year. It is
                    // then pushed forward Frequency years once that moment has passed.
                    scheduledDate = new DateTime(cur.Year, (int)MonthInYear, Math.Min((int)DayInMonth, DateTime.DaysInMonth(cur.Year, (int)MonthInYear)), Hour, 0, 0);
                    if (now > scheduledDate)
                    {
                        scheduledDate = scheduledDate.AddYears(Frequency);
                    }
                    break;
                case (int)SchedulingType.Nothing:
                    // An unscheduled job is pushed ten years ahead rather than never.
                    scheduledDate = DateTime.Now.AddYears(10);
                    break;
            }

            return scheduledDate;
        }

        internal static ScheduledBackup GetScheduledBackup(int id, WebEntities context)
        {
            // Returns null when no backup has this ID.
            return context.ScheduledBackup.FirstOrDefault(sb => sb.BackupID == id);
        }
    }

    ///<summary>
    /// There are no comments for ObnoLix.Server in the schema.
    ///</summary>
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Server")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class Server : RackEndDevice
    {
        #region Factory Method

        /// <summary>
        /// Create a new Server object.
        /// </summary>
        /// <param name="equipID">Initial value of the EquipID property.</param>
        /// <param name="equipType">Initial value of the EquipType property.</param>
        /// <param name="numOfPorts">Initial value of the NumOfPorts property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="isCompatible">Initial value of the IsCompatible property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        public static Server CreateServer(int equipID, int equipType, int numOfPorts, int connectorType, bool isCompatible, int hwType)
        {
            // Sets only the required fields; no ports are created here, and AddPorts must be
            // called for them.
            global::ObnoLix.Server server = new global::ObnoLix.Server();
            server.EquipID = equipID;
            server.EquipType = equipType;
            server.NumOfPorts = numOfPorts;
            server.ConnectorType = connectorType;
            server.IsCompatible = isCompatible;
            server.HwType = hwType;
            return server;
        }
        #endregion

        public override int MaxNumOfPorts
        {
            // The port ceiling comes from the PhysicalServersMaxValues enum rather than the stored
            // NumOfPorts.
            get { return (int)PhysicalServersMaxValues.MaxNumberOfPorts; }
        }

        #region Constructors
        /// <summary>
        /// Default constructor for the Server object.
        /// </summary>
        public Server()
        {
        }
        #endregion

        /// <summary>
        /// NumOfPorts is replaced by CalculateNumOfPorts before any ports are built. Ports are
        /// numbered from 1, and each one copies the server's connector type, compatibility and
        /// hardware type. A result of 0 creates no ports.
        /// </summary>
        internal override void AddPorts(WebEntities context)
        {
            NumOfPorts = CalculateNumOfPorts();
            for (int i = 1; i <= NumOfPorts; i++)
            {
                ServerPort port = new ServerPort();
                port.PortNum = i;
                port.RackEquipmentReference.Value = this;
                port.ConnectorType = ConnectorType;
                port.IsCompatible = IsCompatible;
                port.HwType = HwType;

                context.AddToPorts(port);
                // Saving inside the loop writes each port on its own, so a failure partway through
                // leaves the earlier ports saved.
                context.SaveChanges();
            }
        }
    }
}
