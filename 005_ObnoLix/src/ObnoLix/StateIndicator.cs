/*
 * Computes a panel port's outlet server status from the scanner reading and the compatibility of
 * the attached switch port and terminal equipment. In manual mode it may also queue discovery
 * work. SetOutletServerStatus is the entry point. It maps the scanner reading to a base status
 * and, for some readings, passes to SetOutletOpenStatus or SetDeviceOrSwitchStatus. These may
 * overwrite Status based on compatibility flags and whether the licensing manager reports online
 * mode. The status read before any change is compared with the final one to decide between a
 * switch-wide discovery and per-address ICMP probes.
 */
using System;
using ObnoLix.MapControlService;
using ObnoLix.MapControlService.DiscoveryService;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    /// <summary>
    /// Carries a scanner reading and a computed status, both stored as ints that StateHelper casts
    /// to OutletStatus and OutletServerStatus.
    /// </summary>
    public interface IStateIndicator
    {
        /// <summary>
        /// Null means no scanner reading; SetOutletServerStatus then skips the base mapping and
        /// only runs the open-outlet compatibility check.
        /// </summary>
        int? ScannerStatus { get; set; }

        int Status { get; set; }

        bool IsEnabled { get; set; }

        System.Data.Objects.DataClasses.EntityCollection<MacIp> MacIp { get; set; }

        bool IsMacIpExists(string ip, string mac);

        ITerminalEquip GetTermEquip();
    }

    /// <summary>
    /// Values are explicit, so reordering the members does not change their stored integers.
    /// </summary>
    public enum ConnectState { Disconnected=0, Attached=1, Patched=2, NotPatched=3}
    public class StdState
    {
        public Boolean ShouldBeNonStd;
        public Boolean ShouldBeStd;
        
    }

    

    public static class StateHelper
    {
        
        /// <summary>
        /// Writes the result into stateIndicator.Status; termainalEquip may be null, and isManual
        /// alone decides whether discovery requests follow.
        /// </summary>
        internal static void SetOutletServerStatus(bool isManual, PanelPort panelPort, ITerminalEquip termainalEquip, IStateIndicator stateIndicator)
        {
            // Get current status
            var status = (OutletServerStatus)stateIndicator.Status;

            // Stays null when panelPort is null, which also keeps the discovery step below from
            // running.
            SwitchPort switchPort = null;
            if (panelPort == null)
            {
                // Without a panel port there is nothing to evaluate, so the status becomes Invalid
                // and no discovery follows.
                stateIndicator.Status = (int)OutletServerStatus.Invalid;
            }
            else
            {
                // Looked up once and shared by the helper methods and the discovery step.
                switchPort = panelPort.GetAttachedSwitchPort();
                // Scanner status defines all statuses
                if (stateIndicator.ScannerStatus.HasValue)
                {
                    // Each case sets a base status that the helpers may overwrite; for example, an
                    // Outlet reading gives NoDevice, but with a switch port, no terminal and an
                    // incompatible port, SetOutletOpenStatus replaces it with PartialChannel.
                    switch ((OutletStatus)stateIndicator.ScannerStatus.Value)
                    {
                        case OutletStatus.Open:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.Dark;
                                SetOutletOpenStatus(switchPort, panelPort, termainalEquip, stateIndicator);
                                break;
                            }
                        case OutletStatus.Outlet:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.NoDevice;
                                SetOutletOpenStatus(switchPort, panelPort, termainalEquip, stateIndicator);
                                break;
                            }
                        case OutletStatus.DeviceOrSwitch:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                                // DeviceOrSwitch starts at PartialChannel, and the helper may
                                // raise it to FullChannel or PartialOrFull.
                                SetDeviceOrSwitchStatus(switchPort, panelPort, termainalEquip, stateIndicator);
                                break;
                            }
                        case OutletStatus.DeviceAndSwitch:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.FullChannel;
                                break;
                            }
                        case OutletStatus.Undefined:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.Undefined;
                                break;
                            }
                        case OutletStatus.Unstable:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.Unstable;
                                break;
                            }
                        default:
                            {
                                stateIndicator.Status = (int)OutletServerStatus.Invalid;
                                break;
                            }
                    }

                }
                else
                {
                    // With no scanner reading, Status keeps its previous value unless the
                    // compatibility check overwrites it.
                    SetOutletOpenStatus(switchPort, panelPort, termainalEquip, stateIndicator);
                }
            }

            // If status has been changed and panelport attached to any switchport, do request
            if (isManual && switchPort != null)
            {
                // Do discovery on switch or one mac
                if ((status != OutletServerStatus.FullChannel && stateIndicator.Status == (int)OutletServerStatus.FullChannel)
                    || (status != OutletServerStatus.PartialOrFull && stateIndicator.Status == (int)OutletServerStatus.PartialOrFull))
                {
                    // Entering FullChannel or PartialOrFull from any other status queues a manual
                    // discovery of the whole switch; for example, NoDevice moving to FullChannel
                    // triggers it.
                    DiscoveryManager.Instance.AddSwitchRequest(switchPort.Switch, RequestType.Manual);
                }
                else if (status == OutletServerStatus.FullChannel && stateIndicator.Status != (int)OutletServerStatus.FullChannel)
                {
                    // Leaving FullChannel probes each MAC/IP entry of the switch port by ICMP
                    // instead of rediscovering the switch.
                    foreach (MacIp ip in switchPort.MacIp)
                    {
                        DiscoveryManager.Instance.StartIcmp(ip.IP, switchPort.SwPortID, false);
                    }
                }
            }

        }

        /// <summary>
        /// Overwrites Status only for a mismatch between ends or in offline mode, and leaves it
        /// alone when neither a switch port nor equipment is present; the casts require
        /// switchPort.IsCompatible to have a value.
        /// </summary>
        private static void SetOutletOpenStatus(SwitchPort switchPort, PanelPort panelPort, ITerminalEquip terminalEquip, IStateIndicator stateIndicator)
        {
            if (switchPort != null && terminalEquip == null)
            {
                // Offline mode is treated like an incompatible switch port.
                if (!(bool)switchPort.IsCompatible || !LicensingManager.Instance.IsServerOnlineMode())
                {
                    if (panelPort.IsInterconnect && panelPort.IsNotUsed && LicensingManager.Instance.IsServerOnlineMode()) // When connecting interconnect panel ports doesn't set states
                        return;

                    stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                }
            }
            else if (switchPort == null && terminalEquip != null)
            {
                // With only terminal equipment, an incompatible device or offline mode gives
                // PartialChannel.
                if (!terminalEquip.IsCompatible || !LicensingManager.Instance.IsServerOnlineMode())
                {
                    stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                }
            }
            else if (switchPort != null && terminalEquip != null)
            {
                // Both ends compatible and online leaves the status the caller set.
                if ((bool)switchPort.IsCompatible && (bool)terminalEquip.IsCompatible && LicensingManager.Instance.IsServerOnlineMode())
                {
                }
                else if ((bool)!switchPort.IsCompatible && terminalEquip.IsCompatible && LicensingManager.Instance.IsServerOnlineMode())
                {
                    if (panelPort.IsInterconnect && panelPort.IsNotUsed) // When connecting interconnect panel ports doesn't set states
                        return;

                    stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                }
                else if ((bool)switchPort.IsCompatible && !terminalEquip.IsCompatible && LicensingManager.Instance.IsServerOnlineMode())
                {
                    stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                }
                else if ((!(bool)switchPort.IsCompatible && !terminalEquip.IsCompatible) || !LicensingManager.Instance.IsServerOnlineMode())
                {
                    // An unused interconnect port in online mode gets PartialChannel instead of
                    // FullChannel; offline mode skips this and falls through.
                    if (panelPort.IsInterconnect && panelPort.IsNotUsed && LicensingManager.Instance.IsServerOnlineMode())
                    {
                        stateIndicator.Status = (int)OutletServerStatus.PartialChannel;
                        return;
                    }

                    // Both ends incompatible, or offline mode, yields FullChannel.
                    stateIndicator.Status = (int)OutletServerStatus.FullChannel;
                }
            }
        }


        /// <summary>
        /// Acts only when a switch port exists; with terminal equipment alone the caller's
        /// PartialChannel stays.
        /// </summary>
        private static void SetDeviceOrSwitchStatus(SwitchPort switchPort, PanelPort panelPort, ITerminalEquip terminalEquip, IStateIndicator stateIndicator)
        {
            if (switchPort != null && terminalEquip != null)
            {
                if ((bool)switchPort.IsCompatible && terminalEquip.IsCompatible && LicensingManager.Instance.IsServerOnlineMode())
                {
                }
                else
                {
                    if (panelPort.IsInterconnect && panelPort.IsNotUsed) // When connecting interconnect panel ports doesn't set states
                        return;

                    // A mismatch or offline mode on a port that is not an unused interconnect
                    // raises the status to FullChannel.
                    stateIndicator.Status = (int)OutletServerStatus.FullChannel;
                }

            }
            else if (switchPort != null && terminalEquip == null)
            {
                // Port compatibility falls back to the switch's own flag when the port's is null;
                // for example, port flag null, switch flag false and a non-interconnect panel port
                // gives PartialOrFull, interconnect ports qualify only when IsUnknown, and offline
                // mode always qualifies.
                if (((switchPort.IsCompatible.HasValue ? !switchPort.IsCompatible.Value : !switchPort.Switch.IsCompatible) && (panelPort.IsUnknown && panelPort.IsInterconnect || !panelPort.IsInterconnect)) || !LicensingManager.Instance.IsServerOnlineMode())
                    stateIndicator.Status = (int)OutletServerStatus.PartialOrFull;
            }
        }
    }
}
