/*
 * Models a work order that connects or disconnects a device at an outlet. Both constructors pass
 * the shared fields to the base class and then run Create, which, in online licensing mode,
 * requires the outlet to reach a scanner through its first panel port. CanBeUpdated loads the
 * outlet's and device's relations and rejects the order if the current link state contradicts the
 * connect flag, or if another open outlet-device order exists on either side. FindToComplete and
 * CheckToComplete mark a matching order Done when a connection change is observed.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="OutletDeviceWorkOrder")]
    public class OutletDeviceWorkOrder : WorkOrder
    {
        internal OutletDeviceWorkOrder()
        {
        }

        internal OutletDeviceWorkOrder(int outletId, int deviceId, bool isConnect,
            int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            // The include path eager-loads the panel and scanner chain so that Create can read it.
            // A missing outlet or device is reported as an ArgumentNullException with a formatted
            // message.
            var outlet = context.Location.OfType<Outlet>().Include("PanelPort.Panel.ScannerPort.Scanner")
                    .FirstOrDefault(o => o.LocationID == outletId);
            if (outlet == null)
            {
                throw new ArgumentNullException(String.Format(ExceptionsResources.Outlet_NotExists, outletId));
            }
            // If the id names a location that is not a Device, the cast throws
            // InvalidCastException before the null check runs.
            var device = (Device)Location.GetLocationById(deviceId, context);
            if (device == null)
            {
                throw new ArgumentNullException(String.Format(ExceptionsResources.Device_NotExists, deviceId));
            }
            Create(outlet, device);
        }

        internal OutletDeviceWorkOrder(Outlet outlet, Device device, bool isConnect, 
            int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context)
        {
            Create(outlet, device);
        }

        /// <summary>
        /// Scanner is cleared first, so in offline mode the order keeps no scanner. In online mode,
        /// only the outlet's first panel port is considered.
        /// </summary>
        private void Create(Outlet outlet, Device device)
        {
            Scanner = null;
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                if (!outlet.PanelPort.IsLoaded)
                {
                    outlet.PanelPort.Load();
                }
                var panelPort = outlet.PanelPort.FirstOrDefault();
                if (panelPort != null)
                {
                    // This query runs only so that the panel, its scanner port and its scanner are
                    // attached to the context, which lets the Panel navigation resolve on the next
                    // line.
                    panelPort.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").FirstOrDefault();
                    if (panelPort.Panel.ScannerPort != null && panelPort.Panel.ScannerPort.Scanner != null )
                    {
                        Scanner = panelPort.Panel.ScannerPort.Scanner;
                    }
                }

                // In online mode, an outlet with no port, no scanner port or no scanner makes
                // creation fail here, before any field is set.
                if (Scanner == null)
                {
                    throw new InvalidOperationException(ExceptionsResources.WO_OutletDevice_CannotCreate);
                }
            }
            Outlet = outlet;
            Device = device;
            StartDate = DateTime.Now;
            Status = WorkOrderStatus.Active;
        }

        internal override bool CanBeUpdated()
        {
            // ToList forces both queries to run, so the Devices, WorkOrders, Outlet and WorkOrder
            // navigations used below are populated.
            OutletReference.CreateSourceQuery().Include("WorkOrders")
                           .Include("Devices").ToList();
            DeviceReference.CreateSourceQuery().Include("WorkOrder")
                           .Include("Outlet").ToList();
            // A connect order needs both the outlet and the device to be free. A disconnect order
            // needs each of them to have some link, but it does not check that they are linked to
            // each other.
            if (IsConnect == true)
            {
                if (Outlet.Devices.FirstOrDefault() != null || Device.Outlet != null)
                {
                    return false;
                }
            }
            else
            {
                if (Outlet.Devices.FirstOrDefault() == null || Device.Outlet == null)
                {
                    return false;
                }
            }
            // Another outlet-device order in one of the listed statuses on the same outlet or
            // device blocks the update. This order is excluded by its WoID.
            if (Outlet.WorkOrders.FirstOrDefault(wo => 
                    wo.WoID != this.WoID && wo is OutletDeviceWorkOrder 
                    && (wo.Status == WorkOrderStatus.Active 
                        || wo.Status == WorkOrderStatus.Prospective 
                        || wo.Status == 2)) != null)
            {
                return false;
            }
            if (Device.WorkOrder.FirstOrDefault(wo =>
                    wo.WoID != this.WoID && wo is OutletDeviceWorkOrder
                    && (wo.Status == WorkOrderStatus.Active
                        || wo.Status == WorkOrderStatus.Prospective
                        || wo.Status == 2)) != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// StatusInScanner is reset to 0 along with the completion stamp.
        /// </summary>
        internal override void MakeDone()
        {
            Status = WorkOrderStatus.Done;
            StatusInScanner = 0;
            CompletionDate = DateTime.Now;
        }

        /// <summary>
        /// A cancelled order carries no completion date.
        /// </summary>
        internal override void MakeCancel(bool cancelMixed = false)
        {
            Status = WorkOrderStatus.Cancelled;
            CompletionDate = null;
        }

        /// <summary>
        /// This method uses its own context, which is disposed at the end. Only the first matching
        /// open order is completed. A location that is neither a Device nor an Outlet leaves wo
        /// null, so nothing is saved.
        /// </summary>
        internal static void FindToComplete(Location location, bool isConnected)
        {
 	        using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                int current = WorkOrderStatus.Active;
                int prospective = WorkOrderStatus.Prospective;
                var context = entityWrapper.Context;
                OutletDeviceWorkOrder wo = null;
                if (location is Device)
                {
                    wo = context.WorkOrder.OfType<OutletDeviceWorkOrder>()
                        .FirstOrDefault(wor => wor.Device.LocationID == location.LocationID
                            && (wor.Status == prospective || wor.Status == current) 
                            && wor.IsConnect == isConnected);
                }
                else if (location is Outlet)
                {
                    wo = context.WorkOrder.OfType<OutletDeviceWorkOrder>()
                        .FirstOrDefault(wor => wor.Outlet.LocationID == location.LocationID 
                            && (wor.Status == prospective || wor.Status == current) 
                            && wor.IsConnect == isConnected);
                }
                if (wo != null)
                {
                    wo.MakeDone();
                    // The change is recorded with the monitor before SaveChanges persists it.
                    ChangeMonitor.Instance.SetChange(context, wo, ChangeStatus.Update);
                    context.SaveChanges();
                }
            }
        }


        /// <summary>
        /// Only connect events complete the order, and only when the outlet's scanner status is
        /// Available. Nothing is saved here.
        /// </summary>
        internal override void CheckToComplete(bool isConnected)
        {
            if (isConnected && Outlet != null && Outlet.ScannerStatus == DeviceStatus.Available)
            {
                MakeDone();
            }
        }

        /// <summary>
        /// This factory sets only the key, status and start date. It uses the parameterless
        /// constructor, so Create and its scanner check are skipped.
        /// </summary>
        public static OutletDeviceWorkOrder CreateOutletDeviceWorkOrder(int woID, int status, global::System.DateTime startDate)
        {
            OutletDeviceWorkOrder outletDeviceWorkOrder = new OutletDeviceWorkOrder();
            outletDeviceWorkOrder.WoID = woID;
            outletDeviceWorkOrder.Status = status;
            outletDeviceWorkOrder.StartDate = startDate;
            return outletDeviceWorkOrder;
        }
    }
}
