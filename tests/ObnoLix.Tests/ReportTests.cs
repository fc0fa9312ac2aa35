using System.IO;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ObnoLix.Managers;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // J18 report templates and generated reports through UICommandService; J32 the scheduled jobs they run on.
    [Collection("Database")]
    public class ReportTests
    {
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
            service.AddPermissionGroup(new PermGroup { Name = "Report group" });
            ReportTemplate template = service.AddReportTemplate(new ReportTemplate
            {
                Name = "User log", Category = (int)ReportTemplateCategory.LogReportTemplate, Filtering = "Category=" + (int)LogCategory.User + ";"
            });

            GeneratedReport generated = service.GenerateReport(template.ReportTemplateID);
            Assert.Contains(service.GetAllReports(), r => r.GeneratedReportID == generated.GeneratedReportID && r.ReportTemplate.Name == "User log");
            string csv = Export(generated.Name, ExportFormatType.Excel);
            System.Console.WriteLine(csv + Export(generated.Name, ExportFormatType.WordForWindows));
            Assert.Contains("Report group", csv);
            Assert.DoesNotContain("User log", csv);

            template.Name = "User log 2";
            service.UpdateReportTemplate(template);
            Assert.Equal("User log 2", service.GetReportTemplate(template.ReportTemplateID).Name);
            Assert.Throws<System.InvalidOperationException>(() => service.DeleteReportTemplate(template.ReportTemplateID));
            service.DeleteReportTemplateWithItsGeneratedReports(template.ReportTemplateID);
            Assert.DoesNotContain(service.GetAllReports(), r => r.GeneratedReportID == generated.GeneratedReportID);
            Assert.DoesNotContain(service.GetAllReportTemplates(), t => t.ReportTemplateID == template.ReportTemplateID);
        }
    }
}
