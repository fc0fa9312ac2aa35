/*
 * Models one network channel, meaning the chain of device, outlet, patch-panel ports, patch cord
 * and switch port, and works out the state of each link in it. ChannelNew holds one element of
 * each kind and four ConnectState fields, and SetChannel fills those fields from which elements
 * are present and from the outlet's scanner status. ChannelManagerNew's private helpers open a
 * WebEntityWrapper, read the related entities through its context and write them into the single
 * static m_channel that all calls share. GetChannel builds a fresh Channel and calls SetChannel on
 * it before returning it.
 */
using System;
using System.Linq;
using System.Data.Objects;

namespace ObnoLix
{
    public class ChannelManagerNew
    {
        /// <summary>
        /// Static, so every helper and every thread writes into this one instance; it must refer to
        /// an object before any Get* helper runs, or their first assignment throws
        /// NullReferenceException.
        /// </summary>
        private static ChannelNew m_channel;
        public ChannelManagerNew() { }
        /// <summary>
        /// The result's link states come from SetChannel, which derives them from whatever elements
        /// the new Channel holds when it is called.
        /// </summary>
        internal static Channel GetChannel(ChannelType type, int id)
        {
            Channel channel = new Channel();
           
            switch (type)
            {
                case ChannelType.Device:
                    break;

                case ChannelType.Outlet:
                    break;

                case ChannelType.PanelPort:
                    break;

                case ChannelType.SwitchPort:
                    break;
            }

            channel.SetChannel();
            return channel;
        }

        /// <summary>
        /// Stores the given switch port and the patch cord connected to that switch port's panel
        /// port in the shared channel.
        /// </summary>
        private static void GetSwitchPort(SwitchPort swPort)
        {
            using (var wew = new WebEntityWrapper())
            {
                var context = wew.Context;
                m_channel.SwitchPort = swPort;
                // A null swPort.PanelPort throws NullReferenceException here.
                m_channel.PatchCord = swPort.PanelPort.GetConnectedPatchCord();
                // EntityKeyValues[0] is the first key member of the panel-port reference, read
                // from the reference's EntityKey rather than from the loaded entity.
                var id = swPort.PanelPortReference.EntityKey.EntityKeyValues[0].Value;
            }
        }

        /// <summary>
        /// Loads the panel port by id through the wrapper's context, then fills the shared channel
        /// from that port outward: its side of the patch, the patch cord, the switch port, the
        /// outlet and the outlet's device.
        /// </summary>
        private static void GetPanelPort(int portId)
        {
            using (var wew = new WebEntityWrapper())
            {
                var context = wew.Context;
                var panelPort = PanelPort.GetPanelPort(portId, context);
                // A PP panel fills PpPort, and any other panel type is treated as the CC side; in
                // both cases FirstOrDefault leaves PatchCord null when the port has no cords.
                if (panelPort.Panel.PanelType == (int)PanelType.PP)
                {
                    m_channel.PpPort = panelPort;
                    m_channel.PatchCord = panelPort.PPPatchCord.FirstOrDefault();
                }
                else
                {
                    m_channel.CcPort = panelPort;
                    m_channel.PatchCord = panelPort.CCPatchCord.FirstOrDefault();
                }
                // The switch port and the outlet are looked up whichever side of the patch the
                // port is on.
                m_channel.SwitchPort = panelPort.GetAttachedSwitchPort();
                var outlet = panelPort.GetAttachedOutlet(true);
                m_channel.Outlet = outlet;
                // A device is only looked up through an outlet; it takes the first of the outlet's
                // devices, or null when it has none.
                if (outlet != null)
                    m_channel.Device = outlet.Devices.FirstOrDefault();
            }
        }
        private static void GetOutlet(Outlet outlet)
        {
            using (var wew = new WebEntityWrapper())
            {
                var context = wew.Context;
                // CreateSourceQuery builds a query for the outlet's related panel port without
                // running it; Include adds an eager-load path to that query.
                var ppPort = outlet.PanelPort.CreateSourceQuery().Include("");
            }
        }

