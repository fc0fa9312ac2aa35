/*
 * Defines the Alarm entity of the ObnoLix model and adds helpers that turn an alarm into trap text
 * and into a trap client filter. Every write to a mapped scalar property goes through
 * ReportPropertyChanging and ReportPropertyChanged, so the object context can track it. The
 * navigation properties read and write related entities through the relationship manager under
 * named FK associations. The hand-written section adds a creation timestamp, a lookup by key and
 * two methods that branch on CategoryID cast to AlarmsCategory. GetAlarmObjectTrapDetails asks one
 * related entity for its trap text. BuildFilter loads related entities as needed and fills a
 * TrapClientFilter, logging any exception and returning what it had built so far.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Caching;
using System.Xml.Serialization;
using ObnoLix;
using CommonServersLib;
using ObnoLix.Resources;
using ObnoLix.Discovery;

namespace ObnoLix
{
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Alarm")]
    [Serializable]
    [DataContract(IsReference = true)]
    public partial class Alarm : EntityObject
        {

            #region Factory Method

            /// <summary>
            /// Create a new Alarm object.
            /// </summary>
            /// <param name="alarmID">Initial value of the AlarmID property.</param>
            /// <param name="date">Initial value of the Date property.</param>
            /// <param name="status">Initial value of the Status property.</param>
            public static Alarm CreateAlarm(global::System.Int32 alarmID, global::System.DateTime date, global::System.Int32 status)
            {
                // Sets only the three non-nullable mapped properties. The parameterless
                // constructor runs first, so Timestamp already holds the current UTC time before
                // these assignments. Each initializer assignment goes through its property setter
                // and raises the change notifications. Nullable scalars and all relationships stay
                // unset, so the trap helpers below find no category or related entity on an alarm
                // built only this way.
                return new Alarm
                {
                    AlarmID = alarmID,
                    Date = date,
                    Status = status
                };
            }

            #endregion
            #region Primitive Properties
            /// <summary>
            /// Backing field for Timestamp, filled by the constructor. It has no EDM mapping, so
            /// assigning it raises no change notification and the context does not track it; it
            /// exists only on the object and in serialized data.
            /// </summary>
            private System.DateTime m_timestamp;
            
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
            [DataMember]
            public global::System.Int32 AlarmID
            {
                get
                {
                    return _AlarmID;
                }
                // Only the key property compares before writing, so assigning the value it already
                // holds does nothing at all. Every other setter below runs the full notification
                // sequence even when the new value equals the old one.
                set
                {
                    if (_AlarmID != value)
                    {
                        // The order is fixed: the partial OnXChanging hook and
                        // ReportPropertyChanging run before the field changes, then
                        // ReportPropertyChanged and OnXChanged run after it. Listeners and the
                        // change tracker therefore see the old value first and the new value
                        // second, and every mapped setter below follows the same pattern.
                        OnAlarmIDChanging(value);
                        ReportPropertyChanging("AlarmID");
                        _AlarmID = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("AlarmID");
                        OnAlarmIDChanged();
                    }
                }
            }
            private global::System.Int32 _AlarmID;
            /// <summary>
            /// A partial hook pair that another part of this partial class may implement to
            /// validate or react to AlarmID changes. If no part implements them, the compiler
            /// removes the calls, so they cost nothing.
            /// </summary>
            partial void OnAlarmIDChanging(global::System.Int32 value);
            partial void OnAlarmIDChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
            [DataMember]
            public global::System.DateTime Date
            {
                get
                {
                    return _Date;
                }
                set
                {
                    // Date is non-nullable and has no equality check, so assigning the same date
                    // again still raises both change notifications.
                    OnDateChanging(value);
                    ReportPropertyChanging("Date");
                    _Date = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Date");
                    OnDateChanged();
                }
            }
            private global::System.DateTime _Date;
            partial void OnDateChanging(global::System.DateTime value);
            partial void OnDateChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.String Details
            {
                get
                {
                    return _Details;
                }
                set
                {
                    OnDetailsChanging(value);
                    ReportPropertyChanging("Details");
                    // The second argument allows null, which matches IsNullable = true, so Details
                    // can be cleared. GetAlarmTrapDetails turns a null Details into an empty
                    // string.
                    _Details = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Details");
                    OnDetailsChanged();
                }
            }
            private global::System.String _Details;
            partial void OnDetailsChanging(global::System.String value);
            partial void OnDetailsChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.Nullable<global::System.DateTime> CompletionDate
            {
                get
                {
                    return _CompletionDate;
                }
                set
                {
                    OnCompletionDateChanging(value);
                    ReportPropertyChanging("CompletionDate");
                    // The nullable overload stores null as given, so an alarm can exist with no
                    // completion date.
                    _CompletionDate = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CompletionDate");
                    OnCompletionDateChanged();
                }
            }
            private Nullable<global::System.DateTime> _CompletionDate;
            partial void OnCompletionDateChanging(global::System.Nullable<global::System.DateTime> value);
            partial void OnCompletionDateChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
            [DataMember]
            public global::System.Int32 Status
            {
                get
                {
                    return _Status;
                }
                set
                {
                    OnStatusChanging(value);
                    ReportPropertyChanging("Status");
                    // Status is stored as a raw Int32, and nothing in this setter limits its
                    // range.
                    _Status = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Status");
                    OnStatusChanged();
                }
            }
            private global::System.Int32 _Status;
            partial void OnStatusChanging(global::System.Int32 value);
            partial void OnStatusChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.String Message
            {
                get
                {
                    return _Message;
                }
                set
                {
                    OnMessageChanging(value);
                    ReportPropertyChanging("Message");
                    // Message accepts null just as Details does. None of the helper methods below
                    // read it.
                    _Message = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Message");
                    OnMessageChanged();
                }
            }
            private global::System.String _Message;
            partial void OnMessageChanging(global::System.String value);
            partial void OnMessageChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.Nullable<global::System.Int32> CategoryID
            {
                get
                {
                    return _CategoryID;
                }
                set
                {
                    OnCategoryIDChanging(value);
                    ReportPropertyChanging("CategoryID");
                    // Both helper methods cast CategoryID to AlarmsCategory.
                    // GetAlarmObjectTrapDetails checks HasValue first; BuildFilter does not.
                    _CategoryID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CategoryID");
                    OnCategoryIDChanged();
                }
            }
            private Nullable<global::System.Int32> _CategoryID;
            partial void OnCategoryIDChanging(global::System.Nullable<global::System.Int32> value);
            partial void OnCategoryIDChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.String ResourceID
            {
                get
                {
                    return _ResourceID;
                }
                set
                {
                    OnResourceIDChanging(value);
                    ReportPropertyChanging("ResourceID");
                    // BuildFilter reads this text through case-sensitive substring tests for
                    // "Copper" and "StatePort". Those tests decide the media flag and whether an
                    // outlet status is added.
                    _ResourceID = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("ResourceID");
                    OnResourceIDChanged();
                }
            }
            private global::System.String _ResourceID;
            partial void OnResourceIDChanging(global::System.String value);
            partial void OnResourceIDChanged();

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
            [DataMember]
            public global::System.String Parameters
            {
                get
                {
                    return _Parameters;
                }
                set
                {
                    OnParametersChanging(value);
                    ReportPropertyChanging("Parameters");
                    // Parameters is a nullable string like Message: it is mapped and serialized,
                    // and no method in this class reads it.
                    _Parameters = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Parameters");
                    OnParametersChanged();
                }
            }
            private global::System.String _Parameters;
            partial void OnParametersChanging(global::System.String value);
            partial void OnParametersChanged();
            #endregion

            #region Navigation Properties

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_Location", "Location")]
            public Location Location
            {
                get
                {
                    // Returns the entity held by the FK_Alarm_Location reference, or null when
                    // that reference holds none. The association name and role must match the
                    // model metadata, or the relationship manager throws.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Alarm_Location", "Location").Value;
                }
                // Assigning a Location sets the relationship through the relationship manager, and
                // assigning null removes it. GetAlarmObjectTrapDetails later tests this value for
                // the Outlet and Device subtypes.
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Alarm_Location", "Location").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<Location> LocationReference
            {
                get
                {
                    // Returns the EntityReference object itself rather than its value. BuildFilter
                    // uses it to read EntityKey and IsLoaded and to call Load.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Alarm_Location", "Location");
                }
                set
                {
                    // A null argument is ignored, so the existing reference object stays in place.
                    // A non-null one is passed to InitializeRelatedReference. The setter lets
                    // serializers that honour DataMember assign the reference.
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Location>("ObnoLix.FK_Alarm_Location", "Location", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_Port", "Port")]
            public Port Port
            {
                get
                {
                    // Port is typed as the base Port. The helpers below test its runtime type
                    // against BasePanelPort, SmartPanelPort, ContactPanelPort and PassivePort to
                    // decide what they read.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_Alarm_Port", "Port").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_Alarm_Port", "Port").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<Port> PortReference
            {
                get
                {
                    // BuildFilter loads this reference only when IsLoaded is false, and only for
                    // the ContactPort, SmartPanelPort and PassivePort categories.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_Alarm_Port", "Port");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Port>("ObnoLix.FK_Alarm_Port", "Port", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_PortConnection", "PortConnection")]
            public PortConnection PortConnection
            {
                get
                {
                    // PatchCord alarms read this connection. BuildFilter also tests whether its
                    // runtime type is PatchCord, which changes how the connected state is decided.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_Alarm_PortConnection", "PortConnection").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_Alarm_PortConnection", "PortConnection").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<PortConnection> PortConnectionReference
            {
                get
                {
                    // BuildFilter reads EntityKey on this reference instead of IsLoaded. A
                    // non-null key shows that a connection is related even while it is not in
                    // memory.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PortConnection>("ObnoLix.FK_Alarm_PortConnection", "PortConnection");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PortConnection>("ObnoLix.FK_Alarm_PortConnection", "PortConnection", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_RackEquipment", "RackEquipment")]
            public RackEquipment RackEquipment
            {
                get
                {
                    // For Discovery alarms, GetAlarmObjectTrapDetails reads this value as a Switch
                    // to get the switch trap text.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Alarm_RackEquipment", "RackEquipment").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Alarm_RackEquipment", "RackEquipment").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<RackEquipment> RackEquipmentReference
            {
                get
                {
                    // Discovery alarms in BuildFilter load this reference when it has a key and is
                    // not loaded yet. Only when that test fails does the method turn to
                    // LocationReference.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RackEquipment>("ObnoLix.FK_Alarm_RackEquipment", "RackEquipment");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RackEquipment>("ObnoLix.FK_Alarm_RackEquipment", "RackEquipment", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_Scanner", "Scanner")]
            public Scanner Scanner
            {
                get
                {
                    // Supplies the scanner trap text for Scanner alarms. In BuildFilter, any alarm
                    // with a scanner contributes the scanner's hardware ID to the filter.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Alarm_Scanner", "Scanner").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Alarm_Scanner", "Scanner").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<Scanner> ScannerReference
            {
                get
                {
                    // BuildFilter calls Load on this reference whenever IsLoaded is false, before
                    // it looks at the category.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Alarm_Scanner", "Scanner");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_Alarm_Scanner", "Scanner", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_ScannerPort", "ScannerPort")]
            public ScannerPort ScannerPort
            {
                get
                {
                    // The same ScannerPort serves two categories: SmartPanel and ScannerPort
                    // alarms both read it, for trap text and for filter flags.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_Alarm_ScannerPort", "ScannerPort").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_Alarm_ScannerPort", "ScannerPort").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<ScannerPort> ScannerPortReference
            {
                get
                {
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_Alarm_ScannerPort", "ScannerPort");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScannerPort>("ObnoLix.FK_Alarm_ScannerPort", "ScannerPort", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_User", "User")]
            public User User
            {
                get
                {
                    // User goes through the same relationship manager pattern as the other
                    // references. Neither trap helper below reads it.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_Alarm_User", "User").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_Alarm_User", "User").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<User> UserReference
            {
                get
                {
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("ObnoLix.FK_Alarm_User", "User");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("ObnoLix.FK_Alarm_User", "User", value);
                    }
                }
            }

            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [XmlIgnore]
            [SoapIgnore]
            [DataMember]
            [EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_WorkOrder", "WorkOrder")]
            public WorkOrder WorkOrder
            {
                get
                {
                    // WorkOrder alarms take their trap text from this entity and add its Status to
                    // the filter.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WorkOrder>("ObnoLix.FK_Alarm_WorkOrder", "WorkOrder").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WorkOrder>("ObnoLix.FK_Alarm_WorkOrder", "WorkOrder").Value = value;
                }
            }
            /// <summary>
            /// No Metadata Documentation available.
            /// </summary>
            [Browsable(false)]
            [DataMember]
            public EntityReference<WorkOrder> WorkOrderReference
            {
                get
                {
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WorkOrder>("ObnoLix.FK_Alarm_WorkOrder", "WorkOrder");
                }
                set
                {
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<WorkOrder>("ObnoLix.FK_Alarm_WorkOrder", "WorkOrder", value);
                    }
                }
            }

            #endregion

            #region --- Custom Changes ---

            /// <summary>
            /// Runs for every Alarm created in code, including through CreateAlarm, and when the
            /// context materializes rows. An alarm loaded from the database therefore gets the load
            /// time as its Timestamp, not its stored Date. DataContractSerializer does not call
            /// constructors, so a deserialized alarm keeps the serialized Timestamp instead.
            /// </summary>
            public Alarm()
            {
               // DateTime.Now converted with ToUniversalTime gives the current instant as a UTC
               // value with Kind set to Utc, whatever the server's local time zone.
               m_timestamp = DateTime.Now.ToUniversalTime();
            }

            /// <summary>
            /// Timestamp has DataMember but no EdmScalarProperty. It travels with the serialized
            /// alarm but is never written to or read from the database.
            /// </summary>
            [DataMember]
            public DateTime Timestamp
            {
                get { return m_timestamp; }
                set { m_timestamp = value; }
            }

            /// <summary>
            /// Runs a store query on the context's Alarms set. AlarmID is the entity key, so at
            /// most one row matches, and the result is null when none does.
            /// </summary>
            internal static Alarm GetAlarm(int id, WebEntities context)
            {
                return context.Alarms.FirstOrDefault(a => a.AlarmID == id);
            }

            /// <summary>
            /// Never returns null: a null Details becomes an empty string, so callers can append
            /// the result without a check.
            /// </summary>
            internal string GetAlarmTrapDetails()
            {
                return Details ?? String.Empty;
            }

            /// <summary>
            /// Chooses one related entity by category and delegates to that entity's own
            /// trap-detail method. It reads the navigation properties as they stand and never calls
            /// Load, so the result depends on what the alarm already holds or the context supplies.
            /// </summary>
            internal string GetAlarmObjectTrapDetails()
            {
                // Starts empty and changes only when the category's related entity is present. A
                // missing CategoryID, an unhandled category and a missing entity all give an empty
                // string, never null.
                string trapDetails = String.Empty;
                if (!CategoryID.HasValue)
                {
                    return trapDetails;
                }
                // The stored integer is cast straight to the enum. Categories with no case here,
                // such as ContactPort, Licensing, General, ActiveDirectory and PassivePort, fall
                // through the switch and return the empty string.
                AlarmsCategory category = (AlarmsCategory)CategoryID.Value;
                switch (category)
                {
                    case AlarmsCategory.Scanner:
                        if (Scanner != null)
                        {
                            trapDetails = Scanner.GetScannerTrapDetails();
                        }
                        break;
                    // SmartPanel and ScannerPort alarms both take their text from the related
                    // ScannerPort.
                    case AlarmsCategory.SmartPanel:
                    case AlarmsCategory.ScannerPort:
                        if (ScannerPort != null)
                        {
                            trapDetails = ScannerPort.GetScannerPortTrapDetails();
                        }
                        break;
                    case AlarmsCategory.PatchCord:
                        // A patch-cord alarm prefers its PortConnection. Only when none is related
                        // does it fall back to Port, and only if that port is a BasePanelPort; any
                        // other port type leaves the text empty.
                        if (PortConnection != null)
                        {
                            trapDetails = PortConnection.GetPcTrapDetails();
                        }
                        else if (Port != null && Port is BasePanelPort)
                        {
                            trapDetails = (Port as BasePanelPort).GetPcTrapDetails();
                        }
                        break;
                    case AlarmsCategory.WorkOrder:
                        if (WorkOrder != null)
                        {
                            trapDetails = WorkOrder.GetWoTrapDetails();
                        }
                        break;
                    case AlarmsCategory.SmartPanelPort:
                        // The port must be a SmartPanelPort; a PatchCord-style fallback to other
                        // port types does not apply to this category.
                        if (Port != null && Port is SmartPanelPort)
                        {
                            trapDetails = (Port as SmartPanelPort).GetPanelPortTrapDetails();
                        }
                        break;
                    case AlarmsCategory.Discovery:
                        // Discovery alarms use RackEquipment, read as a Switch, when one is
                        // present. Otherwise they use Location, which gives text only if it is an
                        // Outlet or a Device, with Outlet tested first.
                        if (RackEquipment != null)
                        {
                            trapDetails = (RackEquipment as Switch).GetSwitchTrapDetails();
                        }
                        else if (Location != null)
                        {
                            if (Location is Outlet)
                            {
                                trapDetails = (Location as Outlet).GetOutletTrapDetails();
                            }
                            else if (Location is Device)
                            {
                                trapDetails = (Location as Device).GetDeviceTrapDetails();
                            }
                        }
                        break;
                }
                return trapDetails;
            }

            /// <summary>
            /// Builds the trap client filter for this alarm. It first adds the scanner's hardware
            /// ID, then adds exactly one TrapType for the category and sets flags from related
            /// entities it loads on demand. The loads need the alarm to be attached to a context.
            /// </summary>
            internal TrapClientFilter BuildFilter()
            {
                // The filter is created before the try block, so it is returned even when a load
                // or cast fails partway. Anything added before the exception stays in it.
                TrapClientFilter filter = new TrapClientFilter();
                try
                {
                    // Loads the scanner explicitly so that Scanner below is populated. On an alarm
                    // with no context, Load throws, and the build ends in the catch with an empty
                    // filter.
                    if (!ScannerReference.IsLoaded)
                    {
                        ScannerReference.Load();
                    }

                    if (Scanner != null)
                    {
                        // The license is a further reference of the scanner and is loaded the same
                        // way before its ScannerHWID is read.
                        if (!Scanner.ScannerLicenseReference.IsLoaded)
                        {
                            Scanner.ScannerLicenseReference.Load();
                        }
                        // This runs before the category switch and for every category, so any
                        // alarm with a related scanner adds that scanner's hardware ID.
                        filter.ScannersIds.Add(Scanner.ScannerLicense.ScannerHWID);
                    }
                    // CategoryID is converted here without a HasValue check. When it is null the
                    // conversion throws, the catch logs the exception, and the filter comes back
                    // holding at most the scanner ID.
                    switch ((AlarmsCategory)CategoryID)
                    {
                        case AlarmsCategory.Scanner:
                            // Scanner alarms add only their trap type; the scanner ID was already
                            // added above.
                            filter.TrapTypes.Add(TrapType.Scanner);
                            break;
                        case AlarmsCategory.SmartPanel:
                        case AlarmsCategory.ScannerPort:
                            // SmartPanel and ScannerPort alarms share the Panel trap type and read
                            // their flags from the related ScannerPort.
                            filter.TrapTypes.Add(TrapType.Panel);
                            if (!ScannerPortReference.IsLoaded)
                            {
                                ScannerPort scannerPort = ScannerPortReference.CreateSourceQuery().Include("BasePanel").FirstOrDefault<ScannerPort>();
                            }
                            if (ScannerPort != null)
                            {
                                // Connection and disconnection are set as alternatives from the
                                // port's IsConnected, so the branch taken sets one of the two
                                // flags.
                                if (ScannerPort.IsConnected.Value)
                                {
                                    filter.IsConnectionEnabled = true;
                                }
                                else
                                {
                                    filter.IsDisconnectionEnabled = true;
                                }

                                // Type maps to ScannerPortType. PP sets IsPpEnabled, and any other
                                // value, CC or not, falls to the default and sets IsCcEnabled. For
                                // example, a stored type that matches neither member still ends up
                                // treated as CC.
                                ScannerPortType type = (ScannerPortType)ScannerPort.Type;
                                switch (type)
                                {
                                    case ScannerPortType.PP:
                                        filter.IsPpEnabled = true;
                                        break;
                                    case ScannerPortType.CC:
                                    default:
                                        filter.IsCcEnabled = true;
                                        break;
                                }
                                // Media comes from the ResourceID text rather than from the port.
                                // A ResourceID containing "Copper" sets IsCopperEnabled. Any other
                                // value, including one with only lower-case "copper", sets
                                // IsFiberEnabled.
                                if (ResourceID.Contains("Copper"))
                                {
                                    filter.IsCopperEnabled = true;
                                }
                                else
                                {
                                    filter.IsFiberEnabled = true;
                                }
                            }
                            break;
                        case AlarmsCategory.ContactPort:
                            // ContactPort alarms read their flags from the related Port, but only
                            // when it is a ContactPanelPort.
                            filter.TrapTypes.Add(TrapType.ContactPort);
                            if (!PortReference.IsLoaded)
                            {
                                Port contactPort = PortReference.CreateSourceQuery().Include("RackEquipment").FirstOrDefault<Port>();
                            }
                            // The as cast gives null for any other port type, and then only the
                            // ContactPort trap type is added.
                            ContactPanelPort contactPanelPort = this.Port as ContactPanelPort;
                            if (contactPanelPort != null)
                            {
                                if (contactPanelPort.IsConnected.Value)
                                {
                                    filter.IsConnectionEnabled = true;
                                }
                                else
                                {
                                    filter.IsDisconnectionEnabled = true;
                                }

                                // When a smart port is attached, its ChannelState is added as an
                                // OutletServerStatus. No outlet status is added when the call
                                // returns null.
                                SmartPanelPort smartPort = contactPanelPort.GetAttachedSmartPort(false);
                                if (smartPort != null)
                                {
                                    OutletServerStatus smartPortStatus = (OutletServerStatus)smartPort.ChannelState;
                                    filter.OutletStatuses.Add(smartPortStatus);
                                }
                                if (contactPanelPort.ContactPanel != null)
                                {
                                    // Panel type comes from the contact panel, if there is one. PP
                                    // sets IsPpEnabled, and every other value sets IsCcEnabled.
                                    ScannerPortType contactPanelPortType = (ScannerPortType)contactPanelPort.ContactPanel.PanelType;
                                    switch (contactPanelPortType)
                                    {
                                        case ScannerPortType.PP:
                                            filter.IsPpEnabled = true;
                                            break;
                                        case ScannerPortType.CC:
                                        default:
                                            filter.IsCcEnabled = true;
                                            break;
                                    }
                                }
                                // Here media comes from the port's own HwType, unlike the
                                // ResourceID test used for scanner ports and patch cords. Copper
                                // sets IsCopperEnabled, and FiberOptics or any other value sets
                                // IsFiberEnabled.
                                PanelHWType fpType = (PanelHWType)contactPanelPort.HwType;
                                switch (fpType)
                                {
                                    case PanelHWType.Copper:
                                        filter.IsCopperEnabled = true;
                                        break;
                                    case PanelHWType.FiberOptics:
                                    default:
                                        filter.IsFiberEnabled = true;
                                        break;
                                }
                            }
                            break;
                        case AlarmsCategory.PatchCord:
                            filter.TrapTypes.Add(TrapType.PatchCord);
                            // isConnected stays false when no connection key is present, so a
                            // patch-cord alarm with no related connection gets
                            // IsDisconnectionEnabled.
                            bool isConnected = false;
                            // A non-null EntityKey means a connection is related even if it is not
                            // yet in memory. Testing the key rather than IsLoaded tells "no
                            // connection" apart from "not loaded".
                            if (PortConnectionReference.EntityKey != null)
                            {
                                if (PortConnection == null)
                                {
                                    PortConnection pc = PortConnectionReference.CreateSourceQuery().FirstOrDefault<PortConnection>();
                                }
                                // For a generic connection, Status 0 or 3 counts as connected, and
                                // a PatchCord overrides this with its own IsConnected. For
                                // example, a non-PatchCord connection with Status 3 gives
                                // IsConnectionEnabled. A PatchCord whose IsConnected is false
                                // gives IsDisconnectionEnabled even when its Status is 0.
                                isConnected = PortConnection.Status == 0 || PortConnection.Status == 3;
                                if (PortConnection is PatchCord)
                                {
                                    isConnected = ((PatchCord)PortConnection).IsConnected;
                                }
                            }
                            if (isConnected)
                            {
                                filter.IsConnectionEnabled = true;
                            }
                            else
                            {
                                filter.IsDisconnectionEnabled = true;
                            }

                            // Media follows the same case-sensitive "Copper" test on ResourceID as
                            // scanner-port alarms do.
                            if (ResourceID.Contains("Copper"))
                            {
                                filter.IsCopperEnabled = true;
                            }
                            else
                            {
                                filter.IsFiberEnabled = true;
                            }
                            break;
                        case AlarmsCategory.WorkOrder:
                            // WorkOrder alarms set no connection, panel or media flags; they
                            // contribute only the work order's status.
                            filter.TrapTypes.Add(TrapType.WorkOrder);
                            if (!WorkOrderReference.IsLoaded)
                            {
                                ObnoLix.WorkOrder wo = WorkOrderReference.CreateSourceQuery().Include("PortConnection").Include("ScannerPort").FirstOrDefault<ObnoLix.WorkOrder>();
                            }
                            if (WorkOrder != null)
                            {
                                // The work order's Status is cast to WoStatus and added, so the
                                // filter holds the state the work order has at the moment the
                                // filter is built.
                                WoStatus woStatus = (WoStatus)WorkOrder.Status;
                                filter.WoStatuses.Add(woStatus);
                            }
                            break;
                        case AlarmsCategory.SmartPanelPort:
                            // SmartPanelPort alarms read their flags from the related Port, and
                            // only when it is a SmartPanelPort.
                            filter.TrapTypes.Add(TrapType.PanelPort);
                            if (!PortReference.IsLoaded)
                            {
                                Port smartPortRef = PortReference.CreateSourceQuery().Include("RackEquipment").FirstOrDefault<Port>();
                            }
                            if (this.Port != null && this.Port is SmartPanelPort)
                            {
                                SmartPanelPort smartPort = this.Port as SmartPanelPort;
                                // The connected state is read only through IScannedPort. A
                                // SmartPanelPort that does not implement it counts as disconnected
                                // and gets IsDisconnectionEnabled.
                                bool isPortConnected = smartPort is IScannedPort ? (smartPort as IScannedPort).IsConnected.Value : false;
                                if (isPortConnected)
                                {
                                    filter.IsConnectionEnabled = true;
                                }
                                else
                                {
                                    filter.IsDisconnectionEnabled = true;
                                }

                                // The outlet status is added only when ResourceID contains
                                // "StatePort". The contact and passive cases, by contrast, add it
                                // whenever a smart port is attached.
                                if (ResourceID.Contains("StatePort"))
                                {
                                    OutletServerStatus smartPortStatus = (OutletServerStatus)smartPort.ChannelState;
                                    filter.OutletStatuses.Add(smartPortStatus);
                                }

                                if (smartPort.SmartPanel != null)
                                {
                                    // Panel type comes from the port's SmartPanel, when there is
                                    // one. PP sets IsPpEnabled, and every other value sets
                                    // IsCcEnabled.
                                    ScannerPortType smartPortType = (ScannerPortType)smartPort.SmartPanel.PanelType;
                                    switch (smartPortType)
                                    {
                                        case ScannerPortType.PP:
                                            filter.IsPpEnabled = true;
                                            break;
                                        case ScannerPortType.CC:
                                        default:
                                            filter.IsCcEnabled = true;
                                            break;
                                    }
                                }
                                // Media comes from the port's HwType: Copper gives copper, and any
                                // other value gives fiber.
                                PanelHWType smartPortHwType = (PanelHWType)smartPort.HwType;
                                switch (smartPortHwType)
                                {
                                    case PanelHWType.Copper:
                                        filter.IsCopperEnabled = true;
                                        break;
                                    case PanelHWType.FiberOptics:
                                    default:
                                        filter.IsFiberEnabled = true;
                                        break;
                                }
                            }
                            break;
                        case AlarmsCategory.Discovery:
                            filter.TrapTypes.Add(TrapType.Discovery);
                            // Discovery alarms add only their trap type and set no flags. The rack
                            // equipment is loaded when it has a key and is not loaded yet. The
                            // else branch runs whenever that first test fails, so the location is
                            // also loaded when rack equipment is related but already in memory.
                            if (RackEquipmentReference.EntityKey != null && !RackEquipmentReference.IsLoaded)
                            {
                                RackEquipmentReference.Load();
                            }
                            else if (LocationReference.EntityKey != null && !LocationReference.IsLoaded)
                            {
                                LocationReference.Load();
                            }
                            break;
                        case AlarmsCategory.Licensing:
                            // Licensing, General and ActiveDirectory alarms add only their trap
                            // type. Apart from the scanner ID added earlier, they leave every
                            // other field of the filter untouched.
                            filter.TrapTypes.Add(TrapType.Licensing);
                            break;
                        case AlarmsCategory.General:
                            filter.TrapTypes.Add(TrapType.General);
                            break;
                        case AlarmsCategory.ActiveDirectory:
                            filter.TrapTypes.Add(TrapType.ActiveDirectory);
                            break;
                        case AlarmsCategory.PassivePort:
                            // PassivePort alarms read their flags from the related Port. This case
                            // never sets a connection or disconnection flag.
                            filter.TrapTypes.Add(TrapType.PassivePort);
                            if (!PortReference.IsLoaded)
                            {
                                Port passivePort = PortReference.CreateSourceQuery().Include("RackEquipment").FirstOrDefault<Port>();
                            }
                            if (Port != null)
                            {
                                // Further flags apply only to a PassivePort that has an attached
                                // smart port. Panel type and media are set inside that check, so a
                                // passive port with no smart port adds only the trap type.
                                PassivePort passivePort = this.Port as PassivePort;
                                if (passivePort != null)
                                {
                                    SmartPanelPort smartPort = (this.Port as PassivePort).GetAttachedSmartPort(false);
                                    if (smartPort != null)
                                    {
                                        OutletServerStatus smartPortStatus = (OutletServerStatus)smartPort.ChannelState;
                                        filter.OutletStatuses.Add(smartPortStatus);

                                        if (passivePort.PassivePanel != null)
                                        {
                                            // Panel type comes from the passive panel: PP sets
                                            // IsPpEnabled, and every other value sets IsCcEnabled.
                                            ScannerPortType passivePortType = (ScannerPortType)passivePort.PassivePanel.PanelType;
                                            switch (passivePortType)
                                            {
                                                case ScannerPortType.PP:
                                                    filter.IsPpEnabled = true;
                                                    break;
                                                case ScannerPortType.CC:
                                                default:
                                                    filter.IsCcEnabled = true;
                                                    break;
                                            }
                                        }
                                        // Media comes from the port's HwType: Copper gives copper,
                                        // and any other value gives fiber.
                                        PanelHWType passivePortHwType = (PanelHWType)passivePort.HwType;
                                        switch (passivePortHwType)
                                        {
                                            case PanelHWType.Copper:
                                                filter.IsCopperEnabled = true;
                                                break;
                                            case PanelHWType.FiberOptics:
                                            default:
                                                filter.IsFiberEnabled = true;
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Every exception raised inside the try lands here. It is passed to
                    // LogDebug.Write together with the debug-log setting and is not rethrown, so
                    // the caller gets the filter as built up to the failing step.
                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                }
                // The same filter object is returned on both the success path and the failure
                // path. A caller cannot tell a complete filter from a partial one by the return
                // value alone.
                return filter;
            }

            #endregion
        }
}
