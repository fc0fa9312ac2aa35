#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ObnoLix.Reports;
using ObnoLix.Security;
using ObnoLix.Resources;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PropertiesHelper.Resources.Exceptions;

#endregion

namespace ObnoLix.Managers
{
    /// <summary>
    /// ReportManager class
    /// </summary>
    public class ReportManager
    {
        #region Private Attributes
        /// <summary>
        /// The ReportsManager instance.
        /// </summary>
        private static ReportManager m_Instanse = new ReportManager();
       
        #endregion Private Attributes

        #region Ctor

        /// <summary>
        /// ReportManager default ctor.
        /// </summary>
        private ReportManager()
        {
        }

        #endregion Ctor

        #region Public Properties

        /// <summary>
        /// The report manager instance.
        /// </summary>
        public static ReportManager Instance
        {
            get
            {
                // The instance is created once, when the class is initialized. Only the instance
                // methods need it; the template and report maintenance methods are static.
                return m_Instanse;
            }
        }

        #endregion Public Properties

        #region Report Template Functions

        /// <summary>
        /// Add a new report template to the system database
        /// </summary>
        /// <param name="reportTemplate">report template</param>
        /// <returns>reportTemplate</returns>
        internal static ReportTemplate AddReportTemplate(ReportTemplate reportTemplate)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                if (reportTemplate == null)
                {
                    throw new ArgumentNullException("reportTemplate");
                }
                if (string.IsNullOrEmpty(reportTemplate.Name))
                {
                    throw new ArgumentException(ExceptionsResources.Report_TemplateNoName);
                }
                // Names are compared case-insensitively, so "Daily" and "daily" count as the same
                // template.
                if (context.ReportTemplates.Count(rt => rt.Name.ToLower() == reportTemplate.Name.ToLower()) > 0)
                {
                    throw new InvalidOperationException(ExceptionsResources.Report_SameTemplateNameExists);
                }

                context.AddToReportTemplates(reportTemplate);
                if (reportTemplate.Schedule != null)
                {
                    context.AddToScheduledBackup(reportTemplate.Schedule);
                }
                // The template is stored first, then the change recorded through the context is
                // saved by the second call.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, reportTemplate, ChangeStatus.Insert);
                context.SaveChanges();

                // The template is registered with the scheduler only after both saves, so a failed
                // save never creates a job.
                if (reportTemplate.Schedule != null)
                {
                    ReportGenerationManager.AddToSchedule(reportTemplate);
                }

                LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportTemplateAdded, reportTemplate.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);

