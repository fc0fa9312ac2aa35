/*
 * Keeps work orders moving through their life cycle in the database and creates, updates, cancels
 * and deletes them on request. A singleton starts a background thread when the class is first
 * used. Every three seconds that thread loads the work orders that are due, executes them and
 * saves them. In online mode it then calls CheckCurrent, which places at most one waiting work
 * order of each kind into each scanner that has none. The create, delete and query methods each
 * open their own WebEntityWrapper context or use the one they are given, and most of them record a
 * ChangeStatus entry next to the save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Linq;
using System.Threading;
using ConfigurationManager = ObnoLix.ConfigurationManager;
using ObnoLix.Utility;
using ObnoLix.SiteLicenseService;
using System.Transactions;
using System.Data.SqlClient;

namespace ObnoLix
{
    /// <summary>
    /// Most members run on the caller's thread. Run works on the background thread, each pass with
    /// its own context, so the two sides share only the database and the static compiled queries.
    /// </summary>
    public class WorkOrdersManager
    {
        /// <summary>
        /// Configuration key read by GetWorkOrders(int, int). Its value must parse as an int,
        /// because int.Parse throws on anything else.
        /// </summary>
        private const string WO_COUNT = "WorkOrdersCount";
        /// <summary>
        /// Maximum number of ids sent to the WorkOrdersDeleteByIDList stored procedure in one call.
        /// </summary>
        private const int DELETE_BULK = 5000;

        /// <summary>
        /// The polling thread running Run. ResumeWOThread replaces it with a new thread once it is
        /// no longer alive.
        /// </summary>
        private Thread m_workOrderThread;
        /// <summary>
        /// Built eagerly, so the first access to the type runs the private constructor, and that
        /// constructor starts the polling thread.
        /// </summary>
        private static WorkOrdersManager m_Instanse = new WorkOrdersManager();
        
       
        /// <summary>
        /// The single shared manager. There is no public constructor, so all access goes through
        /// here.
        /// </summary>
        public static WorkOrdersManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        #region Constructors

        /// <summary>
        /// Starting the thread here means no separate start call is needed. Polling begins as soon
        /// as the instance exists.
        /// </summary>
        private WorkOrdersManager()
        {
            InitWOThread();
        }

        #endregion


        #region Execute WO

        /// <summary>
        /// The thread is marked as background, so it does not keep the process alive on shutdown.
        /// Its culture is set before Start, so every pass formats and parses with the configured
        /// culture.
        /// </summary>
        private void InitWOThread()
        {
            m_workOrderThread = new Thread(Run);
            m_workOrderThread.Name = "WOThread";
            m_workOrderThread.IsBackground = true;
            // Must come before Start so the culture is in place for the first pass of Run.
            ConfigurationManager.Instance.SetCulture(m_workOrderThread);
            m_workOrderThread.Start();
        }

        /// <summary>
        /// Creates and starts a fresh thread only when the current one has ended, for example after
        /// StopWOThread. Calling it while the thread runs does nothing, so two polling threads
        /// never run at the same time from this call.
        /// </summary>
        internal void ResumeWOThread()
        {
            if (!m_workOrderThread.IsAlive)
            {
                InitWOThread();
            }
        }

        /// <summary>
        /// Aborts the polling thread only if it is running, so a second call after the thread has
        /// ended is a no-op.
        /// </summary>
        internal void StopWOThread()
        {
            if (m_workOrderThread.IsAlive)
            {
                m_workOrderThread.Abort();
            }
        }

        /// <summary>
        /// Selects work orders with status 0 whose start date has passed, and work orders with
        /// status 1 whose due date has passed, ordered by start date and then id. DateTime.Now is
        /// part of the compiled expression, so it is taken again on each invocation and not frozen
        /// when the query is compiled.
        /// </summary>
        private static readonly Func<WebEntities, IQueryable<WorkOrder>> m_queryGetWoToExecute =
            CompiledQuery.Compile((WebEntities context) => context.WorkOrders.Where(wo => 
                                                                                      wo.Status == 0 && wo.StartDate <= DateTime.Now ||
                                                                                      wo.Status == 1 && wo.DueDate <= DateTime.Now)
                                                                                 .OrderBy(wo => wo.StartDate).ThenBy(wo => wo.WoID));

        /// <summary>
        /// Endless polling loop. Each pass loads the due work orders, executes each executable one,
        /// saves it, and in online mode calls CheckCurrent. Any exception in a pass is logged and
        /// the loop carries on after the usual pause.
        /// </summary>
        private void Run()
        {
            // Ends only when the thread is aborted, because every exception inside a pass is
            // caught below.
            while (true)
            {
                try
                {
                    // A new context for each pass, so entities from an earlier pass are not
                    // tracked across passes.
                    using (var wrapper = new WebEntityWrapper())
                    {
                        var context = wrapper.Context;

                        // Materialized with ToList before the loop so that SaveChanges inside the
                        // loop does not run while the query is still being enumerated.
                        List<WorkOrder> executableWos =
                            m_queryGetWoToExecute.Invoke(context).ToList();
                        foreach (WorkOrder wo in executableWos)
                        {
                            // Adds a two-second grace period on the local clock. For example, a
                            // work order starting at 10:00:00 that is loaded at 10:00:01 is
                            // skipped. It runs on the next pass about three seconds later, at
                            // 10:00:04.
                            if (wo is IExecutableWo && wo.StartDate.AddSeconds(2) <= DateTime.Now)
                            {
                                // Loads the port connection and its ports only when the reference
                                // has a key but is not loaded yet, so Execute sees both ports. A
                                // work order with no connection at all is left as it is.
                                if (wo.PortConnection == null &&
                                    wo.PortConnectionReference.EntityKey != null)
                                {
                                    wo.PortConnectionReference.Load();
                                    wo.PortConnection.LoadPorts();                                    
                                }
                                // Same lazy load for the scanner port when it has a key but is not
                                // loaded yet.
                                if (wo.ScannerPort == null &&
                                    wo.ScannerPortReference.EntityKey != null)
                                {
                                    wo.ScannerPortReference.Load();
                                }

                                (wo as IExecutableWo).Execute(context);

                                // Records an Update change for the executed work order before
                                // saving, so the change entry and the new state are written
                                // together.
                                wo.SetChanges(context, ChangeStatus.Update);
                                // Each work order is saved right after it runs, so one failure
                                // does not undo work orders already saved earlier in this pass.
                                try
                                {
                                    context.SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                                }
                                catch (Exception e)
                                {
                                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, e);

                                    // On a failed save, the client values of the batch and of the
                                    // pending change records are kept over the store values, and
                                    // the save is tried once more. If that retry throws, the
                                    // exception leaves the loop, reaches the outer catch, and the
                                    // remaining work orders wait for the next pass.
                                    context.Refresh(RefreshMode.ClientWins, executableWos);
                                    context.Refresh(RefreshMode.ClientWins, context.Changes);
                                    context.SaveChanges();
                                }
                            }
                        }

                        // Runs once per pass after the whole batch has been handled, and only in
                        // online mode.
                        if (LicensingManager.Instance.IsServerOnlineMode())
                        {
                            CheckCurrent();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                }

                // The three-second pause also follows a failed pass, so a repeating error is
                // logged at most once every three seconds or so.
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Loads every work order that has a scanner and groups them by the scanner's EquipID. For
        /// each scanner it does two separate checks. If none of its executable work orders is in
        /// the scanner, the earliest current one that CanExecute is added. If none of its
        /// ScannerPortPanelWorkOrder items is in the scanner, the earliest current one of those is
        /// added. Each addition is saved at once.
        /// </summary>
        internal void CheckCurrent()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;


                // Touches wo.Scanner below, which the compiled query includes.
                List<WorkOrder> currWos = m_queryGetCurrent.Invoke(context).ToList();


                if (currWos.Count > 0)
                {
                    // The ids are distinct, so each scanner key is added once and the Contains
                    // check below never skips one.
                    int[] scannerIds = currWos.Select(wo => wo.Scanner.EquipID).Distinct().ToArray();
                    Dictionary<int, List<WorkOrder>> groupByScanner = new Dictionary<int, List<WorkOrder>>();
                    
                    foreach (int scannerId in scannerIds)
                    {
                        if (!groupByScanner.Keys.Contains(scannerId))
                        {
                            groupByScanner.Add(scannerId, currWos.Where(wo => wo.Scanner.EquipID == scannerId).ToList());
                        }
                    }

                    try
                    {
                        // A work order counts for a scanner when its Scanner.EquipID matches. Each
                        // group keeps all statuses, and the filter to current status happens per
                        // check below.
                        foreach (int scannerId in groupByScanner.Keys)
                        {
                            List<WorkOrder> sortCurr =
                                groupByScanner[scannerId].OrderBy(wo => wo.StartDate).ThenBy(wo => wo.WoID).ToList();
                            // Any executable work order already marked InScanner blocks a new one
                            // for this scanner, whatever its status.
                            if (sortCurr.Where(wo => wo is IExecutableWo && wo.StatusInScanner == (int)WoInScanner.InScanner).Count() == 0)
                            {
                                sortCurr = sortCurr.Where(wo => wo.Status == (int)WoStatus.Current).ToList();
                                // Picks by start date, then id. For example, two current work
                                // orders both starting at 09:00 with ids 5 and 3: id 3 is tried
                                // first. If its CanExecute returns false, id 5 is taken. If no
                                // candidate qualifies, nothing is added.
                                IExecutableWo wo = sortCurr.OrderBy(wo1 => wo1.StartDate).ThenBy(wo1 => wo1.WoID).Where(wo1 => wo1 is IExecutableWo && (wo1 as IExecutableWo).CanExecute()).FirstOrDefault() as IExecutableWo;
                                if (wo != null)
                                {
                                    wo.AddToScanner();
                                    context.SaveChanges();
                                }
                            }

                            // Built from the full group, not from the filtered sortCurr, so this
                            // check is independent of the result of the first one.
                            List<ScannerPortPanelWorkOrder> scannerPortsWo = groupByScanner[scannerId].OfType<ScannerPortPanelWorkOrder>().ToList();
                            if (scannerPortsWo.Where(wo => wo.StatusInScanner == (int)WoInScanner.InScanner).Count() == 0)
                            {
                                scannerPortsWo = scannerPortsWo.Where(wo => wo.Status == (int)WoStatus.Current).ToList();
                                // No CanExecute filter here: the earliest current
                                // ScannerPortPanelWorkOrder is added whenever the scanner holds
                                // none.
                                ScannerPortPanelWorkOrder wo = scannerPortsWo.OrderBy(wo1 => wo1.StartDate).ThenBy(wo1 => wo1.WoID).FirstOrDefault();

                                if (wo != null)
                                {
                                    wo.AddToScanner();
                                    context.SaveChanges();
                                }                                
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // One failure ends the loop over the remaining scanners for this call.
                        // After logging, the context is refreshed keeping client values and saved
                        // once more. An exception from that save is not caught here.
                        CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, e);

                        context.Refresh(RefreshMode.ClientWins, groupByScanner);
                        context.SaveChanges();
                    }
                }
            }
        }


        // the outlet reports a complete connection: its outlet to device work orders are done
        internal void FindToCompleteConnection(Outlet outlet)
        {
            // A complete outlet connection is treated as a connect event with DeviceAndSwitch
            // status that discovery did not trigger.
            FindWorkOrdersToComplete(outlet.Port, true, OutletStatus.DeviceAndSwitch, false);
        }

        /// <summary>
        /// Sends a port event to the FindToComplete method of each work order kind that can involve
        /// that port type. A panel port is checked against four kinds and an outlet port against
        /// one. For a smart panel port, the smart patch cord check runs only when the server is not
        /// in online mode.
        /// </summary>
        internal void FindWorkOrdersToComplete(Port port, bool isConnect,
                OutletStatus? status, bool discoveryTrigger)
        {

            using (var wrapper = new WebEntityWrapper())
            {

                WebEntities context = wrapper.Context;


                // The type tests are not exclusive with the smart panel test further down, so one
                // port can go through both.
                if (port is BasePanelPort)
                {
                    WorkOrderBB_PanelOutlet.FindToComplete(port as BasePanelPort, isConnect, status, discoveryTrigger);
                    WorkOrderBB_PanelPanel.FindToComplete(port as BasePanelPort, isConnect, status, discoveryTrigger);
                    WorkOrderFB_EndDevicePanel.FindToComplete(port as BasePanelPort, isConnect, status, discoveryTrigger, false);
                    WorkOrderFF_EndDevicePanel.FindToComplete(port, isConnect, status, discoveryTrigger);
                }
                else if (port is OutletPort)
                {
                    // Only one kind of work order is checked for an outlet port.
                    WorkOrderFF_OutletDevice.FindToComplete(port as OutletPort, isConnect, status, discoveryTrigger); 
                }

                // Getting patch cord autoRecognition
                if (port is SmartPanelPort)
                {
                    // In online mode this check does not run for smart panel ports. Only the
                    // offline path completes smart patch cord work orders from here.
                    if (!LicensingManager.Instance.IsServerOnlineMode())
                    {
                        WorkOrderFF_SmartPatchCord.OfflineFindToComplete(port as SmartPanelPort, true);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Keyset paging, newest first, with the page size read from configuration. A startId of 0
        /// returns the newest page. Any other value returns work orders with ids strictly below it.
        /// For example, with a page size of 50 and a newest id of 1000, the first page is 1000 to
        /// 951, and passing 951 gives 950 to 901.
        /// </summary>
        internal List<WorkOrder> GetWorkOrders(int startId, int count)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                var portConnections = context.PortConnections.Include("Port1").Include("Port2").ToList();
                var scanners = context.ScannerPorts.ToList();
                List<WorkOrder> list = new List<WorkOrder>();
                if (startId == 0)
                {
                    // int.Parse throws if the configured page size is missing or not numeric.
                    list = context.WorkOrders.OrderByDescending(a => a.WoID).Take(int.Parse(ConfigWrapper.Instance.Read(WO_COUNT))).ToList();
                }
                else
                {
                    list = context.WorkOrders.Where(a => a.WoID < startId).OrderByDescending(a => a.WoID).Take(int.Parse(ConfigWrapper.Instance.Read(WO_COUNT))).ToList();
                }
                return list;
            }
        }

        /// <summary>
        /// Get WO.
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>WO</returns>
        internal WorkOrder GetWorkOrder(int id)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // Eagerly loads the scanner with its license, the connection, the scanner port and
                // both users in one query. It returns null when no work order has this id.
                WorkOrder workOrder = context.WorkOrders.Include("Scanner.ScannerLicense").Include("PortConnection").Include("ScannerPort").Include("CreatedUser").Include("AssignedUser").FirstOrDefault(wo => wo.WoID == id);

                // The connection's ports and their parents are loaded while the context is still
                // open, so they can be read after it is disposed.
                if (workOrder != null && workOrder.PortConnection != null)
                {
                    workOrder.PortConnection.LoadPorts();
                    workOrder.PortConnection.Port1.LoadParent();
                    workOrder.PortConnection.Port2.LoadParent();                    
                }

                if (workOrder != null && workOrder.ScannerPort != null)
                {
                    workOrder.ScannerPort.ScannerReference.CreateSourceQuery().Include("ScannerLicense");
                }

                return workOrder;
            }
        }

        /// <summary>
        /// Cancel WO.
        /// </summary>
        /// <param name="id">Id WO</param>
        /// <returns>WO</returns>
        internal WorkOrder Cancel(int id)
        {
            // Returns null when the id is not found. Otherwise the work order is cancelled through
            // MakeCancel with true and saved.
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                WorkOrder wo = WorkOrder.GetWorkOrder(id, context);

                if (wo != null)
                {
                    wo.MakeCancel(context, true);
                    context.SaveChanges();
                }

                return wo;
            }
        }

        /// <summary>
        /// Deletes WO.
        /// </summary>
        /// <param name="woId">Id</param>
        internal void DeleteWo(int woId)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Alarms and the connection are included so they can be deleted or loaded below
                // without more round trips.
                WorkOrder wo = context.WorkOrders.Include("Alarms").Include("PortConnection")
                    .FirstOrDefault(a => a.WoID == woId);

                if (wo == null)
                {
                    return;
                }

                // A current work order cannot be deleted and raises InvalidOperationException. An
                // unknown id just returns without error.
                if (wo.Status == (int)WoStatus.Current)
                {
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_CannotDeleteCurrent);
                }

                if (wo.PortConnection != null)
                {
                    wo.PortConnection.LoadPorts();
                }

                // Copied to a list first, because DeleteObject removes each alarm from wo.Alarms,
                // and enumerating the live collection while it changes would throw.
                var tempCachedAlarms = wo.Alarms.ToList();
                for (int i = 0; i < tempCachedAlarms.Count; i++)
                {
                    ChangeMonitor.Instance.SetChange(context, tempCachedAlarms[i], ChangeStatus.Delete);
                    context.DeleteObject(tempCachedAlarms[i]);
                }

                // The alarms and their change records are saved before the work order is deleted,
                // so the work order row goes only after its alarms are gone.
                context.SaveChanges();

                wo.SetChanges(context, ChangeStatus.Delete);
                context.DeleteObject(wo);

                context.SaveChanges();
            }
        }


        /// <summary>
        /// Removes duplicate ids, loads the matching work orders with their connection and scanner
        /// port, and passes them to the context-based overload. Ids with no matching row are
        /// dropped here.
        /// </summary>
        internal static void DeleteWorkOrders(List<WoId> workOrdersIds)
        {
            List<WorkOrder> workOrders = new List<WorkOrder>();

            WebEntities context;

            using (var wrapper = new WebEntityWrapper())
            {
                workOrders = new List<WorkOrder>();

                context = wrapper.Context;

                var ids = workOrdersIds.Select(i => i.Id).Distinct().ToList();
                workOrders = context.WorkOrders.Include("PortConnection").Include("ScannerPort").Where(wo => ids.Contains(wo.WoID)).ToList();

                DeleteWorkOrders(workOrders, context);
            }

            
        }

        /// <summary>
        /// Cancels the open ones among four work order kinds, then deletes every listed work order
        /// through the WorkOrdersDeleteByIDList stored procedure in batches. This runs on a
        /// separate SqlConnection, so the deletion happens outside the context. Callers that keep
        /// using the context refresh the deleted entities afterwards.
        /// </summary>
        internal static void DeleteWorkOrders(List<WorkOrder> workOrders, WebEntities context)
        {
            // An empty list returns before any SQL connection is opened and before the channel
            // cache is updated.
            if (workOrders.Count == 0)
            {
                return;
            }
            
            var wos = new List<WoId>();
            foreach (var wo in workOrders)
            {
                // Avoid deleting duplicate WOs
                if (wos.FirstOrDefault(id => id.Id == wo.WoID) == null)
                {
                    // Work orders already Done or Cancelled are not cancelled again. Only the four
                    // kinds listed are cancelled, and any other kind is deleted without
                    // cancelling.
                    if (wo.Status != (int)WoStatus.Done && wo.Status != (int)WoStatus.Cancelled)
                    {
                        if (wo is WorkOrderFF_SmartPatchCord 
                            || wo is WorkOrderFF_PanelPanel
                            || wo is WorkOrderFF_EndDevicePanel
                            || wo is ScannerPortPanelWorkOrder)
                        {
                            wo.MakeCancel(context, false);
                        }
                    }
                    wos.Add(new WoId(wo.WoID));

                    // Saves after each distinct work order, so each cancellation is stored before
                    // the next one is handled.
                    context.SaveChanges();
                }
            }

            using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
            {
                connection.Open();

                SqlCommand sprocCmd = connection.CreateCommand();
                sprocCmd.CommandText = "WorkOrdersDeleteByIDList";
                sprocCmd.CommandType = CommandType.StoredProcedure;

                
                // The ids go as one table-valued parameter with a single int column, filled again
                // for each batch.
                SqlParameter paramIDs = new SqlParameter("@IDs", SqlDbType.Structured);

                DataTable dtIDs = new DataTable("DataType");
                dtIDs.Columns.Add("Id", typeof(int));
                try
                {
                    // For example, 12,000 ids: the first call sends ids 1 to 5000, which leaves
                    // 7000. The second call sends the next 5000, which leaves 2000. The third call
                    // sends the last 2000 and then breaks, because 2000 is not more than
                    // DELETE_BULK. Exactly 5000 ids make one call.
                    while (wos.Count > 0)
                    {
                        sprocCmd.Parameters.Clear();
                        dtIDs.Rows.Clear();
                        
                        // Take only reads the first DELETE_BULK ids. The removal below moves the
                        // window forward.
                        foreach (WoId woId in wos.Take(DELETE_BULK))
                        {
                            dtIDs.Rows.Add(woId.Id);
                        }                        

                        paramIDs.Value = dtIDs;
                        sprocCmd.Parameters.Add(paramIDs);
                        sprocCmd.ExecuteNonQuery();

                        if (wos.Count > DELETE_BULK)
                        {
                            wos.RemoveRange(0, DELETE_BULK);
                        }
                        else
                        {
                            break;
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, e);
                    // Logged and rethrown, so callers still see the failure after the finally
                    // block has run.
                    throw;
                }
                finally
                {
                    // The connection is closed and the channel cache is updated whether or not
                    // every batch succeeded.
                    connection.Close();

                    ChannelManager.Instance.UpdateCachedChannels(null);
                }
            }
        }

        /// <summary>
        /// Deletes all work orders of one scanner with a single store function call, then updates
        /// the cached channels.
        /// </summary>
        internal void DeleteAll(int scannerEquipId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                context.WorkOrdersDeleteByScannerID(scannerEquipId);
                ChannelManager.Instance.UpdateCachedChannels(null);
            }
        }

        /// <summary>
        /// Deletes the work orders on the location, then reloads each one from the store so the
        /// context reflects the rows removed by the stored procedure.
        /// </summary>
        internal void DeleteWorkOrdersByLocation(int locationId, WebEntities context)
        {
            List<WorkOrder> workOrders = Instance.GetWorkOrdersByLocation(locationId, context).ToList();

            DeleteWorkOrders(workOrders, context);
            workOrders.ForEach(wo => context.Refresh(RefreshMode.StoreWins, wo));
        }

        /// <summary>
        /// Sets WO Status to done.
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>WO</returns>
        internal WorkOrder MakeDone(int id)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Returns null for an unknown id. Otherwise MakeDone runs with false and the
                // change is saved.
                WorkOrder workOrder = WorkOrder.GetWorkOrder(id, context);
                if (workOrder != null)
                {
                    workOrder.MakeDone(context, false);
                    context.SaveChanges();
                }

                return workOrder;
            }
        }

        /// <summary>
        /// Brings a PastDue work order back to current with a new one-hour window. Any other
        /// status, or a work order that CanBeUpdated rejects, is returned unchanged and not saved.
        /// </summary>
        internal WorkOrder BackToCurrent(int id)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                WorkOrder workOrder = WorkOrder.GetWorkOrder(id, context);
                if (workOrder != null)
                {
                    if (workOrder.CanBeUpdated(context) && workOrder.Status == (int)WoStatus.PastDue)
                    {
                        // For example, called at 14:20, the new start is 14:20 and the new due
                        // date is 15:20.
                        workOrder.DueDate = DateTime.Now.AddHours(1);
                        workOrder.StartDate = DateTime.Now;
                        workOrder.SetStatus(WoStatus.Current);
                        workOrder.SetChanges(context, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                }

                return workOrder;
            }
        }

        /// <summary>
        /// Creates and stores a ScannerPortPanelWorkOrder for one scanner port, then returns it.
        /// </summary>
        internal WorkOrder AddScannerPortPanelWorkOrder(int scannerPortID, bool isConnect, int createdUser, int assignedUser, string details)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;


                ScannerPortPanelWorkOrder wo = new ScannerPortPanelWorkOrder(scannerPortID, isConnect, createdUser, assignedUser, details, context);
                
                // The work order is saved first, and the Insert change is recorded and saved in a
                // second step after the row has been written.
                context.AddToWorkOrders(wo);
                context.SaveChanges();
                wo.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();

                return wo;
            }
        }

        /// <summary>
        /// Updates WO.
        /// </summary>
        /// <param name="workOrder">WO</param>
        /// <param name="assignedUserId">Assigned user id</param>
        /// <returns>WO</returns>
        internal WorkOrder Update(WorkOrder workOrder, int assignedUserId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // The work order is looked up again in this context by its id. Only that tracked
                // copy is changed, and a missing id raises ArgumentNullException.
                WorkOrder wo = WorkOrder.GetWorkOrder(workOrder.WoID, context);
                if (wo == null)
                {
                    throw new ArgumentNullException("null reference", "Work order");
                }

                // FirstOrDefault gives null when no user has this id, and that null is passed on
                // to wo.Update.
                User assignedUser = context.Users.FirstOrDefault(u => u.UserID == assignedUserId);

                wo.Update(context, workOrder, assignedUser);
                context.SaveChanges();
                
                // The Update change is recorded after the first save has stored the new values.
                wo.SetChanges(context, ChangeStatus.Update);
                context.SaveChanges();

                return workOrder;
            }
        }

        /// <summary>
        /// Counts every work order in the table, whatever its status.
        /// </summary>
        internal int GetWorkOrdersNum()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                int count = context.WorkOrders.Count();
                return count;
            }
        }


        /// <summary>
        /// Matches work orders whose connection has either end on this rack equipment, or whose
        /// scanner port belongs to a panel with this EquipID.
        /// </summary>
        internal List<WorkOrder> GetWorkOrdersByRackEquipment(int equipId, WebEntities context)
        {
            DateTime now = DateTime.Now;
            List<WorkOrder> result = context.WorkOrders.Include("PortConnection").Include("ScannerPort").Where(
                                        wo => (wo.PortConnection != null &&
                                               (wo.PortConnection.Port1.RackEquipment.EquipID == equipId 
                                                || wo.PortConnection.Port2.RackEquipment.EquipID == equipId)) 
                                                || (wo.ScannerPort != null && wo.ScannerPort.BasePanel != null && wo.ScannerPort.BasePanel.EquipID == equipId)).ToList();
            return result;
        }


        /// <summary>
        /// Matches when either end of the work order's port connection is at the given location.
        /// </summary>
        internal List<WorkOrder> GetWorkOrdersByLocation(int locationId, WebEntities context)
        {
            var result = context.WorkOrders.Include("PortConnection").Where(
                                         wo => wo.PortConnection.Port1.Location.LocationID == locationId 
                                         || wo.PortConnection.Port2.Location.LocationID == locationId).ToList();
            return result;
        }

        /// <summary>
        /// Returns every work order whose scanner port has the given id, in the caller's context.
        /// </summary>
        internal List<WorkOrder> GetScannerPortWorkOrders(int scannerPortId, WebEntities context)
        {
            var scannerPorts = context.ScannerPorts.ToList();
            return context.WorkOrders.Where(wo => (wo.ScannerPort.ScannerPortID == scannerPortId)).ToList();
        }

        /// <summary>
        /// Matches when either end of the work order's port connection is the given port.
        /// </summary>
        internal List<WorkOrder> GetPortWorkOrders(int portId, WebEntities context)
        {
            DateTime now = DateTime.Now;
            var result = context.WorkOrders.Include("PortConnection").Where(
                                         wo => wo.PortConnection.Port1.PortId == portId 
                                         || wo.PortConnection.Port2.PortId == portId).ToList();
            return result;
        }

        /// <summary>
        /// Deletes every work order tied to the equipment and returns them after reloading each one
        /// from the store. A null equipment raises InvalidOperationException before anything is
        /// queried.
        /// </summary>
        internal List<WorkOrder> DeleteWorkOrdersByRackEquipment(RackEquipment equip, WebEntities context)
        {            
            if (equip == null)
            {
                throw new InvalidOperationException(
                        string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.RackEquip_NotExists,
                                      string.Empty));
            }

            List<WorkOrder> workOrders = Instance.GetWorkOrdersByRackEquipment(equip.EquipID, context);
            DeleteWorkOrders(workOrders, context);
                        
            // The stored procedure ran outside the context, so each entity is refreshed with store
            // values to bring the context in line with the database.
            foreach (var wo in workOrders)
            {
                context.Refresh(RefreshMode.StoreWins, wo);
            }
            
            return workOrders;
        }
     
        /// <summary>
        /// Picks the validation for the port pair and hands it to that work order kind. The first
        /// matching test wins, both port orders are tried for mixed pairs, and a pair that matches
        /// no test returns without any check. The scanner found by the callee is written to a local
        /// and not returned.
        /// </summary>
        internal static void ValidateScannerConnection(Port source, Port.Side sourcePortSide, 
                                                    Port target, Port.Side targetPortSide)
        {
            Scanner scanner = null;

            // Only the source side is tested here, so a panel pair whose source is Back goes to
            // this check whatever the target side is.
            if (source is BasePanelPort && target is BasePanelPort && sourcePortSide == Port.Side.Back)
            {
                // Panel - Panel
                WorkOrderBB_PanelPanel.ValidateScannerConnection(source as BasePanelPort, target as BasePanelPort, ref scanner, false);
                return;
            }

            // No side is checked for panel-outlet pairs.
            if (source is BasePanelPort && target is OutletPort)
            {
                // Panel - Outlet
                WorkOrderBB_PanelOutlet.ValidateScannerConnection(source as BasePanelPort, target as OutletPort, ref scanner, false);
                return;
            }

            if (target is BasePanelPort && source is OutletPort)
            {
                // Panel - Outlet
                WorkOrderBB_PanelOutlet.ValidateScannerConnection(target as BasePanelPort, source as OutletPort, ref scanner, false);
                return;
            }

            // End device to panel with the panel on its Front side. The Back-side case is handled
            // further down by another kind.
            if (source is RackEndDevicePort && target is BasePanelPort && targetPortSide == Port.Side.Front)
            {
                 // Panel - EndDevice
                WorkOrderFF_EndDevicePanel.ValidateScannerConnection(target as BasePanelPort, source as RackEndDevicePort, ref scanner, false);
                return;
            }

            if (target is RackEndDevicePort && source is BasePanelPort && sourcePortSide == Port.Side.Front)
            {
                // Panel - EndDevice
                WorkOrderFF_EndDevicePanel.ValidateScannerConnection(source as BasePanelPort, target as RackEndDevicePort, ref scanner, false);
                return;
            }

            // Outlet-device pairs are checked in both orders, with the outlet always passed first.
            if (source is OutletPort && target is DevicePort)
            {
                // Outlet - Device
                WorkOrderFF_OutletDevice.ValidateScannerConnection(source as OutletPort, target as DevicePort, ref scanner, false);
                return;
            }

            if (target is OutletPort && source is DevicePort)
            {
                // Outlet - Device
                WorkOrderFF_OutletDevice.ValidateScannerConnection(target as OutletPort, source as DevicePort, ref scanner, false);
                return;
            }

            // Scanner front to back in other types of connection has no sense

            if (source is RackEndDevicePort && target is BasePanelPort && targetPortSide == Port.Side.Back)
            {
                // Panel - EndDevice
                WorkOrderFB_EndDevicePanel.ValidateScannerConnection(target as BasePanelPort, source as RackEndDevicePort, ref scanner, false);
                return;
            }

            if (target is RackEndDevicePort && source is BasePanelPort && sourcePortSide == Port.Side.Back)
            {
                // Panel - EndDevice
                WorkOrderFB_EndDevicePanel.ValidateScannerConnection(source as BasePanelPort, target as RackEndDevicePort, ref scanner, false);
                return;
            }

            // Reached only when earlier tests failed, for example when the source is a panel on
            // its Front side. The target panel is passed first here.
            if (source is BasePanelPort && target is BasePanelPort && targetPortSide == Port.Side.Front)
            {
                // Panel - Panel
                WorkOrderFF_PanelPanel.ValidateScannerConnection(target as BasePanelPort, source as BasePanelPort, ref scanner, false);
            }
        }

        /// <summary>
        /// Creates WorkOrder with all detecting Port types.
        /// </summary>
        /// <param name="source">Source Port.</param>
        /// <param name="sourcePortSide">Side of Source Port.</param>
        /// <param name="target">Target Port.</param>
        /// <param name="targetPortSide">Side of Target Port.</param>
        /// <param name="createdUserId">User created connection.</param>
        /// <param name="details">Comment for WorkOrder (Optional).</param>
        /// <param name="isAttach">Is Attach currrent operation (else disconnect).</param>
        /// <param name="start">Start time.</param>
        internal static void CreateWorkOrder(Port source, Port.Side sourcePortSide,
                                             Port target, Port.Side targetPortSide,
                                             int createdUserId, int assignedUserId, string details, bool isAttach,
                                             DateTime start, DateTime end, bool isSystemWo = false)
        {
            // Each test pairs port types with sides. The first match creates the work order and
            // returns, and no match throws WO_IncorrectType. Both ports on Back create the
            // panel-panel kind.
            if (source is BasePanelPort && target is BasePanelPort && sourcePortSide == Port.Side.Back && targetPortSide == Port.Side.Back)
            {
                CreateWorkOrderBB_PanelPanel(source, target, createdUserId, assignedUserId, details, isAttach);
                return;
            }
            
            // Panel-outlet pairs in either order need both sides to be Back. Otherwise they fall
            // through to the following tests.
            if ((source is BasePanelPort && target is OutletPort) ||
                (target is BasePanelPort && source is OutletPort))
            {
                if (sourcePortSide == Port.Side.Back &&
                    targetPortSide == Port.Side.Back)
                {
                    CreateWorkOrderBB_PanelOutlet(source, target, createdUserId, assignedUserId, details, isAttach);
                    return;
                }
            }

            // Panel and end device with both sides Front.
            if ((source is RackEndDevicePort && target is BasePanelPort) ||
                (target is RackEndDevicePort && source is BasePanelPort))
            {
                if (sourcePortSide == Port.Side.Front &&
                    targetPortSide == Port.Side.Front)
                {
                    CreateWorkOrderFF_PanelEndDevice(source, target, start, end, createdUserId, assignedUserId, details, isAttach);
                    return;
                }
            }

            // Panel and end device with different sides, in either direction. Both sides Back
            // matches neither test and ends in the exception.
            if ((source is RackEndDevicePort && target is BasePanelPort) ||
                (target is RackEndDevicePort && source is BasePanelPort))
            {
                if (sourcePortSide != targetPortSide)
                {
                    CreateWorkOrderFB_EndDevicePanel(source, target, start, end, createdUserId, assignedUserId, details, isAttach);
                    return;
                }
            }

            if ((source is OutletPort && target is DevicePort) ||
                (target is OutletPort && source is DevicePort))
            {
                if (sourcePortSide == Port.Side.Front &&
                    targetPortSide == Port.Side.Front)
                {
                    CreateWorkOrderFF_OutletDevice(source, target, start, end, createdUserId, assignedUserId, details, isAttach); 
                    return;
                }
            }

            // This test comes before the general Front-Front panel test. That keeps smart pairs
            // away from CreateWorkOrderFF_PanelPanel, which rejects smart panel ports.
            if (source is SmartPanelPort && target is SmartPanelPort &&
                sourcePortSide == Port.Side.Front && targetPortSide == Port.Side.Front)
            {
                CreateWorkOrderFF_SmartPatchCord(source, target, start, end, createdUserId, assignedUserId, details, isAttach);
                return;
            }

            if (source is BasePanelPort && target is BasePanelPort && 
                sourcePortSide == Port.Side.Front && targetPortSide == Port.Side.Front)
            {
                CreateWorkOrderFF_PanelPanel(source, target, start, end, createdUserId, assignedUserId, details, isAttach, isSystemWo); 
                return;
            }
           
            
            // For example, an outlet port and a panel port with both sides Front match no test and
            // end here.
            throw new InvalidOperationException(
                PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_IncorrectType);
        }




        /// <summary>
        /// Needs two non-smart panel ports and puts the PP panel in panelA and the other in panelB.
        /// When the source panel is PP, the target must be CC. When the source isn't PP, it becomes
        /// panelB whatever its type, and the target must be PP. Pairs that don't fit return without
        /// creating anything.
        /// </summary>
        private static void CreateWorkOrderFF_PanelPanel(Port sourcePort, Port targetPort, 
            DateTime start, DateTime end, int createdUserId, int assignedUserId, string details, bool isAttach, bool isSystemWo = false)
        {
            BasePanelPort panelA = null;
            BasePanelPort panelB = null;

                // Throws InvalidCastException for a non-panel port or a smart panel port.
                if (!(sourcePort is BasePanelPort && targetPort is BasePanelPort) ||
                    sourcePort is SmartPanelPort ||
                    targetPort is SmartPanelPort)
                {
                    throw new InvalidCastException();
                }
                // For example, a CC source with a PP target gives panelB as the source and panelA
                // as the target. A PP source with a PP target leaves panelB null and returns
                // below.
                if ((sourcePort as BasePanelPort).Panel.PanelType == (int)ScannerPortType.PP)
                {
                    panelA = sourcePort as BasePanelPort;
                    if ((targetPort as BasePanelPort).Panel.PanelType == (int)ScannerPortType.CC)
                    {
                        panelB = targetPort as BasePanelPort;
                    }
                }
                else
                {
                    panelB = sourcePort as BasePanelPort;
                    if ((targetPort as BasePanelPort).Panel.PanelType == (int)ScannerPortType.PP)
                    {
                        panelA = targetPort as BasePanelPort;
                    }
                }

                // This mismatch is a silent return, not an exception like the type check above.
                if (panelA == null || panelB == null )
                {
                    return;
                }

                using (var wrapper = new WebEntityWrapper())
                {
                    var context = wrapper.Context;

                    WorkOrderFF_PanelPanel workOrder = new WorkOrderFF_PanelPanel(panelA, panelB, isAttach, start, end, createdUserId, assignedUserId, details, context, isSystemWo);

                    context.AddToWorkOrders(workOrder);
                    
                    // The completion check runs before the first save, so a connection already in
                    // place can settle the new work order at once.
                    workOrder.CheckToComplete(null, context, true);

                    // If the first save fails, duplicate change records are removed from the
                    // context. The Insert change is then recorded and the second save is tried.
                    try
                    {
                        context.SaveChanges();
                    }
                    catch (Exception)
                    {
                        ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                    }
                    workOrder.SetChanges(context, ChangeStatus.Insert);
                    context.SaveChanges();
                }
 
        }

        // a patch cord between smart panels, made as AttachPCs makes it
        private static void CreateWorkOrderFF_SmartPatchCord(Port sourcePort, Port targetPort, DateTime start,
            DateTime end, int createdUserId, int assignedUserId, string details, bool isAttach)
        {
            // Only the source is cast to SmartPanelPort. The port whose panel is PP becomes PpId
            // and the other becomes CcId, so the stored order does not depend on the argument
            // order.
            bool isSourcePP = (sourcePort as SmartPanelPort).SmartPanel.PanelType == (int)ScannerPortType.PP;
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // No completion check runs here, unlike the other kinds. The work order is saved
                // and then its Insert change is recorded and saved.
                WorkOrder workOrder = new WorkOrderFF_SmartPatchCord(new PatchCordWoValue { PpId = isSourcePP ? sourcePort.PortId : targetPort.PortId,
                    CcId = isSourcePP ? targetPort.PortId : sourcePort.PortId, IsConnect = isAttach, Start = start, End = end,
                    CreatedUserId = createdUserId, AssignedUserId = assignedUserId, Details = details }, context);

                context.AddToWorkOrders(workOrder);
                context.SaveChanges();

                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Both ports must be panel ports, or InvalidCastException is thrown. They go to the
        /// constructor in the order given.
        /// </summary>
        private static void CreateWorkOrderBB_PanelPanel(Port sourcePort, Port targetPort, 
            int createdUserId, int assignedUserId, string details, bool isAttach)
        {
            if (!(sourcePort is BasePanelPort && targetPort is BasePanelPort))
            {
                throw new InvalidCastException();
            }
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Then the same sequence as the other kinds: add, check for completion, save, on
                // failure remove duplicate changes, record the Insert and save again.
                WorkOrderBB_PanelPanel workOrder = new WorkOrderBB_PanelPanel(	sourcePort as BasePanelPort, targetPort as BasePanelPort,
                                                                                isAttach, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(workOrder);
                
                workOrder.CheckToComplete(null, context, true);
                    
                
                try {
                    context.SaveChanges();
                }                
                catch (Exception e) {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }
                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
           

        }

        /// <summary>
        /// Puts the pair in panel-then-outlet order, whichever port came first. Any other pair of
        /// types throws InvalidCastException.
        /// </summary>
        private static void CreateWorkOrderBB_PanelOutlet(Port sourcePort, Port targetPort, 
            int createdUserId, int assignedUserId, string details, bool isAttach)       
        {
            BasePanelPort panel = null;
            OutletPort outlet = null;

            if (sourcePort is BasePanelPort && targetPort is OutletPort)
            {
                panel = sourcePort as BasePanelPort;
                outlet = targetPort as OutletPort;
            }
            else if (targetPort is BasePanelPort && sourcePort is OutletPort)
            {
                panel = targetPort as BasePanelPort;
                outlet = sourcePort as OutletPort;
            }

            if (panel == null || outlet == null)
            {
                throw new InvalidCastException();
            }

            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                WorkOrderBB_PanelOutlet workOrder = new WorkOrderBB_PanelOutlet(panel, outlet, isAttach, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(workOrder);

                workOrder.CheckToComplete(null, context, true);
                    
                try {
                    context.SaveChanges();
                }                
                catch (Exception e) {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }
                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Puts the pair in panel and end device order, whichever way it arrived, and throws
        /// InvalidCastException for other types. The start and end times go to the work order, and
        /// the save sequence matches the other kinds.
        /// </summary>
        private static void CreateWorkOrderFF_PanelEndDevice(Port sourcePort, Port targetPort, 
            DateTime start, DateTime end, int createdUserId, int assignedUserId, string details, bool isAttach)   
        {
            RackEndDevicePort endDevice = null;
            BasePanelPort panel = null;

            if (sourcePort is RackEndDevicePort && targetPort is BasePanelPort)
            {
                endDevice = sourcePort as RackEndDevicePort;
                panel = targetPort as BasePanelPort;
            }
            else if (targetPort is RackEndDevicePort && sourcePort is BasePanelPort)
            {
                endDevice = targetPort as RackEndDevicePort;
                panel = sourcePort as BasePanelPort;
            }

            if (endDevice == null || panel == null)
            {
                throw new InvalidCastException();
            }

            using (var wrapper = new WebEntityWrapper())
            {
                DateTime now = DateTime.Now;

                WebEntities context = wrapper.Context;

                WorkOrder workOrder = new WorkOrderFF_EndDevicePanel(panel, endDevice, isAttach, start, end, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(workOrder);
                
                workOrder.CheckToComplete(null, context, true);
                    
                
                try {
                    context.SaveChanges();
                }                
                catch (Exception e) {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }
                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Puts the pair in outlet-then-device order whichever way it arrived, and throws
        /// InvalidCastException for other types.
        /// </summary>
        private static void CreateWorkOrderFF_OutletDevice(Port sourcePort, Port targetPort, DateTime start, 
            DateTime end, int createdUserId, int assignedUserId, string details, bool isAttach)   
        {
            OutletPort outlet = null;
            DevicePort device = null;

            if (sourcePort is OutletPort && targetPort is DevicePort)
            {
                outlet = sourcePort as OutletPort;
                device = targetPort as DevicePort;
            }
            else if (targetPort is OutletPort && sourcePort is DevicePort)
            {
                outlet = targetPort as OutletPort;
                device = sourcePort as DevicePort;
            }

            if (outlet == null || device == null)
            {
                throw new InvalidCastException();
            }

            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // This constructor takes the time window before the attach flag, unlike the panel
                // kinds.
                WorkOrder workOrder = new WorkOrderFF_OutletDevice(outlet, device, start, end, isAttach, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(workOrder);
                
                workOrder.CheckToComplete(null, context, true);
                    
                
                try {
                    context.SaveChanges();
                }                
                catch (Exception e) {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }
                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Same normalizing as the Front-Front end device case. The chosen kind is the one for
        /// panels and end devices on different sides.
        /// </summary>
        private static void CreateWorkOrderFB_EndDevicePanel(Port sourcePort, Port targetPort, DateTime start, 
            DateTime end, int createdUserId, int assignedUserId, string details, bool isAttach)   
        {
            BasePanelPort panel = null;
            RackEndDevicePort endDevice = null;

            if (sourcePort is BasePanelPort && targetPort is RackEndDevicePort)
            {
                panel = sourcePort as BasePanelPort;
                endDevice = targetPort as RackEndDevicePort;
            }
            else if (targetPort is BasePanelPort && sourcePort is RackEndDevicePort)
            {
                panel = targetPort as BasePanelPort;
                endDevice = sourcePort as RackEndDevicePort;
            }

            if (panel == null || endDevice == null)
            {
                throw new InvalidCastException();
            }

            using (var wrapper = new WebEntityWrapper())
            {
                DateTime now = DateTime.Now;

                WebEntities context = wrapper.Context;

                WorkOrder workOrder = new WorkOrderFB_EndDevicePanel(panel, endDevice, isAttach, start, end, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(workOrder);
                
                workOrder.CheckToComplete(null, context, true);
                    
                
                try {
                    context.SaveChanges();
                }                
                catch (Exception e) {
                    ChangeMonitor.Instance.DeleteDuplicateChanges(context);
                }
                workOrder.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }


        #region Filtering methods

        /// <summary>
        /// Returns the open work orders on one connection. A null connection gives an empty list
        /// without opening a context.
        /// </summary>
        internal List<WorkOrder> GetWorkOrders(PortConnection connection)
        {
            if (connection == null)
            {
                return new List<WorkOrder>();
            }
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // Open means any status other than Done or Cancelled, so PastDue and current work
                // orders are both included.
                List<WorkOrder> workOrders = context.WorkOrders.Include("PortConnection").
                        Where(wo => wo.PortConnection.Id == connection.Id && 
                                    wo.Status != (int)WoStatus.Done
                                    && wo.Status != (int)WoStatus.Cancelled).ToList();

                return workOrders;
            }

        }

        /// <summary>
        /// Every work order that has a scanner, with the scanner included, whatever its status.
        /// CheckCurrent groups and filters them in memory.
        /// </summary>
        private static readonly Func<WebEntities, IQueryable<WorkOrder>> m_queryGetCurrent =
            CompiledQuery.Compile((WebEntities context) => context.WorkOrders.Include("Scanner").Where(wo => wo.Scanner != null));
                        

        #endregion

    }
}
