/*
 * Hosts the web application's lifetime: on start it loads configuration, starts the background
 * schedulers and decides from the last recorded shutdown time whether to enable alarms and raise
 * server-down and server-up alarms. On end it stops those schedulers and writes the shutdown time
 * under the "SysDown" key, which the next start reads back. The start time and the alarm flag are
 * static state shared by all requests, and the flag is guarded by a lock.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.ApplicationServices;
using System.Web.Security;
using System.Web.SessionState;
using CommonServersLib;
using ObnoLix;
using ObnoLix.Managers;
using ObnoLix.Security;
using ObnoLix.SiteLicenseService;
using ObnoLix.Utility;
using PropertiesHelper;
using PropertiesHelper.Resources.Alarms;

namespace ObnoLix
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// Seconds between the recorded shutdown and the next start below which alarms stay
        /// disabled.
        /// </summary>
        public const int COMM_FAIL = 60;
        /// <summary>
        /// Lock object taken by both AllowAlarms accessors around m_allowAlarms.
        /// </summary>
        private static object m_allowAlarmsLocker = new object();

        /// <summary>
        /// Set once per application start, in local time.
        /// </summary>
        private static DateTime m_upTime;
        public static DateTime UpTime
        {
            get { return Global.m_upTime; }
        }

        private static bool m_allowAlarms = false;
        public static bool AllowAlarms
        {
            get
            {
                object syncLock = Global.m_allowAlarmsLocker;
                bool lockTaken = false;
                try
                {
                    // Entering with the lockTaken flag lets the finally block release the lock
                    // only if it was actually acquired.
                    Monitor.Enter(syncLock = Global.m_allowAlarmsLocker, ref lockTaken);
                    return Global.m_allowAlarms;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(syncLock);
                }
            }
            set
            {
                object syncLock = Global.m_allowAlarmsLocker;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(syncLock = Global.m_allowAlarmsLocker, ref lockTaken);
                    Global.m_allowAlarms = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(syncLock);
                }
            }
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            // Credentials from the authentication service are checked by UserManager.ValidateUser
            // instead of the default membership check.
            AuthenticationService.Authenticating += new EventHandler<AuthenticatingEventArgs>(AuthenticationService_Authenticating);

            Global.m_upTime = DateTime.Now;

            LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, DateTime.Now.ToString() + " Application_Start");

            // Configuration is loaded before any scheduler or timer below is started.
            ConfigurationManager.Instance.LoadConfiguration();
            CleanupManager.Instance.StartScheduler(false);
            BackupManager.Instance.StartScheduler(false);
            DiscoveryManager.Instance.StartScheduler(false);
            SwitchDiscoveryManager.Instance.StartScheduler(false);
            ObnoLix.Discovery.SnmpAgentManager.Instance.Init();
            ReportGenerationManager.StartAllScheduling();

            // The returned work order is discarded.
            WorkOrdersManager.Instance.GetWorkOrder(0);
            LicensingManager.Instance.StartTimer();
            ObnoLix.Managers.SmtpManager.Instance.StartScheduler(false);
            UserSynchronizationManager.Instance.StartScheduler(false);
            // HistoryCollector is the only scheduler started with true.
            HistoryCollector.Instance.StartScheduler(true);
            ObnoLix.Backup.DashboardAlarmCollector.Instance.StartScheduler(false);

            // An empty or unparseable value leaves sysDown at DateTime.MinValue, so the gap below
            // becomes very large.
            string sSysDown = ConfigWrapper.Instance.Read("SysDown");
            DateTime sysDown = DateTime.MinValue;
            if (sSysDown != "")
            {
                try
                {
                    sysDown = Convert.ToDateTime(sSysDown);
                }
                catch { }
            }

            // Example: shutdown recorded at 12:00:00 and start at 12:00:30 gives 30 < 60, so
            // alarms stay off and neither alarm is raised. A shutdown time later than the start
            // also gives a value below 60.
            if ((Global.UpTime - sysDown).TotalSeconds < COMM_FAIL)
            {
                // Writes the field directly instead of going through the locked property.
                Global.m_allowAlarms = false;
            }
            else
            {
                Global.m_allowAlarms = true;

                // The server-down alarm is dated with the recorded shutdown time, so it is raised
                // only when a time was read.
                if (sysDown != DateTime.MinValue)
                {
                    NotifyManager.Instance.RaiseGeneralAlarm(AlarmsResources.Alarm_ServerDown, sysDown, null, null);
                }

                NotifyManager.Instance.RaiseGeneralAlarm(AlarmsResources.Alarm_ServerUp, Global.UpTime, null, null);
            }
        }

        private void AuthenticationService_Authenticating(object sender, AuthenticatingEventArgs e)
        {
            e.Authenticated = UserManager.ValidateUser(e.UserName, e.Password);
            // Marking authentication complete makes the service use the result set above.
            e.AuthenticationIsComplete = true;
        }
        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // Runs on every request so each request thread gets the configured culture.
            ConfigurationManager.Instance.SetCulture(Thread.CurrentThread);
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {
            LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, DateTime.Now.ToString() + " Application_End");
            DiscoveryManager.Instance.StopScheduler();
            // DiscoveryManager is the only manager that is also closed after its scheduler stops.
            DiscoveryManager.Instance.Close();
            SwitchDiscoveryManager.Instance.StopScheduler();
            CleanupManager.Instance.StopScheduler();
            BackupManager.Instance.StopScheduler();
            ReportGenerationManager.StopAllScheduling();
            ObnoLix.Managers.SmtpManager.Instance.StopScheduler();
            UserSynchronizationManager.Instance.StopScheduler();
            HistoryCollector.Instance.StopScheduler();
            ObnoLix.Backup.DashboardAlarmCollector.Instance.StopScheduler();

            LicensingManager.Instance.StopTimer();
            // Written with the current culture's format and read back by Convert.ToDateTime in
            // Application_Start.
            ConfigWrapper.Instance.Write("SysDown", DateTime.Now.ToString());
        }
    }
}
