using System;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.ReportSource;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Typed wrapper over the embedded RackEquipmentReport.rpt. The section properties read
    /// ReportDefinition.Sections by position, 0 through 20. They must follow the section order in
    /// the .rpt file, or each property returns the wrong section.
    /// </summary>
    public class RackEquipmentReport : ReportClass
    {
        public RackEquipmentReport() { }

        public override string ResourceName
        {
            get { return "RackEquipmentReport.rpt"; }
            // The setter ignores assignments, so the resource name is fixed.
            set { }
        }

        public override bool NewGenerator
        {
            // Always true; the setter ignores assignments.
            get { return true; }
            set { }
        }

        public override string FullResourceName
        {
            // Must equal the name under which the .rpt file is embedded in the assembly. Renaming
            // the namespace or the file without updating this string makes the report fail to
            // load.
            get { return "ObnoLix.Reports.RackEquipmentReport.rpt"; }
            set { }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ZENMEZOHeader
        {
            // Return the specific section
            get { return ReportDefinition.Sections[0]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section PrirotecHeader
        {
            // Return the specific section
            get { return ReportDefinition.Sections[1]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ATTHeader
        {
            // Return the specific section
            get { return ReportDefinition.Sections[2]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Header
        {
            // Return the specific section
            get { return ReportDefinition.Sections[3]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderStatisticsSection
        {
            // Return the specific section
            get { return ReportDefinition.Sections[4]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndRacksRelative
        {
            // Return the specific section
            get { return ReportDefinition.Sections[5]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndRacksAbsolute
        {
            // Return the specific section
            get { return ReportDefinition.Sections[6]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndRoomsRelative
        {
            // Return the specific section
            get { return ReportDefinition.Sections[7]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndRoomsAbsolute
        {
            // Return the specific section
            get { return ReportDefinition.Sections[8]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndFloorsRelative
        {
            // Return the specific section
            get { return ReportDefinition.Sections[9]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndFloorsAbsolute
        {
            // Return the specific section
            get { return ReportDefinition.Sections[10]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndBuildingsRelative
        {
            // Return the specific section
            get { return ReportDefinition.Sections[11]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndBuildingsAbsolute
        {
            // Return the specific section
            get { return ReportDefinition.Sections[12]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndSitesRelative
        {
            // Return the specific section
            get { return ReportDefinition.Sections[13]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionEquipByTypesAndSitesAbsolute
        {
            // Return the specific section
            get { return ReportDefinition.Sections[14]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section SectionPortUsage
        {
            // Return the specific section
            get { return ReportDefinition.Sections[15]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderEntriesSection
        {
            // Return the specific section
            get { return ReportDefinition.Sections[16]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2
        {
            // Return the specific section
            get { return ReportDefinition.Sections[17]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3
        {
            // Return the specific section
            get { return ReportDefinition.Sections[18]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4
        {
            // Return the specific section
            get { return ReportDefinition.Sections[19]; }
        }

        // Define a property for the section
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5
        {
            // Return the specific section
            get { return ReportDefinition.Sections[20]; }
        }
    }

    /// <summary>
    /// Cache-aware component for RackEquipmentReport. Each CreateReport call builds a new report
    /// instance.
    /// </summary>
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedRackEquipmentReport : Component, ICachedReport
    {
        public CachedRackEquipmentReport()
        {
        }

        #region ICachedReport Members

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            // Always cacheable; the setter ignores assignments.
            get { return true; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            // Always false; assignments are ignored.
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            // Every instance uses the shared default timeout; assignments are ignored.
            get { return CachedReportConstants.DEFAULT_TIMEOUT; }
            set { }
        }

        public virtual ReportDocument CreateReport()
        {
            RackEquipmentReport rpt = new RackEquipmentReport();
            // The new report gets the same Site as this component, so it belongs to the same
            // container.
            rpt.Site = this.Site;
            return rpt;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            // Always null, so the request adds nothing to the cache key.
            string key = null;

            return key;
        }

        #endregion
    }
}
