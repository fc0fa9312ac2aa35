/*
 * Server equipment upkeep against an entity context. UpdateServer reloads the stored server with
 * its ports and pushes hardware and connector type changes down to each server port, recording
 * every port change with ChangeMonitor before saving. The attach and detach helpers forward to the
 * server port's own front-side methods. DeleteServer opens its own context and removes the
 * server's work orders, connections and ports in one save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Objects;
using System.Diagnostics.Contracts;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    public class ServerManager
    {

        internal static Server UpdateServer(Server serverToUpdate, Server attachedServer, WebEntities context)
        {
            // load everything 
            attachedServer = (from p in context.RackEquipment.OfType<Server>().Include("Ports") where p.EquipID == attachedServer.EquipID select p).FirstOrDefault();

            if (attachedServer.HwType != serverToUpdate.HwType)
            {
                // A change to HwType 0 is refused while any server port's front partner has HwType
                // 1, and a change to 1 is refused while any partner has 0. For example, going from
                // 1 to 0 with one port patched to a type-1 panel throws. No other target value is
                // checked.
                if ((serverToUpdate.HwType == 0 && attachedServer.Ports.OfType<ServerPort>().Where(s => s.GetAttachedPort(Port.Side.Front, false) != null && s.GetAttachedPort(Port.Side.Front, false).HwType == 1).Count() > 0) || (serverToUpdate.HwType == 1 && attachedServer.Ports.OfType<ServerPort>().Where(s => s.GetAttachedPort(Port.Side.Front, false) != null && s.GetAttachedPort(Port.Side.Front, false).HwType == 0).Count() > 0))
                    throw new InvalidOperationException(String.Format(ExceptionsResources.Server_CannotUpdateHwType, (PanelHWType)serverToUpdate.HwType));
                foreach (ServerPort p in attachedServer.Ports.OfType<ServerPort>())
                {
                    p.HwType = serverToUpdate.HwType;
                    // Ports moved to HwType 0 lose their connector type. The connector block below
                    // still sets it again if the server's ConnectorType also differs.
                    if (p.HwType == 0)
                        p.ConnectorType = 0;
                    ChangeMonitor.Instance.SetChange(context, p, ChangeStatus.Update);
                }
                attachedServer.HwType = serverToUpdate.HwType;
                // Each block saves on its own, so a committed hardware type change stays committed
                // even if a later step fails.
                context.SaveChanges();
            }
            if (attachedServer.ConnectorType != serverToUpdate.ConnectorType)
            {
                attachedServer.ConnectorType = serverToUpdate.ConnectorType;
                foreach (ServerPort p in attachedServer.Ports.OfType<ServerPort>())
                {
                    p.ConnectorType = serverToUpdate.ConnectorType;
                    ChangeMonitor.Instance.SetChange(context, p, ChangeStatus.Update);
                }
                context.SaveChanges();
            }
            // These descriptive fields are only set on the tracked entity and are not saved here.
            attachedServer.Manufacturer = serverToUpdate.Manufacturer;
            attachedServer.ModelNumber = serverToUpdate.ModelNumber;
            attachedServer.SerialNumber = serverToUpdate.SerialNumber;
            attachedServer.IsCompatible = serverToUpdate.IsCompatible;
            return attachedServer;
        }

        internal static void AttachServerPortToPassivePanel(ServerPort serverPort, PassivePort passivePort, WebEntities context)
        {
            serverPort.AttachFrontPort(passivePort, Port.Side.Front, context, false);
        }

        internal static void DisattachServerPortFromPassivePanel(ServerPort serverPort, WebEntities context)
        {
            serverPort.DetachFrontPort(context, false);
        }

        internal static void DeleteServer(int serverId)
        {
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                WebEntities context = db.Context;

                Server server = (from p in context.RackEquipment.OfType<Server>() where p.EquipID == serverId select p).FirstOrDefault();

                if (server == null)
                    throw new InvalidOperationException(String.Format(ExceptionsResources.RackEquip_NotExists, serverId));

                var ports = server.Ports.CreateSourceQuery().ToList();

                RackEquipment eq = (from p in context.RackEquipment where p.EquipID == serverId select p).FirstOrDefault();

                // The removed work orders are kept because the concurrency retry below refreshes
                // them from the store.
                List<WorkOrder> handlesWO = WorkOrdersManager.Instance.DeleteWorkOrdersByRackEquipment(eq, context);

                // Connections are detached and ports deleted on the same context; nothing reaches
                // the store until the save below.
                PortConnectionManager.DetachAllConnections(server.Ports, context);
                
                server.DeletePorts(context);

                try
                {
                    context.SaveChanges();
                }
                catch (OptimisticConcurrencyException)
                {
                    // On a concurrency conflict the work orders take the stored values and the
                    // save is tried once more. A second conflict is not caught.
                    foreach (WorkOrder wo in handlesWO)
                        context.Refresh(RefreshMode.StoreWins, wo);
                    context.SaveChanges();
                }
            }
        }
    }
}
