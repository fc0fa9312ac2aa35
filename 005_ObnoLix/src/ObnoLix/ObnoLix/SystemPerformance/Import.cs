/*
 * Declares two enums, site and equipment kinds and work order statuses, whose integers follow
 * declared order.
 */
using System.Data.Objects.SqlClient;
using System.Data.Linq;

namespace ObnoLix.ExportImport
{
    enum Sites
    {
        Country, City, Site, Building, Floor, NetworkRoom, Room, Office, WiringCloset, Rack, Scanner, PP, CC, Switch, Arrow, Star
    }
    public enum WorkOrderStatus
    {
        Invalid, Valid, PastDue, Closed, Cancelled
    }
}