                return reportTemplate;
            }
        }

        /// <summary>
        /// Updates report template details data (name, description, filtering,...)
        /// </summary>
        /// <param name="reportTemplate">The report template</param>     
        /// <returns>The update template</returns>
        internal static ReportTemplate UpdateReportTemplate(ReportTemplate reportTemplate)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                if (reportTemplate == null)
                {
                    throw new ArgumentNullException("reportTemplate");
                }
                if (string.IsNullOrEmpty(reportTemplate.Name))
                {
                    throw new ArgumentException(ExceptionsResources.Report_TemplateNoName);
                }

                // Schedule is included so the checks below can see whether a schedule is stored
                // for this template.
                ReportTemplate currentReportTemplate = context.ReportTemplates.Include("Schedule").FirstOrDefault(rt => rt.ReportTemplateID == reportTemplate.ReportTemplateID);
                if (currentReportTemplate == null)
                {
                    throw new InvalidOperationException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplate.ReportTemplateID));
                }

                // set schedule
                string oldJobName = currentReportTemplate.Schedule != null ? currentReportTemplate.Schedule.JobName : "";
                // Move stands for "no schedule before or after". The switch below has no case for
                // it, so the scheduler is left alone.
                ChangeStatus scheduleStatus = ChangeStatus.Move;
                if (currentReportTemplate.Schedule == null && reportTemplate.Schedule != null) // new schedule
                {
                    scheduleStatus = ChangeStatus.Insert;
                    var schedule = reportTemplate.Schedule;
                    // The new schedule is taken off the incoming template and set on the tracked
                    // one. On this path the caller gets back a template whose Schedule is null.
                    reportTemplate.Schedule = null;
                    context.AddToScheduledBackup(schedule);
                    currentReportTemplate.Schedule = schedule;
                }
                else if (currentReportTemplate.Schedule != null && reportTemplate.Schedule != null) // update schedule
                {
                    scheduleStatus = ChangeStatus.Update;
                }
                else if (currentReportTemplate.Schedule != null && reportTemplate.Schedule == null) // remove schedule
                {
                    scheduleStatus = ChangeStatus.Delete;
                    context.DeleteObject(currentReportTemplate.Schedule);
                    currentReportTemplate.Schedule = null;
                }
                
                // Copies the scalar values of the detached template onto the tracked entity with
                // the same key. The schedule handled above is set on the tracked entity directly.
                context.ApplyCurrentValues("ReportTemplates", reportTemplate);
                ChangeMonitor.Instance.SetChange(context, reportTemplate, ChangeStatus.Update);
                context.SaveChanges();

                // The scheduler is changed only after SaveChanges succeeds, so a failed save
                // leaves the scheduled jobs as they were.
                switch (scheduleStatus)
                {
                    case ChangeStatus.Insert:
                        ReportGenerationManager.AddToSchedule(currentReportTemplate);
                        break;
                    case ChangeStatus.Delete:
                        // Uses the job name read before the stored Schedule was cleared above.
                        ReportGenerationManager.RemoveFromSchedule(oldJobName);
                        break;
                    case ChangeStatus.Update:
                        // Absent optional schedule fields are passed as sentinels. Month in year
                        // and day in month become -1, and day of week becomes 0, which casts to
                        // DayOfWeek.Sunday. The job name comes from the stored schedule and the
                        // timing from the incoming one.
                        ReportGenerationManager.UpdateSchedule(currentReportTemplate.Schedule.JobName, (SchedulingType)reportTemplate.Schedule.Type,
                            reportTemplate.Schedule.Frequency,(reportTemplate.Schedule.MonthInYear.HasValue) 
                            ? reportTemplate.Schedule.MonthInYear.Value : -1, 
                            (DayOfWeek)(reportTemplate.Schedule.DayOfWeek.HasValue ? reportTemplate.Schedule.DayOfWeek.Value : 0), 
                            reportTemplate.Schedule.DayInMonth.HasValue ? reportTemplate.Schedule.DayInMonth.Value : -1, 
                            reportTemplate.Schedule.Hour);
                        break;
                }

                LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportTemplateUpdated ,reportTemplate.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);

                return reportTemplate;
            }
        }

        /// <summary>
        /// Delete a report template
        /// Templates with generated reports can not be deleted.
        /// </summary>
        /// <param name="reportTemplateId">Report template Id to delete</param>
        internal static void DeleteReportTemplate(int reportTemplateId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                ReportTemplate reportTemplate = context.ReportTemplates.Include("Schedule").Include("GeneratedReports").FirstOrDefault(rt => rt.ReportTemplateID == reportTemplateId);
                if (reportTemplate == null)
                {
                    throw new ArgumentException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplateId), "reportTemplateId");
                }

                // Templates with generated reports are refused here.
                // DeleteReportTemplateWithItsGeneratedReports removes the reports first.
                if (reportTemplate.GeneratedReports.Count() > 0)
                {
                    throw new InvalidOperationException(ExceptionsResources.Report_CannotDeleteWithReports);
                }

                // The job name is read before the schedule is deleted, so the scheduler entry can
                // be removed after the save.
                string oldJobName = reportTemplate.Schedule != null ? reportTemplate.Schedule.JobName : null;

                // delete schedule, if exists
                if (reportTemplate.Schedule != null)
                {
                    context.DeleteObject(reportTemplate.Schedule);
                }

                context.DeleteObject(reportTemplate);
                ChangeMonitor.Instance.SetChange(context, reportTemplate, ChangeStatus.Delete);
                context.SaveChanges();

                // The scheduler job is removed only once the database delete has been saved.
                if (oldJobName != null)
                {
                    ReportGenerationManager.RemoveFromSchedule(oldJobName);
                }

                LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportTemplateDeleted,  reportTemplate.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
            }
        }

        /// <summary>
        /// Delete a report template and all of it's attached reports
        /// </summary>
        /// <param name="reportTemplateId">Report template Id to delete</param>
        internal static void DeleteReportTemplateWithItsGeneratedReports(int reportTemplateId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                ReportTemplate reportTemplate = context.ReportTemplates.Include("Schedule").Include("GeneratedReports").FirstOrDefault(rt => rt.ReportTemplateID == reportTemplateId);

                if (reportTemplate == null)
                {
                    throw new ArgumentException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplateId), "reportTemplateId");
                }

                string oldJobName = reportTemplate.Schedule != null ? reportTemplate.Schedule.JobName : null;

                if (reportTemplate.GeneratedReports != null && reportTemplate.GeneratedReports.Count() > 0)
                {
                    var currentGeneratedReports = reportTemplate.GeneratedReports.ToList();
                    foreach (var report in currentGeneratedReports)
                    {
                        // DeleteReport opens its own context and saves each report on its own. A
                        // failure partway leaves the earlier reports deleted and the template
                        // still in place. The loop runs over a copied list.
                        DeleteReport(report.GeneratedReportID);
                    }
                }

                if (reportTemplate.Schedule != null)
                {
                    context.DeleteObject(reportTemplate.Schedule);
                }

                context.DeleteObject(reportTemplate);
                ChangeMonitor.Instance.SetChange(context, reportTemplate, ChangeStatus.Delete);
                context.SaveChanges();

                if (oldJobName != null)
                {
                    ReportGenerationManager.RemoveFromSchedule(oldJobName);
                }

                LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportTemplateDeleted,  reportTemplate.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
            }
        }

        /// <summary>
        /// Gets report template based on the id given
        /// </summary>
        /// <param name="reportTemplateId">report template need to be returned</param>
        /// <returns>Report Template entity.</returns>
        internal static ReportTemplate GetReportTemplate(int reportTemplateId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                var reportTemplate = context.ReportTemplates.Include("Schedule").Include("GeneratedReports").FirstOrDefault(rt => rt.ReportTemplateID == reportTemplateId);
                if (reportTemplate == null)
                {
                    throw new InvalidOperationException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplateId));
                }
                return reportTemplate;
            }
        }

        /// <summary>
        /// Get a list of all of the user defined Report Templates
        /// </summary>
        /// <returns>List of all the report templates in the database</returns>
        internal static List<ReportTemplate> GetAllReportTemplates()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                return context.ReportTemplates.Include("Schedule").Include("GeneratedReports").ToList();
            }
        }

        #endregion Report Template Functions

        #region Report Functions

        /// <summary>
        /// Generate new report based on the given report template id.
        /// Return the generated report.
        /// </summary>
        /// <param name="reportTemplateId">report template id</param>
        /// <param name="isUserRequest">is the generated initiated by a user request</param>
        internal GeneratedReport GenerateReport(int reportTemplateId, bool isUserRequest)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Sets the thread culture before any formatting below, including the report name
                // and the report data.
                ConfigurationManager.Instance.SetCulture(Thread.CurrentThread);
                ReportTemplate reportTemplate = context.ReportTemplates.FirstOrDefault(rt => rt.ReportTemplateID == reportTemplateId);
                if (reportTemplate == null)
                {
                    throw new ArgumentException(string.Format(ExceptionsResources.Report_TemplateNotExists, reportTemplateId), "reportTemplateId");
                }

                GeneratedReport generatedReport = new GeneratedReport();
                generatedReport.CreationDate = DateTime.Now;
                // The time part uses "HH:mm:ss", where ":" is the time separator of the culture
                // set above. At 14:05:09, with a colon separator, the name ends in "_14:05:09".
                // Two reports of one template generated within the same second get the same name.
                generatedReport.Name = string.Format("{0}_{1}_{2}", 
                    reportTemplate.Name,
                    generatedReport.CreationDate.ToString("yyyy.MM.dd"),
                    generatedReport.CreationDate.ToString("HH:mm:ss"));
                generatedReport.ReportTemplate = reportTemplate;
                context.AddToGeneratedReports(generatedReport);

                ReportData reportData = new ReportData();
                // The report data is built before anything is saved, so a generator failure leaves
                // no GeneratedReport row behind.
                reportData.Data = GenerateReportData(reportTemplate.Category, reportTemplate.Filtering, reportTemplate.Charts);
                reportData.GeneratedReport = generatedReport;
                context.AddToReportDatas(reportData);

                // The first save stores the report and its data. SetChange is then given the
                // context, and the second save persists what it records.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, generatedReport, ChangeStatus.Insert);
                context.SaveChanges();

                // Only user requests are logged; generations with isUserRequest false add no log
                // entry.
                if (isUserRequest)
                {
                    LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportGenerated, generatedReport.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
                }

                return generatedReport;
            }
        }

        /// <summary>
        /// Delete generated report. Before performing deletion verify generated report exist
        /// </summary>
        /// <param name="reportId">Report Id to delete</param>
        internal static void DeleteReport(int reportId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                GeneratedReport report = context.GeneratedReports.Include("ReportTemplate").Include("ReportData").FirstOrDefault(r => r.GeneratedReportID == reportId);
                if (report == null)
                {
                    throw new ArgumentException(string.Format(ExceptionsResources.Report_NotExists, reportId), "reportId");
                }

                // The change is recorded by ids, read while the report and its template are still
                // loaded and before the deletes.
                ChangeMonitor.Instance.SetChange(context, "GeneratedReport", report.GeneratedReportID, "ReportTemplate", report.ReportTemplate.ReportTemplateID, null, ChangeStatus.Delete);

                // The ReportData row is deleted and saved before the GeneratedReport it belongs
                // to. If the second save fails, the report remains without its data.
                context.DeleteObject(report.ReportData);
                context.SaveChanges();
                context.DeleteObject(report);
                context.SaveChanges();

                LogManager.AddLog(Category.User, LogCategory.Report, string.Format(LogsResources.Log_ReportDeleted, report.Name), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);
            }
        }

        /// <summary>
        /// Get all of the defined Reports
        /// </summary>
        /// <returns>List of all generated reports in the database</returns>
        internal static List<GeneratedReport> GetAllReports()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                return context.GeneratedReports.Include("ReportTemplate").ToList();
            }
        }

        /// <summary>
        /// Load report to a given report document
        /// </summary>
        /// <param name="reportDocument">report document, opened by server with data</param>
        /// <param name="reportName">report name to retrieve and display</param>
        /// <returns>ReportDocument</returns>
        public ReportDocument GetReportTemplateBasedReport(ReportDocument reportDocument, string reportName)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Reports are matched by name case-insensitively. If several share a name, the
                // first one found is used.
                GeneratedReport report = context.GeneratedReports.Include("ReportTemplate").Include("ReportData").FirstOrDefault(r => r.Name.ToLower() == reportName.ToLower());
                if (report == null)
                {
                    throw new InvalidOperationException(string.Format(ExceptionsResources.Report_NotExists, reportName));
                }

                // create temporary file, and copy content from repotData.
                // the reportDocument can not be sent by webservices, therefore this file is required. 
                // it is a short lived file.
                string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rpt");
                // Each call writes a new file named by a fresh GUID, so separate requests do not
                // share a file.
                FileStream fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
                fileStream.Write(report.ReportData.Data, 0, report.ReportData.Data.Length);
                fileStream.Close();

                // load recently created file and delete afterwards
                reportDocument.Load(fileName);
                // The file only has to exist until Load has read it.
                File.Delete(fileName);

                return reportDocument;
            }
        }

        /// <summary>
        /// Get Immediate Template report based on the given filtering and report category. The guid is used to save the file on 
        /// the server so that it can be retrieved from sub-report application
        /// </summary>
        /// <param name="crystalReportsDocument">document with previous data</param>
        /// <param name="reportCategory">report template category</param>
        /// <param name="filtering">report template filtering</param>
        /// <param name="guid">the guid used to save the file on the server</param>
        /// <returns>report document with updated information</returns>
        public ReportDocument GetImmediateReport(ReportDocument crystalReportsDocument, string reportCategory, string filtering, string guid)
        {
            ReportGenerator reportGenerator = null;
            // Only these three category strings are recognized, and they are matched exactly,
            // including case.
            switch (reportCategory)
            {
                case "WorkOrdersReport": reportGenerator = new WorkOrderReportGenerator();
                    break;
                case "AlarmsReport": reportGenerator = new AlarmReportGenerator();
                    break;
                case "LogReport": reportGenerator = new LogReportGenerator();
                    break;
            }

            // The file is named after the caller's guid and left on disk, unlike in
            // GetReportTemplateBasedReport. This lets GetImmediateReportAgain load it later with
            // the same guid.
            string fileName = GetImmediateReportFileName(guid);
            ReportDocument reportDocument = reportGenerator.Generate(filtering, null);
            reportDocument.ExportToDisk(ExportFormatType.CrystalReport, fileName);
            // The generated document is released once exported. The caller's document is filled
            // from the file instead.
            reportDocument.Close();
            reportDocument.Dispose();
            crystalReportsDocument.Load(fileName);
            return crystalReportsDocument;
        }

        /// <summary>
        /// Get Immediate Template report based on the given filtering and report category. The guid is used to save the file on 
        /// the server so that it can be retrieved from sub-report application
        /// </summary>
        /// <param name="crystalReportsDocument">document with previous data</param>
        /// <param name="guid">The guid was used to save the file on the server, and is used to load it.</param>
        /// <returns>report document with updated information</returns>
        public ReportDocument GetImmediateReportAgain(ReportDocument crystalReportsDocument, string guid)
        {
            string localFileName = GetImmediateReportFileName(guid);
            // A missing file, whether never written or since removed, is reported as a corrupted
            // report.
            if (!File.Exists(localFileName))
            {
                throw new InvalidOperationException(ExceptionsResources.Report_Corrupted);
            }

            crystalReportsDocument.Load(localFileName);
            return crystalReportsDocument;
        }

        /// <summary>
        /// Builds the temporary file name of an immediate report, kept directly in the temp folder.
        /// </summary>
        /// <param name="guid">the guid used to name the file</param>
        /// <returns>full path of the temporary report file</returns>
        private static string GetImmediateReportFileName(string guid)
        {
            // Path separators are among the invalid file name characters, so the file lands
            // directly in the temp folder. A null guid passes this check and gives "report_.rpt",
            // one file shared by every such call.
            if (guid != null && guid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException(ExceptionsResources.Report_Corrupted, "guid");
            }

            // For guid "abc" the path is "report_abc.rpt" in the temp folder.
            return Path.Combine(Path.GetTempPath(), string.Format("report_{0}.rpt", guid));
        }

        #endregion Report Functions

        #region Log Report Functions

        /// <summary>
        /// Get report data based on the category. Build a report document
        /// </summary>
        /// <param name="category">report category</param>
        /// <param name="filtering">report filter filtering</param>
        /// <param name="charts">report chart information</param>
        /// <returns>report document to save</returns>
        public byte[] GenerateReportData(int category, string filtering, string charts)
        {
            ReportGenerator reportGenerator = null;
            // The stored integer category is cast to ReportTemplateCategory. Chart settings are
            // passed on here, while GetImmediateReport passes null for them.
            switch ((ReportTemplateCategory)category)
            {
                case ReportTemplateCategory.WorkOrdersReportTemplate: reportGenerator = new WorkOrderReportGenerator();
                    break;
                case ReportTemplateCategory.AlarmsReportTemplate: reportGenerator = new AlarmReportGenerator();
                    break;
                case ReportTemplateCategory.LogReportTemplate: reportGenerator = new LogReportGenerator();
                    break;
                case ReportTemplateCategory.RackEquipmentReportTemplate: reportGenerator = new RackEquipmentReportGenerator();
                    break;
                case ReportTemplateCategory.OutletsReportTemplate: reportGenerator = new OutletReportGenerator();
                    break;
                case ReportTemplateCategory.DevicesReportTemplate: reportGenerator = new DeviceReportGenerator();
                    break;
                case ReportTemplateCategory.ChannelsReportTemplate: reportGenerator = new ChannelsReportGenerator();
                    break;
            }
            
            ReportDocument reportDocument = reportGenerator.Generate(filtering, charts);
            byte[] data = reportGenerator.GetData();
            reportDocument.Close();
            reportDocument.Dispose();
            return data;
        }

        #endregion Log Report Functions
    }
}
