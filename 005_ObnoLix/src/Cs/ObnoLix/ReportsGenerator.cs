/*
 * Fills two Crystal Reports documents, an outlet report and a channels report, each loaded from
 * its .rpt file once in the constructor and refilled on every Generate call. Generate checks the
 * filter keys against a fixed set, turns them into a small filter object and loads the rows. It
 * writes a filter summary into the header, suppresses the chart sections that do not apply and
 * binds the rows before localizing captions. Chart choice sets the inherited _areGraphsShown flag,
 * which then picks between a page break before the entries and hiding the statistics header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObnoLix;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ObnoLix.Utility;
using ObnoLix.SiteLicenseService;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;


namespace ObnoLix.Reports
{
    #region OutletReport
    
    /// <summary>
    /// Parsed outlet filters: the location ids to search under and the accepted status values,
    /// where a null StatusIds list lets every status through in EvaluateQuery.
    /// </summary>
    class OutletFilters
    {
        public List<int> DescendantIds;
        public List<int> StatusIds;
    }

    /// <summary>
    /// Report generator for the Outlet Report
    /// </summary>
    public class OutletReportGenerator : ReportGenerator
    {
        private OutletReport _outletReportDocument;
        /// <summary>
        /// Set by ParseFilters and read later in the same Generate call for the filter text and for
        /// the chart level in ShowHideCharts, so ParseFilters has to run before both.
        /// </summary>
        private Location _ancestor;

        /// <summary>
        /// Loads the template from Reports under the application base directory and turns off
        /// suppression of the brand header section that the base class names.
        /// </summary>
        public OutletReportGenerator()
        {
            _category = ReportTemplateCategory.OutletsReportTemplate;
            _outletReportDocument = new OutletReport();
            _outletReportDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\OutletReport.rpt"));
            _outletReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }

        public override ReportDocument ReportDocument
        {
            get { return _outletReportDocument; }
        }

        /// <summary>
        /// The outlet rows are fully materialized inside the wrapper's scope, so chart selection
        /// and data binding after it work on an in-memory list.
        /// </summary>
        protected override ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            List<OutletReportEntry> outletList;
            using (var wrapper = new WebEntityWrapper())
            {
                // Room-type locations are loaded once and reused, both to parse the ancestor
                // filter and to resolve each outlet's room and the rooms above it.
                var locations = LocationManager.Instance.GetLocations(0, (int)LocationType.Room, false);
                OutletFilters outletFilters = ParseFilters(filters, locations);

                IQueryable<Outlet> query = wrapper.Context.Locations.OfType<Outlet>().Include("Ports");
                // When the filter keys are rejected, the query is limited to LocationID -1 instead
                // of the ancestor's descendant ids.
                query = outletFilters == null ? query.Where(o => o.LocationID == -1) : QueryBy<Outlet>(query, outletFilters.DescendantIds, o => o.LocationID);
                outletList = EvaluateQuery(query, locations, outletFilters);

                StringBuilder filterText = new StringBuilder();
                CreateFilterTextLocation(filterText, _ancestor);
                if (outletFilters != null)
                    CreateFilterTextEnum(filterText, PropertiesHelper.Resources.Captions.CaptionsResources.OUTLETSTATUS, outletFilters.StatusIds, typeof(OutletServerStatus));
                ShowFilterText(filterText.ToString(), _outletReportDocument.Header);
            }
            // Runs after the list is built because a chart is only shown when the list has at
            // least one entry.
            ShowHideCharts(charts, outletList);

            _outletReportDocument.SetDataSource(outletList);
            LocalizeCaptions();
            return _outletReportDocument;
        }

        /// <summary>
        /// Any key other than Ancestor or Status rejects the whole filter set and returns null,
        /// while an empty dictionary passes and yields a filter object.
        /// </summary>
        private OutletFilters ParseFilters(Dictionary<string, string> filters, List<Location> locations)
        {
            if (filters.Keys.Any(key => key != "Ancestor" && key != "Status"))
                return null;

            _ancestor = ParseLocation(filters, locations, "Ancestor");
            return new OutletFilters() { DescendantIds = GetDescendants(_ancestor), StatusIds = ParseIntList(filters, "Status") };
        }

        /// <summary>
        /// Runs the query and builds the report entries; the status (the channel state of the outlet) is filtered here.
        /// </summary>
        private List<OutletReportEntry> EvaluateQuery(IQueryable<Outlet> query, List<Location> locations, OutletFilters outletFilters)
        {
            List<OutletReportEntry> outletList = new List<OutletReportEntry>();
            foreach (Outlet outlet in query.ToList())
            {
                // An outlet with no port, or whose port has no attached smart port, counts as
                // Unused; otherwise the smart port's ChannelState is its status.
                SmartPanelPort smartPort = outlet.Port != null ? outlet.Port.GetAttachedSmartPort() : null;
                int status = smartPort != null ? smartPort.ChannelState : (int)OutletServerStatus.Unused;
                if (outletFilters.StatusIds != null && !outletFilters.StatusIds.Contains(status))
                    continue;

                OutletReportEntry outletEntry = new OutletReportEntry() { Name = outlet.Name, Status = GetEnumName(typeof(OutletServerStatus), status) };
                // The parent is looked up only among the preloaded locations; if it is not found,
                // the four location names stay null rather than empty.
                Location room = locations.FirstOrDefault(l => l.LocationID == outlet.ParentID);
                if (room != null)
                {
                    outletEntry.RoomName = room.Name;
                    // Each higher level is read through the parent chain and becomes an empty
                    // string as soon as one link is missing, so a room with a floor but no
                    // building gets a floor name and empty building and site names.
                    outletEntry.FloorName = room.Parent != null ? room.Parent.Name : "";
                    outletEntry.BuildingName = room.Parent != null && room.Parent.Parent != null ? room.Parent.Parent.Name : "";
                    outletEntry.SiteName = room.Parent != null && room.Parent.Parent != null && room.Parent.Parent.Parent != null ? room.Parent.Parent.Parent.Name : "";
                }
                outletList.Add(outletEntry);
            }
            return outletList;
        }

        private void ShowHideCharts(Dictionary<string, string> charts, List<OutletReportEntry> outletList)
        {
            // One row per grouping level, from sites down to status only, and each row holds the
            // Relative section at index 0 and the Absolute one at index 1.
            var sections = new[]
            {
                new[] { _outletReportDocument.SectionOutletByStatusesAndSitesRelative, _outletReportDocument.SectionOutletByStatusesAndSitesAbsolute },
                new[] { _outletReportDocument.SectionOutletByStatusesAndBuildingsRelative, _outletReportDocument.SectionOutletByStatusesAndBuildingsAbsolute },
                new[] { _outletReportDocument.SectionOutletByStatusesAndFloorsRelative, _outletReportDocument.SectionOutletByStatusesAndFloorsAbsolute },
                new[] { _outletReportDocument.SectionOutletByStatusesAndRoomsRelative, _outletReportDocument.SectionOutletByStatusesAndRoomsAbsolute },
                new[] { _outletReportDocument.SectionOutletByStatusesRelative, _outletReportDocument.SectionOutletByStatusesAbsolute }
            };
            // Every chart is suppressed first, so at most the single section picked below becomes
            // visible.
            foreach (Section section in sections.SelectMany(s => s))
                section.SectionFormat.EnableSuppress = true;

            // the chart groups by the level under the ancestor: sites under the company ... rooms under a floor
            string chartType = charts.ContainsKey("ChartType") && outletList.Count > 0 ? charts["ChartType"] : null;
            // The level is the ancestor's type minus Company, capped at 4, and it defaults to 0
            // (the sites row) when there is no ancestor. For example, an ancestor whose type is
            // Company + 3 selects row 3 (rooms), and any type four or more above Company selects
            // the status-only row.
            int level = Math.Min((_ancestor != null ? _ancestor.Type : (int)LocationType.Company) - (int)LocationType.Company, 4);
            // Any ChartType value other than Relative or Absolute, or a missing one, leaves all
            // charts hidden and does not touch _areGraphsShown.
            if (chartType == "Relative" || chartType == "Absolute")
            {
                sections[level][chartType == "Relative" ? 0 : 1].SectionFormat.EnableSuppress = false;
                _areGraphsShown = true;
            }

            // With a chart shown, the entries start on a new page after the statistics; otherwise
            // the empty statistics header is suppressed.
            if (_areGraphsShown)
                _outletReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            else
                _outletReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
        }
    }

    /// <summary>
    /// One report row bound as the data source; the location names come from the parent chain of
    /// the outlet's room.
    /// </summary>
    public class OutletReportEntry
    {
        public string Name;
        public string Status;
        public string SiteName;
        public string BuildingName;
        public string FloorName;
        public string RoomName;
    }
    #endregion
    #region ChannelsReport

    public class ChannelsReportGenerator : ReportGenerator
    {
        #region ReportDocument

        ChannelsReport _channelsReportDocument;

        /// <summary>
        /// Loads the channels template from Reports under the base directory and unsuppresses the
        /// brand header, the same way the outlet generator does.
        /// </summary>
        public ChannelsReportGenerator()
        {
            _category = ReportTemplateCategory.ChannelsReportTemplate;
            _channelsReportDocument = new ChannelsReport();
            _channelsReportDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\ChannelsReport.rpt"));
            _channelsReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }
        public override CrystalDecisions.CrystalReports.Engine.ReportDocument ReportDocument
        {
            get
            {
                return _channelsReportDocument;
            }
        }
        #endregion
        #region Initialize Report

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            // ParseFilters returns null for unknown keys, and that null is passed unchanged to
            // GetReportChannels and CreateFilterText.
            ChannelsFilters channelsFilters = ParseFilters(filters);
            List<Channel> channelList = ChannelManager.GetReportChannels(channelsFilters).OrderBy(c => c.ScannerId)                                                                                         .ThenBy(c => c.RackEndDevice)
                                                                                         .ThenBy(c => c.HwType)
                                                                                         .ThenBy(c => c.Status).ToList();
            ShowFilterText(CreateFilterText(channelsFilters), _channelsReportDocument.Header);
            ShowHideCharts(charts, channelList);
            _channelsReportDocument.SetDataSource(channelList);
            LocalizeCaptions();
            return _channelsReportDocument;
        }

        /// <summary>
        /// After the base pass, each text or field-heading object is looked up first under its text
        /// with the _DCDISABLED suffix and then under the plain text, and it is left unchanged when
        /// neither resource exists.
        /// </summary>
        protected override void LocalizeCaptions(ReportDocument reportDocument)
        {
            LicensingManager.Instance.GetGeneral();
            // The base method receives the ReportDocument property, not the reportDocument
            // parameter, while the loop below walks the parameter.
            base.LocalizeCaptions(ReportDocument);
            foreach (Section s in reportDocument.ReportDefinition.Sections)
            {
                foreach (ReportObject r in s.ReportObjects)
                {
                    if (r.Kind == ReportObjectKind.FieldHeadingObject || r.Kind == ReportObjectKind.TextObject)
                    {
                        TextObject textObject = r as TextObject;
                        if (textObject != null)
                        {
                            string value = PropertiesHelper.Resources.Captions.CaptionsResources.ResourceManager.GetString(textObject.Text + "_DCDISABLED");
                            if (value == null)
                            {
                                value = PropertiesHelper.Resources.Captions.CaptionsResources.ResourceManager.GetString(textObject.Text);
                            }
                            if (value != null)
                            {
                                textObject.Text = value;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Methods
        ChannelsFilters ParseFilters(Dictionary<string, string> filters)
        {
            if (!IsValidChannelsReportFiltering(filters))
            {
                return null;
            }
            // ConnectType and ChannelsType are accepted as keys but not parsed, and ScannerId is
            // the only list read with ParseIntListWithNone.
            return new ChannelsFilters() { HWTypes = ParseIntList(filters, "HWType"), StatusIds = ParseIntList(filters, "Status"), ScannerIds = ParseIntListWithNone(filters, "ScannerId") };
        }

        string CreateFilterText(ChannelsFilters channelsFilters)
        {
            StringBuilder sb = new StringBuilder();
            // A rejected filter set produces an empty summary.
            if (channelsFilters == null)
                return sb.ToString();
            CreateFilterTextEnum(sb, PropertiesHelper.Resources.Captions.CaptionsResources.PANELHWTYPE, channelsFilters.HWTypes, typeof(PanelHWType));
            CreateFilterTextEnum(sb, PropertiesHelper.Resources.Captions.CaptionsResources.STATUSES, channelsFilters.StatusIds, typeof(OutletServerStatus));
            CreateFilterTextIntList(sb, PropertiesHelper.Resources.Captions.CaptionsResources.SCANNERSLIST, channelsFilters.ScannerIds);

            return sb.ToString();
        }

        /// <summary>
        /// True when every key is one of the five listed names, so an empty dictionary is valid.
        /// </summary>
        private static bool IsValidChannelsReportFiltering(Dictionary<string, string> filtering)
        {
            foreach (var key in filtering.Keys.ToList())
            {
                if (!key.Equals("ConnectType") && !key.Equals("HWType") && !key.Equals("ChannelsType") && !key.Equals("Status") && !key.Equals("ScannerId"))
                {
                    return false;
                }
            }
            return true;
        }
        void ShowHideCharts(Dictionary<string, string> charts, List<Channel> channelList)
        {
            // An invalid chart request is replaced by an empty dictionary, which makes both
            // helpers below suppress all of their sections.
            if (!IsValidChannelsReportCharts(charts))
            {
                charts = new Dictionary<string, string>();
            }
            ShowOrHideScannerIDChartsInChannelsReport(charts, channelList);
            ShowOrHideStatusChartsInChannelsReport(charts, channelList);

            if (_areGraphsShown)
            {
                _channelsReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            }
            else
            {
                _channelsReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
            }
        }
        void ShowOrHideScannerIDChartsInChannelsReport(Dictionary<string, string> charts, List<Channel> channelList)
        {
            // With at most one distinct scanner id, a distribution chart would have a single
            // slice, so all three scanner sections are hidden just as when none was requested.
            if (!charts.ContainsKey("DistributionByScannerID") || channelList.GroupBy(a => a.ScannerId).Count() <= 1)
            {
                this._channelsReportDocument.SectionChannelByScannerPie.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByScannerBar.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByScannerBoth.SectionFormat.EnableSuppress = true;
                return;
            }
            // The requested section stays and the other two are suppressed; for example, Bar hides
            // Pie and Both. An unrecognized or null value leaves all three visible and still marks
            // graphs as shown.
            string value = charts["DistributionByScannerID"];
            if (value != null)
            {
                switch (value)
                {
                    case "Pie":
                        this._channelsReportDocument.SectionChannelByScannerBar.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByScannerBoth.SectionFormat.EnableSuppress = true;
                        break;
                    case "Bar":
                        this._channelsReportDocument.SectionChannelByScannerPie.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByScannerBoth.SectionFormat.EnableSuppress = true;
                        break;
                    case "Both":
                        this._channelsReportDocument.SectionChannelByScannerPie.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByScannerBar.SectionFormat.EnableSuppress = true;
                        break;
                }
            }
            this._areGraphsShown = true;
        }

        private void ShowOrHideStatusChartsInChannelsReport(Dictionary<string, string> charts, List<Channel> channelList)
        {
            // Counts distinct Status values; as with scanners, one or none makes the status charts
            // pointless and hides them.
            int num = channelList.GroupBy(a => a.Status).Count<IGrouping<string, Channel>>();
            if (!charts.ContainsKey("DistributionByStatus") || num <= 1)
            {
                this._channelsReportDocument.SectionChannelByStatusPie.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByStatusBar.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByStatusBoth.SectionFormat.EnableSuppress = true;
                return;
            }
            string value = charts["DistributionByStatus"];
            if (value != null)
            {
                switch (value)
                {
                    case "Pie":
                        this._channelsReportDocument.SectionChannelByStatusBar.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByStatusBoth.SectionFormat.EnableSuppress = true;
                        break;
                    case "Bar":
                        this._channelsReportDocument.SectionChannelByStatusPie.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByStatusBoth.SectionFormat.EnableSuppress = true;
                        break;
                    case "Both":
                        this._channelsReportDocument.SectionChannelByStatusPie.SectionFormat.EnableSuppress = true;
                        this._channelsReportDocument.SectionChannelByStatusBar.SectionFormat.EnableSuppress = true;
                        break;
                }
            }
            this._areGraphsShown = true;
        }

        /// <summary>
        /// Rejects keys other than the two distribution charts, and also rejects the whole set when
        /// any value starts with "[".
        /// </summary>
        private static bool IsValidChannelsReportCharts(Dictionary<string, string> charts)
        {
            foreach (string key in charts.Keys.ToList<string>())
            {
                if (!key.Equals("DistributionByScannerID") && !key.Equals("DistributionByStatus"))
                {
                    return false;
                }
            }
            foreach (string value in charts.Values.ToList<string>())
            {
                if (value.StartsWith("["))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
    /// <summary>
    /// Parsed channel filters handed to ChannelManager.GetReportChannels; each list comes from
    /// ParseIntList or ParseIntListWithNone.
    /// </summary>
    internal class ChannelsFilters
    {
        public List<int> HWTypes;
        public List<int> StatusIds;
        public List<int> ScannerIds;
    }
    #endregion
}
