using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObnoLix;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PropertiesHelper.ReportHelpers;
using PropertiesHelper.Enums;
using ObnoLix.Utility;
using ObnoLix.PhyWebServices;
using ObnoLix.SiteLicenseService;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using PropertiesHelper.Model;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;


namespace ObnoLix.Reports
{
    #region OutletReport
    
    class OutletFilters
    {
        public List<int> DescendantIds;
        public List<int> StatusIds;
    }
    #endregion
    #region ChannelsReport

    public class ChannelsReportGenerator : ReportGenerator
    {
        #region ReportDocument

        ChannelsReport _channelsReportDocument;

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

        protected override void LocalizeCaptions(ReportDocument reportDocument)
        {
            LicensingManager.Instance.GetGeneral();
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
            return new ChannelsFilters() { HWTypes = ParseIntList(filters, "HWType"), StatusIds = ParseIntList(filters, "Status"), ScannerIds = ParseIntListWithNone(filters, "ScannerId") };
        }

        string CreateFilterText(ChannelsFilters channelsFilters)
        {
            StringBuilder sb = new StringBuilder();
            CreateFilterTextEnum(sb, PropertiesHelper.Resources.Captions.CaptionsResources.PANELHWTYPE, channelsFilters.HWTypes, typeof(PanelHWType));
            CreateFilterTextEnum(sb, PropertiesHelper.Resources.Captions.CaptionsResources.STATUSES, channelsFilters.StatusIds, typeof(OutletServerStatus));
            CreateFilterTextIntList(sb, PropertiesHelper.Resources.Captions.CaptionsResources.SCANNERSLIST, channelsFilters.ScannerIds);

            return sb.ToString();
        }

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
            if (!charts.ContainsKey("DistributionByScannerID") || channelList.GroupBy(a => a.ScannerId).Count() <= 1)
            {
                this._channelsReportDocument.SectionChannelByScannerPie.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByScannerBar.SectionFormat.EnableSuppress = true;
                this._channelsReportDocument.SectionChannelByScannerBoth.SectionFormat.EnableSuppress = true;
                return;
            }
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
    internal class ChannelsFilters
    {
        public List<int> HWTypes;
        public List<int> StatusIds;
        public List<int> ScannerIds;
    }
    #endregion
}
