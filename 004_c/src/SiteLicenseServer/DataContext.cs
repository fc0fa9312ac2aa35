/*
 * Loads the licence DataSet from its XML file once per process and shares it among all contexts
 * under one static lock. The constructor takes the lock and keeps it until Dispose. Dispose must
 * therefore run on the thread that created the context, because Monitor.Exit throws on any other
 * thread.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Threading;

namespace SiteLicenseServer
{
    // Access to the site licence store: one DataSet kept as XML in the file named by the "SiteLicenseDataFile" setting.
    // Contexts may nest on one thread; changes are written to the file when a context ends.
    public class DataContext : IDisposable
    {
        /// <summary>
        /// Monitor is re-entrant, so a nested context on the owning thread does not block, while
        /// other threads wait for the outer context to end.
        /// </summary>
        private static readonly object s_lock = new object();
        private static SiteLicenseDataSet s_dataSet;
        /// <summary>
        /// Set by the row event handlers and cleared only after a successful write; shared by all
        /// contexts.
        /// </summary>
        private static bool s_changed;

        public SiteLicenseDataSet DataSet { get; private set; }

        public DataContext()
        {
            Monitor.Enter(s_lock);
            try
            {
                if (s_dataSet == null)
                {
                    SiteLicenseDataSet dataSet = new SiteLicenseDataSet();
                    if (File.Exists(FilePath))
                    {
                        dataSet.ReadXml(FilePath);
                    }
                    foreach (DataTable table in dataSet.Tables)
                    {
                        // The handlers are attached after ReadXml, so loading the file does not
                        // mark the set as changed.
                        table.RowChanged += delegate { s_changed = true; };
                        table.RowDeleted += delegate { s_changed = true; };
                    }
                    // Assigned only after a full load, so a failed read leaves the cache null and
                    // the next context tries again.
                    s_dataSet = dataSet;
                }
            }
            catch
            {
                // The lock is released here only on failure; on success it stays held until
                // Dispose.
                Monitor.Exit(s_lock);
                throw;
            }
            DataSet = s_dataSet;
        }

        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["SiteLicenseDataFile"]); }
        }

        public void Dispose()
        {
            try
            {
                if (s_changed)
                {
                    // If WriteXml throws, s_changed stays true so the next Dispose retries the
                    // write, and the finally block still releases the lock.
                    s_dataSet.WriteXml(FilePath);
                    s_changed = false;
                }
            }
            finally
            {
                Monitor.Exit(s_lock);
            }
        }
    }
}
