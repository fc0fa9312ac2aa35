/*
 * Models a scanner as an Entity Framework entity derived from RackEquipment. It combines mapped
 * columns and relationship navigation properties with runtime state that lives only in memory.
 * Commands for the device move through two in-memory lists, waiting and sent, and the matching
 * Command rows have their Status kept in step: AddCommandToDb and AddCommand queue work,
 * CommandAck advances or retires it on each acknowledgement, and ResendCommands rolls sent work
 * back to waiting. CheckState turns a stale LastComm into the Off state through SetScannerParams
 * and SetScannerState, and entering a new installation can wipe the scanner's image through
 * ClearScannerImage. The connection type, MAC, IP and parameter setters attach this instance to a
 * short-lived WebEntities context under a write lock, save, then detach it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObnoLix
{
    [System.Serializable]
    [System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Scanner")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class Scanner : RackEquipment
    {
        /// <summary>
        /// Number of seconds without communication after which CheckState switches a running
        /// scanner to Off. It is compared against TimeSpan.TotalSeconds, so fractions of a second
        /// count.
        /// </summary>
        private const int COMM_FAIL = 30;
        /// <summary>
        /// Longer limit, in seconds, that CheckState uses instead of COMM_FAIL while State is
        /// NewInstallation.
        /// </summary>
        private const int COMM_FAIL_NEW_INSTALL = 50;

        /// <summary>
        /// Factory that fills the non-nullable scalar columns. EquipID and EquipType are assigned
        /// here but come from the base class. IP, Mac and IsAutoDetect stay at their defaults.
        /// </summary>
        public static Scanner CreateScanner(int equipID, int equipType, int numOfPorts, int hW, int fW, int sW,
                                            int architecture)
        {
            return new Scanner
                       {
                           EquipID = equipID,
                           EquipType = equipType,
                           NumOfPorts = numOfPorts,
                           HW = hW,
                           FW = fW,
                           SW = sW,
                           Architecture = architecture
                       };
        }

        /// <summary>
        ///     There are no comments for NumOfPorts in the schema.
        /// </summary>
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumOfPorts
        {
            get
            {
                return _NumOfPorts;
            }
            set
            {
                // The Changing and Changed notifications bracket the assignment so the entity
                // change tracker records the modification; the same pattern repeats in every
                // mapped scalar setter below.
                this.ReportPropertyChanging("NumOfPorts");
                this._NumOfPorts = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPorts");
            }
        }
        private int _NumOfPorts;

        /// <summary>
        ///     There are no comments for IP in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                this.ReportPropertyChanging("IP");
                // The second argument marks the column as nullable, so assigning null to IP is
                // accepted rather than rejected; Mac uses the same call.
                this._IP = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IP");
            }
        }
        private string _IP;

        /// <summary>
        ///     There are no comments for Mac in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Mac
        {
            get
            {
                return _Mac;
            }
            set
            {
                this.ReportPropertyChanging("Mac");
                this._Mac = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Mac");
            }
        }
        private string _Mac;

        /// <summary>
        ///     There are no comments for HW in the schema.
        /// </summary>
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int HW
        {
            get
            {
                return _HW;
            }
            set
            {
                this.ReportPropertyChanging("HW");
                this._HW = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("HW");
            }
        }
        private int _HW;

        /// <summary>
        ///     There are no comments for FW in the schema.
        /// </summary>
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FW
        {
            get
            {
                return _FW;
            }
            set
            {
                this.ReportPropertyChanging("FW");
                this._FW = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FW");
            }
        }
        private int _FW;

        /// <summary>
        ///     There are no comments for SW in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public int SW
        {
            get
            {
                return _SW;
            }
            set
            {
                this.ReportPropertyChanging("SW");
                this._SW = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SW");
            }
        }
        private int _SW;

        /// <summary>
        ///     There are no comments for Architecture in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public int Architecture
        {
            get
            {
                return _Architecture;
            }
            set
            {
                this.ReportPropertyChanging("Architecture");
                this._Architecture = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Architecture");
            }
        }
        private int _Architecture;

        /// <summary>
        ///     There are no comments for IsAutoDetect in the schema.
        /// </summary>
        [System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsAutoDetect
        {
            get
            {
                return _IsAutoDetect;
            }
            set
            {
                this.ReportPropertyChanging("IsAutoDetect");
                // IsAutoDetect is a nullable column, so null is a valid third value besides true
                // and false.
                this._IsAutoDetect = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAutoDetect");
            }
        }
        private Nullable<bool> _IsAutoDetect;

        /// <summary>
        ///     There are no comments for ScannerCommands in the schema.
        /// </summary>
        [System.Xml.Serialization.SoapIgnore()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerCommands_Scanner", "Command")]
        [System.Xml.Serialization.XmlIgnore()]
        public System.Data.Objects.DataClasses.EntityCollection<Command> ScannerCommands
        {
            get
            {
                // The relationship manager returns the related Command collection for
                // FK_ScannerCommands_Scanner; it holds rows only after Load, which is why
                // LoadCommands checks IsLoaded first.
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<Command>("ObnoLix.FK_ScannerCommands_Scanner", "Command");
            }
            set
            {
                // A null assignment is ignored and leaves the current related collection in place;
                // only a non-null collection is handed to InitializeRelatedCollection. The other
                // collection setters below follow the same rule.
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<Command>("ObnoLix.FK_ScannerCommands_Scanner", "Command", value);
                }
            }
        }

        // 
        // There are no comments for ScannerLicense in the schema.
        // 
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Scanner_ScannerLicense", "ScannerLicense")]
        [System.Xml.Serialization.XmlIgnore()]
        [System.Xml.Serialization.SoapIgnore()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScannerLicense ScannerLicense
        {
            get
            {
                // Returns the Value of the license reference. It stays null until the reference is
                // loaded or assigned, which is why AddCommandToDb loads ScannerLicenseReference
                // before reading ScannerHWID.
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ScannerLicense>("ObnoLix.FK_Scanner_ScannerLicense", "ScannerLicense").Value;
            }
            set
            {
                ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ScannerLicense>("ObnoLix.FK_Scanner_ScannerLicense", "ScannerLicense").Value = value;
            }
        }

        /// <summary>
        ///     There are no comments for ScannerLicense in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.ComponentModel.Browsable(false)]
        public System.Data.Objects.DataClasses.EntityReference<ScannerLicense> ScannerLicenseReference
        {
            get
            {
                // Exposes the EntityReference itself so callers can load or inspect the license
                // link; Browsable(false) keeps it out of property grids.
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ScannerLicense>("ObnoLix.FK_Scanner_ScannerLicense", "ScannerLicense");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<ScannerLicense>("ObnoLix.FK_Scanner_ScannerLicense", "ScannerLicense", value);
                }
            }
        }

        /// <summary>
        ///     There are no comments for ScannerPorts in the schema.
        /// </summary>
        [System.Xml.Serialization.SoapIgnore()]
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerPort_Scanner", "ScannerPort")]
        public System.Data.Objects.DataClasses.EntityCollection<ScannerPort> ScannerPorts
        {
            get
            {
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<ScannerPort>("ObnoLix.FK_ScannerPort_Scanner", "ScannerPort");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<ScannerPort>("ObnoLix.FK_ScannerPort_Scanner", "ScannerPort", value);
                }
            }
        }

        // 
        // There are no comments for WorkOrders in the schema.
        // 
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_Scanner", "WorkOrder")]
        [System.Xml.Serialization.XmlIgnore()]
        [System.Xml.Serialization.SoapIgnore()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Data.Objects.DataClasses.EntityCollection<WorkOrder> WorkOrders
        {
            get
            {
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_Scanner", "WorkOrder");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_Scanner", "WorkOrder", value);
                }
            }
        }

        /// <summary>
        ///     There are no comments for TempReports in the schema.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_TempReport_Scanner", "TempReport")]
        [System.Xml.Serialization.XmlIgnore()]
        [System.Xml.Serialization.SoapIgnore()]
        public System.Data.Objects.DataClasses.EntityCollection<TempReport> TempReports
        {
            get
            {
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<TempReport>("ObnoLix.FK_TempReport_Scanner", "TempReport");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<TempReport>("ObnoLix.FK_TempReport_Scanner", "TempReport", value);
                }
            }
        }

        /// <summary>
        ///     There are no comments for PatchCords in the schema.
        /// </summary>
        [System.Xml.Serialization.SoapIgnore()]
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_PatchCord_Scanner", "PatchCord")]
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public System.Data.Objects.DataClasses.EntityCollection<PatchCord> PatchCords
        {
            get
            {
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_Scanner", "PatchCord");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<PatchCord>("ObnoLix.FK_PatchCord_Scanner", "PatchCord", value);
                }
            }
        }

        /// <summary>
        ///     There are no comments for Alarms in the schema.
        /// </summary>
        [System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_Scanner", "Alarm")]
        [System.Xml.Serialization.XmlIgnore()]
        [System.Xml.Serialization.SoapIgnore()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Data.Objects.DataClasses.EntityCollection<Alarm> Alarms_1
        {
            get
            {
                // Collection of Alarm rows reached through the FK_Alarm_Scanner relationship.
                return ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Scanner", "Alarm");
            }
            set
            {
                if ((value != null))
                {
                    ((System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_Scanner", "Alarm", value);
                }
            }
        }

        /// <summary>
        /// Time of the last contact, held only in memory. Having neither an EDM attribute nor
        /// DataMember, it is not mapped and not serialized. CheckState measures its timeout from
        /// this value, and Init resets it to the current time.
        /// </summary>
        public System.DateTime LastComm
        {
            get
            {
                return m_lastComm;
            }
            set
            {
                m_lastComm = value;
            }
        }
        private System.DateTime m_lastComm;

        /// <summary>
        /// Serialized but not mapped, and starts as Off. Assigning this property directly skips
        /// SetScannerState, so no alarm is raised, PreviousNewInstall is not updated and no image
        /// is cleared.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public ObnoLix.ScannerState State
        {
            get
            {
                return m_state;
            }
            set
            {
                m_state = value;
            }
        }
        private ObnoLix.ScannerState m_state = ObnoLix.ScannerState.Off;

        /// <summary>
        /// Maintained by SetScannerState. It becomes true when the scanner drops to Off from
        /// NewInstallation or QuickNewInstallation, and false when it returns in any other non-Off
        /// state. While it is true, going back to NewInstallation does not clear the scanner image
        /// again.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool PreviousNewInstall
        {
            get
            {
                return m_isPreviousNewInstall;
            }
            set
            {
                m_isPreviousNewInstall = value;
            }
        }
        private bool m_isPreviousNewInstall;

        /// <summary>
        /// Serialized, unmapped estimate that starts at -1 and is replaced by SetEstTime or by
        /// SetScannerParams when a different value is reported.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int EstScanTime
        {
            get
            {
                return m_estScanTime;
            }
            set
            {
                m_estScanTime = value;
            }
        }
        private int m_estScanTime = -1;

        /// <summary>
        /// In-memory string with no mapping and no DataMember, so it is neither stored nor
        /// serialized.
        /// </summary>
        public string Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
            }
        }
        private string m_key;

        /// <summary>
        /// Commands queued but not yet acknowledged as received. A Received acknowledgement moves
        /// an entry to m_sentCommands, and ResendCommands places sent entries back at the front of
        /// this list.
        /// </summary>
        private System.Collections.Generic.List<ScannerCommand> m_waitingCommands = new System.Collections.Generic.List<ObnoLix.ScannerCommand>();
        /// <summary>
        /// Commands the scanner acknowledged as received whose outcome is still open. An Invalid,
        /// Failed or Succeeded acknowledgement removes them.
        /// </summary>
        private System.Collections.Generic.List<ScannerCommand> m_sentCommands = new System.Collections.Generic.List<ObnoLix.ScannerCommand>();
        /// <summary>
        /// Held for writing around each attach, save and detach of this entity in the setter
        /// methods. The two command lists are not guarded by this lock.
        /// </summary>
        private System.Threading.ReaderWriterLock m_locker = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// Parameterless constructor, which Entity Framework needs when it materializes Scanner
        /// rows.
        /// </summary>
        public Scanner()
        {
        }

        /// <summary>
        /// Rebuilds the runtime state. Instances created by DataContract deserialization skip
        /// constructors and field initializers, so their lists and lock would otherwise be null.
        /// Setting LastComm to now starts the CheckState timeout from this call.
        /// </summary>
        public void Init()
        {
            m_waitingCommands = new System.Collections.Generic.List<ObnoLix.ScannerCommand>();
            m_sentCommands = new System.Collections.Generic.List<ObnoLix.ScannerCommand>();
            m_locker = new System.Threading.ReaderWriterLock();
            m_lastComm = System.DateTime.Now;
        }

        /// <summary>
        /// Loads the license relation through WebEntities.LoadReference so ScannerLicense returns
        /// the related row.
        /// </summary>
        internal void LoadLicense(WebEntities context)
        {
            WebEntities.LoadReference(ScannerLicenseReference);
        }

        /// <summary>
        /// Load current scanner's commands 
        /// </summary>
        internal void LoadCommands()
        {
            // Loads the relation only once. Each row with XML is then deserialized and sorted by
            // Status: Waiting rows go to the waiting list, Sent rows to the sent list, and rows
            // with any other status or null XML are skipped. Entries are appended to whatever the
            // lists hold, so a second call on the same lists adds every command twice.
            if (!ScannerCommands.IsLoaded)
                ScannerCommands.Load();

            foreach (var dbCommand in ScannerCommands)
            {
                if (dbCommand.CommandXml != null)
                {
                    // The command object is rebuilt from the stored XML, not from the row's other
                    // columns.
                    ScannerCommand scannerCommand = dbCommand.DeserializeCommand(dbCommand.CommandXml);
                   
                    if (dbCommand.Status == (int)ObnoLix.Status.Waiting && dbCommand.Status != null)
                        m_waitingCommands.Add(scannerCommand);

                    if (dbCommand.Status == (int)ObnoLix.Status.Sent && dbCommand.Status != null)
                        m_sentCommands.Add(scannerCommand);
                }
            }
        }

        /// <summary>
        /// Add command to db 
        /// </summary>
        /// <param name="command">Command to send to the scanner</param>
        /// <param name="context">Web Entities context</param>
        internal string AddCommandToDb(ScannerCommand command, WebEntities context)
        {
            // The license has to be loaded here because its ScannerHWID, cast to Int16, seeds the
            // generated command identifier.
            WebEntities.LoadReference(ScannerLicenseReference);
            command.GenerateID((Int16)ScannerLicense.ScannerHWID);
            Command dbCommand = new Command();
            // The generated identifier is stored as the row's TimeStamp. The XML two lines below
            // is serialized before the prefix is added, so the stored XML also carries this
            // unprefixed identifier.
            dbCommand.TimeStamp = command.m_commandID;
            dbCommand.Status = (int)ObnoLix.Status.Waiting;
            dbCommand.Scanner = this;
            dbCommand.CommandType = command.GetType().Name;
            dbCommand.CommandXml = Command.SerializeCommand(command);
            context.AddToCommands(dbCommand);
            // SaveChanges has to run before the next line, because dbCommand.ID is read from the
            // saved row.
            context.SaveChanges();
            // The final identifier is the row ID, an underscore and the generated part, for
            // example a row ID of 42 gives "42_" followed by the generated part. Lookups elsewhere
            // split such an identifier with Command.GetId and Command.GetTimeStamp and compare the
            // pieces with ID and TimeStamp.
            command.m_commandID = dbCommand.ID + "_" + command.m_commandID;
            
            return command.m_commandID;
        }

        /// <summary>
        /// Queues the command in memory only. No Command row is written here, unlike
        /// AddCommandToDb.
        /// </summary>
        internal void AddCommand(ScannerCommand command)
        {
            this.m_waitingCommands.Add(command);
        }

        /// <summary>
        /// Return all commands waiting to ble sent
        /// </summary>
        /// <returns></returns>
        internal List<ScannerCommand> GetWaitingCommands()
        {
            // Returns the live list, not a copy, so a caller that adds or removes items changes
            // this scanner's queue directly.
            return m_waitingCommands;
        }

        internal int AreCommandsWaiting()
        {
            // Returns the number of queued commands rather than a flag; zero means nothing is
            // waiting.
            return m_waitingCommands.Count();
        }

        internal int ResendCommands()
        {
            // Puts every unfinished command back in the waiting state, both in memory and in the
            // database, and returns how many are then waiting.
            int ret;
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                int recieved = (int)ObnoLix.Status.Received;
                // Finds this scanner's rows in Received state. These are the commands the device
                // had confirmed receiving.
                var dbCommands = from s in context.Commands
                                 where s.Scanner.EquipID == EquipID &&
                                 s.Status == recieved
                                 select s;
                foreach (var c in dbCommands)
                {
                    // A Received row is re-queued from its XML only when no sent entry has the
                    // same row ID and timestamp, so commands already held in m_sentCommands are
                    // not added twice.
                    if (!m_sentCommands.Any(sc => Command.GetId(sc.m_commandID) == c.ID &&
                                                  Command.GetTimeStamp(sc.m_commandID) == c.TimeStamp))
                        m_waitingCommands.Add(c.DeserializeCommand(c.CommandXml));
                }
                // Sent commands are inserted ahead of everything else so they are first in line
                // again. Example: sent [A], waiting [B] and a Received row C with no sent match
                // give waiting [A, B, C] and an empty sent list.
                m_waitingCommands.InsertRange(0, m_sentCommands);
                m_sentCommands.Clear();
                int sent = (int)ObnoLix.Status.Sent;
                // Every Sent or Received row of this scanner is reset to Waiting so the database
                // matches the lists. In the example above, A and C change status and the method
                // returns 3.
                var dbCommands2 = from s in context.Commands
                                  where s.Scanner.EquipID == EquipID &&
                  (s.Status == sent || s.Status == recieved)
                                  select s;
                foreach (var c in dbCommands2)
                {
                    c.Status = (int)ObnoLix.Status.Waiting;
                }
                context.SaveChanges();
                ret = AreCommandsWaiting();
            }
            return ret;
        }

        internal void CommandAck(string commandID, Status status)
        {
            // Applies one acknowledgement from the scanner. Received moves a command from waiting
            // to sent. Invalid, Failed and Succeeded take it out of sent, and then report the
            // failure or execute the command. The matching row's Status is updated afterwards.
            ScannerCommand command = null;
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                switch (status)
                {
                    case Status.Received:
                        // Received is only honoured for a command still in the waiting list; an
                        // identifier not found there leaves command null.
                        command = m_waitingCommands.Find(cmd => cmd.m_commandID == commandID);
                        if (command != null)
                        {
                            m_waitingCommands.Remove(command);
                            // The sent-list check keeps a repeated Received acknowledgement from
                            // adding the same identifier to m_sentCommands twice.
                            if (m_sentCommands.Find(cmd => cmd.m_commandID == commandID) == null)
                                m_sentCommands.Add(command);
                        }
                        break;
                    case Status.Invalid:
                    case Status.Failed:
                        // A failure is only handled for a command in the sent list. A command
                        // still waiting when a failure arrives is not found, and only the null log
                        // line below is written.
                        command = m_sentCommands.Find(cmd => cmd.m_commandID == commandID);
                        if (command != null)
                        {
                            m_sentCommands.Remove(command);
                            // A failed detach, an attach command whose m_isAttached is false, is
                            // still finished through CompleteDetach before the failure is
                            // reported.
                            if (command is ScannerPortAttachCommand &&
                                (command as ScannerPortAttachCommand).m_isAttached == false)
                            {
                                (command as ScannerPortAttachCommand).CompleteDetach(EquipID);
                            }
                            // The readable message from GetOperationMessage is passed to the
                            // notification manager together with this scanner's EquipID.
                            string errorMessage = GetOperationMessage(command);
                            NotifyManager.Instance.RaiseScannerOperationFailed(EquipID, errorMessage);
                        }
                        break;
                    case Status.Succeeded:
                        // On success the command leaves the sent list and only then runs Execute
                        // against this scanner's EquipID.
                        command = m_sentCommands.Find(cmd => cmd.m_commandID == commandID);
                        if (command != null)
                        {
                            m_sentCommands.Remove(command);
                            command.Execute(EquipID);
                        }
                        break;
                }

                // Only a command found in the expected list updates the database. Its identifier
                // is split into row ID and timestamp, the matching row, if any, gets the
                // acknowledged status, and a warning-level log line records the transition.
                // Statuses outside the switch and unknown identifiers only produce the null log
                // line.
                if (command != null)
                {
                    int id = Command.GetId(commandID);
                    string timeStamp = Command.GetTimeStamp(commandID);
                    Command dbCommand=null;
                    dbCommand = context.Commands.FirstOrDefault(cmd => (cmd.ID == id && cmd.TimeStamp == timeStamp));
                    if (dbCommand != null) 
                    {
                        dbCommand.Status = (int)status;
                        context.SaveChanges();
                    }
                    LogManager.AddLog(Category.General, LogCategory.Scanner, String.Format("Command {0}: {1}",
                        command.m_commandID, status), null, System.Diagnostics.TraceEventType.Warning);
                }
                else
                {
                    LogManager.AddLog(Category.General, LogCategory.Scanner, String.Format("Command {0} is null (status {1})",
                        commandID, status), null, System.Diagnostics.TraceEventType.Warning);
                }
            }
        }

/// <summary>
/// Get e human readable message of the current failed command
/// </summary>
/// <param name="command">The comand returned to PMT</param>
/// <returns>Human readbale message of the command</returns>
        private string GetOperationMessage(ScannerCommand command)
        {
            // Tests the command's runtime type branch by branch and uses the first match. Each
            // message starts with "Scanner" and EquipName, continues with the operation and
            // usually the port type plus number, and ends with "failed". A type that matches no
            // branch gets the initial empty message.
            string message = "";
            if (command is ScannerPortAttachCommand)
            {
                ScannerPortAttachCommand cmd = command as ScannerPortAttachCommand;
                // The m_isAttached flag selects the attach or detach wording; the port appears as
                // the port type name followed directly by the number, for example the type name
                // then 3.
                message = "Scanner " + EquipName + 
                          (cmd.m_isAttached ? ": attach port " : ": disattach port ") + 
                          cmd.m_scannerPortType.ToString() + cmd.m_number + 
                          " failed";
            }
            else if (command is ScannerPortActivateCommand)
            {
                ScannerPortActivateCommand cmd = command as ScannerPortActivateCommand;
                message = "Scanner " + EquipName +
                          (cmd.m_isActive ? ": activate port " : ": deactivate port ") +
                          cmd.m_scannerPortType.ToString() + cmd.m_number +
                          " failed";

            }
            else if (command is ScannerPortScanCommand)
            {
                ScannerPortScanCommand cmd = command as ScannerPortScanCommand;
                // The word "remove" is added only when m_isEnabled is false; an enabled scan
                // command yields the plain work order wording.
                message = "Scanner " + EquipName + ":" + (!cmd.m_isEnabled ? " remove" : "") + " scanner port work order " +
                          cmd.m_scannerPortType.ToString() + cmd.m_number + " failed";
            }
            else if (command is SetPortLedCommand)
            {
                SetPortLedCommand cmd = command as SetPortLedCommand;
                // The LED state is shown as On when m_ledState is true and Off otherwise.
                message = "Scanner " + EquipName + ": set panel port led " +
                          cmd.m_scannerPortType.ToString() + cmd.m_panelPortNum + " to " +
                          (cmd.m_ledState == true? " On " : " Off ")+ 
                          " failed";
            }
            else if (command is PortPoeModeCommand)
            {
                PortPoeModeCommand cmd = command as PortPoeModeCommand;
                // The PoE mode is shown through the enum's ToString, so the message carries the
                // mode's name rather than its number.
                message = "Scanner " + EquipName + ": set port PoE mode " +
                          cmd.m_scannerPortType.ToString() + cmd.m_panelPortNum + " to " + 
                          cmd.m_mode.ToString() + 
                          " failed";
            }
            else if (command is MovePanelCommand)
            {
                MovePanelCommand cmd = command as MovePanelCommand;
                // Both old and new positions are prefixed with the same port type, because a move
                // stays within one type.
                message = "Scanner " + EquipName + ": move panel from " +
                          cmd.m_scannerPortType.ToString() + cmd.m_oldPort + " to " + 
                          cmd.m_scannerPortType.ToString() + cmd.m_newPort + 
                          " failed";
            }
            else if (command is PanelScanCommand)
            {
                message = "Scanner " + EquipName + ": panel scan failed ";
            }
            else if (command is PatchCordScanCommand)
            {
                message = "Scanner " + EquipName + ": patch cord scan failed ";
            }
            else if (command is RescanScannerPatchCordsCommand)
            {
                message = "Scanner " + EquipName + ": rescan scanner patch cords failed ";
            }
            else if (command is DesignPatchCordCommand)
            {
                DesignPatchCordCommand cmd = command as DesignPatchCordCommand;
                // Patch cord messages name the panel ports on both sides, the PP side and then the
                // CC side, instead of scanner ports.
                message = "Scanner " + EquipName + 
                          (cmd.m_isDesigned ? ": add patch cord to design ":": remove patch cord from design ") + 
                          " PP panel port " + cmd.m_panelPpPort + 
                          " : CC panel port " + cmd.m_panelCcPort +
                          " failed";
            }
            else if (command is PatchCordWorkOrderCommand)
            {
                PatchCordWorkOrderCommand cmd = command as PatchCordWorkOrderCommand;
                // m_isConnect selects connect or disconnect, and the work order ID from m_id is
                // included.
                message = "Scanner " + EquipName + ": add " +
                          (cmd.m_isConnect ? " connect ": " disconnect ") + " work order " + cmd.m_id + 
                          " PP panel port " + cmd.m_panelPpPort +
                          " : CC panel port " + cmd.m_panelCcPort +
                          " failed";
            }
            else if (command is RemovePatchCordWorkOrderCommand)
            {
                RemovePatchCordWorkOrderCommand cmd = command as RemovePatchCordWorkOrderCommand;
                message = "Scanner " + EquipName + ": remove work order " + cmd.m_id + 
                          " failed";
            }
            else if (command is EnableOutletCommand)
            {
                EnableOutletCommand cmd = command as EnableOutletCommand;
                // m_isEnabled selects the enable or disable wording for the outlet port.
                message = "Scanner " + EquipName + 
                          (cmd.m_isEnabled ? ": enable ": ": disable ") + "outlet panel port " +
                          cmd.m_scannerPortType.ToString() + cmd.m_panelPortNum +
                          " failed";
            }
            else if (command is RescanOutletCommand)
            {
                RescanOutletCommand cmd = command as RescanOutletCommand;
                message = "Scanner " + EquipName + ":  rescan outlet panel port " +
                          cmd.m_scannerPortType.ToString() + cmd.m_panelPortNum +
                          " failed";
            }
            else if (command is EnablePortCommand)
            {
                EnablePortCommand cmd = command as EnablePortCommand;
                message = "Scanner " + EquipName +
                          (cmd.m_isEnabled ? ": enable ": ": disable ") + 
                          " panel port " + cmd.m_scannerPortType.ToString() + cmd.m_panelPortNum +
                          " failed";
            }
            else if (command is RescanPanelPatchCordsCommand)
            {
                RescanPanelPatchCordsCommand cmd = command as RescanPanelPatchCordsCommand;
                // The scanner name and the rescan text are joined without a separator here.
                message = "Scanner " + EquipName + 
                          "rescan panel patch cords " + cmd.m_scannerPortType.ToString() + cmd.m_number +
                          " failed";
            }
            return message;
        }
        

        /// <summary>
        /// Search and update the command number
        /// Search and update command number or properties in the stored command XML
        /// </summary>
        /// <param name="oldNum">Old command port number</param>
        /// <param name="newNum">New command port number</param>
        /// <param name="type">Command port type</param>
        internal void MoveScannerPortCommands(int oldNum, int newNum, ScannerPortType type)
        {
            // Rewrites port numbers inside waiting commands when a scanner port of the given type
            // is renumbered from oldNum to newNum. Each waiting command's stored XML is then
            // replaced with the updated serialization.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                Command command = null;
                foreach (ScannerCommand sc in m_waitingCommands)
                {
                    // The switch uses the immediate base type's name, so only classes that derive
                    // directly from ScannerPortCommand, PatchCordCommand or PanelPortCommand are
                    // matched; deeper subclasses and other commands are left unchanged.
                    switch (sc.GetType().BaseType.Name)
                    {
                        case "ScannerPortCommand":
                            ScannerPortCommand spCommand = sc as ScannerPortCommand;
                            if (spCommand.m_number == oldNum && spCommand.m_scannerPortType == type)
                            { 
                                // The cast to byte keeps only the low eight bits, so a newNum
                                // above 255 would not be stored as given.
                                spCommand.m_number = (byte)newNum;
                            }
                            break;
                        case "PatchCordCommand":
                            PatchCordCommand pcCommand = sc as PatchCordCommand;
                            // Patch cord commands hold a PP and a CC scanner port. A PP move
                            // updates only m_scannerPpPort, and any other type updates only
                            // m_scannerCcPort, with no separate type check.
                            if (type == ScannerPortType.PP)
                            {
                                if (pcCommand.m_scannerPpPort == oldNum)
                                {
                                    pcCommand.m_scannerPpPort = (byte)newNum;
                                }
                            }
                            else if (pcCommand.m_scannerCcPort == oldNum)
                            {
                                pcCommand.m_scannerCcPort = (byte)newNum;
                            }
                            break;
                        case "PanelPortCommand":
                            PanelPortCommand ppCommand = sc as PanelPortCommand;
                            if (ppCommand.m_scannerPortNum == oldNum && ppCommand.m_scannerPortType == type)
                            {
                                ppCommand.m_scannerPortNum = (byte) newNum;
                            }
                            break;
                    }
                    // The row lookup and rewrite run for every waiting command, changed or not,
                    // with one SaveChanges per command, so the stored XML always reflects the
                    // in-memory objects.
                    int id = Command.GetId(sc.m_commandID);
                    string timeStamp = Command.GetTimeStamp(sc.m_commandID);
                    command = context.Commands.FirstOrDefault(cmd => (cmd.ID == id && cmd.TimeStamp == timeStamp));
                    command.CommandXml = Command.SerializeCommand(sc);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Search and delete the given command if exists in waiting list and db
        /// </summary>
        /// <param name="portNum">command number of the command</param>
        /// <param name="portType">port type of the command</param>
        internal bool RemoveScannerPortScanCommand(int portNum, ScannerPortType portType)
        {
            // Locks on the list object itself. This only excludes other code that also locks
            // m_waitingCommands.
            lock (m_waitingCommands)
            {
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;

                    // Only ScannerPortScanCommand entries with the same number and port type
                    // match, and only the first match is removed.
                    foreach (ScannerCommand command in m_waitingCommands)
                    {
                        ScannerPortScanCommand spCommand = command as ScannerPortScanCommand;
                        if (spCommand != null &&
                            spCommand.m_number == portNum &&
                            spCommand.m_scannerPortType == portType)
                        {
                            int id = Command.GetId(command.m_commandID);
                            string timeStamp = Command.GetTimeStamp(command.m_commandID);
                            // Removing from the list inside the foreach is followed by a return,
                            // so the enumeration never continues over the changed list.
                            m_waitingCommands.Remove(command);
                            var dbCommand = context.Commands.FirstOrDefault(c => (c.ID == id && c.TimeStamp == timeStamp));
                            // A missing row is tolerated: the in-memory entry is still removed and
                            // the method still reports true.
                            if (dbCommand != null)
                            {
                                context.DeleteObject(dbCommand);
                                context.SaveChanges();
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Search and delete the given command if exists in waiting list and db
        /// </summary>
        internal bool RemovePatchCordWorkOrderCommand(int scannerPpPort, int scannerCcPort, int panelPpPort, int panelCcPort)
        {
            // Removes the first waiting patch cord work order command whose four port numbers all
            // match. Its database row, if one exists, is deleted first, then the list entry.
            // Returns false when nothing matches.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                foreach (ScannerCommand command in m_waitingCommands)
                {
                    PatchCordWorkOrderCommand pcCommand = command as PatchCordWorkOrderCommand;
                    if (pcCommand != null &&
                        pcCommand.m_scannerPpPort == scannerPpPort &&
                        pcCommand.m_scannerCcPort == scannerCcPort &&
                        pcCommand.m_panelPpPort == panelPpPort &&
                        pcCommand.m_panelCcPort == panelCcPort)
                    {
                        int id = Command.GetId(command.m_commandID);
                        string timeStamp = Command.GetTimeStamp(command.m_commandID);
                        var dbCommand = context.Commands.FirstOrDefault(c => (c.ID == id && c.TimeStamp == timeStamp));
                        if (dbCommand != null)
                        {
                            context.DeleteObject(dbCommand);
                            context.SaveChanges();
                        }
                        // As above, returning right after Remove keeps the foreach from reading
                        // the changed list.
                        m_waitingCommands.Remove(command);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Remove from waiting and sent commands the SetScannerStateCommand
        /// </summary>
        internal void RemoveSetScannerStateCommand()
        {
            // ToList takes a snapshot, so removing from m_waitingCommands while walking the OfType
            // query cannot invalidate the enumeration.
            List<SetScannerStateCommand> commands = m_waitingCommands.OfType<SetScannerStateCommand>().ToList();
            foreach (SetScannerStateCommand command in commands)
                m_waitingCommands.Remove(command as ScannerCommand);
            commands = m_sentCommands.OfType<SetScannerStateCommand>().ToList();
            foreach (SetScannerStateCommand command in commands)
                m_sentCommands.Remove(command as ScannerCommand);
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Rows are matched by CommandType text, the class name AddCommandToDb stores, so
                // this also deletes rows whose commands are not in either list.
                var dbCommands = from c in context.Commands
                                 where c.Scanner.EquipID == EquipID
                                 && c.CommandType == "SetScannerStateCommand"
                                 select c;
                foreach (var dbcommand in dbCommands)
                    context.DeleteObject(dbcommand);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Check if State is Off (Communication has failed)
        /// </summary>
        internal void CheckState()
        {
            // Example: with State On and LastComm 40 seconds ago, 40 exceeds 30 and the scanner is
            // switched Off. In NewInstallation the same 40 seconds stays under 50 and nothing
            // changes.
            TimeSpan diff = DateTime.Now - LastComm;
            int maxTime = -1;
            // An Off scanner is left alone, so no repeated Off transition or alarm comes from
            // here.
            if (State != ObnoLix.ScannerState.Off)
            {
                maxTime = COMM_FAIL;
                if (State == ObnoLix.ScannerState.NewInstallation)
                    maxTime = COMM_FAIL_NEW_INSTALL;
                if (diff.TotalSeconds > maxTime)
                { 
                    // The current HW, FW, SW and EstScanTime are passed back unchanged, so only
                    // the state differs and only the state handling and save run.
                    SetScannerParams(ScannerState.Off, HW, FW, SW, EstScanTime);
                }
            }
        }

        /// <summary>
        /// Set Scanner State
        /// </summary>
        internal void SetScannerState(ScannerState state)
        {
            // Applies the configured culture to the calling thread before any message text is
            // produced.
            ConfigurationManager.Instance.SetCulture(System.Threading.Thread.CurrentThread);
            // Leaving Off raises a restore alarm and a debug line only when Global.AllowAlarms is
            // set, while entering Off raises an alarm in every case. A transition between two
            // non-Off states raises nothing.
            if (m_state == ScannerState.Off && state != ScannerState.Off && Global.AllowAlarms)
            {
                CommonServersLib.LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, DateTime.Now.ToString() +
                    " Scanner " + EquipID + " communication restored");
                NotifyManager.Instance.RaiseScannerAlarm(EquipID, state);
            }
            else if (m_state != ScannerState.Off && state == ScannerState.Off)
            {
                NotifyManager.Instance.RaiseScannerAlarm(EquipID, state);
            }
            // Remembers that an installation was interrupted by a loss of communication. Any later
            // non-Off state other than the two installation states clears the flag.
            if ((m_state == ScannerState.NewInstallation || m_state == ScannerState.QuickNewInstallation) &&
                state == ScannerState.Off)
            {
                PreviousNewInstall = true;
            }
            else if (state != ScannerState.Off && (state != ScannerState.NewInstallation && state != ScannerState.QuickNewInstallation))
            {
                PreviousNewInstall = false;
            }

            m_state = state;

            // Example: NewInstallation, then Off, then NewInstallation again keeps
            // PreviousNewInstall true, so the second entry does not clear the image.
            // QuickNewInstallation clears it every time, whatever the flag says.
            if ((!PreviousNewInstall && state == ScannerState.NewInstallation) ||
                state == ScannerState.QuickNewInstallation)
            {
                ClearScannerImage(true);
            }
        }

        /// <summary>
        /// Set last communication time
        /// </summary>
        /// <param name="commTime"></param>
        internal void SetLastComm(DateTime commTime)
        {
            // Stores the time without validation; a time in the future makes the difference in
            // CheckState negative, so no timeout occurs until it passes.
            m_lastComm = commTime;
        }

        /// <summary>
        /// Set estimated time
        /// </summary>
        /// <param name="estTime"></param>
        internal void SetEstTime(int estTime)
        {
            // Stores the estimate in memory only; SetScannerParams is what persists a change
            // alongside other values.
            m_estScanTime = estTime;
        }

        internal void SetConnectType(ConnectType connectType)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Attach, change, save and detach run under the write lock so two writers never
                // try to attach the same instance at once.
                using (var locker = new ObnoLix.Locker(m_locker, LockerType.Write))
                {
                    // The entity is attached before the property is set, so the change tracker
                    // sees the new value as a modification to save.
                    context.Attach(this);
                    // The connection type is stored as its numeric value, cast to byte and widened
                    // into the int column.
                    this.Architecture = (byte)connectType;
                    ObnoLix.ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                    context.SaveChanges();
                    // Detaching after the save frees this instance for the next context, because
                    // one entity object cannot be attached to two contexts.
                    context.Detach(this);
                }
            }
        }

        internal void SetMac(string mac)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                using (var locker = new ObnoLix.Locker(m_locker, LockerType.Write))
                {
                    context.Attach(this);
                    Mac = mac;
                    ObnoLix.ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                    context.SaveChanges();
                    context.Detach(this);
                }
            }
        }

        internal void SetIP(string ip)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // An unchanged IP skips the lock, the save and the change notification entirely.
                if (IP != ip)
                {
                    using (var locker = new ObnoLix.Locker(m_locker, LockerType.Write))
                    {
                        context.Attach(this);
                        IP = ip;
                        ObnoLix.ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                        context.SaveChanges();
                        context.Detach(this);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the scanner with new state and params after connected
        /// </summary>
        /// <param name="state">scanner state</param>
        /// <param name="scannerHW">scanner hardware version</param>
        /// <param name="scannerFW">scanner firmware version</param>
        internal void SetScannerParams(ScannerState state, int scannerHW, int scannerFW, int scannerSW, int estTime)
        {
            // Applies a reported state, version set and scan estimate. It saves and registers a
            // change only when at least one of them differs.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                try
                {
                    using (var locker = new ObnoLix.Locker(m_locker, LockerType.Write))
                    {
                        context.Attach(this);
                        bool changed = false;
                        // HW, FW and SW are written together whenever any one differs.
                        if (HW != scannerHW || FW != scannerFW || SW != scannerSW)
                        {
                            HW = scannerHW;
                            FW = scannerFW;
                            SW = scannerSW;
                            changed = true;
                        }
                        if (m_state != state)
                        {
                            // SetScannerState may raise alarms and may call ClearScannerImage,
                            // which opens its own context; all of that happens while this write
                            // lock is held and this entity is attached.
                            SetScannerState(state);
                            changed = true;
                        }
                        if (m_estScanTime != estTime)
                        {
                            SetEstTime(estTime);
                            changed = true;
                        }
                        // If nothing changed, no save and no change notification happen, but the
                        // entity is still detached below.
                        if (changed)
                        {
                            ObnoLix.ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
                            context.SaveChanges();
                        }
                        context.Detach(this);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // Only InvalidOperationException is caught and written to the debug log; any
                    // other exception leaves the method.
                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                }
            }
        }

/// <summary>
/// Initiliaze the scanner
/// </summary>
/// <param name="isNewInstall">Is the scanner was just being installed</param>
        internal void ClearScannerImage(bool isNewInstall)
        {
            // Wipes this scanner's stored image. It clears auto-detected ports, temporary reports,
            // work orders, patch cords, panel LEDs and panel state, commands and alarms. When
            // isNewInstall is false, attached panels are detached. When it is true, the ports are
            // reset to defaults and detach commands are queued through the license site.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                var panelEquipIDs = new List<int>();
                // BasePanel is included so each port's panel is fetched in the same query; the
                // list is materialized before related data is deleted below.
                List<ScannerPort> ports = context.ScannerPorts.Include("BasePanel").Where(sp => sp.Scanner.EquipID == EquipID).ToList();
                ObnoLix.Managers.AutoDetectionManager.Instance.RemovePorts(EquipID);
                ClearTempReports();
                ObnoLix.WorkOrdersManager.Instance.DeleteAll(EquipID);
                PortConnectionManager.DeleteAllPatchCords(EquipID);
                foreach (ScannerPort scannerport in ports)
                {
                    scannerport.LedStatus = false;
                    WebEntities.LoadReference(scannerport.BasePanelReference);
                    if (scannerport.BasePanel != null)
                    {
                        var smartPanel = scannerport.BasePanel as SmartPanel;
                        if (smartPanel != null)
                        {
                            smartPanel.ClearPanelLeds();
                            panelEquipIDs.Add(scannerport.BasePanel.EquipID);
                            // Outside a new installation the panel is detached from the port;
                            // during one the panel is only marked as updated, because the port
                            // fields are reset further down.
                            if (!isNewInstall)
                            {
                                scannerport.DisattachPanel(false, context);
                            }
                            else
                            {
                                ChangeMonitor.Instance.SetChange(context, smartPanel, ChangeStatus.Update);
                            }
                        }

                        // The ContactPanel test is separate from the SmartPanel one, so either
                        // kind of panel is handled by its own branch.
                        var contactPanel = scannerport.BasePanel as ContactPanel;
                        if (contactPanel != null)
                        {
                            contactPanel.ClearContactPanelLeds();                            
                            panelEquipIDs.Add(scannerport.BasePanel.EquipID);
                            if (!isNewInstall)
                            {
                                scannerport.DisattachContactPanel(false, context);
                            }
                            else
                            {
                                // During a new installation every contact panel port that has an
                                // attached front port is marked as updated, together with that
                                // attached port.
                                contactPanel.Ports.Load();
                                foreach(ContactPanelPort port in contactPanel.Ports)
                                {
                                    Port p = port.GetAttachedPort(Port.Side.Front, false);
                                    if (p != null)
                                    {
                                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                                        ChangeMonitor.Instance.SetChange(context, p, ChangeStatus.Update);
                                    }
                                }
                                ChangeMonitor.Instance.SetChange(context, contactPanel, ChangeStatus.Update);
                            }
                        }
                    }
                    // A detach command is sent only for ports that report a panel hardware ID
                    // above zero, and never during a new installation.
                    if (scannerport.PanelHWID > 0 && !isNewInstall)
                    {
                        scannerport.SendDisattachCommand();
                    }
                }
                // The collected panel IDs drive the bulk clean-up of software port links, scanned
                // connections and channel states for every affected panel.
                SmartPanel.ClearAttachedSwPorts(panelEquipIDs);
                BasePanel.ClearScannedConnections(panelEquipIDs);
                SmartPanel.ClearChannelStates(panelEquipIDs);
                // ClearCommands empties both command lists and deletes every Command row of this
                // scanner through its own context.
                ClearCommands();
                context.SaveChanges();
                // Resets every port to an unattached, inactive, disconnected state with zeroed
                // panel data. PanelVersion and BoxType get the same values AddPorts gives new
                // ports.
                if (isNewInstall)
                {
                    foreach (var port in ports)
                    {
                        // The old panel is kept before the link is cleared, so it can still be
                        // marked as updated and its port count read.
                        var oldPanel = port.BasePanel;
                        port.BasePanel = null;
                        port.IsActive = false;
                        port.IsAttached = false;
                        port.IsConnected = false;
                        port.PanelFW = 0;
                        port.PanelHW = 0;
                        port.PanelHWID = 0;
                        port.PanelHWType = 0;
                        port.PanelVersion = 6;
                        port.PanelNumOfPort = 0;
                        port.BoxType = 8;
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                        int oldPanelNumOfPorts = 0;
                        if (oldPanel != null)
                        {
                            ChangeMonitor.Instance.SetChange(context, oldPanel, ChangeStatus.Update);
                            oldPanelNumOfPorts = oldPanel.NumOfPorts;
                        }
                        if (oldPanel != null)
                        {
                            // The detach command is built after the reset, so it carries the reset
                            // panel values together with the old panel's port count. It goes to
                            // the license site instead of this scanner's queue.
                            var command = new ScannerPortAttachCommand(
                            port.PortNum, (ScannerPortType)port.Type, false, (ConnectType)Architecture, this, oldPanelNumOfPorts,
                            (PanelHWType)port.PanelHWType.Value, (BoxType)port.BoxType, (PanelVersion)port.PanelVersion.Value);
                            command.AddToLicenseSite((EquipmentType)oldPanel.EquipType);
                        }
                    }
                }
                // Alarms are deleted last, after the image is cleared, and the final SaveChanges
                // stores the port resets.
                NotifyManager.DeleteAlarms(EquipID);
                context.SaveChanges();
            }
        }
        /// <summary>
        /// Clear all commands from BD
        /// </summary>
        internal void ClearCommands()
        {
            // The in-memory lists are emptied first, then every Command row of this scanner is
            // deleted in one save.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                m_waitingCommands.Clear();
                m_sentCommands.Clear();
                var dbCommands = from c in context.Commands
                                 where c.Scanner.EquipID == EquipID
                                 select c;
                foreach (Command command in dbCommands)
                    context.DeleteObject(command);
                context.SaveChanges();
            }
        }

        internal void ClearTempReports()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Temporary reports are matched through their scanner port, so reports of any port
                // of this scanner are deleted.
                var tempReports = from tp in context.TempReports
                                 where tp.ScannerPort.Scanner.EquipID == EquipID 
                                 select tp;
                foreach (var tr in tempReports)
                    context.DeleteObject(tr);
                context.SaveChanges();
            }
        }

        internal override void AddPorts(WebEntities context)
        {
            // Creates NumOfPorts / 2 PP ports and then the same number of CC ports, each numbered
            // from 1. For example, 8 gives PP 1 to 4 and CC 1 to 4. Integer division means an odd
            // count such as 9 also gives four of each.
            ScannerPortType type = ScannerPortType.PP;
            for (int j = 0; j <= 1; j++)
            {
                for (int i = 1; i <= NumOfPorts / 2; i++)
                {
                    ScannerPort port = new ScannerPort();
                    port.PortNum = i;
                    port.Type = (int)type;
                    port.Scanner = this;
                    port.PanelFW = 0;
                    port.PanelHW = 0;
                    port.PanelHWID = 0;
                    port.PanelVersion = 6;
                    port.PanelHWType = 0;
                    port.BoxType = 8;
                    // Each port is saved as soon as it is added, one SaveChanges per port.
                    context.AddToScannerPorts(port);
                    context.SaveChanges();
                }
                type = ScannerPortType.CC;
            }
            // There is always one LAN port
            LanPort lport = new LanPort();
            // Exactly one LAN port, numbered 1 and marked compatible, is added to every scanner
            // after the scanner ports.
            lport.PortNum = 1;
            lport.RackEquipment = this;
            lport.IsCompatible = true;
            context.AddToPorts(lport);
            context.SaveChanges();
        }

        /// <summary>
        /// Check if panel that was detached from some scanner port and attached
        /// to other would be moved automatically to the new scanner port
        /// In this case the command MovePanelCommad would be prepared for the
        /// scanner
        /// </summary>
        /// <param name="portNum"></param>
        /// <param name="portType"></param>
        /// <param name="paneHwlId"></param>
        /// <param name="fw"></param>
        /// <param name="hw"></param>
        /// <returns></returns>
        internal bool CheckPanelMove(int portNum, int portType, int paneHwlId, int fw, int hw)
        {
            // Detects a panel that reappeared on another port of this scanner. It looks for a
            // different port of the same type that still holds a panel, is not connected, and
            // reports the same panel hardware ID, HW and FW. If found, a MovePanelCommand is
            // queued and true is returned.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                ScannerPort port = context.ScannerPorts.FirstOrDefault(sp =>
                                                                        sp.PortNum != portNum &&
                                                                        sp.Type == portType &&
                                                                        sp.PanelHWID == paneHwlId &&
                                                                        sp.IsConnected == false &&
                                                                        sp.BasePanel != null &&
                                                                        sp.PanelHW == hw &&
                                                                        sp.PanelFW == fw &&
                                                                        sp.Scanner.EquipID == EquipID);
                if (port != null)
                {
                    // The command is built with the reporting port number first and the matched
                    // port's number second, and it is queued through ScannerManager using this
                    // scanner's EquipID.
                    MovePanelCommand command = new MovePanelCommand(portNum, port.PortNum, (ScannerPortType)portType);
                    ScannerManager.Instance.AddCommand(command, EquipID);
                    return true;
                }
            }
            return false;
        }

        internal List<ScannerPort> GetPorts()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // ToList materializes the ports before the wrapper disposes the context, so the
                // returned list can be used after the call.
                return context.ScannerPorts.Where(sp => sp.Scanner.EquipID == EquipID).ToList();
            }
        }

        internal void SetLedsToOff()
        {
            // The ports relation is loaded once. After that, only the first port found with
            // LedStatus true is sent an off command, so each call turns off at most one LED.
            if (!ScannerPorts.IsLoaded)
            {
                ScannerPorts.Load();
            }
            ScannerPort port = ScannerPorts.FirstOrDefault(p => p.LedStatus == true);
            if (port != null)
                port.SendLedCommand(false);
        }

        internal string GetScannerTrapDetails()
        {
            // Joins the equipment name and IP with a comma; a null IP gives the name followed by a
            // comma and a space.
            return EquipName + ", " + IP;
        }
    }
}
