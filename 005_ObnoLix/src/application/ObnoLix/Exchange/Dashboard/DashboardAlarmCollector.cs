/*
 * Sends newly collected dashboard alarms to every authorized dashboard server and marks those a
 * server acknowledges as sent. The single instance's Execute runs as a TimedJob override and also
 * when SendDataToDashboard queues it on the thread pool. Each run has the database collect alarms
 * since the previous run, reads every alarm still at status 0, offers that set to each authorized
 * dashboard in turn, and saves all status changes once at the end. Without a dashboard licence key
 * it does nothing, and any failure goes only to the debug log.
 */
using System;
using System.Linq;
using System.Threading;
using ObnoLix.SiteLicenseService;

namespace ObnoLix.Backup
{
    // Collects the alarms of the dashboard alarm dictionary and sends them to the dashboard servers
    class DashboardAlarmCollector : TimedJob
    {
        private const string DASHBOARD_ALARMS_JOB_NAME = "DashboardAlarms";
        private const int STATUS_NEW = 0;
        private const int STATUS_SENT = 2;

        public static int DEFAULT_FREQUENCY = 1;

        private static DashboardAlarmCollector m_Instanse = new DashboardAlarmCollector();
        public static DashboardAlarmCollector Instance
        {
            get { return m_Instanse; }
        }

        /// <summary>
        /// Passed to CollectDashboardAlarms as the start of the next collection window; it begins
        /// at the moment the singleton is created.
        /// </summary>
        private DateTime m_lastCollect = DateTime.Now;

        private DashboardAlarmCollector()
        {
            JobName = DASHBOARD_ALARMS_JOB_NAME;
        }

        public void SendDataToDashboard()
        {
            ThreadPool.QueueUserWorkItem(x => Execute());
        }

        protected override void Execute()
        {
            try
            {
                string key = LicensingManager.Instance.GetDashboardKey();
                if (String.IsNullOrEmpty(key))
                {
                    return;
                }
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;
                    // The time is taken before the collection call so the next window starts here;
                    // it advances only if CollectDashboardAlarms does not throw, even when no
                    // dashboard later receives anything.
                    DateTime now = DateTime.Now;
                    context.CollectDashboardAlarms(m_lastCollect);
                    m_lastCollect = now;

                    DashboardAlarm[] alarms = context.DashboardAlarms.Where(a => a.SendStatus == STATUS_NEW).ToArray();
                    if (alarms.Length == 0)
                    {
                        return;
                    }
                    foreach (Dashboard dashboard in context.Dashboards.Where(d => d.Authorized == true).ToList())
                    {
                        try
                        {
                            DashboardService.DashboardServiceClient client = DashboardManager.CreateClient(dashboard);
                            int[] received = client.AlarmUpdates(DashboardManager.ServerName, alarms);
                            client.Close();
                            // Only alarms whose Id the server returns are marked sent. For
                            // example, with alarms 1, 2 and 3 and a reply of [1, 3], alarm 2 stays
                            // at status 0 and is offered again on the next run. An alarm
                            // acknowledged by one dashboard is not resent later to a dashboard
                            // that failed in this run.
                            foreach (DashboardAlarm alarm in alarms.Where(a => received.Contains(a.Id)))
                            {
                                alarm.SendStatus = STATUS_SENT;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing dashboard is logged and skipped, and the loop goes on to
                            // the next one.
                            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                        }
                    }
                    // A single save covers the status changes from all dashboards.
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }
    }
}
