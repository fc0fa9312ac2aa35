/*
 * Shows the alarm report on page load by exporting the generated report to a temporary Crystal
 * Reports file and loading it into the page's report source.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ObnoLix;
using System.IO;

namespace ObnoLix.Reports
{
    public partial class TempReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ReportGenerator generator = new AlarmReportGenerator();
            var file = generator.Generate("", "");
            // A GUID name keeps concurrent requests from sharing one temp file, which is deleted
            // once loaded.
            var tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rpt");
            file.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.CrystalReport, tempFileName);
            file.Close();
            file.Dispose();
            CrystalReportSource1.ReportDocument.Load(tempFileName);
            File.Delete(tempFileName);

            
        }
    }
}
