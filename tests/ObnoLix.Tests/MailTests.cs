using System;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // J23: e-mail through the SMTP server that the start command runs on 127.0.0.1:2525 (it keeps each message in run/mail).
    [Collection("Database")]
    public class MailTests
    {
        private static SmtpConfig Server(int port)
        {
            return new SmtpConfig { ServerAddress = "127.0.0.1", SmtpPort = port, AccountUsername = "", AccountPassword = "", FromAddress = "obnolix@obnolix.local", FromDisplayName = "ObnoLix" };
        }

        [Fact]
        public void TestMailIsAcceptedByTheServer()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            User admin = service.GetUser("admin");
            admin.Email = "admin@obnolix.local";
            service.UpdateUser(admin, null);
            service.UpdateSmtpConfig(Server(2525));
            Assert.Equal(2525, service.GetSmtpConfig().SmtpPort);
            Assert.Null(service.TestSmtpSend());

            service.UpdateSmtpSchedule(SchedulingType.Daily, 1, 0, DayOfWeek.Sunday, 0, 6);
            Assert.Equal((int)SchedulingType.Daily, service.GetSmtpSchedule().Type);
        }

        [Fact]
        public void UnreachableServerRaisesAnAlarm()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.UpdateSmtpConfig(Server(1));
            Assert.NotNull(service.TestSmtpSend());
            Assert.Contains(service.GetAlarms(0, 100).Alarms, a => a.CategoryID == (int)AlarmsCategory.General && a.Message.Contains("admin"));
        }
    }
}
