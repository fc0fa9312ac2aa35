/*
 * Copper smart-panel port entity that adds a nullable scanner status and a channel-scan flag to
 * SmartPanelPort, and queues scanner commands when that flag or the port's connections change.
 * ManageChannelScanning stores a new flag, calls EnableScanning or DisableScanning, then marks the
 * back-side outlet port and its first connections as updated through ChangeMonitor. The enable and
 * disable paths load the smart panel's scanner port with its scanner, decide whether the port
 * counts as connected, and queue an EnableOutletCommand on ScannerManager for that scanner. The
 * attach and detach overrides use the side and the Architecture value to pick whether to call
 * those paths. Rescan queues a rescan command for a freshly loaded instance of the port.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Web.Services;
using System.Data.Objects.SqlClient;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="CopperPort")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownType(typeof(G2Port))]  
    public class CopperPort : SmartPanelPort
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new CopperPort object.
        /// </summary>
        /// <param name="portId">Initial value of PortId.</param>
        /// <param name="hwType">Initial value of HwType.</param>
        /// <param name="connectorType">Initial value of ConnectorType.</param>
        /// <param name="portNum">Initial value of PortNum.</param>
        /// <param name="orientation">Initial value of Orientation.</param>
        /// <param name="enableChannelScan">Initial value of EnableChannelScan.</param>
        public static CopperPort CreateCopperPort(global::System.Int32 portId, global::System.Int32 hwType, global::System.Int32 connectorType, global::System.Int32 portNum, global::System.Int32 orientation, global::System.Boolean enableChannelScan)
        {
            // The constructor has already set HwType to the copper value. The factory then
            // overwrites it with the hwType argument, so a caller passing another value gets that
            // value instead.
            CopperPort copperPort = new CopperPort();
            copperPort.PortId = portId;
            copperPort.HwType = hwType;
            copperPort.ConnectorType = connectorType;
            copperPort.PortNum = portNum;
            copperPort.Orientation = orientation;
            copperPort.EnableChannelScan = enableChannelScan;
            return copperPort;
        }
        #endregion
        #region Primitive Properties
    
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> ScannerStatus
        {
            get
            {
                return _ScannerStatus;
            }
            set
            {
                this.ReportPropertyChanging("ScannerStatus");
                _ScannerStatus = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScannerStatus");
            }
        }
        private global::System.Nullable<global::System.Int32> _ScannerStatus;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean EnableChannelScan
        {
            get
            {
                return _EnableChannelScan;
            }
            set
            {
                this.ReportPropertyChanging("EnableChannelScan");
                _EnableChannelScan = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EnableChannelScan");
            }
        }
        private global::System.Boolean _EnableChannelScan;

        #endregion
    
        public CopperPort()
            : base()
        {
            // This is the default hardware type for every instance the constructor builds. A value
            // assigned afterwards, by the factory or when column values are loaded, replaces it.
            this.HwType = (int)PanelHWType.Copper;
        }

        internal void ManageChannelScanning(bool enableChannelScan, WebEntities context)
        {
            // Nothing happens when the flag already matches, so repeated calls with the same value
            // send no scanner commands and record no changes.
            if(EnableChannelScan != enableChannelScan)
            {
                // The flag must be stored before the calls below. EnableScanning returns at once
                // while EnableChannelScan is false, and DisableScanning sends its command only
                // when the flag is false or the port is unconnected.
                this.EnableChannelScan = enableChannelScan;

                if (EnableChannelScan)
                {
                    this.EnableScanning();
                }
                else
                {
                    this.DisableScanning();
                }

                //Force connections update 
                var attachedPort = this.GetAttachedPort(Port.Side.Back) as OutletPort;
                // Only an OutletPort attached on the back side is marked. Any other port type
                // makes the cast return null, which skips all three change notifications.
                if(attachedPort != null)
                {
                    // Only the first connection in each collection is recorded, each under Update,
                    // and then the outlet port itself is recorded.
                    if(attachedPort.PortConnections1.FirstOrDefault() != null)
                        ChangeMonitor.Instance.SetChange(context, attachedPort.PortConnections1.FirstOrDefault(), ChangeStatus.Update);
                    if(attachedPort.PortConnections2.FirstOrDefault() != null)
                        ChangeMonitor.Instance.SetChange(context, attachedPort.PortConnections2.FirstOrDefault(), ChangeStatus.Update);
                    ChangeMonitor.Instance.SetChange(context, (Port)attachedPort, ChangeStatus.Update);
                }
            }
        }

        internal void EnableScanning(bool isPreloaded = false)
        {
            // Returns without any scanner command when the server is not in online mode.
            if (!LicensingManager.Instance.IsServerOnlineMode())
                return;

            if(this.EnableChannelScan == false)
                return;

            // The rack equipment reference is loaded only when the panel, its scanner port or the
            // scanner is missing. This avoids a database round trip when they are already loaded.
            if (this.SmartPanel == null ||
                (this.SmartPanel != null && this.SmartPanel.ScannerPort == null) ||
                (this.SmartPanel != null && this.SmartPanel.ScannerPort != null && this.SmartPanel.ScannerPort.Scanner == null))  
            {
                WebEntities.LoadReference(this.RackEquipmentReference);
            }

            // ToList runs the query so the scanner port and its scanner are materialized into the
            // context before ScannerPort is read below.
            if (this.SmartPanel != null)
                this.SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

            ScannerPort scannerPort = this.SmartPanel != null ? this.SmartPanel.ScannerPort : null;

            if (scannerPort != null)
            {
                var frontPortConnection = GetPortConnection(Port.Side.Front, isPreloaded);
                // A patch cord on the front does not count as a connection. In that case, as when
                // the front has nothing, the back connection decides. Example: a front patch cord
                // with no back connection gives false, and no command is sent.
                bool isConnected = (frontPortConnection != null) && (!(frontPortConnection is PatchCord));
                if (!isConnected)
                    isConnected = this.GetPortConnection(Port.Side.Back, isPreloaded) != null;

                if (isConnected)
                {
                    // The final true asks the scanner to enable this outlet. The port number is
                    // passed as a byte.
                    EnableOutletCommand msg = new EnableOutletCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, (byte)this.PortNum, true);
                    ScannerManager.Instance.AddCommand(msg, scannerPort.Scanner.EquipID);
                }
            }
        }

        internal void DisableScanning(bool isPreloaded = false)
        {
            if (!LicensingManager.Instance.IsServerOnlineMode())
                return;

            // This method checks connections before the flag, because disabling is also needed for
            // an unconnected port whose scanning flag is still on.
            var frontPortConnection = GetPortConnection(Port.Side.Front, isPreloaded);
            bool isConnected = (frontPortConnection != null) && (!(frontPortConnection is PatchCord));
            if (!isConnected)
                isConnected = this.GetPortConnection(Port.Side.Back, isPreloaded) != null;

            // With scanning on and the port still connected, nothing is sent, so the outlet stays
            // enabled.
            if (this.EnableChannelScan == false || !isConnected)
            {
                // Unlike in EnableScanning, the reference is loaded here whenever a command may be
                // sent.
                WebEntities.LoadReference(this.RackEquipmentReference);
                if (this.SmartPanel != null)
                    this.SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

                ScannerPort scannerPort = this.SmartPanel != null ? this.SmartPanel.ScannerPort : null;
                if (scannerPort != null)
                {
                    // This is the same command as enabling, with false as the final argument.
                    EnableOutletCommand msg = new EnableOutletCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, (byte)this.PortNum, false);
                    ScannerManager.Instance.AddCommand(msg, scannerPort.Scanner.EquipID);
                }
            }
        }

        internal void Rescan()
        {
            // The wrapper is disposed when the block ends.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The port is re-read by PortId instead of using this instance, so the command
                // uses the loaded entity and its parent.
                SmartPanelPort copperport = GetPort(this.PortId);
                if (copperport != null)
                {
                    copperport.LoadParent();

                    if (copperport.SmartPanel != null)
                        copperport.SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

                    if (copperport.SmartPanel != null && copperport.SmartPanel.ScannerPort != null)
                    {
                        ScannerPort scannerPort = copperport.SmartPanel.ScannerPort;
                        RescanOutletCommand msg = new RescanOutletCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, copperport.PortNum);
                        // The rescan command is queued only when the scanner exists. Otherwise it
                        // is built and dropped.
                        if (scannerPort.Scanner != null)
                        {
                            ScannerManager.Instance.AddCommand(msg, scannerPort.Scanner.EquipID);
                        }
                    }
                }
            }
        }

        internal override void CompleteChannelScanOnAttach(Port.Side side, WebEntities context, bool isPreloaded = false)
        {
            bool needToEnable = false;

            // An inter-connect port enables scanning on attach from either side. Any other
            // architecture enables only on a front-side attach, so a back attach on a
            // cross-connect port leaves scanning as it was. EnableScanning still checks the flag
            // and the connections itself.
            if (Architecture == (int)ConnectType.InterConnect && Architecture != null)
            {
                needToEnable = true;
            }
            else if (side == Port.Side.Front)
            {
                needToEnable = true;
            }

            if (needToEnable)
            {
                EnableScanning(isPreloaded);
            }
        }

        internal override void CompleteChannelScanOnDetach(Port.Side side, WebEntities context, bool isPreloaded = false)
        {
            bool needToDisable = false;

            // For a cross-connect port, only a front detach disables scanning. For any other
            // architecture, including null, detaching one side disables only when the opposite
            // side has no attached port. Example: a front detach with a back port still attached
            // keeps scanning on.
            if (Architecture == (int)ConnectType.CrossConnect && Architecture != null)
            {
                if (side == Port.Side.Front)
                    needToDisable = true;
            }
            else if (((side == Port.Side.Front) && (base.GetAttachedPort(Port.Side.Back, isPreloaded) == null))
                  || ((side == Port.Side.Back) && (base.GetAttachedPort(Port.Side.Front, isPreloaded) == null)))

                needToDisable = true;

            if (needToDisable)
            {
                DisableScanning(isPreloaded);

                // These resets run even when DisableScanning sent nothing, such as in offline mode
                // or when the port is still connected with scanning on.
                ChannelState = -1;
                ScannerStatus = 255;
            }
        }
    }
    
    #endregion
    
}
