/*
 * Configures SMTP through UICommandService and checks delivery against the local server on port
 * 2525, using port 1 as a server that cannot be reached. TestSmtpSend gives null on success and a
 * non-null result on failure, and a failure raises the General SMTP alarm. The job test invokes
 * SmtpManager's private Execute by reflection and reads the message files the server writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ObnoLix.Security;
using ObnoLix.WebServices;
using PropertiesHelper.Resources.Alarms;
using Xunit;

namespace ObnoLix.Tests
{
    // E-mail through the SMTP server that the start command runs on 127.0.0.1:2525 (it keeps each message in run/mail).
    [Collection("Database")]
    public class MailTests
    {
        private static SmtpConfig Server(int port)
        {
            // No account credentials are set; only the port changes between the reachable and
            // unreachable cases.
            return new SmtpConfig { ServerAddress = "127.0.0.1", SmtpPort = port, AccountUsername = "", AccountPassword = "", FromAddress = "obnolix@obnolix.local", FromDisplayName = "ObnoLix" };
        }

        [Fact]
        public void TestMailIsAcceptedByTheServer()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            User admin = service.GetUser("admin");
            // The admin is given an address, so the test message has a recipient.
            admin.Email = "admin@obnolix.local";
            service.UpdateUser(admin, null);
            service.UpdateSmtpConfig(Server(2525));
            Assert.Equal(2525, service.GetSmtpConfig().SmtpPort);
            Assert.Null(service.TestSmtpSend());

            // The daily schedule is stored and then read back by its type only.
            service.UpdateSmtpSchedule(SchedulingType.Daily, 1, 0, DayOfWeek.Sunday, 0, 6);
            Assert.Equal((int)SchedulingType.Daily, service.GetSmtpSchedule().Type);
        }

        // The Smtp job, run as the scheduler runs it when due, mails the new alarms of a group's categories to its members.
        [Fact]
        public void SmtpJobMailsNewAlarmsOfTheGroupsCategories()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            PermGroup group = new PermGroup { Name = "Mailed", Type = (int)PermGroupType.ReadOnly };
            group.UserGroupAlarms.Add(new UserGroupAlarm { CategoryId = (int)AlarmsCategory.General });
            group = service.AddPermissionGroup(group);
            User mailer = service.AddUser(new User { FirstName = "Mail", LastName = "Reader", Login = "mailer", Email = "mailer@obnolix.local", SendEmail = true, Active = true }, "pw", null);
            service.AddUserToGroup(mailer.UserID, group.GrpID);
            service.GetSmtpSchedule();
            // Sending to port 1 first raises the SMTP failure alarm in the General category, which
            // is the new alarm the job should mail. The config is then put back on 2525 so the job
            // can deliver.
            service.UpdateSmtpConfig(Server(1));
            service.TestSmtpSend();
            service.UpdateSmtpConfig(Server(2525));

            Type job = typeof(UICommandService).Assembly.GetType("ObnoLix.Managers.SmtpManager");
            // Execute is private, so it is invoked by reflection on the SmtpManager singleton, as
            // the scheduler would run it.
            job.GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(job.GetProperty("Instance").GetValue(null), null);
            // The mail directory is found four levels above the test binaries, in run/mail/new.
            string mailDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../run/mail/new");
            // At least one message must be addressed to the group member and carry the SMTP
            // failure text.
            Assert.Contains(Directory.GetFiles(mailDir).Select(File.ReadAllText), m => m.Contains("To: mailer@obnolix.local") && m.Contains(AlarmsResources.Alarm_SmtpFailure));
        }

        [Fact]
        public void UnreachableServerRaisesAnAlarm()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.UpdateSmtpConfig(Server(1));
            // Port 1 has no server listening, so the test send fails and gives a non-null result.
            Assert.NotNull(service.TestSmtpSend());
            Assert.Contains(service.GetAlarms(0, 100).Alarms, a => a.CategoryID == (int)AlarmsCategory.General && a.Message == AlarmsResources.Alarm_SmtpFailure);
        }
    }
}
