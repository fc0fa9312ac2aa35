/*
 * Checks the catalogue of supported assets and the port connection map without logging in: panels
 * and outlets are listed and scanners are not.
 */
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // The catalogue of assets and port connections that the server supports.
    [Collection("Database")]
    public class AssetsTests
    {
        [Fact]
        public void OfflineServerSupportsPanelsButNoScanners()
        {
            UICommandService service = new UICommandService();
            var assets = service.GetSupportedAssets();
            Assert.Contains(assets, a => a.EqType == EquipmentType.SmartPanel);
            Assert.Contains(assets, a => a.LocType == LocationType.Outlet);
            Assert.DoesNotContain(assets, a => a.EqType == EquipmentType.Scanner);
            var connections = service.GetSupportedConnections();
            // Takes the front side of an interconnect passive panel from the map's keys; that
            // key's value lists the ports it may join, and one of them must be a switch port.
            var passiveFront = connections.Keys.First(p => p.Asset.EqType == EquipmentType.PassivePanel
                && p.Asset.ConnectType == ConnectType.InterConnect && p.Side == Port.Side.Front);
            Assert.Contains(connections[passiveFront], p => p.Asset.EqType == EquipmentType.Switch);
        }
    }
}
