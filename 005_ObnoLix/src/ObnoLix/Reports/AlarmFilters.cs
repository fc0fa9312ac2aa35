/*
 * Holds the criteria for filtering alarms in reports. Lists of ids select scanners, statuses,
 * users, categories and cable, hardware, connect, panel and port types. Text fields match names,
 * IP, MAC and details. Nullable From/To pairs bound the open, completion and due dates, and
 * nullable numbers cover cable length and port counts. Each criterion can be left unset as null.
 */
using System;
using System.Collections.Generic;

namespace ObnoLix.Reports
{
    internal class AlarmFilters
    {
        public List<int> ScannerIds;
        public List<int> StatusIds;
        public List<int> AssignedToAlarmsUserIds;
        public List<int> CategoryIds;
        public string OutletName;
        public string MarkedNumber;
        public List<int> CableTypeIds;
        public List<int> CableColorIds;
        public List<int> HardwareTypeIds;
        public List<int> ConnectTypeIds;
        public List<int> PanelTypeIds;
        public string ScannerName;
        public List<int> CreatorUserIds;
        public List<int> AssignedUserIds;
        public string Details;
        public List<int> PortTypeIds;
        public string PanelName;
        public string ModelNumber;
        public string SwitchName;
        public string IP;
        public string MAC;
        /// <summary>
        /// Each date range is a From/To pair, and either end can be null on its own.
        /// </summary>
        public DateTime? OpenDateFrom;
        public DateTime? OpenDateTo;
        public DateTime? CompDateFrom;
        public DateTime? CompDateTo;
        public double? CableLength;
        public int? PortNumber;
        public int? NumberOfPorts;
        public DateTime? DueDateFrom;
        public DateTime? DueDateTo;
    }
}
