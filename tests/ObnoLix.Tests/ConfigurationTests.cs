using Xunit;

namespace ObnoLix.Tests
{
    // J19: server configuration and databases as UICommandService hands them out.
    [Collection("Database")]
    public class ConfigurationTests
    {
        [Fact]
        public void DatabasesAreCreatedListedAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            WebServices.UICommandService service = new WebServices.UICommandService();
            Assert.Equal("ObnoLixTests", service.GetConfiguration().DbName);
            service.CreateDatabase("ObnoLixSecond");
            Assert.Contains(service.GetDatabases(), db => db.Name == "ObnoLixSecond" && db.Version == "4.27.6");
            service.DeleteDatabase("ObnoLixSecond");
            Assert.DoesNotContain(service.GetDatabases(), db => db.Name == "ObnoLixSecond");
        }
    }
}
