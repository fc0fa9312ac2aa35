/*
 * Runs in-process in the "Database" collection, each test logging in as admin and calling
 * UICommandService directly. Work orders are made by attaching or detaching ports with the last
 * argument true, then found again by their details text in the first 100 orders. The tests move
 * orders through done, back-to-current, cancel and delete, check what ended orders leave on the
 * ports, and cover the smart patch cord and scanner-port order types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Work orders that a port attachment asks for, handled through UICommandService.
    [Collection("Database")]
    public class WorkOrderTests
    {
        /// <summary>
        /// Attaches a switch port to a panel port through a work order and returns it, found by its
        /// details; First takes the earliest order with that text.
        /// </summary>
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
            // Holds only while there are at most 100 work orders.
            Assert.Equal(service.GetWOCount(), service.GetWorkOrders(0, 100).Count);
            WorkOrder full = service.GetWorkOrder(wo.WoID);
            Assert.Equal("admin", full.AssignedUser.Login);
            Assert.Contains(service.GetWorkOrdersByPortConnection(full.PortConnection), w => w.WoID == wo.WoID);

            wo.Details = "connect switch today";
            service.UpdateWorkOrder(wo, 1);
            Assert.Equal("connect switch today", service.GetWorkOrderNoRef(wo.WoID).Details);
            service.MakeDone(wo.WoID);
            // After MakeDone, BackToCurrent leaves the order Done, as the next line checks.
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
            // The second order was never cancelled, yet both are deleted together.
            service.DeleteWorkOrders(new List<WoId> { new WoId(first.WoID), new WoId(second.WoID) });
            Assert.DoesNotContain(service.GetWorkOrders(0, 100), w => w.WoID == first.WoID || w.WoID == second.WoID);
        }

        // A done work order leaves its connection attached or detached, a cancelled one as it was before the work order.
        [Fact]
        public void EndedWorkOrdersFreeTheirPorts()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            List<PortToAttach> ports = PatchCordTests.SwitchToPanel(service);
            // Looks up an order's id by its details, so each step's details must be unique.
            Func<string, int> wo = details => service.GetWorkOrders(0, 100).First(w => w.Details == details).WoID;
            // Done attach: the ports are attached.
            service.AttachPorts(ports, 1, 1, "attach done", true);
            service.MakeDone(wo("attach done"));
            // Cancelled detach: they stay attached.
            service.DetachPorts(ports, 1, 1, "detach cancelled", true);
            service.CancelWorkOrder(wo("detach cancelled"));
            // Done detach: they are detached.
            service.DetachPorts(ports, 1, 1, "detach done", true);
            service.MakeDone(wo("detach done"));
            // Cancelled attach: they stay detached.
            service.AttachPorts(ports, 1, 1, "attach cancelled", true);
            service.CancelWorkOrder(wo("attach cancelled"));
            // A direct attach with no work order, which must go through on the freed ports.
            service.AttachPorts(ports, 1, 1, "", false);
        }

        // Between two smart panels' front ports the work order is a patch cord's, done once the cord is.
        [Fact]
        public void SmartPanelPortsAreAttachedByPatchCordWorkOrder()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            List<Port>[] panels = PatchCordTests.ScannedPanels(service, 1401, out scanner);
            service.AttachPorts(new List<PortToAttach> { new PortToAttach { SourcePortId = panels[0][0].PortId, SourcePortSide = Port.Side.Front,
                TargetPortId = panels[1][0].PortId, TargetPortSide = Port.Side.Front, Start = DateTime.Now, End = DateTime.Now.AddDays(1) } }, 1, 1, "smart cord", true);
            WorkOrder wo = service.GetWorkOrders(0, 100).Single(w => w.Details == "smart cord");
            // A front-to-front link between smart panels yields this order type.
            Assert.IsType<WorkOrderFF_SmartPatchCord>(wo);
            service.MakeDone(wo.WoID);
            // Making the order done leaves the panel port's connection Attached.
            Assert.Equal((int)PortConnection.ConnectionStatus.Attached, service.GetPcByPanelPort(panels[0][0].PortId).Status);
        }

        // The open work orders that attach panels to scanner ports are deleted.
        [Fact]
        public void OpenScannerPortWorkOrdersAreDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            PatchCordTests.ScannedPanels(service, 1402, out scanner);
            // The scanning creates open scanner-port orders; two of them are checked to be Current
            // and then deleted.
            List<int> ids = service.GetWorkOrders(0, 100).OfType<ScannerPortPanelWorkOrder>().Take(2).Select(w => w.WoID).ToList();
            Assert.All(ids, id => Assert.Equal((int)WoStatus.Current, service.GetWorkOrderNoRef(id).Status));
            service.DeleteWorkOrders(ids.Select(id => new WoId(id)).ToList());
            Assert.All(ids, id => Assert.Null(service.GetWorkOrderNoRef(id)));
        }

        // A work order id that isn't there is left to the managers' own checks.
        [Fact]
        public void UnknownWorkOrderIsLeftAlone()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // The test passes if none of these calls throws for an id that isn't there.
            service.MakeDone(-1);
            service.BackToCurrent(-1);
            service.CancelWorkOrder(-1);
        }
    }
}
