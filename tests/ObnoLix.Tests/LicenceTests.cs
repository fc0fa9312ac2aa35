/*
 * Exercises the site licence server three ways: through its WCF LicenseService with a generated
 * client, through its LicenseView page by posting the ASP.NET form back over HTTP, and from the
 * main server's side through UICommandService. Post rebuilds each form post from a page's hidden
 * fields, so the page accepts it as a postback. The central licence service is called through a
 * plain ChannelFactory channel, with the licence request text that the site page produced.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.ServiceModel;
using System.Text.RegularExpressions;
using ObnoLix.SiteLicenseService;
using ObnoLix.Utility;
using Xunit;

namespace ObnoLix.Tests
{
    // The site licence server (004) as the start command hosts it (SiteLicenseIP, 127.0.0.1:8081) and the
    // central licence service's stand-in (127.0.0.1:8083). No licence is made: every check refuses, and the tests follow
    // what the program does then.
    [Collection("Database")]
    public class LicenceTests
    {
        /// <summary>
        /// The site address is read once from configuration and ends with a slash, so paths can be
        /// appended.
        /// </summary>
        static readonly string Site = "http://" + ConfigWrapper.Instance.Read(ConfigWrapper.SITE_IP) + "/";
        const string Central = "http://127.0.0.1:8083/LicenseService.svc";
        /// <summary>
        /// A licence file whose data the site server must reject; both the WCF test and the page
        /// test use it.
        /// </summary>
        const string CorruptedLicence = "<SiteLicense><ValidTo>2030-01-01</ValidTo><LicenseData>AQAAAA==</LicenseData></SiteLicense>";

        [Fact]
        public void SiteServerGrantsNothingWithoutLicence()
        {
            LicenseServiceClient client = new LicenseServiceClient(new BasicHttpBinding(), new EndpointAddress(Site + "LicenseService.svc"));
            // One scanner, number 7, with a single CC port numbered 1.
            Dictionary<int, SiteLicenseManagerPort[]> scanners = new Dictionary<int, SiteLicenseManagerPort[]>
                { { 7, new[] { new SiteLicenseManagerPort { Num = 1, Type = SiteLicenseService.ScannerPortType.CC } } } };
            Assert.Equal(LicenseResponseResult.NAckNoLicense, client.Validate("w7", "4.27.6", scanners, null).Result);
            SiteLicenseManagerAuthorizedPanel panel = new SiteLicenseManagerAuthorizedPanel { PanelType = SiteLicenseService.ScannerPortType.PP, NumOfPorts = 24 };
            Assert.Equal(LicenseResponseResult.NAckNoLicense, client.AddOfflinePanel("w7", "4.27.6", panel).Result);
            // Without a licence, every grant is refused and the corrupted file is not accepted.
            Assert.False(client.SetNewLicense(CorruptedLicence));
            // The remove calls give no result; the test needs only that each returns without a
            // fault.
            client.RemoveScannerPort("w7", 7, SiteLicenseService.ScannerPortType.CC, 1);
            client.RemoveScanner(7);
            client.RemoveOfflinePanelsOfServer("w7");
            client.RemoveServer("w7");
        }

        [Fact]
        public void FailedOpenOfLicenceStoreLeavesItUsable()
        {
            Assert.ThrowsAny<Exception>(() => new SiteLicenseServer.DataContext());
            // A second open runs on another task, with Record.Exception swallowing whatever it
            // throws, so the wait only measures whether the open returns. Five seconds without a
            // return means the first failure left the store locked.
            System.Threading.Tasks.Task other = System.Threading.Tasks.Task.Run(() => Record.Exception(() => new SiteLicenseServer.DataContext()));
            Assert.True(other.Wait(5000), "the licence store stays locked after a failed open");
        }

        [Fact]
        public void LicenceViewShowsNoLicenceAndRefusesCorruptedFile()
        {
            HttpClient http = new HttpClient();
            string page = http.GetStringAsync(Site).Result;
            Assert.Contains("No license set", page);
            // Pressing btnRequest gives the licence request as a file download named License.req.
            HttpResponseMessage request = Post(http, page, "btnRequest", null);
            Assert.Equal("License.req", request.Content.Headers.ContentDisposition.FileName);
            Assert.Contains("<ChannelsInfo>", request.Content.ReadAsStringAsync().Result);
            // The corrupted licence is posted with the hidden fields of the first page, since the
            // request reply was a file and not a page.
            page = Post(http, page, "btnSet", CorruptedLicence).Content.ReadAsStringAsync().Result;
            Assert.Contains("The license file is corrupted", page);
            Assert.DoesNotContain(">w7<", page);
        }

        [Fact]
        public void CentralServiceRefusesRenewal()
        {
            HttpClient http = new HttpClient();
            // The licence request from the site page is the input the central service is asked to
            // reissue from.
            string request = Post(http, http.GetStringAsync(Site).Result, "btnRequest", null).Content.ReadAsStringAsync().Result;
            SiteLicenseServer.CentralLicenseService.LicenseService central = new ChannelFactory<SiteLicenseServer.CentralLicenseService.LicenseService>(
                new BasicHttpBinding(), Central).CreateChannel();
            string message;
            // Refusal comes as a null licence with a message that names this machine.
            Assert.Null(central.ReissueLicense(out message, request));
            Assert.Contains(Environment.MachineName, message);
        }

        [Fact]
        public void ServerRunsOfflineWithoutSiteLicence()
        {
            DatabaseFixture.Login("admin", "admin");
            WebServices.UICommandService service = new WebServices.UICommandService();
            // The site server's address comes from the main server, so both agree on where it is.
            Assert.Contains("No license set", new HttpClient().GetStringAsync("http://" + service.GetSiteLicenseIp() + "/").Result);
            service.ValidateLicense();
            General general = service.GetGeneral();
            Assert.Equal(LicenseResponseResult.NAckNoLicense, general.SiteState);
            // Without a site licence, the server keeps a valid local state but is not in online
            // mode.
            Assert.Equal(LicenseLocalResult.Valid, general.LocalState);
            Assert.False(general.IsServerOnlineMode);
        }

        // Posts the LicenseView form back with the page's hidden fields, pressing the named button, with a licence file if given.
        static HttpResponseMessage Post(HttpClient http, string page, string button, string file)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // The pattern needs the attributes in type, name, id, value order: <input
            // type="hidden" name="__VIEWSTATE" id="__VIEWSTATE" value="x" /> gives a part named
            // __VIEWSTATE with value x. Hidden fields written in another order are not sent.
            foreach (Match field in Regex.Matches(page, "type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
            {
                form.Add(new StringContent(field.Groups[2].Value), field.Groups[1].Value);
            }
            // The pressed button is sent under its control name inside licenseView, for example
            // licenseView$btnSet, which is how the page tells which button fired.
            form.Add(new StringContent(button), "licenseView$" + button);
            if (file != null)
            {
                // The licence goes as a file part named License.lic under the file control's name.
                form.Add(new StringContent(file), "licenseView$licenceFilePath", "License.lic");
            }
            return http.PostAsync(Site + "Default.aspx", form).Result;
        }
    }
}
