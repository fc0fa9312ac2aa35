/*
 * Builds scanned smart panels, then attaches, detaches, designs and confirms patch cords through
 * UICommandService. It checks the resulting records, the work orders and the commands queued for
 * the scanner. ScannedPanels licenses a scanner by reflection on ScannerManager, adds it with a PP
 * and a CC panel, and returns their ports; scanner reports are then fed back through
 * ScannerService with the same hardware ID and key. Each test uses its own hardware ID, so its
 * scanner, commands and work orders can be told apart from other tests'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Patch cords, attached and detached port connections, through UICommandService.
    [Collection("Database")]
    public class PatchCordTests
    {
        // Two smart panels on the PP and CC ports of a scanner, each attached by a work order.
        internal static List<Port>[] ScannedPanels(UICommandService service, int hwId, out Scanner scanner, Guid? key = null)
        {
            Rack rack = RackEquipmentTests.AddRack(service);
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            // The licence is registered before the scanner is added, with the caller's key or a
            // new one; tests that send scanner reports pass that same key back.
            manager.GetMethod("AddScannerLicense", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetProperty("Instance").GetValue(null), new object[] { hwId, (key ?? Guid.NewGuid()).ToString() });
            // An 8-port scanner tied to the licence's hardware ID, in a new rack.
            scanner = (Scanner)service.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner, EquipName = "Scanner" + hwId,
                Unum = 1, Usize = 1, NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = hwId } }, rack.LocationID);
            int scannerId = scanner.EquipID;
            List<ScannerPort> scannerPorts;
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // Only the scanner's ports numbered 1 are read, one for each port type, in a
                // context of their own.
                scannerPorts = wrapper.Context.ScannerPorts.Where(p => p.Scanner.EquipID == scannerId && p.PortNum == 1).ToList();
            }
            List<Port>[] panels = new List<Port>[2];
            foreach (ScannerPortType type in new[] { ScannerPortType.PP, ScannerPortType.CC })
            {
                // Unum of 2 plus the type value places the two 24-port panels at different
                // heights.
                SmartPanel panel = (SmartPanel)service.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel,
                    EquipName = type + " panel", Unum = 2 + (int)type, Usize = 1, NumOfPorts = 24, PanelVersion = (int)PanelVersion.G1Smart,
                    Architecture = (int)ConnectType.CrossConnect, PanelType = (int)type }, rack.LocationID);
                // Each panel is attached to the scanner's port 1 of its own type.
                service.AttachBasePanelToScanner(scannerPorts.First(p => p.Type == (int)type).ScannerPortID, panel.EquipID, 1, 1, "", true, true, true);
                // The panel is read back for its ports, ordered by number so that index 0 is port
                // 1. The array index is the type's offset from PP, so PP's ports land at 0, and
                // the tests take index 1 as CC's.
                panels[(int)type - (int)ScannerPortType.PP] = ((SmartPanel)service.GetEquipment(panel.EquipID)).Ports.OrderBy(p => p.PortNum).ToList();
            }
            return panels;
        }

        internal static List<string> WaitingCommands(int scannerId)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // The commands still stored for the scanner, by type name.
                return wrapper.Context.Commands.Where(c => c.Scanner.EquipID == scannerId).Select(c => c.CommandType).ToList();
            }
        }

        private static PatchCordWoValue Cord(Port pp, Port cc, string details = null)
        {
            // A connect request between a PP and a CC port, valid for one day, created by and
            // assigned to user 1.
            return new PatchCordWoValue { PpId = pp.PortId, CcId = cc.PortId, IsConnect = true, Start = DateTime.Now,
                End = DateTime.Now.AddDays(1), CreatedUserId = 1, AssignedUserId = 1, Details = details };
        }

        // Offline, a patch cord that the user attaches is taken as connected and designed; a rescan asks the scanner again.
        [Fact]
        public void PatchCordIsAttachedAndRescanned()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            List<Port>[] panels = ScannedPanels(service, 640, out scanner);
            // With false, the cord is attached directly rather than through a work order; compare
            // the true case below.
            service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][0], panels[1][0]) }, false);
            PatchCord pc = service.GetPcByPanelPort(panels[1][0].PortId);
            PatchCord full = service.GetPatchCord(pc.Id);
            Assert.Equal(new[] { panels[0][0].PortId, panels[1][0].PortId }, new[] { full.Port1.PortId, full.Port2.PortId });
            Assert.True(pc.IsConnected && pc.IsDesigned);
            // PP port 1 already has a cord, so a second one to CC port 2 is refused with an
            // ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][0], panels[1][1]) }, false));

            service.PatchCordScan(scanner.EquipID);
            service.RescanScannerPatchCords(scanner.EquipID);
            service.RescanPanelPatchCords(scanner.EquipID, 1, ScannerPortType.PP);
            // After the scan and rescans, the cord is no longer designed.
            Assert.False(service.GetPatchCordNoRef(pc.Id).IsDesigned);
            // Each call queues one command, and they are expected in call order.
            Assert.Equal(new[] { "PatchCordScanCommand", "RescanScannerPatchCordsCommand", "RescanPanelPatchCordsCommand" },
                WaitingCommands(scanner.EquipID).Where(c => c.Contains("PatchCord")));

            service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][2], panels[1][2], "cord by work order") }, true);
            // With true, the cord waits as AttachedWO and a smart patch-cord work order carrying
            // its details is created.
            Assert.Equal((int)PortConnection.ConnectionStatus.AttachedWO, service.GetPcByPanelPort(panels[0][2].PortId).Status);
            Assert.Contains(service.GetWorkOrders(0, 100), w => w is WorkOrderFF_SmartPatchCord && w.Details == "cord by work order");
        }

        // A patch cord that the scanner reports is designed, or confirmed with the others of its panel, by the scanner.
        [Fact]
        public void ReportedPatchCordIsDesignedThroughTheScanner()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            Guid key = Guid.NewGuid();
            List<Port>[] panels = ScannedPanels(service, 660, out scanner, key);
            // Port numbers of 1 on both sides mean PP port 1 and CC port 1 on scanner port 1, that
            // is panels[0][0] and panels[1][0].
            PatchcordReport report = new PatchcordReport { m_scannerPpPort = 1, m_panelPpPort = 1, m_scannerCcPort = 1, m_panelCcPort = 1,
                m_isConnected = true, m_type = PanelHWType.Copper };
            // The report is sent with the scanner's hardware ID and licence key; 0 is the accepted
            // result.
            Assert.Equal(0, new ScannerService().ScannerReport(660, key, report, ScannerProperties.CrossConnect | ScannerProperties.Size8));
            PatchCord pc = service.GetPcByPanelPort(panels[0][0].PortId);
            Assert.True(pc.IsConnected);
            // A cord learned from the scanner is connected but not yet designed.
            Assert.False(pc.IsDesigned);

            service.DesignPatchCord(pc.Id, true);
            service.ConfirmPatchCordsInPanel(panels[1][0].RackEquipment.EquipID, true);
            service.ConfirmPatchCordsInScanner(scanner.EquipID, true);
            // Design, confirm-in-panel and confirm-in-scanner each queue one
            // DesignPatchCordCommand.
            Assert.Equal(3, WaitingCommands(scanner.EquipID).Count(c => c == "DesignPatchCordCommand"));
        }

        // Scanner reports complete the patch-cord work orders: a report of the cord that a work order attached, and an
        // outlet report on the panel port of another.
        [Fact]
        public void ScannerReportsCompletePatchCordWorkOrders()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            Guid key = Guid.NewGuid();
            List<Port>[] panels = ScannedPanels(service, 670, out scanner, key);
            // Two cords go by work order; their details end in " 670", so the check can pick out
            // this test's orders.
            service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][0], panels[1][0], "cord 670"),
                Cord(panels[0][1], panels[1][1], "outlet 670") }, true);
            PatchcordReport cord = new PatchcordReport { m_scannerPpPort = 1, m_panelPpPort = 1, m_scannerCcPort = 1, m_panelCcPort = 1,
                m_isConnected = true, m_type = PanelHWType.Copper };
            // The outlet report is on panel port 2 of the PP side, the port of the second cord.
            OutletReport outlet = new OutletReport { m_scannerPortType = ScannerPortType.PP, m_scannerPortNum = 1, m_panelPortNum = 2, m_status = OutletStatus.Outlet };
            Assert.Equal(0, new ScannerService().MultiScannerReport(670, key, new List<ScannerReport> { cord, outlet }, ScannerProperties.CrossConnect | ScannerProperties.Size8));
            // Both work orders must be Done after the single multi-report.
            Assert.Equal(new[] { (int)WoStatus.Done, (int)WoStatus.Done },
                service.GetWorkOrders(0, 100).Where(w => w.Details != null && w.Details.EndsWith(" 670")).Select(w => w.Status));
        }

        // Detach PP1-CC1, attach PP1-CC7: the panel port's patch cord is the attached one.
        [Fact]
        public void PanelPortGivesItsAttachedPatchCord()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            List<Port>[] panels = ScannedPanels(service, 680, out scanner);
            // The detach request is a separate object for the same two ports, with IsConnect
            // cleared.
            PatchCordWoValue detach = Cord(panels[0][0], panels[1][0]);
            detach.IsConnect = false;
            service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][0], panels[1][0]) }, false);
            service.AttachPCs(new List<PatchCordWoValue> { detach }, false);
            // CC port 7 (index 6) receives PP port 1's new cord.
            service.AttachPCs(new List<PatchCordWoValue> { Cord(panels[0][0], panels[1][6]) }, false);
            // The panel port's cord must be the attached one, not the detached record.
            Assert.Equal(panels[1][6].PortId, service.GetPatchCord(service.GetPcByPanelPort(panels[0][0].PortId).Id).Port2.PortId);
        }

        /// <summary>
        /// Adds the equipment on a new rack and returns its lowest-numbered port, read in a fresh
        /// context.
        /// </summary>
        internal static Port EquipmentPort(UICommandService service, RackEquipment equipment)
        {
            RackEquipment added = service.AddRackEquipment(equipment, RackEquipmentTests.AddRack(service).LocationID);
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                return wrapper.Context.Ports.Where(p => p.RackEquipment.EquipID == added.EquipID).OrderBy(p => p.PortNum).First();
            }
        }

        internal static List<PortToAttach> SwitchToPanel(UICommandService service)
        {
            Port sw = EquipmentPort(service, new Switch { EquipType = (int)EquipmentType.Switch, EquipName = "Switch", Unum = 3, Usize = 1,
                NumOfPorts = 8, IP = "10.0.0.9" });
            Port panel = EquipmentPort(service, new PassivePanel { EquipType = (int)EquipmentType.PassivePanel, EquipName = "Passive",
                Unum = 5, Usize = 1, NumOfPorts = 24, Architecture = (int)ConnectType.InterConnect });
            // One request linking the front of switch port 1 to the front of panel port 1, valid
            // for a day.
            return new List<PortToAttach> { new PortToAttach { SourcePortId = sw.PortId, SourcePortSide = Port.Side.Front,
                TargetPortId = panel.PortId, TargetPortSide = Port.Side.Front, Start = DateTime.Now, End = DateTime.Now.AddDays(1) } };
        }

        [Fact]
        public void SwitchPortIsAttachedToPanelPortAndDetached()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            List<PortToAttach> ports = SwitchToPanel(service);
            service.AttachPorts(ports, 1, 1, "", false);
            Assert.Contains(service.GetPortConnectionsList(), c => c.Port1.PortId == ports[0].SourcePortId && c.Port2.PortId == ports[0].TargetPortId);
            // The same ports cannot be attached twice.
            Assert.Throws<InvalidOperationException>(() => service.AttachPorts(ports, 1, 1, "", false));
            service.DetachPorts(ports, 1, 1, "", false);
            // After the detach, no Attached connection between the two ports is left; a record in
            // another status may stay.
            Assert.DoesNotContain(service.GetPortConnectionsList(), c => c.Port1.PortId == ports[0].SourcePortId
                && c.Status == (int)PortConnection.ConnectionStatus.Attached);
        }
    }
}
