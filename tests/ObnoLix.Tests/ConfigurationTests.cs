/*
 * Tests server administration through UICommandService: creating, switching, converting and
 * deleting databases, writing server settings and the culture, and backing up, scheduling and
 * clearing data history. Each test puts back what it changes, such as the active database name and
 * the settings, so later tests in the shared collection see the first configuration.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace ObnoLix.Tests
{
    // Server configuration and databases; backup, schedules and data history, as UICommandService hands them out.
    [Collection("Database")]
    public class ConfigurationTests
    {
        [Fact]
        public void DatabasesAreCreatedListedAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            WebServices.UICommandService service = new WebServices.UICommandService();
            // The active database name is read first so the finally block can switch back to it.
            string db = service.GetConfiguration().DbName;
            Assert.Equal(ConfigurationManager.Instance.DbName, db);
            service.CreateDatabase("ObnoLixSecond");
            Assert.Contains(service.GetDatabases(), d => d.Name == "ObnoLixSecond" && d.Version == "4.27.6");
            // After the switch, later calls such as AddPermissionGroup work in the second
            // database, and the finally restores the first one even if an assert fails.
            service.UpdateDatabaseName("ObnoLixSecond");
            try
            {
                Assert.Equal("ObnoLixSecond", service.GetConfiguration().DbName);
                service.AddPermissionGroup(new PermGroup { Name = "Second only" });
            }
            finally
            {
                service.UpdateDatabaseName(db);
            }
            // The group added while switched must be missing from the first database, which shows
            // that the switch changed where writes go.
            Assert.DoesNotContain(service.GetAllGroups(), g => g.Name == "Second only");
            service.DeleteDatabase("ObnoLixSecond");
            Assert.DoesNotContain(service.GetDatabases(), d => d.Name == "ObnoLixSecond");
        }

        [Fact]
        public void OnlyDatabasesOfThisVersionAreConverted()
        {
            DatabaseFixture.Login("admin", "admin");
            WebServices.UICommandService service = new WebServices.UICommandService();
            // Converting the current database must succeed and report the same version that new
            // databases get.
            Assert.Equal("4.27.6", service.ConvertDatabase(service.GetConfiguration().DbName).Version);
            service.CreateDatabase("ObnoLixOld");
            // Opens the new database directly by putting its name in place of the active name in
            // the connection string, then writes an older DBVersion into its General table.
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString.Replace(
                service.GetConfiguration().DbName, "ObnoLixOld")))
            {
                connection.Open();
                new SqlCommand("UPDATE General SET DBVersion = '4.20.0'", connection).ExecuteNonQuery();
            }
            // ConvertDatabase must refuse that database with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => service.ConvertDatabase("ObnoLixOld"));
            service.DeleteDatabase("ObnoLixOld");
        }

        [Fact]
        public void SettingsAndCultureAreWritten()
        {
            DatabaseFixture.Login("admin", "admin");
            WebServices.UICommandService service = new WebServices.UICommandService();
            // The old values are kept so every setting is written back before the single assert
            // runs, and a failure still leaves the configuration restored.
            Configuration old = service.GetConfiguration();
            string culture = service.GetCurrentCulture();
            service.UpdateServerName("Lab");
            service.UpdateServerWanName("lab.example.org");
            service.UpdateSiteLicenseIp("127.0.0.1:9081");
            service.ChangeCulture("de-DE");
            Configuration changed = service.GetConfiguration();
            string changedCulture = service.GetCurrentCulture();
            service.UpdateServerName(old.ServerName);
            service.UpdateServerWanName(old.ServerWanName);
            service.UpdateSiteLicenseIp(old.SiteLicenseIp);
            service.ChangeCulture(culture);
            Assert.Equal(new[] { "Lab", "lab.example.org", "127.0.0.1:9081", "de-DE" },
                new[] { changed.ServerName, changed.ServerWanName, changed.SiteLicenseIp, changedCulture });
        }

        [Fact]
        public void DatabaseIsBackedUpScheduledAndHistoryCleared()
        {
            WebServices.UICommandService service = new WebServices.UICommandService();
            // A principal with an empty, unauthenticated identity makes BackupDatabase throw a
            // SecurityException before any login.
            System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(""), new string[0]);
            Assert.Throws<System.Security.SecurityException>(() => service.BackupDatabase());
            DatabaseFixture.Login("admin", "admin");
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Backup");
            Directory.CreateDirectory(folder);
            // Empties the Backup folder so the check below counts only the file this backup
            // writes.
            Array.ForEach(Directory.GetFiles(folder), File.Delete);
            service.BackupDatabase();
            // Exactly one .BAK file must exist, named after the database followed by an underscore
            // and a suffix.
            Assert.Single(Directory.GetFiles(folder, ConfigurationManager.Instance.DbName + "_*.BAK"));

            // The asserts below read the second argument as Frequency and the last as Hour, so the
            // cleanup call must store Daily, 2 and 4.
            service.UpdateScheduleBackup(SchedulingType.Weekly, 1, 0, DayOfWeek.Monday, 0, 3);
            service.UpdateCleanupSchedule(SchedulingType.Daily, 2, 0, DayOfWeek.Sunday, 0, 4);
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // CollectHistoryData fills DataHistory through the entity context, which gives
                // ClearDataHistory something to remove.
                wrapper.Context.CollectHistoryData(1, 0);
                Assert.NotEmpty(wrapper.Context.DataHistory);
                // The backup schedule and the cleanup schedule are separate ScheduledBackup rows,
                // told apart by JobName.
                ScheduledBackup backup = wrapper.Context.ScheduledBackup.First(s => s.JobName == "Backup");
                ScheduledBackup cleanup = wrapper.Context.ScheduledBackup.First(s => s.JobName == "ChangeCleanup");
                Assert.Equal(new[] { (int)SchedulingType.Weekly, (int)DayOfWeek.Monday, 3 }, new[] { backup.Type, backup.DayOfWeek.Value, backup.Hour });
                Assert.Equal(new[] { (int)SchedulingType.Daily, 2, 4 }, new[] { cleanup.Type, cleanup.Frequency, cleanup.Hour });
            }
            service.ClearDataHistory();
            // A new wrapper reads DataHistory again after the clear.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                Assert.Empty(wrapper.Context.DataHistory);
            }
        }
    }
}
