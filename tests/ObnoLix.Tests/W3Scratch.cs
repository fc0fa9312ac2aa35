using Xunit;
namespace ObnoLix.Tests
{
    [Collection("Database")]
    public class W3Scratch
    {
        [Fact]
        public void Run()
        {
            DatabaseFixture.Login("admin", "admin");
            System.Console.Error.WriteLine("SCRATCH START");
            ObnoLix.Security.UserManager.GetGroup(1);
        }
    }
}
