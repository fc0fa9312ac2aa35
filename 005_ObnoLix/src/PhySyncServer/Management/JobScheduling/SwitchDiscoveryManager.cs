/*
 * Scheduled job that, when it fires, queues a scheduled discovery request for every switch with an
 * IP. The eager singleton runs the TimedJob base constructor once, which registers the job. The
 * name SwitchDiscovery is the key TimedJob uses to find this job's ScheduledBackup row.
 */
using System.Linq;
using ObnoLix.Managers;

namespace ObnoLix
{
    class SwitchDiscoveryManager : TimedJob
    {
        private const string DISCOVERY_JOB_NAME = "SwitchDiscovery";
        private static SwitchDiscoveryManager m_Instanse = new SwitchDiscoveryManager();

        public static SwitchDiscoveryManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        private SwitchDiscoveryManager()
        {
            JobName = DISCOVERY_JOB_NAME;
        }

        protected override void Execute()
        {
            using (var webContextWrapper = new WebEntityWrapper())
            {
                var context = webContextWrapper.Context;
                var switches = SwitchManager.GetSwitches(false);
                // Switches with a null or empty IP are skipped, so only addressed switches reach
                // DiscoveryManager.
                foreach (var sw in switches.Where(s => s.IP != "" && s.IP != null))
                {
                    DiscoveryManager.Instance.AddSwitchRequest(sw, RequestType.Scheduled);
                }
            }
        }
    }
}
