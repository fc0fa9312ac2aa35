/*
 * Typed Crystal Reports wrapper for the embedded PortUsageReport.rpt layout, plus a cacheable
 * factory component for it. PortUsageReport exposes the layout's first five sections by position
 * through ReportDefinition.Sections. CachedPortUsageReport implements ICachedReport, so a report
 * source can ask it for new report instances and for its caching policy.
 */
using System;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.ReportSource;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace ObnoLix.Reports
{
    public class PortUsageReport : ReportClass
    {
        public PortUsageReport() { }

        /// <summary>
        /// All three overridden properties ignore assignment, since their setters are empty, so the
        /// resource names and the generator flag stay fixed.
        /// </summary>
        public override string ResourceName
        {
            get { return "PortUsageReport.rpt"; }
            set { }
        }

        public override bool NewGenerator
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Namespace-qualified form of ResourceName.
        /// </summary>
        public override string FullResourceName
        {
            get { return "ObnoLix.Reports.PortUsageReport.rpt"; }
            set { }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section1
        {
            // Return the specific section
            get { return ReportDefinition.Sections[0]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2
        {
            // Return the specific section
            get { return ReportDefinition.Sections[1]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3
        {
            // Return the specific section
            get { return ReportDefinition.Sections[2]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4
        {
            // Return the specific section
            get { return ReportDefinition.Sections[3]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5
        {
            // Return the specific section
            get { return ReportDefinition.Sections[4]; }
        }
    }

    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedPortUsageReport : Component, ICachedReport
    {
        public CachedPortUsageReport()
        {
        }

        #region ICachedReport Members

        /// <summary>
        /// The cache policy is constant: instances may be cached, database logon info is not
        /// shared, and the timeout is always DEFAULT_TIMEOUT. The setters discard any value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get { return true; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get { return CachedReportConstants.DEFAULT_TIMEOUT; }
            set { }
        }

        /// <summary>
        /// Builds a new PortUsageReport on every call and gives it this component's Site. Nothing
        /// here keeps a reference to the returned document.
        /// </summary>
        public virtual ReportDocument CreateReport()
        {
            PortUsageReport rpt = new PortUsageReport();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Always returns null, so no request-specific cache key is produced, whatever the
        /// RequestContext holds.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;

            return key;
        }

        #endregion
    }
}
