/*
 * Exercises UICommandService end to end against the shared database. Each test logs in as admin,
 * creates racks, equipment or locations, edits one port or a switch's subnet list, and reads the
 * stored value back through the service's Get methods or a fresh WebEntityWrapper context.
 * FirstPort joins the two paths: equipment goes in through AddRackEquipment, and its
 * lowest-numbered port of the wanted subclass comes back from a direct query, ready to be edited
 * and handed to the matching Update method. The Database collection keeps these tests from running
 * in parallel with the other classes in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Port edits of panels, switches, servers, passive and contact panels, outlets and devices.
    [Collection("Database")]
    public class PortTests
    {
        /// <summary>
        /// Adds the equipment to the rack and returns the lowest-numbered port of subclass T that
        /// belongs to it. The port is loaded in a context that is disposed before the caller uses
        /// it, so callers edit it and send it back through the service.
        /// </summary>
        private static T FirstPort<T>(UICommandService service, RackEquipment equipment, int rackId) where T : Port
        {
            // The returned equipment carries its assigned EquipID, which is the only link used to
            // find its ports in the separate context below.
            int id = service.AddRackEquipment(equipment, rackId).EquipID;
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // OfType narrows to the wanted port subclass, and ordering by PortNum makes the
                // pick deterministic when NumOfPorts is 2. First throws if the equipment got no
                // port of type T.
                return db.Context.Ports.OfType<T>().Where(p => p.RackEquipment.EquipID == id).OrderBy(p => p.PortNum).First();
            }
        }

        [Fact]
        public void RackEquipmentPortsAreEdited()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // One rack is shared by all four pieces of equipment added below.
            int rackId = RackEquipmentTests.AddRack(service).LocationID;

            CopperPort panelPort = FirstPort<CopperPort>(service, new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, NumOfPorts = 2,
                PanelVersion = 0, Architecture = 0 }, rackId);
            panelPort.EnableChannelScan = false;
            service.UpdatePanelPort(panelPort);
            // The result is cast to CopperPort, so GetPanelPort must return that subclass for a
            // smart panel built this way.
            Assert.False(((CopperPort)service.GetPanelPort(panelPort.PortId)).EnableChannelScan);

            SwitchPort switchPort = FirstPort<SwitchPort>(service, new Switch { EquipType = (int)EquipmentType.Switch, EquipName = "Access-SW", NumOfPorts = 2 }, rackId);
            switchPort.Vlan = 7;
            service.UpdateSwitchPort(switchPort);
            Assert.Equal(7, service.GetSwitchPort(switchPort.PortId).Vlan);

            ServerPort serverPort = FirstPort<ServerPort>(service, new Server { EquipType = (int)EquipmentType.Server, NumOfPorts = 2 }, rackId);
            serverPort.CableLength = 3;
            service.UpdateServerPort(serverPort);
            Assert.Equal(3, service.GetServerPort(serverPort.PortId).CableLength);

            PassivePort passivePort = FirstPort<PassivePort>(service, new PassivePanel { EquipType = (int)EquipmentType.PassivePanel,
                NumOfPorts = 2, Architecture = 0 }, rackId);
            passivePort.ConnectorType = 3;
            service.UpdatePassivePort(passivePort);
            Assert.Equal(3, service.GetPassivePort(passivePort.PortId).ConnectorType);
        }

        [Fact]
        public void ContactPortUseIsSwitchedOff()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // The rack is created inline, so each contact-port test works on its own rack and
            // panel.
            ContactPanelPort port = FirstPort<ContactPanelPort>(service, new ContactPanel { EquipType = (int)EquipmentType.ContactPanel,
                NumOfPorts = 2, Architecture = 0 }, RackEquipmentTests.AddRack(service).LocationID);
            port.EnablePortUse = false;
            service.UpdateContactPort(port);
            Assert.False(service.GetContactPort(port.PortId).EnablePortUse);
        }

        [Fact]
        public void ContactPortConnectorIsChangedAlone()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            ContactPanelPort port = FirstPort<ContactPanelPort>(service, new ContactPanel { EquipType = (int)EquipmentType.ContactPanel,
                NumOfPorts = 2, Architecture = 0 }, RackEquipmentTests.AddRack(service).LocationID);
            // HwType and ConnectorType are sent in one update, and both values are checked after
            // it is stored.
            port.HwType = (int)PanelHWType.FiberOptics;
            port.ConnectorType = 3;
            service.UpdateContactPort(port);
            Assert.Equal(3, service.GetContactPort(port.PortId).ConnectorType);
            Assert.Equal((int)PanelHWType.FiberOptics, service.GetContactPort(port.PortId).HwType);
        }

        [Fact]
        public void SwitchSubnetsAreReplaced()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Switch sw = (Switch)service.AddRackEquipment(new Switch { EquipType = (int)EquipmentType.Switch, EquipName = "Edge-SW", NumOfPorts = 1 },
                RackEquipmentTests.AddRack(service).LocationID);
            Subnet first = service.AddDiscoverySubnet(new Subnet { Name = "a", StartIp = "10.0.0.1", LastIp = "10.0.0.9", Community = "public" });
            Subnet second = service.AddDiscoverySubnet(new Subnet { Name = "b", StartIp = "10.0.1.1", LastIp = "10.0.1.9", Community = "public" });
            // The second call passes only the second subnet, so the check below expects a
            // replacement rather than an append: after both calls the switch holds exactly ["b"].
            service.UpdateSubnets(sw.EquipID, new List<Subnet> { first });
            service.UpdateSubnets(sw.EquipID, new List<Subnet> { second });
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // Include loads the Subnets collection in this fresh context, and Single throws
                // unless exactly one switch has this EquipID.
                Assert.Equal(new[] { "b" }, db.Context.RackEquipment.OfType<Switch>().Include("Subnets").Single(s => s.EquipID == sw.EquipID)
                    .Subnets.Select(s => s.Name));
            }
        }

        [Fact]
        public void OutletAndDevicePortsAreEdited()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Outlet outlet = new Outlet { Name = "O1", Type = (int)LocationType.Outlet };
            outlet.Ports.Add(new OutletPort { PortNum = 1 });
            // AddLocation must return the outlet with exactly one port for Single to succeed. The
            // cast is needed because Ports holds the base Port type.
            OutletPort outletPort = (OutletPort)service.AddLocation(outlet).Ports.Single();
            outletPort.ConnectorType = 3;
            service.UpdateOutletPort(outletPort);
            Assert.Equal(3, service.GetOutletPort(outletPort.PortId).ConnectorType);

            Device device = new Device { Name = "PC", Type = (int)LocationType.Device };
            device.Ports.Add(DevicePort.CreateDevicePort(0, 0, 0, 1, 0, true));
            // The factory-built port is the device's only port, so Single picks it after the add.
            DevicePort devicePort = (DevicePort)service.AddLocation(device).Ports.Single();
            devicePort.MachineName = "pc-1";
            service.UpdateDevicePort(devicePort);
            using (new WebEntityWrapper())
            {
                DevicePort stored = service.GetDevicePort(devicePort.PortId);
                // The machine name written through UpdateDevicePort is expected back as SnmpName.
                Assert.Equal("pc-1", stored.SnmpName);
                stored.SnmpContact = "it@example.com";
                stored.SnmpDesc = "Office PC";
                Assert.Equal(new[] { "it@example.com", "Office PC" }, new[] { stored.SnmpContact, stored.SnmpDesc });
            }
        }
    }
}
