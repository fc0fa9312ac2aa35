/*
 * Creates, confirms, updates and removes connections between ports, covering both patch cords
 * (front-to-front links between smart or contact panel ports) and general port connections on
 * either side of a port. Public entry points each open their own WebEntityWrapper context, resolve
 * ports or cords inside it, and pass that context down to helpers that set the connection status.
 * Each status change is saved, then reported to ChangeMonitor and saved again, and then
 * ChannelManager's cached channels are refreshed for the ports involved. Work-order variants use
 * the AttachedWO and DetachedWO statuses and add records through WorkOrdersManager or
 * WorkOrderFF_SmartPatchCord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObnoLix.HelperClasses;
using PropertiesHelper.Resources.Exceptions;
using PropertiesHelper.Resources.Messages;
using CommonServersLib;
using System.Data.SqlClient;
using System.Data;
using ObnoLix.Managers;
using System.Data.Entity;

namespace ObnoLix
{
    /// <summary>
    /// Stateless helper with only static members; the one constant sets the batch size for bulk
    /// patch cord deletion.
    /// </summary>
    public class PortConnectionManager
    {
        /// <summary>
        /// Number of ids sent per stored procedure call in DeletePatchCordByIds; for example 12000
        /// ids are sent as batches of 5000, 5000 and 2000.
        /// </summary>
        private const int DELETE_BULK = 5000;

        #region SNMP Scanner support

        /// <summary>
        /// Updates patch cord from scanner notification report
        /// </summary>
        /// 
        /// <param name="scannerPpPort">Scanner PP port number</param>
        /// <param name="panelPpPort">Panel PP port number</param>
        /// <param name="scannerCcPort">Scanner CC port number</param>
        /// <param name="panelCcPort">Panel CC port number</param>
        /// 
        /// <exception cref="System.ArgumentNullException">System.ArgumentNullException</exception>
        internal static PatchCord AddPatchCordByScannerReport(int scannerEquipID, int scannerPpPort, int panelPpPort, int scannerCcPort, int panelCcPort)
        {
            #region Prepare entities

            // Everything below runs in one context, so the scanner ports, panel ports and the new
            // cord are tracked together and saved by the same SaveChanges calls.
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                // A scanner port is found by its number, its type (PP or CC) and the scanner's
                // EquipID.
                ScannerPort scannerPpPortEntity = ScannerPort.GetScannerPort(
                        scannerPpPort, (int)ScannerPortType.PP, scannerEquipID, entities);
                ScannerPort scannerCcPortEntity = ScannerPort.GetScannerPort(
                        scannerCcPort, (int)ScannerPortType.CC, scannerEquipID, entities);

                // A missing scanner port of either type stops the report with an
                // ArgumentNullException.
                if (scannerPpPortEntity == null || scannerCcPortEntity == null)
                {
                    throw new ArgumentNullException(ExceptionsResources.PC_CreateFailed_NoPanelPorts);
                }

                // `x is SmartPanel == false` parses as `(x is SmartPanel) == false`, so both
                // scanner ports must be bound to a panel that is a SmartPanel.
                if (scannerPpPortEntity.BasePanel == null
                    || scannerCcPortEntity.BasePanel == null
                    || scannerPpPortEntity.BasePanel is SmartPanel == false
                    || scannerCcPortEntity.BasePanel is SmartPanel == false)
                {
                    throw new ArgumentNullException(ExceptionsResources.PC_CreateFailed_NoPanelPorts);
                }

                // Panel ports are found on the panel that each scanner port is bound to, using the
                // panel-side port number and the same PP or CC type; either result may be null.
                SmartPanelPort panelPpPortEntity = SmartPanelPort.GetPanelPort(
                      scannerPpPortEntity.BasePanel.EquipID, panelPpPort, (int)ScannerPortType.PP, entities);
                SmartPanelPort panelCcPortEntity = SmartPanelPort.GetPanelPort(
                        scannerCcPortEntity.BasePanel.EquipID, panelCcPort, (int)ScannerPortType.CC, entities);
            
                #endregion


                #region Perform update

	            // isWo is false, so a new or reused cord gets status Attached; null comes back
	            // when a panel port is missing or a cord between these fronts already has a status
	            // other than Detached.
	            PatchCord pc = AttachPatchCordPorts(panelPpPortEntity, panelCcPortEntity, false, entities);

                if (pc != null)
                {
                    // AttachPatchCordPorts resets IsConnected to false, so it is set here after
                    // the attach; linking the Scanner is what lets GetScannerPatchCords find this
                    // cord later.
                    pc.IsConnected = true;
                    pc.Scanner = 
                        entities.RackEquipment.OfType<Scanner>().FirstOrDefault<Scanner>(s => s.EquipID == scannerEquipID);
	                // Only IsConnected and the Scanner link are saved here; the attach already
	                // saved the cord itself.
	                entities.SaveChanges();
                }
                
    	        // A null result means no cord was created or reused for this report.
    	        return pc;

                #endregion
            }
        }

        #endregion

        #region Patch cords control

        /// <summary>
        /// Handles each requested pair in list order: both ports must exist as SmartPanelPort and
        /// support a front-to-front connection, then the PP port attaches to or detaches from the
        /// CC port, and with isWo a work order is recorded. An exception ends the loop and skips
        /// the remaining items.
        /// </summary>
        internal static void AddPatchCordsByUserRequest(List<PatchCordWoValue> patchCordsValues, bool isWo)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;

                foreach (PatchCordWoValue wo in patchCordsValues)
                {
                    // The lookup is limited to SmartPanelPort, so an id that belongs to any other
                    // port type is reported as not existing.
                    SmartPanelPort pp =
                        entities.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.PortId == wo.PpId);
                    SmartPanelPort cc =
                        entities.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.PortId == wo.CcId);
                    if (pp == null)
                    {
                        throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, wo.PpId));
                    }
                    if (cc == null)
                    {
                        throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists , wo.CcId));
                    }
                    // Parents are loaded before the connection check, as the id-based AttachPorts
                    // also does.
                    pp.LoadParent();
                    cc.LoadParent();
                    if (!AssetsManager.Instance.IsConnectionSupported(pp, Port.Side.Front, cc, Port.Side.Front))
                    {
                        throw new InvalidOperationException(ExceptionsResources.PortConnections_InvalidPortAttachment);
                    }

                    
                    
                    if (wo.IsConnect)
                    {
                        // The PP port starts the attach and the CC port is passed as the
                        // front-side target.
                        pp.AttachFrontPort(cc, Port.Side.Front, entities, isWo);
                    }
                    else
                    {
                        // A detach is driven by the PP port alone; the CC port is only used for
                        // the checks above.
                        pp.DetachFrontPort(entities, isWo);    
                    }
                    if (isWo)
                    {
                        // The work order is saved before SetChanges is called on it, and a second
                        // SaveChanges stores what SetChanges recorded.
                        WorkOrderFF_SmartPatchCord wo2 = new WorkOrderFF_SmartPatchCord(wo, entities);
                        entities.AddToWorkOrders(wo2);
                        entities.SaveChanges();

                        wo2.SetChanges(entities, ChangeStatus.Insert);
                        entities.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Connects two contact panel ports found by auto detection. The attach is always made with
        /// isWo true, and a work order follows with -1 for both user ids and the current time as
        /// both start and end.
        /// </summary>
        internal static void AddPatchCordsByAutoDetect(ContactPanelPort ppPort, ContactPanelPort ccPort)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;

                if (!AssetsManager.Instance.IsConnectionSupported(ppPort, Port.Side.Front, ccPort, Port.Side.Front))
                {
                    throw new InvalidOperationException(ExceptionsResources.PortConnections_InvalidPortAttachment);
                }
                if (ppPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, ppPort.PortId));
                }
                if (ccPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, ccPort.PortId));
                }

                // Passing true makes this a work-order attach, matching the work order created
                // next.
                ppPort.AttachFrontPort(ccPort, Port.Side.Front, entities, true);

                // -1 fills both user id arguments, since this connection comes from detection and
                // not from a user.
                WorkOrdersManager.CreateWorkOrder(ppPort, Port.Side.Front, ccPort, Port.Side.Front,
                    -1, -1, MessageResources.WorkOrder_AutoDetect_Details, true, DateTime.Now, DateTime.Now, true);
            }
        }

        /// <summary>
        /// Sets or clears the design flag of one patch cord by id and saves it; an unknown id
        /// throws an ArgumentNullException that includes the id.
        /// </summary>
        internal static void DesignPatchCord(int id, bool isDesign)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                PatchCord pc = GetPatchCord(id, entities);
                if (pc != null)
                {
                    pc.Design(isDesign, true);
                }
                else
                {
                    throw new ArgumentNullException("Patch cord " + id + " is not found");
                }
                entities.SaveChanges();
            }
        }

        /// <summary>
        /// Confirms a scanner's cords as designed. Only cords with status Attached are considered,
        /// so AttachedWO and detached cords are skipped, and nothing is saved when the scanner has
        /// no cords.
        /// </summary>
        internal static void ConfirmPatchCordsInScanner(int scannerId, bool isDesign)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetScannerPatchCords(scannerId, entities);
                if (pcs.Count > 0)
                {
                    ConfirmPatchCords(pcs.Where(pc => pc.Status == (int)PortConnection.ConnectionStatus.Attached).ToList(), isDesign);
                    entities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Same as ConfirmPatchCordsInScanner, but the cords come from GetPanelPatchCords, which
        /// matches a panel at either end of the cord.
        /// </summary>
        internal static void ConfirmPatchCordsInPanel(int panelId, bool isDesign)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetPanelPatchCords(panelId, entities);
                if (pcs.Count > 0)
                {
                    ConfirmPatchCords(pcs.Where(pc => pc.Status == (int)PortConnection.ConnectionStatus.Attached).ToList(),
                        isDesign);
                    entities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// A cord is designed only when it is physically connected and not yet designed, when its
        /// Port1 id appears as Port1 in no other listed cord and its Port2 id as Port2 in no other,
        /// and when it has no work order still open. For example, if two cords both have Port1 id
        /// 7, neither is confirmed. Uniqueness is checked only within the passed list.
        /// </summary>
        private static void ConfirmPatchCords(List<PatchCord> patchCords, bool isDesign)
        {
            foreach (PatchCord patchCord in patchCords)
            {
                if (patchCord.IsConnected && !patchCord.IsDesigned)
                {
                    if (patchCords.Where(pc => pc.Port1.PortId == patchCord.Port1.PortId).Count() == 1)
                    {
                        if (patchCords.Where(pc => pc.Port2.PortId == patchCord.Port2.PortId).Count() == 1)
                        {
                            // The status values are copied into locals that the lambda below uses;
                            // a work order counts as open unless it is Done or Cancelled.
                            int done = (int)WoStatus.Done;
                            int cancelled = (int)WoStatus.Cancelled;

                            if (patchCord.WorkOrders
                                .OfType<WorkOrderFF_SmartPatchCord>()
                                .Where(wo => wo.Status != done && wo.Status != cancelled)
                                .Count() == 0)
                            {
                                patchCord.Design(isDesign, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cords are not removed here. Each of the scanner's cords is detached with status Detached
        /// and both flags cleared, and each detach saves on its own.
        /// </summary>
        internal static void DeleteAllPatchCords(int scannerEquipID)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetScannerPatchCords(scannerEquipID, entities);
                foreach (PatchCord pc in pcs)
                {
                    DetachPorts(pc, entities, false);
                }
            }
        }

        /// <summary>
        /// Detaches every cord with an end on the panel, using the same per-cord save as
        /// DeleteAllPatchCords.
        /// </summary>
        internal static void DeletePanelPatchCords(int panelId)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetPanelPatchCords(panelId, entities);
                foreach (PatchCord pc in pcs)
                {
                    DetachPorts(pc, entities, false);
                }
            }
        }

        internal static void DeletePatchCordByIds(List<int> ids)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
            {
                connection.Open();
                SqlCommand command = connection.CreateCommand();
                command.CommandText = "PatchCordsDeleteByIDList";
                command.CommandType = CommandType.StoredProcedure;

                // One parameter and one DataTable are reused for every batch; clearing the command
                // parameters and the rows before each batch keeps earlier ids from being sent
                // again.
                SqlParameter parameter = new SqlParameter("@IDs", SqlDbType.Structured);
                DataTable idTable = new DataTable("DataType");
                idTable.Columns.Add("Id", typeof(System.Int32));
                try
                {
                    // Trace for 12000 ids: the first pass sends ids 0 to 4999 and removes them,
                    // leaving 7000; the second sends 5000 more and leaves 2000; the third sends
                    // the last 2000 and breaks. An empty list runs no batch.
                    while (ids.Count > 0)
                    {
                        command.Parameters.Clear();
                        idTable.Rows.Clear();
                        foreach (int id in ids.Take(DELETE_BULK))
                        {
                            idTable.Rows.Add(id);
                        }
                        parameter.Value = idTable;
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQuery();
                        // The caller's list is modified: ids from every sent batch except the last
                        // are removed from it.
                        if (ids.Count > DELETE_BULK)
                        {
                            ids.RemoveRange(0, DELETE_BULK);
                        }
                        else
                        {
                            break;
                        }

                    }
                }
                catch (Exception ex)
                {
                    // The exception goes to LogDebug together with the debug-log setting and is
                    // then rethrown with `throw;`, which keeps the original stack trace.
                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                    throw;
                }
                finally
                {
                    // This runs after success, failure or an empty list, so the cached channels
                    // are refreshed in every case.
                    connection.Close();
                    ChannelManager.Instance.UpdateCachedChannels(null);
                }
            }
        }

        /// <summary>
        /// The context is disposed on return, so both ports and their RackEquipment are loaded
        /// eagerly here for callers that read them afterwards.
        /// </summary>
        internal static PatchCord GetPatchCord(int pcId)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                return entities.PortConnections.OfType<PatchCord>()
                    .Include("Port1.RackEquipment")
                    .Include("Port2.RackEquipment")
                    .FirstOrDefault(pc => pc.Id == pcId);
            }
        }

        /// <summary>
        /// Returns the scanner's cords in every status, with both ports loaded; the filter uses the
        /// Scanner link set by AddPatchCordByScannerReport.
        /// </summary>
        internal static List<PatchCord> GetScannerPatchCords(int scannerId, WebEntities context)
        {
            return
                context.PortConnections.OfType<PatchCord>().Include("Port1").Include("Port2").
                    Where(pc => pc.Scanner.EquipID == scannerId).ToList();
        }

        /// <summary>
        /// Returns the cords in every status where either end's equipment is the given panel, with
        /// both ports loaded.
        /// </summary>
        internal static List<PatchCord> GetPanelPatchCords(int panelId, WebEntities context)
        {
            return
                context.PortConnections.OfType<PatchCord>().Include("Port1").Include("Port2").
                    Where(pc => pc.Port1.RackEquipment.EquipID == panelId || pc.Port2.RackEquipment.EquipID == panelId).
                    ToList();
        }

        /// <summary>
        /// Gets the first patch cord which is connected to specified panel port
        /// </summary>
        /// <param name="portID">port ID</param>
        /// <returns>patch cord</returns>
        internal static PatchCord GetPcByPanelPort(int portID)
        {
            // Any status other than Detached matches, so cords that are AttachedWO or DetachedWO
            // are returned too; the ports are not included and the context is disposed on return.
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                return entities.PortConnections.OfType<PatchCord>().FirstOrDefault(p => (p.Port1.PortId == portID ||
                    p.Port2.PortId == portID) && p.Status != (int)PortConnection.ConnectionStatus.Detached);
            }
        }

        /// <summary>
        /// Nothing related is included, so navigation properties are not loaded when the context is
        /// disposed on return.
        /// </summary>
        internal static PatchCord GetPatchCordNoRef(int pcId)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                return entities.PortConnections.OfType<PatchCord>().
                    FirstOrDefault(pc => pc.Id == pcId);
            }
        }

        /// <summary>
        /// Runs in the caller's context, so the cord stays tracked and the caller's SaveChanges
        /// persists changes to it.
        /// </summary>
        internal static PatchCord GetPatchCord(int pcId, WebEntities context)
        {
            return context.PortConnections.OfType<PatchCord>().
                    FirstOrDefault(pc => pc.Id == pcId);
        }

        /// <summary>
        /// Resolves each port by its panel's EquipID and its port number, returns null if either
        /// port is missing, and otherwise looks for the cord the two ports share.
        /// </summary>
        internal static PatchCord GetPatchCord(int panelPpId, int panelCcId, int panelPpPortNum, int panelCcPortNum,
            WebEntities context)
        {
            SmartPanelPort pp = context.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.RackEquipment.EquipID
                == panelPpId && p.PortNum == panelPpPortNum);

            if (pp == null)
            {
                return null;
            }

            SmartPanelPort cc = context.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.RackEquipment.EquipID
                == panelCcId && p.PortNum == panelCcPortNum);

            if (cc == null)
            {
                return null;
            }

            return GetPatchCord(pp, cc, context);
        }

        /// <summary>
        /// Finds the shared cord by intersecting both ports' cord lists by Id: the first cord in
        /// the PP list that also appears in the CC list is returned, or null when there is none.
        /// </summary>
        internal static PatchCord GetPatchCord(SmartPanelPort ppPort, SmartPanelPort ccPort,
            WebEntities context)
        {
            if (ppPort == null || ccPort == null)
            {
                return null;
            }

            var pps = ppPort.GetPatchCords(false);
            var ccs = ccPort.GetPatchCords(false);

            foreach (PatchCord pc in pps)
            {
                PatchCord finded = ccs.FirstOrDefault(p => p.Id == pc.Id);
                if (finded != null)
                {
                    return finded;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies only the cable color, length and type from the given object onto the stored cord,
        /// reports both end ports as updated and saves; every other field of the argument is
        /// ignored.
        /// </summary>
        internal static void UpdatePatchCord(PatchCord patchCord)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;

                if (patchCord == null)
                {
                    throw new ArgumentNullException("Null reference", "PatchCord");
                }

                // An unknown Id throws InvalidOperationException rather than creating a cord.
                PatchCord pc = entities.PortConnections.OfType<PatchCord>()
                    .Include("Port1")
                    .Include("Port2")
                    .FirstOrDefault(pc1 => pc1.Id == patchCord.Id);

                if (pc == null)
                {
                    throw new InvalidOperationException("This patch cord does not exist");
                }

                pc.CableColor = patchCord.CableColor;
                pc.CableLength = patchCord.CableLength;
                pc.CableType = patchCord.CableType;

                entities.ApplyCurrentValues("PortConnections", pc);

                // The change is reported for both end ports, not for the cord itself.
                ChangeMonitor.Instance.SetChange(entities, pc.Port1, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(entities, pc.Port2, ChangeStatus.Update);

                entities.SaveChanges();
            }
        }

        #endregion

        #region Ports connections control

        /// <summary>
        /// Clears the design flag on a scanner's cords; see RemoveDesignPatchCords.
        /// </summary>
        internal static void RemoveScannerDesignPatchCords(int scannerEquipID)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetScannerPatchCords(scannerEquipID, entities);

                RemoveDesignPatchCords(entities, pcs);
            }
        }

        /// <summary>
        /// Clears the design flag on a panel's cords at either end; see RemoveDesignPatchCords.
        /// </summary>
        internal static void RemovePanelDesignPatchCords(int panelId)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;
                List<PatchCord> pcs = GetPanelPatchCords(panelId, entities);

                RemoveDesignPatchCords(entities, pcs);
            }
        }

        /// <summary>
        /// Only cords that are both designed and Attached are changed: the flag is cleared, each
        /// end port is reported as updated, and a cord never physically connected is detached. A
        /// null or empty list returns without saving.
        /// </summary>
        private static void RemoveDesignPatchCords(WebEntities context, List<PatchCord> patchCords)
        {
            if (patchCords == null || patchCords.Count == 0)
            {
                return;
            }

            List<int> detached = new List<int>();

            foreach (PatchCord pc in patchCords.Where(pc => pc.IsDesigned && pc.Status == (int)PortConnection.ConnectionStatus.Attached))
            {
                //Design off
                pc.IsDesigned = false;

                // Each existing end port is reported as updated.
                if (pc.Port1 != null && !detached.Contains(pc.Port1.PortId))
                {
                    ChangeMonitor.Instance.SetChange(context, pc.Port1, ChangeStatus.Update);
                }
                if (pc.Port2 != null && !detached.Contains(pc.Port2.PortId))
                {
                    ChangeMonitor.Instance.SetChange(context, pc.Port2, ChangeStatus.Update);
                }

                //If this port wasn't connected physically remove it
                if (!pc.IsConnected)
                {
                    // DetachPorts saves on its own; the SaveChanges below stores the cleared
                    // design flags of the other cords.
                    DetachPorts(pc, context, false);
                }
            }

            context.SaveChanges();
        }

        /// <summary>
        /// Creates or reuses a front-to-front PatchCord between two ports. A matching cord whose
        /// status is anything other than Detached blocks the attach and returns null; for example,
        /// one left as DetachedWO is not reused. A new or reused cord gets both flags cleared and
        /// status Attached or AttachedWO.
        /// </summary>
        internal static PatchCord AttachPatchCordPorts(Port port1, Port port2, bool isWo, WebEntities context)
        {
            if (port1 == null || port2 == null)
            {
                return null;
            }

            // Both orientations match: with port1 id 10 and port2 id 20, a stored cord with Port1
            // 20 and Port2 10 is found too.
            PatchCord pc = context.PortConnections.OfType<PatchCord>().FirstOrDefault(c =>
                (c.Port1.PortId == port1.PortId && c.Port1Side == (int)Port.Side.Front
                && c.Port2.PortId == port2.PortId && c.Port2Side == (int)Port.Side.Front)
                ||
                (c.Port2.PortId == port1.PortId && c.Port2Side == (int)Port.Side.Front
                 && c.Port1.PortId == port2.PortId && c.Port1Side == (int)Port.Side.Front));

            if (pc != null)
            {
                if (pc.Status != (int)PortConnection.ConnectionStatus.Detached)
                {
                    return null;
                }
            }

            bool isNew = false;

            if (pc == null)
            {
                //create new port conection
                pc = new PatchCord();
                pc.Port1 = port1;
                pc.Port1Side = (int)Port.Side.Front;
                pc.Port2 = port2;
                pc.Port2Side = (int)Port.Side.Front;
                context.AddToPortConnections(pc);
                isNew = true;
            }

            // Both flags start false; AddPatchCordByScannerReport sets IsConnected only after this
            // returns.
            pc.IsConnected = false;
            pc.IsDesigned = false;
            if (isWo)
            {
                pc.Status = (int)PortConnection.ConnectionStatus.AttachedWO;
            }
            else
            {
                pc.Status = (int)PortConnection.ConnectionStatus.Attached;
            }
            // The status is saved first, then the change is reported as Insert for a new cord or
            // Update for a reused one and saved again, and finally the cache is refreshed for both
            // ports.
            context.SaveChanges();



            ChangeMonitor.Instance.SetChange(context, pc, (isNew)?ChangeStatus.Insert:ChangeStatus.Update);
            context.SaveChanges();
            ChannelManager.Instance.UpdateCachedChannels(new List<Port>() { port1, port2});

            return pc;
        }
        /// <summary>
        /// Attaches any sides of two ports with a plain PortConnection in a new context. With
        /// isPreloaded the ports' own IsConnectionExists checks replace the database query, pc
        /// stays null, and a new row is always created, so a Detached row is not reused on that
        /// path.
        /// </summary>
        internal static PortConnection AttachPorts(Port port1, Port.Side port1Side, Port port2, Port.Side port2Side, bool isWo, bool isPreloaded = false)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                WebEntities entities = context.Context;

                if (port1 == null || port2 == null)
                {
                    return null;
                }

                PortConnection pc = null;

                if (isPreloaded)
                {
                    // Either port already reporting a connection to the other on its given side
                    // stops the attach with null.
                    if (port1.IsConnectionExists(port1Side, port2.PortId) || port2.IsConnectionExists(port2Side, port1.PortId))
                    {
                        return null;
                    }
                }
                else
                {
                    // Like AttachPatchCordPorts, this matches both orientations, but on the
                    // requested sides rather than front only.
                    pc = entities.PortConnections.FirstOrDefault(c =>
                        (c.Port1.PortId == port1.PortId && c.Port1Side == (int)port1Side
                         && c.Port2.PortId == port2.PortId && c.Port2Side == (int)port2Side)
                        ||
                        (c.Port2.PortId == port1.PortId && c.Port2Side == (int)port1Side
                         && c.Port1.PortId == port2.PortId && c.Port1Side == (int)port2Side));
                }

                if (pc != null)
                {
                    if (pc.Status != (int)PortConnection.ConnectionStatus.Detached)
                    {
                        return null;
                    }
                }

                bool isNew = false;

                if (pc == null)
                {
                    //create new port conection
                    pc = new PortConnection();
                    pc.Port1 = port1;
                    pc.Port1Side = (int)port1Side;
                    pc.Port2 = port2;
                    pc.Port2Side = (int)port2Side;
                    entities.AddToPortConnections(pc);
                    isNew = true;
                }
                if (isWo)
                {
                    pc.Status = (int)PortConnection.ConnectionStatus.AttachedWO;
                }
                else
                {
                    pc.Status = (int)PortConnection.ConnectionStatus.Attached;
                }
                // Same order as AttachPatchCordPorts: save the status, report Insert or Update,
                // save again, then refresh the cache for both ports.
                entities.SaveChanges();

                ChangeMonitor.Instance.SetChange(entities, pc, (isNew) ? ChangeStatus.Insert : ChangeStatus.Update);
                entities.SaveChanges();
                ChannelManager.Instance.UpdateCachedChannels(new List<Port>() { port1, port2 });

                return pc;
            }
        }

        /// <summary>
        /// Sets a connection to Detached, or DetachedWO when isWo, clears a patch cord's flags,
        /// reports an Update, saves and refreshes the cache for both ports. Null returns false;
        /// otherwise the result is true.
        /// </summary>
        internal static bool DetachPorts(PortConnection conn, WebEntities context, bool isWo)
        {
            if (conn == null)
            {
                return false;
            }

            PortConnection.ConnectionStatus status = PortConnection.ConnectionStatus.Detached;
            if (isWo)
            {
                status = PortConnection.ConnectionStatus.DetachedWO;
            }

            // Nothing is saved when the connection already has the target status; for example,
            // Detached with isWo false returns true immediately, while DetachedWO with isWo false
            // is changed to Detached.
            if (conn.Status == (int)status)
            {
                return true;
            }
            
            conn.Status = (int)status;

            if (conn is PatchCord)
            {
                (conn as PatchCord).IsConnected = false;
                (conn as PatchCord).IsDesigned = false;
            }

            ChangeMonitor.Instance.SetChange(context, conn, ChangeStatus.Update);
            context.SaveChanges();
            ChannelManager.Instance.UpdateCachedChannels(new List<Port>() {conn.Port1, conn.Port2});

            return true;
        }

        /// <summary>
        /// Detaches both the front and the back connection of each port; a side without a
        /// connection gives null, so DetachPorts returns false and the port is skipped for that
        /// side.
        /// </summary>
        internal static void DetachAllConnections(IEnumerable<Port> ports, WebEntities context)
        {
            foreach (Port port in ports)
            {
                DetachPorts(port.GetPortConnection(Port.Side.Front), context, false);
                DetachPorts(port.GetPortConnection(Port.Side.Back), context, false);
            }
        }

        #region Port to Port connections control------------------------------------------------------------------------------

        /// <summary>
        /// Connect two specified ports, and create request only if isWO == true
        /// </summary>
        /// <param name="sourcePortId">one of the ports</param>
        /// <param name="targetPortId">other port</param>
        private static void AttachPorts(int sourcePortId, Port.Side sourcePortSide, int targetPortId, Port.Side targetPortSide, 
            int createdUserId, int assignedUserId, string details, bool isWo, DateTime start, DateTime end, bool isPreloaded = false)
        {
            // The id-based attach resolves both ports, refuses a side that already has a
            // connection, checks that the connection is supported (and, for work orders, valid for
            // the scanner), then lets one port drive the attach. Contact panel fronts are then
            // removed from auto detection, and for isWo a work order is created with the attach
            // flag true.
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                DateTime dtime = DateTime.Now;
                WebEntities entities = context.Context;

                Port sourcePort = entities.Ports.FirstOrDefault(p => p.PortId == sourcePortId);
                Port targetPort = entities.Ports.FirstOrDefault(p => p.PortId == targetPortId);

                if (sourcePort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, sourcePortId));
                }
                if (targetPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, targetPortId));
                }
                // GetPortConnection receives isPreloaded, so the busy check follows the same
                // preloaded or queried path as the attach.
                if (sourcePort.GetPortConnection(sourcePortSide, isPreloaded) != null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.Port_AttachedAlready, sourcePort.PortId));
                }
                if (targetPort.GetPortConnection(targetPortSide, isPreloaded) != null)
                {
                    throw new InvalidOperationException(
                        String.Format(ExceptionsResources.Port_AttachedAlready, targetPort.PortId));
                }


                // Parents are loaded before the support check and the port-type attach.
                sourcePort.LoadParent();
                targetPort.LoadParent();

                if (!AssetsManager.Instance.IsConnectionSupported(sourcePort, sourcePortSide, targetPort, targetPortSide))
                {
                    throw new InvalidOperationException(ExceptionsResources.PortConnections_InvalidPortAttachment);
                }

                // The scanner connection is validated only when a work order will be created.
                if (isWo)
                {
                        WorkOrdersManager.ValidateScannerConnection(sourcePort, sourcePortSide, targetPort, targetPortSide);
                }

                // The helper returns false only for a source of a port type it does not handle, so
                // the ports are retried with their roles swapped; for example, with an unhandled
                // source and a SwitchPort target, the switch port drives the attach. When neither
                // type is handled, an exception is thrown.
                if (!AttachPorts(sourcePort, sourcePortSide, targetPort, targetPortSide, createdUserId, assignedUserId, details, isWo, start, end, entities, isPreloaded))
                {
                    if (!AttachPorts(targetPort, targetPortSide, sourcePort, sourcePortSide, createdUserId, assignedUserId, details, isWo, start, end, entities, isPreloaded))
                    {
                        throw new InvalidOperationException(ExceptionsResources.PortConnections_InvalidPortAttachment);
                    }
                }

                // After the attach, a contact panel port whose front side is now used is removed
                // from auto detection.
                if (sourcePort is ContactPanelPort && sourcePortSide == Port.Side.Front)
                {
                    AutoDetectionManager.Instance.RemovePort(sourcePort);
                }
                if (targetPort is ContactPanelPort && targetPortSide == Port.Side.Front)
                {
                    AutoDetectionManager.Instance.RemovePort(targetPort);
                }

                if (isWo)
                {
                    WorkOrdersManager.CreateWorkOrder(sourcePort, sourcePortSide,  targetPort, targetPortSide, createdUserId, assignedUserId, details, true, start, end);

                }
            }
        }

        /// <summary>
        /// Attaches each listed pair in order through the id-based AttachPorts with isPreloaded
        /// true, each call in its own context. A null list returns at once, and an exception ends
        /// the loop, skipping the remaining pairs.
        /// </summary>
        internal static void AttachPorts(List<PortToAttach> portsToAttach, int createdUserId, int assignedUserId, string details, bool isWo)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                DateTime dtime = DateTime.Now;
                WebEntities entities = context.Context;

                if (portsToAttach == null)
                {
                    return;
                }

                // All ports and all port connections are read into this context before the loop.
                var ports = entities.Ports.ToList();
                var conns = entities.PortConnections.ToList();
                
                foreach (var ptatt in portsToAttach)
                {
                    AttachPorts(ptatt.SourcePortId, ptatt.SourcePortSide, ptatt.TargetPortId, ptatt.TargetPortSide,
                        createdUserId, assignedUserId, details, isWo, ptatt.Start, ptatt.End, true);
                }
            }
        }

        #region Helpers

        /// <summary>
        /// Chooses the attach by the source port's type: a BasePanelPort can attach on its back or
        /// front side, while DevicePort, SwitchPort, ServerPort and LanPort always use
        /// AttachFrontPort whatever sourcePortSide is. Any other type returns false so the caller
        /// can try the reverse order.
        /// </summary>
        private static bool AttachPorts(Port source, Port.Side sourcePortSide, Port target, Port.Side targetPortSide,
            int createdUserId, int assignedUserId, string details, bool isWo, DateTime start, DateTime end, WebEntities context, bool isPreloaded = false)
        {
            //if source is passive panel port
            if (source is BasePanelPort)
            {
                switch (sourcePortSide)
                {
                    case Port.Side.Back:
                        (source as BasePanelPort).AttachBackPort(target, targetPortSide, context, isWo, isPreloaded);
                        break;
                    case Port.Side.Front:
                        (source as BasePanelPort).AttachFrontPort(target, targetPortSide, context, isWo, isPreloaded);
                        break;
                    // Reached only for a Side value other than Back or Front.
                    default:
                        throw new InvalidOperationException();
                }
            }
            else if (source is DevicePort)
            {
                (source as DevicePort).AttachFrontPort(target, targetPortSide, context, isWo, isPreloaded);
            }
            else if (source is SwitchPort)
            {
                (source as SwitchPort).AttachFrontPort(target, targetPortSide, context, isWo, isPreloaded);
            }
            else if (source is ServerPort)
            {
                (source as ServerPort).AttachFrontPort(target, targetPortSide, context, isWo, isPreloaded);
            }
            else if (source is LanPort)
            {
                (source as LanPort).AttachFrontPort(target, targetPortSide, context, isWo, isPreloaded);
            }
            else
            {
                // False tells the caller that this port type cannot drive the attach.
                return false;
            }
            return true;
        }

        #endregion

        #endregion

        #region Port to Port connections disconnect---------------------------------------------------------------------------

        private static void DetachPorts(int sourcePortId, Port.Side sourcePortSide, 
            int targetPortId, Port.Side targetPortSide, 
            int createdUserId, int assignedUserId, string details, bool isWo, DateTime start, DateTime end, bool isPreloaded = false)
        {
            // The id-based detach requires the source side to hold a connection with status
            // exactly Attached that is not a PatchCord and that links these two ports in either
            // order. It then lets one port drive the detach and, for isWo, creates a work order
            // with the attach flag false.
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                DateTime dtime = DateTime.Now;
                WebEntities entities = context.Context;

                Port sourcePort = entities.Ports.FirstOrDefault(p => p.PortId == sourcePortId);
                Port targetPort = entities.Ports.FirstOrDefault(p => p.PortId == targetPortId);

                if (sourcePort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, sourcePortId));
                }
                if (targetPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, targetPortId));
                }

                PortConnection pc = sourcePort.GetPortConnection(sourcePortSide, isPreloaded);
                // AttachedWO and detached connections are rejected, because only status Attached
                // is accepted here.
                if (pc == null || pc.Status != (int)PortConnection.ConnectionStatus.Attached)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.Port_NotAttached, sourcePort.PortId, targetPortId));
                }
                // Patch cords are refused here; they are removed through the patch cord methods
                // above.
                if (pc is PatchCord)
                {
                    throw new InvalidOperationException("Unable to detach patch cord");
                }

                // The connection must join exactly these two ports: with source 10 and target 20,
                // a connection stored as 10–20 or as 20–10 passes, but 10–30 throws.
                if (pc.Port1.PortId != sourcePortId || pc.Port2.PortId != targetPortId)
                {
                    if (pc.Port2.PortId != sourcePortId || pc.Port1.PortId != targetPortId)
                    {
                        throw new InvalidOperationException(String.Format(ExceptionsResources.Port_NotAttached, sourcePort.PortId, targetPortId));
                    }
                }


                sourcePort.LoadParent();
                targetPort.LoadParent();

                

                // Same swap as in the id-based attach: the target drives the detach when the
                // source's type is not handled.
                if (!DetachPorts(sourcePort, sourcePortSide, targetPort, targetPortSide, createdUserId, assignedUserId, details, isWo, start, end, entities, isPreloaded))
                {
                    if (!DetachPorts(targetPort, targetPortSide, sourcePort, sourcePortSide, createdUserId, assignedUserId, details, isWo, start, end, entities, isPreloaded))
                    {
                        throw new InvalidOperationException("Unable to detach ports");
                    }
                }

                if (isWo)
                {
                    WorkOrdersManager.CreateWorkOrder(sourcePort, sourcePortSide, targetPort, targetPortSide, createdUserId, 
                        assignedUserId, details, false, start, end);
                }
            }
        }

        /// <summary>
        /// Detaches each listed pair in order through the id-based DetachPorts with isPreloaded
        /// true; a null list returns at once, and an exception skips the remaining pairs.
        /// </summary>
        internal static void DetachPorts(List<PortToAttach> portsToDetach, int createdUserId, int assignedUserId, string details, bool isWo)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                DateTime dtime = DateTime.Now;
                WebEntities entities = context.Context;

                if (portsToDetach == null)
                {
                    return;
                }

                // All ports and all port connections are read into this context before the loop.
                var ports = entities.Ports.ToList<Port>();
                var conns = entities.PortConnections.ToList<PortConnection>();

                foreach (var ptatt in portsToDetach)
                {
                    DetachPorts(ptatt.SourcePortId, ptatt.SourcePortSide, ptatt.TargetPortId, ptatt.TargetPortSide,
                        createdUserId, assignedUserId, details, isWo, ptatt.Start, ptatt.End, true);
                }
            }
        }

        #region Helpers

        /// <summary>
        /// Mirrors the attach helper: a BasePanelPort detaches its back or front side, the other
        /// four port types always detach their front, and any other type returns false. The detach
        /// calls receive only the context and flags, not the target port.
        /// </summary>
        private static bool DetachPorts(Port source, Port.Side sourcePortSide, Port target, Port.Side targetPortSide,
            int createdUserId, int assignedUserId, string details, bool isWo, DateTime start, DateTime end, WebEntities context, bool isPreloaded = false)
        {
            //if source is passive panel port
            if (source is BasePanelPort)
            {
                switch (sourcePortSide)
                {
                    case Port.Side.Back:
                        (source as BasePanelPort).DetachBackPort(context, isWo, isPreloaded);
                        break;
                    case Port.Side.Front:
                        (source as BasePanelPort).DetachFrontPort(context, isWo, isPreloaded);
                        break;
                    default:
                        // Reached only for a Side value other than Back or Front.
                        throw new InvalidOperationException();
                }
            }
            else if (source is DevicePort)
            {
                (source as DevicePort).DetachFrontPort(context, isWo, isPreloaded);
            }
            else if (source is SwitchPort)
            {
                (source as SwitchPort).DetachFrontPort(context, isWo, isPreloaded);
            }
            else if (source is ServerPort)
            {
                (source as ServerPort).DetachFrontPort(context, isWo, isPreloaded);
            }
            else if (source is LanPort)
            {
                (source as LanPort).DetachFrontPort(context, isWo, isPreloaded);
            }
            else
            {
                // False tells the caller to retry with the roles swapped.
                return false;
            }
            return true;
        }


        #endregion

        #endregion

        #endregion
    }
}
