/*
 * Reads switch equipment from the entity context with its subnets and, optionally, its ports, and
 * replaces a switch's subnets. It also wires a copper panel port to a switch port's front side or
 * unwires it. The read methods each open their own WebEntityWrapper, so each query loads only the
 * collections named in its Include calls. The attach and detach methods work in a context the
 * caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    // Switches, their ports and subnets
    public static class SwitchManager
    {
        internal static Switch GetSwitch(int switchId, bool withPorts)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var query = withPorts ? wrapper.Context.RackEquipment.OfType<Switch>().Include("Ports").Include("Subnets")
                                      : wrapper.Context.RackEquipment.OfType<Switch>().Include("Subnets");
                // Returns null when no switch has this EquipID. Ports are included only when
                // withPorts is true, while Subnets are always included.
                return query.FirstOrDefault(s => s.EquipID == switchId);
            }
        }

        internal static List<Switch> GetSwitches(bool withPorts)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return (withPorts ? wrapper.Context.RackEquipment.OfType<Switch>().Include("Ports") : wrapper.Context.RackEquipment.OfType<Switch>()).ToList();
            }
        }

        internal static SwitchPort UpdateSwitchPort(SwitchPort switchPort)
        {
            return switchPort.Update();
        }

        internal static void UpdateSubnets(int switchId, List<Subnet> subnets)
        {
            // the switch stays in the context that Switch.UpdateSubnets changes its subnets in
            using (new WebEntityWrapper())
            {
                Switch sw = GetSwitch(switchId, false);
                // A missing switch is an error here. The id is placed into the resource message.
                if (sw == null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.RackEquip_NotExists, switchId));
                }
                sw.UpdateSubnets(subnets);
            }
        }

        // a copper panel port wired straight to a switch port
        internal static void AttachPortToSwitch(CopperPort port, SwitchPort switchPort, WebEntities context)
        {
            switchPort.AttachFrontPort(port, Port.Side.Front, context, false);
        }

        internal static void DisattachPortFromSwitch(CopperPort port, WebEntities context)
        {
            // The as-cast gives null when the attached port is not a SwitchPort, and in that case
            // nothing is detached.
            SwitchPort switchPort = port.GetAttachedPort(Port.Side.Front, false) as SwitchPort;
            if (switchPort != null)
            {
                switchPort.DetachFrontPort(context, false);
            }
        }
    }
}
