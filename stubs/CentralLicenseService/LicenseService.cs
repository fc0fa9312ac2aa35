// Stand-in for the maker's central licence service (contract "LicenseService", namespace http://zenmezo.com), which
// cannot be had. It serves the one operation the site licence server calls, ReissueLicense, and always refuses it:
// no licence is returned, and the message says why.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;

namespace CentralLicenseService
{
    [ServiceContract(Namespace = "http://zenmezo.com", Name = "LicenseService")]
    public interface ILicenseService
    {
        [OperationContract]
        string ReissueLicense(out string message, string licenseData);
    }

    public class LicenseService : ILicenseService
    {
        public string ReissueLicense(out string message, string licenseData)
        {
            XElement request = XElement.Parse(licenseData);
            message = string.Format("The licence of server '{0}' is not reissued: the central licence service refuses every request",
                (string)request.Element("ServerName"));
            return null;
        }

        // Serves the contract over basicHttpBinding at the address of the "Url" setting until the process is stopped.
        static void Main()
        {
            using (ServiceHost host = new ServiceHost(typeof(LicenseService)))
            {
                host.AddServiceEndpoint(typeof(ILicenseService), new BasicHttpBinding(), ConfigurationManager.AppSettings["Url"]);
                host.Open();
                Console.WriteLine("Central licence service stand-in at " + ConfigurationManager.AppSettings["Url"]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
