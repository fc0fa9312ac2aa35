/*
 * Runs a timed cleanup job that, using one database context, purges history, changes older than an
 * hour, dashboard alarms with status 2, commands with status 3, and port connections with status 1
 * that have no work orders. It then trims alarms per scanner and per category and raises one
 * general alarm for each group that lost rows. After the context is released, it deletes temp
 * report files older than an hour. A single static instance is exposed. ClearDataHistory is a
 * separate entry point with its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PropertiesHelper.Resources.Alarms;
using System.IO;
using CommonServersLib;

namespace ObnoLix
{
    internal class CleanupManager : TimedJob
    {
        /// <summary>
        /// Created eagerly when the class is first used; the public constructor still allows other
        /// instances.
        /// </summary>
        private static CleanupManager m_Instanse = new CleanupManager();
        private const string CLEANUP_JOB_NAME = "ChangeCleanup";
        /// <summary>
        /// The same limit is passed to both alarm cleanup calls below.
        /// </summary>
        private const int MAX_ALARMS_COUNT = 10000;

        public static CleanupManager Instance
        {
            get { return m_Instanse; }
        }

        public CleanupManager()
        {
            // Names the job for the TimedJob base class.
            JobName = CLEANUP_JOB_NAME; 
        }

        protected override void Execute()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Sets the command timeout to 600 seconds for the bulk calls that follow.
                context.CommandTimeout = 600;

                var date = DateTime.Now;
                context.ClearHistory(date);
                // History is cleared up to the current time, but changes only up to one hour back:
                // a run at 12:00 deletes changes stamped before 11:00.
                date = DateTime.Now.AddHours(-1);
                context.ChangesDeleteByTimestamp(date);
                context.DashboardAlarmsDeleteByStatus(2);
                context.CommandsDeleteByStatus(3);
                // Errors inside are logged and swallowed, so the alarm trimming below still runs.
                DeleteObsoletePortConnections(context);

                // ToList reads the whole result before the loop starts.
                List<AlarmsCleanupByScanner_Result> resScanners = context.AlarmsCleanupByScanner(MAX_ALARMS_COUNT).ToList();
                foreach (AlarmsCleanupByScanner_Result row in resScanners)
                {
                    // Rows with a null or zero DelCount raise no alarm; DelCount 250 raises one
                    // alarm that carries 250.
                    if (row.DelCount.HasValue && row.DelCount.Value > 0)
                    {
                        // hwid is the first key value of the scanner's license reference, parsed
                        // as an int.
                        int hwid = int.Parse(ScannerManager.Instance.GetScanner((int)row.ScannerID).ScannerLicenseReference.EntityKey.EntityKeyValues[0].Value.ToString());
                        NotifyManager.Instance.RaiseGeneralAlarm(String.Format(AlarmsResources.Alarms_CleanupByScanner, row.DelCount.Value, hwid), DateTime.Now);
                    }
                }

                List<AlarmsCleanupByCategory_Result> resCategories = context.AlarmsCleanupByCategory(MAX_ALARMS_COUNT).ToList();
                foreach (AlarmsCleanupByCategory_Result row in resCategories)
                {
                    if (row.DelCount.HasValue && row.DelCount.Value > 0)
                    {
                        // The category id is cast to AlarmsCategory, so the message shows the enum
                        // member name; each row must carry a CategoryID, or .Value throws.
                        NotifyManager.Instance.RaiseGeneralAlarm(String.Format(AlarmsResources.Alarms_CleanupByCategories, row.DelCount, ((AlarmsCategory)row.CategoryID.Value).ToString()), DateTime.Now);
                    }
                }
            }

            // Delete report temp files created more than an hour ago
            string[] tempFiles = Directory.GetFiles(Path.GetTempPath(), "report_*.rpt");
            foreach (string file in tempFiles)
            {
                try
                {
                    // A file created at 10:30 is deleted by a run at 12:00. The empty catch leaves
                    // unreadable or locked files for a later run.
                    if (File.GetCreationTime(file) < DateTime.Now.AddHours(-1))
                        File.Delete(file);
                }
                catch { }
            }
        }

        internal void DeleteObsoletePortConnections(WebEntities context)
        {
            try
            {
                // ToList loads the matching connections before any are deleted, so the query is
                // not re-run while the loop changes the context.
                var portConnections = context.PortConnections.Where(con => con.Status == 1 && con.WorkOrders.Count == 0).ToList();

                foreach (PortConnection connection in portConnections)
                {
                    // The change is recorded before the object is marked deleted.
                    ChangeMonitor.Instance.SetChange(context, connection, ChangeStatus.Delete);
                    context.DeleteObject(connection);

                    try
                    {
                        // Each deletion is saved on its own. If the retry below throws, the outer
                        // catch ends the loop, and the remaining connections wait for the next
                        // run.
                        context.SaveChanges();
                    }
                    catch (System.Data.OptimisticConcurrencyException)
                    {
                        // Reloads work orders from the database, overwriting local values, then
                        // retries the save once.
                        context.Refresh(System.Data.Objects.RefreshMode.StoreWins, context.WorkOrders);
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Uses its own wrapper and does not depend on Execute.
        /// </summary>
        public void ClearDataHistory()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                context.ClearDataHistory();
            }
        }
    }
}
