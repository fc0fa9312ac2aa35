/*
 * Models a work order that connects or disconnects a patch cord between a patch-panel (PP) port
 * and a cross-connect (CC) port on smart panels, and moves it through its statuses. Construction
 * finds the existing cord joining the two ports and refuses inter-connect ports. In online mode it
 * also checks the panels' scanner attachment and stores the resulting scanner, then the order
 * starts as Prospective. Online, AddToScanner queues the order to its scanner, and cancel or
 * overdue queue its removal; offline, MakeDone applies the attach or detach to the ports itself.
 * Cancelling or going overdue also cancels a paired pending connect order when IsMixed holds. The
 * file also holds two result types carrying a nullable id and DelCount per alarm category or per
 * scanner.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    [Serializable()]
    [DataContract(IsReference = true)]
    [System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "WorkOrderFF_SmartPatchCord")]
    public class WorkOrderFF_SmartPatchCord : WorkOrder, IExecutableWo
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new WorkOrderFF_SmartPatchCord object.
        /// </summary>
        /// <param name="woID">Initial value of WoID.</param>
        /// <param name="status">Initial value of Status.</param>
        /// <param name="startDate">Initial value of StartDate.</param>
        public static WorkOrderFF_SmartPatchCord CreateWorkOrderFF_SmartPatchCord(global::System.Int32 woID, global::System.Int32 status, global::System.DateTime startDate)
        {
            // Only the three key values are set; the connection, ports, scanner and other fields
            // keep their defaults until loaded or assigned.
            return new WorkOrderFF_SmartPatchCord
            {
                WoID = woID, 
                Status = status, 
                StartDate = startDate, 
            };
        }

        #endregion

        /// <summary>
        /// Gets the patch panel's port
        /// </summary>
        public SmartPanelPort PPPort
        {
            // Returns whichever end of the connection is a smart-panel port on a PP-type panel,
            // checking Port1 before Port2, so Port1 wins if both qualify. It never returns null:
            // no match, or any failure while loading or reading, ends in a NullReferenceException
            // with the same message, because the catch replaces every exception, including the one
            // thrown below.
            get
            {
                try
                {
                    // The ends are loaded only when the connection itself had to be loaded; a
                    // connection already present is read with whichever ends it already has
                    // loaded.
                    if (PortConnection == null)
                    {
                        WebEntities.LoadReference(PortConnectionReference);
                        WebEntities.LoadReference(PortConnection.Port1Reference);
                        WebEntities.LoadReference(PortConnection.Port2Reference);
                    }
                    if ((PortConnection.Port1 is SmartPanelPort) && ((PortConnection.Port1 as SmartPanelPort).SmartPanel.PanelType == (byte)ScannerPortType.PP))
                    {
                        return PortConnection.Port1 as SmartPanelPort;
                    }
                    if ((PortConnection.Port2 is SmartPanelPort) && ((PortConnection.Port2 as SmartPanelPort).SmartPanel.PanelType == (byte)ScannerPortType.PP))
                    {
                        return PortConnection.Port2 as SmartPanelPort;
                    }
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception e)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        /// <summary>
        /// Gets the cross connect panel's port
        /// </summary>
        public SmartPanelPort CCPort
        {
            // Same lookup as PPPort but for a CC-type panel, with the same Port1-first order and
            // the same exception on no match or on any failure.
            get
            {
                try
                {
                    if (PortConnection == null)
                    {
                        WebEntities.LoadReference(PortConnectionReference);
                        WebEntities.LoadReference(PortConnection.Port1Reference);
                        WebEntities.LoadReference(PortConnection.Port2Reference);
                    }
                    if ((PortConnection.Port1 is SmartPanelPort) && ((PortConnection.Port1 as SmartPanelPort).SmartPanel.PanelType == (byte)ScannerPortType.CC))
                    {
                        return PortConnection.Port1 as SmartPanelPort;
                    }
                    if ((PortConnection.Port2 is SmartPanelPort) && ((PortConnection.Port2 as SmartPanelPort).SmartPanel.PanelType == (byte)ScannerPortType.CC))
                    {
                        return PortConnection.Port2 as SmartPanelPort;
                    }
                    throw new NullReferenceException("DB ERROR");
                }
                catch (Exception e)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        internal WorkOrderFF_SmartPatchCord()
        {
        }

        /// <summary>
        /// The base constructor takes direction, users, details and context; then the dates and
        /// disconnect flag are copied and both ports are looked up by id among smart-panel ports
        /// before Create links them. An id with no matching port passes null for that argument.
        /// </summary>
        internal WorkOrderFF_SmartPatchCord(PatchCordWoValue wo, WebEntities context)
            : base(wo.IsConnect, wo.CreatedUserId, wo.AssignedUserId, wo.Details, context)
        {
            StartDate = wo.Start;
            DueDate = wo.End;
            FullDisconnect = wo.FullDisconnect;
            Create(context.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.PortId == wo.PpId),
                   context.Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.PortId == wo.CcId));
        }

        /// <summary>
        /// Both checks share one scanner variable passed by ref, so whatever the CC call leaves in
        /// it is what the PP call sees. Only the PP call may assign, and only when assignScanner is
        /// true. Because of the short-circuit, the PP port is not tested when the CC test fails;
        /// either failure throws InvalidOperationException with the not-attached message.
        /// </summary>
        internal static void ValidateScannerConnection(SmartPanelPort ppPort, SmartPanelPort ccPort, ref Scanner scanner, bool assignScanner)
        {
            if (!ccPort.GetOrTestAttachedScanner(ref scanner, false) || !ppPort.GetOrTestAttachedScanner(ref scanner, assignScanner))
            {
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panels_NotAttachedToScanner);
            }
        }

        private void Create(SmartPanelPort ppPort, SmartPanelPort ccPort)
        {
            // The cord must already be among the PP port's patch cords and join exactly these two
            // ports, in either orientation; with no such cord an InvalidOperationException without
            // a message is thrown.
            PortConnection = ppPort.GetPatchCords().FirstOrDefault(pc => (pc.Port1.PortId == ppPort.PortId && pc.Port2.PortId == ccPort.PortId) || (pc.Port2.PortId == ppPort.PortId && pc.Port1.PortId == ccPort.PortId));
            if (PortConnection == null) { throw new InvalidOperationException(); }
            
            if (PPPort == null || CCPort == null)
            {
                throw new ArgumentNullException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_PatchCord_NoPanelPorts);
            }
            // The order is refused when either end uses the inter-connect architecture.
            if ((ConnectType)PPPort.Architecture == ConnectType.InterConnect || (ConnectType)CCPort.Architecture == ConnectType.InterConnect)
            {
                throw new InvalidOperationException( PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_PatchCord_CannotCreateWithInter);
            }

            // Scanner validation runs only in online mode and only when both ports belong to smart
            // panels; whatever the validation leaves in the local variable becomes this order's
            // Scanner.
            if (PPPort.SmartPanel != null && CCPort.SmartPanel!=null && LicensingManager.Instance.IsServerOnlineMode())
            {
                Scanner null_scanner = null;
                ValidateScannerConnection(ppPort, ccPort, ref null_scanner, true);
                Scanner = null_scanner;
            }
           
            // A new order starts as not in any scanner and Prospective; AddToScanner is what later
            // marks it as in the scanner.
            StatusInScanner = (int)WoInScanner.NotInScanner;

            SetStatus(WoStatus.Prospective);
        }


        /// <summary>
        /// Both connection ends are loaded first because PPPort and CCPort read them.
        /// </summary>
        internal override bool CanBeUpdated(WebEntities context)
        {
            WebEntities.LoadReference(PortConnection.Port1Reference);
            WebEntities.LoadReference(PortConnection.Port2Reference);
            
            // A connect order stays valid only if each port that already holds a cord also has
            // another pending (Prospective or Current) disconnect patch-cord order that will free
            // it. Example: the PP port holds a cord and its only other pending order is a connect,
            // so the count is 0 and the result is false. An IsConnect of null takes the disconnect
            // branch.
            if (IsConnect == true)
            {
                // Port can connect only to one patch cord
                if (PPPort.GetPatchCord() != null && WorkOrdersManager.Instance.GetPortWorkOrders(PPPort.PortId, context).Count(wo => (wo.Status == (int)WoStatus.Prospective || wo.Status == (int)WoStatus.Current) &&
                                                                                            wo.WoID != WoID && wo is WorkOrderFF_SmartPatchCord &&
                                                                                            wo.IsConnect == false) == 0)
                {
                    return false;
                }
                // cc port
                if (CCPort.GetPatchCord() != null && WorkOrdersManager.Instance.GetPortWorkOrders(CCPort.PortId, context).Count(wo => (wo.Status == (int)WoStatus.Prospective || wo.Status == (int)WoStatus.Current) &&
                                                                                            wo.WoID != WoID && wo is WorkOrderFF_SmartPatchCord &&
                                                                                            wo.IsConnect == false) == 0)
                {
                    return false;
                }
            }
            else // disconnect to connect
            {
                var ppport_patchCord = PPPort.GetPatchCord();
                var ccport_patchCord = CCPort.GetPatchCord();

                // A disconnect needs a cord on both ports, each reported as connected; otherwise
                // the result is false.
                if (ppport_patchCord == null || ccport_patchCord == null || ppport_patchCord.IsConnected == false || ccport_patchCord.IsConnected == false)
                {
                    return false;
                }
                // Another active patch-cord order with the same direction on either port makes
                // this one a duplicate, so the result is false.
                if (PPPort.GetActiveWorkOrders().Count(wo => wo.WoID != WoID && wo is WorkOrderFF_SmartPatchCord && wo.IsConnect == IsConnect) > 0
                    || CCPort.GetActiveWorkOrders().Count(wo => wo.WoID != WoID && wo is WorkOrderFF_SmartPatchCord && wo.IsConnect == IsConnect) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Optionally cancels the paired mixed order first. Then, in online mode, it queues a
        /// remove command to the scanner holding this order, sets Cancelled, clears the completion
        /// date and records the update in the context.
        /// </summary>
        internal override void MakeCancel(WebEntities context, bool cancelMixed=false)
        {
            if (cancelMixed)
            {
                // The partner's details become the cancel message naming this order's WoID.
                CancelMixedWo(string.Format(PropertiesHelper.Resources.Messages.MessageResources.WorkOrder_CancelDetails_Cancelled,
                                         WoID));
            }
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                // Only an order already sent to a scanner needs a remove command; the rack,
                // scanner-port and scanner references are loaded before it is queued to the
                // scanner identified by Scanner.EquipID.
                if (StatusInScanner == (int)WoInScanner.InScanner)
                {
                    WebEntities.LoadReference(PPPort.RackEquipmentReference);
                    WebEntities.LoadReference(CCPort.RackEquipmentReference);
                    WebEntities.LoadReference(PPPort.SmartPanel.ScannerPortReference);
                    WebEntities.LoadReference(CCPort.SmartPanel.ScannerPortReference);
                    WebEntities.LoadReference(ScannerReference);
                    var removeCommand = new RemovePatchCordWorkOrderCommand(WoID);
                    ScannerManager.Instance.AddCommand(removeCommand, Scanner.EquipID);
                }
            }

            SetStatus(WoStatus.Cancelled);

            CompletionDate = null;

            SetChanges(context, ChangeStatus.Update);
        }

        /// <summary>
        /// Offline completion for a port event. It opens its own context and completes the first
        /// patch-cord order whose connection touches the port at either end, is Prospective,
        /// Current or PastDue, and has the given direction, then saves. Only panelPort.PortId is
        /// read; in online mode nothing happens.
        /// </summary>
        internal static void OfflineFindToComplete(SmartPanelPort panelPort, bool isConnected)
        {
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                using (WebEntityWrapper context = new WebEntityWrapper())
                {
                    var woexec = context.Context.WorkOrders.OfType<WorkOrderFF_SmartPatchCord>().Include("PortConnection").FirstOrDefault(
                        wo => ((wo.PortConnection.Port1.PortId == panelPort.PortId || wo.PortConnection.Port2.PortId == panelPort.PortId) &&
                               (wo.Status == (int) WoStatus.Prospective || wo.Status == (int) WoStatus.Current ||
                                wo.Status == (int) WoStatus.PastDue) && wo.IsConnect == isConnected));
                    if (woexec != null)
                    {
                        // The query includes only the connection, so its ports are loaded before
                        // MakeDone reads them.
                        woexec.PortConnection.LoadPorts();
                        woexec.MakeDone(context.Context);
                        context.Context.SaveChanges();
                    }
                }
            }
        }


        /// <summary>
        /// Completes the order tied to a patch cord in a fresh context and reports whether one was
        /// completed. A positive workOrderId selects that order directly, of any type and status;
        /// otherwise the first Prospective, Current or PastDue order on the cord is taken. A
        /// missing cord or order returns false and saves nothing.
        /// </summary>
        internal static bool FindToComplete(int patchCordId, int workOrderId)
        {
            using (WebEntityWrapper context = new WebEntityWrapper())
            {
                var webContext = context.Context;
                var connection = PortConnectionManager.GetPatchCord(patchCordId, webContext);
                if (connection == null)
                {
                    return false;
                }
                WebEntities.LoadReference(connection.Port1Reference);
                WebEntities.LoadReference(connection.Port2Reference);

                WorkOrder wo = null;
                if (workOrderId > 0)
                {
                    wo = webContext.WorkOrders.Include("PortConnection").FirstOrDefault(workOrder => workOrder.WoID == workOrderId);
                }
                else
                {
                    wo = webContext.WorkOrders.Include("PortConnection").FirstOrDefault(workOrder => (workOrder.PortConnection.Id == connection.Id) &&
                        (workOrder.Status == (int)WoStatus.Prospective || workOrder.Status == (int)WoStatus.Current ||
                         workOrder.Status == (int)WoStatus.PastDue));
                }

                if (wo == null)
                {
                    return false;
                }

                // With workOrderId -1 the cord is redesigned only for a connect order, or for a
                // disconnect order on a designed cord, since && binds before ||. Example: -1 with
                // a disconnect order on an undesigned cord skips Design. Any other id, including
                // 0, always calls Design.
                if (workOrderId == -1)
                {
                    if (connection.IsDesigned && wo.IsConnect==false || wo.IsConnect == true)
                    {
                        connection.Design(connection.IsConnected, false);
                    }
                }
                else
                {
                    connection.Design(connection.IsConnected, false);
                }

                // isNew false makes MakeDone record the update; the cord and order changes are
                // then saved together.
                wo.MakeDone(webContext, false);
                webContext.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Does nothing for this type, so outlet status never completes a patch-cord order.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
        }

        /// <summary>
        /// In offline mode the change is applied to the ports here, always through Port1 and only
        /// when both ends are loaded. A connect order attaches this connection as the cord; any
        /// other order detaches the front port.
        /// </summary>
        internal override void MakeDone(WebEntities context, bool isNew = false)
        {
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                if (AssignedUserReference.EntityKey != null)
                {
                    WebEntities.LoadReference(AssignedUserReference);
                }
                if (PortConnection.Port1 != null && PortConnection.Port2 != null)
                {
                    if (IsConnect == true)
                    {
                        (PortConnection.Port1 as SmartPanelPort).CompletePatchCordAttach(PortConnection as PatchCord, context);
                    }
                    else
                    {
                        (PortConnection.Port1 as SmartPanelPort).DetachFrontPort(context, false);
                    }
                }
               

            }
            // Change status
            var old_status = SetStatus(WoStatus.Done);
            // Whatever happens with the alarm, the order is left as not in a scanner and stamped
            // with local time.
            StatusInScanner = (int)WoInScanner.NotInScanner;
            // Set completion date
            CompletionDate = DateTime.Now;

            // if WO status changed
            if (old_status)
            {
                // Create coresponding alarm
                int? scannerID=null;
                // scannerID stays null offline or when no scanner key is set, so the alarm is then
                // raised without a scanner. The alarm is raised only when SetStatus returned true,
                // and isNew true skips recording the update.
                if (LicensingManager.Instance.IsServerOnlineMode())
                {
                    if (ScannerReference.EntityKey != null)
                    {
                        WebEntities.LoadReference(ScannerReference);
                        scannerID = Scanner.EquipID;
                    }
                }
                NotifyManager.Instance.RaiseWoAlarm(scannerID, this, context);
            }
            if (!isNew)
            {
                SetChanges(context, ChangeStatus.Update);
            }
        }

        // of mixed wo put to cancel
        private void CancelMixedWo(string details="")
        {
            // Acts only for a mixed order. The partner is another active connect patch-cord order,
            // searched on the PP port if it has more than one active patch-cord order, otherwise
            // on the CC port under the same test. When the PP port passes the test but has no such
            // partner, the CC port is not searched.
            if (IsMixed)
            {
                WorkOrder mixedWO = null;
                // find echo wo
                if (PPPort.GetActiveWorkOrders().Count(wo => wo is WorkOrderFF_SmartPatchCord) > 1)
                {
                    mixedWO = PPPort.GetActiveWorkOrders().FirstOrDefault(wo => wo is WorkOrderFF_SmartPatchCord && wo.WoID != WoID && wo.IsConnect == true);
                }
                else if (CCPort.GetActiveWorkOrders().Count(wo => wo is WorkOrderFF_SmartPatchCord) > 1)
                {
                    mixedWO = CCPort.GetActiveWorkOrders().FirstOrDefault(wo => wo is WorkOrderFF_SmartPatchCord && wo.WoID != WoID && wo.IsConnect == true);
                }

                
                // The partner is cancelled in its own context with cancelMixed left false, so it
                // does not look back for this order. Its details are then replaced with the given
                // text and saved.
                if (mixedWO!=null)
                {
                    using (WebEntityWrapper context = new WebEntityWrapper())
                    {
                        var webContext = context.Context;
                        WebEntities.LoadReference(mixedWO.PortConnectionReference);
                        WebEntities.LoadReference(mixedWO.PortConnection.Port1Reference);
                        WebEntities.LoadReference(mixedWO.PortConnection.Port2Reference);
                                            mixedWO.MakeCancel(webContext);

                                            mixedWO.Details = details;

                                            webContext.SaveChanges();

                    }
                }
            }
        }

        /// <summary>
        /// Online only: with the scanner, both ends, their panels and scanner ports loaded, it
        /// queues this order to its scanner and marks it as in the scanner. Nothing is queued
        /// without a scanner, both ends, both smart panels and both scanner ports.
        /// </summary>
        public void AddToScanner()
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                WebEntities.LoadReference(ScannerReference);
                if (Scanner != null)
                {
                    WebEntities.LoadReference(PortConnectionReference);
                    WebEntities.LoadReference(PortConnection.Port1Reference);
                    WebEntities.LoadReference(PortConnection.Port2Reference);
                    if (PortConnection.Port1 != null && PortConnection.Port2 != null)
                    {
                        WebEntities.LoadReference(PortConnection.Port1.RackEquipmentReference);
                        WebEntities.LoadReference(PortConnection.Port2.RackEquipmentReference);
                        var panelPort1 = PortConnection.Port1 as SmartPanelPort;
                        var panelPort2 = PortConnection.Port2 as SmartPanelPort;
                        if (panelPort1.SmartPanel != null && panelPort2.SmartPanel != null)
                        {
                            WebEntities.LoadReference(panelPort1.SmartPanel.ScannerPortReference);
                            WebEntities.LoadReference(panelPort2.SmartPanel.ScannerPortReference);
                            // Both panels' LEDs are switched off once both panels are known, even
                            // when the command is not sent afterwards.
                            panelPort1.SmartPanel.SetLedsToOff();
                            panelPort2.SmartPanel.SetLedsToOff();
                            if (panelPort1.SmartPanel.ScannerPort != null &&
                                        panelPort2.SmartPanel.ScannerPort != null)
                            {
                                // Port1 and Port2 serve only the checks; the command takes PP then
                                // CC scanner port numbers and port numbers via PPPort and CCPort,
                                // whatever the cord's stored orientation. IsConnect.Value and
                                // FullDisconnect.Value throw InvalidOperationException if either
                                // is null.
                                var addCommand = new PatchCordWorkOrderCommand(WoID, PPPort.SmartPanel.ScannerPort.PortNum, CCPort.SmartPanel.ScannerPort.PortNum, 
                                                                                PPPort.PortNum, CCPort.PortNum,
                                                                                IsConnect.Value, FullDisconnect.Value);
                                ScannerManager.Instance.AddCommand(addCommand, Scanner.EquipID);
                                StatusInScanner = (int)WoInScanner.InScanner;
                            }
                        }

                    }
                }
            }
        }


        // IExecutableWo
        public void Execute(WebEntities context)
        {
            if (PortConnection == null)
            {
                // The query result is discarded; it is run only to load the related connection
                // into the context before the status handlers use it.
                PortConnectionReference.CreateSourceQuery().FirstOrDefault();
            }
                // Prospective goes to MakeCurrent and Current to MakePastDue; any other status is
                // left untouched.
                switch ((WoStatus)Status)
                {
                    case WoStatus.Prospective:
                        MakeCurrent(context);
                        break;
                    case WoStatus.Current:
                        MakePastDue(context);
                        break;
                }
                return;
            



        }


        /// <summary>
        /// Online, it queues a remove command if the order was sent to a scanner. It then cancels
        /// any mixed partner with the overdue message, sets PastDue and raises an alarm with the
        /// loaded scanner's id, or null when none is loaded.
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                WebEntities.LoadReference(ScannerReference);
                if (StatusInScanner == (int)WoInScanner.InScanner)
                {
                    var removeCommand = new RemovePatchCordWorkOrderCommand(WoID);
                    ScannerManager.Instance.AddCommand(removeCommand, Scanner.EquipID);
                }
            }
            CancelMixedWo(string.Format(PropertiesHelper.Resources.Messages.MessageResources.WorkOrder_CancelDetails_OverDue, WoID));
            SetStatus(WoStatus.PastDue);

            NotifyManager.Instance.RaiseWoAlarm(Scanner == null ? null : (int?) Scanner.EquipID, this, context);

        }

        /// <summary>
        /// Always false offline. Online, a disconnect order can run, while a connect order can run
        /// only when neither end already has a patch cord; the connection is loaded with both ports
        /// first so GetPatchCord can be called on them.
        /// </summary>
        public bool CanExecute()
        {
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                if (IsConnect == true)
                {

                    PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();

                    if ((PortConnection.Port1.GetPatchCord() != null) ||
                        (PortConnection.Port2.GetPatchCord() != null))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determine if one of panel ports have a mixed work order
        /// </summary>
        public bool IsMixed
        {
            get
            {
               
                // True only for a disconnect order whose PP or CC port has more than one active
                // patch-cord order; an IsConnect of null counts as not mixed.
                if (PPPort != null && CCPort != null)
                {
                    
                    if (IsConnect == false)
                    {
                       
                        if (PPPort.GetActiveWorkOrders().Count(wo => wo is WorkOrderFF_SmartPatchCord) > 1
                            || CCPort.GetActiveWorkOrders().Count(wo => wo is WorkOrderFF_SmartPatchCord) > 1)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }

    [EdmComplexTypeAttribute(NamespaceName = "ObnoLix", Name = "AlarmsCleanupByCategory_Result")]
    [DataContract(IsReference = true)]
    [Serializable()]
    public partial class AlarmsCleanupByCategory_Result : ComplexObject
    {
        #region Primitive Properties
    
        /// <summary>
        /// One row of the per-category alarm cleanup: the category id and DelCount, both nullable.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Int32> CategoryID
        {
            get
            {
                return _CategoryID;
            }
            set
            {
                // The changing hook runs first, then the change is reported around the assignment
                // for change tracking, then the changed hook runs; hooks without a partial body
                // compile away.
                OnCategoryIDChanging(value);
                ReportPropertyChanging("CategoryID");
                _CategoryID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CategoryID");
                OnCategoryIDChanged();
            }
        }
        private Nullable<global::System.Int32> _CategoryID;
        partial void OnCategoryIDChanging(Nullable<global::System.Int32> value);
        partial void OnCategoryIDChanged();
    
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Int32> DelCount
        {
            get
            {
                return _DelCount;
            }
            set
            {
                OnDelCountChanging(value);
                ReportPropertyChanging("DelCount");
                _DelCount = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DelCount");
                OnDelCountChanged();
            }
        }
        private Nullable<global::System.Int32> _DelCount;
        partial void OnDelCountChanging(Nullable<global::System.Int32> value);
        partial void OnDelCountChanged();

        #endregion
    
    }
    
    [EdmComplexTypeAttribute(NamespaceName = "ObnoLix", Name = "AlarmsCleanupByScanner_Result")]
    [DataContract(IsReference = true)]
    [Serializable()]
    public partial class AlarmsCleanupByScanner_Result : ComplexObject
    {
        #region Primitive Properties
    
        /// <summary>
        /// Same shape as the category result, keyed by ScannerID instead.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Int32> ScannerID
        {
            get
            {
                return _ScannerID;
            }
            set
            {
                OnScannerIDChanging(value);
                ReportPropertyChanging("ScannerID");
                _ScannerID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ScannerID");
                OnScannerIDChanged();
            }
        }
        private Nullable<global::System.Int32> _ScannerID;
        partial void OnScannerIDChanging(Nullable<global::System.Int32> value);
        partial void OnScannerIDChanged();
    
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Int32> DelCount
        {
            get
            {
                return _DelCount;
            }
            set
            {
                OnDelCountChanging(value);
                ReportPropertyChanging("DelCount");
                _DelCount = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DelCount");
                OnDelCountChanged();
            }
        }
        private Nullable<global::System.Int32> _DelCount;
        partial void OnDelCountChanging(Nullable<global::System.Int32> value);
        partial void OnDelCountChanged();

        #endregion
    
    }
}
