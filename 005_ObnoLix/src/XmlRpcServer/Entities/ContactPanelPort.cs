/*
 * Maps one port of a contact panel and the scanner work around it. It derives the port's
 * front-side display state, updates or enables the stored port, finds terminal equipment on either
 * side, and queues rescan, enable and LED commands for the scanner wired to the owning panel. Most
 * paths reach the scanner through ContactPanel, which lazily loads the owning equipment and throws
 * instead of returning null, and then through the panel's ScannerPort, which is loaded on demand
 * before reading. Database reads use short-lived contexts from WebEntityWrapper, and scanner
 * commands go to ScannerManager keyed by the scanner's EquipID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using ObnoLix.Managers;
using ObnoLix.Security;
using System.Diagnostics;

namespace ObnoLix
{
    /// <summary>
    /// Represent a port on a contact panel
    /// </summary>
    /// 
    [Serializable]
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "ContactPanelPort")]
    public class ContactPanelPort : BasePanelPort, IChannelScanned, IScannedPort
    {
        #region Private Properties
        private bool _LedStatus;
        #endregion

        #region Factory Method

        /// <summary>
        /// Sets LedStatus through its setter; the constructor has already stamped Timestamp.
        /// </summary>
        public static ContactPanelPort CreateContactPanelPort(int portId, int hwType, int connectorType, int portNum, int orientation, bool ledStatus)
        {
            return new ContactPanelPort()
            {
                PortId = portId,
                HwType = hwType,
                ConnectorType = connectorType,
                PortNum = portNum,
                Orientation = orientation,
                LedStatus = ledStatus,
            };
        }
        #endregion

        #region Serialzable Propreties

        #region properties and actions

        /// <summary>
        ///Gets or sets a value indicating whether [LED status].
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public bool LedStatus
        {
            get
            {
                return _LedStatus;
            }
            set
            {
                // Reports a change on every assignment, even when the LED state is unchanged.
                this.ReportPropertyChanging("LedStatus");
                _LedStatus = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LedStatus");
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Starts from Unused and refines the state in order: if a front connection exists, the
        /// state becomes Missing or Connected, and then any work-order status overrides both. With
        /// no front connection, the port is Used if it reports itself connected and stays Unused
        /// otherwise.
        /// </summary>
        internal override void RefreshFrontState(WebEntities context, List<PortConnection> cachedFrontConns = null, bool isPreloaded = false)
        {
            _frontState = FrontState.Unused;
            PortConnection frontConn = null;

            if (cachedFrontConns == null)
            {
                frontConn = GetPortConnection(Side.Front, isPreloaded);
            }
            else
            {
                // A supplied cache is taken as is: its first entry is the front connection, and an
                // empty cache means there is none.
                frontConn = cachedFrontConns.FirstOrDefault();
            }

            if (frontConn != null)
            {
                // Loads the owning panel's scanner port reference so the scanner tests below can
                // see whether a scanner is wired.
                WebEntities.LoadReference(ContactPanel.ScannerPortReference);

                // The connection holds its two ports in either order; whichever one is not this
                // port is the far side.
                Port otherSidePort = (frontConn.Port1.PortId == PortId) ? frontConn.Port2 : frontConn.Port1;

                Scanner attachedScanner = null;
                // With isGetScanner false the tests check wiring without loading a scanner;
                // attachedScanner is passed by reference to both the front and back calls.
                bool isFrontTested = GetOrTestAttachedScanner(ref attachedScanner, false);
                bool isBackTested = false;
                if (otherSidePort is BasePanelPort)
                    isBackTested = (otherSidePort as BasePanelPort).GetOrTestAttachedScanner(ref attachedScanner, false);

                // A side counts as missing when its scanner test passes but the port does not
                // report a live connection; a null IsConnected counts as not connected.
                bool missingOnFront = this != null && isFrontTested && !(this.IsConnected ?? false);
                bool missingOnBack = otherSidePort is IScannedPort && isBackTested && !((otherSidePort as IScannedPort).IsConnected ?? false);

                // For front missing we check also only if site license
                if (ObnoLix.SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode() &&
                    (missingOnFront || missingOnBack))
                {
                    _frontState = FrontState.Missing;
                }
                else
                {
                    _frontState = FrontState.Connected;
                }

                // Work-order statuses replace Missing or Connected, and the past-due flag picks
                // the past-due variant, e.g. AttachedWO with IsWoPastDue true gives
                // WoConnectPastDue. A null flag counts as not past due.
                if (frontConn.Status == (byte)PortConnection.ConnectionStatus.AttachedWO)
                {
                    _frontState = FrontState.WoConnect;

                    if (frontConn.IsWoPastDue ?? false)
                    {
                        _frontState = FrontState.WoConnectPastDue;
                    }
                }

                if (frontConn.Status == (byte)PortConnection.ConnectionStatus.DetachedWO)
                {
                    _frontState = FrontState.WoDisconnect;

                    if (frontConn.IsWoPastDue ?? false)
                    {
                        _frontState = FrontState.WoDisconnectPastDue;
                    }
                }
            }
            else if (this != null && (this.IsConnected ?? false))
            {
                _frontState = FrontState.Used;
            }
        }
        #endregion

        #region Navigation Properties

        /// <summary>
        /// Contact panel that is linked to this port.
        /// </summary>
        public ContactPanel ContactPanel
        {
            get
            {
                // Loads the equipment only when it is not already set; any load failure is turned
                // into a NullReferenceException.
                try
                {
                    if (RackEquipment == null)
                    {
                        WebEntities.LoadReference(RackEquipmentReference);
                    }
                }
                catch (Exception)
                {
                    //the item is not existed on the DB :(
                    throw new NullReferenceException("DB ERROR");
                }

                // Equipment of another type is treated like missing equipment, so this getter
                // either returns a ContactPanel or throws.
                ContactPanel p = RackEquipment as ContactPanel;
                if (p == null)
                {
                    //the item is not existed on the DB :(
                    throw new NullReferenceException("DB ERROR");
                }

                return p;
            }
        }


        #endregion

        #region Changes

        private DateTime m_timestamp;

        /// <summary>
        /// Last update time TimeStamp
        /// </summary>
        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        internal ContactPanelPort()
        {
            // Timestamp records when this copy was created, in UTC; it is not stored in the
            // database.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Update our timestamp when deserializing
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            // Deserialized copies get a fresh time instead of the sender's.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        #endregion

        /// <summary>
        /// Opens its own context and loads the port with its equipment. When the port is found, it
        /// runs the panel's scanner-port query so ScannerPort is filled on the returned entity.
        /// Returns null when no contact panel port has this ID.
        /// </summary>
        internal static ContactPanelPort GetPort(int portID)
        {
            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;
                ContactPanelPort p = db.Ports.OfType<ContactPanelPort>().Include("RackEquipment").FirstOrDefault(mi => mi.PortId == portID);
                if (p != null && p.ContactPanel != null)
                {
                    p.ContactPanel.ScannerPortReference.CreateSourceQuery().ToList();
                }
                return p;
            }
        }


        internal ContactPanelPort Update()
        {
            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;
                //Get item from DB
                ContactPanelPort p = GetPort( this.PortId);

                //Exceptions:
                if (p == null)
                {
                    throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Port_NotExists, this.PortId));
                }

                // Enable Port
                bool updatingEnablePort = false;

                // The enable flag is handled only when it changes: the scanner gets an enable or
                // disable command first, then PanelPortUpdatePortUse is called with the new flag
                // and this copy's IsConnected.
                if (p != null && this != null && p.EnablePortUse != this.EnablePortUse)
                {
                    p.EnablePortUseScan(this.EnablePortUse);

                    db.PanelPortUpdatePortUse(this.PortId, this.EnablePortUse, this.IsConnected);

                    updatingEnablePort = true;
                }

                // Update the properties
                // HWType and ConnectorType are editable properties
                // only if the port is unused
                if (p.GetAttachedPort(Side.Front, false) != null && p.HwType != this.HwType)
                {
                    throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ContactPort_CannotUpdateHwType, (PanelHWType)this.HwType));
                }
                p.HwType = this.HwType;
                p.ConnectorType = this.ConnectorType;

                // Applies p's values to the entity with the same key tracked under the Ports set,
                // then saves.
                db.ApplyCurrentValues<ContactPanelPort>("Ports", p);
                db.SaveChanges();

                // A log entry is written only when the enable flag changed; hardware or connector
                // edits alone are not logged.
                if (updatingEnablePort)
                {
                    LogManager.AddLog(
                            Category.User,
                            LogCategory.ContactPort,
                            string.Format(Resources.LogsResources.Log_ContactPortUpdated, PortNum, p.PortId, p.RackEquipment.EquipName, p.RackEquipment.EquipID),
                            UserManager.GetCurrentUser(db),
                            TraceEventType.Information);

                }

                return p;
            }
        }


        /// <summary>
        /// Enables the port without comparing states: sets the flag, queues the enable command,
        /// calls PanelPortUpdatePortUse with true and this copy's IsConnected, saves and logs, even
        /// if the port was already enabled.
        /// </summary>
        internal void enablePanelPort()
        {
            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;

                //Get item from DB
                ContactPanelPort p = GetPort(this.PortId);

                //Exceptions:
                if (p == null)
                {
                    throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Port_NotExists, this.PortId));
                }

                if (p != null)
                {
                    p.EnablePortUse = true;
                    p.EnablePortUseScan(true);
                    db.PanelPortUpdatePortUse(this.PortId, true, this.IsConnected);
                    db.SaveChanges();
                    LogManager.AddLog(
                        Category.User,
                        LogCategory.ContactPort,
                        string.Format(Resources.LogsResources.Log_ContactPortUpdated, PortNum, p.PortId, p.RackEquipment.EquipName, p.RackEquipment.EquipID),
                        UserManager.GetCurrentUser(db),
                        TraceEventType.Information);
                }
            }
        }

        /// <summary>
        /// The front side is checked first, so a terminal on the front wins over one on the back;
        /// returns null when neither attached port implements ITerminalEquip.
        /// </summary>
        public ITerminalEquip AttachedTermEquipment(bool isPreloaded = false)
        {
            //Check if there is any attached port from the front side
            Port attachedPort = GetAttachedPort(Side.Front, isPreloaded);
            if (attachedPort != null && attachedPort is ITerminalEquip)
            {
                return attachedPort as ITerminalEquip;
            }
            //Check if there is any attached port from the back side
            attachedPort = GetAttachedPort(Side.Back, isPreloaded);
            if (attachedPort != null && attachedPort is ITerminalEquip)
            {
                return attachedPort as ITerminalEquip;
            }

            //if there is no termnialEqipment attach to this port
            return null;
        }

        internal void Rescan()
        {
            using (WebEntityWrapper ewe = new WebEntityWrapper())
            {
                WebEntities db = ewe.Context;

                GetAttachedPort(Side.Back, false);
                // The scanner is reached through the attached smart panel port, not through this
                // panel's own scanner port.
                SmartPanelPort port = GetAttachedSmartPort(false);

                if (port != null)
                {
                    // Loads the smart port's parent, then its scanner port together with the
                    // scanner, before reading them.
                    port.LoadParent();

                    if (port.SmartPanel != null)
                    {
                        port.SmartPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
                    }

                    if (port.SmartPanel != null && port.SmartPanel.ScannerPort != null)
                    {
                        ScannerPort frontScanner = port.SmartPanel.ScannerPort;
                        // The rescan command carries the scanner port number and type and the
                        // smart port's number; it is queued only when a scanner is related.
                        RescanOutletCommand command = new RescanOutletCommand(frontScanner.PortNum, (ScannerPortType)frontScanner.Type, port.PortNum);
                        if (frontScanner.Scanner != null)
                        {
                            ScannerManager.Instance.AddCommand(command, frontScanner.Scanner.EquipID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Send enable/disable rescan command.
        /// </summary>
        /// <param name="enablePortUse"></param>
        private void EnablePortUseScan(bool? enablePortUse)
        {
            // Makes sure the equipment, and then its scanner port with the scanner, are loaded
            // before use; ContactPanel throws if the equipment is not a contact panel.
            if (this.RackEquipment == null)
            {
                this.RackEquipmentReference.CreateSourceQuery().ToList();
            }

            if (this.ContactPanel != null && this.ContactPanel.ScannerPort == null)
            {
                this.ContactPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
            }

            ScannerPort scannerPort = this.ContactPanel.ScannerPort;
            // Without a scanner port nothing is sent; with one, enablePortUse must be non-null
            // because its Value is read.
            if (scannerPort != null)
            {
                EnablePortCommand command = new EnablePortCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, PortNum, enablePortUse.Value);
                if (scannerPort.Scanner == null)
                {
                    scannerPort.ScannerReference.CreateSourceQuery().ToList();
                }
                ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);
                // This is true only for an explicit false: disabling the port also removes it from
                // auto-detection for that scanner.
                if (!enablePortUse.GetValueOrDefault() && enablePortUse != null)
                    Managers.AutoDetectionManager.Instance.RemovePort(this, scannerPort.Scanner.EquipID);
            }
        }

        /// <summary>Set port LED to the scanner only. </summary>
        internal bool SendLedCommand(bool isLedOn, bool isWO)
        {
            // A missing scanner-port key means no scanner is wired to the panel, so nothing is
            // sent and false is returned.
            if (ContactPanel.ScannerPortReference.EntityKey == null)
            {
                return false;
            }

            if (this.ContactPanel != null)
            {
                this.ContactPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();
            }

            ScannerPort scannerPort = this.ContactPanel.ScannerPort;
            // A scanner port without a related scanner also returns false before any command is
            // queued.
            if (scannerPort.Scanner == null)
            {
                return false;
            }

            ContactPanelPort onLedPort;

            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;

                // ToList loads every contact panel port first, so the filter runs in memory; this
                // lets it use the ContactPanel property, a plain C# property with no store
                // mapping.
                onLedPort = db.Ports.OfType<ContactPanelPort>()
                            .Include("RackEquipment").ToList()
                            .FirstOrDefault(p => p.LedStatus == true && p.ContactPanel.Equals(this.ContactPanel));
            }
            // One lit LED per panel is handled. Turning an LED on while another is lit is refused
            // unless it is a work order; for a work order the old LED is switched off first. E.g.
            // with port 3 lit and port 5 asked on with isWO true, this queues off for 3, then on
            // for 5, and returns true. Turning an LED off skips this check.
            if (onLedPort != null)
            {
                if (isLedOn)
                {
                    if (!isWO)
                    {
                        return false;
                    }

                    // disable the old port led.
                    SetPortLedCommand command = new SetPortLedCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, onLedPort.PortNum, false);
                    // The off command for the old LED is queued before the command for the new
                    // one.
                    ScannerManager.Instance.AddCommand(command, scannerPort.Scanner.EquipID);
                }
            }

            // Set new led
            SetPortLedCommand command2 = new SetPortLedCommand(scannerPort.PortNum, (ScannerPortType)scannerPort.Type, this.PortNum, isLedOn);
            ScannerManager.Instance.AddCommand(command2, scannerPort.Scanner.EquipID);

            return true;
        }


        /// <summary>
        /// Returns false when a scanner is already supplied or the panel has no scanner-port key.
        /// Otherwise, with isGetScanner false it returns true without loading anything. With true
        /// it loads the scanner port and scanner, hands the scanner back through the ref parameter,
        /// and returns false only if no scanner port is found.
        /// </summary>
        internal override bool GetOrTestAttachedScanner(ref Scanner scanner, bool isGetScanner)
        {
            if (scanner == null)
            {
                if (ContactPanel.ScannerPortReference.EntityKey == null)
                    return false;

                if (isGetScanner)
                {
                    this.ContactPanel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

                    if (this.ContactPanel.ScannerPort == null) 
                        return false;

                    scanner = this.ContactPanel.ScannerPort.Scanner;
                }

                return true;
            }

            return false;
        }
    }
}
