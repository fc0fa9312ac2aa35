/*
 * Tests report templates and generated reports: creating, generating, renaming and deleting them
 * through an in-process UICommandService; scheduled generation by a background job; the next-run
 * date calculation; and fetching stored reports from the hosted web site. A generated report's
 * contents are checked by rebuilding it by name through ReportManager and exporting it as text.
 * The last test works over HTTP. It authenticates through a WCF channel with cookies enabled and
 * shares that channel's cookie container with an HttpClient, so the report pages receive the same
 * login.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ObnoLix.Managers;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Report templates and generated reports through UICommandService; the scheduled jobs they run on.
    [Collection("Database")]
    public class ReportTests
    {
        /// <summary>
        /// This is a client-side contract holding only the three operations the web test calls.
        /// Name = "UICommandService" makes its messages match the hosted service's contract.
        /// </summary>
        [ServiceContract(Name = "UICommandService")]
        public interface IUICommandService
        {
            [OperationContract] bool Authenticate(string username, string password);
            [OperationContract] ReportTemplate AddReportTemplate(ReportTemplate reportTemplate);
            [OperationContract] GeneratedReport GenerateReport(int reportTemplateId);
        }

        const string Site = "http://127.0.0.1:8080/";

        /// <summary>
        /// Rebuilds the stored report named reportName on a new ReportDocument and reads the
        /// exported stream as one string, so the tests can search it for text.
        /// </summary>
        private static string Export(string reportName, ExportFormatType format)
        {
            ReportDocument report = ReportManager.Instance.GetReportTemplateBasedReport(new ReportDocument(), reportName);
            return new StreamReader(report.ExportToStream(format)).ReadToEnd();
        }

        [Fact]
        public void TemplateGeneratesReportOfItsData()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // Adding the permission group produces a user-category log entry, which the template's
            // "Category=...;" filter selects. The export must therefore contain the group's name
            // but not the template's own name.
            service.AddPermissionGroup(new PermGroup { Name = "Report group" });
            ReportTemplate template = service.AddReportTemplate(new ReportTemplate
            {
                Name = "Group changes", Category = (int)ReportTemplateCategory.LogReportTemplate, Filtering = "Category=" + (int)LogCategory.User + ";"
            });

            GeneratedReport generated = service.GenerateReport(template.ReportTemplateID);
            Assert.Contains(service.GetAllReports(), r => r.GeneratedReportID == generated.GeneratedReportID && r.ReportTemplate.Name == "Group changes");
            string csv = Export(generated.Name, ExportFormatType.Excel);
            Assert.Contains("Report group", csv);
            Assert.DoesNotContain("Group changes", csv);

            template.Name = "Group changes 2";
            service.UpdateReportTemplate(template);
            Assert.Equal("Group changes 2", service.GetReportTemplate(template.ReportTemplateID).Name);
            // A plain delete is refused while the template still has a generated report.
            // DeleteReportTemplateWithItsGeneratedReports removes both the template and its
            // reports.
            Assert.Throws<InvalidOperationException>(() => service.DeleteReportTemplate(template.ReportTemplateID));
            service.DeleteReportTemplateWithItsGeneratedReports(template.ReportTemplateID);
            Assert.DoesNotContain(service.GetAllReports(), r => r.GeneratedReportID == generated.GeneratedReportID);
            Assert.DoesNotContain(service.GetAllReportTemplates(), t => t.ReportTemplateID == template.ReportTemplateID);
        }

        [Fact]
        public void ScheduledTemplateGeneratesReportsUntilUnscheduled()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            ReportTemplate template = service.AddReportTemplate(new ReportTemplate
            {
                Name = "Scheduled log", Category = (int)ReportTemplateCategory.LogReportTemplate,
                Schedule = new ScheduledBackup { Type = (int)SchedulingType.Secondly, Frequency = 1, JobName = "ScheduledLogReport" }
            });
            Func<int> count = () => service.GetAllReports().Count(r => r.ReportTemplate.ReportTemplateID == template.ReportTemplateID);
            // Polls at most 100 times, 100 ms apart, about 10 seconds in all, and stops as soon as
            // one scheduled report exists.
            for (int i = 0; i < 100 && count() == 0; i++)
                Thread.Sleep(100);
            Assert.True(count() > 0, "no report generated on schedule");

            // Clearing Schedule and saving is what stops the job. The first 2 s wait lets a run
            // already under way finish. The count must then stay the same for another 2.5 s, more
            // than two periods of the one-second schedule.
            template.Schedule = null;
            service.UpdateReportTemplate(template);
            Thread.Sleep(2000);
            int unscheduled = count();
            Thread.Sleep(2500);
            Assert.Equal(unscheduled, count());
            service.DeleteReportTemplateWithItsGeneratedReports(template.ReportTemplateID);
        }

        [Theory]
        [InlineData(ReportTemplateCategory.AlarmsReportTemplate)]
        [InlineData(ReportTemplateCategory.ChannelsReportTemplate)]
        [InlineData(ReportTemplateCategory.RackEquipmentReportTemplate)]
        public void ReportWithUnknownFilterKeyIsGenerated(ReportTemplateCategory category)
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // An unknown filter key must not stop report generation. The patch cord attached first
            // gives each category some data to report.
            service.AttachPorts(PatchCordTests.SwitchToPanel(service), 1, 1, "", false);
            Assert.NotEmpty(ReportManager.Instance.GenerateReportData((int)category, "Unknown=1;", null));
        }

        [Fact]
        public void NextRunFollowsDailyWeeklyAndMonthlySchedules()
        {
            // CalculateScheduledDate is a non-public instance method, so it is invoked by
            // reflection on a new ScheduledBackup for each case. With Hour 0 the results fall at
            // midnight and can be compared with DateTime.Today.
            MethodInfo calculate = typeof(ScheduledBackup).GetMethod("CalculateScheduledDate", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<SchedulingType, int, int, DateTime> next = (type, frequency, day) => (DateTime)calculate.Invoke(new ScheduledBackup
            {
                Type = (int)type, Frequency = frequency, DayOfWeek = day, DayInMonth = day, Hour = 0
            }, null);
            DateTime today = DateTime.Today;
            Assert.Equal(today.AddDays(2), next(SchedulingType.Daily, 2, 0));
            // Weekly every 2 weeks on today's own weekday gives today plus 14 days; today itself
            // does not count as the next run.
            Assert.Equal(today.AddDays(14), next(SchedulingType.Weekly, 2, (int)today.DayOfWeek));
            // For example, if today is Monday (1), the day is (1 + 5) % 7 = 6, Saturday, five days
            // ahead within the same week.
            Assert.Equal(today.AddDays(5), next(SchedulingType.Weekly, 1, ((int)today.DayOfWeek + 5) % 7));
            // Monthly every 3 months on day 1 gives the first of the current month plus three
            // months.
            Assert.Equal(today.AddDays(1 - today.Day).AddMonths(3), next(SchedulingType.Monthly, 3, 1));
            // Yearly on 29 February: only the month is checked. It must stay 2 whether or not the
            // coming year has that day, so the date does not spill into March.
            Assert.Equal(2, ((DateTime)calculate.Invoke(new ScheduledBackup { Type = (int)SchedulingType.Yearly, Frequency = 1, MonthInYear = 2, DayInMonth = 29, Hour = 0 }, null)).Month);
        }

        [Fact]
        public void ReportPageServesStoredReportInEachFormat()
        {
            // AllowCookies keeps the login cookie from Authenticate for later calls. 1 << 26 =
            // 67108864 bytes lets large report replies through.
            var factory = new ChannelFactory<IUICommandService>(new BasicHttpBinding { AllowCookies = true, MaxReceivedMessageSize = 1 << 26 }, Site + "UICommandService.svc");
            IUICommandService service = factory.CreateChannel();
            Assert.True(service.Authenticate("admin", "admin"));
            // The Guid makes the template name unique across runs, since the report page looks
            // reports up by name.
            ReportTemplate template = service.AddReportTemplate(new ReportTemplate { Name = "Web log " + Guid.NewGuid(), Category = (int)ReportTemplateCategory.LogReportTemplate });
            string name = service.GenerateReport(template.ReportTemplateID).Name;

            // The HttpClient reuses the channel's cookie container, so page requests carry the
            // login made through Authenticate.
            var web = new HttpClient(new HttpClientHandler { CookieContainer = factory.GetProperty<IHttpCookieContainerManager>().CookieContainer });
            Func<string, HttpResponseMessage> page = format => web.GetAsync(Site + "ReportPage.aspx?ReportName=" + Uri.EscapeDataString(name) + "&Format=" + format).Result;
            // Each Format value selects an output: the Excel text contains the template's name,
            // Word output starts as RTF, PDF is recognised by its content type, and CrystalReport
            // returns an HTML table.
            Assert.Contains("Template " + template.Name, page("Excel").Content.ReadAsStringAsync().Result);
            Assert.StartsWith("{\\rtf1", page("WordForWindows").Content.ReadAsStringAsync().Result);
            Assert.Equal("application/pdf", page("PortableDocFormat").Content.Headers.ContentType.MediaType);
            Assert.Contains("<table class=\"crystalReport\">", page("CrystalReport").Content.ReadAsStringAsync().Result);
            // An unknown Format value answers with status 500 instead of falling back to a default
            // format.
            Assert.Equal(HttpStatusCode.InternalServerError, page("Unknown").StatusCode);
            // TempReport.aspx, requested with no query on the same cookies, also returns the HTML
            // report table.
            Assert.Contains("<table class=\"crystalReport\">", web.GetStringAsync(Site + "TempReport.aspx").Result);
        }
    }
}
