/*
 * Builds a Crystal Reports rack equipment report by filling a report template, loaded once, with
 * equipment rows and port usage rows, and then showing or suppressing its sections according to
 * the chart options. Generate parses the filter dictionary into an ancestor location and equipment
 * type ids, turns them into an Entity Framework query, evaluates it into report entries, writes
 * the filter text and chart visibility, and then binds the data sources. The ancestor is kept in a
 * field because the query, the filter text, the location paths and the chart choice all read it
 * after ParseFilters sets it, so ParseFilters has to run first. Each per-type port usage method
 * groups ports by their equipment, fills used and total counts on the matching entries, and adds
 * used and free totals to a shared list for the port usage subreport.
 */
using CrystalDecisions.CrystalReports.Engine;
using PropertiesHelper.Resources.Captions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ObnoLix.Reports
{
    public partial class RackEquipmentReportGenerator : ReportGenerator
    {
        /// <summary>
        /// Report template loaded once in the constructor and handed back by every Generate call,
        /// so section suppress flags set in one run are still set in the next; the show/hide
        /// methods below therefore suppress their sections first and then unsuppress only what
        /// applies.
        /// </summary>
        RackEquipmentReport _equipmentReportDocument;
        /// <summary>
        /// Location chosen by the "Ancestor" filter, assigned in ParseFilters and read later by
        /// CreateQuery, CreateFilterText, SetEquipLocationPath and ShowOrHideTypeRackCharts; null
        /// means no ancestor, which CreateQuery turns into an empty result and the chart code
        /// treats as the company level.
        /// </summary>
        Location _ancestor;

        public RackEquipmentReportGenerator()
        {
            // Sets the template category field that the base generator keeps.
            _category = ReportTemplateCategory.RackEquipmentReportTemplate;
            _equipmentReportDocument = new RackEquipmentReport();
            // The .rpt path is built from the application base directory, so the Reports folder
            // has to be deployed next to the binaries, or Load fails here.
            _equipmentReportDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports\\RackEquipmentReport.rpt"));
            // Makes sure the brand header section, whose name comes from the base generator, is
            // visible in this report.
            _equipmentReportDocument.ReportDefinition.Sections[_brandHeaderName].SectionFormat.EnableSuppress = false;
        }

        public override ReportDocument ReportDocument
        {
            get
            {
                return _equipmentReportDocument;
            }
        }

        /// <summary>
        /// Opens one entity context for the whole data step, so the queries, the lazy navigation
        /// reads in the port methods and the data binding all run before the wrapper is disposed;
        /// caption localization comes after the using block because it only touches the report
        /// document.
        /// </summary>
        protected override ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // This location list is given to ParseFilters, which resolves the "Ancestor"
                // filter against it, and to EvaluateQuery.
                List<Location> locations = LocationManager.Instance.GetLocations(0, 5, false);
                // ParseFilters returns null for an unknown filter key, and CreateQuery and
                // CreateFilterText both accept that null.
                EquipmentFilters equipFilters = ParseFilters(filters, locations);
                IQueryable<RackEquipment> equipQuery = CreateQuery(equipFilters, context);

                List<int> equipTypes;
                List<PortUsageEntry> portUsageList;
                // EvaluateQuery returns the report rows and also fills the equipment type list and
                // port usage list through out parameters; ShowHideCharts needs both to decide
                // which sections to show.
                List<RackEquipmentReportEntry> equipmentList = EvaluateQuery(equipQuery, context, locations, out equipTypes, out portUsageList);

                ShowFilterText(CreateFilterText(equipFilters), _equipmentReportDocument.Header);
                ShowHideCharts(charts, equipmentList, equipTypes);

                _equipmentReportDocument.SetDataSource(equipmentList);
                // The port usage rows go to the first subreport, which the port usage section
                // shows.
                _equipmentReportDocument.Subreports[0].SetDataSource(portUsageList);
            }
            LocalizeCaptions();
            return _equipmentReportDocument;
        }

        /// <summary>
        /// Filters are accepted only when every key is "Ancestor" or "EquipType"; one extra key
        /// gives null. On success the ancestor field is set as a side effect, so this call must
        /// come before CreateQuery and CreateFilterText.
        /// </summary>
        private EquipmentFilters ParseFilters(Dictionary<string, string> filters, List<Location> locations)
        {
            if (!IsValidRackEquipmentReportFiltering(filters))
            {
                return null;
            }

            EquipmentFilters equipFilters = new EquipmentFilters();

            _ancestor = ParseLocation(filters, locations, "Ancestor");
            // Descendant ids of the ancestor are used by CreateQuery for every ancestor type
            // except a room.
            equipFilters.DescendantIds = GetDescendants(_ancestor);
            equipFilters.EquipTypeIds = ParseIntList(filters, "EquipType");
            
            return equipFilters;
        }

        /// <summary>
        /// Builds the equipment query with the Rack navigation loaded eagerly, because the location
        /// filters and the location path code read eq.Rack.
        /// </summary>
        private IQueryable<RackEquipment> CreateQuery(EquipmentFilters equipFilters, WebEntities context)
        {
            // Create the query
            IQueryable<RackEquipment> equipQuery = context.RackEquipment.Include("Rack");
            // With no valid filters or no ancestor, the query keeps its type and is limited to
            // EquipID -1, so callers still get a query object and never a null.
            if (equipFilters == null || _ancestor == null)
            {
                return equipQuery.Where(eq => eq.EquipID == -1);
            }

            // A room holds racks directly, so one equality on the rack's LocationID is enough; any
            // other ancestor level filters on the list of descendant location ids.
            if (_ancestor.Type == (int)LocationType.Room)
            {
                equipQuery = equipQuery.Where(eq => eq.Rack.LocationID == _ancestor.LocationID);
            }
            else
            {
                equipQuery = QueryBy(equipQuery, equipFilters.DescendantIds, eq => eq.Rack.LocationID);
            }

            // The equipment type filter is applied after the location filter, so the two
            // conditions combine.
            equipQuery = QueryBy(equipQuery, equipFilters.EquipTypeIds, eq => eq.EquipType);

            return equipQuery;
        }

        /// <summary>
        /// Location text is always written, even when the ancestor is null; the equipment type text
        /// is added only when the filters were parsed, since otherwise there are no type ids to
        /// list.
        /// </summary>
        private string CreateFilterText(EquipmentFilters equipFilters)
        {
            var filterText = new StringBuilder();

            CreateFilterTextLocation(filterText, _ancestor);

            if (equipFilters != null)
                CreateFilterTextEnum(filterText, CaptionsResources.RACKEQTYPE, equipFilters.EquipTypeIds, typeof(EquipmentType));

            return filterText.ToString();
        }

        /// <summary>
        /// Chart settings that fail validation are replaced by an empty dictionary, so both helpers
        /// below find no keys and leave their sections suppressed.
        /// </summary>
        private void ShowHideCharts(Dictionary<string, string> charts, List<RackEquipmentReportEntry> equipmentList, List<int> equipTypes)
        {
            if (!IsValidRackEquipmentReportCharts(charts))
            {
                charts = new Dictionary<string, string>();
            }

            //Supress charts
            _areGraphsShown = false;
            ShowOrHideTypeRackCharts(charts, equipmentList);
            ShowOrHidePortUsageEquipReport(charts, equipTypes);

            // When any graph is visible, the entry list starts on a new page after the statistics
            // header; otherwise the statistics header section is suppressed.
            if (_areGraphsShown)
                _equipmentReportDocument.ReportHeaderEntriesSection.SectionFormat.EnableNewPageBefore = true;
            else
                _equipmentReportDocument.ReportHeaderStatisticsSection.SectionFormat.EnableSuppress = true;
        }

        /// <summary>
        /// Builds the rack path shown for one entry, such as "Site / Building / Floor / Room /
        /// Rack", and starts it at the level below the ancestor. When the rack's parent type is 5,
        /// 6 or 10 the parent is taken as the room and its ancestors as floor, building and site;
        /// otherwise the parent is taken as the floor and the room name is empty. Only the topmost
        /// ancestor is null-checked, so the levels in between must exist.
        /// </summary>
        private void SetEquipLocationPath(RackEquipment equip, Location rackParent, RackEquipmentReportEntry equipEntry)
        {
            equipEntry.RackName = " / " + equip.Rack.Name;
            if (rackParent.Type == 5 || rackParent.Type == 6 || rackParent.Type == 10)
            {
                equipEntry.RoomName = rackParent.Name;
                equipEntry.FloorName = rackParent.Parent.Name;
                equipEntry.BuildingName = rackParent.Parent.Parent.Name;
                equipEntry.SiteName = rackParent.Parent.Parent.Parent != null ? rackParent.Parent.Parent.Parent.Name : "";
            }
            else
            {
                equipEntry.RoomName = "";
                equipEntry.FloorName = rackParent.Name;
                equipEntry.BuildingName = rackParent.Parent.Name;
                equipEntry.SiteName = rackParent.Parent.Parent != null ? rackParent.Parent.Parent.Name : "";
            }

            // The three prefix steps below build on each other: each one adds the already-prefixed
            // upper name. With no ancestor and site S, building B, floor F, room R, rack K, the
            // results are "S / B", "S / B / F", "S / B / F / R" and rack "S / B / F / R / K"; with
            // an ancestor of type 2 the site is left out and the rack becomes "B / F / R / K".
            if (_ancestor == null || _ancestor.Type <= 1)
            {
                equipEntry.BuildingName = equipEntry.SiteName + " / " + equipEntry.BuildingName;
            }

            if (_ancestor == null || _ancestor.Type <= 2)
            {
                equipEntry.FloorName = equipEntry.BuildingName + " / " + equipEntry.FloorName;
            }
            if (_ancestor == null || _ancestor.Type <= 3)
            {
                equipEntry.RoomName = equipEntry.FloorName + " / " + equipEntry.RoomName;
            }

            // RackName already starts with " / " and the rack name, so prefixing the room text
            // gives the full path.
            equipEntry.RackName = equipEntry.RoomName + equipEntry.RackName;
        }

        /// <summary>
        /// Groups the smart panel ports of the listed panels by their panel and fills front and
        /// back counts and usage text on each panel's entry. It also keeps separate PP and CC
        /// totals, chosen by PanelType, for the port usage subreport. Front ports count as used
        /// when they have a patch cord, and back ports count as used when they have a back-side
        /// attached port. Each panel's front and back totals are both its number of grouped ports.
        /// </summary>
        private static void GetSmartPanelFrontAndBackPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> panels)
        {
            var query = GeneratePortQuery(context, panels, typeof(SmartPanelPort).Name) as IEnumerable<IGrouping<RackEquipment, SmartPanelPort>>;
            var ppFrontUsed = new PortUsageEntry(CaptionsResources.PPPANELFRONT, true);
            var ppBackUsed = new PortUsageEntry(CaptionsResources.PPPANELBACK, true);
            var ccFrontUsed = new PortUsageEntry(CaptionsResources.CCPANELFRONT, true);
            var ccBackUsed = new PortUsageEntry(CaptionsResources.CCPANELBACK, true);

            var ppFrontFree = new PortUsageEntry(CaptionsResources.PPPANELFRONT, false);
            var ppBackFree = new PortUsageEntry(CaptionsResources.PPPANELBACK, false);
            var ccFrontFree = new PortUsageEntry(CaptionsResources.CCPANELFRONT, false);
            var ccBackFree = new PortUsageEntry(CaptionsResources.CCPANELBACK, false);

            // Every grouped key is looked up in panels, which works because GeneratePortQuery
            // limits the ports to the keys of this dictionary.
            foreach (var item in query)
                if (item.Key is SmartPanel)
                {
                    panels[item.Key.EquipID].FrontPortCount = item.Count();
                    panels[item.Key.EquipID].BackPortCount = item.Count();
                    // The panel type name, taken from ScannerPortType, is put in front of the
                    // existing type text.
                    panels[item.Key.EquipID].Type = ((ScannerPortType)(byte)((item.Key as SmartPanel).PanelType)).ToString() + " " + panels[item.Key.EquipID].Type;

                    if ((item.Key as SmartPanel).Architecture == 1)
                        panels[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Front, true) != null).Count();

                    if ((item.Key as SmartPanel).PanelType == (int)ScannerPortType.PP)
                    {
                        panels[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetPatchCord(true) != null).Count();
                        panels[item.Key.EquipID].UsedBackPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Back, true) != null).Count();
                        ppFrontUsed.PortCount += panels[item.Key.EquipID].UsedFronPortCount;
                        ppBackUsed.PortCount += panels[item.Key.EquipID].UsedBackPortCount;
                        // Free counts are the panel's port count minus the used count on that
                        // side. For example, 24 ports with 20 patched fronts add 20 to used and 4
                        // to free.
                        ppFrontFree.PortCount += item.Count() - panels[item.Key.EquipID].UsedFronPortCount;
                        ppBackFree.PortCount += item.Count() - panels[item.Key.EquipID].UsedBackPortCount;
                    }
                    else
                    {
                        panels[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetPatchCord(true) != null).Count();
                        panels[item.Key.EquipID].UsedBackPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Back, true) != null).Count();

                        ccFrontUsed.PortCount += panels[item.Key.EquipID].UsedFronPortCount;
                        ccBackUsed.PortCount += panels[item.Key.EquipID].UsedBackPortCount;
                        ccFrontFree.PortCount += item.Count() - panels[item.Key.EquipID].UsedFronPortCount;
                        ccBackFree.PortCount += item.Count() - panels[item.Key.EquipID].UsedBackPortCount;
                    }
                    // The usage strings use the caption format with used count first and total
                    // second.
                    panels[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFFRONT, panels[item.Key.EquipID].UsedFronPortCount, panels[item.Key.EquipID].FrontPortCount);
                    panels[item.Key.EquipID].BackUsage = string.Format(CaptionsResources.PORTSOFBACK, panels[item.Key.EquipID].UsedBackPortCount, panels[item.Key.EquipID].BackPortCount);
                }

            // Each group of four rows is added only when that panel type had ports, in the order
            // front used, front free, back used, back free; SmartPanel goes into equipTypes at
            // most once even if PP and CC are both present.
            if (ppFrontUsed.PortCount + ppFrontFree.PortCount > 0)
            {
                portUsageList.Add(ppFrontUsed);
                portUsageList.Add(ppFrontFree);
                portUsageList.Add(ppBackUsed);
                portUsageList.Add(ppBackFree);

                equipTypes.Add((int)EquipmentType.SmartPanel);
            }
            if (ccFrontUsed.PortCount + ccFrontFree.PortCount > 0)
            {
                portUsageList.Add(ccFrontUsed);
                portUsageList.Add(ccFrontFree);
                portUsageList.Add(ccBackUsed);
                portUsageList.Add(ccBackFree);

                if (!equipTypes.Contains((int)EquipmentType.SmartPanel))
                    equipTypes.Add((int)EquipmentType.SmartPanel);
            }
        }

        /// <summary>
        /// Same steps for passive panels, except that totals come from the equipment's own
        /// PassivePort collection and not from the grouped ports, and front and back rows are added
        /// separately and only when that side has ports. A port counts as used on a side when it
        /// has an attached port on that side.
        /// </summary>
        private static void GetPassivePanelFrontAndBackPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> panels)
        {
            var query = GeneratePortQuery(context, panels, typeof(PassivePort).Name) as IEnumerable<IGrouping<RackEquipment, PassivePort>>;
            var frontUsed = new PortUsageEntry(CaptionsResources.PASSIVEPANELFRONT, true);
            var backUsed = new PortUsageEntry(CaptionsResources.PASSIVEPANELBACK, true);
            var frontFree = new PortUsageEntry(CaptionsResources.PASSIVEPANELFRONT, false);
            var backFree = new PortUsageEntry(CaptionsResources.PASSIVEPANELBACK, false);

            foreach (var item in query)
                if (item.Key is PassivePanel)
                {
                    // Item.Key.Ports is a navigation read on the grouped equipment, so it needs
                    // the entity context that Generate keeps open.
                    panels[item.Key.EquipID].FrontPortCount = item.Key.Ports.OfType<PassivePort>().Count();
                    panels[item.Key.EquipID].BackPortCount = item.Key.Ports.OfType<PassivePort>().Count();
                    panels[item.Key.EquipID].Type = panels[item.Key.EquipID].Type;

                    panels[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Front, true) != null).Count();
                    panels[item.Key.EquipID].UsedBackPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Back, true) != null).Count();

                    frontUsed.PortCount += panels[item.Key.EquipID].UsedFronPortCount;
                    backUsed.PortCount += panels[item.Key.EquipID].UsedBackPortCount;
                    frontFree.PortCount += panels[item.Key.EquipID].FrontPortCount - panels[item.Key.EquipID].UsedFronPortCount;
                    backFree.PortCount += panels[item.Key.EquipID].BackPortCount - panels[item.Key.EquipID].UsedBackPortCount;

                    panels[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFFRONT, panels[item.Key.EquipID].UsedFronPortCount, panels[item.Key.EquipID].FrontPortCount);
                    panels[item.Key.EquipID].BackUsage = string.Format(CaptionsResources.PORTSOFBACK, panels[item.Key.EquipID].UsedBackPortCount, panels[item.Key.EquipID].BackPortCount);
                }
            // The front and back totals here are the same number, so in practice both pairs are
            // added together; the Contains check keeps PassivePanel from being added twice.
            if (frontUsed.PortCount + frontFree.PortCount > 0)
            {
                portUsageList.Add(frontUsed);
                portUsageList.Add(frontFree);
                equipTypes.Add((int)EquipmentType.PassivePanel);
            }
            if (backUsed.PortCount + backFree.PortCount > 0)
            {
                portUsageList.Add(backUsed);
                portUsageList.Add(backFree);
                if (!equipTypes.Contains((int)EquipmentType.PassivePanel))
                    equipTypes.Add((int)EquipmentType.PassivePanel);
            }
        }

        /// <summary>
        /// Same steps for contact panels, except that the front and back totals are the count of
        /// every port in the equipment's Ports collection, whatever its port type.
        /// </summary>
        private static void GetContactPanelFrontAndBackPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> panels)
        {
            var query = GeneratePortQuery(context, panels, typeof(ContactPanelPort).Name) as IEnumerable<IGrouping<RackEquipment, ContactPanelPort>>;
            var frontUsed = new PortUsageEntry(CaptionsResources.CONTACTPANELFRONT, true);
            var backUsed = new PortUsageEntry(CaptionsResources.CONTACTPANELBACK, true);
            var frontFree = new PortUsageEntry(CaptionsResources.CONTACTPANELFRONT, false);
            var backFree = new PortUsageEntry(CaptionsResources.CONTACTPANELBACK, false);

            foreach (var item in query)
                if (item.Key is ContactPanel)
                {
                    panels[item.Key.EquipID].FrontPortCount = item.Key.Ports.Count;
                    panels[item.Key.EquipID].BackPortCount = item.Key.Ports.Count;
                    panels[item.Key.EquipID].Type = panels[item.Key.EquipID].Type;

                    panels[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Front, true) != null).Count();
                    panels[item.Key.EquipID].UsedBackPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Back, true) != null).Count();

                    frontUsed.PortCount += panels[item.Key.EquipID].UsedFronPortCount;
                    backUsed.PortCount += panels[item.Key.EquipID].UsedBackPortCount;
                    frontFree.PortCount += panels[item.Key.EquipID].FrontPortCount - panels[item.Key.EquipID].UsedFronPortCount;
                    backFree.PortCount += panels[item.Key.EquipID].BackPortCount - panels[item.Key.EquipID].UsedBackPortCount;

                    panels[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFFRONT, panels[item.Key.EquipID].UsedFronPortCount, panels[item.Key.EquipID].FrontPortCount);
                    panels[item.Key.EquipID].BackUsage = string.Format(CaptionsResources.PORTSOFBACK, panels[item.Key.EquipID].UsedBackPortCount, panels[item.Key.EquipID].BackPortCount);
                }
            if (frontUsed.PortCount + frontFree.PortCount > 0)
            {
                portUsageList.Add(frontUsed);
                portUsageList.Add(frontFree);
                equipTypes.Add((int)EquipmentType.ContactPanel);
            }
            if (backUsed.PortCount + backFree.PortCount > 0)
            {
                portUsageList.Add(backUsed);
                portUsageList.Add(backFree);
                if (!equipTypes.Contains((int)EquipmentType.ContactPanel))
                    equipTypes.Add((int)EquipmentType.ContactPanel);
            }
        }

        /// <summary>
        /// Switches only have front usage: the total is the grouped port count, used means a
        /// front-side attached port, and one used/free pair is added to the subreport when any
        /// switch port was found.
        /// </summary>
        private static void GetSwitchPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> switches)
        {
            var query = GeneratePortQuery(context, switches, typeof(SwitchPort).Name) as IEnumerable<IGrouping<RackEquipment, SwitchPort>>;
            var switchUsed = new PortUsageEntry(CaptionsResources.SWITCH, true);
            var switchbFree = new PortUsageEntry(CaptionsResources.SWITCH, false);

            foreach (var item in query)
                if (item.Key is Switch)
                {
                    switches[item.Key.EquipID].FrontPortCount = item.Count();
                    // Only the front side is set on switch entries, so their back counts and back
                    // usage stay at whatever EvaluateQuery gave them.
                    switches[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Front, true) != null).Count();
                    switches[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFFRONT, switches[item.Key.EquipID].UsedFronPortCount, switches[item.Key.EquipID].FrontPortCount);

                    switchUsed.PortCount += switches[item.Key.EquipID].UsedFronPortCount;
                    switchbFree.PortCount += item.Count() - switches[item.Key.EquipID].UsedFronPortCount;
                }
            if (switchUsed.PortCount + switchbFree.PortCount > 0)
            {
                portUsageList.Add(switchUsed);
                portUsageList.Add(switchbFree);
                equipTypes.Add((int)EquipmentType.Switch);
            }
        }

        /// <summary>
        /// Server ports are counted the same way as switch ports and add Server to equipTypes;
        /// ShowOrHidePortUsageEquipReport does not test for Server, so server ports alone leave the
        /// port usage section suppressed.
        /// </summary>
        void GetServerPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> servers)
        {
            var query = GeneratePortQuery(context, servers, typeof(ServerPort).Name) as IEnumerable<IGrouping<RackEquipment, ServerPort>>;
            var serverUsed = new PortUsageEntry(CaptionsResources.SERVER, true);
            var serverbFree = new PortUsageEntry(CaptionsResources.SERVER, false);

            foreach (var item in query)
                if (item.Key is Server)
                {
                    servers[item.Key.EquipID].FrontPortCount = item.Count();
                    servers[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.GetAttachedPort(Port.Side.Front, true) != null).Count();
                    servers[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFFRONT, servers[item.Key.EquipID].UsedFronPortCount, servers[item.Key.EquipID].FrontPortCount);

                    serverUsed.PortCount += servers[item.Key.EquipID].UsedFronPortCount;
                    serverbFree.PortCount += item.Count() - servers[item.Key.EquipID].UsedFronPortCount;
                }
            if (serverUsed.PortCount + serverbFree.PortCount > 0)
            {
                portUsageList.Add(serverUsed);
                portUsageList.Add(serverbFree);
                equipTypes.Add((int)EquipmentType.Server);
            }
        }

        /// <summary>
        /// Scanner ports are grouped by scanner and split in half: the first half is counted as the
        /// PP side and shown as front, the second half as the CC side and shown as back. A port
        /// counts as used when its BasePanel has a PanelHWID above zero, with PanelType 0 for PP
        /// and 1 for CC, and smart panel and contact panel connections are counted separately.
        /// Integer division drops an odd port: 49 ports give 24 and 24.
        /// </summary>
        private static void GetScannerPortUsage(WebEntities context, ref List<PortUsageEntry> portUsageList, ref List<int> equipTypes, ref Dictionary<int, RackEquipmentReportEntry> scanners)
        {
            var query = GeneratePortQuery(context, scanners, typeof(ScannerPort).Name) as IEnumerable<IGrouping<Scanner, ScannerPort>>;
            var scannerPPUsed = new PortUsageEntry(CaptionsResources.SCANNERPP, true);
            var scannerCCUsed = new PortUsageEntry(CaptionsResources.SCANNERCC, true);
            var scannerPPFree = new PortUsageEntry(CaptionsResources.SCANNERPP, false);
            var scannerCCFree = new PortUsageEntry(CaptionsResources.SCANNERCC, false);
            var scannerPPUsedContact = new PortUsageEntry(CaptionsResources.SCANNERPPCONTACT, true);
            var scannerCCUsedContact = new PortUsageEntry(CaptionsResources.SCANNERCCCONTACT, true);
            var scannerPPFreeContact = new PortUsageEntry(CaptionsResources.SCANNERPPCONTACT, false);
            var scannerCCFreeContact = new PortUsageEntry(CaptionsResources.SCANNERCCCONTACT, false);

            foreach (var item in query)
            {
                // For example, 48 ports give 24 per side. With 10 smart PP links and 4 contact PP
                // links, UsedFronPortCount becomes 14, scannerPPUsed gains 10, scannerPPFree gains
                // 24 - 14 = 10, the contact used row gains 4 and the contact free row gains 24 - 4
                // = 20.
                scanners[item.Key.EquipID].FrontPortCount = item.Count() / 2;
                scanners[item.Key.EquipID].BackPortCount = item.Count() / 2;
                // BasePanel is loaded eagerly by GeneratePortQuery, so these checks read it
                // without another query.
                scanners[item.Key.EquipID].UsedFronPortCount = item.Where(port => port.BasePanel != null && port.BasePanel is SmartPanel && port.PanelHWID > 0 && (port.BasePanel as SmartPanel).PanelType == 0).Count();
                scanners[item.Key.EquipID].UsedBackPortCount = item.Where(port => port.BasePanel != null && port.BasePanel is SmartPanel && port.PanelHWID > 0 && (port.BasePanel as SmartPanel).PanelType == 1).Count();

                int countContactFront = item.Where(port => port.BasePanel != null && port.BasePanel is ContactPanel && port.PanelHWID > 0 && (port.BasePanel as ContactPanel).PanelType == 0).Count();
                int countContactBack = item.Where(port => port.BasePanel != null && port.BasePanel is ContactPanel && port.PanelHWID > 0 && (port.BasePanel as ContactPanel).PanelType == 1).Count();
                scanners[item.Key.EquipID].UsedFronPortCount += countContactFront;
                scanners[item.Key.EquipID].UsedBackPortCount += countContactBack;

                scanners[item.Key.EquipID].FrontUsage = string.Format(CaptionsResources.PORTSOFPP, scanners[item.Key.EquipID].UsedFronPortCount, scanners[item.Key.EquipID].FrontPortCount);
                scanners[item.Key.EquipID].BackUsage = string.Format(CaptionsResources.PORTSOFCC, scanners[item.Key.EquipID].UsedBackPortCount, scanners[item.Key.EquipID].BackPortCount);

                // The per-scanner used count includes contact links, so they are subtracted again
                // to keep the smart panel rows apart from the contact rows.
                scannerPPUsed.PortCount += scanners[item.Key.EquipID].UsedFronPortCount - countContactFront;
                scannerCCUsed.PortCount += scanners[item.Key.EquipID].UsedBackPortCount - countContactBack;
                scannerPPFree.PortCount += item.Count() / 2 - scanners[item.Key.EquipID].UsedFronPortCount;
                scannerCCFree.PortCount += item.Count() / 2 - scanners[item.Key.EquipID].UsedBackPortCount;

                scannerPPUsedContact.PortCount += countContactFront;
                scannerCCUsedContact.PortCount += countContactBack;

                scannerPPFreeContact.PortCount += item.Count() / 2 - countContactFront;
                scannerCCFreeContact.PortCount += item.Count() / 2 - countContactBack;
            }
            // The PP block and the CC block each add four rows: smart used, smart free, contact
            // used, contact free. Scanner goes into equipTypes at most once.
            if (scannerPPUsed.PortCount + scannerPPFree.PortCount > 0)
            {
                portUsageList.Add(scannerPPUsed);
                portUsageList.Add(scannerPPFree);
                portUsageList.Add(scannerPPUsedContact);
                portUsageList.Add(scannerPPFreeContact);

                equipTypes.Add((int)EquipmentType.Scanner);
            }
            if (scannerCCUsed.PortCount + scannerCCFree.PortCount > 0)
            {
                portUsageList.Add(scannerCCUsed);
                portUsageList.Add(scannerCCFree);
                portUsageList.Add(scannerCCUsedContact);
                portUsageList.Add(scannerCCFreeContact);

                if (!equipTypes.Contains((int)EquipmentType.Scanner))
                    equipTypes.Add((int)EquipmentType.Scanner);
            }
        }

        /// <summary>
        /// Loads every port of the requested class that belongs to equipment whose EquipID is a key
        /// of entityKeys, materializes them with ToList, and groups them in memory by their owning
        /// equipment (by Scanner for scanner ports). Callers pass typeof(...).Name, so the case
        /// labels must match the port class names exactly; any other name returns null, and the
        /// caller's foreach would then throw.
        /// </summary>
        private static IEnumerable<IGrouping<EntityObject, EntityObject>> GeneratePortQuery(WebEntities context, Dictionary<int, RackEquipmentReportEntry> entityKeys, string entityType)
        {
            switch (entityType)
            {
                case "ContactPanelPort":
                    return context.Ports.OfType<ContactPanelPort>().Where(WebEntities.BuildContainsExpression<ContactPanelPort, int>(eq => eq.RackEquipment.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.RackEquipment);
                case "SmartPanelPort":
                    return context.Ports.OfType<SmartPanelPort>().Where(WebEntities.BuildContainsExpression<SmartPanelPort, int>(eq => eq.RackEquipment.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.RackEquipment);
                case "PassivePort":
                    return context.Ports.OfType<PassivePort>().Where(WebEntities.BuildContainsExpression<PassivePort, int>(eq => eq.RackEquipment.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.RackEquipment);
                case "SwitchPort":
                    // Switch and server ports load RackEquipment eagerly, and the grouping key
                    // reads it.
                    return context.Ports.OfType<SwitchPort>().Include("RackEquipment").Where(WebEntities.BuildContainsExpression<SwitchPort, int>(eq => eq.RackEquipment.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.RackEquipment);
                case "ScannerPort":
                    // Scanner ports come from their own set and load Scanner for grouping and
                    // BasePanel for the used-port checks in GetScannerPortUsage.
                    return context.ScannerPorts.Include("Scanner").Include("BasePanel").Where(WebEntities.BuildContainsExpression<ScannerPort, int>(eq => eq.Scanner.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.Scanner);
                case "ServerPort":
                    return context.Ports.OfType<ServerPort>().Include("RackEquipment").Where(WebEntities.BuildContainsExpression<ServerPort, int>(eq => eq.RackEquipment.EquipID, entityKeys.Keys)).ToList().GroupBy(x => x.RackEquipment);
            }

            return null;
        }

        /// <summary>
        /// An empty dictionary passes; any key other than "Ancestor" or "EquipType" fails, and then
        /// ParseFilters gives null.
        /// </summary>
        private static bool IsValidRackEquipmentReportFiltering(Dictionary<string, string> filtering)
        {
            foreach (string filterKey in filtering.Keys.ToList())
                if (filterKey != "Ancestor" && !filterKey.Equals("EquipType"))
                    return false;

            return true;
        }

        /// <summary>
        /// Passes only when every key is one of the four chart option names and no value starts
        /// with "["; an empty dictionary passes.
        /// </summary>
        private static bool IsValidRackEquipmentReportCharts(Dictionary<string, string> charts)
        {
            foreach (string chartKey in charts.Keys.ToList())
                if (chartKey != "ChartDescription" && chartKey != "ChartType" && chartKey != "ShowChart" && chartKey != "ShowPortUsage")
                    return false;

            foreach (string chartValue in charts.Values.ToList())
                if (chartValue.StartsWith("["))
                    return false;

            return true;
        }

        /// <summary>
        /// Suppresses all ten type-by-location chart sections first and then shows at most one: the
        /// chart one level below the ancestor, Relative or Absolute as ChartType says. With no
        /// ancestor the company level is used, so sites are charted; an ancestor below floor level
        /// charts racks.
        /// </summary>
        private void ShowOrHideTypeRackCharts(Dictionary<string, string> charts, List<RackEquipmentReportEntry> equipList)
        {
            _equipmentReportDocument.SectionEquipByTypesAndRacksRelative.SectionFormat.EnableSuppress = true;
            _equipmentReportDocument.SectionEquipByTypesAndRacksAbsolute.SectionFormat.EnableSuppress = true;

            _equipmentReportDocument.SectionEquipByTypesAndRoomsRelative.SectionFormat.EnableSuppress = true;
            _equipmentReportDocument.SectionEquipByTypesAndRoomsAbsolute.SectionFormat.EnableSuppress = true;

            _equipmentReportDocument.SectionEquipByTypesAndFloorsRelative.SectionFormat.EnableSuppress = true;
            _equipmentReportDocument.SectionEquipByTypesAndFloorsAbsolute.SectionFormat.EnableSuppress = true;

            _equipmentReportDocument.SectionEquipByTypesAndBuildingsRelative.SectionFormat.EnableSuppress = true;
            _equipmentReportDocument.SectionEquipByTypesAndBuildingsAbsolute.SectionFormat.EnableSuppress = true;

            _equipmentReportDocument.SectionEquipByTypesAndSitesRelative.SectionFormat.EnableSuppress = true;
            _equipmentReportDocument.SectionEquipByTypesAndSitesAbsolute.SectionFormat.EnableSuppress = true;

            // No ChartType key, or no entries at all, leaves every chart hidden and the graph flag
            // unchanged.
            if (!charts.ContainsKey("ChartType") || equipList.GroupBy(eq => eq.RackName).Count() < 1)
                return;

            var locationType = _ancestor != null ? _ancestor.Type : (int)LocationType.Company;
            // A ChartType that is neither "Relative" nor "Absolute" matches no case and leaves
            // every section suppressed, but the graph flag is still set below.
            switch (charts["ChartType"])
            {
                case "Relative":
                    switch ((LocationType)locationType)
                    {
                        case LocationType.Company: _equipmentReportDocument.SectionEquipByTypesAndSitesRelative.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Site: _equipmentReportDocument.SectionEquipByTypesAndBuildingsRelative.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Building: _equipmentReportDocument.SectionEquipByTypesAndFloorsRelative.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Floor: _equipmentReportDocument.SectionEquipByTypesAndRoomsRelative.SectionFormat.EnableSuppress = false; break;
                        default: _equipmentReportDocument.SectionEquipByTypesAndRacksRelative.SectionFormat.EnableSuppress = false; break;
                    }
                    break;

                case "Absolute":
                    switch ((LocationType)locationType)
                    {
                        case LocationType.Company: _equipmentReportDocument.SectionEquipByTypesAndSitesAbsolute.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Site: _equipmentReportDocument.SectionEquipByTypesAndBuildingsAbsolute.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Building: _equipmentReportDocument.SectionEquipByTypesAndFloorsAbsolute.SectionFormat.EnableSuppress = false; break;
                        case LocationType.Floor: _equipmentReportDocument.SectionEquipByTypesAndRoomsAbsolute.SectionFormat.EnableSuppress = false; break;
                        default: _equipmentReportDocument.SectionEquipByTypesAndRacksAbsolute.SectionFormat.EnableSuppress = false; break;
                    }
                    break;
            }
            _areGraphsShown = true;
        }

        /// <summary>
        /// The port usage section is shown only when ShowPortUsage parses as true and equipTypes
        /// has at least one of the five port-bearing types tested; bool.Parse throws
        /// FormatException for a value other than "True" or "False" in any letter case.
        /// </summary>
        private void ShowOrHidePortUsageEquipReport(Dictionary<string, string> charts, List<int> equipTypes)
        {
            _equipmentReportDocument.SectionPortUsage.SectionFormat.EnableSuppress = true;
            if (charts.ContainsKey("ShowPortUsage") && bool.Parse(charts["ShowPortUsage"]) && equipTypes != null)
            {
                if (equipTypes.Contains((int)EquipmentType.Scanner) || equipTypes.Contains((int)EquipmentType.ContactPanel) || equipTypes.Contains((int)EquipmentType.PassivePanel) || equipTypes.Contains((int)EquipmentType.SmartPanel) || equipTypes.Contains((int)EquipmentType.Switch))
                {
                    _equipmentReportDocument.SectionPortUsage.SectionFormat.EnableSuppress = false;
                    _areGraphsShown = true;
                }
            }
        }
    }
}
