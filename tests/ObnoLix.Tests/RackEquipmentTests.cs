using System;
using System.Linq;
using System.Reflection;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // J06 rack equipment, J07 scanner licences, J09 panels attached to scanner ports, through UICommandService.
    [Collection("Database")]
    public class RackEquipmentTests
    {
        internal static Rack AddRack(UICommandService service)
        {
            return (Rack)service.AddLocation(new Rack { Name = "Rack", Type = (int)LocationType.Rack, NumberOfU = 42 });
        }

        // Behind the site licence check, which refuses here: what LicensingManager.AddScannerLicense does on the site's Ack.
        internal static void AddLicenceBehindCheck(int hwId)
        {
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            manager.GetMethod("AddScannerLicense", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetProperty("Instance").GetValue(null), new object[] { hwId, "key" + hwId });
        }

        internal static Scanner AddScanner(UICommandService service, int rackId, int hwId)
        {
            AddLicenceBehindCheck(hwId);
            return (Scanner)service.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner, EquipName = "Scanner" + hwId,
                Unum = 1, Usize = 1, NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = hwId } }, rackId);
        }

        internal static SmartPanel AddPanel(UICommandService service, int rackId)
        {
            return (SmartPanel)service.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, EquipName = "Panel",
                Unum = 2, Usize = 1, NumOfPorts = 24, PanelVersion = (int)PanelVersion.G1Smart, Architecture = (int)ConnectType.CrossConnect }, rackId);
        }

        [Fact]
        public void EquipmentIsAddedUpdatedMovedAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = AddRack(service);
            Scanner scanner = AddScanner(service, rack.LocationID, 601);
            SmartPanel panel = AddPanel(service, rack.LocationID);
            Switch sw = (Switch)service.AddRackEquipment(new Switch { EquipType = (int)EquipmentType.Switch, EquipName = "Switch",
                Unum = 3, Usize = 1, NumOfPorts = 8, IP = "10.0.0.1" }, rack.LocationID);
            Server server = (Server)service.AddRackEquipment(new Server { EquipType = (int)EquipmentType.Server, EquipName = "Server",
                Unum = 4, Usize = 2, NumOfPorts = 2 }, rack.LocationID);

            Assert.Equal(new[] { "Scanner601", "Panel", "Switch", "Server" }, service.GetRackEquipment(rack.LocationID).Select(e => e.EquipName));
            Assert.Equal(24, ((SmartPanel)service.GetEquipment(panel.EquipID)).Ports.Count);
            Assert.Contains(service.GetAllSwitches(), s => s.EquipID == sw.EquipID && s.IP == "10.0.0.1");

            server.EquipName = "Server A";
            service.UpdateRackEquipment(server);
            service.MoveRackEquipment(server.EquipID, 10);
            Assert.Equal("Server A", service.GetEquipment(server.EquipID).EquipName);
            Assert.Equal(10, service.GetEquipment(server.EquipID).Unum);

            service.DeleteRackEquipment(sw.EquipID);
            Assert.DoesNotContain(service.GetRackEquipmentList(), e => e.EquipID == sw.EquipID);
            service.DeleteLocation(rack.LocationID);
            Assert.DoesNotContain(service.GetRackEquipmentList(), e => e.EquipID == scanner.EquipID || e.EquipID == panel.EquipID);
        }

        [Fact]
        public void PanelIsNotUpdatedWithoutSiteLicence()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            SmartPanel panel = AddPanel(service, AddRack(service).LocationID);
            panel.EquipName = "Renamed";
            Assert.Throws<InvalidOperationException>(() => service.UpdateRackEquipment(panel));
            Assert.Equal("Panel", service.GetEquipment(panel.EquipID).EquipName);
        }
    }
}
