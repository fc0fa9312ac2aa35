/*
 * Queues and runs network discovery jobs against an SNMP proxy reached on localhost, and keeps one
 * process-wide instance. Callers enqueue global, per-switch and ICMP requests into a shared list
 * guarded by a lock on that list. A 5-second timer polls the list, starts due switch scans and due
 * ICMP probes, and deletes address records for ICMP disconnection requests. A global discovery
 * also arms a separate timeout timer; when that timer fires, the stalled global request is dropped
 * and a recovery run is started. Requests leave the list through RemoveRequest, which also disarms
 * the global timeout when the removed request is global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnmpProxyAPI;
using System.Threading;
using System.ServiceModel;
using CommonServersLib;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using ObnoLix.Utility;
using System.Data.Objects;
using System.Timers;

namespace ObnoLix
{   
    /// <summary>
    /// Singleton discovery scheduler. The private constructor runs Init, so the SNMP connection,
    /// the polling timer and any resumed discovery all start the first time the type is touched.
    /// </summary>
    internal class DiscoveryManager : TimedJob
    {
        /// <summary>
        /// Property
        /// </summary>
        public DiscoveryListener Listener
        {
            // The listener held here at Init time is the one handed to SnmpApi.
            get { return m_listener; }
            set { m_listener = value; }
        }

        /// <summary>
        /// Classes members
        /// </summary>
        private DiscoveryListener m_listener = new DiscoveryListener();
        /// <summary>
        /// The config value is read and parsed again on every access; int.Parse throws if it is
        /// missing or not numeric.
        /// </summary>
        private static int COMM_PORT { get { return int.Parse(ConfigWrapper.Instance.Read("SnmpProxyPort")); } }
        /// <summary>
        /// Retry count passed with every SNMP and ICMP call made here.
        /// </summary>
        public const int RETRIES = 2;
        /// <summary>
        /// Used as milliseconds for SNMP and ICMP calls, but as a poll count in RestartService.
        /// </summary>
        public const int TIMEOUT = 2000;
        private const string BACKUP_JOB_NAME = "Discovery";
        public const int DELAY = 60; // Schedule Discovery delay in seconds
        /// <summary>
        /// Used both as the lead time for ICMP connection probes and as the threshold for pulling
        /// an already queued switch request forward.
        /// </summary>
        public const int ADD_NEW = 30; // When server receives request to discover a switch, it will perform it only after X seconds
        public const int AGING = 120; // Service Mac ip aging scan time
        private const string DISCOVERY_SERVICE1 = "SNMP Proxy Service";
        private const string DISCOVERY_SERVICE2 = "Northbound Interface Service";

        /// <summary>
        /// Proxy client opened in Init; every SNMP and ICMP call in this class goes through it.
        /// </summary>
        private SnmpApi m_snmp;
        /// <summary>
        /// Pending requests of every kind; all access takes a lock on this list.
        /// </summary>
        private List<Request> m_requests;
        /// <summary>
        /// Polling timer that drives HandleRequests.
        /// </summary>
        private System.Timers.Timer m_discoveryTimer;
        public const string dot1qdTpFdbPort = ".1.3.6.1.2.1.17.7.1.2.2.1.2";
        public const string dot1qdTpFdbAddress = ".1.3.6.1.2.1.17.7.1.2.2.1.1";
        /// <summary>
        /// Timer armed for the active global request; it is replaced on each arm and set to null on
        /// stop.
        /// </summary>
        private System.Timers.Timer _globalDiscoveryTimeout;

        /// <summary>
        /// static Instance, for singleton implementation
        /// </summary>
        public static DiscoveryManager Instance
        {
            get { return _instanse; }
        }
        /// <summary>
        /// Static initializer, so construction (and therefore Init) happens once, on first use of
        /// the type.
        /// </summary>
        private static DiscoveryManager _instanse = new DiscoveryManager();

        private DiscoveryManager()
        {
            // The job name is set before Init because Init may immediately start a global
            // discovery.
            JobName = BACKUP_JOB_NAME;
            Init();
        }

        private void Init()
        {
            LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "INIT DISCOVERY", null);
            // The listener is passed to the proxy client so that replies reach it.
            m_snmp = new SnmpApi(Listener);
            // A result of 0 counts as success; a failure is only logged, and the instance is still
            // built.
            int res = m_snmp.Open("localhost", COMM_PORT);
            LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "Open connection to SnmpAPI " + (res == 0 ? "succeeded" : "failed"), null);
            // The list must exist before the ExecuteGlobal call below, because that call queues
            // into it.
            m_requests = new List<Request>();
            m_discoveryTimer = new System.Timers.Timer();
            m_discoveryTimer.Elapsed += HandleRequests;
            // Every 5 seconds HandleRequests scans the queue, so a request's start time is
            // honoured to within about 5 seconds.
            m_discoveryTimer.Interval = 5000; // 5 seconds
            m_discoveryTimer.AutoReset = true;
            m_discoveryTimer.Enabled = true;
            ConfigurationManager.Instance.SetCulture(System.Threading.Thread.CurrentThread);
            // Resumes a discovery that was marked started in config; it runs as FromHw, which
            // refreshes the existing start log entry instead of writing a new one.
            if (ConfigWrapper.Instance.Read("IsDiscoveryStarted").ToString() == "true")
            {
                ExecuteGlobal(RequestType.FromHw, false);
            }
        }

        /// <summary>
        /// Restart service
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public bool RestartService(string serviceName)
        {
            // Stops the named service if it is running, waits for the Stopped state, and starts it
            // again; a service that is already stopped is simply started.
            try
            {
                System.ServiceProcess.ServiceController serv = new System.ServiceProcess.ServiceController();
                serv.ServiceName = serviceName;
                serv.Refresh();
                if (serv.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    serv.Stop();
                    int timeoutCounter = 0;
                    // Polls every 100 ms up to TIMEOUT times (2000 × 100 ms, about 200 seconds)
                    // and gives up with false without calling Start.
                    while (serv.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        serv.Refresh();
                        Thread.Sleep(100);
                        ++timeoutCounter;
                        if (timeoutCounter >= TIMEOUT)
                            return false;
                    }

                    serv.Start();
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, serviceName + " started", null);
                    return true;
                }
                else
                {
                    serv.Start();
                    return true;
                }
            }
            catch (Exception ex) { LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex); return false; }
        }

        /// <summary>
        /// Drops every queued request without calling Clear on them and without stopping the global
        /// timeout timer.
        /// </summary>
        public void ClearRequests()
        {
            lock (m_requests)
            {
                m_requests.Clear();
            }
        }

        /// <summary>
        /// When discovery manager closed
        /// </summary>
        public void Close()
        {
            // Closes the proxy connection; the polling timer is left running.
            m_snmp.Close();
        }

        /// <summary>
        /// Timer callback. It takes a snapshot under the lock and works on the copy, so requests
        /// can be removed (which takes the lock again) during the loop.
        /// </summary>
        private void HandleRequests(object sender, ElapsedEventArgs e)
        {
            var requests = new List<Request>();
            lock (m_requests)
            {
                requests = m_requests.Where(d => d is SwitchRequest || d is IcmpRequest).ToList(); // Switch/Board requests Retrieve switch request action time
            }
            for (int i = 0; i < requests.Count; i++)
            {
                SwitchRequest switchRequest = requests[i] as SwitchRequest;
                // A switch request fires once: Started blocks a second run on later ticks.
                // Requests that are already started fall into the else branch, where the cast to
                // IcmpRequest yields null and nothing happens.
                if (switchRequest != null && !switchRequest.Started && switchRequest.SendTime <= DateTime.Now)
                {
                    switchRequest.Started = true;
                    ExecuteSwitch(switchRequest);
                }
                else
                {
                    IcmpRequest icmpRequest = requests[i] as IcmpRequest;
                    if (icmpRequest != null && icmpRequest.ActionTime <= DateTime.Now)
                    {
                        // Connection probes stay queued after they are sent. ActionTime is pushed
                        // to MaxValue so later ticks never resend them.
                        if (icmpRequest.Connection)
                        {
                            icmpRequest.ActionTime = DateTime.MaxValue;
                            m_snmp.StartIcmpDiscovery(icmpRequest.Ip, icmpRequest.Ip, TIMEOUT, RETRIES, icmpRequest.RequestId);
                        }
                        else
                        {
                            // Non-connection requests delete every MacIp row stored for the IP and
                            // are then dequeued; a failing delete is logged, and the request is
                            // still removed.
                            using (WebEntityWrapper entityContext = new WebEntityWrapper())
                            {
                                var icmpRequests = entityContext.Context.MacIps.Where(m => m.IP== icmpRequest.Ip).ToList();
                                try
                                {
                                    foreach (MacIp entity in icmpRequests)
                                    {
                                        entity.DeleteMacIp(null);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                                }
                            }

                            RemoveRequest(icmpRequest);
                        }
                    }
                }
            }

            // Forces a full collection, including finalizers, after each pass over the queue.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Get request by id
        /// </summary>
        /// <param name="requestId"></param>
        /// <returns></returns>
        internal Request GetRequest(int requestId)
        {
            // Returns the first request with this id, or null. The scan runs under the lock, but
            // the object returned is shared and not copied.
            Request r = null;
            lock (m_requests)
            {
                r = m_requests.FirstOrDefault(req => req.RequestId == requestId);
            }
            return r;
        }

        /// <summary>
        /// Get request by request id and switch id
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="swId"></param>
        /// <returns></returns>
        internal SwitchRequest GetRequest(int requestId, int swId)
        {
            // Narrows the match to a SwitchRequest whose switch Id also matches, or returns null.
            SwitchRequest r = null;
            lock (m_requests)
            {
                r = m_requests.FirstOrDefault(req => (req.RequestId == requestId) && (req is SwitchRequest) && ((req as SwitchRequest).Id == swId)) as SwitchRequest;
            }
            return r;
        }

        /// <summary>
        /// Add discovery request
        /// </summary>
        /// <param name="request"></param>
        private void AddRequest(Request request)
        {
            // For a global request, the timeout also covers every DiscoveryRequest already queued.
            // Example: queued timeouts of 20000 and 30000 plus a global timeout of 100000 arm the
            // timer with 150000, plus the 60000 added in StartGlobalDiscoveryTimeout.
            int timeout;
            lock (m_requests)
            {
                if (request is GlobalRequest)
                {
                    timeout = 0;
                    foreach (var r in m_requests)
                    {
                        if (r is DiscoveryRequest)
                            timeout += (r as DiscoveryRequest).Timeout;
                    }
                    // The timer is armed inside the lock, before the request is added, so no other
                    // thread sees the global request without its timer.
                    StartGlobalDiscoveryTimeout((request as GlobalRequest).Timeout + timeout);
                }
                m_requests.Add(request);
            }
        }

        /// <summary>
        /// add switch request
        /// </summary>
        /// <param name="swId"></param>
        /// <param name="type"></param>
        internal void AddSwitchRequest(Switch sw, RequestType type)
        {
            // Loads the switch's cluster together with its member switches, so that
            // sw.Cluster.Switches below is populated.
            ObjectQuery<Cluster> cs = sw.ClusterReference.CreateSourceQuery().Include("Switches");
            List<Cluster> cls = cs.ToList();

            Switch masterSw = sw;
            // A non-master cluster member is replaced by its cluster's master, so requests are
            // always keyed by the switch that actually gets scanned.
            if (sw.Cluster != null && !sw.IsMaster.Value)
            {
                masterSw = sw.Cluster.Switches.FirstOrDefault(s => s.IsMaster != null && s.IsMaster.Value);
            }
            SwitchRequest r = null;
            lock (m_requests)
            {
                // Looks for a queued request of the same type for the same master switch, so that
                // repeated calls do not queue duplicates.
                r = m_requests.FirstOrDefault(req => (req is SwitchRequest) && (req as SwitchRequest).Id == masterSw.EquipID && (req as SwitchRequest).Type == type) as SwitchRequest;
            }

            List<Subnet> subnets;
            if (r != null)
            {
                // An existing request whose start is more than ADD_NEW (30 s) away is rescheduled
                // to DELAY (60 s) from now. Example: due in 100 s, it becomes due in 60 s; due in
                // 20 s, it is left alone.
                if ((r.SendTime - DateTime.Now).TotalSeconds > ADD_NEW)
                {
                    r.SendTime = DateTime.Now.AddSeconds(DELAY);
                }
            }
            else
            {
                SwitchRequest switchRequest = new SwitchRequest(type, masterSw);
                subnets = GetSwitchSubnets(masterSw);
                // The timeout for a new request counts only this switch's enabled subnets and one
                // switch.
                switchRequest.Timeout = CalculateTimeout(subnets, 1);
                AddRequest(switchRequest);
            }
        }

        /// <summary>
        /// Returns the enabled subnets whose switch list contains this switch's EquipID, matched by
        /// id rather than by reference; an empty list is possible.
        /// </summary>
        private List<Subnet> GetSwitchSubnets(Switch sw)
        {
            using (var context = new WebEntityWrapper())
            {
                var subnets = context.Context.Subnets.Include("Switches").Where(s => s.IsEnabled == true).ToList();
                var res = new List<Subnet>();
                foreach (var subnet in subnets)
                {
                    if (subnet.Switches.FirstOrDefault(s => s.EquipID == sw.EquipID) != null)
                    {
                        res.Add(subnet);
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Maps a panel port to its attached switch port. Nothing is queued when either is null.
        /// </summary>
        internal void AddSwitchRequest(SmartPanelPort panelPort, RequestType type)
        {
            if (panelPort != null)
            {
                SwitchPort port = panelPort.GetAttachedSwitchPort(true);
                if (port != null)
                    AddSwitchRequest(port.Switch, type);
            }
        }

        /// <summary>
        /// Looks the switch up by EquipID in a fresh context and forwards it to the Switch
        /// overload.
        /// </summary>
        internal void AddSwitchRequest(int switchId, RequestType type)
        {
            using (WebEntityWrapper entityContext = new WebEntityWrapper())
            {
                var sw = entityContext.Context.RackEquipment.OfType<Switch>().FirstOrDefault(s => s.EquipID == switchId);
                AddSwitchRequest(sw, type);
            }
        }

        internal void RemoveRequest(Request request)
        {
            bool global = false;
            try
            {
                // The flag is recorded before Clear, so the timer is still stopped even though the
                // request has been cleared.
                if (request is GlobalRequest)
                {
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "Request is global = " + (request is GlobalRequest), null);
                    global = true;
                }
                // Clear runs before removal; any exception from here on is logged and swallowed.
                request.Clear();
                lock (m_requests)
                {
                    m_requests.Remove(request);
                }

                if (global)
                    StopGlogalDiscoveryTimeout();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        /// <summary>
        /// Takes a snapshot under the lock, then removes each matching ICMP request through
        /// RemoveRequest, so each one is cleared as well.
        /// </summary>
        internal void ClearIcmpRequests(int swPortId)
        {
            List<Request> toRemove = new List<Request>();
            lock (m_requests)
            {
                toRemove = m_requests.Where(r => r is IcmpRequest && (r as IcmpRequest).SwPortId == swPortId).ToList();
            }

            for (int i = 0; i < toRemove.Count(); ++i)
            {
                RemoveRequest(toRemove[i]);
            }
        }

        /// <summary>
        /// A request counts as a duplicate only when port, IP and connection kind all match.
        /// </summary>
        internal bool IcmpRequestExists(int swPortId, string ip, bool isConnection)
        {
            lock (m_requests)
            {
                return (m_requests.OfType<IcmpRequest>().FirstOrDefault(r => r.Ip == ip && r.Connection == isConnection && r.SwPortId == swPortId) != null);
            }
        }

        internal void OpenSnmpAgent(SnmpVarBind[] varBinds)
        {
            // Binds the local agent on every interface, port 161, with the read and write
            // communities taken from config.
            m_snmp.OpenSnmpAgent("0.0.0.0", 161, ConfigWrapper.Instance.Read("SnmpReadCommunity"), ConfigWrapper.Instance.Read("SnmpWriteCommunity"), varBinds);
        }

        internal void SnmpSet(string ip, SnmpVarBind[] varBinds)
        {
            // An empty IP is skipped, but null is passed through. The same guard is used in both
            // SnmpGet overloads and in StartIcmp.
            if (ip == "")
                return;
            m_snmp.SendSnmpCommand(ip, ConfigWrapper.Instance.Read("SnmpWriteCommunity"), TIMEOUT, RETRIES, varBinds, 0);
        }

        internal void SnmpGet(string ip)
        {
            if (ip == "")
                return;
            // Queries the standard MIB-II system name, location, contact and description with the
            // "public" community, as a non-table query with request id 0.
            m_snmp.SendSnmpQuery(ip, TIMEOUT, RETRIES, "public", new string[] { "1.3.6.1.2.1.1.5.0", "1.3.6.1.2.1.1.6.0", "1.3.6.1.2.1.1.4.0", "1.3.6.1.2.1.1.1.0" }, false, 0, 0);
        }
        internal void SnmpGet(string ip, string community, string[] varbinds, bool isTable, int reqId)
        {
            if (ip == "")
                return;
            // Results are tagged with reqId so the reply can be matched to its request.
            m_snmp.SendSnmpQuery(ip, TIMEOUT, RETRIES, community, varbinds, isTable, 0, reqId);
        }
        internal void StartIcmp(string ip, int id, bool isConn)
        {
            if (ip == "")
                return;
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                IcmpRequest icmpRequest = new IcmpRequest(id, ip, isConn);
                // Connection probes are deferred by ADD_NEW seconds and then sent by
                // HandleRequests. Non-connection probes are sent now, and the request is queued so
                // that HandleRequests later purges the addresses.
                if (isConn)
                    icmpRequest.ActionTime = DateTime.Now.AddSeconds(ADD_NEW);
                else
                    m_snmp.StartIcmpDiscovery(ip, ip, TIMEOUT, RETRIES, icmpRequest.RequestId);
                AddRequest(icmpRequest);
            }
        }

        /// <summary>
        /// Starts one switch-specific scan per enabled subnet that contains the switch. The request
        /// is removed at once if the switch no longer exists or belongs to no subnet.
        /// </summary>
        private void ExecuteSwitch(SwitchRequest request)
        {
            // The calling thread's culture is set before any log text is formatted.
            ConfigurationManager.Instance.SetCulture(System.Threading.Thread.CurrentThread);
            using (WebEntityWrapper entityContext = new WebEntityWrapper())
            {
                Switch sw = SwitchManager.GetSwitch(request.Id, true);
                if (sw == null)
                {
                    Instance.RemoveRequest(request);
                    return;
                }
                var subnets = entityContext.Context.Subnets.Include("Switches").Where(s => s.IsEnabled == true).ToList();
                var switchSubnets = new List<Subnet>();
                foreach (var subnet in subnets)
                {
                    if (subnet.Switches.FirstOrDefault(s => s.EquipID == sw.EquipID) != null)
                    {
                        switchSubnets.Add(subnet);
                    }
                }
                if (switchSubnets.Count == 0)
                {
                    Instance.RemoveRequest(request);
                    return;
                }

                // SubnetsNum records how many subnet scans were issued for this request.
                request.SubnetsNum = switchSubnets.Count;
                sw.DiscoveryRunning = true;
                // Scheduled requests run only when the switch has a non-empty IP; manual and other
                // types always run.
                if (request.Type != RequestType.Scheduled || (request.Type == RequestType.Scheduled && sw.IP != null && sw.IP != "")) // For automatic discoveries, don't discover if switch doesn't have IP
                {
                    foreach (Subnet subnet in switchSubnets)
                    {
                        int error = m_snmp.StartSpecificPbDiscovery(subnet.StartIp, subnet.LastIp, TIMEOUT, RETRIES, subnet.Community.ToString(), new string[] { sw.EquipName }, request.RequestId);
                        LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, request.RequestId + ": Start Switch Discovery, subnets " + subnet.StartIp + " - " + subnet.LastIp + (error == 0 ? " succeeded" : " failed"), null);
                    }
                }
                // Only manual requests get a user-visible log entry.
                if (request.Type == RequestType.Manual)
                {
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "Request " + request.RequestId + " with " + switchSubnets.Count + " subnets started", null);
                    LogManager.AddLog(Category.User, LogCategory.Discovery, String.Format(ObnoLix.Resources.LogsResources.Log_SwitchDiscoveryStarted, sw.EquipName), null, TraceEventType.Information);
                }

                // The request's own switch copy is found by EquipID; if it is missing, an
                // exception is thrown out of the timer callback.
                var mySw = request.Switches.FirstOrDefault(s => s.EquipID == sw.EquipID);
                if (mySw == null)
                    throw new NullReferenceException("Execute switch failed, switch not found");
                // IP and MAC are reset on the request's copy so that discovery replies can fill
                // them in again.
                mySw.IP = string.Empty;
                mySw.MAC = string.Empty;
            }
        }

        /// <summary>
        /// Starts a discovery of every enabled subnet for all unclustered switches and all cluster
        /// masters. It returns early, still running the finally block, when a global request is
        /// already queued or no subnet is enabled.
        /// </summary>
        internal void ExecuteGlobal(RequestType discoveryType, bool isRecovery = false)
        {
            try
            {
                ConfigurationManager.Instance.SetCulture(System.Threading.Thread.CurrentThread);
                using (WebEntityWrapper entityContext = new WebEntityWrapper())
                {
                    var switches = SwitchManager.GetSwitches(false);
                    List<string> duplicateSwitches = new List<string>();
                    foreach (var sw in switches)
                    {
                        // A name that appears more than once, compared case-insensitively, is
                        // collected once per occurrence; the list is made distinct later.
                        if (switches.Count(s => s.EquipName.ToLower() == sw.EquipName.ToLower()) > 1)
                        {
                            duplicateSwitches.Add(sw.EquipName);
                        }
                    }
                    lock (m_requests)
                    {
                        // At most one global request may be queued. The timeout handler dequeues
                        // the old one before it calls back in here.
                        if (m_requests.FirstOrDefault(r => r is GlobalRequest) != null)
                            return;
                    }
                    var subnets = entityContext.Context.Subnets.Where(s => s.IsEnabled == true).ToList();
                    if (subnets.Count == 0)
                        return;

                    // Cluster members other than the master are excluded, so each cluster is
                    // scanned through its master alone.
                    var allSwitches = switches.Where(s => s.ClusterReference.EntityKey == null ||
                                                        (s.ClusterReference.EntityKey != null &&
                                                        (s.IsMaster != null && s.IsMaster.Value)))
                                                        .ToList();
                    var req = new GlobalRequest(subnets.Count, allSwitches);
                    foreach (var sw in req.Switches)
                    {
                        sw.DiscoveryRunning = true;
                    }

                    // Example: one subnet of 508 addresses and 3 switches gives (508×4 +
                    // 3×10)×1000 = 2,062,000 ms.
                    req.Timeout = CalculateTimeout(subnets, allSwitches.Count);
                    // Queuing the global request also arms its timeout timer in AddRequest.
                    AddRequest(req);

                    foreach (Subnet subnet in subnets)
                    {
                        // The scan uses each subnet's own Timeout and Retries rather than the
                        // class constants, and a de-duplicated list of switch names.
                        int error = m_snmp.StartSpecificPbDiscovery(subnet.StartIp, subnet.LastIp, subnet.Timeout, subnet.Retries,
                            subnet.Community.ToString(),
                            switches.Where(s => s.ClusterReference.EntityKey == null ||
                                (s.ClusterReference.EntityKey != null &&    
                                (s.IsMaster != null && s.IsMaster.Value))).Select(s => s.EquipName).Distinct().ToArray(), req.RequestId);
                        LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, req.RequestId + ": Start specific Pb Discovery subnets " + subnet.StartIp + " - " + subnet.LastIp + (error == 0 ? " succeeded" : " failed"), null);
                    }
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "Request " + req.RequestId + " with " + subnets.Count + " subnets started ", null);

                    // User starts log a new entry. FromHw and recovery runs instead re-stamp the
                    // newest existing start entry in category 13, which is persisted by
                    // SaveChanges below.
                    if (discoveryType != RequestType.FromHw && !isRecovery)
                        LogManager.AddLog(Category.User, LogCategory.Discovery, ObnoLix.Resources.LogsResources.Log_DiscoveryStarted, null, TraceEventType.Information);
                    else // In case that discovery was started from HW, need to update Log time that was inserted when discovery stopped and service ran
                    {
                        var logger = from l in entityContext.Context.Logs
                                     orderby l.LogID descending
                                     where l.Category == 13 && l.Message == ObnoLix.Resources.LogsResources.Log_DiscoveryStarted
                                     select l;
                        var log = logger.FirstOrDefault();
                        if (log != null)
                            log.Timestamp = DateTime.Now;
                    }
                    // Records the start time and sets the flag that Init reads to resume discovery
                    // on the next start-up.
                    ConfigWrapper.Instance.Write("LastDiscovery", DateTime.Now.ToString());
                    ConfigWrapper.Instance.Write("IsDiscoveryStarted", "true");
                    entityContext.Context.SaveChanges();

                    // Distinct here is case-sensitive, so names that differ only in case each
                    // raise their own alarm.
                    duplicateSwitches = duplicateSwitches.Distinct().ToList();
                    foreach (var sw in duplicateSwitches)
                    {
                        NotifyManager.Instance.RaiseDiscoverySwitchAlarm(string.Format(PropertiesHelper.Resources.Alarms.AlarmsResources.Alarm_Discovery_DuplicateSwitch, sw), null);
                    }
                    // Clears IP and MAC on every switch in the request, after the scans were sent,
                    // ready for the replies.
                    foreach (var sw in req.Switches)
                    {
                        sw.IP = "";
                        sw.MAC = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a config or database error, is logged only as a debug
                // message.
                LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, ex.Message, null);
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Arms a new timer for the timeout plus one minute, replacing the field. Example:
        /// 2,042,000 ms becomes 2,102,000 ms, about 35 minutes.
        /// </summary>
        private void StartGlobalDiscoveryTimeout(int timeout)
        {
            _globalDiscoveryTimeout = new System.Timers.Timer();
            _globalDiscoveryTimeout.Interval = 60000 + timeout;
            _globalDiscoveryTimeout.Start();
            _globalDiscoveryTimeout.Elapsed += GlobalDiscoveryTimeout_Elapsed;
        }

        /// <summary>
        /// Disarms the timer, then dequeues the stalled global request directly, without calling
        /// Clear on it.
        /// </summary>
        private void GlobalDiscoveryTimeout_Elapsed(object sender, ElapsedEventArgs e)
        {
            StopGlogalDiscoveryTimeout();
            DiscoveryRequest r = null;
            lock (m_requests)
            {
                r = m_requests.FirstOrDefault(req => req is GlobalRequest) as DiscoveryRequest;
                if (r != null)
                {
                    m_requests.Remove(r);
                    LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, "Request " + r.RequestId + " timed out", null);
                }
            }

            // Re-runs the discovery with the same type as a recovery; since the old request was
            // just removed, the already-queued guard lets it through.
            if (r != null)
                ExecuteGlobal(r.Type, true);
        }

        /// <summary>
        /// Called from RemoveRequest and from the elapsed handler; afterwards the field is null
        /// until the next global request arms a new timer.
        /// </summary>
        private void StopGlogalDiscoveryTimeout()
        {
            _globalDiscoveryTimeout.Stop();
            _globalDiscoveryTimeout = null;
        }

        /// <summary>
        /// Estimates a timeout in milliseconds: about 4 seconds per address in each subnet's range
        /// plus 10 seconds per switch.
        /// </summary>
        private int CalculateTimeout(List<Subnet> subnets, int numOfSwitches)
        {
            int numOfIps = 0;
            foreach (var subnet in subnets)
            {
                string[] from = subnet.StartIp.Split('.');
                string[] to = subnet.LastIp.Split('.');
                int num = 0;
                for (int i = 1; i < 4; ++i)
                {
                    num += int.Parse(to[i]) - int.Parse(from[i]);
                    if (i < 3)
                        num *= 255;
                }
                numOfIps += num;
            }

            // Example: 508 addresses and 1 switch give (2032 + 10)×1000 = 2,042,000 ms.
            return (numOfIps * 4 + numOfSwitches * 10) * 1000;
        }

        protected override void Execute()
        {
            // Scheduled entry point. It does nothing while a global request is already queued.
            ExecuteGlobal(RequestType.Scheduled, false);
        }
    }
}
