/*
 * Reads, adds, updates, moves and deletes rack equipment in the entity database, and each call
 * opens its own WebEntityWrapper context. A write first passes the type-specific work to the
 * scanner, panel, contact panel or server manager. It then records the change with ChangeMonitor,
 * saves, and writes a user log entry. A scanner can be placed only when a stored licence with its
 * hardware id is still free. The scanner is then registered with ScannerManager, and with the
 * auto-detection manager when auto-detect is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ObnoLix.Security;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    // Rack equipment (scanners, panels, switches, servers ...) of the racks
    public static class RackEquipmentManager
    {
        internal static List<RackEquipment> GetRackEquipment(int rackId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Only the ids are fetched by the query; each item is then loaded by id through
                // RackEquipment.GetRackEquipment on the same context, one call per item. The rack
                // is matched by its LocationID.
                return context.RackEquipment.Where(r => r.Rack.LocationID == rackId).Select(r => r.EquipID).ToList()
                    .Select(id => RackEquipment.GetRackEquipment(id, context)).ToList();
            }
        }

        internal static List<RackEquipment> GetRackEquipment()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Same loading by id as above, for every item in every rack.
                return context.RackEquipment.Select(r => r.EquipID).ToList()
                    .Select(id => RackEquipment.GetRackEquipment(id, context)).ToList();
            }
        }

        internal static RackEquipment GetEquipment(int equipId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                RackEquipment equipment = RackEquipment.GetRackEquipment(equipId, wrapper.Context);
                if (equipment == null)
                {
                    // Throws instead of returning null when no equipment has this id.
                    throw new InvalidOperationException(String.Format(ExceptionsResources.RackEquip_NotExists, equipId));
                }
                return equipment;
            }
        }

        internal static List<Switch> GetSwitches()
        {
            return SwitchManager.GetSwitches(false);
        }

        internal static List<PortConnection> GetPortConnections()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Port1 and Port2 are loaded eagerly so both ends are present after the context is
                // disposed; connections with Detached status are left out.
                return wrapper.Context.PortConnections.Include("Port1").Include("Port2")
                    .Where(c => c.Status != (int)PortConnection.ConnectionStatus.Detached).ToList();
            }
        }

        internal static RackEquipment AddRackEquipment(RackEquipment equipment, int rackId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                Rack rack = (Rack)Location.GetLocationById(rackId, context);
                // The unit position and size are checked against the rack before anything is
                // added.
                rack.CheckUnum(equipment.Unum, equipment.Usize);
                Scanner scanner = equipment as Scanner;
                if (scanner != null)
                {
                    // The incoming scanner's licence is used only for its hardware id. It is
                    // replaced by the stored licence with that id that has no scanner yet, so a
                    // licence already bound to a scanner is never taken again.
                    int hwId = scanner.ScannerLicense.ScannerHWID;
                    scanner.ScannerLicense = context.ScannerLicenses.FirstOrDefault(l => l.ScannerHWID == hwId && l.Scanner == null);
                    if (scanner.ScannerLicense == null)
                    {
                        throw new InvalidOperationException(String.Format(ExceptionsResources.ScannerLicense_NotExists, hwId));
                    }
                }
                equipment.Rack = rack;
                context.AddToRackEquipment(equipment);
                // Saved once before AddPorts so the new row exists in the store before its ports
                // are created, and then saved again for the ports.
                context.SaveChanges();
                equipment.AddPorts(context);
                context.SaveChanges();
                if (scanner != null)
                {
                    // Runtime registration happens only after the equipment and its ports are
                    // stored.
                    ScannerManager.Instance.AddScanner(scanner);
                    if (scanner.IsAutoDetect == true)
                    {
                        Managers.AutoDetectionManager.Instance.AddScanner(scanner.EquipID);
                    }
                    // The licence is marked as updated because it is now bound to this scanner.
                    ChangeMonitor.Instance.SetChange(context, scanner.ScannerLicense, ChangeStatus.Update);
                }
                ChangeMonitor.Instance.SetChange(context, equipment, ChangeStatus.Insert);
                // A third save stores the change records set above.
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.RackEquipment, String.Format(Resources.LogsResources.Log_RackEquipmentAdded,
                    equipment.EquipName, equipment.EquipID, rack.Name), UserManager.GetCurrentUser(), TraceEventType.Information);
                return equipment;
            }
        }

        internal static RackEquipment UpdateRackEquipment(RackEquipment equipment)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The stored row is the one changed; the incoming object only supplies values.
                RackEquipment attached = context.RackEquipment.FirstOrDefault(r => r.EquipID == equipment.EquipID);
                if (attached == null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.RackEquip_NotExists, equipment.EquipID));
                }
                // The type is tested on the stored item and the incoming one is cast with as, so a
                // different incoming type reaches the manager as null.
                if (attached is Scanner)
                {
                    ScannerManager.Instance.UpdateScanner(equipment as Scanner, attached as Scanner, context);
                }
                else if (attached is SmartPanel)
                {
                    // The panel and server managers return the entity to go on with, while the
                    // scanner manager changes attached in place.
                    attached = PanelManager.Instance.UpdatePanel(equipment as BasePanel, attached as BasePanel, context);
                }
                else if (attached is ContactPanel)
                {
                    attached = ContactPanelManager.Instance.UpdatePanel(equipment as BasePanel, attached as BasePanel, context);
                }
                else if (attached is Server)
                {
                    attached = ServerManager.UpdateServer(equipment as Server, attached as Server, context);
                }
                // The common fields are copied after the type-specific update, so these values
                // replace any set there.
                attached.EquipName = equipment.EquipName;
                attached.AssetTag = equipment.AssetTag;
                attached.ModelNumber = equipment.ModelNumber;
                attached.SerialNumber = equipment.SerialNumber;
                attached.Manufacturer = equipment.Manufacturer;
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.RackEquipment, String.Format(Resources.LogsResources.Log_RackEquipmentUpdaded,
                    attached.EquipName, attached.EquipID), UserManager.GetCurrentUser(), TraceEventType.Information);
                return attached;
            }
        }

        internal static void DeleteRackEquipment(int equipId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // GetEquipment uses its own context and throws for an unknown id, so no type
                // manager is called for a missing item.
                RackEquipment equipment = GetEquipment(equipId);
                if (equipment is Scanner)
                {
                    // Type-specific deletion runs first and separately; the row may already be
                    // gone afterwards, which the null check below handles.
                    ScannerManager.Instance.DeleteScanner(equipId, false);
                }
                else if (equipment is SmartPanel)
                {
                    PanelManager.Instance.DeletePanel(equipId);
                }
                else if (equipment is ContactPanel)
                {
                    ContactPanelManager.Instance.DeletePanel(equipId);
                }
                else if (equipment is Server)
                {
                    ServerManager.DeleteServer(equipId);
                }

                WebEntities context = wrapper.Context;
                // Rack and Ports are loaded for the port cleanup and for the log message.
                RackEquipment attached = context.RackEquipment.Include("Rack").Include("Ports").FirstOrDefault(r => r.EquipID == equipId);
                if (attached == null)
                {
                    return;
                }
                // Work orders, connections and ports are removed before the equipment row itself.
                WorkOrdersManager.Instance.DeleteWorkOrdersByRackEquipment(attached, context);
                PortConnectionManager.DetachAllConnections(attached.Ports, context);
                attached.DeletePorts(context);
                attached.Alarms.Load();
                // ToList copies the collection before the loop, because clearing each alarm's link
                // removes it from Alarms. The alarms are kept, only unlinked.
                foreach (Alarm alarm in attached.Alarms.ToList())
                {
                    alarm.RackEquipment = null;
                }
                // The message is built before DeleteObject, while the name and rack are still
                // readable; a missing rack gives an empty rack name.
                string message = String.Format(Resources.LogsResources.Log_RackEquipmentDeleted, attached.EquipName, attached.EquipID,
                    attached.Rack == null ? "" : attached.Rack.Name);
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Delete);
                context.DeleteObject(attached);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.RackEquipment, message, UserManager.GetCurrentUser(), TraceEventType.Information);
            }
        }

        internal static void MoveRackEquipment(int equipId, int newUnum)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                RackEquipment attached = context.RackEquipment.FirstOrDefault(r => r.EquipID == equipId);
                if (attached == null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.RackEquip_NotExists, equipId));
                }
                // The rack reference is loaded first because CheckUnum is called through
                // attached.Rack.
                WebEntities.LoadReference(attached.RackReference);
                attached.Rack.CheckUnum(newUnum, attached.Usize, attached);
                // The old position is kept only for the log text.
                int? oldUnum = attached.Unum;
                attached.Unum = newUnum;
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Move);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.RackEquipment, String.Format(Resources.LogsResources.Log_RackEquipmentMoved,
                    attached.EquipName, oldUnum, newUnum), UserManager.GetCurrentUser(), TraceEventType.Information);
            }
        }
    }
}
