-- The ObnoLix database (SQLite dialect), one table per entity set of WebEntities (see WebEntities.ssdl).
CREATE TABLE Address (
    AddressID INTEGER PRIMARY KEY AUTOINCREMENT,
    Country nvarchar,
    City nvarchar,
    State nvarchar,
    Street nvarchar,
    Number nvarchar,
    PoBox nvarchar,
    ZipCode nvarchar,
    MapUrl nvarchar,
    LocationID int
);
CREATE TABLE Change (
    EntityType nvarchar NOT NULL,
    EntityID int NOT NULL,
    ParentEntityType nvarchar NOT NULL,
    ParentID int NOT NULL,
    OldParentID int NOT NULL,
    Status int NOT NULL,
    TimeStamp datetime,
    PRIMARY KEY (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status)
);
CREATE TABLE Cluster (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar
);
CREATE TABLE ScannerCommands (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    TimeStamp nvarchar,
    Status int,
    CommandXml nvarchar,
    CommandType nvarchar,
    ScannerID int
);
CREATE TABLE Dashboard (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Url nvarchar,
    UpdatePeriod int,
    ConfigTimestamp datetime,
    Authorized bit,
    VirtualPath nvarchar
);
CREATE TABLE DashboardAlarm (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Message nvarchar,
    CreateDate datetime,
    SendStatus int,
    Parameters nvarchar
);
CREATE TABLE DashboardAlarmsDictionary (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    IsCritical bit
);
CREATE TABLE DataHistory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ObjectType nvarchar,
    State nvarchar,
    Value int,
    Date datetime,
    Category1 nvarchar,
    Category2 nvarchar
);
CREATE TABLE Domain (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    DomainName nvarchar
);
CREATE TABLE General (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DBVersion nvarchar,
    RetryPeriod int,
    License varbinary
);
CREATE TABLE GeneratedReport (
    GeneratedReportID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    CreationDate datetime,
    ReportTemplateID int
);
CREATE TABLE Location (
    LocationID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    ParentID int,
    Type int,
    SequentialNum int,
    X float,
    Y float,
    NumberOfU int,
    DeviceType int,
    NumOfPorts int,
    Manufacturer nvarchar,
    ModelNumber nvarchar,
    SerialNumber nvarchar,
    CableColor int,
    CableType int,
    CableLength float,
    AssetTag nvarchar,
    Discriminator nvarchar NOT NULL,
    PictureID int
);
CREATE TABLE Log (
    LogID INTEGER PRIMARY KEY AUTOINCREMENT,
    Type int,
    Category int,
    Severity int,
    Message nvarchar,
    Timestamp datetime,
    UserID int
);
CREATE TABLE MsgTable (
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);
CREATE TABLE PermGroup (
    GrpID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    Description nvarchar,
    Type int
);
CREATE TABLE PermTree (
    TreeID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    ParentID int
);
CREATE TABLE Picture (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Image varbinary,
    FileName nvarchar,
    Description nvarchar
);
CREATE TABLE Port (
    PortId INTEGER PRIMARY KEY AUTOINCREMENT,
    HwType int,
    ConnectorType int,
    PortNum int,
    Orientation int,
    Architecture int,
    EnablePortUse bit,
    IsConnected bit,
    IsCompatible bit,
    MachineName nvarchar,
    IsUplinkPort bit,
    CableType int,
    CableColor int,
    CableLength float,
    LedStatus bit,
    ChannelState int,
    PoeType int,
    PoeOption int,
    Vlan int,
    ScannerStatus int,
    EnableChannelScan bit,
    Discriminator nvarchar NOT NULL,
    CassetteID int,
    LocationID int,
    RackEquipmentID int,
    MPOBackID int,
    MPOFrontID int,
    TerminalEquipmentDataID int
);
CREATE TABLE RackEquipment (
    EquipID INTEGER PRIMARY KEY AUTOINCREMENT,
    EquipType int,
    EquipName nvarchar,
    Unum int,
    Usize int,
    AssetTag nvarchar,
    ModelNumber nvarchar,
    SerialNumber nvarchar,
    Manufacturer nvarchar,
    NumOfPorts int,
    HwType int,
    LedStatus bit,
    PanelVersion int,
    ConnectorType int,
    Architecture int,
    PanelType int,
    PanelIDInSiteLicense int,
    NumOfUplinkPorts int,
    IsCompatible bit,
    IP nvarchar,
    Mac nvarchar,
    HW int,
    FW int,
    SW int,
    IsAutoDetect bit,
    ManagementPort int,
    PoeMode int,
    PortOffset int,
    IsMaster bit,
    MemberNum int,
    SnmpNum int,
    DiscoveryRunning bit,
    Discriminator nvarchar NOT NULL,
    RackID int,
    ClusterID int
);
CREATE TABLE ReportData (
    ReportDataID INTEGER PRIMARY KEY AUTOINCREMENT,
    Data varbinary,
    GeneratedReportID int
);
CREATE TABLE ReportTemplate (
    ReportTemplateID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    Category int,
    Filtering nvarchar,
    Charts nvarchar,
    ScheduleID int
);
CREATE TABLE ScannerLicense (
    ScannerHWID int NOT NULL,
    ActivationKey nvarchar,
    ScannerID int,
    PRIMARY KEY (ScannerHWID)
);
CREATE TABLE ScannerPort (
    ScannerPortID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortNum int,
    Type int,
    IsActive bit,
    IsConnected bit,
    IsAttached bit,
    PanelHWID int,
    PanelHW int,
    PanelFW int,
    LedStatus bit,
    PanelVersion int,
    PanelHWType int,
    PanelNumOfPort int,
    BoxType int,
    IsModule bit,
    BasePanelID int,
    ScannerID int
);
CREATE TABLE ScheduledBackup (
    BackupID INTEGER PRIMARY KEY AUTOINCREMENT,
    Type int,
    Frequency int,
    MonthInYear int,
    DayOfWeek int,
    DayInMonth int,
    Hour int,
    JobName nvarchar
);
CREATE TABLE SmtpConfig (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ServerAddress nvarchar,
    AccountUsername nvarchar,
    AccountPassword nvarchar,
    SmtpPort int,
    EnableSsl bit,
    FromAddress nvarchar,
    FromDisplayName nvarchar
);
CREATE TABLE Subnet (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    StartIp nvarchar,
    LastIp nvarchar,
    Community nvarchar,
    Retries int,
    Timeout int,
    IsEnabled bit,
    Name nvarchar
);
CREATE TABLE TrapClient (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Ip nvarchar,
    IsEnabled bit,
    Filtering varbinary
);
CREATE TABLE User (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    FirstName nvarchar,
    LastName nvarchar,
    Login nvarchar,
    Password nvarchar,
    Description nvarchar,
    Picture varbinary,
    Email nvarchar,
    Phone nvarchar,
    ShowAlarm bit,
    SendEmail bit,
    SendSMS bit,
    Active bit,
    Filtering varbinary,
    IsActiveDirectoryUser bit,
    DomainID int,
    PermGroupID int
);
CREATE TABLE UserGroupAlarms (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryId int,
    PermGroupID int
);
CREATE TABLE WorkOrder (
    WoID INTEGER PRIMARY KEY AUTOINCREMENT,
    Status int,
    StatusInScanner int,
    StartDate datetime,
    DueDate datetime,
    CompletionDate datetime,
    IsConnect bit,
    FullDisconnect bit,
    Details nvarchar,
    IsSystemWo bit,
    Discriminator nvarchar NOT NULL,
    AssignedUserID int,
    CreatedUserID int,
    ScannerPortID int,
    ScannerID int,
    PortConnectionID int
);
CREATE TABLE MacIp (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    IP nvarchar,
    Mac nvarchar
);
CREATE TABLE TempReport (
    ReportID INTEGER PRIMARY KEY AUTOINCREMENT,
    Report nvarchar,
    ScannerPortID int,
    ScannerID int
);
CREATE TABLE DashboardGraph (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    X int,
    Y int,
    Width int,
    Height int,
    GrpahTemplate int,
    GraphPeriodicity int,
    Param1 nvarchar,
    Param2 nvarchar,
    GraphId int,
    DashboardID int
);
CREATE TABLE PortConnection (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Port1Side int,
    Port2Side int,
    Status int,
    CableType int,
    CableColor int,
    CableLength int,
    IsWoPastDue bit,
    IsConnected bit,
    IsDesigned bit,
    Discriminator nvarchar NOT NULL,
    Port1ID int,
    Port2ID int,
    ScannerID int
);
CREATE TABLE Cassette (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Type int,
    Orientation int,
    Usize float,
    NumOfPortsInFrontRow int,
    NumOfPortsInFrontColumn int,
    NumOfPortsInBackRow int,
    NumOfPortsInBackColumn int,
    PortOrientation int,
    RackEquipmentID int
);
CREATE TABLE MPO (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CassetteID int
);
CREATE TABLE TerminalEquipmentData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SnmpName nvarchar,
    SnmpContact nvarchar,
    SnmpDesc nvarchar,
    SnmpLocation nvarchar,
    IP nvarchar,
    MAC nvarchar
);
CREATE TABLE Alarm (
    AlarmID INTEGER PRIMARY KEY AUTOINCREMENT,
    Date datetime,
    Details nvarchar,
    CompletionDate datetime,
    Status int,
    Message nvarchar,
    CategoryID int,
    ResourceID nvarchar,
    Parameters nvarchar,
    UserID int,
    ScannerPortID int,
    LocationID int,
    PortID int,
    PortConnectionID int,
    RackEquipmentID int,
    ScannerID int,
    WorkOrderID int
);
CREATE TABLE SwitchSubnets (
    SwitchID int NOT NULL,
    SubnetID int NOT NULL,
    PRIMARY KEY (SwitchID, SubnetID)
);
CREATE TABLE PermGroupNodes (
    PermGroupID int NOT NULL,
    PermTreeID int NOT NULL,
    PRIMARY KEY (PermGroupID, PermTreeID)
);
CREATE TABLE MacIpsToPorts (
    MacIpID int NOT NULL,
    PortID int NOT NULL,
    PRIMARY KEY (MacIpID, PortID)
);

