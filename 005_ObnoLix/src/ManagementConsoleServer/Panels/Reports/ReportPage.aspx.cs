/*
 * Serves a Crystal Reports page to signed-in users and picks one of two report modes from the
 * exact set of query-string keys. Page_Init rejects anonymous requests, hides the viewer's view
 * list and group tree, then dispatches. A request with exactly ReportName and Format loads a saved
 * template report and either shows it in the viewer or streams it as a file download. A request
 * with exactly Guid, ReportCategory and Filtering builds an immediate report on first load, and on
 * postbacks asks ReportManager to rebuild it from the Guid alone.
 */
using System;
using System.Linq;
using System.Security;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using ObnoLix.Managers;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix.Reports
{
    public partial class ReportPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Authentication is checked before any report work, so an unauthenticated request fails
        /// with a SecurityException before ReportManager is reached.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            var identity = HttpContext.Current.User.Identity;
            if (!identity.IsAuthenticated)
            {
                throw new SecurityException(ExceptionsResources.User_IsNotLoggedIn);
            }
            crystalReportViewer.HasViewList = false;
            crystalReportViewer.DisplayGroupTree = false;
            // The match is exact: because of the count checks, an extra parameter such as
            // ?ReportName=Inventory&Format=Excel&x=1 falls through to the ArgumentException even
            // though both required keys are present.
            if (Request.QueryString.Count == 2 && Request.QueryString.AllKeys.Contains("ReportName") && Request.QueryString.AllKeys.Contains("Format"))
            {
                GetReportTemplateBasedReport();
            } 
            else if (Request.QueryString.Count == 3 && Request.QueryString.AllKeys.Contains("Guid") && Request.QueryString.AllKeys.Contains("ReportCategory") && Request.QueryString.AllKeys.Contains("Filtering"))
            {
                GetImmediateReport();
            } 
            else
            {
                throw new ArgumentException("Invalid query string");
            }
        }

        private void GetReportTemplateBasedReport()
        {
            var reportName = Request.QueryString["ReportName"];
            if (string.IsNullOrEmpty(reportName))
            {
                throw new ArgumentException(ExceptionsResources.Reports_ReportNameIsMissing);
            }
            // If Format is missing or not an enum member name, Enum.Parse throws and the catch
            // turns that into the unsupported-format error. Enum.Parse is case-sensitive here and
            // also accepts numeric strings, and a number with no matching case reaches the default
            // branch.
            var outputFormat = CrystalDecisions.Shared.ExportFormatType.NoFormat;
            try
            {
                outputFormat =
                    (CrystalDecisions.Shared.ExportFormatType)
                    Enum.Parse(typeof (CrystalDecisions.Shared.ExportFormatType), Request.QueryString["Format"]);
            } catch
            {
                throw new ArgumentException(ExceptionsResources.Reports_ReportFormatNotSupported);
            }
            Title = string.Format("Report '{0}'", reportName);
            var report = new ReportDocument();
            // CrystalReport keeps the document open as the viewer's source. The three file formats
            // stream it to the response as an attachment named after the report, and the finally
            // block closes and disposes it even if loading or export throws. Any other parsed
            // format renders nothing and only disposes the empty document.
            switch (outputFormat)
            {
                case CrystalDecisions.Shared.ExportFormatType.CrystalReport: 
                    ReportManager.Instance.GetReportTemplateBasedReport(report, reportName);
                    crystalReportViewer.ReportSource = report;
                    break;
                case CrystalDecisions.Shared.ExportFormatType.PortableDocFormat:
                case CrystalDecisions.Shared.ExportFormatType.Excel:
                case CrystalDecisions.Shared.ExportFormatType.WordForWindows:
                    try
                    {
                        ReportManager.Instance.GetReportTemplateBasedReport(report, reportName);
                        report.ExportToHttpResponse(outputFormat, Response, true, reportName);
                    }
                    finally
                    {
                        report.Close();
                        report.Dispose();
                    }
                    break;
                default:
                    report.Dispose();
                    break;
            }
        }

        private void GetImmediateReport()
        {
            var id = Request.QueryString["Guid"];
            if (id == null)
            {
                new ArgumentException("Report GUID is missing");
            }
            var report = new ReportDocument();
            // On first load the report is built from the category, filter and Guid. On postbacks,
            // such as those raised by the viewer, only the Guid goes to GetImmediateReportAgain,
            // so the Guid is what links a postback to the first build.
            if (!IsPostBack)
            {
                var reportCategory = Request.QueryString["ReportCategory"];
                if (string.IsNullOrEmpty(reportCategory))
                {
                    throw new ArgumentException(ExceptionsResources.Reports_ReportCategoryIsMissing);
                }
                var filtering = Request.QueryString["Filtering"];
                // A null filter is normalized to an empty string before it is passed on.
                if (filtering == null)
                {
                    filtering = string.Empty;
                }
                var now = DateTime.Now;
                // The name uses local time; a Ports report made at 14:05:09 gets the title
                // Ports_yyyy-MM-dd_14-05-09, with that day's date in place of yyyy-MM-dd. The name
                // is used only for the page title.
                var reportName = string.Format("{0}_{1}_{2}", reportCategory, now.ToString("yyyy-MM-dd"), now.ToString("HH-mm-ss"));
                Title = string.Format("Report '{0}'", reportName);
                ReportManager.Instance.GetImmediateReport(report, reportCategory, filtering, id);
            }
            else
            {
                ReportManager.Instance.GetImmediateReportAgain(report, id);
            }
            // Both paths end with the viewer bound to the document that was just filled.
            crystalReportViewer.ReportSource = report; 
        }
    }
}
