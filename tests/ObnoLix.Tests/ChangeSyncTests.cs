/*
 * Records two location inserts, then has KeepAlive return them to monitored objects, one watching
 * the whole Location table and one watching the site's children. It also checks that KeepAlive
 * returns null for a client time a minute behind and for a table stamp a minute ahead.
 */
using System;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // The client's change sync: KeepAlive hands back what other operations recorded (ChangeMonitor, GetChanges);
    // the actions the user's group allows.
    [Collection("Database")]
    public class ChangeSyncTests
    {
        [Fact]
        public void KeepAliveReturnsRecordedChanges()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Assert.Contains("All", service.GetAllowedActions());
            // The stamp is taken a second before the inserts so both new locations come after it,
            // and it uses UTC like the monitors' stamps.
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            Location site = service.AddLocation(new Location { Name = "Synced", Type = (int)LocationType.Site });
            Location building = service.AddLocation(new Location { Name = "B", Type = (int)LocationType.Building, ParentID = site.LocationID });
            // Monitors every Location with PreloadChanges set, while the second monitor watches
            // only the children of the new site.
            MonitoredObject table = new MonitoredObject { EntityTypeName = "Location", ObjectsToMonitor = MonitoringType.Table,
                TimeStamp = since, PreloadChanges = true };
            MonitoredObject children = new MonitoredObject { EntityTypeName = "Location", ID = site.LocationID,
                ObjectsToMonitor = MonitoringType.Children, TimeStamp = since };

            Change[] changes = service.KeepAlive(DateTime.Now, new[] { table, children }).ToArray();
            Change inserted = changes.First(c => c.EntityID == site.LocationID && c.Status == (int)ChangeStatus.Insert);
            // RelatedObject holds the inserted Location itself, so the cast reads its name back.
            Assert.Equal("Synced", ((Location)inserted.RelatedObject).Name);
            Assert.Contains(changes, c => c.EntityID == building.LocationID && c.ParentID == site.LocationID);

            // The older client time must give null rather than an empty list; the next step moves
            // the table stamp past every recorded change.
            Assert.Null(service.KeepAlive(DateTime.Now.AddMinutes(-1), new[] { table }));
            table.TimeStamp = DateTime.UtcNow.AddMinutes(1);
            Assert.Null(service.KeepAlive(DateTime.Now, new[] { table }));
        }
    }
}
