/*
 * Exposes the WebEntities model as an Entity Framework ObjectContext: typed entity sets, insert
 * queuing, stored-procedure wrappers, and helpers that link Change records to freshly loaded
 * entities. Entity sets are created on first read and cached for the life of the context, and
 * AddTo methods queue inserts by set name. Each function import turns a null argument into a typed
 * null parameter and calls ExecuteFunction. TransferObject and the detach and lookup helpers hold
 * a Locker on a caller-supplied ReaderWriterLock while they touch tracked state.
 * LoadChangedObjects groups changes by type and id, then a FillChangesWith method per type
 * eager-loads the matching rows through an OR filter from BuildContainsExpression and sets each
 * Change.RelatedObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Linq.Expressions;

namespace ObnoLix
{
    #region Contexts
    /// <summary>
    /// Each instance has its own ObjectStateManager, and an entity object can be tracked by only
    /// one context at a time. That is why TransferObject detaches an entity from one context before
    /// attaching it to another. The lock-taking helpers further down rely on every thread that
    /// touches a context using the same ReaderWriterLock for it.
    /// </summary>
    public class WebEntities  : System.Data.Objects.ObjectContext
    {
		#region Private Fields
		/// <summary>
		/// Backing fields for the ObjectSet properties below. Each field stays null until its
		/// property is first read, and from then on holds the same ObjectSet for the life of the
		/// context. Queries started through one property therefore share one set object, and
		/// entities they return go into this context's state manager.
		/// </summary>
		private System.Data.Objects.ObjectSet<Address> _Addresses;
		private System.Data.Objects.ObjectSet<Change> _Changes;
		private System.Data.Objects.ObjectSet<Cluster> _Clusters;
		private System.Data.Objects.ObjectSet<Command> _Commands;
		private System.Data.Objects.ObjectSet<Dashboard> _Dashboards;
		private System.Data.Objects.ObjectSet<DashboardAlarm> _DashboardAlarms;
		private System.Data.Objects.ObjectSet<DashboardAlarmsDictionary> _DashboardAlarmsDictionaries;
		private System.Data.Objects.ObjectSet<DataHistory> _DataHistory;
		private System.Data.Objects.ObjectSet<Domain> _Domains;
		private System.Data.Objects.ObjectSet<General> _General;
		private System.Data.Objects.ObjectSet<GeneratedReport> _GeneratedReports;
		private System.Data.Objects.ObjectSet<Location> _Locations;
		private System.Data.Objects.ObjectSet<Log> _Logs;
		private System.Data.Objects.ObjectSet<MsgTable> _MsgTables;
		private System.Data.Objects.ObjectSet<PermGroup> _PermGroup;
		private System.Data.Objects.ObjectSet<Permission> _Permissions;
		private System.Data.Objects.ObjectSet<Picture> _Pictures;
		private System.Data.Objects.ObjectSet<Port> _Ports;
		private System.Data.Objects.ObjectSet<RackEquipment> _RackEquipment;
		private System.Data.Objects.ObjectSet<ReportData> _ReportDatas;
		private System.Data.Objects.ObjectSet<ReportTemplate> _ReportTemplates;
		private System.Data.Objects.ObjectSet<ScannerLicense> _ScannerLicenses;
		private System.Data.Objects.ObjectSet<ScannerPort> _ScannerPorts;
		private System.Data.Objects.ObjectSet<ScheduledBackup> _ScheduledBackup;
		private System.Data.Objects.ObjectSet<SmtpConfig> _SmtpConfigs;
		private System.Data.Objects.ObjectSet<Subnet> _Subnets;
		private System.Data.Objects.ObjectSet<TrapClient> _TrapClients;
		private System.Data.Objects.ObjectSet<User> _Users;
		private System.Data.Objects.ObjectSet<UserGroupAlarm> _UserGroupAlarms;
		private System.Data.Objects.ObjectSet<WorkOrder> _WorkOrders;
		private System.Data.Objects.ObjectSet<MacIp> _MacIps;
		private System.Data.Objects.ObjectSet<TempReport> _TempReports;
		private System.Data.Objects.ObjectSet<DashboardGraph> _DashboardGraphs;
		private System.Data.Objects.ObjectSet<PortConnection> _PortConnections;
		private System.Data.Objects.ObjectSet<Cassette> _Cassettes;
		private System.Data.Objects.ObjectSet<MPO> _MPOes;
		private System.Data.Objects.ObjectSet<TerminalEquipmentData> _TerminalEquipmentDatas;
		private System.Data.Objects.ObjectSet<Alarm> _Alarms;
		
		#endregion
        /// <summary>
        /// The "name=" form makes the framework look up a connection string entry called
        /// WebEntities in the application configuration. The second argument is the default
        /// container name, so the unqualified set names passed to CreateObjectSet and AddObject
        /// below resolve inside that container. A missing configuration entry is reported by the
        /// framework when this constructor runs.
        /// </summary>
        public WebEntities()
            : base("name=WebEntities", "WebEntities")
        {
        }
    
        /// <summary>
        /// Accepts a complete EntityClient connection string instead of a configuration entry name.
        /// It must carry the model metadata location and the provider connection string. The
        /// default container name is still WebEntities, so set names resolve exactly as they do
        /// with the parameterless constructor.
        /// </summary>
        public WebEntities(string connectionString)
            : base(connectionString, "WebEntities")
        {
        }
    
        /// <summary>
        /// Wraps an EntityConnection that the caller has already built, rather than creating one
        /// from configuration. The container name is fixed to WebEntities here as well, so the
        /// connection's metadata must describe that container or set lookups by name fail.
        /// </summary>
        public WebEntities(System.Data.EntityClient.EntityConnection connection)
            : base(connection, "WebEntities")
        {
        }

		#region ObjectSet Properties
		/// <summary>
		/// The string passed to CreateObjectSet must equal an entity set name in the WebEntities
		/// container. A misspelling compiles without complaint and only fails the first time the
		/// property is read. Queries built on the returned set are deferred and run only when they
		/// are enumerated.
		/// </summary>
		public System.Data.Objects.ObjectSet<Address> Addresses
		{
			get
			{
				// This is lazy creation: the first read creates the set and stores it, and every
				// later read returns the cached one. The same test-then-assign shape repeats for
				// every property in this region.
				if ((_Addresses == null))
				{
					_Addresses = base.CreateObjectSet<Address>("Addresses");
				}
				return _Addresses;
			}
		}

		public System.Data.Objects.ObjectSet<Change> Changes
		{
			get
			{
				if ((_Changes == null))
				{
					_Changes = base.CreateObjectSet<Change>("Changes");
				}
				return _Changes;
			}
		}

		public System.Data.Objects.ObjectSet<Cluster> Clusters
		{
			get
			{
				if ((_Clusters == null))
				{
					_Clusters = base.CreateObjectSet<Cluster>("Clusters");
				}
				return _Clusters;
			}
		}

		public System.Data.Objects.ObjectSet<Command> Commands
		{
			get
			{
				if ((_Commands == null))
				{
					_Commands = base.CreateObjectSet<Command>("Commands");
				}
				return _Commands;
			}
		}

		public System.Data.Objects.ObjectSet<Dashboard> Dashboards
		{
			get
			{
				if ((_Dashboards == null))
				{
					_Dashboards = base.CreateObjectSet<Dashboard>("Dashboards");
				}
				return _Dashboards;
			}
		}

		public System.Data.Objects.ObjectSet<DashboardAlarm> DashboardAlarms
		{
			get
			{
				if ((_DashboardAlarms == null))
				{
					_DashboardAlarms = base.CreateObjectSet<DashboardAlarm>("DashboardAlarms");
				}
				return _DashboardAlarms;
			}
		}

		public System.Data.Objects.ObjectSet<DashboardAlarmsDictionary> DashboardAlarmsDictionaries
		{
			get
			{
				if ((_DashboardAlarmsDictionaries == null))
				{
					_DashboardAlarmsDictionaries = base.CreateObjectSet<DashboardAlarmsDictionary>("DashboardAlarmsDictionaries");
				}
				return _DashboardAlarmsDictionaries;
			}
		}

		/// <summary>
		/// The set name is singular here ("DataHistory"), and AddToDataHistory passes that same
		/// spelling to AddObject. The GetDataHistory import also returns this entity type, but it
		/// materializes rows from a procedure rather than querying this set.
		/// </summary>
		public System.Data.Objects.ObjectSet<DataHistory> DataHistory
		{
			get
			{
				if ((_DataHistory == null))
				{
					_DataHistory = base.CreateObjectSet<DataHistory>("DataHistory");
				}
				return _DataHistory;
			}
		}

		public System.Data.Objects.ObjectSet<Domain> Domains
		{
			get
			{
				if ((_Domains == null))
				{
					_Domains = base.CreateObjectSet<Domain>("Domains");
				}
				return _Domains;
			}
		}

		/// <summary>
		/// This property shares its name with the General entity type but returns
		/// ObjectSet&lt;General&gt;. Inside this class, a bare General in a member access therefore
		/// resolves to the property. That is why GetObject reaches the type's static lookup as
		/// ObnoLix.General.
		/// </summary>
		public System.Data.Objects.ObjectSet<General> General
		{
			get
			{
				if ((_General == null))
				{
					_General = base.CreateObjectSet<General>("General");
				}
				return _General;
			}
		}

		public System.Data.Objects.ObjectSet<GeneratedReport> GeneratedReports
		{
			get
			{
				if ((_GeneratedReports == null))
				{
					_GeneratedReports = base.CreateObjectSet<GeneratedReport>("GeneratedReports");
				}
				return _GeneratedReports;
			}
		}

		/// <summary>
		/// Locations is read in full by FillChangesWithAlarms. FillChangesWithLocations reads it
		/// filtered by id together with Address. Rows returned by the GetLocationByParentID import
		/// are Location entities of this same set.
		/// </summary>
		public System.Data.Objects.ObjectSet<Location> Locations
		{
			get
			{
				if ((_Locations == null))
				{
					_Locations = base.CreateObjectSet<Location>("Locations");
				}
				return _Locations;
			}
		}

		public System.Data.Objects.ObjectSet<Log> Logs
		{
			get
			{
				if ((_Logs == null))
				{
					_Logs = base.CreateObjectSet<Log>("Logs");
				}
				return _Logs;
			}
		}

		public System.Data.Objects.ObjectSet<MsgTable> MsgTables
		{
			get
			{
				if ((_MsgTables == null))
				{
					_MsgTables = base.CreateObjectSet<MsgTable>("MsgTables");
				}
				return _MsgTables;
			}
		}

		/// <summary>
		/// The PermGroup property hides the PermGroup type for member access inside this class,
		/// because its type is ObjectSet&lt;PermGroup&gt; and not PermGroup. GetObject therefore
		/// names the type as ObnoLix.PermGroup. FillChangesWithPermGroups queries through this
		/// property.
		/// </summary>
		public System.Data.Objects.ObjectSet<PermGroup> PermGroup
		{
			get
			{
				if ((_PermGroup == null))
				{
					_PermGroup = base.CreateObjectSet<PermGroup>("PermGroup");
				}
				return _PermGroup;
			}
		}

		public System.Data.Objects.ObjectSet<Permission> Permissions
		{
			get
			{
				if ((_Permissions == null))
				{
					_Permissions = base.CreateObjectSet<Permission>("Permissions");
				}
				return _Permissions;
			}
		}

		public System.Data.Objects.ObjectSet<Picture> Pictures
		{
			get
			{
				if ((_Pictures == null))
				{
					_Pictures = base.CreateObjectSet<Picture>("Pictures");
				}
				return _Pictures;
			}
		}

		/// <summary>
		/// Ports is read in full, with the result discarded, by FillChangesWithLocations and
		/// FillChangesWithPorts so that every port is tracked before their narrower queries run.
		/// FillChangesWithPortConnections also uses it for filtered loads of both connection ends.
		/// </summary>
		public System.Data.Objects.ObjectSet<Port> Ports
		{
			get
			{
				if ((_Ports == null))
				{
					_Ports = base.CreateObjectSet<Port>("Ports");
				}
				return _Ports;
			}
		}

		/// <summary>
		/// As with PermGroup, the property shadows the RackEquipment type for member access. Calls
		/// such as RackEquipment.OfType&lt;Scanner&gt;() in the filler methods go through this
		/// ObjectSet, while the static GetRackEquipment lookup is reached through
		/// ObnoLix.RackEquipment.
		/// </summary>
		public System.Data.Objects.ObjectSet<RackEquipment> RackEquipment
		{
			get
			{
				if ((_RackEquipment == null))
				{
					_RackEquipment = base.CreateObjectSet<RackEquipment>("RackEquipment");
				}
				return _RackEquipment;
			}
		}

		public System.Data.Objects.ObjectSet<ReportData> ReportDatas
		{
			get
			{
				if ((_ReportDatas == null))
				{
					_ReportDatas = base.CreateObjectSet<ReportData>("ReportDatas");
				}
				return _ReportDatas;
			}
		}

		public System.Data.Objects.ObjectSet<ReportTemplate> ReportTemplates
		{
			get
			{
				if ((_ReportTemplates == null))
				{
					_ReportTemplates = base.CreateObjectSet<ReportTemplate>("ReportTemplates");
				}
				return _ReportTemplates;
			}
		}

		public System.Data.Objects.ObjectSet<ScannerLicense> ScannerLicenses
		{
			get
			{
				if ((_ScannerLicenses == null))
				{
					_ScannerLicenses = base.CreateObjectSet<ScannerLicense>("ScannerLicenses");
				}
				return _ScannerLicenses;
			}
		}

		public System.Data.Objects.ObjectSet<ScannerPort> ScannerPorts
		{
			get
			{
				if ((_ScannerPorts == null))
				{
					_ScannerPorts = base.CreateObjectSet<ScannerPort>("ScannerPorts");
				}
				return _ScannerPorts;
			}
		}

		/// <summary>
		/// The property name is identical to the ScheduledBackup type, so GetObject calls the
		/// type's static lookup through the ObnoLix namespace prefix.
		/// </summary>
		public System.Data.Objects.ObjectSet<ScheduledBackup> ScheduledBackup
		{
			get
			{
				if ((_ScheduledBackup == null))
				{
					_ScheduledBackup = base.CreateObjectSet<ScheduledBackup>("ScheduledBackup");
				}
				return _ScheduledBackup;
			}
		}

		public System.Data.Objects.ObjectSet<SmtpConfig> SmtpConfigs
		{
			get
			{
				if ((_SmtpConfigs == null))
				{
					_SmtpConfigs = base.CreateObjectSet<SmtpConfig>("SmtpConfigs");
				}
				return _SmtpConfigs;
			}
		}

		public System.Data.Objects.ObjectSet<Subnet> Subnets
		{
			get
			{
				if ((_Subnets == null))
				{
					_Subnets = base.CreateObjectSet<Subnet>("Subnets");
				}
				return _Subnets;
			}
		}

		public System.Data.Objects.ObjectSet<TrapClient> TrapClients
		{
			get
			{
				if ((_TrapClients == null))
				{
					_TrapClients = base.CreateObjectSet<TrapClient>("TrapClients");
				}
				return _TrapClients;
			}
		}

		/// <summary>
		/// Users is loaded whole by FillChangesWithAlarms so that users are already tracked when
		/// alarms load. FillChangesWithUsers loads a filtered subset with PermGroup and Domain
		/// included.
		/// </summary>
		public System.Data.Objects.ObjectSet<User> Users
		{
			get
			{
				if ((_Users == null))
				{
					_Users = base.CreateObjectSet<User>("Users");
				}
				return _Users;
			}
		}

		public System.Data.Objects.ObjectSet<UserGroupAlarm> UserGroupAlarms
		{
			get
			{
				if ((_UserGroupAlarms == null))
				{
					_UserGroupAlarms = base.CreateObjectSet<UserGroupAlarm>("UserGroupAlarms");
				}
				return _UserGroupAlarms;
			}
		}

		public System.Data.Objects.ObjectSet<WorkOrder> WorkOrders
		{
			get
			{
				if ((_WorkOrders == null))
				{
					_WorkOrders = base.CreateObjectSet<WorkOrder>("WorkOrders");
				}
				return _WorkOrders;
			}
		}

		public System.Data.Objects.ObjectSet<MacIp> MacIps
		{
			get
			{
				if ((_MacIps == null))
				{
					_MacIps = base.CreateObjectSet<MacIp>("MacIps");
				}
				return _MacIps;
			}
		}

		public System.Data.Objects.ObjectSet<TempReport> TempReports
		{
			get
			{
				if ((_TempReports == null))
				{
					_TempReports = base.CreateObjectSet<TempReport>("TempReports");
				}
				return _TempReports;
			}
		}

		public System.Data.Objects.ObjectSet<DashboardGraph> DashboardGraphs
		{
			get
			{
				if ((_DashboardGraphs == null))
				{
					_DashboardGraphs = base.CreateObjectSet<DashboardGraph>("DashboardGraphs");
				}
				return _DashboardGraphs;
			}
		}

		/// <summary>
		/// PortConnections is loaded whole by FillChangesWithLocations and FillChangesWithPorts.
		/// FillChangesWithWorkOrders loads it whole with Port1 and Port2 included.
		/// FillChangesWithAlarms loads only its PatchCord subtype, and
		/// FillChangesWithPortConnections loads a filtered subset with WorkOrders included.
		/// </summary>
		public System.Data.Objects.ObjectSet<PortConnection> PortConnections
		{
			get
			{
				if ((_PortConnections == null))
				{
					_PortConnections = base.CreateObjectSet<PortConnection>("PortConnections");
				}
				return _PortConnections;
			}
		}

		public System.Data.Objects.ObjectSet<Cassette> Cassettes
		{
			get
			{
				if ((_Cassettes == null))
				{
					_Cassettes = base.CreateObjectSet<Cassette>("Cassettes");
				}
				return _Cassettes;
			}
		}

		/// <summary>
		/// The set name is "MPOes". FillChangesWithPassivePanel, FillChangesWithContactPanel and
		/// FillChangesWithPorts materialize this entire set before their own queries, so every MPO
		/// row is tracked in the context when the panels or ports arrive.
		/// </summary>
		public System.Data.Objects.ObjectSet<MPO> MPOes
		{
			get
			{
				if ((_MPOes == null))
				{
					_MPOes = base.CreateObjectSet<MPO>("MPOes");
				}
				return _MPOes;
			}
		}

		/// <summary>
		/// FillChangesWithPorts queries this set with ids read from each port's
		/// TerminalEquipmentDataReference key, so the terminal data of the changed ports becomes
		/// tracked.
		/// </summary>
		public System.Data.Objects.ObjectSet<TerminalEquipmentData> TerminalEquipmentDatas
		{
			get
			{
				if ((_TerminalEquipmentDatas == null))
				{
					_TerminalEquipmentDatas = base.CreateObjectSet<TerminalEquipmentData>("TerminalEquipmentDatas");
				}
				return _TerminalEquipmentDatas;
			}
		}

		/// <summary>
		/// FillChangesWithAlarms queries Alarms with an OR filter on AlarmID when it has fewer than
		/// 1000 ids. With 1000 or more ids it enumerates this set in full.
		/// </summary>
		public System.Data.Objects.ObjectSet<Alarm> Alarms
		{
			get
			{
				if ((_Alarms == null))
				{
					_Alarms = base.CreateObjectSet<Alarm>("Alarms");
				}
				return _Alarms;
			}
		}
		#endregion
		#region AddTo Methods
		/// <summary>
		/// AddObject puts the entity into the Added state under the named set. Nothing reaches the
		/// database until SaveChanges is called on this context. The framework raises an exception
		/// if the object is already tracked by another context. Every AddTo method below differs
		/// only in the set name and entity type.
		/// </summary>
		public void AddToAddresses(Address address)
		{
			base.AddObject("Addresses", address);
		}

		public void AddToChanges(Change change)
		{
			base.AddObject("Changes", change);
		}

		public void AddToClusters(Cluster cluster)
		{
			base.AddObject("Clusters", cluster);
		}

		public void AddToCommands(Command command)
		{
			base.AddObject("Commands", command);
		}

		public void AddToDashboards(Dashboard dashboard)
		{
			base.AddObject("Dashboards", dashboard);
		}

		public void AddToDashboardAlarms(DashboardAlarm dashboardAlarm)
		{
			base.AddObject("DashboardAlarms", dashboardAlarm);
		}

		public void AddToDashboardAlarmsDictionaries(DashboardAlarmsDictionary dashboardAlarmsDictionary)
		{
			base.AddObject("DashboardAlarmsDictionaries", dashboardAlarmsDictionary);
		}

		public void AddToDataHistory(DataHistory dataHistory)
		{
			base.AddObject("DataHistory", dataHistory);
		}

		public void AddToDomains(Domain domain)
		{
			base.AddObject("Domains", domain);
		}

		public void AddToGeneral(General general)
		{
			base.AddObject("General", general);
		}

		public void AddToGeneratedReports(GeneratedReport generatedReport)
		{
			base.AddObject("GeneratedReports", generatedReport);
		}

		public void AddToLocations(Location location)
		{
			base.AddObject("Locations", location);
		}

		public void AddToLogs(Log log)
		{
			base.AddObject("Logs", log);
		}

		public void AddToMsgTables(MsgTable msgTable)
		{
			base.AddObject("MsgTables", msgTable);
		}

		public void AddToPermGroup(PermGroup permGroup)
		{
			base.AddObject("PermGroup", permGroup);
		}

		public void AddToPermissions(Permission permission)
		{
			base.AddObject("Permissions", permission);
		}

		public void AddToPictures(Picture picture)
		{
			base.AddObject("Pictures", picture);
		}

		public void AddToPorts(Port port)
		{
			base.AddObject("Ports", port);
		}

		public void AddToRackEquipment(RackEquipment rackEquipment)
		{
			base.AddObject("RackEquipment", rackEquipment);
		}

		public void AddToReportDatas(ReportData reportData)
		{
			base.AddObject("ReportDatas", reportData);
		}

		public void AddToReportTemplates(ReportTemplate reportTemplate)
		{
			base.AddObject("ReportTemplates", reportTemplate);
		}

		public void AddToScannerLicenses(ScannerLicense scannerLicense)
		{
			base.AddObject("ScannerLicenses", scannerLicense);
		}

		public void AddToScannerPorts(ScannerPort scannerPort)
		{
			base.AddObject("ScannerPorts", scannerPort);
		}

		public void AddToScheduledBackup(ScheduledBackup scheduledBackup)
		{
			base.AddObject("ScheduledBackup", scheduledBackup);
		}

		public void AddToSmtpConfigs(SmtpConfig smtpConfig)
		{
			base.AddObject("SmtpConfigs", smtpConfig);
		}

		public void AddToSubnets(Subnet subnet)
		{
			base.AddObject("Subnets", subnet);
		}

		public void AddToTrapClients(TrapClient trapClient)
		{
			base.AddObject("TrapClients", trapClient);
		}

		public void AddToUsers(User user)
		{
			base.AddObject("Users", user);
		}

		public void AddToUserGroupAlarms(UserGroupAlarm userGroupAlarm)
		{
			base.AddObject("UserGroupAlarms", userGroupAlarm);
		}

		public void AddToWorkOrders(WorkOrder workOrder)
		{
			base.AddObject("WorkOrders", workOrder);
		}

		public void AddToMacIps(MacIp macIp)
		{
			base.AddObject("MacIps", macIp);
		}

		public void AddToTempReports(TempReport tempReport)
		{
			base.AddObject("TempReports", tempReport);
		}

		public void AddToDashboardGraphs(DashboardGraph dashboardGraph)
		{
			base.AddObject("DashboardGraphs", dashboardGraph);
		}

		public void AddToPortConnections(PortConnection portConnection)
		{
			base.AddObject("PortConnections", portConnection);
		}

		public void AddToCassettes(Cassette cassette)
		{
			base.AddObject("Cassettes", cassette);
		}

		public void AddToMPOes(MPO mPO)
		{
			base.AddObject("MPOes", mPO);
		}

		public void AddToTerminalEquipmentDatas(TerminalEquipmentData terminalEquipmentData)
		{
			base.AddObject("TerminalEquipmentDatas", terminalEquipmentData);
		}

		public void AddToAlarms(Alarm alarm)
		{
			base.AddObject("Alarms", alarm);
		}
		#endregion
        #region Function Imports
        /// <summary>
        /// Runs the Backup function import. The returned int is the affected-row count that the
        /// non-generic ExecuteFunction reports; it is not a value the procedure selects.
        /// </summary>
        public int Backup(string name, string path)
        {
            System.Data.Objects.ObjectParameter nameParameter;
            // Arguments are never passed as a bare null. The typed ObjectParameter constructor
            // creates a parameter that has no value but a declared CLR type, and the provider
            // sends it as a database null of that type. Each argument of every wrapper below
            // follows this same if/else shape.
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter pathParameter;
            if (path != null)
            {
                pathParameter = new System.Data.Objects.ObjectParameter("path", path);
            }
            else
            {
                pathParameter = new System.Data.Objects.ObjectParameter("path", typeof(string));
            }
    
            // ObjectParameter names must match the function import's parameter names in the model,
            // including case. Name and path are the only lowercase names among these imports apart
            // from panelId.
            return base.ExecuteFunction("Backup",
                nameParameter,
                pathParameter);
        }
    
        /// <summary>
        /// Both ids go unchanged to the LocationMove procedure, and this method returns only its
        /// affected-row count. The C# side does no ordering or validation, so a null id reaches the
        /// procedure as a null int.
        /// </summary>
        public int LocationMove(Nullable<int> locationID, Nullable<int> beforeLocationID)
        {
            System.Data.Objects.ObjectParameter locationIDParameter;
            // Nullable ints are tested with HasValue. When a value is present the boxed value is
            // passed; otherwise the typed null uses typeof(int), the underlying type, not
            // typeof(int?).
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter beforeLocationIDParameter;
            if (beforeLocationID.HasValue)
            {
                beforeLocationIDParameter = new System.Data.Objects.ObjectParameter("BeforeLocationID", beforeLocationID);
            }
            else
            {
                beforeLocationIDParameter = new System.Data.Objects.ObjectParameter("BeforeLocationID", typeof(int));
            }
    
            return base.ExecuteFunction("LocationMove",
                locationIDParameter,
                beforeLocationIDParameter);
        }
    
        /// <summary>
        /// Sends LocationID and NewParentID to the LocationReparent procedure. Any cycle or depth
        /// checks would have to happen there, because none happen in this method.
        /// </summary>
        public int LocationReparent(Nullable<int> locationID, Nullable<int> newParentID)
        {
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter newParentIDParameter;
            if (newParentID.HasValue)
            {
                newParentIDParameter = new System.Data.Objects.ObjectParameter("NewParentID", newParentID);
            }
            else
            {
                newParentIDParameter = new System.Data.Objects.ObjectParameter("NewParentID", typeof(int));
            }
    
            return base.ExecuteFunction("LocationReparent",
                locationIDParameter,
                newParentIDParameter);
        }
    
        /// <summary>
        /// The procedure runs as soon as ExecuteFunction is called, and its rows are streamed when
        /// the ObjectResult is enumerated. An ObjectResult can be enumerated only once, so a caller
        /// reads the single string with one pass, such as FirstOrDefault; a second enumeration
        /// throws.
        /// </summary>
        public System.Data.Objects.ObjectResult<string> PasswordGet(Nullable<int> userID)
        {
            System.Data.Objects.ObjectParameter userIDParameter;
            if (userID.HasValue)
            {
                userIDParameter = new System.Data.Objects.ObjectParameter("UserID", userID);
            }
            else
            {
                userIDParameter = new System.Data.Objects.ObjectParameter("UserID", typeof(int));
            }
    
            return base.ExecuteFunction<string>("PasswordGet", userIDParameter);
        }
    
        /// <summary>
        /// The password string is sent in the Password parameter exactly as given; this method
        /// applies no transformation. A null password becomes a string-typed database null.
        /// </summary>
        public int PasswordSet(Nullable<int> userID, string password)
        {
            System.Data.Objects.ObjectParameter userIDParameter;
            if (userID.HasValue)
            {
                userIDParameter = new System.Data.Objects.ObjectParameter("UserID", userID);
            }
            else
            {
                userIDParameter = new System.Data.Objects.ObjectParameter("UserID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter passwordParameter;
            if (password != null)
            {
                passwordParameter = new System.Data.Objects.ObjectParameter("Password", password);
            }
            else
            {
                passwordParameter = new System.Data.Objects.ObjectParameter("Password", typeof(string));
            }
    
            return base.ExecuteFunction("PasswordSet",
                userIDParameter,
                passwordParameter);
        }

        /// <summary>
        /// AddressDelete receives both the address id and the location id. The return value is the
        /// affected-row count, so 0 means the procedure reported no rows changed.
        /// </summary>
        public int AddressDelete(Nullable<int> addressID, Nullable<int> locationID)
        {
            System.Data.Objects.ObjectParameter addressIDParameter;
            if (addressID.HasValue)
            {
                addressIDParameter = new System.Data.Objects.ObjectParameter("AddressID", addressID);
            }
            else
            {
                addressIDParameter = new System.Data.Objects.ObjectParameter("AddressID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            return base.ExecuteFunction("AddressDelete",
                addressIDParameter,
                locationIDParameter);
        }

        /// <summary>
        /// The generic ExecuteFunction maps each result row's single column to a nullable int. The
        /// procedure has already run when this method returns, but the values are available only by
        /// enumerating the result once.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<int>> AddressInsert(Nullable<int> locationID, string country, string city, string state, string street, string number, string poBox, string zipCode)
        {
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter countryParameter;
            if (country != null)
            {
                countryParameter = new System.Data.Objects.ObjectParameter("Country", country);
            }
            else
            {
                countryParameter = new System.Data.Objects.ObjectParameter("Country", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter cityParameter;
            if (city != null)
            {
                cityParameter = new System.Data.Objects.ObjectParameter("City", city);
            }
            else
            {
                cityParameter = new System.Data.Objects.ObjectParameter("City", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter stateParameter;
            if (state != null)
            {
                stateParameter = new System.Data.Objects.ObjectParameter("State", state);
            }
            else
            {
                stateParameter = new System.Data.Objects.ObjectParameter("State", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter streetParameter;
            if (street != null)
            {
                streetParameter = new System.Data.Objects.ObjectParameter("Street", street);
            }
            else
            {
                streetParameter = new System.Data.Objects.ObjectParameter("Street", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter numberParameter;
            if (number != null)
            {
                numberParameter = new System.Data.Objects.ObjectParameter("Number", number);
            }
            else
            {
                numberParameter = new System.Data.Objects.ObjectParameter("Number", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter poBoxParameter;
            if (poBox != null)
            {
                poBoxParameter = new System.Data.Objects.ObjectParameter("PoBox", poBox);
            }
            else
            {
                poBoxParameter = new System.Data.Objects.ObjectParameter("PoBox", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter zipCodeParameter;
            if (zipCode != null)
            {
                zipCodeParameter = new System.Data.Objects.ObjectParameter("ZipCode", zipCode);
            }
            else
            {
                zipCodeParameter = new System.Data.Objects.ObjectParameter("ZipCode", typeof(string));
            }
    
            // Arguments are listed in the import's parameter order: LocationID first, then
            // Country, City, State, Street, Number, PoBox and ZipCode.
            return base.ExecuteFunction<Nullable<int>>("AddressInsert", locationIDParameter, countryParameter, cityParameter, stateParameter, streetParameter, numberParameter, poBoxParameter, zipCodeParameter);
        }

        /// <summary>
        /// Takes the same parameters as AddressInsert, preceded by AddressID. Unlike AddressInsert
        /// it returns only an affected-row count, so no values can be read back from the procedure.
        /// </summary>
        public int AddressUpdate(Nullable<int> addressID, Nullable<int> locationID, string country, string city, string state, string street, string number, string poBox, string zipCode)
        {
            System.Data.Objects.ObjectParameter addressIDParameter;
            if (addressID.HasValue)
            {
                addressIDParameter = new System.Data.Objects.ObjectParameter("AddressID", addressID);
            }
            else
            {
                addressIDParameter = new System.Data.Objects.ObjectParameter("AddressID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter countryParameter;
            if (country != null)
            {
                countryParameter = new System.Data.Objects.ObjectParameter("Country", country);
            }
            else
            {
                countryParameter = new System.Data.Objects.ObjectParameter("Country", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter cityParameter;
            if (city != null)
            {
                cityParameter = new System.Data.Objects.ObjectParameter("City", city);
            }
            else
            {
                cityParameter = new System.Data.Objects.ObjectParameter("City", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter stateParameter;
            if (state != null)
            {
                stateParameter = new System.Data.Objects.ObjectParameter("State", state);
            }
            else
            {
                stateParameter = new System.Data.Objects.ObjectParameter("State", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter streetParameter;
            if (street != null)
            {
                streetParameter = new System.Data.Objects.ObjectParameter("Street", street);
            }
            else
            {
                streetParameter = new System.Data.Objects.ObjectParameter("Street", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter numberParameter;
            if (number != null)
            {
                numberParameter = new System.Data.Objects.ObjectParameter("Number", number);
            }
            else
            {
                numberParameter = new System.Data.Objects.ObjectParameter("Number", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter poBoxParameter;
            if (poBox != null)
            {
                poBoxParameter = new System.Data.Objects.ObjectParameter("PoBox", poBox);
            }
            else
            {
                poBoxParameter = new System.Data.Objects.ObjectParameter("PoBox", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter zipCodeParameter;
            if (zipCode != null)
            {
                zipCodeParameter = new System.Data.Objects.ObjectParameter("ZipCode", zipCode);
            }
            else
            {
                zipCodeParameter = new System.Data.Objects.ObjectParameter("ZipCode", typeof(string));
            }
    
            return base.ExecuteFunction("AddressUpdate",
                addressIDParameter,
                locationIDParameter,
                countryParameter,
                cityParameter,
                stateParameter,
                streetParameter,
                numberParameter,
                poBoxParameter,
                zipCodeParameter);
        }

        /// <summary>
        /// Name, parent, type, sequence, position and picture describe the new location. X and Y
        /// are nullable doubles, and their typed nulls use typeof(double). The result is read the
        /// same way as AddressInsert's.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<int>> LocationInsert(string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                // A boxed double is passed when X has a value. The Y, CableLength and other double
                // parameters below follow the same rule.
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction<Nullable<int>>("LocationInsert", nameParameter, parentIDParameter, typeParameter, sequentialNumParameter, xParameter, yParameter, pictureIDParameter);
        }

        /// <summary>
        /// LocationID comes first, followed by the seven LocationInsert fields in the same order. A
        /// null field is still sent as a typed null, so the procedure cannot distinguish "leave
        /// unchanged" from "set to null" unless it treats null specially itself.
        /// </summary>
        public int LocationUpdate(Nullable<int> locationID, string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction("LocationUpdate",
                locationIDParameter,
                nameParameter,
                parentIDParameter,
                typeParameter,
                sequentialNumParameter,
                xParameter,
                yParameter,
                pictureIDParameter);
        }

        /// <summary>
        /// Takes the LocationInsert fields plus NumberOfU. Its result column is read as a nullable
        /// short, not an int, so a caller must widen the value before comparing it with the int ids
        /// used elsewhere in this class.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<short>> RackInsert(string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> numberOfU)
        {
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter numberOfUParameter;
            if (numberOfU.HasValue)
            {
                numberOfUParameter = new System.Data.Objects.ObjectParameter("NumberOfU", numberOfU);
            }
            else
            {
                numberOfUParameter = new System.Data.Objects.ObjectParameter("NumberOfU", typeof(int));
            }
    
            return base.ExecuteFunction<Nullable<short>>("RackInsert", nameParameter, parentIDParameter, typeParameter, sequentialNumParameter, xParameter, yParameter, pictureIDParameter, numberOfUParameter);
        }

        /// <summary>
        /// RackID first, then the same eight fields as RackInsert, in the same order.
        /// </summary>
        public int RackUpdate(Nullable<int> rackID, string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> numberOfU)
        {
            System.Data.Objects.ObjectParameter rackIDParameter;
            if (rackID.HasValue)
            {
                rackIDParameter = new System.Data.Objects.ObjectParameter("RackID", rackID);
            }
            else
            {
                rackIDParameter = new System.Data.Objects.ObjectParameter("RackID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter numberOfUParameter;
            if (numberOfU.HasValue)
            {
                numberOfUParameter = new System.Data.Objects.ObjectParameter("NumberOfU", numberOfU);
            }
            else
            {
                numberOfUParameter = new System.Data.Objects.ObjectParameter("NumberOfU", typeof(int));
            }
    
            return base.ExecuteFunction("RackUpdate",
                rackIDParameter,
                nameParameter,
                parentIDParameter,
                typeParameter,
                sequentialNumParameter,
                xParameter,
                yParameter,
                pictureIDParameter,
                numberOfUParameter);
        }

        /// <summary>
        /// DeviceDelete, LocationDelete, OutletDelete and RackDelete each take an object id plus a
        /// PictureID. They differ only in the procedure name and the name of the id parameter.
        /// </summary>
        public int DeviceDelete(Nullable<int> deviceID, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter deviceIDParameter;
            if (deviceID.HasValue)
            {
                deviceIDParameter = new System.Data.Objects.ObjectParameter("DeviceID", deviceID);
            }
            else
            {
                deviceIDParameter = new System.Data.Objects.ObjectParameter("DeviceID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction("DeviceDelete",
                deviceIDParameter,
                pictureIDParameter);
        }
    
        /// <summary>
        /// The id parameter is named LocationID here, matching LocationMove and LocationReparent.
        /// </summary>
        public int LocationDelete(Nullable<int> locationID, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter locationIDParameter;
            if (locationID.HasValue)
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", locationID);
            }
            else
            {
                locationIDParameter = new System.Data.Objects.ObjectParameter("LocationID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction("LocationDelete",
                locationIDParameter,
                pictureIDParameter);
        }
    
        public int OutletDelete(Nullable<int> outletID, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter outletIDParameter;
            if (outletID.HasValue)
            {
                outletIDParameter = new System.Data.Objects.ObjectParameter("OutletID", outletID);
            }
            else
            {
                outletIDParameter = new System.Data.Objects.ObjectParameter("OutletID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction("OutletDelete",
                outletIDParameter,
                pictureIDParameter);
        }

        public int RackDelete(Nullable<int> rackID, Nullable<int> pictureID)
        {
            System.Data.Objects.ObjectParameter rackIDParameter;
            if (rackID.HasValue)
            {
                rackIDParameter = new System.Data.Objects.ObjectParameter("RackID", rackID);
            }
            else
            {
                rackIDParameter = new System.Data.Objects.ObjectParameter("RackID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            return base.ExecuteFunction("RackDelete",
                rackIDParameter,
                pictureIDParameter);
        }

        /// <summary>
        /// Takes sixteen parameters: the seven common location fields, then DeviceType, NumOfPorts,
        /// Manufacturer, ModelNumber and SerialNumber, then CableColor before CableType,
        /// CableLength and AssetTag. OutletInsert takes CableType before CableColor, so positional
        /// arguments are easily swapped between the two; both are ints, so the compiler will not
        /// catch the swap.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<int>> DeviceInsert(string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> deviceType, Nullable<int> numOfPorts, string manufacturer, string modelNumber, string serialNumber, Nullable<int> cableColor, Nullable<int> cableType, Nullable<double> cableLength, string assetTag)
        {
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter deviceTypeParameter;
            if (deviceType.HasValue)
            {
                deviceTypeParameter = new System.Data.Objects.ObjectParameter("DeviceType", deviceType);
            }
            else
            {
                deviceTypeParameter = new System.Data.Objects.ObjectParameter("DeviceType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter numOfPortsParameter;
            if (numOfPorts.HasValue)
            {
                numOfPortsParameter = new System.Data.Objects.ObjectParameter("NumOfPorts", numOfPorts);
            }
            else
            {
                numOfPortsParameter = new System.Data.Objects.ObjectParameter("NumOfPorts", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter manufacturerParameter;
            if (manufacturer != null)
            {
                manufacturerParameter = new System.Data.Objects.ObjectParameter("Manufacturer", manufacturer);
            }
            else
            {
                manufacturerParameter = new System.Data.Objects.ObjectParameter("Manufacturer", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter modelNumberParameter;
            if (modelNumber != null)
            {
                modelNumberParameter = new System.Data.Objects.ObjectParameter("ModelNumber", modelNumber);
            }
            else
            {
                modelNumberParameter = new System.Data.Objects.ObjectParameter("ModelNumber", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter serialNumberParameter;
            if (serialNumber != null)
            {
                serialNumberParameter = new System.Data.Objects.ObjectParameter("SerialNumber", serialNumber);
            }
            else
            {
                serialNumberParameter = new System.Data.Objects.ObjectParameter("SerialNumber", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter cableColorParameter;
            if (cableColor.HasValue)
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", cableColor);
            }
            else
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableTypeParameter;
            if (cableType.HasValue)
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", cableType);
            }
            else
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableLengthParameter;
            if (cableLength.HasValue)
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", cableLength);
            }
            else
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter assetTagParameter;
            if (assetTag != null)
            {
                assetTagParameter = new System.Data.Objects.ObjectParameter("AssetTag", assetTag);
            }
            else
            {
                assetTagParameter = new System.Data.Objects.ObjectParameter("AssetTag", typeof(string));
            }
    
            return base.ExecuteFunction<Nullable<int>>("DeviceInsert", nameParameter, parentIDParameter, typeParameter, sequentialNumParameter, xParameter, yParameter, pictureIDParameter, deviceTypeParameter, numOfPortsParameter, manufacturerParameter, modelNumberParameter, serialNumberParameter, cableColorParameter, cableTypeParameter, cableLengthParameter, assetTagParameter);
        }
    
        /// <summary>
        /// Takes thirteen parameters: the seven common fields, then CableType, CableColor,
        /// CableLength, Description, SequrityLevel and MarkedNum. The parameter names are sent
        /// exactly as spelled here and must match the model.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<int>> OutletInsert(string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> cableType, Nullable<int> cableColor, Nullable<double> cableLength, string description, Nullable<int> sequrityLevel, string markedNum)
        {
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableTypeParameter;
            if (cableType.HasValue)
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", cableType);
            }
            else
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableColorParameter;
            if (cableColor.HasValue)
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", cableColor);
            }
            else
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableLengthParameter;
            if (cableLength.HasValue)
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", cableLength);
            }
            else
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter descriptionParameter;
            if (description != null)
            {
                descriptionParameter = new System.Data.Objects.ObjectParameter("Description", description);
            }
            else
            {
                descriptionParameter = new System.Data.Objects.ObjectParameter("Description", typeof(string));
            }
    
            // The SequrityLevel name is used as it stands, for both the C# argument and the
            // ObjectParameter name that the function import expects.
            System.Data.Objects.ObjectParameter sequrityLevelParameter;
            if (sequrityLevel.HasValue)
            {
                sequrityLevelParameter = new System.Data.Objects.ObjectParameter("SequrityLevel", sequrityLevel);
            }
            else
            {
                sequrityLevelParameter = new System.Data.Objects.ObjectParameter("SequrityLevel", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter markedNumParameter;
            if (markedNum != null)
            {
                markedNumParameter = new System.Data.Objects.ObjectParameter("MarkedNum", markedNum);
            }
            else
            {
                markedNumParameter = new System.Data.Objects.ObjectParameter("MarkedNum", typeof(string));
            }
    
            return base.ExecuteFunction<Nullable<int>>("OutletInsert", nameParameter, parentIDParameter, typeParameter, sequentialNumParameter, xParameter, yParameter, pictureIDParameter, cableTypeParameter, cableColorParameter, cableLengthParameter, descriptionParameter, sequrityLevelParameter, markedNumParameter);
        }

        /// <summary>
        /// OutletID, followed by the thirteen OutletInsert fields in the same order.
        /// </summary>
        public int OutletUpdate(Nullable<int> outletID, string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> cableType, Nullable<int> cableColor, Nullable<double> cableLength, string description, Nullable<int> sequrityLevel, string markedNum)
        {
            System.Data.Objects.ObjectParameter outletIDParameter;
            if (outletID.HasValue)
            {
                outletIDParameter = new System.Data.Objects.ObjectParameter("OutletID", outletID);
            }
            else
            {
                outletIDParameter = new System.Data.Objects.ObjectParameter("OutletID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableTypeParameter;
            if (cableType.HasValue)
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", cableType);
            }
            else
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableColorParameter;
            if (cableColor.HasValue)
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", cableColor);
            }
            else
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableLengthParameter;
            if (cableLength.HasValue)
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", cableLength);
            }
            else
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter descriptionParameter;
            if (description != null)
            {
                descriptionParameter = new System.Data.Objects.ObjectParameter("Description", description);
            }
            else
            {
                descriptionParameter = new System.Data.Objects.ObjectParameter("Description", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter sequrityLevelParameter;
            if (sequrityLevel.HasValue)
            {
                sequrityLevelParameter = new System.Data.Objects.ObjectParameter("SequrityLevel", sequrityLevel);
            }
            else
            {
                sequrityLevelParameter = new System.Data.Objects.ObjectParameter("SequrityLevel", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter markedNumParameter;
            if (markedNum != null)
            {
                markedNumParameter = new System.Data.Objects.ObjectParameter("MarkedNum", markedNum);
            }
            else
            {
                markedNumParameter = new System.Data.Objects.ObjectParameter("MarkedNum", typeof(string));
            }
    
            return base.ExecuteFunction("OutletUpdate",
                outletIDParameter,
                nameParameter,
                parentIDParameter,
                typeParameter,
                sequentialNumParameter,
                xParameter,
                yParameter,
                pictureIDParameter,
                cableTypeParameter,
                cableColorParameter,
                cableLengthParameter,
                descriptionParameter,
                sequrityLevelParameter,
                markedNumParameter);
        }

        /// <summary>
        /// DeviceID, followed by the sixteen DeviceInsert fields in the same order, including
        /// CableColor before CableType.
        /// </summary>
        public int DeviceUpdate(Nullable<int> deviceID, string name, Nullable<int> parentID, Nullable<int> type, Nullable<int> sequentialNum, Nullable<double> x, Nullable<double> y, Nullable<int> pictureID, Nullable<int> deviceType, Nullable<int> numOfPorts, string manufacturer, string modelNumber, string serialNumber, Nullable<int> cableColor, Nullable<int> cableType, Nullable<double> cableLength, string assetTag)
        {
            System.Data.Objects.ObjectParameter deviceIDParameter;
            if (deviceID.HasValue)
            {
                deviceIDParameter = new System.Data.Objects.ObjectParameter("DeviceID", deviceID);
            }
            else
            {
                deviceIDParameter = new System.Data.Objects.ObjectParameter("DeviceID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter nameParameter;
            if (name != null)
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", name);
            }
            else
            {
                nameParameter = new System.Data.Objects.ObjectParameter("Name", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter typeParameter;
            if (type.HasValue)
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", type);
            }
            else
            {
                typeParameter = new System.Data.Objects.ObjectParameter("Type", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter sequentialNumParameter;
            if (sequentialNum.HasValue)
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", sequentialNum);
            }
            else
            {
                sequentialNumParameter = new System.Data.Objects.ObjectParameter("SequentialNum", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter xParameter;
            if (x.HasValue)
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", x);
            }
            else
            {
                xParameter = new System.Data.Objects.ObjectParameter("X", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter yParameter;
            if (y.HasValue)
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", y);
            }
            else
            {
                yParameter = new System.Data.Objects.ObjectParameter("Y", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter pictureIDParameter;
            if (pictureID.HasValue)
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", pictureID);
            }
            else
            {
                pictureIDParameter = new System.Data.Objects.ObjectParameter("PictureID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter deviceTypeParameter;
            if (deviceType.HasValue)
            {
                deviceTypeParameter = new System.Data.Objects.ObjectParameter("DeviceType", deviceType);
            }
            else
            {
                deviceTypeParameter = new System.Data.Objects.ObjectParameter("DeviceType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter numOfPortsParameter;
            if (numOfPorts.HasValue)
            {
                numOfPortsParameter = new System.Data.Objects.ObjectParameter("NumOfPorts", numOfPorts);
            }
            else
            {
                numOfPortsParameter = new System.Data.Objects.ObjectParameter("NumOfPorts", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter manufacturerParameter;
            if (manufacturer != null)
            {
                manufacturerParameter = new System.Data.Objects.ObjectParameter("Manufacturer", manufacturer);
            }
            else
            {
                manufacturerParameter = new System.Data.Objects.ObjectParameter("Manufacturer", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter modelNumberParameter;
            if (modelNumber != null)
            {
                modelNumberParameter = new System.Data.Objects.ObjectParameter("ModelNumber", modelNumber);
            }
            else
            {
                modelNumberParameter = new System.Data.Objects.ObjectParameter("ModelNumber", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter serialNumberParameter;
            if (serialNumber != null)
            {
                serialNumberParameter = new System.Data.Objects.ObjectParameter("SerialNumber", serialNumber);
            }
            else
            {
                serialNumberParameter = new System.Data.Objects.ObjectParameter("SerialNumber", typeof(string));
            }
    
            System.Data.Objects.ObjectParameter cableColorParameter;
            if (cableColor.HasValue)
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", cableColor);
            }
            else
            {
                cableColorParameter = new System.Data.Objects.ObjectParameter("CableColor", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableTypeParameter;
            if (cableType.HasValue)
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", cableType);
            }
            else
            {
                cableTypeParameter = new System.Data.Objects.ObjectParameter("CableType", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter cableLengthParameter;
            if (cableLength.HasValue)
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", cableLength);
            }
            else
            {
                cableLengthParameter = new System.Data.Objects.ObjectParameter("CableLength", typeof(double));
            }
    
            System.Data.Objects.ObjectParameter assetTagParameter;
            if (assetTag != null)
            {
                assetTagParameter = new System.Data.Objects.ObjectParameter("AssetTag", assetTag);
            }
            else
            {
                assetTagParameter = new System.Data.Objects.ObjectParameter("AssetTag", typeof(string));
            }
    
            return base.ExecuteFunction("DeviceUpdate",
                deviceIDParameter,
                nameParameter,
                parentIDParameter,
                typeParameter,
                sequentialNumParameter,
                xParameter,
                yParameter,
                pictureIDParameter,
                deviceTypeParameter,
                numOfPortsParameter,
                manufacturerParameter,
                modelNumberParameter,
                serialNumberParameter,
                cableColorParameter,
                cableTypeParameter,
                cableLengthParameter,
                assetTagParameter);
        }
    
        /// <summary>
        /// Each result row is a raw byte array returned as stored; this method does not interpret
        /// the bytes.
        /// </summary>
        public System.Data.Objects.ObjectResult<byte[]> LicenseGet(Nullable<int> id)
        {
            System.Data.Objects.ObjectParameter idParameter;
            if (id.HasValue)
            {
                idParameter = new System.Data.Objects.ObjectParameter("Id", id);
            }
            else
            {
                idParameter = new System.Data.Objects.ObjectParameter("Id", typeof(int));
            }
    
            return base.ExecuteFunction<byte[]>("LicenseGet", idParameter);
        }
    
        /// <summary>
        /// A null license is sent as a byte[]-typed null. An empty array is a value and is sent as
        /// zero bytes, so the procedure can tell the two apart.
        /// </summary>
        public int LicenseSet(Nullable<int> id, byte[] license)
        {
            System.Data.Objects.ObjectParameter idParameter;
            if (id.HasValue)
            {
                idParameter = new System.Data.Objects.ObjectParameter("Id", id);
            }
            else
            {
                idParameter = new System.Data.Objects.ObjectParameter("Id", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter licenseParameter;
            if (license != null)
            {
                licenseParameter = new System.Data.Objects.ObjectParameter("License", license);
            }
            else
            {
                licenseParameter = new System.Data.Objects.ObjectParameter("License", typeof(byte[]));
            }
    
            return base.ExecuteFunction("LicenseSet",
                idParameter,
                licenseParameter);
        }

        /// <summary>
        /// Online and Offline are independent nullable ints, and either one may be sent as a null.
        /// </summary>
        public int CollectHistoryData(Nullable<int> online, Nullable<int> offline)
        {
            System.Data.Objects.ObjectParameter onlineParameter;
            if (online.HasValue)
            {
                onlineParameter = new System.Data.Objects.ObjectParameter("Online", online);
            }
            else
            {
                onlineParameter = new System.Data.Objects.ObjectParameter("Online", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter offlineParameter;
            if (offline.HasValue)
            {
                offlineParameter = new System.Data.Objects.ObjectParameter("Offline", offline);
            }
            else
            {
                offlineParameter = new System.Data.Objects.ObjectParameter("Offline", typeof(int));
            }
    
            return base.ExecuteFunction("CollectHistoryData",
                onlineParameter,
                offlineParameter);
        }

        /// <summary>
        /// A missing timestamp becomes a DateTime-typed null. What a null timestamp means is left
        /// to the CollectDashboardAlarms procedure.
        /// </summary>
        public int CollectDashboardAlarms(Nullable<System.DateTime> timestamp)
        {
            System.Data.Objects.ObjectParameter timestampParameter;
            if (timestamp.HasValue)
            {
                timestampParameter = new System.Data.Objects.ObjectParameter("Timestamp", timestamp);
            }
            else
            {
                timestampParameter = new System.Data.Objects.ObjectParameter("Timestamp", typeof(System.DateTime));
            }

            return base.ExecuteFunction("CollectDashboardAlarms", timestampParameter);
        }

        /// <summary>
        /// Rows become DataHistory entities using the default AppendOnly merge option. A row whose
        /// key is already tracked comes back as the tracked instance, and the row's new values are
        /// not copied into it.
        /// </summary>
        public System.Data.Objects.ObjectResult<DataHistory> GetDataHistory(string objectType, string category1, string category2)
        {
            System.Data.Objects.ObjectParameter objectTypeParameter;
            if (objectType != null)
            {
                objectTypeParameter = new System.Data.Objects.ObjectParameter("ObjectType", objectType);
            }
            else
            {
                objectTypeParameter = new System.Data.Objects.ObjectParameter("ObjectType", typeof(string));
            }

            System.Data.Objects.ObjectParameter category1Parameter;
            if (category1 != null)
            {
                category1Parameter = new System.Data.Objects.ObjectParameter("Category1", category1);
            }
            else
            {
                category1Parameter = new System.Data.Objects.ObjectParameter("Category1", typeof(string));
            }

            System.Data.Objects.ObjectParameter category2Parameter;
            if (category2 != null)
            {
                category2Parameter = new System.Data.Objects.ObjectParameter("Category2", category2);
            }
            else
            {
                category2Parameter = new System.Data.Objects.ObjectParameter("Category2", typeof(string));
            }

            return base.ExecuteFunction<DataHistory>("GetDataHistory", objectTypeParameter, category1Parameter, category2Parameter);
        }

        /// <summary>
        /// The same call with an explicit MergeOption. OverwriteChanges replaces tracked values
        /// with the returned rows, PreserveChanges keeps local edits, and NoTracking returns
        /// objects that this context does not track.
        /// </summary>
        public System.Data.Objects.ObjectResult<DataHistory> GetDataHistory(string objectType, string category1, string category2, System.Data.Objects.MergeOption mergeOption)
        {
            System.Data.Objects.ObjectParameter objectTypeParameter;
            if (objectType != null)
            {
                objectTypeParameter = new System.Data.Objects.ObjectParameter("ObjectType", objectType);
            }
            else
            {
                objectTypeParameter = new System.Data.Objects.ObjectParameter("ObjectType", typeof(string));
            }

            System.Data.Objects.ObjectParameter category1Parameter;
            if (category1 != null)
            {
                category1Parameter = new System.Data.Objects.ObjectParameter("Category1", category1);
            }
            else
            {
                category1Parameter = new System.Data.Objects.ObjectParameter("Category1", typeof(string));
            }

            System.Data.Objects.ObjectParameter category2Parameter;
            if (category2 != null)
            {
                category2Parameter = new System.Data.Objects.ObjectParameter("Category2", category2);
            }
            else
            {
                category2Parameter = new System.Data.Objects.ObjectParameter("Category2", typeof(string));
            }

            return base.ExecuteFunction<DataHistory>("GetDataHistory", mergeOption, objectTypeParameter, category1Parameter, category2Parameter);
        }

        /// <summary>
        /// Sends a single DateTime-typed Timestamp, or a typed null, to ClearHistory.
        /// </summary>
        public int ClearHistory(Nullable<System.DateTime> timestamp)
        {
            System.Data.Objects.ObjectParameter timestampParameter;
            if (timestamp.HasValue)
            {
                timestampParameter = new System.Data.Objects.ObjectParameter("Timestamp", timestamp);
            }
            else
            {
                timestampParameter = new System.Data.Objects.ObjectParameter("Timestamp", typeof(System.DateTime));
            }
    
            return base.ExecuteFunction("ClearHistory", timestampParameter);
        }

        /// <summary>
        /// Returns nullable ints. The procedure runs immediately, and its values are streamed on
        /// the single allowed enumeration.
        /// </summary>
        public System.Data.Objects.ObjectResult<Nullable<int>> AlarmsGetByScannerID(Nullable<int> scannerID)
        {
            System.Data.Objects.ObjectParameter scannerIDParameter;
            if (scannerID.HasValue)
            {
                scannerIDParameter = new System.Data.Objects.ObjectParameter("ScannerID", scannerID);
            }
            else
            {
                scannerIDParameter = new System.Data.Objects.ObjectParameter("ScannerID", typeof(int));
            }

            return base.ExecuteFunction<Nullable<int>>("AlarmsGetByScannerID", scannerIDParameter);
        }

        public int AlarmsDeleteByScannerID(Nullable<int> scannerID)
        {
            System.Data.Objects.ObjectParameter scannerIDParameter;
            if (scannerID.HasValue)
            {
                scannerIDParameter = new System.Data.Objects.ObjectParameter("ScannerID", scannerID);
            }
            else
            {
                scannerIDParameter = new System.Data.Objects.ObjectParameter("ScannerID", typeof(int));
            }
    
            return base.ExecuteFunction("AlarmsDeleteByScannerID", scannerIDParameter);
        }

        /// <summary>
        /// The parameter name here is "ScannerId", unlike the "ScannerID" used by the alarm imports
        /// above. Each name must match its own import's declaration.
        /// </summary>
        public int CommandsDeleteByScannerId(Nullable<int> scannerId)
        {
            System.Data.Objects.ObjectParameter scannerIdParameter;
            if (scannerId.HasValue)
            {
                scannerIdParameter = new System.Data.Objects.ObjectParameter("ScannerId", scannerId);
            }
            else
            {
                scannerIdParameter = new System.Data.Objects.ObjectParameter("ScannerId", typeof(int));
            }
    
            return base.ExecuteFunction("CommandsDeleteByScannerId", scannerIdParameter);
        }

        /// <summary>
        /// Deletes commands by status through the procedure. The int status value is passed
        /// unchanged.
        /// </summary>
        public int CommandsDeleteByStatus(Nullable<int> status)
        {
            System.Data.Objects.ObjectParameter statusParameter;
            if (status.HasValue)
            {
                statusParameter = new System.Data.Objects.ObjectParameter("Status", status);
            }
            else
            {
                statusParameter = new System.Data.Objects.ObjectParameter("Status", typeof(int));
            }
    
            return base.ExecuteFunction("CommandsDeleteByStatus", statusParameter);
        }

        public int DashboardAlarmsDeleteByStatus(Nullable<int> status)
        {
            System.Data.Objects.ObjectParameter statusParameter;
            if (status.HasValue)
            {
                statusParameter = new System.Data.Objects.ObjectParameter("Status", status);
            }
            else
            {
                statusParameter = new System.Data.Objects.ObjectParameter("Status", typeof(int));
            }
    
            return base.ExecuteFunction("DashboardAlarmsDeleteByStatus", statusParameter);
        }

        /// <summary>
        /// The parameter for this import is named "Date", not "Timestamp" as in ClearHistory.
        /// </summary>
        public int ChangesDeleteByTimestamp(Nullable<System.DateTime> date)
        {
            System.Data.Objects.ObjectParameter dateParameter;
            if (date.HasValue)
            {
                dateParameter = new System.Data.Objects.ObjectParameter("Date", date);
            }
            else
            {
                dateParameter = new System.Data.Objects.ObjectParameter("Date", typeof(System.DateTime));
            }
    
            return base.ExecuteFunction("ChangesDeleteByTimestamp", dateParameter);
        }

        /// <summary>
        /// Rows are instances of the AlarmsCleanupByScanner_Result complex type. They are not
        /// entities, so this context does not track them.
        /// </summary>
        public System.Data.Objects.ObjectResult<AlarmsCleanupByScanner_Result> AlarmsCleanupByScanner(Nullable<int> totalNumOfAlarmPerScanner)
        {
            System.Data.Objects.ObjectParameter totalNumOfAlarmPerScannerParameter;
            if (totalNumOfAlarmPerScanner.HasValue)
            {
                totalNumOfAlarmPerScannerParameter = new System.Data.Objects.ObjectParameter("TotalNumOfAlarmPerScanner", totalNumOfAlarmPerScanner);
            }
            else
            {
                totalNumOfAlarmPerScannerParameter = new System.Data.Objects.ObjectParameter("TotalNumOfAlarmPerScanner", typeof(int));
            }

            return base.ExecuteFunction<AlarmsCleanupByScanner_Result>("AlarmsCleanupByScanner", totalNumOfAlarmPerScannerParameter);
        }

        /// <summary>
        /// Mirrors AlarmsCleanupByScanner, but counts per category, and returns rows of the
        /// AlarmsCleanupByCategory_Result type.
        /// </summary>
        public System.Data.Objects.ObjectResult<AlarmsCleanupByCategory_Result> AlarmsCleanupByCategory(Nullable<int> totalNumOfAlarmPerCategory)
        {
            System.Data.Objects.ObjectParameter totalNumOfAlarmPerCategoryParameter;
            if (totalNumOfAlarmPerCategory.HasValue)
            {
                totalNumOfAlarmPerCategoryParameter = new System.Data.Objects.ObjectParameter("TotalNumOfAlarmPerCategory", totalNumOfAlarmPerCategory);
            }
            else
            {
                totalNumOfAlarmPerCategoryParameter = new System.Data.Objects.ObjectParameter("TotalNumOfAlarmPerCategory", typeof(int));
            }
            return base.ExecuteFunction<AlarmsCleanupByCategory_Result>("AlarmsCleanupByCategory", totalNumOfAlarmPerCategoryParameter);
        }

        public int WorkOrdersDeleteByScannerID(Nullable<int> scannerId)
        {
            System.Data.Objects.ObjectParameter scannerIdParameter;
            if (scannerId.HasValue)
            {
                scannerIdParameter = new System.Data.Objects.ObjectParameter("ScannerId", scannerId);
            }
            else
            {
                scannerIdParameter = new System.Data.Objects.ObjectParameter("ScannerId", typeof(int));
            }
    
            return base.ExecuteFunction("WorkOrdersDeleteByScannerID", scannerIdParameter);
        }

        /// <summary>
        /// PanelVersion is a string and is sent as a typed null when missing. PanelID is an int.
        /// </summary>
        public int PanelUpdateVersion(Nullable<int> panelID, string panelVersion)
        {
            System.Data.Objects.ObjectParameter panelIDParameter;
            if (panelID.HasValue)
            {
                panelIDParameter = new System.Data.Objects.ObjectParameter("PanelID", panelID);
            }
            else
            {
                panelIDParameter = new System.Data.Objects.ObjectParameter("PanelID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter panelVersionParameter;
            if (panelVersion != null)
            {
                panelVersionParameter = new System.Data.Objects.ObjectParameter("PanelVersion", panelVersion);
            }
            else
            {
                panelVersionParameter = new System.Data.Objects.ObjectParameter("PanelVersion", typeof(string));
            }
    
            return base.ExecuteFunction("PanelUpdateVersion",
                panelIDParameter,
                panelVersionParameter);
        }

        public int UpdatePanelSwitchPortsChanges(Nullable<int> panelID)
        {
            System.Data.Objects.ObjectParameter panelIDParameter;
            if (panelID.HasValue)
            {
                panelIDParameter = new System.Data.Objects.ObjectParameter("PanelID", panelID);
            }
            else
            {
                panelIDParameter = new System.Data.Objects.ObjectParameter("PanelID", typeof(int));
            }
    
            return base.ExecuteFunction("UpdatePanelSwitchPortsChanges", panelIDParameter);
        }

        /// <summary>
        /// Calls the ExecuteFunction overload with no parameters.
        /// </summary>
        public int ClearDataHistory()
        {
            return base.ExecuteFunction("ClearDataHistory");
        }

        /// <summary>
        /// Nullable bools are sent boxed when set; otherwise they are sent as a typeof(bool) null.
        /// </summary>
        public int PanelPortUpdatePortUse(Nullable<int> panelPortID, Nullable<bool> enablePortUse, Nullable<bool> isConnected)
        {
            System.Data.Objects.ObjectParameter panelPortIDParameter;
            if (panelPortID.HasValue)
            {
                panelPortIDParameter = new System.Data.Objects.ObjectParameter("PanelPortID", panelPortID);
            }
            else
            {
                panelPortIDParameter = new System.Data.Objects.ObjectParameter("PanelPortID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter enablePortUseParameter;
            if (enablePortUse.HasValue)
            {
                enablePortUseParameter = new System.Data.Objects.ObjectParameter("EnablePortUse", enablePortUse);
            }
            else
            {
                enablePortUseParameter = new System.Data.Objects.ObjectParameter("EnablePortUse", typeof(bool));
            }
    
            System.Data.Objects.ObjectParameter isConnectedParameter;
            if (isConnected.HasValue)
            {
                isConnectedParameter = new System.Data.Objects.ObjectParameter("IsConnected", isConnected);
            }
            else
            {
                isConnectedParameter = new System.Data.Objects.ObjectParameter("IsConnected", typeof(bool));
            }
    
            return base.ExecuteFunction("PanelPortUpdatePortUse",
                panelPortIDParameter,
                enablePortUseParameter,
                isConnectedParameter);
        }
    
        /// <summary>
        /// The parameter is named "panelId", in lower camel case. Scanner is a RackEquipment
        /// subtype, as the OfType&lt;Scanner&gt; queries below show. The returned scanners are
        /// tracked under the default AppendOnly option.
        /// </summary>
        public System.Data.Objects.ObjectResult<Scanner> GetScannerByPanelId(Nullable<int> panelId)
        {
            System.Data.Objects.ObjectParameter panelIdParameter;
            if (panelId.HasValue)
            {
                panelIdParameter = new System.Data.Objects.ObjectParameter("panelId", panelId);
            }
            else
            {
                panelIdParameter = new System.Data.Objects.ObjectParameter("panelId", typeof(int));
            }
    
            return base.ExecuteFunction<Scanner>("GetScannerByPanelId", panelIdParameter);
        }

        /// <summary>
        /// The MergeOption overload controls how scanners that are already tracked are reconciled
        /// with the returned rows.
        /// </summary>
        public System.Data.Objects.ObjectResult<Scanner> GetScannerByPanelId(Nullable<int> panelId, System.Data.Objects.MergeOption mergeOption)
        {
            System.Data.Objects.ObjectParameter panelIdParameter;
            if (panelId.HasValue)
            {
                panelIdParameter = new System.Data.Objects.ObjectParameter("panelId", panelId);
            }
            else
            {
                panelIdParameter = new System.Data.Objects.ObjectParameter("panelId", typeof(int));
            }
    
            return base.ExecuteFunction<Scanner>("GetScannerByPanelId", mergeOption, panelIdParameter);
        }

        /// <summary>
        /// ParentID and Level are both passed to the procedure, which returns Location entities
        /// tracked in this context.
        /// </summary>
        public System.Data.Objects.ObjectResult<Location> GetLocationByParentID(Nullable<int> parentID, Nullable<int> level)
        {
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter levelParameter;
            if (level.HasValue)
            {
                levelParameter = new System.Data.Objects.ObjectParameter("Level", level);
            }
            else
            {
                levelParameter = new System.Data.Objects.ObjectParameter("Level", typeof(int));
            }
    
            return base.ExecuteFunction<Location>("GetLocationByParentID", parentIDParameter, levelParameter);
        }

        public System.Data.Objects.ObjectResult<Location> GetLocationByParentID(Nullable<int> parentID, Nullable<int> level, System.Data.Objects.MergeOption mergeOption)
        {
            System.Data.Objects.ObjectParameter parentIDParameter;
            if (parentID.HasValue)
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", parentID);
            }
            else
            {
                parentIDParameter = new System.Data.Objects.ObjectParameter("ParentID", typeof(int));
            }
    
            System.Data.Objects.ObjectParameter levelParameter;
            if (level.HasValue)
            {
                levelParameter = new System.Data.Objects.ObjectParameter("Level", level);
            }
            else
            {
                levelParameter = new System.Data.Objects.ObjectParameter("Level", typeof(int));
            }
    
            return base.ExecuteFunction<Location>("GetLocationByParentID", mergeOption, parentIDParameter, levelParameter);
        }
        #endregion

        /// <summary>
        /// Moves an entity from srcContext into dstContext. A copy with the same key in dstContext
        /// is dropped if it is Unchanged, and the move is refused if that copy has pending changes.
        /// The entity is then detached from the source and attached to the destination, all under
        /// one write lock.
        /// </summary>
        public static void TransferObject(System.Data.Objects.DataClasses.IEntityWithKey entity, ObjectContext srcContext, ObjectContext dstContext, System.Threading.ReaderWriterLock locker)
        {
            // Only the destination's state manager is consulted. The source must currently track
            // the entity, otherwise the Detach call below throws.
            System.Data.Objects.ObjectStateManager objectManager = dstContext.ObjectStateManager;
            ObjectStateEntry entry;
            // The write lock covers the check, both detaches and the attach. Readers that take the
            // same ReaderWriterLock therefore see the entity either before or after the move,
            // never partway through.
            using (Locker objlocker = new Locker(locker, LockerType.Write))
            {
                if (objectManager.TryGetObjectStateEntry(entity.EntityKey, out entry))
                {
                    // An Unchanged copy carries no pending edits, so dropping it loses nothing.
                    // GetObjectByKey returns the instance that dstContext actually tracks, which
                    // may be a different object from entity.
                    if (entry.State == EntityState.Unchanged)
                    {
                        dstContext.Detach(dstContext.GetObjectByKey(entity.EntityKey));
                    }
                    else
                    {
                        // Replacing an Added, Modified or Deleted copy would discard its pending
                        // changes, so the move stops. The message carries the runtime type and the
                        // key.
                        throw new ApplicationException(string.Format("Database context conflict for object type: {0}, ID: {1}", entity.GetType().ToString(), entity.EntityKey.ToString()));
                    }
                }
                srcContext.Detach(entity);
                // The entity arrives in the Unchanged state. Edits it held in srcContext are not
                // carried over as pending updates in dstContext.
                dstContext.Attach(entity);
            }
        }

        #region Properties
        /// <summary>
        /// Resolves a type-name string and an id to one entity by calling that type's static lookup
        /// with this context. Only the case labels below are accepted; set names such as
        /// "Locations" are rejected.
        /// </summary>
        internal System.Data.Objects.DataClasses.EntityObject GetObject(string entityTypeName, int id)
        {
            EntityObject entityToReturn = null;
            switch (entityTypeName)
            {
                case "Location":
                    entityToReturn = Location.GetLocationById(id, this);
                    break;
                case "PermGroup":
                    // The ObnoLix prefix is needed because PermGroup, RackEquipment, General and
                    // ScheduledBackup are also ObjectSet property names in this class, and the
                    // property would otherwise be chosen.
                    entityToReturn = ObnoLix.PermGroup.GetPermGroupById(id, this);
                    break;
                case "User":
                    entityToReturn = User.GetUserById(id, this);
                    break;
                case "ScannerPort":
                    entityToReturn = ScannerPort.GetScannerPort(id, this);
                    break;
                case "WorkOrder":
                    entityToReturn = WorkOrder.GetWorkOrder(id, this);
                    break;
                // PatchCord is a PortConnection subtype, as the OfType<PatchCord> query in
                // FillChangesWithAlarms shows. It has no ObjectSet property of its own and is
                // looked up through its own static method.
                case "PatchCord":
                    entityToReturn = PatchCord.GetPatchCord(id, this);
                    break;
                case "Alarm":
                    entityToReturn = Alarm.GetAlarm(id, this);
                    break;                
                case "RackEquipment":
                    entityToReturn = ObnoLix.RackEquipment.GetRackEquipment(id, this);
                    break;
                case "Log":
                    entityToReturn = Log.GetLog(id, this);
                    break;
                case "Subnet":
                    entityToReturn = Subnet.GetSubnet(id, this);
                    break;
                case "TrapClient":
                    entityToReturn = TrapClient.GetTrapClient(id, this);
                    break;
                case "MacIp":
                    entityToReturn = MacIp.GetMacIp(id, this);
                    break;
                case "Cluster":
                    entityToReturn = Cluster.GetCluster(id, this);
                    break;
                case "General":
                    entityToReturn = ObnoLix.General.GetGeneral(id, this);
                    break;
                case "SmtpConfig":
                    entityToReturn = SmtpConfig.GetSmtpConfig(id, this);
                    break;
                case "SnmpAgent":
                    entityToReturn = SnmpAgent.GetSnmpAgent(id, this);
                    break;
                case "ScheduledBackup":
                    entityToReturn = ObnoLix.ScheduledBackup.GetScheduledBackup(id, this);
                    break;
                case "ReportTemplate":
                    entityToReturn = ReportTemplate.GetReportTemplateById(id, this);
                    break;
                case "GeneratedReport":
                    entityToReturn = GeneratedReport.GetGeneratedReportById(id, this);
                    break;
                default:
                    // A null entityTypeName also reaches this branch, because a switch on a null
                    // string matches no case label.
                    throw new ArgumentException(string.Format("Entity type '{0}' does not exist or not supported", entityTypeName), "entityTypeName");
            }

            return entityToReturn;
        }

        /// <summary>
        /// Links each Change to the current state of the entity it names. Entities are loaded with
        /// one query per entity type rather than one query per change. The first pass groups the
        /// changes, and the second pass hands each type's ids and per-id change lists to its filler
        /// method.
        /// </summary>
        internal void LoadChangedObjects(List<Change> changes)
        {
            // Keyed by EntityType and then by EntityID. Each innermost list holds every change for
            // one entity, so a single loaded entity can become the RelatedObject of several
            // changes.
            Dictionary<string, Dictionary<int, List<Change>>> changesPerEntityType = new Dictionary<string, Dictionary<int, List<Change>>>();
            // Holds ids per type in arrival order, one entry per change. Changes (Location, 5),
            // (Location, 5) and (User, 2) give Location → [5, 5] and User → [2]. The grouping
            // above gives Location → {5: [c1, c2]} and User → {2: [c3]}.
            Dictionary<string, List<int>> idsPerEntityType = new Dictionary<string, List<int>>();

            foreach (Change change in changes)
            {
                // Both dictionaries gain a key in the same step. Testing one of them for the type
                // is therefore enough, and every key in idsPerEntityType has a matching entry in
                // changesPerEntityType for the lookup in the second loop.
                if (!idsPerEntityType.ContainsKey(change.EntityType))
                {
                    Dictionary<int, List<Change>> changeDict = new Dictionary<int,List<Change>>();
                    changesPerEntityType.Add(change.EntityType, changeDict);

                    List<int> idsToLoad = new List<int>();
                    idsPerEntityType.Add(change.EntityType, idsToLoad);
                }

                if (!changesPerEntityType[change.EntityType].ContainsKey(change.EntityID))
                {
                    List<Change> list = new List<Change>();
                    changesPerEntityType[change.EntityType].Add(change.EntityID, list);
                }

                changesPerEntityType[change.EntityType][change.EntityID].Add(change);
                // Duplicate ids are kept. They only repeat an equality inside the OR filter; the
                // store still returns each row once.
                idsPerEntityType[change.EntityType].Add(change.EntityID);
            }

            // Types are visited in dictionary enumeration order, which Dictionary does not define.
            // An unsupported type throws only when it is reached, after earlier types have already
            // had their changes filled.
            foreach (string entityType in idsPerEntityType.Keys)
            {
                int[] ids = idsPerEntityType[entityType].ToArray();
                var subChangesDictionary = changesPerEntityType[entityType];
                switch (entityType)
                {
                    case "Location":
                        FillChangesWithLocations(subChangesDictionary, ids);
                        break;
                    case "User":
                        FillChangesWithUsers(subChangesDictionary, ids);
                        break;
                    case "PermGroup":
                        FillChangesWithPermGroups(subChangesDictionary, ids);
                        break;
                    case "RackEquipment":
                        FillChangesWithRackEquipment(subChangesDictionary, ids);
                        break;
                    case "Alarm":
                        FillChangesWithAlarms(subChangesDictionary, ids);
                        break;
                    case "WorkOrder":
                        FillChangesWithWorkOrders(subChangesDictionary, ids);
                        break;
                    case "ScannerPort":
                        FillChangesWithScannerPorts(subChangesDictionary, ids);
                        break;
                    case "ScannerLicense":
                        FillChangesWithScannerLicenses(subChangesDictionary, ids);
                        break;
                    case "Log":
                        FillChangesWithLogs(subChangesDictionary, ids);
                        break;
                    case "Subnet":
                        FillChangesWithSubnets(subChangesDictionary, ids);
                        break;
                    case "TrapClient":
                        FillChangesWithTrapClients(subChangesDictionary, ids);
                        break;
                    case "MacIp":
                        FillChangesWithMacIps(subChangesDictionary, ids);
                        break;
                    case "Cluster":
                        FillChangesWithClusters(subChangesDictionary, ids);
                        break;
                    case "ReportTemplate":
                        FillChangesWithReportTemplates(subChangesDictionary, ids);
                        break;
                    case "GeneratedReport":
                        FillChangesWithGeneratedReports(subChangesDictionary, ids);
                        break;
                    case "Dashboard":
                        FillChangesWithDashboards(subChangesDictionary, ids);
                        break;
                    case "Picture":
                        FillChangesWithPictures(subChangesDictionary, ids);
                        break;
                    case "PortConnection":
                        FillChangesWithPortConnections(subChangesDictionary, ids);
                        break;
                    case "Port":
                        FillChangesWithPorts(subChangesDictionary, ids);
                        break;
                    default:
                        // The accepted types differ from GetObject's. Dashboard, Picture, Port,
                        // PortConnection and ScannerLicense are handled only here, while General,
                        // ScheduledBackup, SmtpConfig, SnmpAgent and PatchCord are handled only in
                        // GetObject.
                        throw new ApplicationException(string.Format("Entity type '{0}' does not exist or not supported", entityType));
                }
            }
        }

        /// <summary>
        /// Builds a single-column key. entitySetName must be container-qualified, as in
        /// DoesEntityExistsInDB(7, "WebEntities.Locations", "LocationID").
        /// </summary>
        public bool DoesEntityExistsInDB(int enityId, string entitySetName, string columnIdName)
        {
            EntityKey key = BuildEntityKey(enityId, entitySetName, columnIdName);
            return DoesEntityExistsInDB(key);
        }

        /// <summary>
        /// TryGetObjectByKey looks in this context first and queries the store only when the key is
        /// not tracked. A tracked entity is therefore reported from memory, and an entity found in
        /// the store becomes tracked as a side effect. This method takes no lock, unlike the
        /// InContext variants.
        /// </summary>
        public bool DoesEntityExistsInDB(System.Data.EntityKey entityKey)
        {
            object entity;
            return TryGetObjectByKey(entityKey, out entity);
        }
        /// <summary>
        /// Checks only this context's ObjectStateManager and never queries the store, under a read
        /// lock. An entry in any tracked state, including Added, Modified or Deleted, counts as
        /// present.
        /// </summary>
        internal bool DoesEntityExistsInContext(System.Data.EntityKey key, System.Threading.ReaderWriterLock locker)
        {
            System.Data.Objects.ObjectStateEntry os = null;
            using (Locker objlocker = new Locker(locker, LockerType.Read))
            {
                return ObjectStateManager.TryGetObjectStateEntry(key, out os);
            }
        }
        /// <summary>
        /// The lookup uses entityToCheck.EntityKey, so any other tracked instance with the same key
        /// also returns true; object identity is not compared.
        /// </summary>
        internal bool DoesEntityExistsInContext(System.Data.Objects.DataClasses.IEntityWithKey entityToCheck, System.Threading.ReaderWriterLock locker)
        {
            System.Data.Objects.ObjectStateEntry os = null;
            using (Locker objlocker = new Locker(locker, LockerType.Read))
            {
                return ObjectStateManager.TryGetObjectStateEntry(entityToCheck.EntityKey, out os);
            }
        }

        /// <summary>
        /// GetObjectByKey falls back to a store query when the key is not tracked, and throws
        /// ObjectNotFoundException if neither the context nor the store has it. The read lock is
        /// held during that query as well.
        /// </summary>
        internal object GetObjectFromContext(EntityKey key, System.Threading.ReaderWriterLock locker)
        {
            using (Locker objlocker = new Locker(locker, LockerType.Read))
            {
                return GetObjectByKey(key);
            }
        }
        /// <summary>
        /// The key has one member, named columnIdName, holding the boxed int id, so composite keys
        /// cannot be built here. The EntityKey constructor requires a container-qualified set name.
        /// </summary>
        internal static EntityKey BuildEntityKey(int enityId, string entitySetName, string columnIdName)
        {
            System.Collections.Generic.IEnumerable<KeyValuePair<string, object>> keyValueList = new KeyValuePair<string, object>[] { new KeyValuePair<string, object>(columnIdName, enityId) };
            return new EntityKey(entitySetName, keyValueList);
        }

        /// <summary>
        /// Detaches this context's copy of the key if that copy is Unchanged. Nothing happens when
        /// the key is not tracked, and an exception is thrown when the tracked copy has pending
        /// changes. It runs under a write lock because it changes the state manager.
        /// </summary>
        internal void DetachObjectFromContext(System.Data.Objects.DataClasses.IEntityWithKey entity, System.Threading.ReaderWriterLock locker)
        {
            System.Data.Objects.ObjectStateEntry os;
            using (Locker objlocker = new Locker(locker, LockerType.Write))
            {
                if (ObjectStateManager.TryGetObjectStateEntry(entity.EntityKey, out os))
                {
                    if (os.State == EntityState.Unchanged)
                    {
                        // The instance detached is the one the context tracks under this key,
                        // which need not be the same reference as entity.
                        Detach(GetObjectByKey(entity.EntityKey));
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Database context conflict for object type: {0}, ID: {1}", entity.GetType().ToString(), entity.EntityKey.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Builds e =&gt; sel(e) == v1 | sel(e) == v2 | ..., an OR of equalities that LINQ to
        /// Entities can translate. The FillChangesWith methods use it to filter by lists of ids. A
        /// null selector or a null values argument throws ArgumentNullException before any work is
        /// done.
        /// </summary>
        internal static Expression<Func<TElement, bool>> BuildContainsExpression<TElement, TValue>(Expression<Func<TElement, TValue>> valueSelector, IEnumerable<TValue> values)
        {
            if (valueSelector == null)
            {
                throw new ArgumentNullException("valueSelector");
            }
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            // The selector's own parameter is reused for the result lambda, because every equality
            // embeds valueSelector.Body, which refers to that parameter object.
            ParameterExpression parameter = valueSelector.Parameters.Single();
            // An empty list yields e => false, so the query returns no rows. An OR tree cannot be
            // built from zero elements. Note that values is enumerated here and again by Select,
            // so a lazily computed sequence is evaluated twice.
            if (!values.Any())
            {
                ParameterExpression emptyParameter = Expression.Parameter(typeof(TElement), "e");
                return Expression.Lambda<Func<TElement, bool>>(Expression.Constant(false, typeof(bool)), emptyParameter);
            }
            // Each value becomes a typed constant node, so the ids appear literally in the
            // translated query. Three ids give three equality nodes.
            Expression[] equalities = values.Select(value => (Expression)Expression.Equal(valueSelector.Body, Expression.Constant(value, typeof(TValue)))).ToArray();
            // The equalities from index 0 to Length - 1 are combined by repeated halving. For n
            // ids the tree depth is about log2(n) rather than n.
            Expression body = BuildExpressionTree(equalities, 0, equalities.Length - 1);
            return Expression.Lambda<Func<TElement, bool>>(body, parameter);
        }

        /// <summary>
        /// Splits the range [startIndex, endIndex] at its midpoint and ORs the two halves
        /// recursively. With five expressions, 0..4 splits at 2 into 0..2 and 3..4, and 0..2 splits
        /// at 1 into 0..1 and 2, giving ((e0|e1)|e2)|(e3|e4). The caller must ensure startIndex
        /// &lt;= endIndex.
        /// </summary>
        internal static Expression BuildExpressionTree(Expression[] expressions, int startIndex, int endIndex)
        {
            if (startIndex == endIndex)
            {
                return expressions[startIndex];
            }
            int middle = (startIndex + endIndex) / 2;
            // Expression.Or on bool operands is a logical OR that evaluates both sides. LINQ to
            // Entities translates it to an SQL OR.
            return Expression.Or(BuildExpressionTree(expressions, startIndex, middle), BuildExpressionTree(expressions, middle + 1, endIndex));
        }

        /// <summary>
        /// Loads a navigation reference at most once. The IsLoaded test avoids a second store query
        /// when the reference was already loaded, for example by an Include.
        /// </summary>
        internal static void LoadReference(EntityReference reference)
        {
            if (!reference.IsLoaded)
            {
                reference.Load();
            }
        }
        #endregion

        #region Private helper methods

        /// <summary>
        /// Reloads the changed locations with their Address and hands them to LocationManager. It
        /// then refreshes the first port of each changed location and links each Change to its
        /// Location.
        /// </summary>
        private void FillChangesWithLocations(Dictionary<int, List<Change>> locationsDict, int[] locationIds)
        {
            //eager loading
            Ports.ToList();
            // Both whole sets are materialized and the lists discarded. This makes every port and
            // connection tracked, so relationship fix-up links them to the locations loaded next.
            PortConnections.ToList();
            // A deferred query that has not run yet. Including Address brings each location's
            // address in the same query.
            IQueryable<Location> locations = Locations.Include("Address").Where(BuildContainsExpression<Location, int>(loc => loc.LocationID, locationIds));

            // This is the first execution of the query. ToDictionary needs unique LocationIDs,
            // which the entity key guarantees.
            Dictionary<int, Location> updatedLocationsDic = locations.ToDictionary<Location,int>(l=>l.LocationID);
            // The reloaded locations, keyed by id, are passed to LocationManager before any change
            // is linked to them.
            LocationManager.Instance.ReplaceLocationClasses(this, updatedLocationsDic, true);
            
            // Enumerating locations again runs the query a second time. Under the default
            // AppendOnly option, it yields the instances already tracked from the first run.
            foreach (Location l in locations)
            {
                // Ids that have changes but no returned row, such as deleted rows, are never
                // visited here. Their changes keep whatever RelatedObject they had. The same holds
                // in every filler method below.
                if (locationsDict.ContainsKey(l.LocationID))
                {
                    // Only the first port of a location is refreshed. A location with no ports
                    // skips the refresh but still gets its changes linked.
                    var port = l.Ports.FirstOrDefault();
                    if (port != null)
                    {
                        //refresh port state
                        port.RefreshState(this, true);
                        //OutletPort additional state
                        if (port is OutletPort)
                        {
                            (port as OutletPort).RefreshChannelState(true, true);
                        }
                    }
                    // Every change on this location points to the same tracked Location instance.
                    foreach (Change c in locationsDict[l.LocationID])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithUsers(Dictionary<int, List<Change>> usersDict, int[] userIds)
        {
            // PermGroup and Domain come in the same query as each user, so a linked User carries
            // both.
            IQueryable<User> users = Users.Include("PermGroup").Include("Domain").Where(BuildContainsExpression<User, int>(u => u.UserID, userIds));

            foreach (User u in users)
            {
                if (usersDict.ContainsKey(u.UserID))
                {
                    foreach (Change c in usersDict[u.UserID])
                    {
                        c.RelatedObject = u;
                    }
                }
            }
        }

        private void FillChangesWithPermGroups(Dictionary<int, List<Change>> permGroupsDict, int[] groupIds)
        {
            // Uses the PermGroup ObjectSet property. Each group arrives with its Members and
            // Permissions collections.
            IQueryable<PermGroup> groups = PermGroup.Include("Members").Include("Permissions").Where(BuildContainsExpression<PermGroup, int>(gr => gr.GrpID, groupIds));

            foreach (PermGroup gr in groups)
            {
                if (permGroupsDict.ContainsKey(gr.GrpID))
                {
                    foreach (Change c in permGroupsDict[gr.GrpID])
                    {
                        c.RelatedObject = gr;
                    }
                }
            }
        }

        private void FillChangesWithReportTemplates(Dictionary<int, List<Change>> reportTemplatesDict, int[] reportTemplateIds)
        {
            // Each template brings its GeneratedReports collection and its Schedule in the same
            // query.
            IQueryable<ReportTemplate> reportTemplates = ReportTemplates.Include("GeneratedReports").Include("Schedule").Where(BuildContainsExpression<ReportTemplate, int>(rt => rt.ReportTemplateID, reportTemplateIds));

            foreach (ReportTemplate rt in reportTemplates)
            {
                if (reportTemplatesDict.ContainsKey(rt.ReportTemplateID))
                {
                    foreach (Change c in reportTemplatesDict[rt.ReportTemplateID])
                    {
                        c.RelatedObject = rt;
                    }
                }
            }
        }

        private void FillChangesWithGeneratedReports(Dictionary<int, List<Change>> reportsDict, int[] reportIds)
        {
            // Each generated report brings its ReportTemplate.
            IQueryable<GeneratedReport> reports =  GeneratedReports
                                                  .Include("ReportTemplate")
                                                  .Where(BuildContainsExpression<GeneratedReport, int>(r => r.GeneratedReportID, reportIds));

            foreach (GeneratedReport r in reports)
            {
                if (reportsDict.ContainsKey(r.GeneratedReportID))
                {
                    foreach (Change c in reportsDict[r.GeneratedReportID])
                    {
                        c.RelatedObject = r;
                    }
                }
            }
        }

        private void FillChangesWithScannerLicenses(Dictionary<int, List<Change>> scannerLicensesDict, int[] ids)
        {
            // Licenses are matched on ScannerHWID, so Change.EntityID for this type is compared
            // against ScannerHWID. Each license's Scanner is included.
            IQueryable<ScannerLicense> scannerLicenses = ScannerLicenses.Include("Scanner").Where(BuildContainsExpression<ScannerLicense, int>(sc => sc.ScannerHWID, ids));
            foreach (ScannerLicense sl in scannerLicenses)
            {
                if (scannerLicensesDict.ContainsKey(sl.ScannerHWID))
                {
                    foreach (Change c in scannerLicensesDict[sl.ScannerHWID])
                    {
                        // ReplaceFields runs once per change, so a license with three changes
                        // calls it three times on the same Scanner. A license without a Scanner is
                        // still linked.
                        if (sl.Scanner != null)
                        {
                            ScannerManager.Instance.ReplaceFields(sl.Scanner);     
                        }
                        c.RelatedObject = sl;
                    }
                }
            }
        }

        /// <summary>
        /// Loads in two stages. A plain query reads base RackEquipment rows only to learn each
        /// EquipType. The ids are then grouped by type, and each group is reloaded through OfType
        /// with the includes that its subtype needs.
        /// </summary>
        private void FillChangesWithRackEquipment(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            IQueryable<RackEquipment> rackEquip = RackEquipment.Where(BuildContainsExpression<RackEquipment, int>(e => e.EquipID, equipIds));
            // Executes the base query. Duplicate ids in equipIds map to a single row, so the
            // dictionary holds distinct equipment.
            Dictionary<int, RackEquipment> rackEquipDict = rackEquip.ToDictionary(e => e.EquipID);
            // Maps an EquipType value to a list of EquipIDs. With equipIds [3, 8, 9], where 3 is a
            // smart panel and 8 and 9 are switches, it becomes {SmartPanel: [3], Switch: [8, 9]}.
            Dictionary<int, List<int>> equipIdsPerType = new Dictionary<int, List<int>>();
            foreach (RackEquipment equipment in rackEquipDict.Values)
            {
                if (!equipIdsPerType.ContainsKey(equipment.EquipType))
                {
                    List<int> list = new List<int>();
                    equipIdsPerType.Add(equipment.EquipType, list);
                }

                equipIdsPerType[equipment.EquipType].Add(equipment.EquipID);
            }

            foreach (int equipType in equipIdsPerType.Keys)
            {
                int[] ids = equipIdsPerType[equipType].ToArray();

                // The stored int is cast to EquipmentType. Any value not listed, including numbers
                // that have no enum member, falls to FillChangesWithEquipment, which includes only
                // Rack.
                switch ((EquipmentType)equipType)
                {
                    case EquipmentType.SmartPanel:
                        // The equipDict passed on is the change dictionary received from
                        // LoadChangedObjects, not rackEquipDict. Each typed method links the
                        // changes itself.
                        FillChangesWithPanel(equipDict, ids);
                        break;
                    case EquipmentType.Scanner:
                        FillChangesWithScanner(equipDict, ids);
                        break;                    
                    case EquipmentType.Switch:
                        FillChangesWithSwitch(equipDict, ids);
                        break;
                    case EquipmentType.Server:
                        FillChangesWithServer(equipDict, ids);
                        break;
                    case EquipmentType.PassivePanel:
                        FillChangesWithPassivePanel(equipDict, ids);
                        break;
                    case EquipmentType.ContactPanel:
                        FillChangesWithContactPanel(equipDict, ids);
                        break;
                    default:
                        FillChangesWithEquipment(equipDict, ids);
                        break;
                }
            }
        }

        private void FillChangesWithEquipment(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // Queries the base set with only Rack included. The entities still materialize as
            // their concrete subtype.
            IQueryable<RackEquipment> equipments = RackEquipment.Include("Rack").Where(BuildContainsExpression<RackEquipment, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment eqr in equipments)
            {
                if (equipDict.ContainsKey(eqr.EquipID))
                {
                    foreach (Change c in equipDict[eqr.EquipID])
                    {
                        c.RelatedObject = eqr;
                    }
                }
            }
        }

        private void FillChangesWithPanel(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // OfType restricts the query to SmartPanel rows and allows subtype navigation paths.
            // The path ScannerPort.Scanner loads the scanner port and its scanner in one step.
            IQueryable<SmartPanel> smartEquipments = RackEquipment
                                                    .OfType<SmartPanel>()
                                                    .Include("Rack")
                                                    .Include("ScannerPort.Scanner")
                                                    .Include("Ports")
                                                    .Where(BuildContainsExpression<SmartPanel, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment eqr in smartEquipments)
            {
                if (equipDict.ContainsKey(eqr.EquipID))
                {
                    foreach (Change c in equipDict[eqr.EquipID])
                    {
                        c.RelatedObject = eqr;
                    }
                }
            }
        }

        private void FillChangesWithScanner(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // Each scanner brings its Rack and its ScannerLicense.
            IQueryable<Scanner> smartEquipments = RackEquipment
                                                .OfType<Scanner>()
                                                .Include("Rack")
                                                .Include("ScannerLicense")
                                                .Where(BuildContainsExpression<Scanner, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment eqr in smartEquipments)
            {
                if (equipDict.ContainsKey(eqr.EquipID))
                {
                    foreach (Change c in equipDict[eqr.EquipID])
                    {
                        // ReplaceFields receives the freshly loaded scanner before each change is
                        // linked. With two changes on one scanner it runs twice.
                        ScannerManager.Instance.ReplaceFields(eqr as Scanner);
                        c.RelatedObject = eqr;
                    }
                }
            }

        }
        
        private void FillChangesWithSwitch(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // Each switch brings its Rack, Subnets, Ports and Cassettes.
            IQueryable<Switch> switches = RackEquipment
                                            .OfType<Switch>()
                                            .Include("Rack")
                                            .Include("Subnets")
                                            .Include("Ports")
                                            .Include("Cassettes")
                                            .Where(BuildContainsExpression<Switch, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment sw in switches)
            {
                if (equipDict.ContainsKey(sw.EquipID))
                {
                    foreach (Change c in equipDict[sw.EquipID])
                    {
                        c.RelatedObject = sw;
                    }
                }
            }
        }
                
        private void FillChangesWithServer(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // The same includes as for switches, minus Subnets.
            IQueryable<Server> servers = RackEquipment
                                            .OfType<Server>()
                                            .Include("Rack")
                                            .Include("Ports")
                                            .Include("Cassettes")
                                            .Where(BuildContainsExpression<Server, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment sw in servers)
            {
                if (equipDict.ContainsKey(sw.EquipID))
                {
                    foreach (Change c in equipDict[sw.EquipID])
                    {
                        c.RelatedObject = sw;
                    }
                }
            }
        }

        private void FillChangesWithPassivePanel(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            // Materializing every MPO first makes MPO rows tracked, so relationship fix-up
            // connects them to the panels, ports and cassettes loaded next.
            MPOes.ToList();
            IQueryable<PassivePanel> panels = RackEquipment
                                           .OfType<PassivePanel>()
                                           .Include("Rack")
                                           .Include("Ports")
                                           .Include("Cassettes")
                                           .Where(BuildContainsExpression<PassivePanel, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment sw in panels)
            {
                if (equipDict.ContainsKey(sw.EquipID))
                {
                    foreach (Change c in equipDict[sw.EquipID])
                    {
                        c.RelatedObject = sw;
                    }
                }
            }
        }

        private void FillChangesWithContactPanel(Dictionary<int, List<Change>> equipDict, int[] equipIds)
        {
            MPOes.ToList();
            // Differs from the passive-panel load only by also including ScannerPort.Scanner.
            IQueryable<ContactPanel> panels = RackEquipment
                                           .OfType<ContactPanel>()
                                           .Include("Rack")
                                           .Include("ScannerPort.Scanner")
                                           .Include("Ports")
                                           .Include("Cassettes")
                                           .Where(BuildContainsExpression<ContactPanel, int>(e => e.EquipID, equipIds));
            foreach (RackEquipment sw in panels)
            {
                if (equipDict.ContainsKey(sw.EquipID))
                {
                    foreach (Change c in equipDict[sw.EquipID])
                    {
                        c.RelatedObject = sw;
                    }
                }
            }
        }

        private void FillChangesWithScannerPorts(Dictionary<int, List<Change>> scannerPortsDict, int[] portsIds)
        {
            // Each scanner port brings its BasePanel and WorkOrders.
            IQueryable<ScannerPort> scannerPorts = ScannerPorts
                                                    .Include("BasePanel")
                                                    .Include("WorkOrders")
                                                    .Where(BuildContainsExpression<ScannerPort, int>(e => e.ScannerPortID, portsIds));
            foreach (ScannerPort sp in scannerPorts)
            {
                if (scannerPortsDict.ContainsKey(sp.ScannerPortID))
                {
                    foreach (Change c in scannerPortsDict[sp.ScannerPortID])
                    {
                        c.RelatedObject = sp;
                    }
                }
            }
        }

        /// <summary>
        /// Preloads all ports, connections and MPOs, then reloads the changed ports with MacIps and
        /// Cassette. It then loads their TerminalEquipmentData rows, and finally refreshes and
        /// links each port.
        /// </summary>
        private void FillChangesWithPorts(Dictionary<int, List<Change>> portsDict, int[] portsIds)
        {
            Ports.ToList();
            PortConnections.ToList();
            MPOes.ToList();

            // ToList executes the query once, so the Select and the loop below work on a single
            // materialized list.
            var ports = Ports.Include("MacIps").Include("Cassette").Where(BuildContainsExpression<Port, int>(e => e.PortId, portsIds)).ToList();


            // A reference's EntityKey holds the foreign key even when the related row has not been
            // loaded. References with a null key, meaning no terminal data, are dropped on the
            // next line.
            var terminaldataRefs = ports.Select(p => p.TerminalEquipmentDataReference).ToList();
            // EntityKeyValues[0] is the single key column, formatted to a string and parsed back
            // to an int; a key value of 42 yields 42.
            var terminaldataIds = terminaldataRefs.Where(p => p.EntityKey != null).Select(p => int.Parse(p.EntityKey.EntityKeyValues[0].Value.ToString())).ToArray();
            // Loading these rows fills the ports' TerminalEquipmentData references through fix-up;
            // the list itself is not read again.
            var terminaldata = TerminalEquipmentDatas.Where(BuildContainsExpression<TerminalEquipmentData, int>(pc => pc.Id, terminaldataIds)).ToList();


            foreach (Port p in ports)
            {
                 
                if (portsDict.ContainsKey(p.PortId))
                {
                    foreach (Change c in portsDict[p.PortId])
                    {
                        // RefreshState runs once per change on the same port, so a port with two
                        // changes is refreshed twice before it is linked.
                        p.RefreshState(this, true);
                        c.RelatedObject = p;
                    }
                }
            }
        }

        private void FillChangesWithWorkOrders(Dictionary<int, List<Change>> workOrdersDict, int[] workOrdersIds)
        {
            // All connections are loaded with both ports, so each work order's PortConnection
            // arrives with Port1 and Port2 already tracked.
            PortConnections.Include("Port1").Include("Port2").ToList();
            // PortConnection is included directly, so it comes in the same query as each work
            // order.
            IQueryable<WorkOrder> workOrders = WorkOrders.Include("PortConnection").Where(BuildContainsExpression<WorkOrder, int>(e => e.WoID, workOrdersIds));
            foreach (WorkOrder wo in workOrders)
            {
                if (workOrdersDict.ContainsKey(wo.WoID))
                {
                    foreach (Change c in workOrdersDict[wo.WoID])
                    {
                        c.RelatedObject = wo;
                    }
                }
            }
        }

        /// <summary>
        /// Before any alarm loads, this method preloads scanners with licenses, all locations,
        /// patch cords with both ports, all work orders and all users, so the objects an alarm
        /// refers to are already tracked.
        /// </summary>
        private void FillChangesWithAlarms(Dictionary<int, List<Change>> alarmsDict, int[] alarmsIds)
        {
            //eager load related Scanners
            this.RackEquipment.OfType<Scanner>().Include("ScannerLicense").ToList();
            Locations.ToList();
            PortConnections.OfType<PatchCord>().Include("Port1").Include("Port2").ToList();
            WorkOrders.ToList();
            Users.ToList();
            IQueryable<Alarm> alarms;
            // The Count includes duplicate ids, so 600 changes on 300 alarms give 600. Below 1000
            // an OR filter is built. At 1000 or more the whole Alarms set is read, and the
            // dictionary test below selects the changed alarms.
            if (alarmsIds.Count() < 1000)
            {
                alarms = Alarms.Where(BuildContainsExpression<Alarm, int>(a => a.AlarmID, alarmsIds));
            }
            else
            {
                alarms = Alarms;
            }
            foreach (Alarm a in alarms)
            {
                // When the whole set is read, this test is what discards alarms that have no
                // changes.
                if (alarmsDict.ContainsKey(a.AlarmID))
                {
                    foreach (Change c in alarmsDict[a.AlarmID])
                    {
                        c.RelatedObject = a;
                    }
                }
            }
        }

        private void FillChangesWithLogs(Dictionary<int, List<Change>> logDict, int[] ids)
        {
            // Each log brings the User it references.
            IQueryable<Log> logs = Logs.Include("User").Where(BuildContainsExpression<Log, int>(l => l.LogID, ids));
            foreach (Log l in logs)
            {
                if (logDict.ContainsKey(l.LogID))
                {
                    foreach (Change c in logDict[l.LogID])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithSubnets(Dictionary<int, List<Change>> subnetDict, int[] ids)
        {
            // Each subnet brings its Switches collection.
            IQueryable<Subnet> subnets = Subnets.Include("Switches").Where(BuildContainsExpression<Subnet, int>(s => s.Id, ids));
            foreach (Subnet l in subnets)
            {
                if (subnetDict.ContainsKey(l.Id))
                {
                    foreach (Change c in subnetDict[l.Id])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }
        private void FillChangesWithTrapClients(Dictionary<int, List<Change>> trapDict, int[] ids)
        {
            // The local named subnets holds TrapClient rows; no related data is included.
            IQueryable<TrapClient> subnets = TrapClients.Where(BuildContainsExpression<TrapClient, int>(s => s.Id, ids));
            foreach (TrapClient l in subnets)
            {
                if (trapDict.ContainsKey(l.Id))
                {
                    foreach (Change c in trapDict[l.Id])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithDashboards(Dictionary<int, List<Change>> dashboardDict, int[] ids)
        {
            // Dashboards load with no includes. Change ids are compared with Dashboard.Id.
            IQueryable<Dashboard> dashboards = Dashboards.Where(BuildContainsExpression<Dashboard, int>(s => s.Id, ids));
            foreach (Dashboard l in dashboards)
            {
                if (dashboardDict.ContainsKey(l.Id))
                {
                    foreach (Change c in dashboardDict[l.Id])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithMacIps(Dictionary<int, List<Change>> trapDict, int[] ids)
        {
            // The trapDict argument here is the MacIp change dictionary. Each MacIp brings its
            // Ports.
            IQueryable<MacIp> macIps = MacIps.Include("Ports").Where(BuildContainsExpression<MacIp, int>(s => s.ID, ids));
            foreach (MacIp l in macIps)
            {
                if (trapDict.ContainsKey(l.ID))
                {
                    foreach (Change c in trapDict[l.ID])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithClusters(Dictionary<int, List<Change>> trapDict, int[] ids)
        {
            // Each cluster brings its Switches collection.
            IQueryable<Cluster> clusters = Clusters.Include("Switches").Where(BuildContainsExpression<Cluster, int>(s => s.Id, ids));
            foreach (Cluster l in clusters)
            {
                if (trapDict.ContainsKey(l.Id))
                {
                    foreach (Change c in trapDict[l.Id])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithGeneral(Dictionary<int, List<Change>> generalDict, int[] ids)
        {
            IQueryable<General> definitions = General.Where(BuildContainsExpression<General, int>(g => g.Id, ids));
            foreach (General l in definitions)
            {
                if (generalDict.ContainsKey(l.Id))
                {
                    foreach (Change c in generalDict[l.Id])
                    {
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithScheduledBackup(Dictionary<int, List<Change>> backupDict, int[] ids)
        {
            IQueryable<ScheduledBackup> backups = ScheduledBackup.Where(BuildContainsExpression<ScheduledBackup, int>(b => b.BackupID, ids));
            foreach (ScheduledBackup c in backups)
            {
                if (backupDict.ContainsKey(c.BackupID))
                {
                    foreach (Change ch in backupDict[c.BackupID])
                    {
                        ch.RelatedObject = c;
                    }
                }
            }
        }

        private void FillChangesWithPictures(Dictionary<int, List<Change>> pictureDict, int[] ids)
        {
            // Locations are included so that IsUsed can be computed without another query.
            IQueryable<Picture> pictures = Pictures.Include("Locations").Where(BuildContainsExpression<Picture, int>(s => s.ID, ids));
            foreach (Picture l in pictures)
            {
                if (pictureDict.ContainsKey(l.ID))
                {
                    foreach (Change c in pictureDict[l.ID])
                    {
                        // IsUsed is true when at least one included location references the
                        // picture. It is set once per change, with the same result each time.
                        l.IsUsed = l.Locations.Count() > 0;
                        c.RelatedObject = l;
                    }
                }
            }
        }

        private void FillChangesWithPortConnections(Dictionary<int, List<Change>> portConnectionsDict, int[] ids)
        {
            // Each connection brings its WorkOrders.
            IQueryable<PortConnection> portConnections = PortConnections.Include("WorkOrders").Where(BuildContainsExpression<PortConnection, int>(pc => pc.Id, ids));

            // Each ToList runs the query. Port1Reference and Port2Reference expose the ids of both
            // ends without loading the ports.
            var port1Refs = portConnections.ToList().Select(p => p.Port1Reference).ToList();
            var port2Refs = portConnections.ToList().Select(p => p.Port2Reference).ToList();
            // Takes the first key value of each end, parsed to an int. A connection between ports
            // 10 and 11 adds 10 to port1Ids and 11 to port2Ids.
            var port1Ids = port1Refs.Select(p => int.Parse(p.EntityKey.EntityKeyValues[0].Value.ToString())).ToArray();
            var port2Ids = port2Refs.Select(p => int.Parse(p.EntityKey.EntityKeyValues[0].Value.ToString())).ToArray();
            
            // Loading both sets of ends makes those ports tracked, so fix-up fills Port1 and Port2
            // on each connection. The lists are not used afterwards.
            var port1 = Ports.Where(BuildContainsExpression<Port, int>(pc => pc.PortId, port1Ids)).ToList();
            var port2 = Ports.Where(BuildContainsExpression<Port, int>(pc => pc.PortId, port2Ids)).ToList();

            // Enumerating portConnections runs the query once more and yields the tracked
            // instances from the earlier runs.
            foreach (PortConnection pc in portConnections)
            {
                   if (portConnectionsDict.ContainsKey(pc.Id))
                    {
                        foreach (Change c in portConnectionsDict[pc.Id])
                        {
                            c.RelatedObject = pc;
                        }
                    }
            }
        }
        #endregion


    }
    #endregion
}