        private static void GetDevice(Device device)
        {
            using (var wew = new WebEntityWrapper())
            {
                var context = wew.Context;
            }
        }
    }
    public enum ChannelConnectState
    {
        Disconnected,
        Attached,
        Patched,
        NotPatched
    }

    /// <summary>
    /// Holds one channel: at most one element of each kind, and a ConnectState for each link
    /// between them. Any link state that SetChannel does not assign keeps its default value.
    /// </summary>
    public class ChannelNew
    {
        public Device Device;
        public Outlet Outlet;
        public PanelPort PpPort;
        public PanelPort CcPort;
        public PatchCord PatchCord;
        public SwitchPort SwitchPort;

        public ConnectState Outlet_Device;
        public ConnectState Port_Outlet;
        public ConnectState PpPort_CcPort;
        public ConnectState SwPort_Port;

        public ConnectType Type;

        /// <summary>
        /// Sets the link states in a fixed order, and later steps overwrite earlier ones. For
        /// example, an outlet with Status -1 first sets Outlet_Device to Attached, and the
        /// scanner-status switch below can then change it.
        /// </summary>
        internal void SetChannel()
        {
            // When both panel ports are present, PatchCord must be non-null. A designed cord gives
            // Patched if it is connected and Attached if not. A cord whose IsDesigned is not true
            // gives NotPatched.
            if (PpPort != null && CcPort != null)
            {
                if (this.PatchCord.IsDesigned == true)
                {
                    if (this.PatchCord.IsConnected == true)
                    {
                        this.PpPort_CcPort = ConnectState.Patched;
                    }
                    else
                    {
                        this.PpPort_CcPort = ConnectState.Attached;
                    }
                }
                else
                {
                    this.PpPort_CcPort = ConnectState.NotPatched;
                }
            }
            // Only when both ports are missing; with exactly one port present, PpPort_CcPort is
            // left as it was.
            if (PpPort == null && CcPort == null)
            {
                this.PpPort_CcPort = ConnectState.Disconnected;
            }
            if (Device != null && Outlet != null)
            {
                if (Outlet.Status == -1)
                {
                    this.Outlet_Device = ConnectState.Attached;
                }
            }
            // With no outlet the switch port counts as attached; when an outlet exists, the
            // scanner-status switch below decides SwPort_Port.
            if (Outlet == null && SwitchPort != null)
            {
                this.SwPort_Port = ConnectState.Attached;
            }
            if (Outlet != null)
            {
                Port_Outlet = ConnectState.Patched;
                // A null ScannerStatus is written back to the outlet as 0, so the switch below
                // compares an actual value.
                if (Outlet.ScannerStatus == null) Outlet.ScannerStatus = 0;
                switch (Outlet.ScannerStatus)
                {
                    // Manual status leaves Outlet_Device and SwPort_Port as the earlier steps set
                    // them.
                    case (int)ScannerStatus.MANUAL: break;
                    case (int)ScannerStatus.NULL:
                        if (Device != null)
                        {
                            Outlet_Device = ConnectState.Attached;
                        }
                        if (SwitchPort != null)
                        {
                            SwPort_Port = ConnectState.Attached;
                        }
                        break;
                    // Both statuses are handled the same way: each element present is Attached,
                    // and each compatible one gets StdOk set to false.
                    case (int)ScannerStatus.NONE_STD:
                    case (int)ScannerStatus.SOME_STD:
                        if (Device != null)
                        {
                            Outlet_Device = ConnectState.Attached;
                            if (Device.IsCompatible == true)
                                Device.State.StdOk = false;
                        }

                        if (SwitchPort != null)
                        {
                            SwPort_Port = ConnectState.Attached;
                            if (SwitchPort.IsCompatible == true)
                                SwitchPort.State.StdOk = false;
                        }
                        break;
                    // Branches on which ends of the outlet are occupied. Device only, switch port
                    // only, both, or neither each set the states differently.
                    case (int)ScannerStatus.FULL_NOT_STD:
                        {
                            // With neither end present, Outlet_Device is NotPatched, and
                            // SwPort_Port becomes NotPatched only when a patch cord exists.
                            if (Device == null && SwitchPort == null)
                            {
                                Outlet_Device = ConnectState.NotPatched;
                                if (PatchCord != null)
                                {
                                    SwPort_Port = ConnectState.NotPatched;
                                }
                            }

                            if (Device != null && SwitchPort == null)
                            {
                                Outlet_Device = ConnectState.Attached;
                                // An incompatible device is flagged StdOk, and because this case
                                // runs only under FULL_NOT_STD, the inner check holds, so it is
                                // also flagged StdFalse and the link becomes Patched.
                                if (Device.IsCompatible == false)
                                {
                                    Device.State.StdOk = true;
                                    if (Outlet.ScannerStatus == (int)ScannerStatus.FULL_NOT_STD)
                                    {
                                        Device.State.StdFalse = true;
                                        Outlet_Device = ConnectState.Patched;
                                    }
                                }
                            }
                            if (Device == null && SwitchPort != null)
                            {
                                SwPort_Port = ConnectState.Attached;
                                // Mirrors the device-only branch for the switch port.
                                if (SwitchPort.IsCompatible == false)
                                {
                                    SwitchPort.State.StdOk = true;
                                    if (Outlet.ScannerStatus == (int)ScannerStatus.FULL_NOT_STD)
                                    {
                                        SwitchPort.State.StdFalse = true;
                                        SwPort_Port = ConnectState.Patched;
                                    }
                                }
                            }
                            // Both ends start as Attached, and compatibility then picks the pair.
                            // For example, a compatible device with an incompatible switch port
                            // gives Outlet_Device Patched and SwPort_Port Attached.
                            if (this.Device != null && this.SwitchPort != null)
                            {
                                Outlet_Device = ConnectState.Attached;
                                SwPort_Port = ConnectState.Attached;

                                if (Device.IsCompatible == true && SwitchPort.IsCompatible == true)
                                {
                                    Device.State.StdOk = false;
                                    SwitchPort.State.StdOk = false;
                                    Outlet_Device = ConnectState.Attached;
                                    SwPort_Port = ConnectState.Attached;
                                }
                                if (Device.IsCompatible == true && SwitchPort.IsCompatible == false)
                                {
                                    Outlet_Device = ConnectState.Patched;
                                    SwPort_Port = ConnectState.Attached;
                                }
                                if (Device.IsCompatible == false && SwitchPort.IsCompatible == true)
                                {
                                    Outlet_Device = ConnectState.Attached;
                                    SwPort_Port = ConnectState.Patched;
                                }
                                if (Device.IsCompatible == false && SwitchPort.IsCompatible == false)
                                {
                                    Outlet_Device = ConnectState.Attached;
                                    SwPort_Port = ConnectState.Attached;
                                }
                            }
                        }
                        break;
                    // Each link starts as NotPatched and becomes Patched when its element is
                    // present; with nothing attached, both stay NotPatched.
                    case (int)ScannerStatus.SHORT_CIRCUIT:
                        {
                            Outlet_Device = ConnectState.NotPatched;
                            SwPort_Port = ConnectState.NotPatched;
                            if (Device != null) Outlet_Device = ConnectState.Patched;
                            if (SwitchPort != null) SwPort_Port = ConnectState.Patched;
                            if (Device != null && SwitchPort != null)
                            {
                                // This case runs only under SHORT_CIRCUIT, so this check holds and
                                // both ends get StdFalse.
                                if (Outlet.ScannerStatus == (int)ScannerStatus.SHORT_CIRCUIT)
                                {
                                    SwitchPort.State.StdFalse = true;
                                    Device.State.StdFalse = true;
                                }
                                if (Outlet.ScannerStatus == (int)ScannerStatus.FULL_NOT_STD)
                                {
                                    if (Device.IsCompatible == true && SwitchPort.IsCompatible == false)
                                        SwitchPort.State.StdFalse = true;
                                    if (Device.IsCompatible == false && SwitchPort.IsCompatible == true)
                                        Device.State.StdFalse = true;
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

}
