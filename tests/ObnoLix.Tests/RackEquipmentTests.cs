/*
 * Exercises rack equipment through UICommandService: adding, listing, renaming, moving and
 * deleting it, keeping units from overlapping, and tying scanners to licences and scanner ports.
 * Its internal static helpers build a rack, a licensed scanner, a smart panel and a first scanner
 * port, and the port and scanner command test classes reuse them. A scanner is only accepted for a
 * hardware id that has a free licence, so AddScanner first registers one by reflection behind the
 * site check. The helpers must run in order: log in, add a rack, then place equipment by that
 * rack's LocationID.
 */
using System;
using System.Linq;
using System.Reflection;
using ObnoLix.WebServices;
using PropertiesHelper.Resources.Exceptions;
using Xunit;

namespace ObnoLix.Tests
{
    // Rack equipment, scanner licences, panels attached to scanner ports, through UICommandService.
    [Collection("Database")]
    public class RackEquipmentTests
    {
        internal static Rack AddRack(UICommandService service)
        {
            // The rack's name "Rack" appears in the unit clash message asserted in
            // TwoItemsDoNotShareAU.
            return (Rack)service.AddLocation(new Rack { Name = "Rack", Type = (int)LocationType.Rack, NumberOfU = 42 });
        }

        // Behind the site licence check, which refuses here: what LicensingManager.AddScannerLicense does on the site's Ack.
        internal static void AddLicenceBehindCheck(int hwId)
        {
            // The type is looked up by name, and the non-public method is invoked on the singleton
            // Instance. A wrong name therefore fails only at run time, and an exception thrown
            // inside the method reaches the caller wrapped in TargetInvocationException. The key
            // is "key" followed by the id, for example "key601" for 601.
            Type manager = typeof(UICommandService).Assembly.GetType("ObnoLix.ScannerManager");
            manager.GetMethod("AddScannerLicense", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetProperty("Instance").GetValue(null), new object[] { hwId, "key" + hwId });
        }

