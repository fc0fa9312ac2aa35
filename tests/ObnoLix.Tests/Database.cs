using System.Linq;
using System.Security.Principal;
using System.Threading;
using EntityResources;
using ObnoLix.Security;
using Xunit;

namespace ObnoLix.Tests
{
    // The tests' own database on the SQL Server stand-in that the start command runs, made anew for each test run
    // through the program's database administration (ConfigurationManager, Configuration.xml: ObnoLixTests).
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            // The EF resources must be registered before the first ObjectContext, as the site's
            // start method does.
            EntityResourceResolver.Register();
            // the site's virtual path, which the timed jobs' scheduler reads its web configuration by, as the web host sets it
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            ConfigurationManager config = ConfigurationManager.Instance;
            config.LoadConfiguration();
            // Deleting first makes every run start from a new database.
            if (config.GetDatabases().Any(db => db.Name == config.DbName))
                config.DeleteDatabase(config.DbName);
            config.CreateNewDatabase(config.DbName);
        }

        /// <summary>
        /// Logs the test's thread in as a user of the database, as the site's forms login does for a request.
        /// </summary>
        public static void Login(string userName, string password)
        {
            Assert.True(UserManager.ValidateUser(userName, password), "login refused");
            // A non-empty name makes a GenericIdentity authenticated. No roles are given.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(userName, "Forms"), new string[0]);
        }
    }

    /// <summary>
    /// Every class marked [Collection("Database")] shares this one fixture, and xUnit does not run
    /// those classes in parallel.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
