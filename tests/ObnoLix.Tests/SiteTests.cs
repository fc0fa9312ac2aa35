using System;
using System.Collections.Specialized;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using PropertiesHelper.Resources.Alarms;
using Xunit;

namespace ObnoLix.Tests
{
    // J01, J02: the main site as the start command hosts it (nginx + fastcgi-mono-server4 on 127.0.0.1:8080).
    public class SiteTests
    {
        [ServiceContract(Name = "UICommandService")]
        public interface IUICommandService
        {
            [OperationContract] bool Authenticate(string username, string password);
            [OperationContract] NotifyManager.AlarmsData GetAlarms(int fromAlarmId, int count);
            [OperationContract] void ClearLogByUser(int userId);
        }

        [ServiceContract(Name = "AuthenticationService", Namespace = "http://asp.net/ApplicationServices/v200")]
        public interface IAuthenticationService
        {
            [OperationContract] bool Login(string username, string password, string customCredential, bool isPersistent);
        }

        const string Site = "http://127.0.0.1:8080/";

        static T Open<T>(string service)
        {
            var binding = new BasicHttpBinding { AllowCookies = true, MaxReceivedMessageSize = 1 << 26 };
            return new ChannelFactory<T>(binding, Site + service).CreateChannel();
        }

        [Fact]
        public void ApplicationStartRaisesServerUp()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            Assert.True(service.Authenticate("admin", "admin"));
            Assert.Contains(service.GetAlarms(0, 0).Alarms,
                a => a.Message == AlarmsResources.Alarm_ServerUp && a.Date > DateTime.Now.AddMinutes(-10));
        }

        [Fact]
        public void AuthenticateIssuesTheFormsCookie()
        {
            IUICommandService service = Open<IUICommandService>("UICommandService.svc");
            Assert.False(service.Authenticate("admin", "wrong"));
            Assert.ThrowsAny<FaultException>(() => service.ClearLogByUser(-1));
            Assert.True(service.Authenticate("admin", "admin"));
            service.ClearLogByUser(-1);
        }

        [Fact]
        public void AuthenticationServiceChecksTheDatabaseUsers()
        {
            IAuthenticationService service = Open<IAuthenticationService>("AuthenticationService.svc");
            Assert.False(service.Login("admin", "wrong", null, false));
            Assert.True(service.Login("admin", "admin", null, false));
        }

        [Fact]
        public void IndexPageRefusesAWrongLogin()
        {
            var web = new WebClient();
            string page = web.DownloadString(Site + "Index.aspx");
            var form = new NameValueCollection { { "UserText", "admin" }, { "PassText", "wrong" }, { "SubmitBtn", "Login" } };
            foreach (Match field in Regex.Matches(page, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                form.Add(field.Groups[1].Value, field.Groups[2].Value);
            Assert.Contains("Wrong User\\Pass", Encoding.UTF8.GetString(web.UploadValues(Site + "Index.aspx", form)));
        }
    }
}
