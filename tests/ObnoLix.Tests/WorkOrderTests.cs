using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // J13: work orders that a port attachment asks for, handled through UICommandService.
    [Collection("Database")]
    public class WorkOrderTests
    {
        private static WorkOrder AttachByWorkOrder(UICommandService service, string details)
        {
            service.AttachPorts(PatchCordTests.SwitchToPanel(service), 1, 1, details, true);
            return service.GetWorkOrders(0, 100).First(w => w.Details == details);
        }

        [Fact]
        public void WorkOrderIsUpdatedDoneAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            WorkOrder wo = AttachByWorkOrder(service, "connect switch");
            Assert.Equal((int)WoStatus.Prospective, wo.Status);
            Assert.Equal(service.GetWOCount(), service.GetWorkOrders(0, 100).Count);
            WorkOrder full = service.GetWorkOrder(wo.WoID);
            Assert.Equal("admin", full.AssignedUser.Login);
            Assert.Contains(service.GetWorkOrdersByPortConnection(full.PortConnection), w => w.WoID == wo.WoID);

            wo.Details = "connect switch today";
            service.UpdateWorkOrder(wo, 1);
            Assert.Equal("connect switch today", service.GetWorkOrderNoRef(wo.WoID).Details);
            service.MakeDone(wo.WoID);
            service.BackToCurrent(wo.WoID);
            Assert.Equal((int)WoStatus.Done, service.GetWorkOrderNoRef(wo.WoID).Status);
            service.DeleteWorkOrder(wo.WoID);
            Assert.Null(service.GetWorkOrderNoRef(wo.WoID));
        }

        [Fact]
        public void CancelledWorkOrdersAreDeletedTogether()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            WorkOrder first = AttachByWorkOrder(service, "first"), second = AttachByWorkOrder(service, "second");
            service.CancelWorkOrder(first.WoID);
            Assert.Equal((int)WoStatus.Cancelled, service.GetWorkOrderNoRef(first.WoID).Status);
            service.DeleteWorkOrders(new List<WoId> { new WoId(first.WoID), new WoId(second.WoID) });
            Assert.DoesNotContain(service.GetWorkOrders(0, 100), w => w.WoID == first.WoID || w.WoID == second.WoID);
        }
    }
}
