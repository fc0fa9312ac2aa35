/*
 * Connects or disconnects a panel through a scanner port, as a work order stored as an entity
 * derived from WorkOrder. A constructor binds the port and, when that port has a scanner, also
 * sets the scanner, dates and statuses. AddToScanner queues a scan command on the scanner and
 * marks StatusInScanner as InProgress. FindToComplete later picks the InProgress order for a port
 * and runs CheckToComplete, which sends a licensed attach command when the requested state differs
 * from the port's current state, then calls MakeDone. MakeCancel undoes the scanner-side work and
 * the panel link, and CanBeUpdated blocks changes while the port is attached or has another open
 * order.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using PropertiesHelper.Resources.Exceptions;
namespace ObnoLix
{
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "ScannerPortWorkOrder")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class ScannerPortWorkOrder : WorkOrder
    {
        /// <summary>
        /// Parameterless constructor, used by the factory method below.
        /// </summary>
        internal ScannerPortWorkOrder()
        {
        }
        /// <summary>
        /// Looks the port up by ID in the given context and throws ArgumentNullException, built
        /// from the formatted not-found text, if it does not exist.
        /// </summary>
        internal ScannerPortWorkOrder(int scannerPortID, bool isConnect, int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            ScannerPort scannerPort = ScannerPort.GetScannerPort(scannerPortID, context);
            if (scannerPort == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.ScannerPort_NotExists, scannerPortID));
            }
            Create(scannerPort);
        }
        internal ScannerPortWorkOrder(ScannerPort scannerPort, bool isConnect, int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            Create(scannerPort);
        }
        /// <summary>
        /// If the port has no scanner, only ScannerPort is set here, and the dates and statuses are
        /// left untouched.
        /// </summary>
        private void Create(ScannerPort scannerPort)
        {
            ScannerPort = scannerPort;
            WebEntities.LoadReference(scannerPort.ScannerReference);
            if (scannerPort.Scanner != null)
            {
                Scanner = scannerPort.Scanner;
                // StartDate and DueDate both take the current time. Status becomes InProgress,
                // while StatusInScanner stays Pending until AddToScanner queues the command.
                StartDate = DateTime.Now;
                DueDate = DateTime.Now;
                Status = (int)Connect.Status.InProgress;
                StatusInScanner = (int)Connect.Status.Pending;
            }
        }
        internal override void MakeDone()
        {
            // Completing resets StatusInScanner to Pending and records the completion time.
            Status = (int)Connect.Status.Complete;
            StatusInScanner = (int)Connect.Status.Pending;
            CompletionDate = DateTime.Now;
        }
        /// <summary>
        /// Make the work order as canceled.
        /// </summary>
        /// <param name="cancelMixed">Work order cancelling.</param>
        internal override void MakeCancel(bool cancelMixed = false)
        {
            // Uses its own context. If the scan command was already queued (StatusInScanner is
            // InProgress), the scanner is fetched through ScannerManager and a scan command with
            // isConnect false is queued.
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                if ((StatusInScanner != null) && (StatusInScanner == (int)Connect.Status.InProgress))
                {
                    WebEntities.LoadReference(ScannerReference);
                    ScannerManager.Instance.GetScanner(Scanner.EquipID, context);
                    AddToScanner(false);
                }
                // Cancelling clears CompletionDate and unlinks the scanner port from its panel.
                // The panel is flagged and saved before the link is cleared, and the port is
                // flagged afterwards.
                Status = (int)Connect.Status.Cancel;
                CompletionDate = null;
                WebEntities.LoadReference(ScannerPort.PanelReference);
                if (ScannerPort.Panel != null)
                {
                    ChangeMonitor.Instance.SetChange(context, (RackEquipment)ScannerPort.Panel, ChangeStatus.Update);
                    context.SaveChanges();
                }
                ScannerPort.Panel = null;
                ChangeMonitor.Instance.SetChange(context, ScannerPort, ChangeStatus.Update);
            }
        }
        internal override bool CanBeUpdated()
        {
            // Loads the port with its panel and work orders. The order cannot be updated while the
            // port is attached to a panel, or while any other order on the same port is Pending or
            // InProgress. For example, if order 7 is InProgress beside this order 5, the result is
            // false.
            this.ScannerPortReference.CreateSourceQuery().Include("Panel").Include("WorkOrders").ToList();
            if (ScannerPort.Panel != null &&
                ScannerPort.IsAttached == true)
            {
                return false;
            }
            if (ScannerPort.WorkOrders.FirstOrDefault(wo => (wo.WoID != WoID) && (wo.Status == (int)Connect.Status.Pending || wo.Status == (int)Connect.Status.InProgress)) != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Make inner steps to add work order to scanner.
        /// </summary>
        internal void AddToScanner()
        {
            // IsConnect is nullable here, so reading Value throws InvalidOperationException when
            // it has no value.
            AddToScanner(IsConnect.Value);
        }
        private void AddToScanner(bool isConnect)
        {
            // The scanner's LEDs are switched off before the scan command is queued.
            // StatusInScanner becomes InProgress only when both the scanner and the port exist.
            WebEntities.LoadReference(ScannerReference);
            if (Scanner != null)
            {
                Scanner.SetLedsToOff();
                WebEntities.LoadReference(ScannerPortReference);
                if (ScannerPort != null)
                {
                    ScannerPortScanCommand portCommand = new ScannerPortScanCommand(ScannerPort.PortNum, (ScannerPortType)ScannerPort.Type, isConnect);
                    ScannerManager.Instance.AddCommand(portCommand, Scanner.EquipID);
                    StatusInScanner = (int)Connect.Status.InProgress;
                }
            }
        }
        internal static void FindToComplete(ScannerPort port)
        {
            // Finds the InProgress order for the given port in a new context; if there is none,
            // nothing happens.
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                const int current = (int)Connect.Status.InProgress;
                ScannerPortWorkOrder workOrder = context.WorkOrder.OfType<ScannerPortWorkOrder>().Include("ScannerPort.Panel").
                    FirstOrDefault(wo => wo.ScannerPort.ScannerPortID == port.ScannerPortID && wo.Status == current);
                if (workOrder != null)
                {
                    try
                    {
                        // Completion runs as a connect, and the order, the port and any panel are
                        // flagged and saved. A work-order alarm is then raised for the port's
                        // scanner, and for SL-version panels the panel's switch port changes are
                        // updated.
                        workOrder.CheckToComplete(true);
                        ChangeMonitor.Instance.SetChange(context, workOrder, ChangeStatus.Update);
                        ChangeMonitor.Instance.SetChange(context, workOrder.ScannerPort, ChangeStatus.Update);
                        if (workOrder.ScannerPort.Panel != null)
                        {
                            ChangeMonitor.Instance.SetChange(context, workOrder.ScannerPort.Panel, ChangeStatus.Update);
                        }
                        context.SaveChanges();
                        NotifyManager.Instance.RaiseWoAlarm(port.Scanner.EquipID, workOrder, context);
                        if (workOrder.ScannerPort.Panel != null && workOrder.ScannerPort.Panel.PanelVersion == (int)Panel.Version.SL)
                        {
                            context.UpdatePanelSwitchPortsChanges(workOrder.ScannerPort.Panel.EquipID);
                        }
                    }
                    catch (HwTypeException)
                    {
                        // A hardware-type mismatch is only written to the debug log, with the port
                        // and panel hardware types. The save above is skipped, because
                        // CheckToComplete threw first.
                        CommonServersLib.LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, string.Format(ExceptionsResources.Panel_CannotAttachInvalidTypes, port.PortHwType, (PanelHWType)port.Panel.HwType), new object[] { });
                    }
                    catch (LicensingException le)
                    {
                        // A licence refusal raises a licensing alarm carrying the returned result,
                        // and nothing is saved.
                        NotifyManager.Instance.RaiseLicensingAlarm(le.Result);
                    }
                }
            }
        }
        internal override void CheckToComplete(bool isConnected)
        {
            // The attach command is sent only when the order's IsConnect differs from the port's
            // IsAttached; otherwise the order is just marked done. For example, with IsConnect
            // true and IsAttached false, the checks and the command run; with both true, only
            // MakeDone runs.
            if (IsConnect != ScannerPort.IsAttached)
            {
                WebEntities.LoadReference(ScannerPort.PanelReference);
                // Architecture defaults to CrossConnect when the port has no panel. With a panel,
                // the panel's hardware type and version must match the port's, or HwTypeException
                // is thrown.
                ConnectType architecture = ConnectType.CrossConnect;
                if (ScannerPort.Panel != null)
                {
                    architecture = (ConnectType)ScannerPort.Panel.Architecture;
                    if ((byte)ScannerPort.Panel.HwType != (byte)ScannerPort.PortHwType)
                    {
                        throw new HwTypeException();
                    }
                    if (ScannerPort.Panel.PanelVersion != (int)ScannerPort.PanelVersion)
                    {
                        throw new HwTypeException();
                    }
                }
                WebEntities.LoadReference(ScannerPort.ScannerReference);
                ScannerPortAttachCommand attachCommand = new ScannerPortAttachCommand(ScannerPort.PortNum, (ScannerPortType)ScannerPort.Type, IsConnect.Value, architecture, Scanner);
                // The command is registered with the site licence first. Any result other than OK
                // throws LicensingException, and nothing is queued.
                var result = attachCommand.AddToLicenseSite();
                if (result != ObnoLix.SiteLicenseService.LicenseResponseResult.OK)
                {
                    throw new LicensingException(result);
                }
                // After queuing, the scanner ID is set on the panel's patch cords, and the panel
                // is activated only for a connect order.
                ScannerManager.Instance.AddCommand(attachCommand, ScannerPort.Scanner.EquipID);
                ScannerPort.SetScannerIdToPatchCords(ScannerPort.Panel);
                if (IsConnect == true)
                {
                    ScannerPort.ActivatePanel(true);
                }
            }
            MakeDone();
        }
        #region Factory Method
        /// <summary>
        /// Create a new ScannerPortWorkOrder object.
        /// </summary>
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static global::ObnoLix.ScannerPortWorkOrder CreateScannerPortWorkOrder(int woID, int status, global::System.DateTime startDate)
        {
            // Sets only the three required values; no port or scanner is bound.
            global::ObnoLix.ScannerPortWorkOrder scannerPortWorkOrder = new global::ObnoLix.ScannerPortWorkOrder();
            scannerPortWorkOrder.WoID = woID;
            scannerPortWorkOrder.Status = status;
            scannerPortWorkOrder.StartDate = startDate;
            return scannerPortWorkOrder;
        }
        #endregion
    }
}
