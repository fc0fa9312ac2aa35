/*
 * Builds the Crystal device report from the template's filter and chart settings. Generate loads
 * the locations and parses the filters into an ancestor location and a list of device types. It
 * queries the devices under them and builds the rows, then writes a filter description into the
 * header. Next it chooses which chart sections to show, and finally binds the rows and localizes
 * the captions. The ancestor is kept in _ancestor because the path, text and chart code read it
 * after parsing. Unknown filter keys give an empty report, and unknown chart settings hide every
 * chart section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using PropertiesHelper.Resources.Captions;
using System.Data.Objects.SqlClient;
using System.Data.Objects.DataClasses;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Pairs a list of descendant location ids with a list of equipment type ids.
    /// </summary>
    class EquipmentFilters
    {
        #region Public Fields

        public List<int> DescendantIds;
        public List<int> EquipTypeIds;

        #endregion Public Fields
    }
    /// <summary>
    /// Report generator for the Device Report
    /// </summary>
    public partial class DeviceReportGenerator : ReportGenerator
    {
        #region Private Fields

        /// <summary>
        /// Loaded once in the constructor; each Generate call changes its section suppression and
        /// data source in place.
        /// </summary>
        private DeviceReport _deviceReportDocument;
        /// <summary>
        /// Set by ParseFilters; read by SetDeviceLocationPath, CreateFilterText and
        /// ShowOrHideDeviceTypeCharts.
        /// </summary>
        private Location _ancestor;

        #endregion Private Fields

        #region Public Constructors

        public DeviceReportGenerator()
        {
            _category = ReportTemplateCategory.DevicesReportTemplate;
            _deviceReportDocument = new DeviceReport();
            _deviceReportDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\DeviceReport.rpt"));
            // Makes the brand header section visible, using the section name kept by the base
            // class in _brandHeaderName.
            _deviceReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }

        #endregion Public Constructors

        #region Public Properties
        public override ReportDocument ReportDocument
        {
            get { return _deviceReportDocument; }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        ///  Generates the content of the report
        /// </summary>
        /// <param name="filters">The filters applied on report</param>
        /// <param name="charts">The custmization of graphs</param>
        protected override ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            List<DeviceReportEntry> deviceList = null;
            using (var contextHolder = new WebEntityWrapper())
            {
                WebEntities _WebEntities = contextHolder.Context;
                // Locations down to the Room level; the same list is used to find the ancestor and
                // each device's parent.
                var locations = LocationManager.Instance.GetLocations(0, (int)LocationType.Room, false);

                var deviceFiltes = ParseFilters(filters, locations);

                var devicesFromDB = CreateQuery(deviceFiltes, _WebEntities);

                deviceList = EvaluateQuery(devicesFromDB, locations);


                //set the text that describes the filters
                String filterText = CreateFilterText(deviceFiltes);
                ShowFilterText(filterText, _deviceReportDocument.Header);
            }
            //show or hide charts
            ShowHideCharts(charts, deviceList);

            // Rows are bound after the context is disposed; they hold only strings.
            _deviceReportDocument.SetDataSource(deviceList);
            LocalizeCaptions();
            return _deviceReportDocument;
        }

        #endregion Protected Methods

        #region Private Methods

        private DeviceFilters ParseFilters(Dictionary<string, string> filters, List<Location> locations)
        {
            // Any key other than Ancestor or DeviceType makes the result null, and CreateQuery
            // then returns no devices rather than all of them.
            if (!IsValidDeviceReportFiltering(filters))
                return null;

            DeviceFilters deviceFiltes = new DeviceFilters();

            _ancestor = ParseLocation(filters, locations, "Ancestor");
            // The ancestor's descendant ids limit the query to devices under it.
            deviceFiltes.DescendantIds = GetDescendants(_ancestor);
            deviceFiltes.DeviceTypeIds = ParseIntList(filters, "DeviceType");

            return deviceFiltes;
        }


        /// <summary>
        /// Creates the query used to get the data.
        /// </summary>
        /// <param name="deviceFiltes">The filters</param>
        /// <param name="context">The query context</param>
        private IQueryable<Device> CreateQuery(DeviceFilters deviceFiltes, WebEntities context)
        {
            IQueryable<Device> query = context.Locations.OfType<Device>().Include("Ports");

            if (deviceFiltes == null)
                return query.Where(d => d.LocationID == -1); //empty query

            // Each QueryBy runs on the result of the one before, so the location filter and the
            // type filter both narrow the same query.
            query = QueryBy<Device>(query, deviceFiltes.DescendantIds, d => d.LocationID);

            query = QueryBy<Device>(query, deviceFiltes.DeviceTypeIds, d => d.DeviceType);

            return query;
        }

        /// <summary>
        /// Created a string which describes the filters that were applaied
        /// </summary>
        /// <param name="deviceFiltes">The filters</param>
        private string CreateFilterText(DeviceFilters deviceFiltes)
        {
            StringBuilder clause = new StringBuilder("");

            // Create the location filter
            CreateFilterTextLocation(clause, _ancestor);

            // Create the devices types filter
            if (deviceFiltes != null)
                CreateFilterTextEnum(clause, CaptionsResources.DEVICETYPES, deviceFiltes.DeviceTypeIds, typeof(DeviceType));

            return clause.ToString();
        }

        /// <summary>
        /// Shows or hides the charts
        /// </summary>
        /// <param name="charts">The custmization of graphs</param>
        /// <param name="deviceList">Data</param>
        private void ShowHideCharts(Dictionary<string, string> charts, List<DeviceReportEntry> deviceList)
        {
            // Unknown keys, or any value starting with '[', drop all chart settings, so both chart
            // methods hide their sections.
            if (!IsValidDeviceReportCharts(charts))
                charts = new Dictionary<string, string>();

            ShowOrHideDeviceTypeCharts(charts, deviceList);

            ShowOrHideConnectionStatusCharts(charts, deviceList);

            // Either chart method sets _areGraphsShown when it finds a chart type key and at least
            // one row; if neither did, the statistics header section is hidden as well.
            if (!_areGraphsShown)
                _deviceReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
        }

        /// <summary>
        ///  Create the location path from the root to the location node identified by the deviceParent
        /// </summary>
        /// <param name="deviceEntry">The DeviceReportEntry to be displayed</param>
        /// <param name="deviceParent"> The Location entity which defines path end</param>
        private void SetDeviceLocationPath(DeviceReportEntry deviceEntry, Location deviceParent)
        {
            // A room-type parent fills four columns from the room upward; any other parent is
            // taken as a floor, and the room column is left empty.
            if (deviceParent.Type == (int)LocationType.Room ||
                deviceParent.Type == (int)LocationType.NetworkRoom ||
                deviceParent.Type == (int)LocationType.DataCenterRoom)
            {
                deviceEntry.RoomName = deviceParent.Name;
                deviceEntry.FloorName = deviceParent.Parent.Name;
                deviceEntry.BuildingName = deviceParent.Parent.Parent.Name;
                // The site is optional: a room whose great-grandparent is null gets an empty site
                // name.
                deviceEntry.SiteName = deviceParent.Parent.Parent.Parent != null ? deviceParent.Parent.Parent.Parent.Name : "";
            }
            else
            {
                deviceEntry.RoomName = "";
                deviceEntry.FloorName = deviceParent.Name;
                deviceEntry.BuildingName = deviceParent.Parent.Name;
                deviceEntry.SiteName = deviceParent.Parent.Parent != null ? deviceParent.Parent.Parent.Name : "";
            }
            // A column is prefixed with its parent's text when the ancestor is at or above that
            // level, with lower LocationType values taken as higher levels. Example: with no
            // ancestor and site S, building B, floor F and room R, the columns become BuildingName
            // "S / B", FloorName "S / B / F" and RoomName "S / B / F / R".
            if (_ancestor == null || _ancestor.Type <= (int)LocationType.Company)
                deviceEntry.BuildingName = deviceEntry.SiteName + " / " + deviceEntry.BuildingName;

            if (_ancestor == null || _ancestor.Type <= (int)LocationType.Site)
                deviceEntry.FloorName = deviceEntry.BuildingName + " / " + deviceEntry.FloorName;

            // With a Floor ancestor none of the three conditions hold, so each column keeps only
            // its own name.
            if (_ancestor == null || _ancestor.Type <= (int)LocationType.Building)
                deviceEntry.RoomName = deviceEntry.FloorName + " / " + deviceEntry.RoomName;
        }

        #region Valitate Parameters

        private static bool IsValidDeviceReportFiltering(Dictionary<string, string> filtering)
        {
            // Keys are compared exactly, so case matters; an empty dictionary counts as valid.
            foreach (string param in filtering.Keys.ToList())
                if (!(param.Equals("Ancestor") || param.Equals("DeviceType")))
                    return false;

            return true;
        }

        private static bool IsValidDeviceReportCharts(Dictionary<string, string> charts)
        {
            // Only the description, type and show-chart keys of the two charts are allowed.
            foreach (string param in charts.Keys.ToList())
                if (!(param.Equals("DistributionByLocationsAndDeviceTypeChartDescription") ||
                    param.Equals("DistributionByLocationsAndDeviceTypeChartType") ||
                    param.Equals("DistributionByLocationsAndDeviceTypeShowChart") ||
                    param.Equals("DistributionByLocationsAndConnectionStatusChartDescription") ||
                    param.Equals("DistributionByLocationsAndConnectionStatusChartType") ||
                    param.Equals("DistributionByLocationsAndConnectionStatusShowChart")))
                    return false;

            // Any value starting with '[' also makes the whole set invalid.
            foreach (string param in charts.Values.ToList())
                if (param.StartsWith("["))
                    return false;

            return true;
        }

        #endregion Valitate Parameters

        #region Show/Hide charts graphs

        /// <summary>
        /// Shows or hides the device type charts
        /// </summary>
        /// <param name="charts">The custmization of graphs</param>
        /// <param name="deviceList">Data</param>
        private void ShowOrHideDeviceTypeCharts(Dictionary<string, string> charts, List<DeviceReportEntry> deviceList)
        {
            // All ten type sections are suppressed first so that at most the one chosen below is
            // shown.
            _deviceReportDocument.SectionDeviceByTypesAbsolute.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesRelative.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndRoomsAbsolute.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndRoomsRelative.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndFloorsAbsolute.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndFloorsRelative.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndBuildingsAbsolute.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndBuildingsRelative.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndSitesAbsolute.SectionFormat.EnableSuppress = true;
            _deviceReportDocument.SectionDeviceByTypesAndSitesRelative.SectionFormat.EnableSuppress = true;

            // GroupBy(...).Count() >= 1 holds whenever there is at least one row, so no chart is
            // shown for an empty report.
            if (!(charts.ContainsKey("DistributionByLocationsAndDeviceTypeChartType") && deviceList.GroupBy(d => d.DeviceType).Count() >= 1))
                return;

            // With no ancestor the level is Company. Each level shows the chart split by the level
            // below it; for example, a Building ancestor shows the per-floor section. Levels below
            // Floor show the chart with no location split.
            LocationType locationType = (LocationType)(_ancestor != null ? _ancestor.Type : (int)LocationType.Company);
            // A chart type other than Relative or Absolute shows no section but still sets
            // _areGraphsShown.
            switch (charts["DistributionByLocationsAndDeviceTypeChartType"])
            {
                case "Relative":
                    switch (locationType)
                    {
                        case LocationType.Company:
                            _deviceReportDocument.SectionDeviceByTypesAndSitesRelative.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Site:
                            _deviceReportDocument.SectionDeviceByTypesAndBuildingsRelative.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Building:
                            _deviceReportDocument.SectionDeviceByTypesAndFloorsRelative.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Floor:
                            _deviceReportDocument.SectionDeviceByTypesAndRoomsRelative.SectionFormat.EnableSuppress = false;
                            break;
                        default:
                            _deviceReportDocument.SectionDeviceByTypesRelative.SectionFormat.EnableSuppress = false;
                            break;
                    }
                    break;
                case "Absolute":
                    switch (locationType)
                    {
                        case LocationType.Company:
                            _deviceReportDocument.SectionDeviceByTypesAndSitesAbsolute.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Site:
                            _deviceReportDocument.SectionDeviceByTypesAndBuildingsAbsolute.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Building:
                            _deviceReportDocument.SectionDeviceByTypesAndFloorsAbsolute.SectionFormat.EnableSuppress = false;
                            break;
                        case LocationType.Floor:
                            _deviceReportDocument.SectionDeviceByTypesAndRoomsAbsolute.SectionFormat.EnableSuppress = false;
                            break;
                        default:
                            _deviceReportDocument.SectionDeviceByTypesAbsolute.SectionFormat.EnableSuppress = false;
                            break;
                    }
                    break;
            }
            _areGraphsShown = true;
        }

        /// <summary>
        /// Shows or hides the connection states charts
        /// </summary>
        /// <param name="charts">The custmization of graphs</param>
        /// <param name="deviceList">Data</param>
        private void ShowOrHideConnectionStatusCharts(Dictionary<string, string> charts, List<DeviceReportEntry> deviceList)
        {
            // Same row test as for the type charts; without a chart type key both status sections
            // are hidden.
            if (!(charts.ContainsKey("DistributionByLocationsAndConnectionStatusChartType") && deviceList.GroupBy(d => d.DeviceType).Count() >= 1))
            {
                _deviceReportDocument.SectionDeviceByTypesAndStatusesAbsolute.SectionFormat.EnableSuppress = true;
                _deviceReportDocument.SectionDeviceByTypesAndStatusesRelative.SectionFormat.EnableSuppress = true;
                return;
            }

            // Each case suppresses only the other section and leaves the chosen section's setting
            // as it is.
            switch (charts["DistributionByLocationsAndConnectionStatusChartType"])
            {
                case "Relative":
                    _deviceReportDocument.SectionDeviceByTypesAndStatusesAbsolute.SectionFormat.EnableSuppress = true;
                    break;
                case "Absolute":
                    _deviceReportDocument.SectionDeviceByTypesAndStatusesRelative.SectionFormat.EnableSuppress = true;
                    break;
            }
            _areGraphsShown = true;
        }
        #endregion Show/Hide charts graphs

        #endregion Private Methods
    }

    /// <summary>
    /// Filter values from ParseFilters; a null instance in Generate means the filter keys were
    /// invalid.
    /// </summary>
    internal class DeviceFilters
    {
        #region Public Fields

        public List<int> DescendantIds;
        public List<int> DeviceTypeIds;

        #endregion Public Fields
    }
}
