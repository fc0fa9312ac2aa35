/*
 * Models a work order that connects or disconnects a patch cord between a PP port and a CC port,
 * and moves it through the OutStanding, Current, PastDue, Done and Cancelled statuses. Execute
 * advances the status on a schedule, and MakeDone, MakeCancel and MakePastDue close the order out.
 * In server online mode the order is driven by scanner commands: AddToScanner queues it and sets
 * StatusInScanner to Waiting, and cancel or past-due queue a removal while that flag is still set.
 * Offline, MakeDone attaches the patch cord itself, and OfflineFindToComplete and FindToComplete
 * match detected port or cord state to an open order and persist the result. When a port holds
 * more than one open patch cord order, cancelling or expiring a disconnect order also cancels the
 * other connect order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using DorretorPM.WFCommon;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Messages;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName = @"ObnoLix", Name = @"PatchCordWorkOrder")]
    [DataContractAttribute(IsReference = true)]
    public class PatchCordWorkOrder : WorkOrder, IExecutableWo
    {
        #region properties

        /// <summary>
        /// True only for a disconnect order (IsConnect false; null also yields false) whose PP or
        /// CC port has more than one open patch cord order, counting OutStanding, Current and
        /// PastDue. Each read reloads both collections from the store. Example: this disconnect
        /// order plus a pending connect order on the PP port gives a count of 2, so the result is
        /// true.
        /// </summary>
        public bool IsMixed
        {
            get
            {
                if ((PPPort != null) && (CCPort != null))
                {
                    if (IsConnect == false)
                    {
                        // The reload makes the counts include this order itself, which is why the
                        // threshold below is greater than one rather than zero.
                        PPPort.PPWorkOrders.Load();
                        CCPort.CCWorkOrders.Load();

                        if (PPPort.PPWorkOrders.Count(wo => wo is PatchCordWorkOrder &&
                                                     (wo.Status == (int) WoStatus.OutStanding ||
                                                      wo.Status == (int) WoStatus.Current ||
                                                      wo.Status == (int) WoStatus.PastDue))
                            > 1)
                        {
                            return true;
                        }

                        if (CCPort.CCWorkOrders.Count(wo => wo is PatchCordWorkOrder &&
                                                     (wo.Status == (int) WoStatus.OutStanding ||
                                                      wo.Status == (int) WoStatus.Current ||
                                                      wo.Status == (int) WoStatus.PastDue))
                            > 1)
                        {
                            return true;
                        }
                    }
 
                }
                // Also the result when either port is missing or the order is a connect order.
                return false;

            }
        }
        #endregion

        internal PatchCordWorkOrder()
        {
        }
        /// <summary>
        /// Offline, there is no scanner to report the cord, so the patch cord is attached directly
        /// from this order's ports and dates. Online, only the status fields change. Nothing is
        /// saved here; callers persist the change. When both ports are present, IsConnect and
        /// DueDate must have values.
        /// </summary>
        internal override void MakeDone()
        {
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                // A reference is loaded only when its EntityKey is set, that is, when a related
                // row exists; otherwise the navigation stays null and the attach step below is
                // skipped.
                if (CCPortReference.EntityKey != null)
                    WebEntities.LoadReference(CCPortReference);
                if (PPPortReference.EntityKey != null)
                    WebEntities.LoadReference(PPPortReference);
                if (AssignedUserReference.EntityKey != null)
                    WebEntities.LoadReference(AssignedUserReference);

                if ((CCPort != null) && (PPPort != null))
                {
                    var wo = new PatchCordWoValue
                                 {
                                     PpId = PPPort.PanelPortID,
                                     CcId = CCPort.PanelPortID,
                                     IsConnect = IsConnect.Value,
                                     FullDisconnect = false,
                                     Start = StartDate,
                                     End = DueDate.Value
                                 };
                    if (AssignedUser != null)
                        wo.AssignedUserId = AssignedUser.UserID;
                    // The single order is wrapped in a list because AttachPCs takes a batch.
                    PatchCordManager.AttachPCs(new List<PatchCordWoValue> {wo}, false);
                }

            }

            // Status, scanner state and completion time are set in both modes, after any offline
            // attach.
            Status = (int)WoStatus.Done;
            StatusInScanner = (int)PatchCordWoStatusInScanner.NoCommand;
            CompletionDate = DateTime.Now;
            // The alarm is raised here only offline, with no scanner id, inside its own context;
            // online completion raises it in FindToComplete instead.
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                using (var wrapper = new WebEntityWrapper())
                {

                    var context = wrapper.Context;

                    NotifyManager.Instance.RaiseWoAlarm(null, this, context);
                }
            }
        }

        /// <summary>
        /// For a connect order, a port that already carries a patch cord blocks the update unless
        /// another Current or OutStanding disconnect patch cord order on that port will free it.
        /// For any other order, both ports must already have a connected cord, and no other open
        /// disconnect order (PastDue included) may exist on either port. Example: a connect order
        /// on a PP port with one cord and no pending disconnect returns false.
        /// </summary>
        internal override bool CanBeUpdated()
        {
            WebEntities.LoadReference(PPPortReference);
            WebEntities.LoadReference(CCPortReference);

            // The query's list is discarded; running it pulls the port with its patch cords and
            // work orders into the context so that the navigation collections read below are
            // filled.
            PPPortReference.CreateSourceQuery().Include("PPPatchCord").Include("PPWorkOrders").ToList();
            CCPortReference.CreateSourceQuery().Include("CCPatchCord").Include("CCWorkOrders").ToList();

            // A null IsConnect takes the disconnect branch.
            if (IsConnect == true)
            {
                if (PPPort.PPPatchCord.Count > 0)
                {
                    if (PPPort.PPWorkOrders.Count(wo => (wo.Status == (int)WoStatus.Current || wo.Status == (int)WoStatus.OutStanding)
                        && wo.WoID != WoID && wo is PatchCordWorkOrder && wo.IsConnect == false) == 0)
                        return false;
                }
                if (CCPort.CCPatchCord.Count > 0)
                {
                    if (CCPort.CCWorkOrders.Count(wo => (wo.Status == (int)WoStatus.Current || wo.Status == (int)WoStatus.OutStanding)
                        && wo.WoID != WoID && wo is PatchCordWorkOrder && wo.IsConnect == false) == 0)
                        return false;
                }
            }
            else
            {
                if (PPPort.PPPatchCord.FirstOrDefault(p => p.IsConnected) == null ||
                    CCPort.CCPatchCord.FirstOrDefault(p => p.IsConnected) == null)
                    return false;
                // The comparison with IsConnect matches other orders of the same direction, so two
                // disconnects on one port are refused.
                if ((PPPort.PPWorkOrders.Count(wo => (wo.Status == (int) WoStatus.Current
                                                     || wo.Status == (int) WoStatus.OutStanding
                                                     || wo.Status == (int) WoStatus.PastDue)
                                                    && wo.WoID != WoID && wo is PatchCordWorkOrder
                                                    && wo.IsConnect == IsConnect) > 0)
                    || (CCPort.CCWorkOrders.Count(wo => (wo.Status == (int)WoStatus.Current
                                                     || wo.Status == (int)WoStatus.OutStanding
                                                     || wo.Status == (int) WoStatus.PastDue) 
                                                     && wo.WoID !=WoID
                                                     && wo is PatchCordWorkOrder 
                                                     && wo.IsConnect == IsConnect) > 0))
                    return false;
                    
            }
            return true;
        }

        /// <summary>
        /// With cancelMixed set, the partner connect order is cancelled first, while this order is
        /// still open and counted by IsMixed. Status and CompletionDate are changed but not saved
        /// here.
        /// </summary>
        internal override void MakeCancel(bool cancelMixed = false)
        {
            if (cancelMixed)
            {
                CancelMixedWo(string.Format(MessageResources.WorkOrder_CancelDetails_Cancelled, WoID));
            }
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                // Waiting means the scanner still holds this order's command, so a removal command
                // is queued; the references are loaded first so that Scanner can be read.
                if (StatusInScanner == (int)PatchCordWoStatusInScanner.Waiting)
                {
                    WebEntities.LoadReference(PPPort.PanelReference);
                    WebEntities.LoadReference(CCPort.PanelReference);
                    WebEntities.LoadReference(PPPort.Panel.ScannerPortReference);
                    WebEntities.LoadReference(CCPort.Panel.ScannerPortReference);
                    WebEntities.LoadReference(ScannerReference);

                var cmd = new RemovePatchCordWorkOrderCommand(WoID);
                ScannerManager.Instance.AddCommand(cmd, Scanner.EquipID);
                }
            }
            Status = (int) WoStatus.Cancelled;
            CompletionDate = null;
        }

        /// <summary>
        /// Runs only when IsMixed holds, which also reloads the port collections used below. If the
        /// PP port has more than one open patch cord order, the first other open connect order
        /// there is chosen; otherwise the CC port is searched the same way. The chosen order is
        /// cancelled without cascading, given the details text and saved in its own context, apart
        /// from this order.
        /// </summary>
        private void CancelMixedWo(string details = "")
        {
            if (IsMixed)
            {
                WorkOrder mixedWo = null;

                if (PPPort.PPWorkOrders.Count(wo => wo is PatchCordWorkOrder &&
                                                    (wo.Status == (int) WoStatus.Current ||
                                                    wo.Status == (int) WoStatus.OutStanding ||
                                                    wo.Status == (int) WoStatus.PastDue)) > 1)
                    mixedWo =
                        PPPort.PPWorkOrders.FirstOrDefault(wo => wo is PatchCordWorkOrder &&
                                                           (wo.Status == (int) WoStatus.Current ||
                                                            wo.Status == (int) WoStatus.OutStanding ||
                                                            wo.Status == (int) WoStatus.PastDue) &&
                                                           wo.WoID != WoID && wo.IsConnect == true);
                else if (CCPort.CCWorkOrders.Count(wo => wo is PatchCordWorkOrder &&
                                                         (wo.Status == (int) WoStatus.Current ||
                                                         wo.Status == (int) WoStatus.OutStanding ||
                                                         wo.Status == (int) WoStatus.PastDue)) > 1)
                    mixedWo =
                        CCPort.CCWorkOrders.FirstOrDefault(
                            wo => wo is PatchCordWorkOrder &&
                            (wo.Status == (int) WoStatus.Current || wo.Status == (int) WoStatus.OutStanding||
                             wo.Status == (int) WoStatus.PastDue) &&
                            wo.WoID != WoID && wo.IsConnect == true);
                if (mixedWo != null)
                {
                    // MakeCancel is called with its default, so the cancellation does not cascade
                    // back to this order.
                    mixedWo.MakeCancel();
                    WebEntities.LoadReference(mixedWo.PPPortReference);
                    WebEntities.LoadReference(mixedWo.CCPortReference);
                    // A fresh context is used so the partner order is saved immediately, whatever
                    // happens to the context that holds this order.
                    using (var wrapper = new WebEntityWrapper())
                    {
                        var context = wrapper.Context;
                        mixedWo.Details = details;
                        mixedWo.SetChanges(context);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Offline only: the first OutStanding or Current patch cord order that has the port on
        /// either side and the matching direction is completed and saved. At most one order is
        /// completed per call; online, the call does nothing.
        /// </summary>
        internal static void OfflineFindToComplete(PanelPort panelPort, bool isConnected)
        {
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                using (var wrapper = new WebEntityWrapper())
                {
                    var context = wrapper.Context;

                    PatchCordWorkOrder wo = null;

                    int current = (int) WoStatus.Current, prospective = (int)WoStatus.OutStanding;

                    wo =
                        context.WorkOrder.OfType<PatchCordWorkOrder>().Include("PPPort").Include("CCPort").
                            FirstOrDefault(
                                wor =>
                                (wor.PPPort.PanelPortID == panelPort.PanelPortID 
                                || wor.CCPort.PanelPortID == panelPort.PanelPortID )
                                && (wor.Status == prospective || wor.Status == current) && wor.IsConnect ==isConnected);
                    if (wo != null)
                    {
                        wo.MakeDone();
                        wo.SetChanges(context);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Matches a patch cord to its work order and completes it. A workOrderID of -1 means
        /// search by ports; any other value looks the order up by id with no status filter. The
        /// port search needs an OutStanding or Current order whose PP and CC ports both equal the
        /// cord's, and it can return any WorkOrder type. Changes are saved before the alarm is
        /// raised.
        /// </summary>
        internal static void FindToComplete(int patchCordId, int workOrderID)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                var patchCord = PatchCord.GetPatchCord(patchCordId, context);

                if (patchCord != null)
                {
                    // Both cord ports are loaded because the search below reads their ids.
                    WebEntities.LoadReference(patchCord.PPPortReference);
                    WebEntities.LoadReference(patchCord.CCPortReference);
                    WorkOrder wo = null;

                    int current = (int) WoStatus.Current, prospective = (int) WoStatus.OutStanding;

                    if (workOrderID != -1)
                    {
                        wo = context.WorkOrder.Include("PPPort.Panel").Include("CCPort.Panel").FirstOrDefault(
                            wor => wor.WoID == workOrderID);
                    }
                    else
                    {
                        wo =
                            context.WorkOrder.Include("PPPort.Panel").Include("CCPort.Panel").FirstOrDefault(
                                wor =>
                                (wor.PPPort.PanelPortID == patchCord.PPPort.PanelPortID && wor.CCPort.PanelPortID == patchCord.CCPort.PanelPortID)
                                && (wor.Status == prospective || wor.Status == current));
                    } 
                    if (wo != null)
                    {
                        // When the order's direction differs from the cord's connected state,
                        // nothing is changed or saved.
                        if (wo.IsConnect == patchCord.IsConnected)
                        {
                            if (workOrderID == -1)
                            {
                                // For an order found by search, the cord is designed for any
                                // connect order, but for a disconnect order only if it was already
                                // designed.
                                if ((patchCord.IsDesigned && wo.IsConnect == false) || wo.IsConnect == true)
                                {
                                    patchCord.Design(patchCord.IsConnected, true);
                                }
                            }
                            else
                            {
                                patchCord.Design(patchCord.IsConnected, false);
                            }

                            // A disconnect is complete only when the cord has dropped. A non-full
                            // disconnect deletes the cord at once. A full disconnect, including a
                            // null FullDisconnect, also needs CheckFullDisconnect to pass;
                            // otherwise the order stays open.
                            if (wo.IsConnect == false && !patchCord.IsConnected)
                            {
                                if (wo.FullDisconnect == false)
                                {
                                    PatchCordManager.DeletePatchCord(patchCord.PatchCordID);
                                    wo.MakeDone();
                                }
                                else if (patchCord.PPPort != null && patchCord.CCPort != null &&
                                         CheckFullDisconnect(patchCord.PPPort.PanelPortID, patchCord.CCPort.PanelPortID, context))
                                {
                                    PatchCordManager.DeletePatchCord(patchCord.PatchCordID);
                                    wo.MakeDone();
                                }
                            }

                            // A connect order completes as soon as the cord reports connected.
                            if (wo.IsConnect == true && patchCord.IsConnected)
                            {
                                wo.MakeDone();
                            }


                            // The order and both of its ports are flagged as updated before the
                            // save. The ports come from the Include in the query above.
                            ChangeMonitor.Instance.SetChange(context, wo, ChangeStatus.Update);
                            ChangeMonitor.Instance.SetChange(context, wo.PPPort, ChangeStatus.Update);
                            ChangeMonitor.Instance.SetChange(context, wo.CCPort, ChangeStatus.Update);
                            context.SaveChanges();
                            int? scannerId = null;
                            // The scanner id stays null offline, or when the order has no scanner.
                            if (LicensingManager.Instance.IsServerOnlineMode() && wo.ScannerReference.EntityKey != null)
                            {
                                WebEntities.LoadReference(wo.ScannerReference);
                                scannerId = wo.Scanner.EquipID;
                            }
                            NotifyManager.Instance.RaiseWoAlarm(scannerId, wo, context);
                        }
                    }
                    else if (!patchCord.IsDesigned && !patchCord.IsConnected)
                    {
                        PatchCordManager.DeletePatchCord(patchCord.PatchCordID);
                    }
                }
            }
        }

        /// <summary>
        /// True only when both ids resolve to fiber panel ports, both panels are IPanel hardware,
        /// and neither port reports connected. Any missing port or panel gives false.
        /// </summary>
        private static bool CheckFullDisconnect(int ppPortId, int ccPortId, WebEntities context)
        {
            var ppPort = PanelPort.GetFiberPanelPort(ppPortId, context);
            var ccPort = PanelPort.GetFiberPanelPort(ccPortId, context);

            if (ppPort != null && ccPort != null)
            {
                WebEntities.LoadReference(ppPort.PanelReference);
                WebEntities.LoadReference(ccPort.PanelReference);
                if (ppPort.Panel != null && ccPort.Panel != null &&
                    ppPort.Panel.HwType == (int)HardwareType.IPanel 
                    && ccPort.Panel.HwType == (int)HardwareType.IPanel
                    && ppPort.IsConnected == false && ccPort.IsConnected == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Left empty: patch cord orders complete through FindToComplete and OfflineFindToComplete
        /// instead.
        /// </summary>
        internal override void CheckToComplete(bool isConnected)
        {
        }

        /// <summary>
        /// Online only: it walks from the scanner through both ports, their panels and the panels'
        /// scanner ports, and stops silently at the first missing link. The LEDs on both panels are
        /// turned off before the scanner ports are checked, so they go off even when no command is
        /// queued. IsConnect and FullDisconnect must have values. Setting Waiting lets MakeCancel
        /// and MakePastDue later queue the removal.
        /// </summary>
        public void AddToScanner()
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                WebEntities.LoadReference(ScannerReference);
                if (Scanner != null)
                {
                    WebEntities.LoadReference(PPPortReference);
                    WebEntities.LoadReference(CCPortReference);
                    if (PPPort != null && CCPort != null)
                    {
                        WebEntities.LoadReference(PPPort.PanelReference);
                        WebEntities.LoadReference(CCPort.PanelReference);
                        if (PPPort.Panel != null && CCPort.Panel != null)
                        {
                            WebEntities.LoadReference(PPPort.Panel.ScannerPortReference);
                            WebEntities.LoadReference(CCPort.Panel.ScannerPortReference);
                            PPPort.Panel.SetLedsToOff();
                            CCPort.Panel.SetLedsToOff();
                            if (PPPort.Panel.ScannerPort != null && CCPort.Panel.ScannerPort != null)
                            {
                                var cmd = new PatchCordWorkOrderCommand(WoID
                                                       , PPPort.Panel.ScannerPort.PortNum, CCPort.Panel.ScannerPort.PortNum,
                                                       PPPort.Num, CCPort.Num, IsConnect.Value, FullDisconnect.Value);
                                ScannerManager.Instance.AddCommand(cmd, Scanner.EquipID);
                                StatusInScanner = (int)PatchCordWoStatusInScanner.Waiting;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the scheduler step: OutStanding becomes Current and Current becomes PastDue, and
        /// other statuses are left unchanged. Ports are loaded with their panels first, and only
        /// when their keys exist.
        /// </summary>
        public void Execute(WebEntities context)
        {
            if (PPPortReference.EntityKey != null)
            {
                PPPortReference.CreateSourceQuery().Include("Panel").FirstOrDefault();
            }
            if (CCPortReference.EntityKey != null)
            {
                CCPortReference.CreateSourceQuery().Include("Panel").FirstOrDefault();
            }
            switch (Status)
            {
                case (int)WoStatus.OutStanding:
                    MakeCurrent();
                    break;
                case (int)WoStatus.Current:
                    MakePastDue(context);
                    break;
            }
        }

        /// <summary>
        /// Online, a command still Waiting in the scanner is withdrawn. Then any mixed partner
        /// connect order is cancelled with overdue details, and this order is marked PastDue.
        /// Offline the scanner reference is not loaded here, so the alarm gets a null id unless
        /// Scanner was loaded earlier.
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            if (PPPortReference.EntityKey != null)
            {
                WebEntities.LoadReference(PPPortReference);
            }
            if (CCPortReference.EntityKey != null)
            {
                WebEntities.LoadReference(CCPortReference);
            }
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                WebEntities.LoadReference(ScannerReference);
                if (StatusInScanner == (int) PatchCordWoStatusInScanner.Waiting)
                {
                    var cmd = new RemovePatchCordWorkOrderCommand(WoID);
                    ScannerManager.Instance.AddCommand(cmd, Scanner.EquipID);
                }
            }
            CancelMixedWo(string.Format(MessageResources.WorkOrder_CancelDetails_OverDue, WoID));
            Status = (int)WoStatus.PastDue;
            NotifyManager.Instance.RaiseWoAlarm(Scanner == null ? (int?)null : Scanner.EquipID, this, context);
        }

        /// <summary>
        /// Always false offline. Online, a connect order is blocked when either port already
        /// carries any patch cord, and a disconnect order is always allowed.
        /// </summary>
        public bool CanExecute()
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                if (IsConnect == true)
                {
                    PPPortReference.CreateSourceQuery().Include("PPPatchCord").ToList();
                    CCPortReference.CreateSourceQuery().Include("CCPatchCord").ToList();
                    if (PPPort.PPPatchCord.Count > 0 || CCPort.CCPatchCord.Count > 0)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the id, status and start date are set; every other field keeps its default.
        /// </summary>
        public static PatchCordWorkOrder CreatePatchCordWorkOrder(int woID, int status, DateTime startDate)
        {
            return new PatchCordWorkOrder
                       {WoID = woID, Status = status, StartDate = startDate};
        }
    }
}
