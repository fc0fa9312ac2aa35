/*
 * Turns the device query into flat report rows, one per device. Each row holds the device name,
 * the device type name and a connected or not-connected caption taken from the front side of its
 * port. Location path columns are filled by SetDeviceLocationPath when the device's parent is in
 * the given list.
 */
using System.Collections.Generic;
using System.Linq;
using PropertiesHelper.Resources.Captions;

namespace ObnoLix.Reports
{
    public partial class DeviceReportGenerator
    {
        /// <summary>
        /// Runs the query and builds the report entries.
        /// </summary>
        /// <param name="query">The devices query</param>
        /// <param name="locations">The locations, with their parents, down to the rooms</param>
        private List<DeviceReportEntry> EvaluateQuery(IQueryable<Device> query, List<Location> locations)
        {
            List<DeviceReportEntry> deviceList = new List<DeviceReportEntry>();
            // ToList runs the query once; the loop then works on loaded objects.
            foreach (Device device in query.ToList())
            {
                DeviceReportEntry deviceEntry = new DeviceReportEntry()
                {
                    Name = device.Name,
                    DeviceType = GetEnumName(typeof(DeviceType), device.DeviceType),
                    Status = device.Port != null && device.Port.GetAttachedPort(Port.Side.Front) != null ? CaptionsResources.CONNECTED : CaptionsResources.NOTCONNECTED
                };
                // A device whose parent is not in the list keeps null location fields.
                Location deviceParent = locations.FirstOrDefault(l => l.LocationID == device.ParentID);
                if (deviceParent != null)
                    SetDeviceLocationPath(deviceEntry, deviceParent);
                deviceList.Add(deviceEntry);
            }
            return deviceList;
        }
    }

    /// <summary>
    /// Row type bound as the report data source; it holds only strings, so it needs no open
    /// context.
    /// </summary>
    public class DeviceReportEntry
    {
        public string Name;
        public string DeviceType;
        public string Status;
        public string SiteName;
        public string BuildingName;
        public string FloorName;
        public string RoomName;
    }
}
