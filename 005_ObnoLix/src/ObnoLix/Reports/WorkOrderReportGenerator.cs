/*
 * Builds the work order report. The filters dictionary is checked and parsed into
 * WorkOrderFilters, turned into a query over WorkOrders, and the results are flattened into
 * WorkOrderReportEntry rows of display strings. The filter summary goes to the header section, the
 * chart keys decide which chart sections are suppressed, and the rows become the document's data
 * source before captions are localized. An unknown filter key gives an empty report, and an
 * unknown chart key shows no charts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using PropertiesHelper.Resources.Captions;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Class used to generate WorkOrderReports.
    /// </summary>
    public class WorkOrderReportGenerator : ReportGenerator
    {
        /// <summary>
        /// Generate sets this document's sections and data source in place and returns this same
        /// object.
        /// </summary>
        private WorkOrderReport _workOrderReportDocument;

        public WorkOrderReportGenerator()
        {
            _category = ReportTemplateCategory.WorkOrdersReportTemplate;
            _workOrderReportDocument = new WorkOrderReport();
            // The report layout is read from Reports\WorkOrderReport.rpt under the application's
            // base directory.
            _workOrderReportDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\WorkOrderReport.rpt"));
            // The brand header section is unsuppressed, so it must exist under the name built from
            // the brand setting.
            _workOrderReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }

        public override ReportDocument ReportDocument
        {
            get { return _workOrderReportDocument; }
        }

        protected override string GetDefaultCharts()
        {
            // Used when no charts string is given: the line chart, plus pies by status, type and
            // scanner.
            return "CountByCurrentFiltering=Line;DistributionByStatus=Pie;DistributionByType=Pie;DistributionByScannerID=Pie;";
        }

        protected override ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            // Seeded with extreme values so the first work order sets both; with no rows they stay
            // as they are.
            DateTime firstDate = DateTime.MaxValue;
            DateTime lastDate = DateTime.MinValue;
            List<WorkOrderReportEntry> workOrderList;
            WorkOrderFilters woFilters = ParseFilters(filters);
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var query = CreateQuery(woFilters, wrapper.Context);
                workOrderList = EvaluateQuery(query, ref firstDate, ref lastDate);

                ShowFilterText(CreateFilterText(woFilters, wrapper.Context), _workOrderReportDocument.Header);
            }
            // Chart choice uses only the built entries and dates, so it runs after the context is
            // disposed.
            ShowHideCharts(charts, workOrderList, firstDate, lastDate);
            _workOrderReportDocument.SetDataSource(workOrderList);

            LocalizeCaptions();
            return _workOrderReportDocument;
        }

        private WorkOrderFilters ParseFilters(Dictionary<string, string> filters)
        {
            // Any key outside this set makes the whole filter null, which gives an empty report
            // and an empty filter summary.
            foreach (string key in filters.Keys)
                if (key != "StartDateFrom" && key != "StartDateTo" && key != "DueDate" && key != "Status" && key != "ScannerID" &&
                    key != "CreatorUser" && key != "AssignedUser" && key != "Details")
                    return null;

            // The single DueDate value gives both bounds, so through ParseDateTo a date at
            // midnight selects that whole day.
            return new WorkOrderFilters()
            {
                StartDateFrom = ParseDate(filters, "StartDateFrom"),
                StartDateTo = ParseDateTo(filters, "StartDateTo"),
                DueDateFrom = ParseDate(filters, "DueDate"),
                DueDateTo = ParseDateTo(filters, "DueDate"),
                StatusIds = ParseIntList(filters, "Status"),
                ScannerIds = ParseIntListWithNone(filters, "ScannerID"),
                CreatorUserIds = ParseIntList(filters, "CreatorUser"),
                AssignedUserIds = ParseIntListWithNone(filters, "AssignedUser"),
                Details = ParseString(filters, "Details")
            };
        }

        private static IQueryable<WorkOrder> CreateQuery(WorkOrderFilters woFilters, WebEntities context)
        {
            // Null filters yield a query matching WoID -1 instead of all work orders.
            if (woFilters == null)
                return context.WorkOrders.Where(wo => wo.WoID == -1);

            // Scanner and both users are included so the entries can read them without further
            // queries.
            IQueryable<WorkOrder> q = context.WorkOrders.Include("Scanner").Include("CreatedUser").Include("AssignedUser");
            q = QueryBy(q, woFilters.StartDateFrom, wo => wo.StartDate >= woFilters.StartDateFrom);
            q = QueryBy(q, woFilters.StartDateTo, wo => wo.StartDate <= woFilters.StartDateTo);
            q = QueryBy(q, woFilters.DueDateFrom, wo => wo.DueDate != null && wo.DueDate >= woFilters.DueDateFrom);
            q = QueryBy(q, woFilters.DueDateTo, wo => wo.DueDate != null && wo.DueDate <= woFilters.DueDateTo);
            q = QueryBy(q, woFilters.StatusIds, wo => wo.Status);
            // Scanners are matched by their license hardware id. NONE_ID also keeps work orders
            // without a scanner or without a license.
            q = QueryBy(q, woFilters.ScannerIds, wo => wo.Scanner.ScannerLicense.ScannerHWID, wo => wo.Scanner == null || wo.Scanner.ScannerLicense == null);
            q = QueryBy(q, woFilters.CreatorUserIds, wo => wo.CreatedUser.UserID);
            // Assigned users may be missing, so the id is tested only where one exists, and
            // NONE_ID keeps unassigned work orders.
            q = QueryBy(q, woFilters.AssignedUserIds, wo => wo.AssignedUser != null, wo => wo.AssignedUser.UserID, wo => wo.AssignedUser == null);
            q = QueryBy(q, woFilters.Details, wo => wo.Details.Contains(woFilters.Details));
            return q;
        }

        private static List<WorkOrderReportEntry> EvaluateQuery(IQueryable<WorkOrder> query, ref DateTime firstDate, ref DateTime lastDate)
        {
            List<WorkOrderReportEntry> workOrderList = new List<WorkOrderReportEntry>();
            // Rows are listed newest first, while the earliest and latest start dates are tracked
            // for the date chart.
            foreach (WorkOrder wo in query.OrderByDescending(wo => wo.StartDate).ToList())
            {
                if (wo.StartDate < firstDate) firstDate = wo.StartDate;
                if (wo.StartDate > lastDate) lastDate = wo.StartDate;

                // The scanner license is not in the includes, so it is loaded here when still
                // missing.
                if (wo.Scanner != null && !wo.Scanner.ScannerLicenseReference.IsLoaded)
                    wo.Scanner.ScannerLicenseReference.Load();

                // Dates are stored as display strings. StartDateGraph buckets start times by hour
                // and StartDateGraphDays by day for the date charts, and a missing scanner or user
                // shows the None text.
                workOrderList.Add(new WorkOrderReportEntry()
                {
                    Id = wo.WoID,
                    Type = wo.GetWoTypeName(),
                    Status = GetEnumName(typeof(WoStatus), wo.Status),
                    StartDate = wo.StartDate.ToString(),
                    StartDateGraph = wo.StartDate.ToString("yyyy-MM-dd HH:00"),
                    StartDateGraphDays = wo.StartDate.ToString("yyyy-MM-dd"),
                    DueDate = wo.DueDate.HasValue ? wo.DueDate.Value.ToString() : string.Empty,
                    CompletionDate = wo.CompletionDate.HasValue ? wo.CompletionDate.Value.ToString() : string.Empty,
                    ScannerId = wo.Scanner != null && wo.Scanner.ScannerLicense != null ? wo.Scanner.ScannerLicense.ScannerHWID.ToString() : NoneText,
                    CreatedBy = wo.CreatedUser != null ? wo.CreatedUser.FirstName + " " + wo.CreatedUser.LastName : NoneText,
                    AssignedTo = wo.AssignedUser != null ? wo.AssignedUser.FirstName + " " + wo.AssignedUser.LastName : NoneText,
                    Details = wo.Details
                });
            }
            return workOrderList;
        }

        private static string CreateFilterText(WorkOrderFilters woFilters, WebEntities context)
        {
            StringBuilder filterText = new StringBuilder();
            // Null filters give an empty summary.
            if (woFilters == null)
                return filterText.ToString();

            CreateFilterTextDate(filterText, CaptionsResources.STARTDATE, woFilters.StartDateFrom, woFilters.StartDateTo);
            CreateFilterTextDate(filterText, CaptionsResources.DUEDATE, woFilters.DueDateFrom, woFilters.DueDateTo);
            CreateFilterTextEnum(filterText, CaptionsResources.WOSTATUS, woFilters.StatusIds, typeof(WoStatus));
            CreateFilterTextIntList(filterText, CaptionsResources.SCANNERSLIST, woFilters.ScannerIds);
            CreateFilterTextUsers(context, filterText, CaptionsResources.CREATEDBY, woFilters.CreatorUserIds);
            CreateFilterTextUsers(context, filterText, CaptionsResources.ASSIGNEDTO, woFilters.AssignedUserIds);
            CreateFilterTextObject(filterText, CaptionsResources.DETAILS, woFilters.Details);
            return filterText.ToString();
        }

        private void ShowHideCharts(Dictionary<string, string> charts, List<WorkOrderReportEntry> workOrderList, DateTime firstDate, DateTime lastDate)
        {
            // One unknown key replaces the charts with an empty set, so no chart is shown.
            foreach (string key in charts.Keys)
                if (key != "CountByCurrentFiltering" && key != "DistributionByStatus" && key != "DistributionByType" &&
                    key != "DistributionByScannerID" && key != "DistributionByCreatedUser" && key != "DistributionByAssignedUser")
                {
                    charts = new Dictionary<string, string>();
                    break;
                }

            // Spans of more than two whole days use the daily chart, otherwise the hourly one.
            // Example: 2 days 23 hours gives Days 2 and the hourly chart, while 3 days gives the
            // daily one. With no rows the span is negative, so the hourly section is the one left
            // on when the line chart is asked for.
            bool days = (lastDate - firstDate).Days > 2;
            _workOrderReportDocument.SectionWObyStartDate.SectionFormat.EnableSuppress = !charts.ContainsKey("CountByCurrentFiltering") || days;
            _workOrderReportDocument.SectionWObyStartDateDays.SectionFormat.EnableSuppress = !charts.ContainsKey("CountByCurrentFiltering") || !days;
            // Starts from the line chart; each shown distribution chart below may set it too.
            _areGraphsShown = charts.ContainsKey("CountByCurrentFiltering");

            // Group counts are taken on the display strings, so a chart with only one group is
            // never shown.
            ShowOrHideChart(charts, "DistributionByStatus", workOrderList.GroupBy(wo => wo.Status).Count(),
                _workOrderReportDocument.SectionWObyStatusPie, _workOrderReportDocument.SectionWObyStatusBar, _workOrderReportDocument.SectionWObyStatusBoth);
            ShowOrHideChart(charts, "DistributionByType", workOrderList.GroupBy(wo => wo.Type).Count(),
                _workOrderReportDocument.SectionWObyTypePie, _workOrderReportDocument.SectionWObyTypeBar, _workOrderReportDocument.SectionWObyTypeBoth);
            ShowOrHideChart(charts, "DistributionByScannerID", workOrderList.GroupBy(wo => wo.ScannerId).Count(),
                _workOrderReportDocument.SectionWObyScannersPie, _workOrderReportDocument.SectionWObyScannersBar, _workOrderReportDocument.SectionWObyScannersBoth);
            ShowOrHideChart(charts, "DistributionByCreatedUser", workOrderList.GroupBy(wo => wo.CreatedBy).Count(),
                _workOrderReportDocument.SectionWObyCreatorPie, _workOrderReportDocument.SectionWObyCreatorBar, _workOrderReportDocument.SectionWObyCreatorBoth);
            ShowOrHideChart(charts, "DistributionByAssignedUser", workOrderList.GroupBy(wo => wo.AssignedTo).Count(),
                _workOrderReportDocument.SectionWObyAssignedUserPie, _workOrderReportDocument.SectionWObyAssignedUserBar, _workOrderReportDocument.SectionWObyAssignedUserBoth);

            // With any chart shown, the entries start on a new page; with none, the statistics
            // header is suppressed.
            if (_areGraphsShown)
                _workOrderReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            else
                _workOrderReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
        }

        /// <summary>
        /// Shows the Pie, Bar or Both section of a distribution chart, when asked for and the data has more than one group.
        /// </summary>
        private void ShowOrHideChart(Dictionary<string, string> charts, string key, int groupCount, Section pie, Section bar, Section both)
        {
            // The requested type is used only with more than one group. A value other than Pie,
            // Bar or Both suppresses all three sections but still counts as a shown chart.
            string type = charts.ContainsKey(key) && groupCount > 1 ? charts[key] : null;
            pie.SectionFormat.EnableSuppress = type != "Pie";
            bar.SectionFormat.EnableSuppress = type != "Bar";
            both.SectionFormat.EnableSuppress = type != "Both";
            if (type != null)
                _areGraphsShown = true;
        }
    }

    /// <summary>
    /// Parsed filters; a null date or list means no filtering on that field.
    /// </summary>
    internal class WorkOrderFilters
    {
        public DateTime? StartDateFrom, StartDateTo;
        public DateTime? DueDateFrom, DueDateTo;
        public List<int> StatusIds;
        public List<int> ScannerIds;
        public List<int> CreatorUserIds;
        public List<int> AssignedUserIds;
        public string Details;
    }

    /// <summary>
    /// One report row; all values except Id are strings already formatted for display.
    /// </summary>
    public class WorkOrderReportEntry
    {
        public int Id;
        public string Type;
        public string Status;
        public string StartDate;
        public string StartDateGraph;
        public string StartDateGraphDays;
        public string DueDate;
        public string CompletionDate;
        public string ScannerId;
        public string CreatedBy;
        public string AssignedTo;
        public string Details;
    }
}
