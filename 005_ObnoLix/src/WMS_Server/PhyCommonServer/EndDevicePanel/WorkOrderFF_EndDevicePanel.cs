/*
 * Tracks a work order that connects or disconnects a panel port and a rack end device port through
 * one front-side port connection, and moves it through its statuses. Construction checks, in
 * online mode, that a scanner can see the panel port. It also requires the two ports to be
 * attached on their front side, stores that connection and marks the order Prospective. Execute
 * advances Prospective to Current and Current to PastDue. CheckToComplete decides from port,
 * outlet or channel state whether to call MakeDone, which turns the LED off, may raise an alarm
 * and updates the end device's front data. StatusInScanner is set to 1 only by a successful LED
 * command in AddToScanner; cancel, past-due and done reset it to 0.
 */
using System;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix {
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "WorkOrderFF_EndDevicePanel")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class WorkOrderFF_EndDevicePanel : WorkOrder, IExecutableWo {
        /// <summary>
        /// Sets only the key, status and start date, with no scanner, port connection or
        /// validation, unlike the internal constructor.
        /// </summary>
        public static WorkOrderFF_EndDevicePanel CreateWorkOrderFF_EndDevicePanel(global::System.Int32 woID, global::System.Int32 status, global::System.DateTime startDate) {
            WorkOrderFF_EndDevicePanel workOrderFF_EndDevicePanel = new WorkOrderFF_EndDevicePanel { WoID = woID, Status = status, StartDate = startDate};
            return workOrderFF_EndDevicePanel;
        }
        /// <summary>
        /// Returns whichever end of PortConnection is a BasePanelPort, checking Port1 before Port2.
        /// If the connection is not loaded, it first runs a source query that includes both ports.
        /// If neither end is a panel port, or any step throws (including a still-null connection),
        /// the caller gets NullReferenceException "DB ERROR" instead of the original exception.
        /// </summary>
        public BasePanelPort PanelPort {
            get {
                try {
                    if (this.PortConnection == null) {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }

                    if (this.PortConnection.Port1 is BasePanelPort) {
                        return this.PortConnection.Port1 as BasePanelPort;
                    }

                    if (this.PortConnection.Port2 is BasePanelPort) {
                        return this.PortConnection.Port2 as BasePanelPort;
                    }

                    throw new NullReferenceException("DB ERROR");

                } catch (Exception) {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        /// <summary>
        /// Mirrors PanelPort but picks the RackEndDevicePort end, with the same loading step and
        /// the same "DB ERROR" exception on a missing match or any failure.
        /// </summary>
        public RackEndDevicePort EndDevicePort {
            get {
                try {
                    if (this.PortConnection == null) {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }

                    if (this.PortConnection.Port1 is RackEndDevicePort) {
                        return this.PortConnection.Port1 as RackEndDevicePort;
                    }

                    if (this.PortConnection.Port2 is RackEndDevicePort) {
                        return this.PortConnection.Port2 as RackEndDevicePort;
                    }

                    throw new NullReferenceException("DB ERROR");
                } catch (Exception) {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        internal WorkOrderFF_EndDevicePanel() : base() {

        }

        /// <summary>
        /// start and end become StartDate and DueDate. Create runs last, so a failed scanner or
        /// attachment check throws out of the constructor.
        /// </summary>
        internal WorkOrderFF_EndDevicePanel(BasePanelPort panelPort,
                                            RackEndDevicePort endDevicePort,
                                            bool isConnect, DateTime start, DateTime end,
                                            int createdUser, int assignedUser, string details,
                                            WebEntities context) : base(isConnect, createdUser, assignedUser, details, context) {
                                                this.StartDate = start;
                                                this.DueDate = end;
                                                this.Create(panelPort, endDevicePort);
        }

        /// <summary>
        /// Only online mode is checked. The attached-scanner test runs first, and the channel test
        /// runs only if it fails. If both fail, the resource message is thrown. In offline mode the
        /// method returns at once and leaves scanner as it was passed.
        /// </summary>
        internal static void ValidateScannerConnection(BasePanelPort panelPort, RackEndDevicePort endDevicePort, ref Scanner scanner, bool assignScanner) {
            if (LicensingManager.Instance.IsServerOnlineMode()) {
                if ((panelPort.GetOrTestAttachedScanner(ref scanner, assignScanner) || panelPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner))) {
                    return;
                } else {
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_PanelEndDevice_CannotCreate);
                }
            }
        }

        #region CreateWo

        private void Create(BasePanelPort panelPort, RackEndDevicePort endDevicePort) {
            // Stays null when the server is offline, so the order is then stored without a
            // scanner.
            Scanner scanner = null;

            //The function validate that at least one of the port on the Wo-Ends are connected to the other port
            ValidateScannerConnection(panelPort, endDevicePort, ref scanner, true);

            this.Scanner = scanner;

            // A reference comparison: the panel port must be exactly what the end device reports
            // on its front side, otherwise an InvalidOperationException with no message is thrown.
            if (endDevicePort.GetAttachedPort(Port.Side.Front) != panelPort) {
                throw new InvalidOperationException();
            }

            // The connection is taken from the end device's front side, which is why the PanelPort
            // and EndDevicePort getters can later resolve both ends from it.
            this.PortConnection = endDevicePort.GetPortConnection(Port.Side.Front);

            SetStatus(WoStatus.Prospective);
        }
        #endregion
        internal override bool CanBeUpdated(WebEntities context) {
            return this.CanUpdatePortToPortWorkOrder();
        }

        internal override void MakeCancel(WebEntities context, bool cancelMixed = false) {
            // The LED is turned off only if AddToScanner turned it on (StatusInScanner 1), the
            // port is a contact or smart port, and the server is online.
            if (this.StatusInScanner == 1 && this.CanExecute() && LicensingManager.Instance.IsServerOnlineMode()) {
                if (this.PanelPort is ContactPanelPort) {
                    (this.PanelPort as ContactPanelPort).SendLedCommand(false, true);
                } else if (this.PanelPort is SmartPanelPort) {
                    (this.PanelPort as SmartPanelPort).SendLedCommand(false);
                }
            }

            this.StatusInScanner = 0;
            SetStatus(WoStatus.Cancelled);
            // A cancelled order has no completion date, even if one was set earlier.
            CompletionDate = null;

            SetChanges(context, ChangeStatus.Update);
        }

        internal static void FindToComplete(Port port, bool isConnect, OutletStatus? status, bool discoveryTrigger) {
            WorkOrder.FindToComplete(port, typeof(WorkOrderFF_EndDevicePanel), isConnect, status, discoveryTrigger);
        }

        /// <summary>
        /// Completes when CheckPortUse holds. For a connect order it also completes when the outlet
        /// reports DeviceAndSwitch, or when the panel port's channel is online and full. Example: a
        /// connect order on a port that is not an IScannedPort, with status DeviceAndSwitch, is
        /// marked done and saved at once.
        /// </summary>
        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew) {
           bool toComplete = false;
            if (this.CheckPortUse()) {
                toComplete = true;
            } else if (this.IsConnect == true) {
                if (status == OutletStatus.DeviceAndSwitch) {
                    toComplete = true;
                } else {
                    // No channel found means no completion through this path.
                    Channel channel = ChannelManager.Instance.GetChannel((this.PanelPort).PortId, true, false);
                    if (channel != null) {
                        if (channel.OnlineChannel && channel.ChannelState == OutletServerStatus.FullChannel) {
                            toComplete = true;
                        }
                    }
                }
               
            }
            if (toComplete) {
                this.MakeDone(context, isNew);
                // Changes are saved only when the order was completed here.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// For a connect order, the panel port must be an IScannedPort whose IsConnected is true.
        /// For a disconnect order, IsConnected must be exactly false.
        /// </summary>
        private bool CheckPortUse() {
            if (this.IsConnect == true) {
                if (!(this.PanelPort is IScannedPort)) {
                    return false;
                } else if (this.PanelPort is IScannedPort && this.PanelPort.IsConnected != true) {
                    return false;
                }
                return true;
            } else if(this.PanelPort.IsConnected == false) {
                return true;
            }
            return false;
        }

        internal override void MakeDone(WebEntities context, bool isNew) {
            if (this.CanExecute() && LicensingManager.Instance.IsServerOnlineMode()) {
                // Loads the rack equipment reference before the LED commands, but only when it has
                // a key to load.
                if (this.PanelPort.RackEquipmentReference.EntityKey != null) {
                    WebEntities.LoadReference(this.PanelPort.RackEquipmentReference);
                }

                if (this.PanelPort is ContactPanelPort) {
                    (this.PanelPort as ContactPanelPort).SendLedCommand(false, true);
                } 
                if (this.PanelPort is SmartPanelPort) {
                    (this.PanelPort as SmartPanelPort).SendLedCommand(false);
                }
            }

            // SetStatus's return value decides whether a done alarm is raised.
            bool alarm = SetStatus(WoStatus.Done);
            CompletionDate = DateTime.Now;
            StatusInScanner = 0;

            if (alarm) {
                // The scanner id is parsed from the first entity key value, or is null when no
                // scanner is referenced.
                int? scanner = this.ScannerReference.EntityKey != null ? int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString()) : (int?)null;
                NotifyManager.Instance.RaiseWoAlarm(scanner, this, context);
            }

            // New orders skip SetChanges and only receive the status and date updates.
            if (!isNew) {
                SetChanges(context, ChangeStatus.Update);
            }

           // IsConnect false or null takes the detach branch, passing true where the attach branch
           // has no such argument.
           if (IsConnect == true) {
                this.EndDevicePort.CompleteDataOnAttachFront(this.PanelPort, Port.Side.Front, context, false);
            } else {
                this.EndDevicePort.CompleteDataOnDetachFront(this.PanelPort, Port.Side.Front, true, context, false);
            }
        }

        /// <summary>
        /// StatusInScanner becomes 1 only when the LED command reports success. A failed command,
        /// or a port that is neither contact nor smart, leaves it unchanged.
        /// </summary>
        public void AddToScanner() {
            if (this.PanelPort != null && this.PanelPort is ContactPanelPort) {
                var relayPanelPort = this.PanelPort as ContactPanelPort;
                WebEntities.LoadReference(relayPanelPort.RackEquipmentReference);
                if (relayPanelPort.SendLedCommand(true, true)) {
                    this.StatusInScanner = 1;
                }
            }
            if (this.PanelPort != null && this.PanelPort is SmartPanelPort) {
                var smartPanelPort = this.PanelPort as SmartPanelPort;
                WebEntities.LoadReference(smartPanelPort.RackEquipmentReference);
                if (smartPanelPort.SendLedCommand(true)) {
                    this.StatusInScanner = 1;
                }
            }
        }

        /// <summary>
        /// Advances one step per call; Done, Cancelled, PastDue and other statuses are left as they
        /// are.
        /// </summary>
        public void Execute(WebEntities context) {
            switch (this.Status) {
                case (int)WoStatus.Prospective:
                    this.MakeCurrent(context);
                    break;
                case (int)WoStatus.Current:
                    this.MakePastDue(context);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ports that support LEDs, in online mode, turn the LED off if it was on, reset
        /// StatusInScanner and raise an alarm.
        /// </summary>
        public void MakePastDue(WebEntities context) {
            if (this.CanExecute()) {
                if (LicensingManager.Instance.IsServerOnlineMode()) {
                    if (this.StatusInScanner == 1) {
                        if (this.PanelPort is ContactPanelPort) {
                            (this.PanelPort as ContactPanelPort).SendLedCommand(false, true);
                        } else if (this.PanelPort is SmartPanelPort) {
                            (this.PanelPort as SmartPanelPort).SendLedCommand(false);
                        }
                    }

                    this.SetStatus(WoStatus.PastDue);
                    this.StatusInScanner = 0;
                    int? scanner = this.ScannerReference.EntityKey != null ? int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString()) : (int?)null;
                    NotifyManager.Instance.RaiseWoAlarm(scanner, this, context);
                } else {
                    this.SetStatus(WoStatus.PastDue);
                }
            } else {
                this.SetStatus(WoStatus.PastDue);
                this.StatusInScanner = 0;
                int? scanner = this.ScannerReference.EntityKey != null ? int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString()) : (int?)null;
                NotifyManager.Instance.RaiseWoAlarm(scanner, this, context);
            }
        }

        /// <summary>
        /// True only for contact or smart panel ports, the two types the LED commands above handle.
        /// </summary>
        public bool CanExecute() {
            if (this.PanelPort != null) {
                if (this.PanelPort is ContactPanelPort || this.PanelPort is SmartPanelPort) {
                    return true;
                }
            }
            return false;
        }
    }
}
