/*
 * Runs network discovery end to end. The tests add racks, switches and discovery subnets through
 * UICommandService, start a discovery, and poll until switch addresses, MAC-to-IP pairs, device
 * details or alarms have been stored. Because discovery runs in the background, a test waits for
 * any running discovery to finish before starting its own. The internal helpers are used by other
 * test classes as well: they send one request to the proxy, encode strings, and poll a condition
 * with a timeout. The last test reaches DiscoveryManager's request list through reflection so that
 * it can bring forward the aging of one address.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ObnoLix.Utility;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Network discovery and its pump, against the SNMP proxy stand-in (stubs/SnmpProxy, its network.xml).
    [Collection("Database")]
    public class DiscoveryTests
    {
        // one request to the stand-in on the port named by the setting, in 008's protocol; its reply
        internal static string Ask(string portSetting, string request)
        {
            // The port is read from configuration so that the test talks to the same port the
            // service uses.
            using (TcpClient client = new TcpClient("127.0.0.1", int.Parse(ConfigWrapper.Instance.Read(portSetting))))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.ASCII.GetBytes(request + "\0");
                stream.Write(bytes, 0, bytes.Length);
                StringBuilder reply = new StringBuilder();
                int b;
                // The reply is read byte by byte and ends at the first NUL, or when the connection
                // closes and ReadByte returns -1.
                while ((b = stream.ReadByte()) > 0)
                {
                    reply.Append((char)b);
                }
                return reply.ToString();
            }
        }

        // a string value as SNMP values travel in 008's messages
        internal static string Encode(string value)
        {
            // Each character becomes its decimal code, separated by commas, so "ab" gives "97,98".
            return string.Join(",", value.Select(c => (int)c));
        }

        internal static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            // Checks the condition every half second and fails the test once the deadline has
            // passed with the condition still false. A condition that is already true returns at
            // once, without sleeping.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(500))
            {
                Assert.True(DateTime.Now < end, "timed out");
            }
        }

        // no network discovery runs (DiscoveryManager notes a running one in Configuration.xml)
        internal static bool DiscoveryFinished()
        {
            // Any value other than "true" counts as finished.
            return ConfigWrapper.Instance.Read("IsDiscoveryStarted") != "true";
        }

        private static Switch AddSwitch(UICommandService service, int rackId, string name, int unum)
        {
            // Each switch is one rack unit high, has eight ports, and sits at the given unit.
            return (Switch)service.AddRackEquipment(new Switch { EquipType = (int)EquipmentType.Switch, EquipName = name,
                Unum = unum, Usize = 1, NumOfPorts = 8 }, rackId);
        }

        private static Subnet AddSubnet(UICommandService service, string name, string first, string last, string community, params Switch[] switches)
        {
            Subnet subnet = new Subnet { Name = name, StartIp = first, LastIp = last, Community = community, IsEnabled = true };
            foreach (Switch sw in switches)
            {
                // as the UI sends it: a copy apart from the server's objects
                subnet.Switches.Add(new Switch { EquipID = sw.EquipID, EquipName = sw.EquipName });
            }
            return service.AddDiscoverySubnet(subnet);
        }

        [Fact]
        public void DiscoveryStoresSwitchAddressesAndMacIps()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            int rackId = RackEquipmentTests.AddRack(service).LocationID;
            Switch core = AddSwitch(service, rackId, "Core-SW1", 1);
            Switch floor = AddSwitch(service, rackId, "Floor-SW2", 2);
            Switch lab = AddSwitch(service, rackId, "Lab-SW3", 3);
            AddSubnet(service, "Office", "10.20.0.1", "10.20.0.254", "public", core, floor);
            AddSubnet(service, "Lab B", "10.30.0.1", "10.30.0.20", "lab", lab);
            Assert.Equal(2, service.GetDiscovery().Subnets.Single(s => s.Name == "Office").Switches.Count);

            // Waits until no discovery is noted as running before starting this one.
            WaitFor(DiscoveryFinished);
            service.StartSpecificDiscovery();
            // Only the Lab B switch is polled for. The Office switches are then asserted directly,
            // so their addresses are expected to be stored by that time.
            WaitFor(() => service.GetAllSwitches().Single(s => s.EquipID == lab.EquipID).IP == "10.30.0.2");
            Assert.Equal("10.20.0.3", service.GetAllSwitches().Single(s => s.EquipID == floor.EquipID).IP);
            Assert.Equal("10.20.0.2", service.GetAllSwitches().Single(s => s.EquipID == core.EquipID).IP);
            // Only MACs with the two test prefixes are compared, in sorted order. A MAC stored
            // without an IP shows up as an empty part after the slash.
            Assert.Equal(new[] { "00:50:56:A1:00:01/10.20.0.11", "00:50:56:A1:00:02/10.20.0.12", "00:50:56:A1:00:05/", "00:50:56:A2:00:03/10.20.0.21" },
                service.GetMacIps().Where(m => m.Mac.StartsWith("00:50:56:A1") || m.Mac.StartsWith("00:50:56:A2"))
                    .Select(m => m.Mac + "/" + m.IP).OrderBy(m => m));
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // The MAC-IP pair is also linked to the switch port on which it was seen, here
                // port 2 of the core switch.
                SwitchPort port = db.Context.Ports.OfType<SwitchPort>().Include("MacIps").Single(p => p.RackEquipment.EquipID == core.EquipID && p.PortNum == 2);
                Assert.Equal("10.20.0.12", port.MacIps.Single().IP);
            }
            // Discovery raises an alarm naming the switch and its discovered address, and the test
            // matches that alarm on its parameters.
            WaitFor(() => service.GetAlarms(0, 100).Alarms.Any(a => a.ResourceID == "Alarm_DiscoverySwitchIp" && a.Parameters == "Floor-SW2,10.20.0.3"));
        }

        [Fact]
        public void SwitchDiscoveryOfAClusterMemberDiscoversItsMasterThroughThePump()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            int rackId = RackEquipmentTests.AddRack(service).LocationID;
            Switch master = AddSwitch(service, rackId, "Lab-SW3", 1);
            Switch member = AddSwitch(service, rackId, "Lab-SW3-2", 2);
            AddSubnet(service, "Lab", "10.30.0.1", "10.30.0.20", "lab@1", master);
            // The first switch is master and the second a member. A discovery started for the
            // member ends with the master's IP stored while the member's stays null.
            service.AddCluster("Lab stack", new System.Collections.Generic.List<Switch> {
                new Switch { EquipID = master.EquipID, IsMaster = true, MemberNum = 1, SnmpNum = 1 },
                new Switch { EquipID = member.EquipID, IsMaster = false, MemberNum = 2, SnmpNum = 2 } });
            Assert.Equal(2, service.GetClusters().Single(c => c.Name == "Lab stack").Switches.Count);

            // the request waits a minute in the pump (DiscoveryManager.HandleRequests) before it is sent
            service.StartSwitchDiscovery(member.EquipID);
            // The 90-second limit covers the one-minute wait in the pump.
            WaitFor(() => service.GetAllSwitches().Single(s => s.EquipID == master.EquipID).IP == "10.30.0.2", 90);
            WaitFor(() => service.GetMacIps().Any(m => m.Mac == "00:50:56:A3:00:01" && m.IP == "10.30.0.11"));
            Assert.Null(service.GetAllSwitches().Single(s => s.EquipID == member.EquipID).IP);
        }

        [Fact]
        public void DuplicateSwitchNameRaisesAnAlarm()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            int rackId = RackEquipmentTests.AddRack(service).LocationID;
            AddSwitch(service, rackId, "Dup-SW", 1);
            AddSwitch(service, rackId, "Dup-SW", 2);
            AddSubnet(service, "Empty", "10.40.0.1", "10.40.0.9", "public");
            string message = PropertiesHelper.Resources.Alarms.AlarmsResources.Alarm_Discovery_DuplicateSwitch;
            // The count is taken beforehand because the alarm list also holds alarms from earlier
            // tests.
            int before = service.GetAlarms(0, 100).Alarms.Count(a => a.Message == message);

            // one alarm for each name that more than one switch bears (here Dup-SW, and any other test's)
            int duplicated = service.GetAllSwitches().GroupBy(s => s.EquipName.ToLower()).Count(g => g.Count() > 1);

            WaitFor(DiscoveryFinished);
            service.StartSpecificDiscovery();
            // No wait precedes this assertion, so the duplicate-name alarms must already be raised
            // when StartSpecificDiscovery returns. The final wait lets the rest of the discovery
            // finish before other tests start theirs.
            Assert.Equal(before + duplicated, service.GetAlarms(0, 100).Alarms.Count(a => a.Message == message));
            WaitFor(DiscoveryFinished);
        }

        [Fact]
        public void SubnetIsDisabledAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Subnet subnet = AddSubnet(service, "Old", "10.50.0.1", "10.50.0.9", "public");
            subnet.IsEnabled = false;
            // The subnet returned by AddDiscoverySubnet is sent back with only IsEnabled changed.
            // IsEnabled is nullable and is read through Value.
            service.UpdateDiscoverySubnet(subnet);
            Assert.False(service.GetDiscovery().Subnets.Single(s => s.Id == subnet.Id).IsEnabled.Value);
            service.DeleteDiscoverySubnet(subnet.Id);
            Assert.DoesNotContain(service.GetDiscovery().Subnets, s => s.Id == subnet.Id);
        }

        [Fact]
        public void SnmpDetailsOfADeviceAreStored()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            TerminalEquipmentData device = new TerminalEquipmentData { IP = "10.20.0.3" };
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                // The device row is written straight to the database so that GetSnmpDetails has a
                // record to fill in for that address.
                db.Context.AddToTerminalEquipmentDatas(device);
                db.Context.SaveChanges();
            }

            service.GetSnmpDetails("10.20.0.3");
            // The details are stored in the background, so the test polls for SnmpName before
            // reading the other fields.
            WaitFor(() =>
            {
                using (WebEntityWrapper db = new WebEntityWrapper())
                {
                    return db.Context.TerminalEquipmentDatas.Single(t => t.Id == device.Id).SnmpName == "Floor-SW2";
                }
            });
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                TerminalEquipmentData stored = db.Context.TerminalEquipmentDatas.Single(t => t.Id == device.Id);
                Assert.Equal(new[] { "Floor 2", "noc@example.com", "48-port managed Ethernet switch" }, new[] { stored.SnmpLocation, stored.SnmpContact, stored.SnmpDesc });
            }
            // An identity with an empty name is not authenticated, so the service refuses the call
            // with a SecurityException.
            System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(""), new string[0]);
            Assert.Throws<System.Security.SecurityException>(() => service.GetSnmpDetails("10.20.0.3"));
        }

        // an address that no longer answers the ping ages out: its MacIp goes once the aging time is due
        [Fact]
        public void UnansweredIcmpRequestExpiresItsMacIp()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // The row is inserted directly, so this test needs no login.
                wrapper.Context.AddToMacIps(new MacIp("10.99.0.7", "00:11:22:33:44:57"));
                wrapper.Context.SaveChanges();
            }
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
            // DiscoveryManager is not public, so its singleton, StartIcmp and m_requests are
            // reached by reflection; renaming any of them breaks this test only at run time.
            Type managerType = typeof(UICommandService).Assembly.GetType("ObnoLix.DiscoveryManager");
            object manager = managerType.GetProperty("Instance", flags).GetValue(null);
            managerType.GetMethod("StartIcmp", flags).Invoke(manager, new object[] { "10.99.0.7", 0, false });

            // the listener gives the unanswered request the aging time; the test brings that time forward
            object request = null;
            // m_requests is read again on every poll, and the assignment inside the lambda keeps
            // the matched request for the next step.
            WaitFor(() => (request = ((System.Collections.IEnumerable)managerType.GetField("m_requests", flags).GetValue(manager)).Cast<object>()
                .FirstOrDefault(r => r.GetType().Name == "IcmpRequest" && (string)r.GetType().GetProperty("Ip").GetValue(r) == "10.99.0.7"
                    && (DateTime)r.GetType().GetProperty("ActionTime").GetValue(r) != DateTime.MaxValue)) != null);
            // Setting ActionTime to now makes the aging due at once. The test then waits for the
            // MacIp row to be removed.
            request.GetType().GetProperty("ActionTime").SetValue(request, DateTime.Now);
            WaitFor(() =>
            {
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                    return !wrapper.Context.MacIps.Any(m => m.IP == "10.99.0.7");
            });
        }
    }
}
