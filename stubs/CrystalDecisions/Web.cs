// Stand-in for CrystalDecisions.Web (SAP Crystal Reports for .NET): the report viewer and report source controls.
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : Control
    {
        public bool HasViewList { get; set; }

        public bool DisplayGroupTree { get; set; }

        public object ReportSource { get; set; }

        public string ReportSourceID { get; set; }

        /// <summary>
        /// Writes only a plain HTML table, and HasViewList and DisplayGroupTree go unread, unlike
        /// Crystal's viewer, which draws its toolbar and group tree.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (ReportSource is ICachedReport)
            {
                report = ((ICachedReport)ReportSource).CreateReport();
            }
            if (report == null && !string.IsNullOrEmpty(ReportSourceID))
            {
                var source = NamingContainer.FindControl(ReportSourceID) as CrystalReportSource;
                report = source != null ? source.ReportDocument : null;
            }
            if (report != null)
            {
                writer.Write(ReportWriter.Html(report));
            }
        }
    }

    public class CrystalReportSource : Control
    {
        private ReportDocument m_reportDocument;

        public ReportDocument ReportDocument
        {
            get { return m_reportDocument ?? (m_reportDocument = new ReportDocument()); }
        }
    }
}
