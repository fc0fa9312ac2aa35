/*
 * Timed job that records history when a dashboard key is present. On each run it stores the
 * current online and offline scanner counts, then queues a dashboard send on the thread pool. It
 * registers under a fixed job name. GetDataCollectionState looks up the schedule row with that
 * same name to report whether collection is switched on.
 */
using CommonServersLib;
using ObnoLix.Managers;
using ObnoLix.SiteLicenseService;
using System;
using System.Linq;
using System.Threading;

namespace ObnoLix
{


    class HistoryCollector : TimedJob
    {
		private const string HISTORY_JOB_NAME = "History";

        public static int DEFAULT_FREQUENCY = 2;

        private static HistoryCollector m_Instanse = new HistoryCollector();
        public static HistoryCollector Instance
        {
            get
            {
                return m_Instanse;
            }
        }


        public HistoryCollector()
        {
            JobName = HISTORY_JOB_NAME;
        }

        public void SendDataToDashboard()
        {
            ThreadPool.QueueUserWorkItem(DashboardManager.SendDataToDashboard);
        }

        protected override void Execute()
        {
					try
					{
						string key = LicensingManager.Instance.GetDashboardKey();
						// A null or empty key skips both the history write and the dashboard send.
						if (key == null || key.Length == 0)
						{
							return;
						}
						//Collect history data
						using (WebEntityWrapper wew = new WebEntityWrapper())
						{
							// 3 min Timeout for send commands
							wew.Context.CommandTimeout = 180;
							// CommandTimeout is in seconds, so this call may run up to three
							// minutes before it fails.
							wew.Context.CollectHistoryData(ScannerManager.Instance.OnlineNum,
								ScannerManager.Instance.OfflineNum);
						}

						ThreadPool.QueueUserWorkItem(DashboardManager.SendDataToDashboard);
					}
					catch (Exception ex)
					{
						// Any failure is only written to the debug log and is not rethrown to the
						// scheduler.
						CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
					}
        }

        public bool GetDataCollectionState()
        {
			using (WebEntityWrapper wew = new WebEntityWrapper())
			{
				ScheduledBackup sb =
					wew.Context.ScheduledBackup.Where(j => j.JobName == HISTORY_JOB_NAME).FirstOrDefault();
				if (sb != null)
				{
					// A matching row with Type 0 reads as off, and a missing row also yields
					// false.
					return sb.Type != 0;
				}
			}

            return false;
        }
    }
}
