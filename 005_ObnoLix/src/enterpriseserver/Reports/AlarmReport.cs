#pragma warning disable 1591

namespace ObnoLix.Reports {
    
    
    /// <summary>
    /// Report class for AlarmReport.rpt
    /// </summary>
    ///<remarks>
    /// Do not delete or rename any existing sections.  If the sections are renamed or missing, you will get a load or logon error.
    ///</remarks>
    public class AlarmReport : global::CrystalDecisions.CrystalReports.Engine.ReportClass {
        
        /// <summary>
        /// The constructor does nothing; loading relies on the ReportClass base and the resource
        /// properties below.
        /// </summary>
        public AlarmReport() {
        }
        
        /// <summary>
        /// Bare file name of the report. The setter discards any value, so this name cannot be
        /// changed at run time.
        /// </summary>
        public override string ResourceName {
            get {
                return "AlarmReport.rpt";
            }
            set {
                // do nothing
            }
        }
        
        /// <summary>
        /// Always true; assignments are ignored like the other overridden properties.
        /// </summary>
        public override bool NewGenerator {
            get {
                return true;
            }
            set {
                // do nothing
            }
        }
        
        /// <summary>
        /// Namespace-qualified resource name. It must stay equal to the manifest name under which
        /// AlarmReport.rpt is embedded in the assembly.
        /// </summary>
        public override string FullResourceName {
            get {
                return "ObnoLix.Reports.AlarmReport.rpt";
            }
            set {
                // do nothing
            }
        }
        
        /// <summary>
        /// Browsable(false) hides each section property from property grids, and the Hidden
        /// serialization setting keeps designers from writing it into generated code.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section ZENMEZOHeader {
            get {
                // Index 0 is the first section in the definition.
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section PrirotecHeader {
            get {
                // Index 1, the second section in the definition.
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section ATTHeader {
            get {
                // Index 2, the third section in the definition.
                return this.ReportDefinition.Sections[2];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Header {
            get {
                // Index 3 follows the three named header sections.
                return this.ReportDefinition.Sections[3];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section ReportHeaderStatisticsSection {
            get {
                // Index 4 comes just before the open-date sections at 5 and 6.
                return this.ReportDefinition.Sections[4];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyOpenDate {
            get {
                // Each getter reads ReportDefinition on every call, so the result reflects the
                // definition loaded at that moment rather than a stored copy.
                return this.ReportDefinition.Sections[5];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyOpenDateDays {
            get {
                // Index 6 completes the open-date pair.
                return this.ReportDefinition.Sections[6];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyScannersPie {
            // The scanner, status, category and assigned groups each take three consecutive
            // sections in pie, bar, both order: scanners at 7 to 9, status at 10 to 12, category
            // at 13 to 15, assigned at 16 to 18.
            get {
                return this.ReportDefinition.Sections[7];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyScannersBar {
            get {
                // Index 8, the bar member of the scanner group.
                return this.ReportDefinition.Sections[8];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyScannersBoth {
            get {
                // Index 9, the both member of the scanner group.
                return this.ReportDefinition.Sections[9];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyStatusPie {
            get {
                // Index 10 starts the status group.
                return this.ReportDefinition.Sections[10];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyStatusBar {
            get {
                // Index 11, the bar member of the status group.
                return this.ReportDefinition.Sections[11];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyStatusBoth {
            get {
                // Index 12, the both member of the status group.
                return this.ReportDefinition.Sections[12];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyCategoryPie {
            get {
                // Index 13 starts the category group.
                return this.ReportDefinition.Sections[13];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyCategoryBar {
            get {
                // Index 14, the bar member of the category group.
                return this.ReportDefinition.Sections[14];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyCategoryBoth {
            get {
                // Index 15, the both member of the category group.
                return this.ReportDefinition.Sections[15];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyAssignedPie {
            get {
                // Index 16 starts the assigned group.
                return this.ReportDefinition.Sections[16];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyAssignedBar {
            get {
                // Index 17, the bar member of the assigned group.
                return this.ReportDefinition.Sections[17];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section SectionAlarmbyAssignedBoth {
            get {
                // Index 18 closes the last three-section group.
                return this.ReportDefinition.Sections[18];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section ReportHeaderEntriesSection {
            get {
                // Index 19 sits between the chart groups and the numbered sections.
                return this.ReportDefinition.Sections[19];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section2 {
            // The numbered sections map to index number plus 18: Section2 is 20 and Section5 is
            // 23.
            get {
                return this.ReportDefinition.Sections[20];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section3 {
            get {
                // Index 21.
                return this.ReportDefinition.Sections[21];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section4 {
            get {
                // Index 22.
                return this.ReportDefinition.Sections[22];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section5 {
            // Index 23 is the highest index used, so the loaded definition needs at least 24
            // sections for every getter to work.
            get {
                return this.ReportDefinition.Sections[23];
            }
        }
        
    }
}
#pragma warning restore 1591
