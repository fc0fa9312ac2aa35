/*
 * Turns the rack equipment selected by a query into flat report rows, one per item, and fills in
 * the location names when the rack's parent location is in the supplied list. Each row is also
 * filed by equipment kind in a dictionary keyed by equipment ID. Those dictionaries go, one kind
 * at a time and in a fixed order, to a port-usage method, together with the two output lists,
 * which every call receives by ref. PortUsageEntry is a small caption, usage and count record for
 * the port-usage list.
 */
using System.Collections.Generic;
using System.Linq;
using PropertiesHelper.Resources.Captions;

namespace ObnoLix.Reports
{
    public partial class RackEquipmentReportGenerator
    {
        /// <summary>
        /// Runs the query and builds the report entries, with the port usage of each equipment kind.
        /// </summary>
        private List<RackEquipmentReportEntry> EvaluateQuery(IQueryable<RackEquipment> equipQuery, WebEntities context, List<Location> locations, out List<int> equipTypes, out List<PortUsageEntry> portUsageList)
        {
            // Out parameters must be assigned before the method returns, so both lists start empty
            // here and are then handed to the port-usage calls below.
            equipTypes = new List<int>();
            portUsageList = new List<PortUsageEntry>();
            var equipmentList = new List<RackEquipmentReportEntry>();
            var smartPanels = new Dictionary<int, RackEquipmentReportEntry>();
            var passivePanels = new Dictionary<int, RackEquipmentReportEntry>();
            var contactPanels = new Dictionary<int, RackEquipmentReportEntry>();
            var switches = new Dictionary<int, RackEquipmentReportEntry>();
            var servers = new Dictionary<int, RackEquipmentReportEntry>();
            var scanners = new Dictionary<int, RackEquipmentReportEntry>();

            // ToList runs the query once, before the loop begins, and the loop then works on
            // loaded objects.
            foreach (RackEquipment equip in equipQuery.ToList())
            {
                var equipEntry = new RackEquipmentReportEntry() { Name = equip.EquipName, Type = GetEnumName(typeof(EquipmentType), equip.EquipType) };
                // The parent lookup runs in memory against the given list; when no location
                // matches, the row's location fields stay null.
                Location rackParent = locations.FirstOrDefault(l => l.LocationID == equip.Rack.ParentID);
                if (rackParent != null)
                    SetEquipLocationPath(equip, rackParent, equipEntry);
                equipmentList.Add(equipEntry);

                // An item that matches none of these kinds still gets a report row but is passed
                // to no port-usage call. The indexer overwrites on a repeated EquipID instead of
                // throwing.
                if (equip is SmartPanel) smartPanels[equip.EquipID] = equipEntry;
                else if (equip is PassivePanel) passivePanels[equip.EquipID] = equipEntry;
                else if (equip is ContactPanel) contactPanels[equip.EquipID] = equipEntry;
                else if (equip is Switch) switches[equip.EquipID] = equipEntry;
                else if (equip is Server) servers[equip.EquipID] = equipEntry;
                else if (equip is Scanner) scanners[equip.EquipID] = equipEntry;
            }

            // Each call gets the same portUsageList and equipTypes by ref, so the caller's out
            // parameters hold whatever these six calls leave in them.
            GetSmartPanelFrontAndBackPortUsage(context, ref portUsageList, ref equipTypes, ref smartPanels);
            GetPassivePanelFrontAndBackPortUsage(context, ref portUsageList, ref equipTypes, ref passivePanels);
            GetContactPanelFrontAndBackPortUsage(context, ref portUsageList, ref equipTypes, ref contactPanels);
            GetSwitchPortUsage(context, ref portUsageList, ref equipTypes, ref switches);
            GetServerPortUsage(context, ref portUsageList, ref equipTypes, ref servers);
            GetScannerPortUsage(context, ref portUsageList, ref equipTypes, ref scanners);

            return equipmentList;
        }
    }

    /// <summary>
    /// Nothing in EvaluateQuery sets the port counts or the usage strings, so they keep their
    /// defaults until other code assigns them.
    /// </summary>
    public class RackEquipmentReportEntry
    {
        public string Name;
        public string Type;
        public string SiteName;
        public string BuildingName;
        public string FloorName;
        public string RoomName;
        public string RackName;
        public int FrontPortCount;
        public int BackPortCount;
        public int UsedFronPortCount;
        public int UsedBackPortCount;
        public string FrontUsage;
        public string BackUsage;
    }

    public class PortUsageEntry
    {
        public string Caption;
        public string Usage;
        public int PortCount;

        /// <summary>
        /// Usage becomes the localized used or unused caption, and PortCount starts at zero.
        /// </summary>
        public PortUsageEntry(string caption, bool isUsed)
        {
            Caption = caption;
            Usage = isUsed ? CaptionsResources.USED : CaptionsResources.UNUSED;
        }
    }
}
