/*
 * Writes, pages, filters and deletes Log entities, with each call opening its own WebEntities
 * context, and reports every insert or delete to ChangeMonitor. AddLog and GetLogs are static,
 * while the per-user reads and the clear methods go through the singleton Instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.Utility;

namespace ObnoLix
{
    /// <summary>
    /// The activity log (Log entities): written by the managers, read and cleared by the UI.
    /// </summary>
    public class LogManager
    {
        #region Constructions and Instance

        private static LogManager m_Instanse = new LogManager();

        public static LogManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        private LogManager()
        {
        }

        #endregion

        /// <summary>
        /// Saves the entry first and records the insert with ChangeMonitor afterwards; the second
        /// save persists anything SetChange changed in the context.
        /// </summary>
        internal static void AddLog(Category type, LogCategory category, string message, User user, TraceEventType severity = TraceEventType.Information)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                Log log = new Log();
                log.Type = (int)type;
                log.Category = (int)category;
                log.Severity = (int)severity;
                log.Message = message;
                log.Timestamp = DateTime.Now;
                log.User = user;
                context.AddToLogs(log);
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, log, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Pages backwards from the newest entries: startId 0 starts at the top, and any other
        /// value takes entries with a smaller LogID. With LOG_COUNT 100 and startId 500, at most
        /// 100 entries from LogID 499 downward are returned. The page size comes from the LOG_COUNT
        /// setting, and int.Parse throws when that setting isn't a number; Count is the total of
        /// all entries, not of this page.
        /// </summary>
        internal static LogsData GetLogs(int startId, int count)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                int logsCount = int.Parse(ConfigWrapper.Instance.Read(ConfigWrapper.LOG_COUNT));
                IQueryable<Log> logs = context.Logs;
                if (startId != 0)
                {
                    logs = logs.Where(l => l.LogID < startId);
                }
                return new LogsData(logs.OrderByDescending(l => l.LogID).Take(logsCount).ToList(), context.Logs.Count());
            }
        }

        internal static int GetLogsCount()
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                return webEntities.Context.Logs.Count();
            }
        }

        internal List<Log> GetLogByUser(int userId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                // Returns entries newest first; entries without a user don't match.
                return webEntities.Context.Logs.Where(l => l.User.UserID == userId).OrderByDescending(l => l.LogID).ToList();
            }
        }

        internal void ClearLog()
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                // An entry is read before the table is emptied so there is an object to attach the
                // DeleteAll change to; an empty table records no change.
                Log log = context.Logs.FirstOrDefault();

                ConfigurationManager.Instance.DeleteAllFromTable("Log");
                if (log != null)
                {
                    ChangeMonitor.Instance.SetChange(context, log, ChangeStatus.DeleteAll);
                    context.SaveChanges();
                }
            }
        }

        internal void ClearLogByUser(int userId)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                DeleteLogs(context, context.Logs.Where(l => l.User.UserID == userId).ToList());
            }
        }

        internal void ClearLogRecords(List<LogId> ids)
        {
            using (WebEntityWrapper webEntities = new WebEntityWrapper())
            {
                WebEntities context = webEntities.Context;
                // Selects the entries whose LogID is among the Id values of ids.
                DeleteLogs(context, context.Logs.Where(WebEntities.BuildContainsExpression<Log, int>(l => l.LogID, ids.Select(id => id.Id))).ToList());
            }
        }

        private static void DeleteLogs(WebEntities context, List<Log> logs)
        {
            // Each log is deleted and reported as a Delete, and then a single save commits them
            // all; an empty list saves nothing.
            foreach (Log log in logs)
            {
                context.DeleteObject(log);
                ChangeMonitor.Instance.SetChange(context, log, ChangeStatus.Delete);
            }
            context.SaveChanges();
        }
    }

    [DataContract]
    public class LogsData
    {
        [DataMember]
        public List<Log> Logs { get; set; }
        [DataMember]
        public int Count { get; set; }

        public LogsData(List<Log> logs, int count)
        {
            Logs = logs;
            Count = count;
        }
    }

    public class LogId
    {
        public int Id { get; set; }
    }
}
