/*
 * Singleton that drives every registered timed job from one timer firing every second. Each tick
 * first lifts the startup alarm block once more than a minute has passed since uptime. It then
 * checks scanners, then calls each job added through AddJob. The constructor also sets the current
 * thread's culture from the web application's globalization section.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using ObnoLix.Managers;
using System.Web;
using System.Web.Configuration;
using System.Threading;



namespace ObnoLix
{
    class ScheduledEventManager : IDisposable
    {
        private static ScheduledEventManager m_Instanse = new ScheduledEventManager();
        public static ScheduledEventManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        private System.Timers.Timer m_schedulingTimer;


        /// <summary>
        /// Jobs are visited in the order they were added.
        /// </summary>
        List<TimedJob> m_timedJobs;

		private ScheduledEventManager()
		{
			m_timedJobs = new List<TimedJob>();

			m_schedulingTimer = new System.Timers.Timer();
			m_schedulingTimer.Elapsed += new ElapsedEventHandler(ScheduledActionHandler);
			// The interval is in milliseconds, and AutoReset makes the handler repeat every second
			// until Dispose turns it off.
			m_schedulingTimer.Interval = 1000;
			m_schedulingTimer.AutoReset = true;
			m_schedulingTimer.Enabled = true;


			WebConfigurationManager.OpenWebConfiguration("~");
			var webSection = WebConfigurationManager.GetWebApplicationSection("system.web/globalization") as
							 GlobalizationSection;
			// This sets the culture only for the thread that runs this constructor.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(webSection.Culture);
		}

        #region IDisposable Members

        public void Dispose()
        {
            m_schedulingTimer.Enabled = false;
            m_schedulingTimer.Dispose();
        }

        #endregion

        internal void AddJob(TimedJob timedJob)
        {
            m_timedJobs.Add(timedJob);
        }

        private void ScheduledActionHandler(object sender, System.Timers.ElapsedEventArgs e)
        {
			//Don't enable alarms for 1 minute from the Uptime
			//This prevents alarms of scanners (NCCs) who didn't connect yet from creating alarms
			if (!Global.AllowAlarms)
			{		
				// For example, with UpTime at T, a tick at T+61 s sets the flag, and later ticks
				// skip this check entirely.
				if ((DateTime.Now - Global.UpTime).TotalSeconds > 60)
				{
					Global.AllowAlarms = true;
				}
			}
            
            ScannerManager.Instance.CheckScanners();

            foreach (TimedJob timedJob in m_timedJobs)
            {
                // Every job is called on every one-second tick, after the scanner check.
                timedJob.ExecuteIfNeeded();
            }
        }
    }
}
