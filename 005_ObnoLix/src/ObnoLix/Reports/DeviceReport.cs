/*
 * Provides a strongly typed Crystal Reports document for device statistics, plus a component that
 * hands it to a report viewer's cache. DeviceReport points the engine at an embedded layout
 * resource. It exposes each layout section through a property that reads ReportDefinition.Sections
 * at a fixed position. CachedDeviceReport implements ICachedReport: when the viewer calls
 * CreateReport, it builds a fresh DeviceReport and passes along this component's Site. The cache
 * settings are fixed values, and every setter in both classes discards what it is given.
 */
namespace ObnoLix.Reports {
    using System;
    using CrystalDecisions.CrystalReports.Engine;
    using System.Drawing;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;
    using System.ComponentModel;

    /// <summary>
    /// Loading, data binding and export come from ReportClass; this class adds only the resource
    /// names and the section accessors.
    /// </summary>
    public class DeviceReport : ReportClass {
        
        /// <summary>
        /// Nothing is set up here; the layout is located by the resource name properties that
        /// follow.
        /// </summary>
        public DeviceReport() {
        }
        
        public override string ResourceName {
            get {
                // Short file name of the layout; the setter ignores any assignment, so this name
                // cannot be changed at run time.
                return "DeviceReport.rpt";
            }
            set {
                // do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                // Always returns true, whatever is assigned.
                return true;
            }
            set {
                // do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Namespace-qualified manifest resource name; it has to match the name under which
                // the .rpt file is embedded in the assembly, or the layout cannot be found.
                return "ObnoLix.Reports.DeviceReport.rpt";
            }
            set {
                // do nothing
            }
        }
        
        /// <summary>
        /// The section accessors are hidden from the property grid and from designer serialization
        /// because they read the loaded definition rather than store anything. Each returns the
        /// section at a fixed index, 0 through 21 in declaration order. Adding, removing or
        /// reordering sections in the layout file therefore shifts what every later property
        /// returns.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section ZENMEZOHeader {
            get {
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section PrirotecHeader {
            get {
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section ATTHeader {
            get {
                return this.ReportDefinition.Sections[2];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section Header {
            get {
                return this.ReportDefinition.Sections[3];
            }
        }
        
        /// <summary>
        /// Index 4. The Relative and Absolute pairs after it take consecutive indexes 5 through 16;
        /// for example, SectionDeviceByTypesAndRoomsRelative is 7 and its Absolute partner is 8.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderStatisticsSection {
            get {
                return this.ReportDefinition.Sections[4];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesRelative {
            get {
                return this.ReportDefinition.Sections[5];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAbsolute {
            get {
                return this.ReportDefinition.Sections[6];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndRoomsRelative {
            get {
                return this.ReportDefinition.Sections[7];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndRoomsAbsolute {
            get {
                return this.ReportDefinition.Sections[8];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndFloorsRelative {
            get {
                return this.ReportDefinition.Sections[9];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndFloorsAbsolute {
            get {
                return this.ReportDefinition.Sections[10];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndBuildingsRelative {
            get {
                return this.ReportDefinition.Sections[11];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndBuildingsAbsolute {
            get {
                return this.ReportDefinition.Sections[12];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndSitesRelative {
            get {
                return this.ReportDefinition.Sections[13];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndSitesAbsolute {
            get {
                return this.ReportDefinition.Sections[14];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndStatusesRelative {
            get {
                return this.ReportDefinition.Sections[15];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section SectionDeviceByTypesAndStatusesAbsolute {
            get {
                return this.ReportDefinition.Sections[16];
            }
        }

        /// <summary>
        /// Index 17. The generically named Section2 to Section5 that follow take indexes 18 to 21,
        /// so Section2 is not the section at index 2.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderEntriesSection {
            get {
                return this.ReportDefinition.Sections[17];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section Section2 {
            get {
                return this.ReportDefinition.Sections[18];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section Section3 {
            get {
                return this.ReportDefinition.Sections[19];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section Section4 {
            get {
                return this.ReportDefinition.Sections[20];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Section Section5 {
            get {
                return this.ReportDefinition.Sections[21];
            }
        }
    }
}
namespace ObnoLix.Reports {
    using System;
    using CrystalDecisions.CrystalReports.Engine;
    using System.Drawing;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;
    using System.ComponentModel;


	/// <summary>
	/// Cached wrapper that creates the strongly-typed device report for the report viewer.
	/// </summary>
	[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedDeviceReport : Component, ICachedReport {
		/// <summary>
		/// The component holds no state of its own. The cache settings come from fixed getters, and
		/// the report is built per call in CreateReport.
		/// </summary>
		public CachedDeviceReport() {
		}



		// ***************** Cache data and server settings ***********************

		/// <summary>
		/// Tells web viewer to cache or not - we can change to always or never cache
		/// </summary>
		[Browsable(false), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsCacheable {
			// Fixed at true, so the viewer is allowed to keep generated reports; assigning false
			// has no effect.
			get { 
				return true; 
			}
			set { 
				// do nothing
			}
		}

		/// <summary>
		/// Share db connections or not
		/// </summary>
		[Browsable(false), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShareDBLogonInfo {
			// Fixed at false, so database logon information is not shared between cached reports;
			// assignments are ignored.
			get { 
				return false;
        
			}
			set { 
				// do nothing
			}
		}

		/// <summary>
		/// Cache timeout setting
		/// </summary>
		[Browsable(false), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TimeSpan CacheTimeOut {
			// Setting a different span has no effect on this class; the getter always yields
			// CachedReportConstants.DEFAULT_TIMEOUT.
			get { 
				return CachedReportConstants.DEFAULT_TIMEOUT; // subclasses can override this to a new default
			}
			set { 
				// do nothing
			}
		}
		
		// ***************** End cache data and server settings ***********************

		/// <summary>
		/// Tells the viewer how to create the report on a cache miss
		/// </summary>
		/// <returns>
		/// A filled-in report document
		/// </returns>
		public virtual ReportDocument CreateReport() {
			// A new document is built on every call, so each cache miss gets its own instance
			// rather than a shared one.
			DeviceReport rpt = new DeviceReport();

			// set the site - this is required if the design uses a static datatable.
            rpt.Site = this.Site;

		  	// No data source, parameters or logon details are set here; the document is returned
		  	// with only its layout and Site.
		  	return rpt;
		}

		/// <summary>
		/// No customized cache key is used; the viewer falls back to the standard cache key.
		/// </summary>
		/// <param name="request">The data that's incoming to form the request</param>
		/// <returns>Always null.</returns>
		public virtual string GetCustomizedCacheKey(RequestContext request) {
			// The request argument is never read, so every request, including a null one, gets the
			// same null result.
			return null;
		}
	}
}
