/*
 * Typed report class that exposes sections of the channels report definition as named properties.
 * The channels are broken down by scanner and by status, each as a pie, a bar or both.
 */
using CrystalDecisions.CrystalReports.Engine;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Report class for ChannelsReport.rpt
    /// </summary>
    public class ChannelsReport : ReportClass
    {
        public Section Header
        {
            // Each property returns a fixed position in ReportDefinition.Sections. If sections in
            // the report layout are added or reordered, these indexes must change with it.
            get { return this.ReportDefinition.Sections[3]; }
        }

        public Section ReportHeaderStatisticsSection
        {
            get { return this.ReportDefinition.Sections[4]; }
        }

        /// <summary>
        /// Positions 5 to 7 hold the by-scanner views and positions 8 to 10 the by-status views.
        /// </summary>
        public Section SectionChannelByScannerPie
        {
            get { return this.ReportDefinition.Sections[5]; }
        }

        public Section SectionChannelByScannerBar
        {
            get { return this.ReportDefinition.Sections[6]; }
        }

        public Section SectionChannelByScannerBoth
        {
            get { return this.ReportDefinition.Sections[7]; }
        }

        public Section SectionChannelByStatusPie
        {
            get { return this.ReportDefinition.Sections[8]; }
        }

        public Section SectionChannelByStatusBar
        {
            get { return this.ReportDefinition.Sections[9]; }
        }

        public Section SectionChannelByStatusBoth
        {
            get { return this.ReportDefinition.Sections[10]; }
        }

        public Section ReportHeaderEntriesSection
        {
            get { return this.ReportDefinition.Sections[11]; }
        }
    }
}
