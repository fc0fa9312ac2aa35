/*
 * Turns alarms into SNMP traps for registered trap clients and stores those clients in the
 * database. One shared instance, created when the type is first used, opens a northbound
 * connection to localhost on the configured port and keeps it for sending. Adding, updating and
 * removing a client each use their own short-lived entity context and record the change through
 * ChangeMonitor; adding and removing also write a user log entry. For each alarm, SendTrap builds
 * a filter from the alarm, collects the IPs of enabled clients whose stored filter equals it, and
 * sends one trap to all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SnmpProxyAPI;

using ObnoLix.Discovery;
using ObnoLix.Security;

namespace ObnoLix
{
    public class TrapsManager
    {
        /// <summary>
        /// Instance of class. Singleton pattern.
        /// </summary>
        public static TrapsManager Instance 
        {
            get
            {
                // The field initializer creates the instance when the type is initialized, so the
                // constructor and its connection attempt run before the first caller gets the
                // instance; an exception there surfaces as a TypeInitializationException.
                return m_Instanse;
            }
        }

        /// <summary>
        /// Instanse of the class.
        /// </summary>
        private static TrapsManager m_Instanse = new TrapsManager();

        /// <summary>
        /// Communication port.
        /// </summary>
        private static int COMM_PORT { get { return int.Parse(Utility.ConfigWrapper.Instance.Read("NorthboundPort")); } }

        /// <summary>
        /// Object to send traps.
        /// </summary>
        private NorthboundIfcApi m_trapsApi;

        /// <summary>
        /// Create Trap manager.
        /// </summary>
        private TrapsManager()
        {
            m_trapsApi = new NorthboundIfcApi();
            // COMM_PORT reads and parses the "NorthboundPort" setting again on each access; a
            // non-numeric value makes int.Parse throw inside the constructor.
            m_trapsApi.Open("localhost", COMM_PORT);
        }

        #region CRUD

        /// <summary>
        /// Add trap to data base.
        /// </summary>
        /// <param name="trap">SNMP trap.</param>
        /// <returns>Added trap.</returns>
        internal TrapClient AddTrapClient(TrapClient trap, TrapClientFilter filter)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                // Both forms of the filter are set: Filtering gets the serialized text and Filter
                // keeps the object that GetIpsByFilter later compares with Equals.
                trap.Filtering = filter.SerializeFilter();
                trap.Filter = filter;
                context.AddToTrapClients(trap);
                // The insert is saved first, and only then does SetChange record it; the second
                // SaveChanges commits that change record.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, trap, ChangeStatus.Insert);
                context.SaveChanges();

                LogManager.AddLog(Category.User, LogCategory.SNMP, string.Format(Resources.LogsResources.Log_TrapClientAdded, trap.Ip), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);

                return trap;
            }   
        }

        /// <summary>
        /// Remove trap from data base.
        /// </summary>
        /// <param name="id">Trap id.</param>
        internal void RemoveTrapClient(int id)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                // An unknown id finds nothing, so nothing is logged, deleted or recorded.
                TrapClient trap = context.TrapClients.FirstOrDefault(t => t.Id == id);
                if (trap != null)
                {
                    LogManager.AddLog(Category.User, LogCategory.SNMP, string.Format(Resources.LogsResources.Log_TrapClientRemoved, trap.Ip), UserManager.GetCurrentUser(context), System.Diagnostics.TraceEventType.Information);

                    // The log entry is written before the delete, and SetChange follows it; one
                    // SaveChanges commits both the delete and the change record.
                    context.DeleteObject(trap);
                    ChangeMonitor.Instance.SetChange(context, trap, ChangeStatus.Delete);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Upadte trap in data base.
        /// </summary>
        /// <param name="trap">Trap.</param>
        /// <returns>Updated trap.</returns>
        internal TrapClient UpdateTrapClient(TrapClient trap, TrapClientFilter filter)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                
                // The client must already exist: for an unknown Id, currentTrap is null and the
                // next assignment throws NullReferenceException.
                TrapClient currentTrap = context.TrapClients.FirstOrDefault(t => t.Id == trap.Id);
                // Only Ip, IsEnabled and the filter are copied from the passed trap; its other
                // values are ignored.
                currentTrap.Ip = trap.Ip;
                currentTrap.IsEnabled = trap.IsEnabled;

                currentTrap.Filtering = filter.SerializeFilter();
                currentTrap.Filter = filter;

                ChangeMonitor.Instance.SetChange(context, currentTrap, ChangeStatus.Update);
                context.SaveChanges();

                return currentTrap;
            }
        }
        #endregion

        #region Public methodes
        /// <summary>
        /// Return all trap from data base.
        /// </summary>
        /// <returns>List of Trap.</returns>
        internal List<TrapClient> GetTrapClients()
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                // ToList runs the query before the context is disposed at the end of the using
                // block.
                return context.TrapClients.ToList();
            }
        }

        /// <summary>
        /// Send trap.
        /// </summary>
        /// <param name="alarm">Alarm.</param>
        internal void SendTrap(Alarm alarm)
        {
            // The client lookup runs first; when no client matches, no Trap is built and nothing
            // is sent.
            string[] ips = GetIpsByFilter(alarm);

            if (ips.Count() > 0)
            {
                Trap trap = new Trap(alarm);
                SendTrap(trap, ips);
            }
        }
        #endregion

        #region Private Methods
        private string[] GetIpsByFilter(Alarm alarm)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                TrapClientFilter filter = alarm.BuildFilter();

                // Only enabled clients are loaded, and their filters are compared in memory, one
                // row at a time, as the query is enumerated.
                var trapClients = context.TrapClients.Where(t=>t.IsEnabled==true);
                List<string> ipsTemp = new List<string>();

                // Any exception while enumerating or comparing is written to the debug log and
                // swallowed, so the IPs gathered before the failure are still returned and sent
                // to.
                try
                {
                    foreach (TrapClient trap in trapClients)
                    {
                        if (trap.Filter.Equals(filter))
                        {
                            ipsTemp.Add(trap.Ip);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                }

                return ipsTemp.ToArray();
            }
        }

        private void SendTrap(Trap trap, string[] ips)
        {
            // One call sends the trap's OID and varbinds to every matched address.
            m_trapsApi.SendSnmpTrap(ips,
                                      trap.Oid,
                                      trap.Varbinds.ToArray());
        }
        #endregion
    }
}
