using System;
using System.Linq;
using System.Reflection;
using Xunit;
namespace ObnoLix.Tests
{
    [Collection("Database")]
    public class W3Scratch
    {
        internal static object Call(string type, string method, params object[] args)
        {
            Type t = typeof(ObnoLix.WebServices.UICommandService).Assembly.GetType(type);
            MethodInfo m = t.GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            object target = m.IsStatic ? null : t.GetProperty("Instance").GetValue(null);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
        }

        [Fact]
        public void Run()
        {
            DatabaseFixture.Login("admin", "admin");
            var service = new ObnoLix.WebServices.UICommandService();
            Scanner scanner = RackEquipmentTests.AddScanner(service, RackEquipmentTests.AddRack(service).LocationID, 699);
            var sp = ((Scanner)service.GetEquipment(scanner.EquipID)).ScannerPorts.ToList();
            throw new Exception(string.Join(",", sp.Select(p => p.Type + ":" + p.PortNum)));
        }
    }
}
