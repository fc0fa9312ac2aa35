/*
 * Declares the shared enums of the ObnoLix namespace. For those marked DataContract, only members
 * marked EnumMember belong to the contract, and an EnumMember Value replaces the member name when
 * serialized; the others are plain .NET enums. Several set their numbers explicitly, start at 1,
 * use negatives or leave gaps, so a member's position does not tell its value. AlarmStatus and
 * Architecture share names with enums in the DashboardService and SiteLicenseService namespaces,
 * and ScannerProperties packs two fields into bit ranges.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using System;


namespace ObnoLix
{
    public enum ScannerState
    {
        NewInstallation,
        QuickNewInstallation,
        Factory,
        PanelScan,
        PatchCordScan,
        Typical,
        ResumeFromServer,
        Off,
        StatusLedsTest
    }
    
    public enum ChannelType
    {
        A, B, C, D, D1, E, H, F, F1, L, K1, G1, K, G
    }

    public enum Category { User, General }
    
    public enum WoStatus { Prospective, Current, PastDue, Done, Cancelled }

    /// <summary>
    /// Numbering runs from Scanner = 1 to ContactPanel = 8, so 0 is unnamed and
    /// default(EquipmentType) matches no member; InvalidType (9) has no EnumMember and is not part
    /// of the data contract.
    /// </summary>
    [DataContract]
    public enum EquipmentType
    {
        [EnumMember]
        Scanner = 1,
        [EnumMember]
        SmartPanel,
        [EnumMember]
        Switch,
        [EnumMember]
        WireMng,
        [EnumMember]
        Spacer,
        [EnumMember]
        Server,
        [EnumMember]
        PassivePanel,
        [EnumMember]
        ContactPanel,
        InvalidType
    }

    public enum EquipPortType
    {
        [EnumMember(Value = "Scanner port")]
        ScannerPort = 1,
        [EnumMember(Value = "Panel port")]
        PanelPort,
        [EnumMember(Value = "Switch port")]
        SwitchPort,
        [EnumMember(Value = "Port")]
        DefaultPort
    }

    /// <summary>
    /// Starting at 1 gives Company 1 through Undefined 11; texts such as "Network Room" replace the
    /// member names when serialized.
    /// </summary>
    [DataContract]
    public enum LocationType
    {
        [EnumMember]
        Company = 1,
        [EnumMember]
        Site,
        [EnumMember]
        Building,
        [EnumMember]
        Floor,
        [EnumMember]
        Room,
        [EnumMember(Value = "Network Room")]
        NetworkRoom,
        [EnumMember]
        Rack,
        [EnumMember]
        Outlet,
        [EnumMember]
        Device,
        [EnumMember(Value = "Data Center Room")]
        DataCenterRoom,
        [EnumMember]
        Undefined
    }

    public enum CableType { Cat5, Cat5e, Cat6, Cat6a, Cat7, Cat7a, FO_OM1, FO_OM2, FO_OM3, FO_OM4, FO_OS1, FO_OS2, Other }

    public enum CableColor { Yellow, Red, Green, Black, Blue, Violet, Gray, Other }

    /// <summary>
    /// Stored in a byte; CrossConnect 0 and InterConnect 1 follow the order of
    /// SiteLicenseService.Architecture, so a numeric cast between the two maps each name to its
    /// namesake.
    /// </summary>
    [DataContract]
    public enum ConnectType : byte
    {
        [EnumMember(Value = "Cross Connect")]
        CrossConnect,
        [EnumMember(Value = "Inter Connect")]
        InterConnect,
        // channel templates (ChannelPortType) and scanner checks name the same two architectures by their port sides
        FrontToBack = CrossConnect,
        FrontToFront = InterConnect,
        /// <summary>
        /// Disable reuses value 1, so it equals InterConnect and FrontToFront; code cannot tell
        /// which name set a value, and a test for InterConnect also matches Disable.
        /// </summary>
        Disable = InterConnect
    }

    [DataContract]
    public enum MonitoringType
    {
        [EnumMember]
        Self,
        [EnumMember]
        Children,
        [EnumMember]
        Table
    }

    public enum LockerType { Read, Write }
    /// <summary>
    /// Numbered from 1, Location 1 through ContactPort 18; each member is one more than the one
    /// before, so inserting a member mid-list renumbers every member after it.
    /// </summary>
    public enum LogCategory
    {
        Location = 1,
        RackEquipment,
        Scanner,
        ScannerPort,
        SmartPanel,
        SmartPanelPort,
        Switch,
        SwitchPort,
        WorkOrder,
        PatchCord,
        User,
        Report,
        Discovery,
        SNMP,
        Dashboard,
        ServerPort,
        PassivePort,
        ContactPort,
    }

    /// <summary>
    /// Explicit values leave 3, 11 and 14 unnamed; members after an explicit value count on from
    /// it, so WorkOrder is 5 after PatchCord = 4, and PassivePort is 13 after ActiveDirectory = 12.
    /// </summary>
    public enum AlarmsCategory
    {
        Scanner = 1,
        SmartPanel,
        [EnumMember(Value = "Patch Cord")]
        PatchCord = 4,
        [EnumMember(Value = "Work Order")]
        WorkOrder,
        [EnumMember(Value = "Smart Panel Port")]
        SmartPanelPort,
        [EnumMember(Value = "Scanner Port")]
        ScannerPort,
        Discovery,
        Licensing,
        General,
        [EnumMember(Value = "Active Directory")]
        ActiveDirectory = 12,
        [EnumMember(Value = "Passive Port")]
        PassivePort,
        [EnumMember(Value = "Contact Port")]
        ContactPort = 15
    }
    
    /// <summary>
    /// Shares its name with DashboardService.AlarmStatus but has four members; by number, New, Open
    /// and Closed line up with New, Open and Done there, while Archived (3) has no counterpart.
    /// </summary>
    public enum AlarmStatus { New, Open, Closed, Archived }

    /// <summary>
    /// The member names are lower case, so ToString gives words such as "added" as they are.
    /// </summary>
    public enum LogMessage { added, updated, deleted, moved }

    [DataContract]
    public enum ChangeStatus
    {
        [EnumMember]
        Insert,
        [EnumMember]
        Update,
        [EnumMember]
        Delete,
        [EnumMember]
        Move,
        [EnumMember]
        DeleteAll
    }

    /// <summary>
    /// Default is serialized as "None"; TypeA and TypeB keep their names.
    /// </summary>
    [DataContract]
    public enum PoeMode : byte
    {
        [EnumMember(Value = "None")]
        Default,
        [EnumMember]
        TypeA,
        [EnumMember]
        TypeB
    }

    /// <summary>
    /// Numeric order does not follow interval length: Minutely (6) and Secondly (7) come after
    /// Yearly (5), so comparing values does not rank periods; Nothing is 0 and the default.
    /// </summary>
    public enum SchedulingType
    {
        Nothing,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Minutely,
        Secondly
    }

    public enum WoInScanner { NotInScanner, InScanner }

    /// <summary>
    /// PP is 0 and CC is 1, held in a byte; the license service's port and authorized-panel records
    /// carry it as their port and panel type.
    /// </summary>
    public enum ScannerPortType : byte{ PP, CC }

    public enum PoeOption { None, Integrated, Injector }

    /// <summary>
    /// None is -1, so Low is 0, and default(SecurityLevel) reads as Low, not None.
    /// </summary>
    public enum SecurityLevel 
    {
        None = -1,
        Low,
        Medium,
        High,
        Critical
    }

    /// <summary>
    /// Shares its name with SiteLicenseService.Architecture, whose members differ; a file that
    /// imports both namespaces must qualify the name.
    /// </summary>
    public enum Architecture { Terminated, Open }

    [DataContract]
    public enum PanelVersion : byte
    {
        [EnumMember]
        G1Smart,
        [EnumMember]
        G2Smart,
        [EnumMember]
        G2Contact,
        [EnumMember]
        G1Passive,
        [EnumMember]
        G3Contact,
        [EnumMember]
        G3Passive,
        [EnumMember]
        Undefined
    }

    /// <summary>
    /// Each value equals its angle, so (int)degrees_270 is 270; a cast from any other number, such
    /// as 45, gives an unnamed value.
    /// </summary>
    [DataContract]
    public enum PortOrientation
    {
        [EnumMember]
        degrees_0 = 0,
        [EnumMember]
        degrees_90 = 90,
        [EnumMember]
        degrees_180 = 180,
        [EnumMember]
        degrees_270 = 270
    }

    /// <summary>
    /// None has no EnumMember, unlike Copper, and FiberOptics, which is serialized as "Fiber
    /// Optics".
    /// </summary>
    [DataContract]
    public enum PanelHWType : byte
    {
        [EnumMember]
        Copper,
        [EnumMember(Value = "Fiber Optics")]
        FiberOptics,
        None
    }

    [DataContract]
    public enum BoxType : byte
    {
        [EnumMember]
        Standard_Copper,
        [EnumMember]
        Cassette_SC,
        [EnumMember]
        Cassette_LC,
        [EnumMember]
        Cassette_MPO,
        [EnumMember]
        Cassette_Mixed,
        [EnumMember]
        Standard_LC,
        [EnumMember]
        Standard_SC,
        [EnumMember]
        Standard_MPO,
        [EnumMember]
        Undefined 
    }

    [DataContract]
    public enum CassetteType
    {
        [EnumMember]
        LCtoLC_6X6,
        [EnumMember]
        LCtoMPO_12X2,
        [EnumMember]
        MPOtoMPO_1X1,
        [EnumMember]
        MPOtoMPO_2X1,
        [EnumMember]
        MPOtoMPO_3X1,
        [EnumMember]
        MPOtoMPO_2X2,
        [EnumMember]
        MPOtoMPO_3X2,
        [EnumMember]
        LCtoLC_12X12,
        [EnumMember]
        Empty,
        [EnumMember]
        Default
    }

    [DataContract]
    public enum CassettePortsOrientation
    {
        [EnumMember]
        Vertical,
        [EnumMember]
        Horizontal,
        [EnumMember]
        None
    }

    [DataContract]
    public enum ChannelConnectType
    {
        [EnumMember]
        Network,
        [EnumMember]
        DataCenter
    }

    /// <summary>
    /// Starts at 1 and fits a byte; 0 is unnamed, so default(Status) matches no member.
    /// </summary>
    public enum Status : byte
    {
        Received = 1,
        Invalid,
        Succeeded,
        Failed,
        Waiting,
        Sent
    }

    /// <summary>
    /// Other is -1, which makes PC 0 and the default value.
    /// </summary>
    [DataContract]
    public enum DeviceType
    {
        [EnumMember]
        Other = -1,
        [EnumMember]
        PC,
        [EnumMember]
        Laptop,
        [EnumMember]
        Printer,
        [EnumMember(Value = "VoIP Phone")]
        VoIPPhone
    }

    [DataContract]
    public enum ReportTemplateCategory
    {
        [EnumMember(Value = "Work Orders Report Template")]
        WorkOrdersReportTemplate,
        [EnumMember(Value = "Alarms Report Template")]
        AlarmsReportTemplate,
        [EnumMember(Value = "Log Report Template")]
        LogReportTemplate,
        [EnumMember(Value = "Rack Equipment Report Template")]
        RackEquipmentReportTemplate,
        [EnumMember(Value = "Outlets Report Template")]
        OutletsReportTemplate,
        [EnumMember(Value = "Devices Report Template")]
        DevicesReportTemplate,
        [EnumMember(Value = "Channels Report Template")]
        ChannelsReportTemplate
    }

    [DataContract]
    public enum OutletServerStatus
    {
        [EnumMember]
        Unused = -1,         //  no end-device
        [EnumMember]
        Undetected = 0,      //  based on SYSDESCR VALUE
        [EnumMember]
        Detected = 1,        //  based on SYSDESCR VALUE
        [EnumMember]
        Partial = 2,         // channel not formed
        [EnumMember(Value = "Full Channel")]
        FullChannel = 3,     // assigned to WO
        [EnumMember]
        Unstable = 4,        // At least two devices where detected during the detection stage
        [EnumMember]
        Undefined = 255
    }

    /// <summary>
    /// Open is 0 and the default; Undefined = 255 is the largest value a byte holds.
    /// </summary>
    public enum OutletStatus : byte
    {
        Open,               //  no outlet, end-device, switch-port
        Outlet,
        DeviceOrSwitch,     //  based on outlet connectivity
        DeviceAndSwitch,    //  After detection 
        Unstable,
        Undefined = 255
    }

    /// <summary>
    /// Packs two fields into one int: bit 0 holds the connect type and bits 1 to 3 the size, each
    /// read through its mask. For 3, 3 &amp; ConnectTypeMask is 1 (InterConnect) and 3 &amp;
    /// SizeMask is 2 (Size8); for 0 both read as CrossConnect and Size48. Since those two are 0,
    /// HasFlag on them is true for every value, so test by masking and comparing.
    /// </summary>
    [Flags]
    public enum ScannerProperties
    {
        CrossConnect = 0x0,
        InterConnect = 0x1,
        
        Size48 = 0x0,
        Size8 = 0x2,

        [XmlIgnore]
        ConnectTypeMask = 0x1,
        [XmlIgnore]
        SizeMask = 0xe,
    }

    [DataContract]
    public enum ConnectorType
    {
        [EnumMember]
        Default,
        [EnumMember]
        LC,
        [EnumMember]
        SC,
        [EnumMember]
        CAT3,
        [EnumMember]
        CAT5e,
        [EnumMember]
        CAT6,
        [EnumMember]
        CAT6A,
        [EnumMember]
        MPO
    }

    /// <summary>
    /// OK is 0, so an ErrorCode left at its default reads as OK.
    /// </summary>
    public enum ErrorCode
    {
        OK,
        WrongCompatibilityDefinition,
        OneSide_WrongCompatibilityDefinition,
        EndDeviceWasDetected,
        OneSide_EndDeviceWasDetected,
        PortConnectedAndUnused,
        PortUsedByFullchannel,
        PortDetectedAndUnused,
        PortMissingAndUnused
    }
    
}
