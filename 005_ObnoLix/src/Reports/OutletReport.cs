using System;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using System.ComponentModel;
using System.Resources;
using CrystalDecisions.Web;
using System.Drawing;

namespace ObnoLix.Reports 
{
	/// <summary>
	/// Summary description for OutletReport.
	/// </summary>
	public class OutletReport : ReportClass
	{
		public OutletReport() 
		{
		}

		/// <summary>
		/// Must match the file name of the report resource. The setter discards the value, so
		/// assigning this property changes nothing.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return "OutletReport.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Fixed to true; values assigned through the setter are discarded.
		/// </summary>
		public override bool NewGenerator
		{
			get
			{
				return true;
			}
			set
			{
				// do nothing
			}
		}

		public override string FullResourceName
		{
			get
			{
				// This string is the class namespace followed by ResourceName: "ObnoLix.Reports" +
				// "." + "OutletReport.rpt". Renaming the report file or moving the class to
				// another namespace means updating both properties together.
				return "ObnoLix.Reports.OutletReport.rpt";
			}
			set
			{
				// do nothing
			}
		}
	
	
		/// <summary>
		/// Returns a reference to the ZENMEZOHeader report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section ZENMEZOHeader 
		{
			// Sections are fetched by position, not by name, so each property depends on the
			// section order stored in OutletReport.rpt. Adding, removing or reordering a section
			// in the designer shifts these indices, and every later property then returns a
			// different section.
			get { return ReportDefinition.Sections[0]; }
		}

		/// <summary>
		/// Returns a reference to the PrirotecHeader report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section PrirotecHeader 
		{
			get { return ReportDefinition.Sections[1]; }
		}

		/// <summary>
		/// Returns a reference to the IXNOTIAHeader report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section IXNOTIAHeader 
		{
			get { return ReportDefinition.Sections[2]; }
		}

		/// <summary>
		/// Returns a reference to the Header report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Header 
		{
			get { return ReportDefinition.Sections[3]; }
		}

		/// <summary>
		/// Returns a reference to the ReportHeaderStatisticsSection report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section ReportHeaderStatisticsSection 
		{
			get { return ReportDefinition.Sections[4]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesRelative report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesRelative 
		{
			get { return ReportDefinition.Sections[5]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAbsolute report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAbsolute 
		{
			get { return ReportDefinition.Sections[6]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndRoomsRelative report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndRoomsRelative 
		{
			get { return ReportDefinition.Sections[7]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndRoomsAbsolute report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndRoomsAbsolute 
		{
			get { return ReportDefinition.Sections[8]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndFloorsRelative report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndFloorsRelative 
		{
			get { return ReportDefinition.Sections[9]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndFloorsAbsolute report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndFloorsAbsolute 
		{
			get { return ReportDefinition.Sections[10]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndBuildingsRelative report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndBuildingsRelative 
		{
			get { return ReportDefinition.Sections[11]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndBuildingsAbsolute report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndBuildingsAbsolute 
		{
			get { return ReportDefinition.Sections[12]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndSitesRelative report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndSitesRelative 
		{
			get { return ReportDefinition.Sections[13]; }
		}

		/// <summary>
		/// Returns a reference to the SectionOutletByStatusesAndSitesAbsolute report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section SectionOutletByStatusesAndSitesAbsolute 
		{
			get { return ReportDefinition.Sections[14]; }
		}

		/// <summary>
		/// Returns a reference to the ReportHeaderEntriesSection report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section ReportHeaderEntriesSection 
		{
			get { return ReportDefinition.Sections[15]; }
		}

		/// <summary>
		/// Returns a reference to the Section2 report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section2 
		{
			get { return ReportDefinition.Sections[16]; }
		}

		/// <summary>
		/// Returns a reference to the Section3 report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section3 
		{
			get { return ReportDefinition.Sections[17]; }
		}

		/// <summary>
		/// Returns a reference to the Section4 report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section4 
		{
			get { return ReportDefinition.Sections[18]; }
		}

		/// <summary>
		/// Returns a reference to the Section5 report section
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section5 
		{
			// This is the highest index used, so the report file must define at least twenty
			// sections, numbered 0 to 19.
			get { return ReportDefinition.Sections[19]; }
		}
	}

    /// <summary>
    /// Wraps OutletReport for the cached report source. Every cache setting below returns a fixed
    /// value, and its setter ignores assignments.
    /// </summary>
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedOutletReport : Component, ICachedReport
	{
		public CachedOutletReport()
		{
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsCacheable
		{
			// Always cacheable; setting this to false has no effect.
			get {return true;}
			set {}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShareDBLogonInfo
		{
			// Always false; assignments are discarded.
			get {return false;}
			set {}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TimeSpan CacheTimeOut
		{
			// The timeout always comes from the shared constant, so changing it on one instance
			// has no effect.
			get {return CachedReportConstants.DEFAULT_TIMEOUT;}
			set {}
		}


		public virtual ReportDocument CreateReport()
		{
			// A new report object is built on every call; nothing is reused between calls here.
			OutletReport rpt = new OutletReport();
			// Handing over this component's Site places the report in the same container as the
			// wrapper.
			rpt.Site = Site;
			return rpt;
		}


		public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			String key = null;
			//
			// The default cache key is generated by ASP.NET using the 
			// optimal information that can be determined from the 
			// request. You may customize this cache key by putting your
			// own logic here, such as using only the SelectionFormula or
			// by adding the user identity to the key, if you know that the 
			// report contains user specific data.
			//
			return key;
		}
	}

}