        internal static Scanner AddScanner(UICommandService service, int rackId, int hwId)
        {
            // The licence must exist first: adding a scanner whose ScannerHWID has no free licence
            // throws ScannerLicense_NotExists. A hardware id can be licensed only once, so each
            // test uses an id of its own.
            AddLicenceBehindCheck(hwId);
            // The scanner takes U1 and one unit, and NumOfPorts 8 gives it the ports that
            // FirstPort later searches.
            return (Scanner)service.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner, EquipName = "Scanner" + hwId,
                Unum = 1, Usize = 1, NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = hwId } }, rackId);
        }

        /// <summary>
        /// By default this is a first-generation smart panel at U2, next to the scanner at U1. A
        /// second panel in the same rack needs another unum, as
        /// PanelIsAttachedToScannerPortAndDetached passes with unum: 3.
        /// </summary>
        internal static SmartPanel AddPanel(UICommandService service, int rackId, PanelVersion version = PanelVersion.G1Smart, int unum = 2)
        {
            return (SmartPanel)service.AddRackEquipment(new SmartPanel { EquipType = (int)EquipmentType.SmartPanel, EquipName = "Panel",
                Unum = unum, Usize = 1, NumOfPorts = 24, PanelVersion = (int)version, Architecture = (int)ConnectType.CrossConnect }, rackId);
        }

        internal static ScannerPort FirstPort(Scanner scanner)
        {
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // The port is read straight from the database: the PP-type port numbered 1 on this
                // scanner. First throws if the scanner has no such port.
                return db.Context.ScannerPorts.First(p => p.Scanner.EquipID == scanner.EquipID && p.PortNum == 1 && p.Type == (int)ScannerPortType.PP);
            }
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

            // The four items sit at U1 to U4, in the same order as they were added, so this check
            // does not show which of the two orders GetRackEquipment follows.
            Assert.Equal(new[] { "Scanner601", "Panel", "Switch", "Server" }, service.GetRackEquipment(rack.LocationID).Select(e => e.EquipName));
            // A panel added with NumOfPorts 24 reads back with 24 ports, so the ports are created
            // together with the panel.
            Assert.Equal(24, ((SmartPanel)service.GetEquipment(panel.EquipID)).Ports.Count);
            Assert.Contains(service.GetAllSwitches(), s => s.EquipID == sw.EquipID && s.IP == "10.0.0.1");

            server.EquipName = "Server A";
            service.UpdateRackEquipment(server);
            // The rename is saved by UpdateRackEquipment and the position only by
            // MoveRackEquipment. The two-unit server now starts at U10 instead of U4.
            service.MoveRackEquipment(server.EquipID, 10);
            Assert.Equal("Server A", service.GetEquipment(server.EquipID).EquipName);
            Assert.Equal(10, service.GetEquipment(server.EquipID).Unum);

            service.DeleteRackEquipment(sw.EquipID);
            Assert.DoesNotContain(service.GetRackEquipmentList(), e => e.EquipID == sw.EquipID);
            // Deleting the rack location also removes the scanner and the panel that were in it,
            // as the next assertion checks.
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
            // The update is refused without a site licence, and the stored name stays "Panel", so
            // a refused update writes nothing.
            Assert.Throws<InvalidOperationException>(() => service.UpdateRackEquipment(panel));
            Assert.Equal("Panel", service.GetEquipment(panel.EquipID).EquipName);
        }

        [Fact]
        public void ScannerLicencesAreRefusedOfflineAndFollowTheirScanner()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // Through the public service call, the site licence answer NAckNoLicense surfaces as
            // LicensingException.Result, and no licence is stored for 610.
            LicensingException refused = Assert.Throws<LicensingException>(() => service.AddScannerLicense(610, "key610"));
            Assert.Equal(SiteLicenseService.LicenseResponseResult.NAckNoLicense, refused.Result);
            Assert.DoesNotContain(service.GetScannerLicenses(), l => l.ScannerHWID == 610);

            Scanner scanner = AddScanner(service, AddRack(service).LocationID, 611);
            // Licence 612 belongs to no scanner and so is listed as free. Licence 611 is held by
            // the scanner added just before and is not.
            AddLicenceBehindCheck(612);
            Assert.Contains(service.GetFreeScannerLicenses(), l => l.ScannerHWID == 612);
            Assert.DoesNotContain(service.GetFreeScannerLicenses(), l => l.ScannerHWID == 611);
            Assert.Equal(scanner.EquipID, service.GetScannerLicenses().Single(l => l.ScannerHWID == 611).Scanner.EquipID);
            // A second licence for 612 is refused. Because the call goes through reflection, the
            // refusal arrives as TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => AddLicenceBehindCheck(612));

            // Deleting licence 611 also deletes the scanner that held it. A new scanner naming 611
            // is then refused, because the licence no longer exists.
            service.DeleteScannerLicense(611);
            Assert.DoesNotContain(service.GetScannerLicenses(), l => l.ScannerHWID == 611);
            Assert.DoesNotContain(service.GetRackEquipmentList(), e => e.EquipID == scanner.EquipID);
            Assert.Throws<InvalidOperationException>(() => service.AddRackEquipment(new Scanner { EquipType = (int)EquipmentType.Scanner,
                NumOfPorts = 8, ScannerLicense = new ScannerLicense { ScannerHWID = 611 } }, scanner.Rack.LocationID));
        }

        [Fact]
        public void TwoItemsDoNotShareAU()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = AddRack(service);
            SmartPanel panel = AddPanel(service, rack.LocationID);
            Server server = (Server)service.AddRackEquipment(new Server { EquipType = (int)EquipmentType.Server, Unum = 4, Usize = 2,
                NumOfPorts = 1 }, rack.LocationID);
            // The spacer at U2 clashes with the panel at U2, and the message names the unit and
            // the rack. The server at U4 with Usize 2 also blocks moving the panel to U4. Moving
            // the server to U3 is allowed, which leaves the units {2, 3}.
            Assert.Equal("U num 2 is not available in rack Rack", Assert.Throws<InvalidOperationException>(() => service.AddRackEquipment(
                new RackEquipment { EquipType = (int)EquipmentType.Spacer, Unum = 2, Usize = 1 }, rack.LocationID)).Message);
            Assert.Throws<InvalidOperationException>(() => service.MoveRackEquipment(panel.EquipID, 4));
            service.MoveRackEquipment(server.EquipID, 3);
            Assert.Equal(new int?[] { 2, 3 }, service.GetRackEquipment(rack.LocationID).Select(e => e.Unum));
        }

        // A licence holds one scanner; deleting the scanner takes its scanner ports and frees the licence.
        [Fact]
        public void ScannerTakesAFreeLicenceAndLeavesNoPorts()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = AddRack(service);
            Scanner scanner = AddScanner(service, rack.LocationID, 621);
            // The Func builds a new Scanner on each call, so the refused add and the later
            // successful add do not reuse one entity object.
            Func<Scanner> second = () => new Scanner { EquipType = (int)EquipmentType.Scanner, Unum = 9, Usize = 1, NumOfPorts = 8,
                ScannerLicense = new ScannerLicense { ScannerHWID = 621 } };
            // While 621 is held by the first scanner, a second scanner naming it is refused with
            // the same message as for a missing licence.
            Assert.Equal(ExceptionsResources.ScannerLicense_NotExists, Assert.Throws<InvalidOperationException>(
                () => service.AddRackEquipment(second(), rack.LocationID)).Message);
            // Deleting the scanner removes its scanner ports and frees licence 621. The same
            // factory then succeeds, and the licence points to the new scanner.
            service.DeleteRackEquipment(scanner.EquipID);
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                Assert.Empty(db.Context.ScannerPorts.Where(p => p.Scanner.EquipID == scanner.EquipID));
            }
            int secondId = service.AddRackEquipment(second(), rack.LocationID).EquipID;
            Assert.Equal(secondId, service.GetScannerLicenses().Single(l => l.ScannerHWID == 621).Scanner.EquipID);
        }

        // A panel is attached to a scanner port by a work order (the port has not reported it yet) and detached again.
        [Fact]
        public void PanelIsAttachedToScannerPortAndDetached()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Rack rack = AddRack(service);
            Scanner scanner = AddScanner(service, rack.LocationID, 620);
            // The two smart panels sit at U2 and U3, next to the scanner at U1; the second one is
            // only used for the refused attach.
            SmartPanel panel = AddPanel(service, rack.LocationID), other = AddPanel(service, rack.LocationID, unum: 3);
            ScannerPort port = FirstPort(scanner);
            // the port has not reported this kind of panel
            Assert.Equal(ExceptionsResources.Panel_CannotAttachInvalidTypes, Assert.Throws<InvalidOperationException>(
                () => service.AttachBasePanelToScanner(port.ScannerPortID, panel.EquipID, 1, 1, "", true, true, false)).Message);

            // With the last flag true, the attach that was just refused succeeds: the panel
            // becomes the port's BasePanel and a work order is recorded with the given details
            // "attach".
            service.AttachBasePanelToScanner(port.ScannerPortID, panel.EquipID, 1, 1, "attach", true, true, true);
            Assert.Equal(panel.EquipID, service.GetScannerPort(port.ScannerPortID).BasePanel.EquipID);
            Assert.Contains(service.GetScannerPort(port.ScannerPortID).WorkOrders, w => w.Details == "attach");
            // The port already has a base panel, so attaching a different panel to it throws.
            Assert.Throws<InvalidOperationException>(() => service.AttachBasePanelToScanner(port.ScannerPortID, other.EquipID, 1, 1, "", true, true, true));
            PassivePanel passive = (PassivePanel)service.AddRackEquipment(new PassivePanel { EquipType = (int)EquipmentType.PassivePanel,
                NumOfPorts = 24, Architecture = 0 }, rack.LocationID);
            // A passive panel is refused even with the flags that let the smart panel through.
            Assert.Equal(ExceptionsResources.ScannerPort_CannotAttachPassivePanel, Assert.Throws<InvalidOperationException>(
                () => service.AttachBasePanelToScanner(port.ScannerPortID, passive.EquipID, 1, 1, "", true, true, true)).Message);

            // Calling again for the same port and panel with all three flags false detaches it,
            // and BasePanel reads back null.
            service.AttachBasePanelToScanner(port.ScannerPortID, panel.EquipID, 1, 1, "", false, false, false);
            Assert.Null(service.GetScannerPort(port.ScannerPortID).BasePanel);
        }
    }
}
