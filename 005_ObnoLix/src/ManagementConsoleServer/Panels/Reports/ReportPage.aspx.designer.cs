namespace ObnoLix.Reports
{
    public partial class ReportPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm reportForm;

        protected global::CrystalDecisions.Web.CrystalReportViewer crystalReportViewer;
    }
}
