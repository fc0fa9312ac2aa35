/*
 * Keeps one TimedJob subclass instance per schedule name in a static dictionary, so scheduling
 * state is shared by every caller of the class. StartAllScheduling reads each template that has a
 * schedule and passes it to AddToSchedule, which finds or creates the job under that name, points
 * it at the template and starts it. RemoveFromSchedule and StopAllScheduling only stop jobs, and
 * UpdateSchedule retimes a job found by name. Execute, the job's TimedJob override, generates the
 * template's report and hands any exception to LogDebug.Write instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServersLib;
using ObnoLix.Managers;

namespace ObnoLix
{
    /// <summary>
    /// Schedules the report templates that have a schedule: each one is a timed job, named after the
    /// template's ScheduledBackup.JobName, that generates a report of the template through the ReportManager.
    /// </summary>
    static class ReportGenerationManager
    {
        /// <summary>
        /// Every access locks this dictionary itself, and entries are never removed, so a name
        /// keeps mapping to the same job object.
        /// </summary>
        private static readonly Dictionary<string, ReportGenerationJob> m_jobs = new Dictionary<string, ReportGenerationJob>();

        internal static void StartAllScheduling()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Include loads each Schedule together with its template, and ToList finishes the
                // query before AddToSchedule reads Schedule.JobName inside the loop.
                foreach (ReportTemplate reportTemplate in wrapper.Context.ReportTemplates.Include("Schedule").Where(rt => rt.Schedule != null).ToList())
                {
                    AddToSchedule(reportTemplate);
                }
            }
        }

        internal static void StopAllScheduling()
        {
            lock (m_jobs)
            {
                foreach (ReportGenerationJob job in m_jobs.Values)
                {
                    job.StopScheduler();
                }
            }
        }

        internal static void AddToSchedule(ReportTemplate reportTemplate)
        {
            lock (m_jobs)
            {
                ReportGenerationJob job;
                // a removed job stays registered with the ScheduledEventManager (stopped), so it is reused
                if (!m_jobs.TryGetValue(reportTemplate.Schedule.JobName, out job))
                {
                    job = new ReportGenerationJob(reportTemplate.Schedule.JobName);
                    m_jobs.Add(reportTemplate.Schedule.JobName, job);
                }
                // Set on every call, so a reused job follows whichever template last scheduled
                // that name.
                job.ReportTemplateId = reportTemplate.ReportTemplateID;
                job.StartScheduler();
            }
        }

        internal static void RemoveFromSchedule(string jobName)
        {
            lock (m_jobs)
            {
                ReportGenerationJob job;
                if (m_jobs.TryGetValue(jobName, out job))
                {
                    job.StopScheduler();
                }
            }
        }

        internal static void UpdateSchedule(string jobName, SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek, int dayInMonth, int hour)
        {
            ReportGenerationJob job;
            lock (m_jobs)
            {
                // Only the lookup holds the lock, and an unknown name does nothing.
                m_jobs.TryGetValue(jobName, out job);
            }
            if (job != null)
            {
                job.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
            }
        }

        private class ReportGenerationJob : TimedJob
        {
            internal int ReportTemplateId;

            internal ReportGenerationJob(string jobName)
            {
                JobName = jobName;
            }

            protected override void Execute()
            {
                try
                {
                    ReportManager.Instance.GenerateReport(ReportTemplateId, false);
                }
                catch (Exception ex)
                {
                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                }
            }
        }
    }
}
