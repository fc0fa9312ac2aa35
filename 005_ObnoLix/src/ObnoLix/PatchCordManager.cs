/*
 * Creates, designs, confirms, deletes, reads and updates patch cords, each linking a PP panel port
 * to a CC panel port. Nearly every method opens its own WebEntityWrapper, works through its
 * context and saves before the wrapper is disposed, so no entity context is shared between calls.
 * Writes also register the touched panel ports, and sometimes the cord or work order, with the
 * shared ChangeMonitor.Instance, and those records are saved through the same context.
 * DeletePatchCordByIds skips the entity context and calls a stored procedure over a plain
 * SqlConnection in batches, without registering any change records. AttachPCs either applies
 * connect and disconnect requests directly or stores them as work orders, depending on its flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CommonServersLib;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    public class PatchCordManager
    {
        /// <summary>
        /// Largest number of IDs sent per stored-procedure call in DeletePatchCordByIds; for
        /// example, 12,000 IDs go out as three calls of 5,000, 5,000 and 2,000.
        /// </summary>
        private const Int32 DELETE_BULK = 5000;

        #region Add PatchCord

        /// <summary>
        /// Builds a cord from a scanner equipment ID and four port numbers, saves it, then
        /// registers both of its panel ports as updated and saves a second time to store those
        /// change records.
        /// </summary>
        internal static PatchCord AddPatchCord(Int32 scannerEquipID, Int32 scannerPpPort, Int32 panelPpPort, Int32 scannerCcPort, Int32 panelCcPort, Boolean isConnected)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                var patchCord = new PatchCord(scannerEquipID, scannerPpPort, panelPpPort, scannerCcPort, panelCcPort, isConnected, context);

                context.AddToPatchCord(patchCord);
                context.SaveChanges();

                ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);

                context.SaveChanges();
                return patchCord;
            }
        }

        /// <summary>
        /// Both panel ports must exist and neither may already be on a cord; any failed check
        /// throws ArgumentNullException with a formatted message before anything is added, so
        /// nothing is saved in that case.
        /// </summary>
        internal static PatchCord AddOfflinePatchCord(Int32 panelPpPortID, Int32 panelCcPortID, Boolean isConnected, Boolean isDesigned)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PanelPort ppPort = context.PanelPort.FirstOrDefault(p => p.PanelPortID == panelPpPortID);
                PanelPort ccPort = context.PanelPort.FirstOrDefault(p => p.PanelPortID == panelCcPortID);

                if (ppPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_NotExists, panelPpPortID));
                }

                if (ccPort == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_NotExists, panelCcPortID));
                }

                // The CC port is checked for an existing cord before the PP port, so when both are
                // taken the error names the CC port ID.
                PatchCord findAttachPanelCc = context.PatchCord.FirstOrDefault(pc => pc.CCPort.PanelPortID == panelCcPortID);
                if (findAttachPanelCc != null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_AttachedAlready, panelCcPortID));
                }

                PatchCord findAttachPanelPp = context.PatchCord.FirstOrDefault(pc => pc.PPPort.PanelPortID == panelPpPortID);
                if (findAttachPanelPp != null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_AttachedAlready, panelPpPortID));
                }

                var patchCord = new PatchCord(panelPpPortID, panelCcPortID, isConnected, isDesigned, context);
                context.AddToPatchCord(patchCord);
                context.SaveChanges();

                ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);

                context.SaveChanges();
                return patchCord;
            }
        }

        /// <summary>
        /// With isWo false, requests are applied at once: a connect request only adds a cord when
        /// the server is not in online mode, a connect request in online mode does nothing, and a
        /// disconnect deletes the cord joining exactly that PP and CC pair, if one exists. With
        /// isWo true, each request becomes a PatchCordWorkOrder that is saved on its own, so a
        /// failure part way leaves the earlier work orders stored.
        /// </summary>
        internal static void AttachPCs(List<PatchCordWoValue> workOrders, Boolean isWo)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                if (!isWo)
                {
                    foreach (var wo in workOrders)
                    {
                        if (wo.IsConnect && LicensingManager.Instance.IsServerOnlineMode() == false)
                        {
                            // AddOfflinePatchCord opens its own context and throws if either port
                            // is missing or already attached, which stops the remaining requests;
                            // earlier ones are already saved.
                            AddOfflinePatchCord(wo.PpId, wo.CcId, true, true);
                        }
                        else if (wo.IsConnect == false)
                        {
                            // Only a cord whose PP and CC ports both match the request is removed;
                            // a cord sharing just one of the ports is left alone.
                            PatchCord patchCord = context.PatchCord.FirstOrDefault(pc => pc.PPPort.PanelPortID == wo.PpId && pc.CCPort.PanelPortID == wo.CcId);

                            if (patchCord != null)
                            {
                                DeletePatchCord(patchCord.PatchCordID);
                            }
                        }
                    }
                }
                else
                {
                    foreach (PatchCordWoValue wo in workOrders)
                    {
                        var pcWo = new PatchCordWorkOrder(wo, context);
                        context.AddToWorkOrder(pcWo);
                        context.SaveChanges();

                        // The work order is saved first and then recorded as an insert, together
                        // with updates for both of its ports; the second save stores these
                        // records.
                        ChangeMonitor.Instance.SetChange(context, (WorkOrder)pcWo, ChangeStatus.Insert);
                        ChangeMonitor.Instance.SetChange(context, pcWo.PPPort, ChangeStatus.Update);
                        ChangeMonitor.Instance.SetChange(context, pcWo.CCPort, ChangeStatus.Update);

                        context.SaveChanges();
                    }
                }
            }
        }

        #endregion Add PatchCord

        #region Design, Confirm PatchCord

        /// <summary>
        /// Sets or clears the designed state of one cord by ID and throws ArgumentNullException
        /// when no cord has that ID.
        /// </summary>
        internal static void DesignPatchCord(Int32 id, Boolean isDesign)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PatchCord patchCord = PatchCord.GetPatchCord(id, context);

                if (patchCord != null)
                {
                    patchCord.Design(isDesign, true);
                }
                else
                {
                    throw new ArgumentNullException("Patch cord " + id + " is not found");
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Loads every cord of the scanner with both ports and passes them to ConfirmPatchCords,
        /// which applies the design rules; one save stores every change.
        /// </summary>
        internal static void ConfirmPatchCordsInScanner(Int32 scannerId, Boolean isDesign)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort")
                                                               .Include("CCPort")
                                                               .Where(pc => pc.Scanner.EquipID == scannerId).ToList();

                ConfirmPatchCords(patchCords, isDesign);

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Loads every cord with either end on the panel, including the work orders of both ports,
        /// which ConfirmPatchCords inspects.
        /// </summary>
        internal static void ConfirmPatchCordsInPanel(Int32 panelId, Boolean isDesign)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort.PPWorkOrders")
                                                               .Include("CCPort.CCWorkOrders")
                                                                .Where(patchCord => patchCord.PPPort.Panel.EquipID == panelId ||
                                                                patchCord.CCPort.Panel.EquipID == panelId)
                                                               .ToList();

                ConfirmPatchCords(patchCords, isDesign);

                context.SaveChanges();
            }
        }

        /// <summary>
        /// A cord is designed only when it is connected, is not yet designed, its PP port and its
        /// CC port each occur exactly once in the given list, and neither port has an open
        /// PatchCordWorkOrder. For example, if two cords in the list both use PP port 17, both are
        /// skipped. The checks are limited to the list passed in, and changes are left for the
        /// caller to save.
        /// </summary>
        private static void ConfirmPatchCords(List<PatchCord> patchCords, Boolean isDesign)
        {
            foreach (PatchCord patchCord in patchCords)
            {
                if (patchCord.IsConnected && patchCord.IsDesigned == false)
                {
                    if (patchCords.Where(pc => pc.PPPort.PanelPortID == patchCord.PPPort.PanelPortID).Count() == 1 &&
                        patchCords.Where(pc => pc.CCPort.PanelPortID == patchCord.CCPort.PanelPortID).Count() == 1)
                    {
                        // Work-order status values 3 and 4 are named done and cancelled here; any
                        // other status counts as open and blocks the cord.
                        const int done = 3;
                        const int cancelled = 4;
                        if (patchCord.PPPort.PPWorkOrders.OfType<PatchCordWorkOrder>().Where(wo => wo.Status != done && wo.Status != cancelled).Count() == 0 &&
                            patchCord.CCPort.CCWorkOrders.OfType<PatchCordWorkOrder>().Where(wo => wo.Status != done && wo.Status != cancelled).Count() == 0)
                        {
                            patchCord.Design(isDesign, true);
                        }
                    }
                }
            }
        }

        #endregion Design, Confirm PatchCord

        #region Delete PatchCord

        /// <summary>
        /// Does nothing when the ID is not found. Change records are only registered when both
        /// ports are present, but the cord is deleted either way; the records are made before
        /// DeleteObject and stored by the same save.
        /// </summary>
        internal static void DeletePatchCord(Int32 id)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PatchCord patchCord = PatchCord.GetPatchCord(id, context);
                if (patchCord != null)
                {
                    // The PP and CC references are loaded explicitly so that the null check below
                    // sees the stored ports.
                    WebEntities.LoadReference(patchCord.PPPortReference);
                    WebEntities.LoadReference(patchCord.CCPortReference);
                    if (patchCord.PPPort != null && patchCord.CCPort != null)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord, ChangeStatus.Delete);

                        ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                        ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);
                    }

                    context.DeleteObject(patchCord);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Deletes every cord of the scanner in one save. panelList holds panel port IDs, so a port
        /// shared by several cords is recorded as updated only once; for example, two cords on CC
        /// port 9 produce one record for port 9. An empty result saves nothing.
        /// </summary>
        internal static void DeleteAllPatchCords(Int32 scannerEquipID)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort")
                                                               .Include("CCPort")
                                                               .Where(pc => pc.Scanner.EquipID == scannerEquipID).ToList();

                var panelList = new List<Int32>();
                foreach (PatchCord patchCord in patchCords)
                {
                    if (patchCord.PPPort != null && panelList.Contains(patchCord.PPPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                        panelList.Add(patchCord.PPPort.PanelPortID);
                    }
                    if (patchCord.CCPort != null && panelList.Contains(patchCord.CCPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);
                        panelList.Add(patchCord.CCPort.PanelPortID);
                    }
                    context.DeleteObject(patchCord);
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Same as DeleteAllPatchCords, but it selects cords with either end on the given panel, so
        /// a cord running to another panel is removed as well and its far port is also recorded.
        /// </summary>
        internal static void DeletePanelPatchCords(Int32 panelId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort.Panel")
                                                   .Include("CCPort.Panel")
                                                   .Where(pc => pc.PPPort.Panel.EquipID == panelId || pc.CCPort.Panel.EquipID == panelId).ToList();

                var panelList = new List<Int32>();
                foreach (PatchCord patchCord in patchCords)
                {
                    if (patchCord.PPPort != null && panelList.Contains(patchCord.PPPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                        panelList.Add(patchCord.PPPort.PanelPortID);
                    }
                    if (patchCord.CCPort != null && panelList.Contains(patchCord.CCPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);
                        panelList.Add(patchCord.CCPort.PanelPortID);
                    }
                    context.DeleteObject(patchCord);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Sends the IDs as a table-valued parameter with one int column, Id, in chunks of
        /// DELETE_BULK. The caller's list is changed: each chunk is removed after it runs, except
        /// the last one, which stays in the list when the method returns. Tracing 12,000 IDs, the
        /// list shrinks to 7,000 and then 2,000, and those 2,000 remain after the final call. An
        /// empty list makes no call. Errors are logged and then rethrown, and the connection is
        /// closed either way.
        /// </summary>
        internal static void DeletePatchCordByIds(List<Int32> ids)
        {
            using (var connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
            {
                connection.Open();

                SqlCommand command = connection.CreateCommand();
                command.CommandText = "PatchCordsDeleteByIDList";
                command.CommandType = CommandType.StoredProcedure;
                var idsParam = new SqlParameter("@IDs", SqlDbType.Structured);

                var dataTable = new DataTable("DataType");
                dataTable.Columns.Add("Id", typeof(int));
                try
                {
                    while (ids.Count > 0)
                    {
                        // Clearing the parameters and rows before each chunk lets the same
                        // SqlParameter and DataTable be reused while carrying only that chunk's
                        // IDs.
                        command.Parameters.Clear();
                        dataTable.Rows.Clear();
                        foreach (Int32 id in ids.Take(DELETE_BULK))
                        {
                            dataTable.Rows.Add(id);
                        }
                        idsParam.Value = dataTable;

                        command.Parameters.Add(idsParam);
                        command.ExecuteNonQuery();

                        if (ids.Count > DELETE_BULK)
                        {
                            ids.RemoveRange(0, DELETE_BULK);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        #endregion Delete PatchCord

        #region Get PatchCord

        /// <summary>
        /// Returns null when no cord has the ID. Both ports and their panels are included because
        /// the context is disposed when this method returns.
        /// </summary>
        internal static PatchCord GetPatchCord(Int32 pcId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                return context.PatchCord.Include("PPPort.Panel").Include("CCPort.Panel").FirstOrDefault(pc => pc.PatchCordID == pcId);
            }
        }

        /// <summary>
        /// Returns every cord without loading any related ports, panels or scanners.
        /// </summary>
        internal static List<PatchCord> GetAllPatchCords()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                return context.PatchCord.ToList();
            }
        }

        /// <summary>
        /// Filters by the EquipID of the cord's scanner; related entities are not included.
        /// </summary>
        internal static List<PatchCord> GetPatchCordsByScanner(Int32 scannerEquipId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Where(pc => pc.Scanner.EquipID == scannerEquipId).ToList();
                return patchCords;
            }
        }

        /// <summary>
        /// Selects cords whose scanner sits in the rack with the given LocationID.
        /// </summary>
        internal static List<PatchCord> GetPatchCordsInRack(Int32 rackId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Where(pc => pc.Scanner.Rack.LocationID == rackId).ToList();
                return patchCords;
            }
        }

        #endregion Get PatchCord

        #region Update PatchCord

        /// <summary>
        /// Only CableColor, CableLength and CableType are copied from the given cord onto the
        /// stored one; any other values on the argument are ignored. A null argument throws
        /// ArgumentNullException, and an ID with no stored cord throws InvalidOperationException.
        /// </summary>
        internal static void UpdatePatchCord(PatchCord patchCord)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                if (patchCord == null)
                {
                    throw new ArgumentNullException("Null reference", "PatchCord");
                }

                PatchCord patchCordTargeted = context.PatchCord.Include("PPPort").Include("CCPort").FirstOrDefault(pc => pc.PatchCordID == patchCord.PatchCordID);

                if (patchCordTargeted == null)
                {
                    throw new InvalidOperationException("This patch cord does not exist");
                }

                patchCordTargeted.CableColor = patchCord.CableColor;
                patchCordTargeted.CableLength = patchCord.CableLength;
                patchCordTargeted.CableType = patchCord.CableType;

                // The values are applied to the "PatchCord" set using the tracked entity itself
                // before the ports are recorded and the changes saved.
                context.ApplyCurrentValues("PatchCord", patchCordTargeted);

                ChangeMonitor.Instance.SetChange(context, patchCordTargeted.PPPort, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(context, patchCordTargeted.CCPort, ChangeStatus.Update);

                context.SaveChanges();
            }
        }

        #endregion Update PatchCord

        #region Remove Design PatchCord

        /// <summary>
        /// Clears IsDesigned on each designed cord of the scanner, registers each of its non-null
        /// ports as updated, and saves everything at once.
        /// </summary>
        internal static void RemoveScannerDesignPatchCords(Int32 scannerEquipID)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort")
                                                               .Include("CCPort")
                                                               .Where(pc => pc.Scanner.EquipID == scannerEquipID && pc.IsDesigned == true).ToList();
                var panelList = new List<Int32>();
                foreach (PatchCord patchCord in patchCords)
                {
                    patchCord.IsDesigned = false;
                    if (patchCord.PPPort != null && panelList.Contains(patchCord.PPPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                    }
                    if (patchCord.CCPort != null && panelList.Contains(patchCord.CCPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);
                    }
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Like RemoveScannerDesignPatchCords, but it selects designed cords with either end on the
        /// panel.
        /// </summary>
        internal static void RemovePanelDesignPatchCords(Int32 panelId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PatchCord> patchCords = context.PatchCord.Include("PPPort.Panel")
                                   .Include("CCPort.Panel")
                                   .Where(pc => (pc.PPPort.Panel.EquipID == panelId || pc.CCPort.Panel.EquipID == panelId) && pc.IsDesigned == true).ToList();
                var panelList = new List<Int32>();
                foreach (PatchCord patchCord in patchCords)
                {
                    patchCord.IsDesigned = false;
                    if (patchCord.PPPort != null && panelList.Contains(patchCord.PPPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.PPPort, ChangeStatus.Update);
                    }
                    if (patchCord.CCPort != null && panelList.Contains(patchCord.CCPort.PanelPortID) == false)
                    {
                        ChangeMonitor.Instance.SetChange(context, patchCord.CCPort, ChangeStatus.Update);
                    }
                }
                context.SaveChanges();
            }
        }

        #endregion
    }
}
