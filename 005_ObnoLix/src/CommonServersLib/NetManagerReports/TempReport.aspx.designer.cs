namespace ObnoLix.Reports
{
    public partial class TempReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;

        protected global::CrystalDecisions.Web.CrystalReportSource CrystalReportSource1;
    }
}
