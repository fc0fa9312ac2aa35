/*
 * Checks logging through UICommandService: adding permission groups writes log records, which are
 * then paged, filtered by user and cleared in three ways. A separate test checks that the debug
 * log accepts text containing a lone brace.
 */
using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // The activity log that the managers write, read and cleared through UICommandService.
    [Collection("Database")]
    public class LogTests
    {
        [Fact]
        public void DebugLogTakesBracesWithoutArguments()
        {
            // Passes as long as WriteError returns without throwing on a message that contains a
            // brace but no format arguments.
            CommonServersLib.LogDebug.WriteError("Unexpected token { in report");
        }

        [Fact]
        public void LogRecordsAreReadAndCleared()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.AddPermissionGroup(new PermGroup { Name = "Log group 1" });
            service.AddPermissionGroup(new PermGroup { Name = "Log group 2" });
            LogsData logs = service.GetLogs(0, 100);
            // The first record of the page is taken as the newest, and it must be the one for the
            // second group.
            Log newest = logs.Logs.First();
            Assert.Contains("Log group 2", newest.Message);
            Assert.Equal(service.GetLogCount(), logs.Count);
            Assert.Contains(service.GetLogByUser(1), l => l.LogID == newest.LogID);
            // A nonzero first argument pages back from that record: only older records, with lower
            // IDs, come back.
            Assert.True(service.GetLogs(newest.LogID, 100).Logs.All(l => l.LogID < newest.LogID));

            service.ClearLogRecords(new List<LogId> { new LogId { Id = newest.LogID } });
            Assert.DoesNotContain(service.GetLogs(0, 100).Logs, l => l.LogID == newest.LogID);
            service.ClearLogByUser(1);
            Assert.Empty(service.GetLogByUser(1));
            // A new record is written before ClearLog, so a count of zero shows that ClearLog
            // removed something.
            service.AddPermissionGroup(new PermGroup { Name = "Log group 3" });
            service.ClearLog();
            Assert.Equal(0, service.GetLogCount());
        }
    }
}
