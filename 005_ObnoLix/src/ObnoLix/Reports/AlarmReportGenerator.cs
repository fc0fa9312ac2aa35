/*
 * Builds the alarms report as a Crystal Reports document from the alarms the user's filters
 * select. The constructor loads the AlarmReport template once and reveals its brand header.
 * Generate then runs a fixed pipeline. ParseFilters turns the filter dictionary into an
 * AlarmFilters object, and CreateQuery turns that into a LINQ query. EvaluateQuery materializes
 * the query into flat report entries and records the earliest and latest alarm dates.
 * CreateFilterText writes a readable summary of the filters into the header. The ShowOrHide
 * helpers suppress template sections for charts that were not requested or would show only one
 * group, and set the inherited _areGraphsShown flag that ShowHideCharts reads last.
 */
using PropertiesHelper.Resources.Captions;
using PropertiesHelper.Resources.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Class used to generate AlarmReports.
    /// </summary>
    public class AlarmReportGenerator : ReportGenerator
    {
        #region Private variables
        /// <summary>
        /// Half-width of the cable length match window: a requested length L matches stored lengths
        /// strictly between L - 0.1 and L + 0.1.
        /// </summary>
        private const double DELTA = 0.1;
        /// <summary>
        /// Strongly typed template instance; the same object is loaded, formatted, given its data
        /// source and returned by Generate.
        /// </summary>
        private AlarmReport _alarmReportDocument;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// Prepares the crystal table and the lists relations.
        /// </summary>
        public AlarmReportGenerator()
        {
            // Tells the base generator which template category this generator serves.
            _category = ReportTemplateCategory.AlarmsReportTemplate;

            // Create template document
            _alarmReportDocument = new AlarmReport();
            ((CrystalDecisions.CrystalReports.Engine.ReportDocument)_alarmReportDocument).Load(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\AlarmReport.rpt"));
            // Show brand header
            ((CrystalDecisions.CrystalReports.Engine.ReportDocument)_alarmReportDocument).ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The report document associated with this generator.
        /// </summary>
        public override CrystalDecisions.CrystalReports.Engine.ReportDocument ReportDocument
        {
            get { return _alarmReportDocument; }
        }

        /// <summary>
        /// The default charts properties.
        /// </summary>
        /// <returns>The default charts' properties.</returns>
        protected override string GetDefaultCharts()
        {
            // Default chart selection as semicolon-terminated "key=type" pairs whose keys are the
            // names IsValidAlarmsReportCharts accepts; DistributionByAssignedTo is not among the
            // defaults.
            return "CountByCurrentFiltering=Line;DistributionByScannerID=Pie;DistributionByStatus=Pie;DistributionByCategory=Pie;";
        }
        /// <summary>
        /// Main function that generate the report.
        /// Creates the query with the info from the dictionaries (Filtering and Charts) and puts the data in the report.
        /// </summary>
        /// <param name="filters">Dictionary with the filters the user want to apply.</param>
        /// <param name="charts">Dictionary with the graphics the user want to include.</param>
        /// <returns>The report after adding all the information.</returns>
        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument Generate(
            Dictionary<string, string> filters,
            Dictionary<string, string> charts)
        {
            // Seeded with inverted extremes so the first alarm replaces both; with no alarms they
            // stay inverted and ShowHideCharts sees a negative day span.
            DateTime firstDate = DateTime.MaxValue;
            DateTime lastDate = DateTime.MinValue;
            List<AlarmReportEntry> alarmList = null;
            // Returns null when any filter key is unknown; CreateQuery and CreateFilterText then
            // produce an empty result and empty filter text.
            AlarmFilters alarmFilters = ParseFilters(filters);
            // Query execution and filter text both run inside this block because EvaluateQuery
            // loads references explicitly and CreateFilterTextUsers reads users, and both need the
            // context open.
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                var query = CreateQuery(alarmFilters, context.Context);
                // Executes the query and fills firstDate and lastDate, which the count chart needs
                // to pick between its two layouts.
                alarmList = EvaluateQuery(query, ref firstDate, ref lastDate);

                // The summary goes into the template's Header section.
                ShowFilterText(CreateFilterText(alarmFilters, context.Context), _alarmReportDocument.Header);
            }
            // Chart sections are decided after the data is known because the distribution charts
            // are hidden when the entries fall into a single group.
            ShowHideCharts(charts, alarmList, firstDate, lastDate);
            // The materialized entries, not the query, become the data source, so the report no
            // longer depends on the disposed context.
            _alarmReportDocument.SetDataSource(alarmList);

            // Captions are localized last, after all section formatting is set.
            LocalizeCaptions();
            return _alarmReportDocument;
        }

        /// <summary>
        /// Function that parse the dictionary of values used for filtering.
        /// </summary>
        /// <param name="filters">Dictionary with the filters.</param>
        /// <returns>An object with all the filters.</returns>
        private AlarmFilters ParseFilters(Dictionary<string, string> filters)
        {
            // Any unrecognized key rejects the whole filter set instead of ignoring that key.
            if (!IsValidAlarmsReportFiltering(filters))
                return null;

            AlarmFilters alarmFilters = new AlarmFilters();

            // Upper date bounds go through ParseDateTo and lower bounds through ParseDate; both
            // read the key named here.
            alarmFilters.OpenDateFrom = ParseDate(filters, "OpenDateFrom");
            alarmFilters.OpenDateTo = ParseDateTo(filters, "OpenDateTo");
            alarmFilters.CompDateFrom = ParseDate(filters, "CompDateFrom");
            alarmFilters.CompDateTo = ParseDateTo(filters, "CompDateTo");
            // Scanner and assignee lists use the "WithNone" parser; CreateQuery pairs these fields
            // with a predicate for alarms that have no scanner license or no assigned user.
            alarmFilters.ScannerIds = ParseIntListWithNone(filters, "ScannerID");
            alarmFilters.StatusIds = ParseIntList(filters, "Status");
            alarmFilters.AssignedToAlarmsUserIds = ParseIntListWithNone(filters, "AssignedToAlarmUser");
            alarmFilters.CategoryIds = ParseIntList(filters, "Category");

            // Filtering advanced
            if (alarmFilters.CategoryIds != null && alarmFilters.CategoryIds.Count == 1)
            {
                // Category-specific fields are parsed only when exactly one category is selected,
                // with the single id cast to AlarmsCategory; a category without a case here adds
                // no extra fields.
                switch ((AlarmsCategory)alarmFilters.CategoryIds[0])
                {
                    // Each case reads only the keys that the matching case in CreateQuery applies,
                    // so a key for another category stays unset even if it passed validation.
                    case AlarmsCategory.SmartPanelPort:
                        alarmFilters.PortNumber = ParseInt(filters, "PortNumber");
                        alarmFilters.HardwareTypeIds = ParseIntList(filters, "HardwareType");
                        alarmFilters.ConnectTypeIds = ParseIntList(filters, "ConnectType");
                        alarmFilters.PanelTypeIds = ParseIntList(filters, "PanelType");

                        break;
                    case AlarmsCategory.PatchCord:
                        alarmFilters.CableTypeIds = ParseIntList(filters, "CableType");
                        alarmFilters.CableColorIds = ParseIntList(filters, "CableColor");
                        alarmFilters.CableLength = ParseDouble(filters, "CableLength");

                        break;
                    case AlarmsCategory.Scanner:
                        alarmFilters.ScannerName = ParseString(filters, "ScannerName");
                        alarmFilters.NumberOfPorts = ParseInt(filters, "NumberOfPorts");
                        alarmFilters.ConnectTypeIds = ParseIntList(filters, "ConnectType");

                        break;
                    // Both due date bounds come from the single "DueDate" key, one through
                    // ParseDate and one through ParseDateTo, so the filter covers the one chosen
                    // date.
                    case AlarmsCategory.WorkOrder:
                        alarmFilters.CreatorUserIds = ParseIntList(filters, "CreatorUser");
                        alarmFilters.AssignedUserIds = ParseIntList(filters, "AssignedUser");
                        alarmFilters.DueDateFrom = ParseDate(filters, "DueDate");
                        alarmFilters.DueDateTo = ParseDateTo(filters, "DueDate");
                        alarmFilters.Details = ParseString(filters, "Details");

                        break;
                    case AlarmsCategory.ScannerPort:
                        alarmFilters.PortTypeIds = ParseIntList(filters, "PortType");
                        alarmFilters.PortNumber = ParseInt(filters, "PortNumber");
                        alarmFilters.HardwareTypeIds = ParseIntList(filters, "HardwareType");

                        break;
                    case AlarmsCategory.SmartPanel:
                        alarmFilters.PanelName = ParseString(filters, "PanelName");
                        alarmFilters.NumberOfPorts = ParseInt(filters, "NumberOfPorts");
                        alarmFilters.PanelTypeIds = ParseIntList(filters, "PanelType");
                        alarmFilters.HardwareTypeIds = ParseIntList(filters, "HardwareType");
                        alarmFilters.ConnectTypeIds = ParseIntList(filters, "ConnectType");
                        alarmFilters.ModelNumber = ParseString(filters, "ModelNumber");

                        break;
                    // Switch name, port count, IP and MAC are matched against the alarm's
                    // RackEquipment in CreateQuery.
                    case AlarmsCategory.Discovery:
                        alarmFilters.SwitchName = ParseString(filters, "SwitchName");
                        alarmFilters.NumberOfPorts = ParseInt(filters, "NumberOfPorts");
                        alarmFilters.SwitchName = ParseString(filters, "SwitchName");
                        alarmFilters.IP = ParseString(filters, "IP");
                        alarmFilters.MAC = ParseString(filters, "MAC");

                        break;
                }
            }

            // These two assignments run for every filter set, after the switch, so the values
            // CreateQuery sees for creator and assignee come from the WithNone parser regardless
            // of category.
            alarmFilters.CreatorUserIds = ParseIntListWithNone(filters, "CreatorUser");
            alarmFilters.AssignedUserIds = ParseIntListWithNone(filters, "AssignedUser");

            return alarmFilters;
        }

        /// <summary>
        /// Function that creates a query with a list of filters.
        /// </summary>
        /// <param name="alarmFilters">The list of filters to be applied.</param>
        /// <returns>The query.</returns>
        private static IQueryable<Alarm> CreateQuery(AlarmFilters alarmFilters, WebEntities context)
        {
            // A null filter set is turned into a query restricted to AlarmID -1, so the report
            // gets no entries unless an alarm carries that id.
            if (alarmFilters == null)
                return context.Alarms.Where(a => a.AlarmID == -1);

            // load all tables that are used here to generate the query faster:
            context.Users.ToList();
            // The loaded rows are discarded; the load only brings every user and rack equipment
            // row into the context so the Entity Framework context can attach related entities
            // when alarms are materialized.
            context.RackEquipment.ToList();

            // Eager-loads the navigation properties read by the filters and by EvaluateQuery so
            // that each alarm does not need a separate query for them.
            IQueryable<Alarm> q = context.Alarms.Include("ScannerPort").Include("Port").Include("Location").Include("WorkOrder").Include("PortConnection");

            // Filtering common fields for all alarms' categories
            q = QueryBy(q, alarmFilters.OpenDateFrom, a => a.Date >= alarmFilters.OpenDateFrom);
            // Completion date bounds require a non-null CompletionDate, so open alarms drop out as
            // soon as either bound is set.
            q = QueryBy(q, alarmFilters.OpenDateTo, a => a.Date <= alarmFilters.OpenDateTo);
            q = QueryBy(q, alarmFilters.CompDateFrom, a => a.CompletionDate != null && a.CompletionDate >= alarmFilters.CompDateFrom);
            q = QueryBy(q, alarmFilters.CompDateTo, a => a.CompletionDate != null && a.CompletionDate <= alarmFilters.CompDateTo);
            // This overload receives the key selector and a predicate for alarms with no scanner
            // or no license, which EvaluateQuery shows as NoneText.
            q = QueryBy(q, alarmFilters.ScannerIds, a => a.Scanner.ScannerLicense.ScannerHWID, a => a.Scanner == null || a.Scanner.ScannerLicense == null);
            q = QueryBy(q, alarmFilters.StatusIds, a => a.Status);
            // The assigned-user overload adds a guard that a user exists before reading UserID,
            // plus a predicate for unassigned alarms.
            q = QueryBy(q, alarmFilters.AssignedToAlarmsUserIds, a => a.User != null, a => a.User.UserID, a => a.User == null);
            // Reads CategoryID.Value, although EvaluateQuery treats a missing CategoryID as an
            // empty category.
            q = QueryBy(q, alarmFilters.CategoryIds, a => a.CategoryID.Value);

            // Advanced filters
            if (alarmFilters.CategoryIds != null && alarmFilters.CategoryIds.Count == 1)
                switch ((AlarmsCategory)alarmFilters.CategoryIds[0])
                {
                    // Advanced predicates are applied only for a single selected category, using
                    // the same cast and cases as ParseFilters.
                    case AlarmsCategory.SmartPanelPort:
                        q = QueryBy(q, alarmFilters.PortNumber, a => a.Port.PortNum == alarmFilters.PortNumber);
                        // The "as" casts inside these expressions are translated by the query
                        // provider into type checks on the entity hierarchy instead of running as
                        // in-memory casts.
                        q = QueryBy(q, alarmFilters.HardwareTypeIds, a => (a.Port.RackEquipment as SmartPanel).HwType);
                        q = QueryBy(q, alarmFilters.ConnectTypeIds, a => (a.Port as SmartPanelPort).Architecture.Value);
                        q = QueryBy(q, alarmFilters.PanelTypeIds, a => (a.Port.RackEquipment as SmartPanel).PanelType);

                        break;
                    // Smart panel alarms reach their panel through ScannerPort.BasePanel, while
                    // smart panel port alarms use Port.RackEquipment.
                    case AlarmsCategory.SmartPanel:
                        q = QueryBy(q, alarmFilters.HardwareTypeIds, a => (a.ScannerPort.BasePanel as SmartPanel).HwType);
                        q = QueryBy(q, alarmFilters.ConnectTypeIds, a => (a.ScannerPort.BasePanel as SmartPanel).Architecture.Value);
                        q = QueryBy(q, alarmFilters.PanelTypeIds, a => (a.ScannerPort.BasePanel as SmartPanel).PanelType);
                        q = QueryBy(q, alarmFilters.PanelName, a => (a.ScannerPort.BasePanel as SmartPanel).EquipName.Contains(alarmFilters.PanelName));
                        q = QueryBy(q, alarmFilters.NumberOfPorts, a => (a.ScannerPort.BasePanel as SmartPanel).NumOfPorts == alarmFilters.NumberOfPorts);
                        q = QueryBy(q, alarmFilters.ModelNumber, a => (a.ScannerPort.BasePanel as SmartPanel).ModelNumber.Contains(alarmFilters.ModelNumber));

                        break;
                    case AlarmsCategory.PatchCord:
                        q = QueryBy(q, alarmFilters.CableTypeIds, a => a.PortConnection.CableType.Value);
                        q = QueryBy(q, alarmFilters.CableColorIds, a => a.PortConnection.CableColor.Value);
                        // Applied only for a positive length. For example, 3.0 keeps cords whose
                        // length is strictly between 2.9 and 3.1, and alarms without a port
                        // connection or stored length are excluded.
                        if (alarmFilters.CableLength.HasValue && alarmFilters.CableLength > 0)
                            q = q.Where(a => a.PortConnection != null && a.PortConnection.CableLength != null && a.PortConnection.CableLength > alarmFilters.CableLength - DELTA && a.PortConnection.CableLength < alarmFilters.CableLength + DELTA);
                        
                        break;
                    case AlarmsCategory.Scanner:
                        q = QueryBy(q, alarmFilters.ScannerName, a => a.Scanner.EquipName.Contains(alarmFilters.ScannerName));
                        q = QueryBy(q, alarmFilters.NumberOfPorts, a => a.Scanner.NumOfPorts == alarmFilters.NumberOfPorts);
                        // Connection types for scanner alarms are compared with the scanner's
                        // Architecture value.
                        q = QueryBy(q, alarmFilters.ConnectTypeIds, a =>  a.Scanner.Architecture);
                        
                        break;
                    case AlarmsCategory.ScannerPort:
                        q = QueryBy(q, alarmFilters.PortTypeIds, a => a.ScannerPort.Type);
                        q = QueryBy(q, alarmFilters.PortNumber, a => a.ScannerPort.PortNum == alarmFilters.PortNumber);
                        // The port's PanelHWType is cast to int so it can be compared with the
                        // integer ids from the filter.
                        q = QueryBy(q, alarmFilters.HardwareTypeIds, a => (int)a.ScannerPort.PanelHWType);
                        
                        break;
                    // Creator and assignee filters here come from the WithNone lists set after the
                    // switch in ParseFilters, compared with the work order's users.
                    case AlarmsCategory.WorkOrder:
                        q = QueryBy(q, alarmFilters.CreatorUserIds, a => a.WorkOrder.CreatedUser.UserID);
                        q = QueryBy(q, alarmFilters.AssignedUserIds, a => a.WorkOrder.AssignedUser.UserID);
                        q = QueryBy(q, alarmFilters.DueDateFrom, a => a.WorkOrder.DueDate != null && a.WorkOrder.DueDate >= alarmFilters.DueDateFrom);
                        q = QueryBy(q, alarmFilters.DueDateTo, a => a.WorkOrder.DueDate != null && a.WorkOrder.DueDate <= alarmFilters.DueDateTo);
                        q = QueryBy(q, alarmFilters.Details, a => a.WorkOrder.Details.Contains(alarmFilters.Details));

                        break;
                    // SwitchName is matched on the base RackEquipment, while port count, IP and
                    // MAC require a Switch; IP and MAC must match exactly, unlike the name.
                    case AlarmsCategory.Discovery:
                        q = QueryBy(q, alarmFilters.SwitchName, a => a.RackEquipment.EquipName.Contains(alarmFilters.SwitchName));
                        q = QueryBy(q, alarmFilters.NumberOfPorts, a => (a.RackEquipment as Switch).NumOfPorts == alarmFilters.NumberOfPorts);
                        q = QueryBy(q, alarmFilters.IP, a => (a.RackEquipment as Switch).IP == alarmFilters.IP);
                        q = QueryBy(q, alarmFilters.MAC, a => (a.RackEquipment as Switch).MAC == alarmFilters.MAC);
                        
                        break;
                }

            // Keeps the newest 20000 alarms by open date; older matches are silently dropped from
            // the report and its charts.
            return q.OrderByDescending(a => a.Date).Take(20000);
        }

        /// <summary>
        /// Runs the query and builds the report entries.
        /// </summary>
        /// <param name="query">The alarms query.</param>
        /// <param name="firstDate">Date of the earliest alarm in the list.</param>
        /// <param name="lastDate">Date of the latest alarm in the list.</param>
        /// <returns>The report entries.</returns>
        private static List<AlarmReportEntry> EvaluateQuery(IQueryable<Alarm> query, ref DateTime firstDate, ref DateTime lastDate)
        {
            // One report entry is produced for each alarm, in the descending date order set by
            // CreateQuery.
            List<AlarmReportEntry> alarmList = new List<AlarmReportEntry>();
            // ToList runs the SQL once; the loop then works on materialized entities while the
            // context is still open.
            foreach (Alarm alarm in query.ToList())
            {
                // Tracks the date range for the count chart. For alarms at 08:00 on one day and
                // 09:00 three days later, the span's Days is 3.
                if (alarm.Date < firstDate) firstDate = alarm.Date;
                if (alarm.Date > lastDate) lastDate = alarm.Date;

                // The scanner license is not part of the Include list, so it is loaded explicitly
                // when needed because ScannerId below reads it.
                if (alarm.Scanner != null && !alarm.Scanner.ScannerLicenseReference.IsLoaded)
                    alarm.Scanner.ScannerLicenseReference.Load();

                // Fields are flattened to strings for the template. OpenDateGraphDT keeps only the
                // date, and OpenDateGraph truncates to the hour, so 14:37 becomes "… 14:00". A
                // missing scanner license or user becomes NoneText, and a missing category or
                // completion date becomes an empty string.
                alarmList.Add(new AlarmReportEntry()
                {
                    Id = alarm.AlarmID,
                    Status = GetEnumName(typeof(AlarmStatus), alarm.Status),
                    Category = alarm.CategoryID.HasValue ? GetEnumName(typeof(AlarmsCategory), alarm.CategoryID.Value) : string.Empty,
                    OpenDate = alarm.Date.ToString(),
                    OpenDateGraphDT = alarm.Date.Date,
                    OpenDateGraph = alarm.Date.ToString("yyyy-MM-dd HH:00"),
                    Message = alarm.Message,
                    ScannerId = alarm.Scanner != null && alarm.Scanner.ScannerLicense != null ? alarm.Scanner.ScannerLicense.ScannerHWID.ToString() : NoneText,
                    AssignedTo = alarm.User != null ? alarm.User.FirstName + " " + alarm.User.LastName : NoneText,
                    CompletionDate = alarm.CompletionDate.HasValue ? alarm.CompletionDate.Value.ToString() : string.Empty,
                    Detatils = alarm.Details
                });
            }
            return alarmList;
        }

        /// <summary>
        /// Get the filters that where selected for the report.
        /// </summary>
        /// <param name="alarmFilters">All the filters applied.</param>
        /// <returns>A description of all the filtering.</returns>
        private static string CreateFilterText(AlarmFilters alarmFilters, WebEntities context)
        {
            // Sections are appended to a single builder in a fixed order, which sets the order of
            // the header text.
            StringBuilder filtersStringBuilder = new StringBuilder();

            // A rejected filter set gives an empty summary, matching the empty query.
            if (alarmFilters == null)
                return filtersStringBuilder.ToString();

            // Common filters are written first, each label taken from the localized caption
            // resources.
            CreateFilterTextDate(filtersStringBuilder, CaptionsResources.OPENDATE, alarmFilters.OpenDateFrom, alarmFilters.OpenDateTo);
            CreateFilterTextDate(filtersStringBuilder, CaptionsResources.COMPLETIONDATE, alarmFilters.CompDateFrom, alarmFilters.CompDateTo);
            CreateFilterTextIntList(filtersStringBuilder, CaptionsResources.SCANNERSLIST, alarmFilters.ScannerIds);
            CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.STATUSES, alarmFilters.StatusIds, typeof(AlarmStatus));
            CreateFilterTextUsers(context, filtersStringBuilder, CaptionsResources.ASSIGNEDTO, alarmFilters.AssignedToAlarmsUserIds);
            CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.CATEGORY, alarmFilters.CategoryIds, typeof(AlarmsCategory));

            // For a single category every advanced field is passed; fields the chosen category did
            // not parse keep their defaults from the new AlarmFilters.
            if (alarmFilters.CategoryIds != null && alarmFilters.CategoryIds.Count == 1)
            {
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.OUTLET, alarmFilters.OutletName);
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.SCANNER, alarmFilters.ScannerName);
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.PANEL, alarmFilters.PanelName);
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.SWITCH, alarmFilters.SwitchName);

                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.MARKEDNUMBER, alarmFilters.MarkedNumber);
                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.CABLETYPE, alarmFilters.CableTypeIds, typeof(CableType));
                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.CABLECOLOR, alarmFilters.CableColorIds, typeof(CableColor));
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.CABLELENGTH, alarmFilters.CableLength);

                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.PORTNUMBER, alarmFilters.PortNumber);
                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.HWTYPE, alarmFilters.HardwareTypeIds, typeof(PanelHWType));
                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.CONNECTIONTYPE, alarmFilters.ConnectTypeIds, typeof(ConnectType));
                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.PANELTYPE, alarmFilters.PanelTypeIds, typeof(ScannerPortType));

                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.NUMPORTS, alarmFilters.NumberOfPorts);
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.MODELNUMBER, alarmFilters.ModelNumber);

                CreateFilterTextEnum(filtersStringBuilder, CaptionsResources.PORTTYPE, alarmFilters.PortTypeIds, typeof(ScannerPortType));
                CreateFilterTextUsers(context, filtersStringBuilder, CaptionsResources.CREATEDBY, alarmFilters.CreatorUserIds);
                CreateFilterTextUsers(context, filtersStringBuilder, CaptionsResources.ASSIGNEDTO, alarmFilters.AssignedUserIds);
                CreateFilterTextDate(filtersStringBuilder, CaptionsResources.DUEDATE, alarmFilters.DueDateFrom, alarmFilters.DueDateFrom);
                CreateFilterTextObject(filtersStringBuilder, CaptionsResources.DETAILS, alarmFilters.Details);

                // IP and MAC labels come from the property resources rather than the caption
                // resources.
                CreateFilterTextObject(filtersStringBuilder, PropertyResources.Ip, alarmFilters.IP);
                CreateFilterTextObject(filtersStringBuilder, PropertyResources.Mac, alarmFilters.MAC);
            }

            return filtersStringBuilder.ToString();
        }

        /// <summary>
        /// Set the graphs that should be shown.
        /// </summary>
        /// <param name="charts">Dictionary with info of the graphs that the user want to see.</param>
        /// <param name="alarmList">List of alarms after filtering.</param>
        /// <param name="firstDate">Date of the earliest alarm in the list.</param>
        /// <param name="lastDate">Date of the latest alarm in the list.</param>
        private void ShowHideCharts(
            Dictionary<string, string> charts,
            List<AlarmReportEntry> alarmList,
            DateTime firstDate,
            DateTime lastDate)
        {
            // An unknown chart key discards the whole selection, so every chart section is
            // suppressed.
            if (!IsValidAlarmsReportCharts(charts))
                charts = new Dictionary<string, string>();

            // The count chart switches layout when alarms span more than two whole days: 3 days 1
            // hour gives Days 3 and true, while 2 days 23 hours gives Days 2 and false. With no
            // alarms the inverted seeds give a negative span and therefore false.
            ShowOrHideCountChartsInAlarmsReport(charts, alarmList, (lastDate - firstDate).Days > 2);
            ShowOrHideScannerIDChartsInAlarmsReport(charts, alarmList);
            ShowOrHideStatusChartsInAlarmsReport(charts, alarmList);
            ShowOrHideCategoryChartsInAlarmsReport(charts, alarmList);
            ShowOrHideAssignedToChartsInAlarmsReport(charts, alarmList);

            // _areGraphsShown is set only by the helpers above. When any chart is visible, the
            // entries section starts on a new page; otherwise the statistics header is suppressed.
            if (_areGraphsShown)
                _alarmReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            else
                _alarmReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
        }

        /// <summary>
        /// Check if all the keys of the filter Dictionary are known filters.
        /// </summary>
        /// <param name="filtering">Dictionary containing all filters to be applied.</param>
        /// <returns>true if every key is a known filter, false in other cases.</returns>
        private static bool IsValidAlarmsReportFiltering(Dictionary<string, string> filtering)
        {
            // The keys are copied with ToList before the loop. Any key outside this fixed set
            // makes the result false, and an empty dictionary gives true.
            foreach (string key in filtering.Keys.ToList())
                if (!key.Equals("OpenDateFrom") &&
                    !key.Equals("OpenDateTo") &&
                    !key.Equals("CompDateFrom") &&
                    !key.Equals("CompDateTo") &&
                    !key.Equals("ScannerID") &&
                    !key.Equals("Status") &&
                    !key.Equals("AssignedToAlarmUser") &&
                    !key.Equals("Category") &&

                    !key.Equals("OutletName") &&
                    !key.Equals("MarkedNumber") &&
                    !key.Equals("CableType") &&
                    !key.Equals("CableColor") &&
                    !key.Equals("CableLength") &&
                    !key.Equals("PortNumber") &&
                    !key.Equals("HardwareType") &&
                    !key.Equals("ConnectType") &&
                    !key.Equals("PanelType") &&
                    !key.Equals("ScannerName") &&
                    !key.Equals("NumberOfPorts") &&
                    !key.Equals("CreatorUser") &&
                    !key.Equals("AssignedUser") &&
                    !key.Equals("DueDate") &&
                    !key.Equals("Details") &&
                    !key.Equals("PortType") &&
                    !key.Equals("PanelName") &&
                    !key.Equals("ModelNumber") &&
                    !key.Equals("SwitchName") &&
                    !key.Equals("IP") &&
                    !key.Equals("MAC"))
                    return false;
            // Reached only when every key is known.
            return true;
        }

        /// <summary>
        /// Check if all the keys of the charts Dictionary are known charts.
        /// </summary>
        /// <param name="charts">Dictionary containing all charts to be show.</param>
        /// <returns>true if every key is a known chart, false in other cases.</returns>
        private static bool IsValidAlarmsReportCharts(Dictionary<string, string> charts)
        {
            // Only the five chart names handled by the ShowOrHide helpers pass; the chart type
            // values are not checked here.
            foreach (string key in charts.Keys.ToList())
                if (!key.Equals("CountByCurrentFiltering") &&
                    !key.Equals("DistributionByScannerID") &&
                    !key.Equals("DistributionByStatus") &&
                    !key.Equals("DistributionByCategory") &&
                    !key.Equals("DistributionByAssignedTo"))
                    return false;
            return true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Check if the "Count" graph needs to be shown.
        /// </summary>
        /// <param name="charts">Dictionary that contains the charts.</param>
        /// <param name="alarmList">List of alarms shown in the report. Necessary for check how many different types.</param>
        /// <param name="days">Boolean that shows if the alarms in the list span more than two days.</param>
        private void ShowOrHideCountChartsInAlarmsReport(Dictionary<string, string> charts, List<AlarmReportEntry> alarmList, bool days)
        {
            // An absent key suppresses both count sections; the value stored with the key is never
            // read.
            if (!charts.ContainsKey("CountByCurrentFiltering"))
            {
                _alarmReportDocument.SectionAlarmbyOpenDate.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyOpenDateDays.SectionFormat.EnableSuppress = true;
            }
            else
            {
                // When the span is more than two days, the SectionAlarmbyOpenDateDays layout stays
                // visible; otherwise SectionAlarmbyOpenDate stays visible.
                if (days)
                    _alarmReportDocument.SectionAlarmbyOpenDate.SectionFormat.EnableSuppress = true;
                else
                    _alarmReportDocument.SectionAlarmbyOpenDateDays.SectionFormat.EnableSuppress = true;
                // Setting this flag makes ShowHideCharts start the entries on a new page instead
                // of suppressing the statistics header.
                _areGraphsShown = true;
            }
        }

        /// <summary>
        /// Check if the "ScannerID" graph needs to be shown.
        /// </summary>
        /// <param name="charts">Dictionary that contains the charts.</param>
        /// <param name="alarmList">List of alarms shown in the report. Necessary for check how many different types.</param>
        private void ShowOrHideScannerIDChartsInAlarmsReport(Dictionary<string, string> charts, List<AlarmReportEntry> alarmList)
        {
            // The chart is hidden unless it was requested and the entries hold at least two
            // distinct ScannerId strings, with every alarm lacking a license grouped under
            // NoneText.
            if (!charts.ContainsKey("DistributionByScannerID") || alarmList.GroupBy(a => a.ScannerId).Count() <= 1)
            {
                _alarmReportDocument.SectionAlarmbyScannersPie.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyScannersBar.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyScannersBoth.SectionFormat.EnableSuppress = true;
            }
            else
            {
                String type = charts["DistributionByScannerID"];
                // "Pie", "Bar" and "Both" each keep one of three alternative sections; any other
                // value suppresses none, so all three stay visible.
                switch (type)
                {
                    case "Pie":
                        _alarmReportDocument.SectionAlarmbyScannersBar.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyScannersBoth.SectionFormat.EnableSuppress = true;
                        
                        break;
                    case "Bar":
                        _alarmReportDocument.SectionAlarmbyScannersPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyScannersBoth.SectionFormat.EnableSuppress = true;
                        
                        break;
                    case "Both":
                        _alarmReportDocument.SectionAlarmbyScannersPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyScannersBar.SectionFormat.EnableSuppress = true;

                        break;
                }
                // The flag is set whenever the chart was requested and has enough groups, whatever
                // its type value.
                _areGraphsShown = true;
            }
        }

        /// <summary>
        /// Check if the "Status" graph needs to be shown.
        /// </summary>
        /// <param name="charts">Dictionary that contains the charts.</param>
        /// <param name="alarmList">List of alarms shown in the report. Necessary for check how many different types.</param>
        private void ShowOrHideStatusChartsInAlarmsReport(Dictionary<string, string> charts, List<AlarmReportEntry> alarmList)
        {
            // Grouped on the localized status name; one distinct status hides the chart, with the
            // same Pie/Bar/Both section choice as the scanner chart.
            if (!charts.ContainsKey("DistributionByStatus") || alarmList.GroupBy(a => a.Status).Count() <= 1)
            {
                _alarmReportDocument.SectionAlarmbyStatusPie.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyStatusBar.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyStatusBoth.SectionFormat.EnableSuppress = true;
            }
            else
            {
                String type = charts["DistributionByStatus"];
                switch (type)
                {
                    case "Pie":
                        _alarmReportDocument.SectionAlarmbyStatusBar.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyStatusBoth.SectionFormat.EnableSuppress = true;

                        break;
                    case "Bar":
                        _alarmReportDocument.SectionAlarmbyStatusPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyStatusBoth.SectionFormat.EnableSuppress = true;
                        break;
                    case "Both":
                        _alarmReportDocument.SectionAlarmbyStatusPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyStatusBar.SectionFormat.EnableSuppress = true;
                        break;
                }
                _areGraphsShown = true;
            }
        }

        /// <summary>
        /// Check if the "Category" graph needs to be shown.
        /// </summary>
        /// <param name="charts">Dictionary that contains the charts.</param>
        /// <param name="alarmList">List of alarms shown in the report. Necessary for check how many different types.</param>
        private void ShowOrHideCategoryChartsInAlarmsReport(Dictionary<string, string> charts, List<AlarmReportEntry> alarmList)
        {
            // Alarms without a category share the empty-string group, so it counts as one distinct
            // value.
            if (!charts.ContainsKey("DistributionByCategory") || alarmList.GroupBy(a => a.Category).Count() <= 1)
            {
                _alarmReportDocument.SectionAlarmbyCategoryPie.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyCategoryBar.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyCategoryBoth.SectionFormat.EnableSuppress = true;
            }
            else
            {
                String type = charts["DistributionByCategory"];
                switch (type)
                {
                    case "Pie":
                        _alarmReportDocument.SectionAlarmbyCategoryBar.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyCategoryBoth.SectionFormat.EnableSuppress = true;
                        
                        break;
                    case "Bar":
                        _alarmReportDocument.SectionAlarmbyCategoryPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyCategoryBoth.SectionFormat.EnableSuppress = true;

                        break;
                    case "Both":
                        _alarmReportDocument.SectionAlarmbyCategoryPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyCategoryBar.SectionFormat.EnableSuppress = true;

                        break;
                }
                _areGraphsShown = true;
            }
        }

        /// <summary>
        /// Check if the "AssignedTo" graph needs to be shown.
        /// </summary>
        /// <param name="charts">Dictionary that contains the charts.</param>
        /// <param name="alarmList">List of alarms shown in the report. Necessary for check how many different types.</param>
        private void ShowOrHideAssignedToChartsInAlarmsReport(Dictionary<string, string> charts, List<AlarmReportEntry> alarmList)
        {
            // Assignees are grouped by full name, with unassigned alarms under NoneText, so two
            // users with the same first and last name count as one group.
            if (!charts.ContainsKey("DistributionByAssignedTo") || alarmList.GroupBy(a => a.AssignedTo).Count() <= 1)
            {
                _alarmReportDocument.SectionAlarmbyAssignedPie.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyAssignedBar.SectionFormat.EnableSuppress = true;
                _alarmReportDocument.SectionAlarmbyAssignedBoth.SectionFormat.EnableSuppress = true;
            }
            else
            {
                String type = charts["DistributionByAssignedTo"];
                switch (type)
                {
                    case "Pie":
                        _alarmReportDocument.SectionAlarmbyAssignedBar.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyAssignedBoth.SectionFormat.EnableSuppress = true;

                        break;
                    case "Bar":
                        _alarmReportDocument.SectionAlarmbyAssignedPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyAssignedBoth.SectionFormat.EnableSuppress = true;
                        
                        break;
                    case "Both":
                        _alarmReportDocument.SectionAlarmbyAssignedPie.SectionFormat.EnableSuppress = true;
                        _alarmReportDocument.SectionAlarmbyAssignedBar.SectionFormat.EnableSuppress = true;
                        
                        break;
                }
                _areGraphsShown = true;
            }
        }
        #endregion
    }
}
