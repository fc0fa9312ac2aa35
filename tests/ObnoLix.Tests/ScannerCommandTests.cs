/*
 * Checks that the UI's scanner and panel operations do not reach the scanner directly: each one
 * stores a Waiting row for that scanner in the Commands table. Waiting reads these rows ordered by
 * ID, so the tests can assert both which commands were queued and in what order. A panel is first
 * attached to a scanner port, which gives panel and panel port commands a scanner to be queued
 * for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // The UI's scanner and panel commands, queued for the scanner in the Commands table.
    [Collection("Database")]
    public class ScannerCommandTests
    {
        private static List<Command> Waiting(Scanner scanner)
        {
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // A new context is opened for each read, so rows written by the service are seen,
                // and ordering by ID lists them in the order the calls made them.
                return db.Context.Commands.Where(c => c.Scanner.EquipID == scanner.EquipID && c.Status == (int)Status.Waiting)
                    .OrderBy(c => c.ID).ToList();
            }
        }

        [Fact]
        public void CommandsAreQueuedForTheScanner()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = RackEquipmentTests.AddRack(service);
            Scanner scanner = RackEquipmentTests.AddScanner(service, rack.LocationID, 630);
            SmartPanel panel = RackEquipmentTests.AddPanel(service, rack.LocationID);
            ScannerPort port = RackEquipmentTests.FirstPort(scanner);
            // After the attach, panel LED, port LED and panel port commands can be queued for this
            // scanner.
            service.AttachBasePanelToScanner(port.ScannerPortID, panel.EquipID, 1, 1, "", true, false, true);
            int panelPortId = ((SmartPanel)service.GetEquipment(panel.EquipID)).Ports.First().PortId;

            service.SetScannerState(scanner.EquipID, ScannerState.Typical);
            service.PanelScan(scanner.EquipID);
            service.PatchCordScan(scanner.EquipID);
            service.SetScannerPortLed(port.ScannerPortID, true);
            service.SetPanelLed(panel.EquipID, true);
            service.SetPanelPortLed(panelPortId, true);
            service.ActivatePanel(port.ScannerPortID, true);
            // Each of the seven calls adds exactly one Waiting row, in call order, and CommandType
            // holds the command's class name.
            Assert.Equal(new[] { "SetScannerStateCommand", "PanelScanCommand", "PatchCordScanCommand", "SetScannerPortLedCommand",
                "PanelLedCommand", "SetPortLedCommand", "ScannerPortActivateCommand" }, Waiting(scanner).Select(c => c.CommandType));
        }

        [Fact]
        public void DisabledPanelPortsAreEnabledAgain()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = RackEquipmentTests.AddRack(service);
            Scanner scanner = RackEquipmentTests.AddScanner(service, rack.LocationID, 631);
            // A G2Smart panel is used because its ports are G2Port, which carries EnablePortUse.
            SmartPanel panel = RackEquipmentTests.AddPanel(service, rack.LocationID, PanelVersion.G2Smart);
            service.AttachBasePanelToScanner(RackEquipmentTests.FirstPort(scanner).ScannerPortID, panel.EquipID, 1, 1, "", true, false, true);
            G2Port port = (G2Port)((SmartPanel)service.GetEquipment(panel.EquipID)).Ports.First();
            port.EnablePortUse = false;
            service.UpdatePanelPort(port);
            Assert.False(((G2Port)service.GetPanelPort(port.PortId)).EnablePortUse);

            // The disabling update already queued one EnablePortCommand, and EnablePorts queues
            // another. That makes two, carrying false and then true.
            service.EnablePorts(panel.EquipID);
            Assert.True(((G2Port)service.GetPanelPort(port.PortId)).EnablePortUse);
            // CommandXml holds the command serialized with BinaryFormatter and Base64-encoded.
            // Decoding it recovers the m_isEnabled flag each command was queued with.
            Assert.Equal(new[] { false, true }, Waiting(scanner).Where(c => c.CommandType == "EnablePortCommand").Select(c =>
                ((EnablePortCommand)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(c.CommandXml)))).m_isEnabled));
        }
    }
}
