using System;
using System.Reflection;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    [Collection("Database")]
    public class W5Scratch
    {
        [Fact]
        public void W5Seed()
        {
            if (Environment.GetEnvironmentVariable("W5SEED") == null) return;
            DatabaseFixture.Login("admin", "admin");
            UICommandService ui = new UICommandService();
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            manager.GetMethod("AddScannerLicense", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetProperty("Instance").GetValue(null), new object[] { 7, "5d0f6a52-3c1e-4b8a-9d2f-0a1b2c3d4e5f" });
            Rack rack = (Rack)ui.AddLocation(new Rack { Name = "Rack", Type = (int)LocationType.Rack, NumberOfU = 42 });
            Scanner s = (Scanner)ui.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner, EquipName = "Scanner7",
                Unum = 1, Usize = 1, NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = 7 } }, rack.LocationID);
            SmartPanel pp = (SmartPanel)ui.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, EquipName = "PanelPP",
                Unum = 2, Usize = 1, NumOfPorts = 24, PanelVersion = (int)PanelVersion.G1Smart, PanelType = 0, Architecture = (int)ConnectType.CrossConnect }, rack.LocationID);
            SmartPanel cc = (SmartPanel)ui.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, EquipName = "PanelCC",
                Unum = 3, Usize = 1, NumOfPorts = 24, PanelVersion = (int)PanelVersion.G1Smart, PanelType = 1, Architecture = (int)ConnectType.CrossConnect }, rack.LocationID);
            Console.WriteLine("W5 scanner " + s.EquipID + " pp " + pp.EquipID + " cc " + cc.EquipID);
        }
    }
}
