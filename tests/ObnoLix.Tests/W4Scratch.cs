using System;
using System.Linq;
using System.Reflection;
using ObnoLix.WebServices;
using Xunit;
using Xunit.Abstractions;

namespace ObnoLix.Tests
{
    [Collection("Database")]
    public class W4Scratch
    {
        ITestOutputHelper o; public W4Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Scheduled()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            int rackId = RackEquipmentTests.AddRack(service).LocationID;
            Switch sw = (Switch)service.AddRackEquipment(new Switch { EquipType = (int)EquipmentType.Switch, EquipName = "Core-SW1", Unum = 1, Usize = 1, NumOfPorts = 8 }, rackId);
            Subnet subnet = new Subnet { Name = "Office", StartIp = "10.20.0.1", LastIp = "10.20.0.254", Community = "public", IsEnabled = true };
            subnet.Switches.Add(new Switch { EquipID = sw.EquipID });
            service.AddDiscoverySubnet(subnet);
            foreach (string name in new[] { "ObnoLix.DiscoveryManager", "ObnoLix.SwitchDiscoveryManager" })
            {
                Type t = typeof(UICommandService).Assembly.GetType(name);
                object job = t.GetProperty("Instance").GetValue(null);
                o.WriteLine(name + " next (normal) " + t.BaseType.GetField("m_eventDate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(job));
                t.BaseType.GetMethod("StartScheduler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(job, new object[] { false });
                o.WriteLine(name + " next (normal) " + t.BaseType.GetField("m_eventDate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(job));
                t.BaseType.GetMethod("StartScheduler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(job, new object[] { true });
            }
            DiscoveryTests.WaitFor(() => service.GetAllSwitches().Single(s => s.EquipID == sw.EquipID).IP == "10.20.0.2", 40);
            o.WriteLine("global scheduled ok");
            System.Threading.Thread.Sleep(80000);
        }
    }
}
