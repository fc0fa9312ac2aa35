/*
 * Produces the log report as a Crystal Reports document. The constructor loads LogReport.rpt from
 * the application base directory into a field, and Generate fills and returns that same document.
 * Generate turns the filter dictionary into LogFilters and builds a query over Logs. It reads the
 * rows newest first into flat LogReporter rows, tracking the earliest and latest timestamps, and
 * writes a text summary of the filters into the header. It then suppresses chart sections
 * according to the requested charts, the date span and how many distinct users and categories the
 * rows contain, and finally binds the rows and localizes the captions. An unknown filter key
 * yields an empty report, and an unknown chart key hides every chart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ObnoLix.Discovery;
using CrystalDecisions.CrystalReports.Engine;

namespace ObnoLix.Reports
{
    public class LogReportGenerator : ReportGenerator
    {
        private LogReport _logReportDocument;

        public LogReportGenerator()
        {
            _category = ReportTemplateCategory.LogReportTemplate;
            _logReportDocument = new LogReport();
            _logReportDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Reports\LogReport.rpt"));
            // The brand header section named by the base class is explicitly unsuppressed on this
            // template.
            _logReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }

        public override ReportDocument ReportDocument
        {
            get { return _logReportDocument; }
        }

        protected override string GetDefaultCharts()
        {
            // Chart requests are written as semicolon-separated key=type pairs, and these keys are
            // the three that IsValidLogReportCharts accepts.
            return "CountByCurrentFiltering=Line;DistributionByUser=Pie;DistributionByCategory=Pie;";
        }

        protected override ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            List<LogReporter> logList = new List<LogReporter>();
            // The extremes make the first row set both bounds. With no rows they stay MaxValue and
            // MinValue, so lastDate - firstDate is negative and the hourly count chart is chosen.
            DateTime firstDate = DateTime.MaxValue;
            DateTime lastDate = DateTime.MinValue;

            LogFilters logFilters = ParseFilters(filters);

            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                // Both the query evaluation and the filter text, which reads user names through
                // the context, must happen inside the using block, before the context is disposed.
                IQueryable<Log> query = CreateQuery(logFilters, entityWrapper.Context);
                logList = EvaluateQuery(query, ref firstDate, ref lastDate);

                ShowFilterText(CreateFilterText(logFilters, entityWrapper.Context), _logReportDocument.Header);
            }

            ShowHideCharts(charts, logList, firstDate, lastDate);

            _logReportDocument.SetDataSource(logList);
            LocalizeCaptions();

            return _logReportDocument;
        }

        private LogFilters ParseFilters(Dictionary<string, string> filters)
        {
            // Any key other than the four listed makes this return null, which CreateQuery turns
            // into an empty result and CreateFilterText into empty text.
            if (!IsValidLogReportFiltering(filters)) return null;

            // Users are parsed with the "none" variant, and CreateQuery pairs it with a predicate
            // for logs that have no user, which EvaluateQuery shows as NoneText.
            LogFilters logFilters = new LogFilters()
            {
                StartDate = ParseDate(filters, "StartDate"),
                EndDate = ParseDateTo(filters, "EndDate"),
                UserIds = ParseIntListWithNone(filters, "User"),
                CategoryIds = ParseIntList(filters, "Category")
            };

            return logFilters;
        }

        private static IQueryable<Log> CreateQuery(LogFilters logFilters, WebEntities context)
        {
            IQueryable<Log> query = context.Logs.Include("User");

            if (logFilters == null)
            {
                return context.Logs.Where(l => l.LogID == -1); // by that is returned empty set of data
            }

            // Both date bounds compare with >= and <=, so rows exactly on the start or end time
            // are included.
            query = QueryBy<Log, DateTime?>(query, logFilters.StartDate, l => l.Timestamp >= logFilters.StartDate);
            query = QueryBy<Log, DateTime?>(query, logFilters.EndDate, l => l.Timestamp <= logFilters.EndDate);
            query = QueryBy<Log>(query, logFilters.UserIds, l => l.User.UserID, l => l.User == null);
            query = QueryBy<Log>(query, logFilters.CategoryIds, l => l.Category);

            return query;
        }

        private static List<LogReporter> EvaluateQuery(IQueryable<Log> query, ref DateTime firstDate, ref DateTime lastDate)
        {
            List<LogReporter> logList = new List<LogReporter>();
            // Sorting newest first and calling ToList runs the query once; the min and max are
            // tracked during the same pass.
            foreach (Log log in query.OrderByDescending(l => l.Timestamp).ToList())
            {
                if (log.Timestamp < firstDate) firstDate = log.Timestamp;
                if (log.Timestamp > lastDate) lastDate = log.Timestamp;

                // Each timestamp is pre-formatted three ways: display text, an hour bucket, where
                // a 14:37 entry becomes "14:00", and a day bucket that feeds the daily count
                // chart.
                logList.Add(new LogReporter()
                {
                    Timestamp = log.Timestamp.ToString(),
                    TimestampGraph = log.Timestamp.ToString("yyyy-MM-dd HH:00"),
                    TimestampGraphDays = log.Timestamp.ToString("yyyy-MM-dd"),
                    Category = GetEnumName(typeof(LogCategory), log.Category),
                    FullName = log.User != null ? log.User.FirstName + " " + log.User.LastName : NoneText,
                    Message = log.Message
                });
            }
            return logList;
        }

        private static string CreateFilterText(LogFilters logFilters, WebEntities context)
        {
            StringBuilder filter = new StringBuilder();

            if (logFilters == null) return filter.ToString();

            CreateFilterTextDate(filter, PropertiesHelper.Resources.Captions.CaptionsResources.CREATIONDATE, logFilters.StartDate, logFilters.EndDate);
            CreateFilterTextUsers(context, filter, PropertiesHelper.Resources.Captions.CaptionsResources.USERS, logFilters.UserIds);
            CreateFilterTextEnum(filter, PropertiesHelper.Resources.Captions.CaptionsResources.CATEGORY, logFilters.CategoryIds, typeof(LogCategory));

            return filter.ToString();
        }

        /// <summary>
        /// Contains part of analyzing chart inputs from request. Shows requested charts in report.
        /// </summary>
        private void ShowHideCharts(Dictionary<string, string> charts, List<LogReporter> logList,
                                            DateTime firstDate, DateTime lastDate)
        {
            // One unrecognized chart key discards the whole request, so the empty dictionary makes
            // every chart section suppressed.
            if (!IsValidLogReportCharts(charts))
            {
                charts = new Dictionary<string, string>();
            }

            // The daily chart is used only when the span is more than two whole days. For example,
            // 2 days 23 hours gives Days = 2, so the hourly chart is used, while 3 days gives the
            // daily one.
            ShowOrHideCountChartsInLogReport(charts, logList, (lastDate - firstDate).Days > 2);
            ShowOrHideUserChartsInLogReport(charts, logList);
            ShowOrHideCategoryChartsInLogReport(charts, logList);

            // _areGraphsShown is set only by the helpers when at least one chart stays visible. In
            // that case the entries start on a new page; otherwise the empty statistics section is
            // hidden.
            if (_areGraphsShown)
            {
                _logReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            }
            else
            {
                _logReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
            }
        }

        /// <summary>
        /// Validates keys from filter - they MUST match defined keys
        /// </summary>
        private static bool IsValidLogReportFiltering(Dictionary<string, string> filtering)
        {
            foreach (var f in filtering.Keys.ToList())
                if (!f.Equals("StartDate") && !f.Equals("EndDate") && !f.Equals("User") && !f.Equals("Category"))
                    return false;
            return true;
        }

        /// <summary>
        /// Validates keys from charts - they MUST match defined keys
        /// </summary>
        private static bool IsValidLogReportCharts(Dictionary<string, string> charts)
        {
            foreach (var c in charts.Keys.ToList())
                if (!c.Equals("CountByCurrentFiltering") && !c.Equals("DistributionByUser") && !c.Equals("DistributionByCategory"))
                    return false;
            return true;
        }

        private void ShowOrHideCountChartsInLogReport(Dictionary<string, string> charts, List<LogReporter> logList, bool days)
        {
            if (!charts.ContainsKey("CountByCurrentFiltering"))
            {
                _logReportDocument.SectionLogbyStartDate.SectionFormat.EnableSuppress = true;
                _logReportDocument.SectionLogbyStartDateDays.SectionFormat.EnableSuppress = true;
                return;
            }

            // Exactly one of the two count sections stays visible: daily when days is true, hourly
            // otherwise.
            if (days)
            {
                _logReportDocument.SectionLogbyStartDate.SectionFormat.EnableSuppress = true;
            }
            else
            {
                _logReportDocument.SectionLogbyStartDateDays.SectionFormat.EnableSuppress = true;
            }

            _areGraphsShown = true;
        }


        private void ShowOrHideUserChartsInLogReport(Dictionary<string, string> charts, List<LogReporter> logList)
        {
            // A distribution needs at least two distinct names; with one group, or none, both user
            // chart sections are hidden.
            if (!charts.ContainsKey("DistributionByUser") || logList.GroupBy(l => l.FullName).Count() <= 1)
            {
                _logReportDocument.SectionLogbyUserPie.SectionFormat.EnableSuppress = true;
                _logReportDocument.SectionLogbyUserBar.SectionFormat.EnableSuppress = true;
                return;
            }

            // A value other than "Pie" or "Bar" suppresses neither section, so both user charts
            // are shown.
            switch (charts["DistributionByUser"])
            {
                case "Pie":
                    _logReportDocument.SectionLogbyUserBar.SectionFormat.EnableSuppress = true;
                    break;
                case "Bar":
                    _logReportDocument.SectionLogbyUserPie.SectionFormat.EnableSuppress = true;
                    break;
            }

            _areGraphsShown = true;
        }

        private void ShowOrHideCategoryChartsInLogReport(Dictionary<string, string> charts, List<LogReporter> logList)
        {
            // This follows the user chart rule, grouped by category name, and needs at least two
            // distinct categories.
            if (!charts.ContainsKey("DistributionByCategory") || logList.GroupBy(l => l.Category).Count() <= 1)
            {
                _logReportDocument.SectionLogbyCategoryPie.SectionFormat.EnableSuppress = true;
                _logReportDocument.SectionLogbyCategoryBar.SectionFormat.EnableSuppress = true;
                return;
            }

            switch (charts["DistributionByCategory"])
            {
                case "Pie":
                    _logReportDocument.SectionLogbyCategoryBar.SectionFormat.EnableSuppress = true;
                    break;
                case "Bar":
                    _logReportDocument.SectionLogbyCategoryPie.SectionFormat.EnableSuppress = true;
                    break;
            }

            _areGraphsShown = true;
        }
    }

    internal class LogFilters
    {
        public DateTime? StartDate, EndDate;
        public List<int> UserIds;
        public List<int> CategoryIds;
    }

    /// <summary>
    /// The data source rows are all strings, already formatted in EvaluateQuery; the field names
    /// are what the report template binds to.
    /// </summary>
    public class LogReporter
    {
        public string Timestamp;
        public string TimestampGraph;
        public string TimestampGraphDays;
        public string Category;
        public string FullName;
        public string Message;
    }
}
