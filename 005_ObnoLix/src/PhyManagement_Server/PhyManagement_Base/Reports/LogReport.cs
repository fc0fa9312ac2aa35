/*
 * Typed report class that exposes sections of the report definition as named properties, so
 * callers can reach a section without indexing Sections themselves.
 */
using CrystalDecisions.CrystalReports.Engine;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Report class for LogReport.rpt
    /// </summary>
    public class LogReport : ReportClass
    {
        public Section Header
        {
            // Each property returns a fixed position in ReportDefinition.Sections. If sections in
            // the report layout are added or reordered, these properties return different sections
            // unless the indexes are changed to match.
            get { return this.ReportDefinition.Sections[3]; }
        }

        public Section ReportHeaderStatisticsSection
        {
            get { return this.ReportDefinition.Sections[4]; }
        }

        public Section SectionLogbyStartDate
        {
            get { return this.ReportDefinition.Sections[5]; }
        }

        public Section SectionLogbyStartDateDays
        {
            get { return this.ReportDefinition.Sections[6]; }
        }

        /// <summary>
        /// The user and category breakdowns each have a pie section and a bar section at
        /// neighbouring positions.
        /// </summary>
        public Section SectionLogbyUserPie
        {
            get { return this.ReportDefinition.Sections[7]; }
        }

        public Section SectionLogbyUserBar
        {
            get { return this.ReportDefinition.Sections[8]; }
        }

        public Section SectionLogbyCategoryPie
        {
            get { return this.ReportDefinition.Sections[9]; }
        }

        public Section SectionLogbyCategoryBar
        {
            get { return this.ReportDefinition.Sections[10]; }
        }

        public Section ReportHeaderEntriesSection
        {
            get { return this.ReportDefinition.Sections[11]; }
        }
    }
}
