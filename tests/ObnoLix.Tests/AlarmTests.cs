/*
 * Exercises alarm handling through UICommandService on the shared test database: ValidateLicense
 * raises a licensing alarm, which the tests then list, count, close, reopen and delete. Both tests
 * log in first and end by removing the alarms they made.
 */
using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Alarms that NotifyManager raises (here: the site licence server cannot be reached), handled by the UI.
    [Collection("Database")]
    public class AlarmTests
    {
        [Fact]
        public void RaisedAlarmIsClosedAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.ValidateLicense();
            NotifyManager.AlarmsData data = service.GetAlarms(0, 100);
            // First throws unless ValidateLicense raised a licensing alarm within the first 100
            // returned.
            Alarm alarm = data.Alarms.First(a => a.CategoryID == (int)AlarmsCategory.Licensing);
            // The page's Count carries the total number of alarms, so it must equal
            // GetAlarmsCount.
            Assert.Equal(service.GetAlarmsCount(), data.Count);

            // Closing must set a completion date, and reopening the same alarm object must clear
            // it again, so UpdateAlarm sets CompletionDate from Status.
            alarm.Status = (byte)AlarmStatus.Closed;
            Alarm closed = service.UpdateAlarm(alarm, 1);
            Assert.NotNull(closed.CompletionDate);
            alarm.Status = (byte)AlarmStatus.Open;
            Assert.Null(service.UpdateAlarm(alarm, 1).CompletionDate);

            service.DeleteAlarms(new List<AlarmId> { new AlarmId { Id = alarm.AlarmID } });
            Assert.DoesNotContain(service.GetAlarms(0, 100).Alarms, a => a.AlarmID == alarm.AlarmID);
        }

        [Fact]
        public void SameLicensingAlarmIsRaisedOncePerDay()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.ValidateLicense();
            int count = service.GetAlarmsCount();
            // A second ValidateLicense within the same run must add no alarm, so the count stays
            // as it was after the first call.
            service.ValidateLicense();
            Assert.Equal(count, service.GetAlarmsCount());
            // DeleteAllAlarms empties the alarm table for later tests in the collection.
            service.DeleteAllAlarms();
            Assert.Equal(0, service.GetAlarmsCount());
        }
    }
}
