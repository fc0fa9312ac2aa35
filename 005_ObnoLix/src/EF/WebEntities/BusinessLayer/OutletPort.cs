/*
 * Outlet port entity that reaches its Outlet, the attached device or terminal equipment and its
 * channel state. It loads or updates its stored row through short-lived WebEntities contexts.
 */
using System;
using System.Diagnostics;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.Security;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "OutletPort")]
    [DataContract(IsReference = true)]
    public class OutletPort : Port, IChannelScanned
    {
        /// <summary>
        /// Server status of the channel that passes through the outlet (RefreshChannelState)
        /// </summary>
        [DataMember]
        public OutletServerStatus ChannelState { get; set; }

        public Outlet Outlet
        {
            get
            {
                // Location is loaded on demand when not yet loaded; any failure, and any location
                // that is not an Outlet, surfaces as NullReferenceException "DB ERROR".
                try
                {
                    if (this.Location == null)
                    {
                        WebEntities.LoadReference(LocationReference);
                    }

                    Outlet outlet = this.Location as Outlet;
                    if (outlet == null)
                    {
                        throw new NullReferenceException("DB ERROR");
                    }
                    return outlet;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        /// <summary>
        /// The device port attached to the front of the outlet, or null
        /// </summary>
        public DevicePort DevicePort
        {
            get
            {
                // Only the front side is checked, so a port attached at the back gives null.
                return GetAttachedPort(Port.Side.Front, false) as DevicePort;
            }
        }

        /// <summary>
        /// Recalculates ChannelState from the channel of the port
        /// </summary>
        internal void RefreshChannelState(bool refreshPortsState, bool isPreloaded)
        {
            // ChannelState is replaced by the state of the channel that ChannelManager returns for
            // this PortId.
            ChannelState = ChannelManager.Instance.GetChannel(PortId, refreshPortsState, isPreloaded).ChannelState;
        }

        /// <summary>
        /// Retrives the ITermEquip attached to the outlet port (front or back), or null.
        /// </summary>
        public ITerminalEquip AttachedTermEquipment(bool isPreloaded = false)
        {
            // Front is tried first, so when both sides hold terminal equipment the front one is
            // returned.
            var aport = GetAttachedPort(Port.Side.Front, isPreloaded);
            if (aport is ITerminalEquip)
                return aport as ITerminalEquip;

            aport = GetAttachedPort(Port.Side.Back, isPreloaded);
            if (aport is ITerminalEquip)
                return aport as ITerminalEquip;

            return null;
        }

        internal static OutletPort GetPort(int portID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Location is included so Outlet on the returned port needn't load it after the
                // context is disposed; the result is null when no outlet port has the id.
                return context.Ports.OfType<OutletPort>().Include("Location").FirstOrDefault(p => p.PortId == portID);
            }
        }

        internal OutletPort Update()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // Reloads the stored port and copies only HwType and ConnectorType from this
                // instance onto it.
                var port = context.Ports.OfType<OutletPort>().Include("Location").FirstOrDefault(p => p.PortId == PortId);
                if (port == null)
                {
                    throw new ArgumentNullException(String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Port_NotExists, PortId));
                }

                port.HwType = HwType;
                port.ConnectorType = ConnectorType;

                context.ApplyCurrentValues("Ports", port);
                ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                // SetChange runs before SaveChanges, so whatever it records is saved together with
                // the port.
                context.SaveChanges();

                // Outlet resolves through the Location included in the query.
                LogManager.AddLog(Category.User, LogCategory.Location,
                    string.Format(Resources.LogsResources.Log_LocationUpdated, LocationType.Outlet, port.Outlet.Name, port.Outlet.LocationID, port.Outlet.Name, "", ""),
                    UserManager.GetCurrentUser(context), TraceEventType.Information);
                // Returns the reloaded port, not this instance.
                return port;
            }
        }
    }
}
