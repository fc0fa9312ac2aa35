/*
 * Initializes the central licence proxy when the web application starts, and stops its scheduler
 * when the application ends.
 */
using System;
using System.Web;

namespace SiteLicenseServer
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            CentralLicenseProxy.Instance.Init();
        }

        protected void Application_End(object sender, EventArgs e)
        {
            CentralLicenseProxy.Instance.StopScheduler();
        }
    }
}
