// Stand-in for System.Web.ApplicationServices.AuthenticationService and AuthenticatingEventArgs of System.Web.Extensions,
// which Mono lacks: the ASP.NET AJAX authentication service (the site hosts it as AuthenticationService.svc).
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Security;

namespace System.Web.ApplicationServices
{
    public class AuthenticatingEventArgs : EventArgs
    {
        internal AuthenticatingEventArgs(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        public bool Authenticated { get; set; }
        public bool AuthenticationIsComplete { get; set; }
    }

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required),
        ServiceContract(Namespace = "http://asp.net/ApplicationServices/v200")]
    public class AuthenticationService
    {
        public static event EventHandler<AuthenticatingEventArgs> Authenticating;

        /// <summary>
        /// Lets the Authenticating handlers check the credentials (else the membership provider) and issues the forms
        /// cookie when they pass.
        /// </summary>
        [OperationContract]
        public bool Login(string username, string password, string customCredential, bool isPersistent)
        {
            var e = new AuthenticatingEventArgs(username, password);
            EventHandler<AuthenticatingEventArgs> handler = Authenticating;
            if (handler != null)
            {
                handler(this, e);
            }
            bool authenticated = e.AuthenticationIsComplete ? e.Authenticated : Membership.ValidateUser(username, password);
            if (authenticated)
            {
                FormsAuthentication.SetAuthCookie(username, isPersistent);
            }
            return authenticated;
        }
    }
}
