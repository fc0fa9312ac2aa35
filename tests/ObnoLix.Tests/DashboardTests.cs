using System.Linq;
using System.Threading;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // The dashboard feed. Its key comes with the site licence, which this server lacks (the central licence service
    // refuses), so sending stops at the licence gate: the dashboard server (stand-in on 127.0.0.1:8084) is not called.
    [Collection("Database")]
    public class DashboardTests
    {
        [Fact]
        public void FeedStopsAtTheLicenceGate()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Dashboard added = service.AddDashboardConfig(new Dashboard { Url = "http://127.0.0.1:8084", VirtualPath = "DashboardService.svc", UpdatePeriod = 1 });
            service.EnableDataCollection(true);
            Assert.True(service.GetDataCollectionState());

            service.SendDataToDashboard();
            // The send runs after the call returns. The sleep gives it time to reach the licence
            // gate before Authorized is read.
            Thread.Sleep(2000);
            Dashboard kept = service.GetDashboardConfigs().Single(d => d.Id == added.Id);
            // Authorized stays null because the dashboard was never asked.
            Assert.Null(kept.Authorized);

            service.EnableDataCollection(false);
            Assert.False(service.GetDataCollectionState());
            service.DeleteDashboardConfig(kept);
            // Empty holds only while no other test leaves a dashboard config behind.
            Assert.Empty(service.GetDashboardConfigs());
        }
    }
}
