/*
 * A plain property bag with two integer ids, connect and full-disconnect flags, a start and end
 * time, creating and assigned user ids and a details string; it has no behaviour of its own.
 */
using ObnoLix.Reports;
using ObnoLix.Utility;
using System;
using System.Web.Security;

namespace ObnoLix
{
    public class PatchCordWoValue
    {
        public int PpId { get; set; }
        public int CcId { get; set; }
        public bool IsConnect { get; set; }
        public bool FullDisconnect { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int CreatedUserId { get; set; }
        public int AssignedUserId { get; set; }
        public string Details { get; set; }
    }
}