-- Data the program needs at first start: the administrator (login admin, password admin, kept hashed) in the administrators'
-- group, which holds the root of the permission tree, the configuration row and the timed jobs' schedules.
INSERT INTO PermGroup (GrpID, Name, Description, Type) VALUES (1, 'Administrators', 'Full access', 1);
INSERT INTO PermGroup (GrpID, Name, Description, Type) VALUES (2, 'ReadOnly', 'View only', 2);
INSERT INTO PermTree (TreeID, Name, ParentID) VALUES (1, 'All', NULL);
INSERT INTO PermGroupNodes (PermGroupID, PermTreeID) VALUES (1, 1);
INSERT INTO [User] (UserID, FirstName, LastName, Login, Password, ShowAlarm, SendEmail, SendSMS, Active, IsActiveDirectoryUser, PermGroupID)
    VALUES (1, 'Administrator', '', 'admin', 'OfKzNS1m/gsX4pH4HLeGhQ==:zGlIXKkXwcd1W0ZU8bcqAXraPzFGPdPUFvCfD3w1KY8=', 1, 0, 0, 1, 0, 1);
INSERT INTO General (Id, DBVersion) VALUES (1, '4.27.6');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'Backup');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (1, 1, 0, 'ChangeCleanup');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'History');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'Discovery');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'SwitchDiscovery');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'UserSynchronization');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'Smtp');
INSERT INTO ScheduledBackup (Type, Frequency, Hour, JobName) VALUES (0, 1, 0, 'DashboardAlarms');
