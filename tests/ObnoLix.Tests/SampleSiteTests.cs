/*
 * Smoke-tests the separately hosted sample site. One test fetches its default page and looks for
 * the form element. The other drives SampleService through a WCF channel: it reads a seeded
 * customer, then adds, updates and deletes one of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using SilverlightClient.Web;
using Xunit;

namespace ObnoLix.Tests
{
    // The 003 sample site as the start command hosts it (nginx + fastcgi-mono-server4 on 127.0.0.1:8082).
    public class SampleSiteTests
    {
        /// <summary>
        /// Namespace "" and Name "SampleService" have to match the hosted contract; otherwise the
        /// messages this channel sends would not match the service's.
        /// </summary>
        [ServiceContract(Namespace = "", Name = "SampleService")]
        public interface ISampleService
        {
            [OperationContract] List<Customer> GetCustomers();
            [OperationContract] void AddCustomer(Customer customer);
            [OperationContract] void UpdateCustomer(int customerID, Customer customer);
            [OperationContract] void DeleteCustomer(Customer customer);
        }

        const string Site = "http://127.0.0.1:8082/";

        [Fact]
        public void DefaultPageIsServed()
        {
            string page = new WebClient().DownloadString(Site + "Default.aspx");
            Assert.Contains("id=\"form1\"", page);
        }

        [Fact]
        public void SampleServiceKeepsCustomers()
        {
            ISampleService service = new ChannelFactory<ISampleService>(new BasicHttpBinding(), Site + "SampleService.svc").CreateChannel();
            Assert.Contains(service.GetCustomers(), c => c.Name == "Jane Smith");
            // Customer 77 is added, has its Country changed, and is deleted by id alone, so the
            // site's list ends as it began.
            service.AddCustomer(new Customer { CustomerID = 77, Name = "Ann Lee", Country = "Canada" });
            service.UpdateCustomer(77, new Customer { CustomerID = 77, Name = "Ann Lee", Country = "USA" });
            Assert.Equal("USA", service.GetCustomers().Single(c => c.CustomerID == 77).Country);
            service.DeleteCustomer(new Customer { CustomerID = 77 });
            Assert.DoesNotContain(service.GetCustomers(), c => c.CustomerID == 77);
        }
    }
}
