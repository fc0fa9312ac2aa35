/*
 * Defines the work order that connects or disconnects one panel port and one outlet, and how that
 * order is created, checked and completed. Both constructors that take arguments pass the shared
 * work-order fields to the base class and then call Create. Create puts the port in PPPort for
 * passive panels and CCPort otherwise, requires a scanner reached through the panel's ScannerPort
 * when the server is online, and marks the order Current. CanBeUpdated reloads the port and outlet
 * relations, then checks that the link state fits the requested action and that no other active
 * port-outlet order competes. Orders reach Done through MakeDone, called from FindToComplete for a
 * scanned port or from CheckToComplete on an existing order.
 */
using System;
using System.Linq;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    public partial class PortOutletWorkOrder : WorkOrder
    {
        /// <summary>
        /// Parameterless constructor used by the CreatePortOutletWorkOrder factory.
        /// </summary>
        internal PortOutletWorkOrder()
        {}

        /// <summary>
        /// Looks up both ends by ID in the given context. A missing outlet or port raises
        /// ArgumentNullException with the ID in the message. Only CopperPort rows are searched, so
        /// the ID of another kind of port counts as not existing.
        /// </summary>
        internal PortOutletWorkOrder(int portID, int outletID, bool isConnect, int createdUser, int assignedUser, string details, WebEntities context) : base(isConnect, createdUser, assignedUser, details, context)
        {
            Outlet outlet = (Outlet)Location.GetLocationById(outletID, context);
            if (outlet == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.Outlet_NotExists, outletID));
            }

            // The Include path loads Panel, its ScannerPort and that port's Scanner in the same
            // query, and Create reads these later.
            PanelPort panelPort = context.PanelPort.OfType<CopperPort>().Include("Panel.ScannerPort.Scanner").FirstOrDefault(p => p.PanelPortID == portID);
            if (panelPort == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_NotExists, portID));
            }

            Create(panelPort, outlet);
        }

        /// <summary>
        /// For callers that already hold the port and outlet entities, so no lookups are done; only
        /// the checks in Create apply.
        /// </summary>
        internal PortOutletWorkOrder(PanelPort panelPort, Outlet outlet, bool isConnect, int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            Create(panelPort, outlet);
        }
        
        /// <summary>
        /// The panel reference is loaded before PanelType is read. Outlet, StartDate and Status are
        /// set only after every check passes, so a check that throws leaves them unset.
        /// </summary>
        private void Create(PanelPort panelPort, Outlet outlet)
        {
            WebEntities.LoadReference(panelPort.PanelReference);
            if (panelPort.Panel == null)
            {
                throw new InvalidOperationException(ExceptionsResources.WO_OutletPort_CannotCreate);
            }
            if (panelPort.Panel.PanelType == Panel.TYPE_PASSIVE)
            {
                PPPort = panelPort;
            }
            else
            {
                // An active port with TIA architecture is rejected; active ports with any other
                // architecture go into CCPort.
                if (panelPort.Architecture.Value == SiteInformation.ARCH_TIA) // For CC architecture active ports cannot be Installed          
                {
                    throw new InvalidOperationException("Cannot create work order between cross connect CC port and outlet");
                }
                CCPort = panelPort;
            }

            // Scanner is reset first. In offline mode the order then has no scanner; in online
            // mode a missing ScannerPort or Scanner ends in an exception.
            Scanner = null;
            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {    
                WebEntities.LoadReference(panelPort.Panel.ScannerPortReference);
                if (panelPort.Panel.ScannerPort != null)
                {
                    WebEntities.LoadReference(panelPort.Panel.ScannerPort.ScannerReference);
                    if (panelPort.Panel.ScannerPort.Scanner != null)
                    {
                        Scanner = panelPort.Panel.ScannerPort.Scanner;
                    }
                }

                if (Scanner == null)
                {
                    throw new InvalidOperationException(ExceptionsResources.WO_OutletPort_CannotCreate);
                }          
            }

            Outlet = outlet;
            StartDate = DateTime.Now;
            Status = (int)WorkOrderStatus.Current;
        }

        /// <summary>
        /// Returns false when current data makes the action impossible. For example, a connect
        /// order whose outlet already has a PanelPort fails the first connect check, and a
        /// disconnect order whose CCPort has no outlet fails the third disconnect check.
        /// </summary>
        internal override bool CanBeUpdated()
        {
            // Refresh the objects related to resolve changes in data by other users
            if (PPPortReference.EntityKey != null)
            {
                // ToList runs each source query at once. Only references with an EntityKey are
                // queried, since an empty port slot has nothing to load.
                PPPortReference.CreateSourceQuery().Include("PPWorkOrders").Include("Outlet").ToList();
            }

            if (CCPortReference.EntityKey != null)
            {
                CCPortReference.CreateSourceQuery().Include("CCWorkOrders").Include("Outlet").ToList();
            }

            OutletReference.CreateSourceQuery().Include("WorkOrders").Include("PanelPort").ToList();

            if (IsConnect == true) // If action is connect -> Check link, destination port and Outlet status
            {
                if (Outlet.PanelPort != null)
                {
                    return false;
                }

                if (PPPort != null && PPPort.Outlet != null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.Outlet != null)
                {
                    return false;
                }
            }
            else //If action is disconnect -> Check link, destination port and Outlet status
            {
                if (Outlet.PanelPort == null)
                {
                    return false;
                }

                if (PPPort != null && PPPort.Outlet == null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.Outlet == null)
                {
                    return false;
                }
            }

            // If one of ports have an open/prospective WO and the WO is different from the current -> Check destination port, outlet status, both ports statuses and Outlet status. 
            if (PPPort != null && PPPort.PPWorkOrders.FirstOrDefault(wo => wo.WoID != WoID && wo is PortOutletWorkOrder && (wo.Status == (int)WorkOrderStatus.Current ||
                wo.Status == (int)WorkOrderStatus.Prospective || wo.Status == (int)WorkOrderStatus.Open)) != null)
            {
                return false;
            }

            // Another PortOutletWorkOrder on the same port or outlet blocks this one only while
            // its status is Current, Prospective or Open; orders in other states, such as Done or
            // Canceled, do not block. This check repeats the PPPort test against CCWorkOrders.
            if (CCPort != null && CCPort.CCWorkOrders.FirstOrDefault(wo => wo.WoID != WoID && wo is PortOutletWorkOrder && (wo.Status == (int)WorkOrderStatus.Current ||
                wo.Status == (int)WorkOrderStatus.Prospective || wo.Status == (int)WorkOrderStatus.Open)) != null)
            {
                return false;
            }

            if (Outlet.WorkOrders.FirstOrDefault(wo => wo.WoID != WoID && wo is PortOutletWorkOrder && (wo.Status == (int)WorkOrderStatus.Current ||
                wo.Status == (int)WorkOrderStatus.Prospective || wo.Status == (int)WorkOrderStatus.Open)) != null)
            {
                return false;
            }

            return true;
        }

        internal override void MakeDone()
        {
            // Status becomes Done while StatusInScanner is set to Prospective, so the two statuses
            // differ after completion.
            Status = (int)WorkOrderStatus.Done;
            StatusInScanner = (int)WorkOrderStatus.Prospective;
            CompletionDate = DateTime.Now;
        }

        internal override void MakeCancel(bool cancelMixed = false)
        {
            // Cancelling also clears any CompletionDate set earlier.
            Status = (int)WorkOrderStatus.Canceled;
            CompletionDate = null;
        }

        /// <summary>
        /// Search for the work order in the panel port work order list with the given statuses
        /// if WO with the needed statuses was found and WO is connect WO than complete it
        /// </summary>
        /// <param name="panelPort">panel port of the required WO</param>
        /// <param name="status">outlet status of the scanner</param>
        internal static void FindToComplete(PanelPort panelPort, OutletStatus? status)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PortOutletWorkOrder workOrder = null;
                int current = (int)WorkOrderStatus.Current;
                int prospective = (int)WorkOrderStatus.Prospective;
                
                // The Panel reference of the caller's port is loaded before PanelType is read.
                WebEntities.LoadReference(panelPort.PanelReference);
                // As in Create, passive panels hold the order in PPPort and other panels in
                // CCPort. Only connect orders that are Prospective or Current match, and the first
                // one found is used.
                if (panelPort.Panel.PanelType == Panel.TYPE_PASSIVE)
                {
                    workOrder = context.WorkOrder.OfType<PortOutletWorkOrder>().Include("PPPort").FirstOrDefault(
                        wo => wo.PPPort.PanelPortID == panelPort.PanelPortID && (wo.Status == prospective || wo.Status == current) && wo.IsConnect == true);
                }
                else
                {
                    workOrder = context.WorkOrder.OfType<PortOutletWorkOrder>().Include("CCPort").FirstOrDefault(
                       wo => wo.CCPort.PanelPortID == panelPort.PanelPortID && (wo.Status == prospective || wo.Status == current) && wo.IsConnect == true);
                }

                if (workOrder != null)
                {
                    bool isOutletInCorrectStatus;
                    // In online mode the scanner must report Outlet or DeviceAndSwitch; a null
                    // status fails this test. In offline mode the status is ignored.
                    if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode() && (status == OutletStatus.Outlet || status == OutletStatus.DeviceAndSwitch))
                    {
                        isOutletInCorrectStatus = true;
                    }
                    else
                    {
                        isOutletInCorrectStatus = false;
                    }

                    if (workOrder.IsConnect == true)
                    {
                        // For example, online with status Mixed gives false here and the order
                        // stays open, while offline with any status makes the second operand true
                        // and the order completes.
                        if (isOutletInCorrectStatus || !SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
                        {
                            workOrder.MakeDone();
                            workOrder.SetChanges(context);
                           
                            context.SaveChanges();
                        }
                    }
                }
            }
        }

        internal override void CheckToComplete(bool isConnected)
        {
            // Completes the order when the outlet's scanner status is Mixed, whatever isConnected
            // is, or when it is Outlet and isConnected is true. Without an outlet nothing changes.
            // Unlike FindToComplete, this only changes the object in memory and does not save.
            if (Outlet != null && ((isConnected && Outlet.ScannerStatus == (int)OutletStatus.Outlet)
                || Outlet.ScannerStatus == (int)OutletStatus.Mixed))
            {
                MakeDone();
            }
        }
    }
}
