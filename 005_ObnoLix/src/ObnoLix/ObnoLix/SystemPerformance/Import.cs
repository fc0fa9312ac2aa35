using ObnoLix.MapControlService;
using System.Data.Objects.SqlClient;
using System.Data.Linq;
using GemBox.Spreadsheet;
using ObnoLix.ExceptionHandling.XLS;
using ObnoLix.Logger;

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
