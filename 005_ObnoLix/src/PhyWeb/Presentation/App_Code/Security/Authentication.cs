/*
 * Guards service entry points: a call goes on only when the current principal exists and is
 * authenticated, and otherwise a SecurityException stops it.
 */
using System.Web;
using System.DirectoryServices;
using System.Security.Principal;
using System.Web.Security;
using System.Web.Configuration;

namespace ObnoLix.Security
{
    public enum PermGroupType { None, Admininstrators, ReadOnly }

    public static class Authentication
    {
        // the UI calls the service only after its forms login
        public static void CheckUserAuthentication()
        {
            // Within an ASP.NET request the request's user is checked; with no HttpContext, as on
            // a worker thread, the thread's principal is used.
            IPrincipal principal = HttpContext.Current != null ? HttpContext.Current.User : System.Threading.Thread.CurrentPrincipal;
            if (principal == null || !principal.Identity.IsAuthenticated)
            {
                throw new System.Security.SecurityException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.User_IsNotLoggedIn);
            }
        }
    }

}
