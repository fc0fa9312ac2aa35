/*
 * Attaches or detaches an outlet to a copper panel port or to a device, and can record that change
 * as a work order. The internal entry points open their own WebEntityWrapper context, load the
 * outlet and the other entity with the related data the private helpers read, and throw if either
 * is missing. The private helpers check the one-to-one rules, change the links, flag updates
 * through ChangeMonitor and save. When a work order is requested, it is created only after the
 * link change has been made and saved. It is then added, saved, flagged as inserted, asked to
 * check for completion and saved again, so completion sees links that have already changed.
 */
using System;
using System.Linq;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;
namespace ObnoLix
{
    public class OutletManager
    {
        #region Former work orders
        /// <summary>
        /// Loads the outlet with its panel ports, and the copper port with its panel, scanner port,
        /// scanner and outlet, so the helpers can read them without further queries. If either ID
        /// matches nothing, it throws ArgumentNullException built from the formatted not-found
        /// text.
        /// </summary>
        internal static void AttachPanelPort(int panelPortID, int outletID, int createdUserId, int assignedUserId, string details, bool isAttach, bool isWorkOrder)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                var context = entityWrapper.Context;
                Outlet outlet = (Outlet)context.Location.OfType<Outlet>().Include("PanelPort").FirstOrDefault(o => o.LocationID == outletID);
                if (outlet == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Outlet_NotExists, outletID));
                }
                CopperPort port = (CopperPort)context.PanelPort.OfType<CopperPort>().Include("Panel.ScannerPort.Scanner").Include("Outlet").FirstOrDefault(p => p.PanelPortID == panelPortID);
                if (port == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.PanelPort_NotExists, panelPortID));
                }
                if (isAttach)
                    AttachPanelPort(port, outlet, context);
                else
                    DetachPanelPort(port, outlet, context);
                // A failing attach or detach throws before this point, so no work order is written
                // for a link change that did not happen.
                if (isWorkOrder)
                {
                    PortOutletWorkOrder workOrder = new PortOutletWorkOrder(port, outlet, isAttach, createdUserId, assignedUserId,
                        details, context);
                    context.AddToWorkOrder(workOrder);
                    context.SaveChanges();
                    // The new work order and its outlet are flagged only after the first save.
                    // CheckToComplete then works on the saved order, and the second save stores
                    // whatever it changed.
                    ChangeMonitor.Instance.SetChange(context, workOrder, ChangeStatus.Insert);
                    ChangeMonitor.Instance.SetChange(context, workOrder.Outlet, ChangeStatus.Update);
                    workOrder.CheckToComplete(isAttach);
                    context.SaveChanges();
                }
            }
        }
        /// <summary>
        /// Follows the same flow as the port overload, but loads the outlet's devices, MAC/IP
        /// records and panel ports, which the device helpers read. The save after the link change
        /// also stores any MAC and IP values that AttachDevice copied onto the device.
        /// </summary>
        internal static void AttachDevice(int outletId, int deviceId, int createdUserId, int assignedUserId, string details, bool isAttach, bool isWO)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                var context = entityWrapper.Context;
                Outlet outlet = (Outlet)context.Location.OfType<Outlet>().Include("Devices").Include("MacIp").Include("PanelPort").FirstOrDefault(o => o.LocationID == outletId);
                if (outlet == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Outlet_NotExists, outletId), "outletId");
                }
                // The cast throws InvalidCastException if the ID belongs to a location that is not
                // a Device; a null result still reaches the check below.
                Device device = (Device)Location.GetLocationById(deviceId, context);
                if (device == null)
                {
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Device_NotExists, deviceId), "deviceId");
                }
                if (isAttach)
                    AttachDevice(outlet, device, context);
                else
                    DetachDevice(outlet, device, context);
                context.SaveChanges();
                if (isWO)
                {
                    OutletDeviceWorkOrder workOrder = new OutletDeviceWorkOrder(outlet, device, isAttach,
                        createdUserId, assignedUserId, details, context);
                    context.AddToWorkOrder(workOrder);
                    context.SaveChanges();
                    ChangeMonitor.Instance.SetChange(context, workOrder, ChangeStatus.Insert);
                    workOrder.CheckToComplete(isAttach);
                    context.SaveChanges();
                }
            }
        }
        #endregion
        #region Attach/detach "guts"
        /// <summary>
        /// A cross-connect panel of type Type1150x cannot feed an outlet. Both the port and the
        /// outlet must be free, so each outlet has at most one port and each port has at most one
        /// outlet.
        /// </summary>
        private static void AttachPanelPort(CopperPort port, Outlet outlet, WebEntities context)
        {
            if (port.Panel.PanelType == (int)Panel.Type.Type1150x && port.Panel.Architecture == (byte)ConnectType.CrossConnect)
            {
                throw new InvalidOperationException(ExceptionsResources.PanelPort_CannotAttachCrossToOutlet);
            }
            if (port.Outlet != null)
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.PanelPort_AttachedAlready, port.PanelPortID));
            }
            if (outlet.PanelPort.FirstOrDefault() != null)
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.Outlet_AttachedToPortAlready, outlet.LocationID));
            }
            // The link is saved first. Scanning is enabled only for an enabled outlet while the
            // licensing server is in online mode. CompletePortAttach then runs, and a second save
            // stores any changes those calls made.
            outlet.Status = 0;
            port.Outlet = outlet;
            ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
            ChangeMonitor.Instance.SetChange(context, outlet, ChangeStatus.Update);
            context.SaveChanges();
            if (outlet.IsEnabled && LicensingManager.Instance.IsServerOnlineMode())
            {
                port.EnableScanning();
            }
            port.CompletePortAttach();
            context.SaveChanges();
        }
        /// <summary>
        /// A device may sit on only one outlet, and an outlet holds at most one device; both checks
        /// run before anything changes.
        /// </summary>
        private static void AttachDevice(Outlet outlet, Device device, WebEntities context)
        {
            if (device.Outlet != null)
            {
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Device_AttachedAlready, device.Name));
            }
            if (outlet.Devices.Count > 0)
            {
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Outlet_AttachedToDeviceAlready, outlet.Name));
            }
            device.Outlet = outlet;
            ChangeMonitor.Instance.SetChange(context, outlet, ChangeStatus.Update);
            context.SaveChanges();
            // Server status is set from the outlet's first panel port (null if it has none) and
            // the device just attached.
            StateHelper.SetOutletServerStatus(true, outlet.PanelPort.FirstOrDefault(), outlet.Devices.FirstOrDefault(), outlet);
            context.SaveChanges();
            if (!outlet.MacIp.IsLoaded)
            {
                outlet.MacIp.Load();
            }
            // Only a device whose MAC and IP are both empty takes the outlet's last MAC/IP record.
            // For example, with two records it copies the MAC and IP of the second. The values are
            // not saved here; the caller's next SaveChanges stores them.
            if (device.MAC == "" && device.IP == "" && outlet.MacIp.Count > 0)
            {
                device.MAC = outlet.MacIp.LastOrDefault().Mac;
                device.IP = outlet.MacIp.LastOrDefault().IP;
            }
            // When the outlet's scanner status is Complete, WorkOrdersManager is asked to find a
            // connection to complete for this outlet.
            if (outlet.ScannerStatus == (int)Connect.Status.Complete)
            {
                WorkOrdersManager.Instance.FindToCompleteConnection(outlet);
            }
        }
        internal static void DetachPanelPort(CopperPort port, Outlet outlet, WebEntities context)
        {
            // Loads the port's outlet together with its MacIp records when the outlet is absent or
            // its MacIp is not loaded. An outlet must then exist, or the detach throws.
            if (port.Outlet == null || (port.Outlet != null && !port.Outlet.MacIp.IsLoaded))
            {
                port.OutletReference.CreateSourceQuery().Include("MacIp").ToList();
            }
            if (port.Outlet == null)
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.PanelPort_NotAttached, port.PanelPortID));
            }
            // The outlet's Status is set to -1 and its ScannerStatus to 0. The attached device's
            // MAC and IP are cleared before the port link is cut and saved.
            port.CompletePortDetach();
            port.Outlet.Status = -1;
            port.Outlet.ScannerStatus = 0;
            ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
            ChangeMonitor.Instance.SetChange(context, outlet, ChangeStatus.Update);
            if (!port.Outlet.Devices.IsLoaded)
            {
                port.Outlet.Devices.Load();
            }
            var device = port.Outlet.Devices.FirstOrDefault();
            if (device != null)
            {
                device.IP = "";
                device.MAC = "";
            }
            port.Outlet = null;
            context.SaveChanges();
            // If the port leads to an enabled switch port, the method returns here and no disable
            // command reaches the scanner.
            var switchPort = port.GetAttachedSwitchPort();
            if (switchPort != null && switchPort.IsEnabled == true)
            {
                return;
            }
            // Reloads the panel with its scanner port and scanner when the panel is absent or has
            // a scanner port key.
            if (port.Panel == null || (port.Panel != null && port.Panel.ScannerPortReference.EntityKey != null))
            {
                port.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").ToList();
            }
            // The disable command (EnableOutletCommand with false) for this port number is queued
            // only when the whole panel, scanner port and scanner chain is present.
            if (port.Panel != null && port.Panel.ScannerPort != null && port.Panel.ScannerPort.Scanner != null)
            {
                var enableOutletCommand = new EnableOutletCommand(port.Panel.ScannerPort.PortNum, (ScannerPortType)port.Panel.PanelType, port.Num, false);
                ScannerManager.Instance.AddCommand(enableOutletCommand, port.Panel.ScannerPort.Scanner.EquipID);
            }
        }
        /// <summary>
        /// Clears the device's MAC, IP and outlet link, then saves, so the server status below is
        /// set with no device.
        /// </summary>
        private static void DetachDevice(Outlet outlet, Device device, WebEntities context)
        {
            device.IP = "";
            device.MAC = "";
            device.Outlet = null;
            ChangeMonitor.Instance.SetChange(context, outlet, ChangeStatus.Update);
            context.SaveChanges();
            StateHelper.SetOutletServerStatus(true, outlet.PanelPort.FirstOrDefault(), null, outlet);
            context.SaveChanges();
        }
        #endregion
    }
}
