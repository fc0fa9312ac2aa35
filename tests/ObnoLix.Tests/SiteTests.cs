/*
 * Runs tests against the site already listening on loopback port 8080, using three kinds of
 * client: WCF channels for the two .svc services, built by Open; a SOAP client for the .asmx
 * scanner service; and plain HTTP form posts to the login page. Open gives every channel a
 * BasicHttpBinding with cookies allowed. Because of that, a successful Authenticate is remembered
 * by that channel alone, so each test that needs rights logs in on its own fresh channel before
 * making protected calls. No test shares a channel or any other state with another.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.Services.Protocols;
using PropertiesHelper.Resources.Alarms;
using Xunit;

namespace ObnoLix.Tests
{
    // The main site as the start command hosts it (nginx + fastcgi-mono-server4 on 127.0.0.1:8080).
    public class SiteTests
    {
        /// <summary>
        /// The contract Name, with the default namespace, forms the SOAP actions this channel
        /// sends, so it has to match the service's contract; only the operations the tests call are
        /// declared.
        /// </summary>
        [ServiceContract(Name = "UICommandService")]
        public interface IUICommandService
        {
            [OperationContract] bool Authenticate(string username, string password);
            [OperationContract] NotifyManager.AlarmsData GetAlarms(int fromAlarmId, int count);
            [OperationContract] void ClearLogByUser(int userId);
            [OperationContract] Location AddLocation(Location location);
            [OperationContract] List<Location> GetLocations(int locationParentId, int levels, bool asTree);
            /// <summary>
            /// Listing Location as a known type lets the serializer read a Change whose
            /// RelatedObject is a Location, which the change-sync test casts to.
            /// </summary>
            [OperationContract, ServiceKnownType(typeof(Location))]
            Change[] KeepAlive(DateTime requestTime, MonitoredObject[] monitoredObjects);
            [OperationContract] void DeleteLocation(int locationId);
            [OperationContract] DevicePort GetDevicePort(int portId);
            [OperationContract] DevicePort UpdateDevicePort(DevicePort port);
        }

        /// <summary>
        /// Name and Namespace must match the service's contract for the Login action to reach it.
        /// </summary>
        [ServiceContract(Name = "AuthenticationService", Namespace = "http://asp.net/ApplicationServices/v200")]
        public interface IAuthenticationService
        {
            [OperationContract] bool Login(string username, string password, string customCredential, bool isPersistent);
        }

        /// <summary>
        /// The binding namespace and the SoapDocumentMethod action below must match the asmx
        /// service, or the call fails.
        /// </summary>
        [WebServiceBinding(Namespace = "http://localhost/ScannerWebService")]
        public class ScannerClient : SoapHttpClientProtocol
        {
            [SoapDocumentMethod("http://localhost/ScannerWebService/GetServerZone")]
            public ScannerService.webTIME_ZONE_INFORMATION GetServerZone()
            {
                // Invoke returns the method's results as an object array with the return value
                // first.
                return (ScannerService.webTIME_ZONE_INFORMATION)Invoke("GetServerZone", new object[0])[0];
            }
        }

        /// <summary>
        /// Base address of the site; each test appends the service or page path.
        /// </summary>
        const string Site = "http://127.0.0.1:8080/";

        static T Open<T>(string service)
        {
            // 1 << 26 is 67,108,864 bytes, well above the binding's 65,536-byte default, so larger
            // replies such as location lists don't fault the call.
            var binding = new BasicHttpBinding { AllowCookies = true, MaxReceivedMessageSize = 1 << 26 };
            var factory = new ChannelFactory<T>(binding, Site + service);
            // The known-type behavior is added to each operation before CreateChannel, while the
            // factory's description can still be changed.
            foreach (OperationDescription operation in factory.Endpoint.Contract.Operations)
                operation.Behaviors.Add(new WebExtensions.OperationKnownTypes(operation));
            return factory.CreateChannel();
        }

        // The site keeps its Configuration.xml (SysDown) across starts, and a start within a minute of the stop raises
        // no alarm: the ServerUp may be an earlier start's.
        [Fact]
        public void ApplicationStartRaisesServerUp()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            Assert.True(service.Authenticate("admin", "admin"));
            Assert.Contains(service.GetAlarms(0, 0).Alarms, a => a.Message == AlarmsResources.Alarm_ServerUp);
        }

        [Fact]
        public void AuthenticateIssuesTheFormsCookie()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            // A failed login leaves the channel without a cookie, so the protected call after it
            // must fault; after the right login the same call on the same channel goes through.
            Assert.False(service.Authenticate("admin", "wrong"));
            Assert.ThrowsAny<FaultException>(() => service.ClearLogByUser(-1));
            Assert.True(service.Authenticate("admin", "admin"));
            service.ClearLogByUser(-1);
        }

        // Change sync and locations over SOAP: an operation that the service declares internal, and the changes' entities, which only the
        // operation's known types name.
        [Fact]
        public void LocationTreeAndChangesCrossTheWire()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            Assert.True(service.Authenticate("admin", "admin"));
            // One second back, so the locations added next are certain to be newer than this
            // timestamp.
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            Location site = service.AddLocation(new Location { Name = "Wired", Type = (int)LocationType.Site });
            Location building = service.AddLocation(new Location { Name = "B", Type = (int)LocationType.Building, ParentID = site.LocationID });
            Assert.Contains(service.GetLocations(site.LocationID, 2, false), l => l.LocationID == building.LocationID);
            // Asks for table-level Location changes since the timestamp, with PreloadChanges set;
            // the cast below expects RelatedObject to carry the Location itself.
            Change[] changes = service.KeepAlive(DateTime.Now, new[] { new MonitoredObject { EntityTypeName = "Location",
                ObjectsToMonitor = MonitoringType.Table, TimeStamp = since, PreloadChanges = true } });
            Assert.Equal("Wired", ((Location)changes.First(c => c.EntityID == site.LocationID).RelatedObject).Name);
            // The site is deleted so later runs don't find it.
            service.DeleteLocation(site.LocationID);
        }

        // Port edits as the UI does them: a device port read, renamed and written back, twice.
        [Fact]
        public void DevicePortIsRenamedTwice()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            Assert.True(service.Authenticate("admin", "admin"));
            Device device = new Device { Name = "PC", Type = (int)LocationType.Device };
            // One port is added before the device is stored, so the returned device must carry
            // exactly one port (Single throws otherwise).
            device.Ports.Add(DevicePort.CreateDevicePort(0, 0, 0, 1, 0, true));
            int portId = service.AddLocation(device).Ports.Single().PortId;
            // Two rounds, so the second write goes to a port that has already been updated once.
            foreach (string name in new[] { "pc-1", "pc-2" })
            {
                // The port is read again each round, so the update sends its current stored state.
                DevicePort port = service.GetDevicePort(portId);
                port.MachineName = name;
                service.UpdateDevicePort(port);
                Assert.Equal(name, service.GetDevicePort(portId).MachineName);
            }
        }

        [Fact]
        public void AuthenticationServiceChecksTheDatabaseUsers()
        {
            IAuthenticationService service = Open<IAuthenticationService>("AuthenticationService.svc");
            Assert.False(service.Login("admin", "wrong", null, false));
            Assert.True(service.Login("admin", "admin", null, false));
        }

        // A scanner's time sync reads the machine's zone (kernel32's GetTimeZoneInformation).
        [Fact]
        public void ScannerServiceAnswersTheServerZone()
        {
            ScannerService.webTIME_ZONE_INFORMATION zone = new ScannerClient { Url = Site + "ScannerService.asmx" }.GetServerZone();
            // A Windows TIME_ZONE_INFORMATION Bias is minutes to add to local time to get UTC, so
            // it is the negated offset: UTC+2 gives -120.
            Assert.Equal(-(int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes, zone.Bias);
            Assert.NotEmpty(zone.StandardName);
        }

        // A right login goes on to the page that hosts the Silverlight client (a missing page would throw here).
        [Fact]
        public void IndexPageChecksTheLogin()
        {
            var web = new WebClient();
            string page = web.DownloadString(Site + "Index.aspx");
            var form = new NameValueCollection { { "UserText", "admin" }, { "PassText", "wrong" }, { "SubmitBtn", "Login" } };
            // The regex picks up hidden inputs whose names start with two underscores, with
            // attributes in the order name, id, value, and copies them into the form so the
            // postback is accepted.
            foreach (Match field in Regex.Matches(page, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                form.Add(field.Groups[1].Value, field.Groups[2].Value);
            // In the C# literal "\\" is one backslash, so the page text sought is "Wrong
            // User\Pass".
            Assert.Contains("Wrong User\\Pass", Encoding.UTF8.GetString(web.UploadValues(Site + "Index.aspx", form)));
            // The same form, with its hidden fields, is posted again with the second set of
            // credentials.
            form["UserText"] = "USER_PLACEHOLDER";
            form["PassText"] = "PASSWORD_PLACEHOLDER";
            // The reply must hold the Silverlight object's MIME type, i.e. the client-hosting
            // page.
            Assert.Contains("application/x-silverlight-2", Encoding.UTF8.GetString(web.UploadValues(Site + "Index.aspx", form)));
        }
    }
}
