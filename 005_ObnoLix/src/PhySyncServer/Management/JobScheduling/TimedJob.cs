/*
 * Base for background jobs that run on a schedule stored in the database. Each instance registers
 * itself with ScheduledEventManager on construction. StartScheduler reads the ScheduledBackup row
 * whose JobName matches and arms the next run time. ExecuteIfNeeded, when called after that time,
 * disarms the job, runs Execute on a thread-pool thread and then rearms it from the schedule.
 * Subclasses set JobName in their constructor, which runs after the base registration, and every
 * lookup depends on that name. m_lockObject guards the enabled flag.
 */
using System;
using System.Linq;
using System.Threading;
using ObnoLix.Managers;

namespace ObnoLix
{
    abstract class TimedJob
    {
        private DateTime m_eventDate;
        private string m_jobName;
        private object m_lockObject = new object();
        private bool m_isEnabled;
        protected abstract void Execute();

        internal TimedJob()
        {
            ScheduledEventManager.Instance.AddJob(this);
        }

        /// <summary>
        /// If no row matches the job name, nothing changes and the job keeps its current enabled
        /// state. With isStartImmediately the first run is due 10 seconds from now instead of at
        /// the computed schedule date.
        /// </summary>
        internal void StartScheduler(bool isStartImmediately = false)
        {
            using (var webContextWrapper = new WebEntityWrapper())
            {
                WebEntities context = webContextWrapper.Context;
                var schedule = context.ScheduledBackup.FirstOrDefault(s => s.JobName == m_jobName);
                if (schedule != null)
                {
                    if (!isStartImmediately)
                    {
                        m_eventDate = schedule.CalculateScheduledDate();
                    }
                    else
                    {
                        m_eventDate = DateTime.Now.AddSeconds(10);
                    }
                    lock (m_lockObject)
                    {
                        m_isEnabled = true;
                    }
                }
            }
        }

        internal void StopScheduler()
        {
            lock (m_lockObject)
            {
                m_isEnabled = false;
            }
        }

        /// <summary>
        /// Meant to be polled. The time check and the disarm happen under one lock, so two
        /// concurrent polls cannot both queue the job. The nested StopScheduler call re-enters the
        /// same lock, which Monitor allows on the same thread.
        /// </summary>
        internal void ExecuteIfNeeded()
        {
            lock (m_lockObject)
            {
                if (m_isEnabled && m_eventDate <= DateTime.Now)
                {
                    StopScheduler();
                    // Execute runs with the configured culture. Its exceptions are logged and do
                    // not block rearming; if rearming itself fails, that is logged too and the job
                    // stays disabled.
                    ThreadPool.QueueUserWorkItem(x =>
                    {
                        try
                        {
                            ConfigurationManager.Instance.SetCulture(Thread.CurrentThread);
                            Execute();
                        }
                        catch (Exception ex)
                        {
                            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                        }
                        try
                        {
                            StartScheduler();
                        }
                        catch (Exception ex)
                        {
                            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                        }
                    });
                }
            }
        }

        protected string JobName
        {
            get { return m_jobName; }
            set { m_jobName = value; }
        }

        /// <summary>
        /// Saves the new schedule, then restarts the job only if it is currently armed, so
        /// m_eventDate is recomputed from the updated row. A disarmed job, such as one whose run is
        /// in progress, picks up the change when it rearms after Execute.
        /// </summary>
        internal void UpdateSchedulingTime(SchedulingType type, int frequency, int monthInYear = 0,
                                           DayOfWeek dayOfWeek = DayOfWeek.Sunday, int dayInMonth = 0, int hour = 0)
        {
            using (var webContextWrapper = new WebEntityWrapper())
            {
                WebEntities context = webContextWrapper.Context;
                var schedule = context.ScheduledBackup.FirstOrDefault(s => s.JobName == m_jobName);
                if (schedule != null)
                {
                    schedule.UpdateSceduler(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
                    ChangeMonitor.Instance.SetChange(context, schedule, ChangeStatus.Update);
                    context.SaveChanges();
                    lock (m_lockObject)
                    {
                        if (m_isEnabled)
                        {
                            StopScheduler();
                            StartScheduler();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no row matches the job name.
        /// </summary>
        internal ScheduledBackup GetScheduledBackup()
        {
            using (var webContextWrapper = new WebEntityWrapper())
            {
                WebEntities context = webContextWrapper.Context;
                return context.ScheduledBackup.FirstOrDefault(s => s.JobName == m_jobName);
            }
        }
    }
}
