/*
 * Binds the embedded Crystal Reports layout WorkOrderReport.rpt to a typed ReportClass and exposes
 * 27 of its sections by fixed index, plus a cacheable component that builds the report. The
 * section properties index ReportDefinition.Sections from 0 to 26 in layout order, so adding,
 * removing or reordering sections in the .rpt changes which Section each property returns.
 * CachedWorkOrderReport implements ICachedReport: CreateReport builds a new WorkOrderReport
 * carrying the component's Site, and the cache settings are fixed values whose setters ignore
 * assignments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Typed report class whose resource-name overrides let ReportClass find the layout among the
    /// assembly's embedded resources.
    /// </summary>
    public class WorkOrderReport : ReportClass
    {
        public WorkOrderReport()
        {
        }

        /// <summary>
        /// The setter is empty, so assigning a different name has no effect; NewGenerator and
        /// FullResourceName behave the same way.
        /// </summary>
        public override string ResourceName
        {
            get { return "WorkOrderReport.rpt"; }
            set { }
        }

        public override bool NewGenerator
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Must match the embedded resource's manifest name, the ObnoLix.Reports namespace plus the
        /// file name; renaming the .rpt or moving its folder stops the layout from loading.
        /// </summary>
        public override string FullResourceName
        {
            get { return "ObnoLix.Reports.WorkOrderReport.rpt"; }
            set { }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, as on every section
        /// accessor; each getter reads ReportDefinition on every call and holds no state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ZENMEZOHeader
        {
            get { return this.ReportDefinition.Sections[0]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section PrirotecHeader
        {
            get { return this.ReportDefinition.Sections[1]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section GarvaLor
        {
            get { return this.ReportDefinition.Sections[2]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Header
        {
            get { return this.ReportDefinition.Sections[3]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderStatisticsSection
        {
            get { return this.ReportDefinition.Sections[4]; }
        }

        /// <summary>
        /// Indices 5 and 6 cover start date, then 7 to 21 come in pie, bar and both triples for
        /// status, type, scanners, creator and assigned user.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyStartDate
        {
            get { return this.ReportDefinition.Sections[5]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyStartDateDays
        {
            get { return this.ReportDefinition.Sections[6]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyStatusPie
        {
            get { return this.ReportDefinition.Sections[7]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyStatusBar
        {
            get { return this.ReportDefinition.Sections[8]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyStatusBoth
        {
            get { return this.ReportDefinition.Sections[9]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyTypePie
        {
            get { return this.ReportDefinition.Sections[10]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyTypeBar
        {
            get { return this.ReportDefinition.Sections[11]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyTypeBoth
        {
            get { return this.ReportDefinition.Sections[12]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyScannersPie
        {
            get { return this.ReportDefinition.Sections[13]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyScannersBar
        {
            get { return this.ReportDefinition.Sections[14]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyScannersBoth
        {
            get { return this.ReportDefinition.Sections[15]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyCreatorPie
        {
            get { return this.ReportDefinition.Sections[16]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyCreatorBar
        {
            get { return this.ReportDefinition.Sections[17]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyCreatorBoth
        {
            get { return this.ReportDefinition.Sections[18]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyAssignedUserPie
        {
            get { return this.ReportDefinition.Sections[19]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyAssignedUserBar
        {
            get { return this.ReportDefinition.Sections[20]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionWObyAssignedUserBoth
        {
            get { return this.ReportDefinition.Sections[21]; }
        }

        /// <summary>
        /// Index 22 follows the last assigned-user chart section.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderEntriesSection
        {
            get { return this.ReportDefinition.Sections[22]; }
        }

        /// <summary>
        /// The generically named Section2 to Section5 take the last four indices, 23 to 26.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2
        {
            get { return this.ReportDefinition.Sections[23]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3
        {
            get { return this.ReportDefinition.Sections[24]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4
        {
            get { return this.ReportDefinition.Sections[25]; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5
        {
            get { return this.ReportDefinition.Sections[26]; }
        }
    }

    /// <summary>
    /// Component form of the report for callers that expect an ICachedReport; the toolbox bitmap is
    /// the report.bmp resource looked up beside ExportOptions.
    /// </summary>
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedWorkOrderReport : Component, ICachedReport
    {
        public CachedWorkOrderReport()
        {
        }

        /// <summary>
        /// Always reports the document as cacheable; assignments are ignored.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Always false, so database logon info is not shared; assignments are ignored.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Timeout comes from CachedReportConstants.DEFAULT_TIMEOUT and cannot be changed through
        /// the setter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get { return CachedReportConstants.DEFAULT_TIMEOUT; }
            set { }
        }

        /// <summary>
        /// Returns a new report on every call; copying Site places the report in the same container
        /// site as this component.
        /// </summary>
        public virtual ReportDocument CreateReport()
        {
            WorkOrderReport report = new WorkOrderReport();
            report.Site = this.Site;
            return report;
        }

        /// <summary>
        /// Returns null for every request, so no request-specific cache key is supplied.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
            return key;
        }
    }
}
