/*
 * Plays the scanner's side of ScannerService against commands that UICommandService queues,
 * covering keep-alives, fetching waiting commands, acknowledging them, port and state reports,
 * resets and resends. Every scanner call passes the hardware id, the licence key and Props. An
 * unknown id or a wrong key is answered with -1 or null. A queued command is fetched with
 * GetWaitingCommands, acknowledged as Received and then as Succeeded or Failed, and the LED test
 * shows stored state changing on the Succeeded acknowledgement. Each test adds its own scanner
 * under a distinct hardware id, in a rack of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // A scanner's calls to ScannerService.asmx, and the commands that the UI's operations queue for it through UICommandService.
    [Collection("Database")]
    public class ScannerServiceTests
    {
        /// <summary>
        /// The same capability flags are sent on every call; nothing here checks that the service
        /// reads them.
        /// </summary>
        const ScannerProperties Props = ScannerProperties.CrossConnect | ScannerProperties.Size8;
        readonly ScannerService scanners = new ScannerService();
        readonly UICommandService ui = new UICommandService();
        /// <summary>
        /// xUnit creates a new instance for each test, so the scanners, ui and rack fields are
        /// never shared between tests. The rack is only set by AddScanner.
        /// </summary>
        Rack rack;

        public ScannerServiceTests()
        {
            DatabaseFixture.Login("admin", "admin");
        }

        // A scanner with an 8-port licence added behind the site licence check (which refuses here), in a rack of its own.
        Scanner AddScanner(int hwId, Guid key)
        {
            // The licence key is the Guid's string form, the same Guid each test later passes as
            // key on every ScannerService call.
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            manager.GetMethod("AddScannerLicense", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetProperty("Instance").GetValue(null), new object[] { hwId, key.ToString() });
            // The rack is kept in the field so a test can place more equipment next to the
            // scanner, as the work order test does.
            rack = (Rack)ui.AddLocation(new Rack { Name = "Rack" + hwId, Type = (int)LocationType.Rack, NumberOfU = 42 });
            return (Scanner)ui.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner, EquipName = "Scanner" + hwId,
                Unum = 1, Usize = 1, NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = hwId } }, rack.LocationID);
        }

        [Fact]
        public void LicensedScannerKeepsAliveAndWrongKeyIsRefused()
        {
            Guid key = Guid.NewGuid();
            // The public licence call is refused, and before a licence exists KeepAlive answers
            // -1.
            Assert.ThrowsAny<Exception>(() => ui.AddScannerLicense(701, key.ToString()));
            Assert.Equal(-1, scanners.KeepAlive(701, key, Props));
            AddScanner(701, key);
            Assert.Contains(ui.GetScannerLicenses(), l => l.ScannerHWID == 701);
            // KeepAlive answers 0 here with nothing queued, and 1 in later tests after one command
            // is queued.
            Assert.Equal(0, scanners.KeepAlive(701, key, Props));
            // as at the program's start: the scanners are loaded from the database
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            // Reloading the scanners from the database keeps this scanner and its key known, so
            // KeepAlive still answers 0. A random key is answered with -1, and GetWaitingCommands
            // with null.
            manager.GetMethod("LoadScanners", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager.GetProperty("Instance").GetValue(null), null);
            Assert.Equal(0, scanners.KeepAlive(701, key, Props));
            Assert.Equal(-1, scanners.KeepAlive(701, Guid.NewGuid(), Props));
            Assert.Null(scanners.GetWaitingCommands(701, Guid.NewGuid(), Props));
        }

        [Fact]
        public void CommandQueuedByUserIsExecutedWhenAcknowledged()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(702, key);
            ScannerPort port = scanner.ScannerPorts.First();
            ui.SetScannerPortLed(port.ScannerPortID, true);
            Assert.Equal(1, scanners.KeepAlive(702, key, Props));
            ScannerCommand command = Assert.Single(scanners.GetWaitingCommands(702, key, Props));
            Assert.IsType<SetScannerPortLedCommand>(command);
            // The Received acknowledgement returns 0 but applies nothing. ?? false counts a
            // never-set LedStatus as off.
            Assert.Equal(0, scanners.CommandAck(702, key, command.m_commandID, Status.Received, Props));
            Assert.False(ui.GetScannerPort(port.ScannerPortID).LedStatus ?? false);
            // Only the Succeeded acknowledgement applies the LED change to the stored scanner
            // port.
            scanners.CommandAck(702, key, command.m_commandID, Status.Succeeded, Props);
            Assert.True(ui.GetScannerPort(port.ScannerPortID).LedStatus);
        }

        [Fact]
        public void ReportsUpdatePortsStateAndAlarms()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(703, key);
            ScannerPort port = scanner.ScannerPorts.First(p => p.Type == (int)ScannerPortType.PP && p.PortNum == 1);
            ScannerPortReport connected = new ScannerPortReport { m_type = ScannerPortType.PP, m_number = 1, m_id = 703, m_isConnected = true,
                m_hwType = PanelHWType.Copper, m_version = PanelVersion.G1Smart, m_numOfPorts = 24, m_boxType = BoxType.Standard_Copper };
            // The report of a connected copper panel on PP port 1 marks the port connected, stores
            // the panel's port count and raises the new copper panel alarm.
            Assert.Equal(0, scanners.ScannerReport(703, key, connected, Props));
            port = ui.GetScannerPort(port.ScannerPortID);
            Assert.True(port.IsConnected);
            Assert.Equal(24, port.PanelNumOfPort);
            Assert.Contains(ui.GetAlarms(0, 100).Alarms, a => a.ResourceID == "Alarm_NewCopperPanelConnected" && a.Parameters == "703,1");

            LedScannerPortReport led = new LedScannerPortReport { m_type = ScannerPortType.PP, m_number = 1, m_ledState = true };
            // MultiScannerReport handles a list of reports in one call; this LED report alone sets
            // LedStatus.
            Assert.Equal(0, scanners.MultiScannerReport(703, key, new List<ScannerReport> { led }, Props));
            Assert.True(ui.GetScannerPort(port.ScannerPortID).LedStatus);

            // A minimal HttpContext is set before UpdateScannerState, which is called here outside
            // any web request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/ScannerService.asmx", ""), new HttpResponse(TextWriter.Null));
            Assert.Equal(0, scanners.UpdateScannerState(703, key, ScannerState.Typical, 2, 3, 4, 0, Props));
            Assert.Equal(ScannerState.Typical, ((Scanner)ui.GetEquipment(scanner.EquipID)).State);
        }

        [Fact]
        public void ResetFromServerReturnsScannerDataAndDropsStateCommand()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(704, key);
            ui.SetScannerState(scanner.EquipID, ScannerState.NewInstallation);
            // The state command queued by SetScannerState counts as waiting. After
            // ResetScannerFromServer has returned the scanner and its eight ports, KeepAlive
            // answers 0, so the reset also cleared that command.
            Assert.Equal(1, scanners.KeepAlive(704, key, Props));
            DataSet data = scanners.ResetScannerFromServer(704, key, Props);
            Assert.Equal(scanner.EquipID, data.Tables["Scanner"].Rows[0]["EquipID"]);
            Assert.Equal(8, data.Tables["ScannerPort"].Rows.Count);
            Assert.Equal(0, scanners.KeepAlive(704, key, Props));
        }

        [Fact]
        public void FailedCommandRaisesAlarmAndChangesNothing()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(705, key);
            ui.PanelScan(scanner.EquipID);
            ScannerCommand command = Assert.Single(scanners.GetWaitingCommands(705, key, Props));
            scanners.CommandAck(705, key, command.m_commandID, Status.Received, Props);
            // A Failed acknowledgement after Received returns 0, raises a failure alarm whose
            // details name the scanner and the operation, and leaves nothing to resend.
            Assert.Equal(0, scanners.CommandAck(705, key, command.m_commandID, Status.Failed, Props));
            Assert.Contains(ui.GetAlarms(0, 100).Alarms, a => a.ResourceID == "Alarm_ScannerOperationFailed" && a.Details == "Scanner Scanner705: panel scan failed ");
            Assert.Equal(0, scanners.ResendCommands(705, key, Props));
        }

        [Fact]
        public void ReceivedCommandIsResentOnce()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(707, key);
            ui.PanelScan(scanner.EquipID);
            ScannerCommand command = Assert.Single(scanners.GetWaitingCommands(707, key, Props));
            scanners.CommandAck(707, key, command.m_commandID, Status.Received, Props);
            // A command acknowledged only as Received is still open, so ResendCommands sends it
            // again and reports 1.
            Assert.Equal(1, scanners.ResendCommands(707, key, Props));
        }

        [Fact]
        public void UnknownScannerIsRefused()
        {
            ScannerPortReport report = new ScannerPortReport { m_type = ScannerPortType.PP, m_number = 1, m_isConnected = true };
            // Hardware id 799 has no licence, so every call is refused whatever key and command id
            // are passed.
            Assert.Equal(-1, scanners.ScannerReport(799, Guid.NewGuid(), report, Props));
            Assert.Equal(-1, scanners.CommandAck(799, Guid.NewGuid(), "1_0", Status.Succeeded, Props));
            Assert.Null(scanners.ResetScannerFromServer(799, Guid.NewGuid(), Props));
        }

        [Fact]
        public void WorkOrderReachesScannerAndCancelTakesItBack()
        {
            Guid key = Guid.NewGuid();
            Scanner scanner = AddScanner(706, key);
            ScannerPort port = scanner.ScannerPorts.First(p => p.Type == (int)ScannerPortType.PP && p.PortNum == 4);
            SmartPanel panel = (SmartPanel)ui.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, EquipName = "Panel706",
                Unum = 2, Usize = 1, NumOfPorts = 24, PanelVersion = (int)PanelVersion.G1Smart, Architecture = (int)ConnectType.CrossConnect }, rack.LocationID);
            ui.AttachBasePanelToScanner(port.ScannerPortID, panel.EquipID, 1, 1, "attach", true, true, true);
            // the work-order thread hands current work orders to their scanners when the server runs online; behind that check:
            typeof(WorkOrdersManager).GetMethod("CheckCurrent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(WorkOrdersManager.Instance, null);
            // Handing over the work order queues a ScannerPortScanCommand with m_isEnabled true.
            // After Received and Succeeded acknowledgements, the work order is marked InScanner.
            ScannerPortScanCommand command = Assert.IsType<ScannerPortScanCommand>(Assert.Single(scanners.GetWaitingCommands(706, key, Props)));
            Assert.True(command.m_isEnabled);
            scanners.CommandAck(706, key, command.m_commandID, Status.Received, Props);
            scanners.CommandAck(706, key, command.m_commandID, Status.Succeeded, Props);
            WorkOrder wo = Assert.Single(ui.GetScannerPort(port.ScannerPortID).WorkOrders);
            Assert.Equal((int)WoInScanner.InScanner, wo.StatusInScanner);

            ui.CancelWorkOrder(wo.WoID);
            // Cancelling queues the same kind of command with m_isEnabled false. Once that command
            // succeeds, the work order is Cancelled and NotInScanner.
            command = Assert.IsType<ScannerPortScanCommand>(Assert.Single(scanners.GetWaitingCommands(706, key, Props)));
            Assert.False(command.m_isEnabled);
            scanners.CommandAck(706, key, command.m_commandID, Status.Received, Props);
            scanners.CommandAck(706, key, command.m_commandID, Status.Succeeded, Props);
            wo = ui.GetWorkOrder(wo.WoID);
            Assert.Equal((int)WoStatus.Cancelled, wo.Status);
            Assert.Equal((int)WoInScanner.NotInScanner, wo.StatusInScanner);
        }

        [Fact]
        public void ServerTimeIsUtcNow()
        {
            // The one-minute margin on either side allows for the call's own delay and small clock
            // differences.
            Assert.InRange(scanners.GetServerTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
        }
    }
}
