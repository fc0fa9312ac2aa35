/*
 * Runs a background loop that, once a due time has passed, asks the central license service to
 * reissue the site license and passes the result to SiteLicenseManager. Init builds the service
 * client and starts the thread. Each run disables the schedule, executes, then re-enables it with
 * the next due time set SiteRetryPeriod hours ahead. The enabled flag is changed under a lock
 * object that the loop also holds while it checks and runs.
 */
using System;
using System.Linq;
using System.Threading;

namespace SiteLicenseServer
{
    public class CentralLicenseProxy
    {
        private CentralLicenseService.LicenseServiceClient m_service;
        private DateTime m_eventDate;
        private bool m_isEnabled;

        private static CentralLicenseProxy _instance;
        /// <summary>
        /// Created on first access; the private constructor leaves all setup to Init.
        /// </summary>
        public static CentralLicenseProxy Instance 
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CentralLicenseProxy();
                }
                return _instance;
            }
        }
        private Object m_lockObject = new Object();

        private CentralLicenseProxy()
        {
        }

        public void Init()
        {
            SiteLicenseManager.LicenseData data = SiteLicenseManager.Instance.GetLicenseData();
            if (data != null && !String.IsNullOrEmpty(data.OnlineUrl))
            {
                // Built only when OnlineUrl is non-empty; an OnlineUrl X gives the address
                // X/LicenseService.svc. Otherwise m_service stays null and Execute does nothing on
                // each run.
                m_service = new CentralLicenseService.LicenseServiceClient("CustomBinding_LicenseService", data.OnlineUrl + "/LicenseService.svc"); 
            }
            // A due time of now makes the first run happen on the loop's first pass.
            m_eventDate = DateTime.Now;
            m_isEnabled = true;
            Thread thread = new Thread(SchedulingThread);
            thread.Start();
        }

        internal void StartScheduler()
        {
            SiteLicenseManager.LicenseData data = SiteLicenseManager.Instance.GetLicenseData();
            // For example, a SiteRetryPeriod of 24 puts the next run 24 hours after this call.
            m_eventDate = DateTime.Now.AddHours(data.SiteRetryPeriod);
            // Monitor locks are reentrant, so this call from inside the loop's lock does not
            // block.
            lock (m_lockObject)
            {
                m_isEnabled = true;
            }
        }

        internal void StopScheduler()
        {
            lock (m_lockObject)
            {
                m_isEnabled = false;
            }
        }

        private void Execute()
        {
            string licenseRequest = SiteLicenseManager.Instance.GetLicenseRequest();
            SiteLicenseManager.LicenseData data = SiteLicenseManager.Instance.GetLicenseData();

            string newLicense = null;
            if (m_service != null)
            {
                String message = "";
                try
                {
                    newLicense = m_service.ReissueLicense(out message, licenseRequest);
                    SiteLicenseManager.Instance.UpdateOnlineStatus(true);
                }
                catch (Exception)
                {
                    // Any exception marks the site offline and leaves newLicense null, so nothing
                    // is installed.
                    SiteLicenseManager.Instance.UpdateOnlineStatus(false);
                }
                // The corruption text replaces the service's message only when SetNewLicense
                // rejects the returned license.
                if (newLicense != null && !SiteLicenseManager.Instance.SetNewLicense(newLicense))
                {
                    message = "The license arrived from the server is corrupted";
                }
                SiteLicenseManager.Instance.SetMessage(message);
            }
        }

        private void SchedulingThread()
        {
            // The loop ends once the flag is false here, for example after an outside
            // StopScheduler call.
            while (m_isEnabled)
            {
                lock (m_lockObject)
                {
                    if (m_isEnabled && m_eventDate <= DateTime.Now)
                    {
                        StopScheduler();
                        Execute();
                        StartScheduler();
                    }
                }
                // The due time is checked every ten seconds, so a run can start up to about ten
                // seconds late.
                Thread.Sleep(10000);
            }
        }
    }
}
