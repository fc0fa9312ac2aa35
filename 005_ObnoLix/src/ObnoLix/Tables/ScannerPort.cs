/*
 * Represents one scanner port as an Entity Framework entity and manages attaching a panel to it
 * and detaching a panel from it. The scalar properties report every change to the object context.
 * The navigation properties reach the port's scanner, its attached panel, and its work orders,
 * temporary reports and alarms. AttachBasePanel checks connection state, panel type, cassettes,
 * port count, architecture and the site license. Only then does it queue an attach command with
 * ScannerManager, link the panel, save, and optionally call ActivatePanel to send the per-port
 * settings table. DisattachPanel and DisattachContactPanel first reset the panel's ports and
 * delete related work orders, then always end in DisattachPanelFromScanner, which sends the detach
 * command and clears the link.
 */
namespace ObnoLix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Objects.DataClasses;
    using System.Dynamic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Microsoft.Practices.EnterpriseLibrary.Logging;
    using ObnoLix.Managers;

    /// <summary>
    /// Maps this class to the ScannerPort type of the ObnoLix conceptual model; IsReference on the
    /// data contract keeps shared objects as references, so the two-way links between ports,
    /// scanners and panels serialize without repeating objects.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="ScannerPort")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class ScannerPort : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new ScannerPort object.
        /// </summary>
        /// <param name="scannerPortID">Initial value of the ScannerPortID property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="boxType">Initial value of the BoxType property.</param>
        /// <param name="isModule">Initial value of the IsModule property.</param>
        public static ScannerPort CreateScannerPort(int scannerPortID, int portNum, int type, int boxType, bool isModule)
        {
            // Goes through the internal constructor, so Timestamp starts at the current UTC time;
            // the nullable properties (IsActive, IsConnected, the panel fields) are left null.
            ScannerPort scannerPort = new ScannerPort();
            scannerPort.ScannerPortID = scannerPortID;
            scannerPort.PortNum = portNum;
            scannerPort.Type = type;
            scannerPort.BoxType = boxType;
            scannerPort.IsModule = isModule;
            return scannerPort;
        }
        #endregion
        #region Primitive Properties
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int ScannerPortID
        {
            get
            {
                return this._ScannerPortID;
            }
            set
            {
                // The key property is the only one that skips the change notifications when the
                // new value equals the old one; every other setter reports a change on each
                // assignment.
                if (this._ScannerPortID != value)
                {
                    // ReportPropertyChanging and ReportPropertyChanged bracket the write so the
                    // object context can record the property as changed for the next SaveChanges.
                    this.ReportPropertyChanging("ScannerPortID");
                    this._ScannerPortID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScannerPortID");
                }
            }
        }
        private int _ScannerPortID;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int PortNum
        {
            get
            {
                return this._PortNum;
            }
            set
            {
                // No equality check here, so assigning the current value still raises both
                // notifications.
                this.ReportPropertyChanging("PortNum");
                this._PortNum = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PortNum");
            }
        }
        private int _PortNum;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this.ReportPropertyChanging("Type");
                this._Type = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");
            }
        }
        private int _Type;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsActive
        {
            get
            {
                return this._IsActive;
            }
            set
            {
                this.ReportPropertyChanging("IsActive");
                this._IsActive = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsActive");
            }
        }
        /// <summary>
        /// Three states: null, true and false.
        /// </summary>
        private Nullable<bool> _IsActive;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsConnected
        {
            get
            {
                return this._IsConnected;
            }
            set
            {
                this.ReportPropertyChanging("IsConnected");
                this._IsConnected = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsConnected");
            }
        }
        /// <summary>
        /// AttachBasePanel tests this against true and against false separately, so a null value
        /// satisfies neither test and passes both of its connection checks.
        /// </summary>
        private Nullable<bool> _IsConnected;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsAttached
        {
            get
            {
                return this._IsAttached;
            }
            set
            {
                this.ReportPropertyChanging("IsAttached");
                this._IsAttached = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAttached");
            }
        }
        private Nullable<bool> _IsAttached;
        /// <summary>
        /// return the attached panel ID and its port number on panel.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelHWID
        {
            get
            {
                return this._PanelHWID;
            }
            set
            {
                this.ReportPropertyChanging("PanelHWID");
                this._PanelHWID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelHWID");
            }
        }
        /// <summary>
        /// CheckPanelID unpacks this value: bits 0 to 17 hold the panel id, bits 18 to 22 hold a
        /// zero-based port number, and bit 23 holds the panel type.
        /// </summary>
        private Nullable<int> _PanelHWID;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelHW
        {
            get
            {
                return this._PanelHW;
            }
            set
            {
                this.ReportPropertyChanging("PanelHW");
                this._PanelHW = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelHW");
            }
        }
        private Nullable<int> _PanelHW;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelFW
        {
            get
            {
                return this._PanelFW;
            }
            set
            {
                this.ReportPropertyChanging("PanelFW");
                this._PanelFW = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelFW");
            }
        }
        private Nullable<int> _PanelFW;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> LedStatus
        {
            get
            {
                return this._LedStatus;
            }
            set
            {
                this.ReportPropertyChanging("LedStatus");
                this._LedStatus = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LedStatus");
            }
        }
        private Nullable<bool> _LedStatus;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelVersion
        {
            get
            {
                return this._PanelVersion;
            }
            set
            {
                this.ReportPropertyChanging("PanelVersion");
                this._PanelVersion = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelVersion");
            }
        }
        /// <summary>
        /// AttachBasePanel and SendDisattachCommand read _PanelVersion.Value directly, so a null
        /// here makes them throw InvalidOperationException before any command is queued.
        /// </summary>
        private Nullable<int> _PanelVersion;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelHWType
        {
            get
            {
                return this._PanelHWType;
            }
            set
            {
                this.ReportPropertyChanging("PanelHWType");
                this._PanelHWType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelHWType");
            }
        }
        /// <summary>
        /// Read through .Value when building attach and detach commands, so it must be non-null
        /// there; VerifyScannerPortAndPanelMatching fills it from the panel when IsModule is true.
        /// </summary>
        private Nullable<int> _PanelHWType;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelNumOfPort
        {
            get
            {
                return this._PanelNumOfPort;
            }
            set
            {
                this.ReportPropertyChanging("PanelNumOfPort");
                this._PanelNumOfPort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelNumOfPort");
            }
        }
        /// <summary>
        /// Compared with panel.NumOfPorts using lifted operators: when this is null, the != test is
        /// true and the &lt; test is false. A null count therefore fails the exact-count rule for
        /// patch-cord and outlet-scan panels but never fails the at-least rule for other panels.
        /// </summary>
        private Nullable<int> _PanelNumOfPort;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int BoxType
        {
            get
            {
                return this._BoxType;
            }
            set
            {
                this.ReportPropertyChanging("BoxType");
                this._BoxType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("BoxType");
            }
        }
        /// <summary>
        /// Holds a BoxType enum value; VerifyScannerPortAndPanelMatching derives it from the panel
        /// for module ports and checks the panel against it for all other ports.
        /// </summary>
        private int _BoxType;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsModule
        {
            get
            {
                return this._IsModule;
            }
            set
            {
                this.ReportPropertyChanging("IsModule");
                this._IsModule = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsModule");
            }
        }
        /// <summary>
        /// When true, panel details are copied from the panel instead of being checked, and
        /// AttachBasePanel skips the minimum-port-count rule.
        /// </summary>
        private bool _IsModule;

        #endregion
        #region Navigation Properties
        /// <summary>
        /// BasePanel related to this scannerPort
        /// </summary>
        [DataMemberAttribute()]
        [SoapIgnore]
        [XmlIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerPort_BasePanel", "BasePanel")]
        public BasePanel BasePanel
        {
            get
            {
                // Reads the related end of FK_ScannerPort_BasePanel; the result is null when no
                // panel is linked, and methods in this class call Load or LoadReference before
                // testing it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BasePanel>("ObnoLix.FK_ScannerPort_BasePanel", "BasePanel").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BasePanel>("ObnoLix.FK_ScannerPort_BasePanel", "BasePanel").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<BasePanel> BasePanelReference
        {
            get
            {
                // Exposes the reference object itself, so callers can call Load, CreateSourceQuery
                // or read EntityKey on it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BasePanel>("ObnoLix.FK_ScannerPort_BasePanel", "BasePanel");
            }
            set
            {
                // A null assignment is ignored, so the link cannot be cleared through this setter;
                // DisattachPanelFromScanner clears it by setting BasePanel to null.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<BasePanel>("ObnoLix.FK_ScannerPort_BasePanel", "BasePanel", value);
                }
            }
        }
        /// <summary>
        /// Scanner related to this scannerport
        /// </summary>
        [DataMemberAttribute()]
        [SoapIgnore]
        [XmlIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerPort_Scanner", "Scanner")]
        public Scanner Scanner
        {
            get
            {
                // Many methods here dereference this without a null check after loading
                // ScannerReference, so they require a scanner to be linked.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerPort_Scanner", "Scanner").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerPort_Scanner", "Scanner").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Scanner> ScannerReference
        {
            get
            {
                // Used by CheckPanelID, AttachBasePanel, SendDisattachCommand and SendLedCommand
                // to load the scanner before reading it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerPort_Scanner", "Scanner");
            }
            set
            {
                // Null assignments are ignored, the same as for BasePanelReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_ScannerPort_Scanner", "Scanner", value);
                }
            }
        }
        /// <summary>
        /// the worksorders done on this scanner port
        /// </summary>
        [DataMemberAttribute()]
        [SoapIgnore]
        [XmlIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_ScannerPort", "WorkOrder")]
        public EntityCollection<WorkOrder> WorkOrders
        {
            get
            {
                // DisattachPanel and DisattachContactPanel delete these through WorkOrdersManager
                // rather than through this collection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_ScannerPort", "WorkOrder");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_ScannerPort", "WorkOrder", value);
                }
            }
        }
        [DataMemberAttribute()]
        [SoapIgnore]
        [XmlIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_TempReport_ScannerPort", "TempReport")]
        public EntityCollection<TempReport> TempReports
        {
            get
            {
                // ExecuteTempReport loads this collection, runs each report in it, and then
                // deletes them all.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<TempReport>("ObnoLix.FK_TempReport_ScannerPort", "TempReport");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<TempReport>("ObnoLix.FK_TempReport_ScannerPort", "TempReport", value);
                }
            }
        }
        /// <summary>
        /// all the related alarms
        /// </summary>
        [DataMemberAttribute()]
        [SoapIgnore]
        [XmlIgnore]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_ScannerPort", "Alarm")]
        public EntityCollection<Alarm> Alarms
        {
            get
            {
                // Returns the collection of the FK_Alarm_ScannerPort relationship; the setter
                // ignores null.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_ScannerPort", "Alarm");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_ScannerPort", "Alarm", value);
                }
            }
        }

        #endregion
        /// <summary>
        /// Last modification timestamp
        /// </summary>
        [DataMemberAttribute()]
        public DateTime Timestamp
        {
            // Carries no EdmScalarProperty attribute, so it is not part of the stored entity; it
            // has a DataMember attribute, so it travels with serialized copies.
            get
            {
                return this.m_timestamp;
            }
            set
            {
                this.m_timestamp = value;
            }
        }
        private DateTime m_timestamp;
        
        /// <summary>
        /// Internal, so code outside the assembly creates instances through CreateScannerPort; the
        /// timestamp is stored in UTC.
        /// </summary>
        internal ScannerPort()
        {
            this.m_timestamp = DateTime.Now.ToUniversalTime();
        }
        /// <summary>
        /// set the timestamp anytime object refresh
        /// </summary>
        /// <param name="context">Streaming Context</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after the data contract fields are filled in, so any Timestamp value carried in
            // the stream is overwritten with the UTC time of deserialization.
            this.m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Returns true only when the packed PanelHWID matches the license hardware id, this port's
        /// number and its type. For example, PanelHWID = (1 &lt;&lt; 23) | (3 &lt;&lt; 18) | 100
        /// gives panelID 100, portNum 3 and panelType 1, which matches a port with PortNum 4 and
        /// Type 1 whose scanner license has ScannerHWID 100.
        /// </summary>
        internal bool CheckPanelID()
        {
            int panelID, portNum, panelType;
            if (this.PanelHWID != null)
            {
                panelID = (int)(PanelHWID & 0x3ffff);
                portNum = (int)((PanelHWID >> 18) & 0x1f);
                panelType = (int)((PanelHWID >> 23) & 0x1);
                // Loads the scanner and then its license, because ScannerHWID is read through both
                // references; this requires the port to have a scanner with a license.
                WebEntities.LoadReference(this.ScannerReference);
                WebEntities.LoadReference(this.Scanner.ScannerLicenseReference);
                // The packed port number starts at zero while PortNum starts at one, hence the
                // subtraction.
                if (panelID == Scanner.ScannerLicense.ScannerHWID &&
                    portNum == this.PortNum - 1 && panelType == this.Type)
                {
                    return true; 
                }
            }

            // Also reached when PanelHWID is null.
            return false;
        }

        internal string GetScannerPortTrapDetails()
        {
            // Builds text such as "Scanner1, port3, PanelA". The scanner prefix or the panel
            // suffix is dropped when that navigation property is null, and neither reference is
            // loaded here.
            return (Scanner != null ? Scanner.EquipName + ", " : "") + "port" + PortNum + (BasePanel != null ? ", " + BasePanel.EquipName : "");
        }

        /// <summary>
        /// Gets the scanner by port num and type.
        /// </summary>
        /// <param name="portNum">The port num.</param>
        /// <param name="portType">Type of the port.</param>
        /// <param name="scannerEquipId">The scanner equip id.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        internal static ScannerPort GetScannerPort(int portNum, int portType, 
            int scannerEquipId, WebEntities context)
        {
            // Matches on port number, port type and the owning scanner's EquipID, eager-loads
            // BasePanel, and returns null when nothing matches or the first match when several do.
            return (context.ScannerPorts.Include("BasePanel")).FirstOrDefault<ScannerPort>(
                 p => p.PortNum == portNum && p.Type == portType &&
                      p.Scanner.EquipID == scannerEquipId);
        }

        /// <summary>
        /// Gets the scanner port by id.
        /// </summary>
        /// <param name="portId">The port id.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        internal static ScannerPort GetScannerPort(int portId, WebEntities context)
        {
            // Uses the caller's context, so the returned port stays tracked there and later
            // changes are saved by that context's SaveChanges.
            return (context.ScannerPorts.Include("BasePanel").Include("WorkOrders"))
                .FirstOrDefault<ScannerPort>(p => p.ScannerPortID == portId);
        }

        /// <summary>
        /// Gets the scanner port no ref.
        /// </summary>
        /// <param name="portId">The port id.</param>
        /// <returns></returns>
        internal static ScannerPort GetScannerPortNoRef(int portId)
        {
            // Opens a private wrapper that is disposed when the using block ends; no related data
            // is included, so BasePanel, Scanner and the collections are not fetched here.
            using (var entityWrapper = new WebEntityWrapper())
            {
                var context = entityWrapper.Context;
                return (context.ScannerPorts).FirstOrDefault<ScannerPort>(p => p.ScannerPortID == portId);
            }
        }



        /// <summary>
        /// Gets the scanner port by id.
        /// </summary>
        /// <param name="portId">The port id.</param>
        /// <returns></returns>
        internal static ScannerPort GetScannerPort(int portId)
        {
            // Same query as the context-taking overload, but on a private wrapper disposed on
            // return; BasePanel and WorkOrders are fetched by Include before disposal.
            using (var entityWrapper = new WebEntityWrapper())
            {
                var context = entityWrapper.Context;
                return (context.ScannerPorts.Include("BasePanel").Include("WorkOrders"))
                    .FirstOrDefault<ScannerPort>(p => p.ScannerPortID == portId);
            }
        }

        /// <summary>
        /// Attaches the base panel.
        /// </summary>
        /// <param name="panelEquipId">The panel equip id.</param>
        /// <param name="isWorkOrder">if set to <c>true</c> [is work order].</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        /// <param name="context">The context.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        /// <exception cref="System.ArgumentNullException"></exception>
        internal void AttachBasePanel(int panelEquipId, bool isWorkOrder,
            bool isActive, WebEntities context)
        {
            // Connection rules: a port known to be disconnected accepts only work-order attaches,
            // and a port known to be connected rejects them. When IsConnected is null, both checks
            // pass.
            if (this.IsConnected == false && !isWorkOrder)
            {
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_CannotAttachDisconnected);
            }
            if (this.IsConnected == true)
            {
                if (isWorkOrder)
                {
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_CannotCreateWO);
                }
            }
            // Loads the current link so that a port which already has a panel is rejected before
            // any panel lookup.
            WebEntities.LoadReference(this.BasePanelReference);
            if (this.BasePanel != null)
            {
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_AttachedAlready, ((ScannerPortType)this.Type).ToString(), this.PortNum));
            }

            // Searches all rack equipment for a BasePanel with the given EquipID.
            BasePanel panel = (context.RackEquipment.OfType<BasePanel>().FirstOrDefault(
                            p => p.EquipID == panelEquipId));
            // Loads the panel's own ScannerPort reference together with that port's Scanner, so
            // the already-attached test on panel.ScannerPort sees the stored link.
            if (panel != null)
                panel.ScannerPortReference.CreateSourceQuery().Include("Scanner").ToList();

            // A missing panel is reported as ArgumentNullException with the panel id in the
            // message.
            if (panel == null)
                throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_NotExists, panelEquipId));
            if (panel.ScannerPort != null)
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_AttachedAlready);
            // The port's Type and the panel's PanelType must be equal; both are shown as
            // ScannerPortType names in the message.
            if (this.Type != (int)panel.PanelType)
                throw new InvalidOperationException(
                    string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes,
                    ((ScannerPortType)Type).ToString(), ((ScannerPortType)panel.PanelType).ToString()));

            // Full attribute matching applies only to live attaches; for modules it copies panel
            // details onto this port instead of checking them.
            if (!isWorkOrder)
            {
                panel.Cassettes.Load();
                VerifyScannerPortAndPanelMatching(panel);
            }
            
            // Rejects panels carrying MPO cassettes: a cassette type whose name contains
            // "mpotompo" in any letter case, or any cassette with NumOfMPOsFront above zero.
            panel.Cassettes.Load();
            if (panel.Cassettes != null && panel.Cassettes != null)
            {
                if (panel.Cassettes.FirstOrDefault(c => ((CassetteType)c.Type).ToString().ToLower().Contains("mpotompo") ||
                    c.NumOfMPOsFront > 0) != null)
                {
                    throw new InvalidOperationException(string.Format(
                        PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes,
                        PropertiesHelper.Resources.Captions.CaptionsResources.SCANNER, 
                        PropertiesHelper.Resources.Captions.CaptionsResources.MPO));
                }
            }

            // Port-count rule for non-work-order attaches. Patch-cord and outlet-scan panels need
            // an exact match; other panels need PanelNumOfPort of at least the panel's count,
            // unless the port is a module. For a plain panel with 24 ports, a port reporting 48
            // passes and a port reporting 16 throws; a patch-cord panel with 24 ports rejects
            // both.
            if (panel.SupportsPatchCords || panel.SupportsOutletScan)
            {
                if (this.PanelNumOfPort != panel.NumOfPorts && !isWorkOrder)
                    throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachWrongPortsNumber,panel.NumOfPorts.ToString(), this.PanelNumOfPort.ToString()));
            }
            else
                if (!this.IsModule && this.PanelNumOfPort < panel.NumOfPorts && !isWorkOrder)
                    throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachWrongPortsNumber,panel.NumOfPorts.ToString(), this.PanelNumOfPort.ToString()));

            // The scanner is needed to compare its Architecture with the panel's.
            WebEntities.LoadReference(this.ScannerReference);
            // Two architecture pairings are refused: a cross-connect scanner with a panel whose
            // architecture is ConnectType.Disable, and a ConnectType.Disable scanner with a
            // cross-connect panel of type CC.
            if (this.Scanner.Architecture == (byte)ConnectType.CrossConnect &&
                panel.Architecture.Value == (int)ConnectType.Disable)
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachCrossToInter);
            if (this.Scanner.Architecture == (byte)ConnectType.Disable &&
                panel.Architecture.Value == (int)ConnectType.CrossConnect && panel.PanelType == (int)ScannerPortType.CC)
                throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInterCCtoCross);
            if (!isWorkOrder)
            {
                // The license reference is loaded before the command is built, which receives the
                // Scanner.
                WebEntities.LoadReference(this.Scanner.ScannerLicenseReference);
                ScannerPortAttachCommand command = new ScannerPortAttachCommand(this.PortNum, (ScannerPortType)this.Type, true,
                    (ConnectType)panel.Architecture.Value, Scanner, panel.NumOfPorts, 
                    (PanelHWType)_PanelHWType.Value, (BoxType)_BoxType, (PanelVersion)_PanelVersion.Value);
                // The panel is added to the site license first; any reply other than Ack throws
                // before the relationship is changed or saved.
                if (command.AddToLicenseSite((EquipmentType)panel.EquipType) != SiteLicenseService.LicenseResponseResult.Ack)
                    throw new InvalidOperationException(PropertiesHelper.Resources.Alarms.AlarmsResources.Alarm_LicenseError_PanelsLimit);
                // The attach command is queued under the scanner's EquipID before the new link is
                // saved below.
                ScannerManager.Instance.AddCommand(command, this.Scanner.EquipID);
            }

            // Sets the relationship on this port; the panel's own ScannerPort reference refers to
            // the same relationship.
            this.BasePanel = panel;
            // Patch cords get the scanner assigned only for smart panels on live attaches while
            // the licensing manager reports online mode.
            if ((panel is SmartPanel) && !isWorkOrder && SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                SetScannerIdToPatchCords(panel);
            }
            // Both ends are registered with ChangeMonitor as updated before the single
            // SaveChanges.
            ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
            ChangeMonitor.Instance.SetChange(context, panel, ChangeStatus.Update);
            context.SaveChanges();
            // Only for panels with PanelVersion G2Smart whose architecture is cross-connect, and
            // only after the attachment has been saved.
            if (panel.PanelVersion.Value == (int)ObnoLix.PanelVersion.G2Smart)
                if (panel.Architecture.Value == (byte)ConnectType.CrossConnect)
                    context.UpdatePanelSwitchPortsChanges(panel.EquipID);
            if (!isWorkOrder)
            {
                // Activation uses its own context inside ActivatePanel and queues a second command
                // after the attach command.
                if (isActive)
                {
                    ActivatePanel(true);
                }
            }
        }

        /// <summary>
        /// Sets the scanner id to patch cords.
        /// </summary>
        /// <param name="basePanel">The base panel.</param>
        internal void SetScannerIdToPatchCords(BasePanel basePanel)
        {
            // Panels without patch-cord support need no scanner assignment.
            if (!basePanel.SupportsPatchCords)
                return;

            // The callers pass only SmartPanel instances here; any other panel type would leave
            // this null.
            SmartPanel panel = basePanel as SmartPanel;

             // Patch cords are read and saved in a separate context, apart from the caller's
             // context.
             using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                List<PatchCord> patchCordList = new List<PatchCord>();

                // Applies only when both the scanner's and the panel's Architecture equal
                // ConnectType.Disable; otherwise nothing changes.
                if (this.Scanner.Architecture == (byte)ConnectType.Disable && panel.Architecture == (int)ConnectType.Disable)
                {
                    patchCordList = PortConnectionManager.GetPanelPatchCords(this.BasePanel.EquipID, context);
                    // Cords with no scanner key get this port's scanner.
                    foreach (PatchCord pc in patchCordList.Where(pc => pc.ScannerReference.EntityKey == null))
                    {
                        pc.Scanner = this.Scanner;
                    }

                    // Saved before the delete step so the newly assigned scanners are stored
                    // first.
                    context.SaveChanges();

                    // Cords still tied to a different scanner are collected and deleted by id;
                    // ToDictionary requires their ids to be distinct.
                    var deleteQuery = patchCordList.Where(
                        pc => pc.ScannerReference.EntityKey != null && pc.Scanner.EquipID != this.Scanner.EquipID);
                    PortConnectionManager.DeletePatchCordByIds(deleteQuery.ToDictionary(pc => pc.Id).Keys.ToList());
                }
            }
        }

        /// <summary>
        /// Disconnects scanner and panel.
        /// </summary>
        /// <param name="isWorkOrder">if set to <c>true</c> [is work order].</param>
        /// <param name="context">The context.</param>
        internal void DisattachPanelFromScanner(bool isWorkOrder, WebEntities context)
        {
            // The detach command is sent while BasePanel is still set, so it carries the panel's
            // architecture, port count and equipment type.
            if (!isWorkOrder)
            {
                SendDisattachCommand();
            }

            // For a contact panel that is still linked and whose architecture is
            // ConnectType.Disable, each of its ports is removed from AutoDetectionManager.
            if (this.BasePanel is ContactPanel && this.BasePanel.ScannerPort != null)
            {
                if (this.BasePanel.Architecture == (int)ConnectType.Disable)
                {
                    foreach (Port port in this.BasePanel.Ports)
                    {
                        Managers.AutoDetectionManager.Instance.RemovePort(port);
                    }
                }
            }

            // Clearing the navigation property removes the relationship; ChangeMonitor records the
            // update and the save makes it permanent.
            this.BasePanel = null;
            ChangeMonitor.Instance.SetChange(context, this, ChangeStatus.Update);
            context.SaveChanges();
        }

        /// <summary>
        /// Disattaches the panel.
        /// </summary>
        /// <param name="isWorkOrder">if set to <c>true</c> [is work order].</param>
        /// <param name="context">The context.</param>
        internal void DisattachPanel(bool isWorkOrder, WebEntities context)
        {
            // Loads the link in the port's own context; if the panel is not a SmartPanel, only the
            // final scanner detach runs.
            this.BasePanelReference.Load();
            if (this.BasePanel != null && this.BasePanel is SmartPanel)
            {
                // Loads the panel again in the given context with its ports included, so the port
                // resets below are saved by that context.
                SmartPanel panel = (context.RackEquipment.OfType<SmartPanel>().Include("Ports")).
                    Where(p => p.EquipID == this.BasePanel.EquipID).FirstOrDefault();

                if (panel != null)
                {
                    // Each port is reset. Copper ports get ChannelState 0xff and a null
                    // ScannerStatus. Scanned ports that are connected have their port use switched
                    // off through PanelPortUpdatePortUse, keeping their EnablePortUse value. Every
                    // port gets its LED turned off.
                    foreach (SmartPanelPort port in panel.Ports)
                    {
                        if (port is CopperPort)
                        {
                            port.ChannelState = 0xff; // no signals have been made yet
                            ((CopperPort)port).ScannerStatus = null;
                        }
                        if (port is IScannedPort)
                        {
                            if (((IScannedPort)port).IsConnected == true)
                            {
                                context.PanelPortUpdatePortUse(port.PortId, ((IScannedPort)port).EnablePortUse, false);
                            }
                        }
                        port.LedStatus = false;
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                    }
                    // Port resets are saved before patch cords are detached and work orders
                    // deleted.
                    context.SaveChanges();

                    // Each patch cord on the panel has its ports loaded and is then detached
                    // through PortConnectionManager.
                    List<PatchCord> pcs = PortConnectionManager.GetPanelPatchCords(this.BasePanel.EquipID, context);

                    foreach (PatchCord pc in pcs)
                    {
                        pc.LoadPorts();
                        PortConnectionManager.DetachPorts(pc, context, false);
                    }
                    // Work orders on the panel and those on this scanner port are joined into one
                    // list and deleted together.
                    List<WorkOrder> deletedWO = WorkOrdersManager.Instance.GetWorkOrdersByRackEquipment(this.BasePanel.EquipID, context);
                    deletedWO = deletedWO.Concat(WorkOrdersManager.Instance.GetScannerPortWorkOrders(ScannerPortID, context)).ToList();
                    WorkOrdersManager.DeleteWorkOrders(deletedWO, context);
                    if (panel != null)
                    {
                        ChangeMonitor.Instance.SetChange(context, panel, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                }
            }

            // Always runs at the end, whether or not a smart panel was found.
            this.DisattachPanelFromScanner(isWorkOrder, context);
        }

        /// <summary>
        /// Disattaches the contact panel.
        /// </summary>
        /// <param name="isWorkOrder">if set to <c>true</c> [is work order].</param>
        /// <param name="context">The context.</param>
        internal void DisattachContactPanel(bool isWorkOrder, WebEntities context)
        {
            // Follows the same sequence as DisattachPanel, but for contact panels and without
            // detaching patch cords.
            this.BasePanelReference.Load();
            if (this.BasePanel != null && this.BasePanel is ContactPanel)
            {
                ContactPanel panel = (context.RackEquipment.OfType<ContactPanel>().Include("Ports")).
                    Where(p => p.EquipID == this.BasePanel.EquipID).FirstOrDefault();
                if (panel != null)
                {
                    // Besides resetting port use and the LED, each port's front attached port is
                    // also registered as updated.
                    foreach (ContactPanelPort port in panel.Ports)
                    {
                        if (port != null)
                            if (((IScannedPort)port).IsConnected == true)
                                context.PanelPortUpdatePortUse(port.PortId, ((IScannedPort)port).EnablePortUse, false);

                        port.LedStatus = false;
                        ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                        ChangeMonitor.Instance.SetChange(context, port.GetAttachedPort(Port.Side.Front, false), ChangeStatus.Update);
                    }
                    // Port changes are saved before work orders are deleted.
                    context.SaveChanges();

                    List<WorkOrder> deletedWO = WorkOrdersManager.Instance.GetWorkOrdersByRackEquipment(this.BasePanel.EquipID, context);
                    deletedWO = deletedWO.Concat(WorkOrdersManager.Instance.GetScannerPortWorkOrders(ScannerPortID, context)).ToList();
                    WorkOrdersManager.DeleteWorkOrders(deletedWO, context);
                    if (panel != null)
                    {
                        ChangeMonitor.Instance.SetChange(context, panel, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                }
            }
            // Always runs at the end, whether or not a contact panel was found.
            this.DisattachPanelFromScanner(isWorkOrder, context);
        }

        /// <summary>
        /// Sends the detach command.
        /// </summary>
        internal void SendDisattachCommand()
        {
            // Cross-connect is used when no panel is linked or the panel is neither a smart panel
            // nor a contact panel.
            ConnectType type = ConnectType.CrossConnect;
            // Loads the scanner together with its license in one query, so both are available to
            // the command.
            this.ScannerReference.CreateSourceQuery().Include("ScannerLicense").FirstOrDefault();
            WebEntities.LoadReference(this.BasePanelReference);
            if (this.BasePanel != null && this.BasePanel is SmartPanel)
            {
                type = (ConnectType)(((SmartPanel)this.BasePanel).Architecture.Value);
            }
            else if (this.BasePanel != null && this.BasePanel is ContactPanel)
            {
                type = (ConnectType)((ContactPanel)this.BasePanel).Architecture.Value;
            }
            if (Scanner != null)
            {
                // The false argument marks this command as a detach; with no panel linked the port
                // count sent is 24.
                ScannerPortAttachCommand command = new ScannerPortAttachCommand(PortNum, (ScannerPortType)Type, false, type,
                    Scanner, this.BasePanel == null ? 24 : this.BasePanel.NumOfPorts, (PanelHWType)_PanelHWType.Value,
                    (BoxType)_BoxType, (PanelVersion)_PanelVersion.Value);
                // The license reply is not checked, so the detach command is queued whatever the
                // result; InvalidType is used when no panel is linked.
                command.AddToLicenseSite((EquipmentType)(this.BasePanel != null ? this.BasePanel.EquipType : (byte)EquipmentType.InvalidType));
                ScannerManager.Instance.AddCommand(command, this.Scanner.EquipID);
            }
        }

        /// <summary>
        /// Sends the LED command.
        /// </summary>
        /// <param name="isLedOn">if set to <c>true</c> [is led on].</param>
        /// <returns></returns>
        internal bool SendLedCommand(bool isLedOn)
        {
            // Fetches the scanner with all its ports, so every sibling's LedStatus can be checked.
            this.ScannerReference.CreateSourceQuery().Include("ScannerPorts.Scanner").ToList();
            // Only one LED per scanner may be lit: a request to turn one on is refused with false
            // when any port of the same scanner, this one included, already has LedStatus true.
            // Requests to turn an LED off are always queued.
            if (this.Scanner.ScannerPorts.FirstOrDefault(
                p => p.LedStatus == true) != null && isLedOn)
            {
                return false;
            }

            if (this.Scanner == null)
            {
                return false;
            }

            // The command is only queued here; LedStatus is not changed by this method.
            SetScannerPortLedCommand command = new SetScannerPortLedCommand(PortNum, (ScannerPortType)Type, isLedOn);
            ScannerManager.Instance.AddCommand(command, this.Scanner.EquipID);
            return true;
        }

        /// <summary>
        /// Activates the panel
        /// </summary>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        internal void ActivatePanel(bool isActive)
        {
            // Runs in its own context, so the panel and its ports are read separately from any
            // caller's context.
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                this.BasePanelReference.Load();
                // Returns without sending anything when no panel is attached or the panel cannot
                // be found again.
                if (this.BasePanel == null)
                    return;

                BasePanel panel = (context.RackEquipment.OfType<BasePanel>().Include("Ports")).
                    Where(p => p.EquipID == this.BasePanel.EquipID).FirstOrDefault();

                if (panel == null)
                    return;

                this.ScannerReference.Load();
                // Builds one row per panel port, numbered 1 to NumOfPorts, with outlet scan off,
                // port use off and PoE type 0. When isActive is false, the table goes out with no
                // rows.
                DataTable panelPortsTable = new DataTable("panel_ports");
                panelPortsTable.Columns.Add("port_num");
                panelPortsTable.Columns.Add("outlet_scan");
                panelPortsTable.Columns.Add("port_use");
                panelPortsTable.Columns.Add("poe_type");
                int portNumCol = 0;
                int outletScanCol = 1;
                int portUseCol = 2;
                int poeTypeCol = 3;
                if (isActive)
                {
                    for (int i = 0; i < panel.NumOfPorts; i++)
                    {
                        DataRow rowOfPortsTable = panelPortsTable.NewRow();
                        rowOfPortsTable[portNumCol] = i + 1;
                        rowOfPortsTable[outletScanCol] = false;
                        rowOfPortsTable[portUseCol] = false;
                        rowOfPortsTable[poeTypeCol] = 0;
                        panelPortsTable.Rows.Add(rowOfPortsTable);
                    }
                    // Rows are addressed as PortNum - 1, so port 5 writes row 4; every port's
                    // PortNum must lie between 1 and NumOfPorts.
                    if (panel.SupportsOutletScan)
                    {
                        foreach (SmartPanelPort panelPort in panel.Ports)
                        {
                            panelPortsTable.NewRow();
                            panelPortsTable.Rows[panelPort.PortNum - 1][portNumCol] = panelPort.PortNum;

                            // Any attached switch port supplies the PoE type for that row.
                            SwitchPort switchPort = panelPort.GetAttachedSwitchPort(true);
                            if (switchPort != null)
                            {
                                panelPortsTable.Rows[panelPort.PortNum - 1][poeTypeCol] = switchPort.PoeType;
                            }
                            if (panelPort is CopperPort)
                            {
                                // For copper ports, outlet scanning follows EnableChannelScan when
                                // a switch port is attached, when the front connection exists and
                                // is not a patch cord, or when a back connection exists; otherwise
                                // the row keeps false.
                                if (switchPort != null || (panelPort.GetPortConnection(Port.Side.Front) != null && !(panelPort.GetPortConnection(Port.Side.Front) is PatchCord) ||
                                    (panelPort.GetPortConnection(Port.Side.Back, false) != null)))
                                {
                                    panelPortsTable.Rows[panelPort.PortNum - 1][outletScanCol] = ((CopperPort)panelPort).EnableChannelScan;
                                    ((CopperPort)panelPort).ScannerStatus = 0xff; // no signals have been made yet
                                }
                            }
                        }
                    }
                    if (panel.SupportsPortUse)
                    {
                        foreach (SmartPanelPort panelPort in panel.Ports)
                        {
                            // When EnablePortUse is null, the port-use column is set to true.
                            bool disable = ((IScannedPort)panelPort).EnablePortUse != null ?
                                ((IScannedPort)panelPort).EnablePortUse.Value : true;
                            panelPortsTable.Rows[panelPort.PortNum - 1][portUseCol] = disable;
                        }
                    }
                }

                // The command carries the port number, type, activation flag and the table, and is
                // queued under the scanner's EquipID loaded above.
                ScannerPortActivateCommand command = new ScannerPortActivateCommand(PortNum,
                    (ScannerPortType)Type, isActive, panelPortsTable);
                ScannerManager.Instance.AddCommand(command, this.Scanner.EquipID);
            }
        }

        /// <summary>
        /// Executes the temp report.
        /// </summary>
        /// <param name="context">The context.</param>
        internal void ExecuteTempReport(WebEntities context)
        {
            // Loads the collection only once; later calls reuse the loaded items.
            if (!this.TempReports.IsLoaded)
            {
                TempReports.Load();
            }
            ScannerReport report;
            // Each stored report is deserialized and run against this port's scanner in collection
            // order; an exception from any report stops the loop before the deletion below, so the
            // reports remain.
            foreach (TempReport tempReport in TempReports)
            {
                report = TempReport.DeserializeReport(tempReport.Report);
                report.Execute(this.Scanner);
            }
            // Deletes the stored reports by port id, then saves the given context.
            TempReport.DeleteReports(ScannerPortID);
            context.SaveChanges();
        }

        /// <summary>
        /// Verify that scannerPort and panel have matching attributes, 
        /// in cases where an attributes (scannerPort attributes or panel attributes) with default value,
        /// the attribute will be updated
        /// </summary>
        /// <param name="panel">the panel</param>
        public void VerifyScannerPortAndPanelMatching(BasePanel panel)
        {
            // Requires panel.Cassettes to be loaded, as AttachBasePanel does before calling.
            // Module ports copy HW type, version and port count from the panel and derive BoxType.
            // For example, 2 cassettes with LC give Cassette_LC, no cassettes with CAT6 give
            // Standard_Copper, and cassettes with MPO give Undefined.
            if (IsModule) // special case that the panel module reports to its' scannerPort.
            {
                PanelHWType = panel.HwType;
                PanelVersion = panel.PanelVersion;
                PanelNumOfPort = panel.NumOfPorts;
                if (panel.Cassettes.Count == 0 && IsCopperConnectorType(panel.ConnectorType))
                {
                    BoxType = (int) ObnoLix.BoxType.Standard_Copper;
                }
                else if (panel.Cassettes.Count > 0 && panel.ConnectorType == (int) ConnectorType.SC)
                {
                    BoxType = (int)ObnoLix.BoxType.Cassette_SC;
                }
                else if (panel.Cassettes.Count > 0 && panel.ConnectorType == (int)ConnectorType.LC)
                {
                    BoxType = (int)ObnoLix.BoxType.Cassette_LC;
                }
                else if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.LC)
                {
                    BoxType = (int)ObnoLix.BoxType.Standard_LC;
                }
                else if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.SC)
                {
                    BoxType = (int)ObnoLix.BoxType.Standard_SC;
                }
                else if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.MPO)
                {
                    BoxType = (int)ObnoLix.BoxType.Standard_MPO;
                }
                else
                {
                    BoxType = (int)ObnoLix.BoxType.Undefined;
                }
            }
            else if (PanelHWType != panel.HwType)
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes,((PanelHWType)this.PanelHWType).ToString(), ((PanelHWType)panel.HwType).ToString()));
            else if (this.PanelVersion != panel.PanelVersion)
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ((PanelVersion)this.PanelVersion).ToString(), ((PanelVersion)panel.PanelVersion).ToString()));
            else
                switch ((BoxType)BoxType)
                {
                    case ObnoLix.BoxType.Standard_Copper:
                        if (panel.Cassettes.Count == 0 && IsCopperConnectorType(panel.ConnectorType))
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Standard_Copper.ToString(), ""));
                    case ObnoLix.BoxType.Cassette_SC:
                        if (panel.Cassettes.Count > 0 && panel.ConnectorType == (int)ConnectorType.SC)
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Cassette_SC.ToString(), ""));
                    case ObnoLix.BoxType.Cassette_LC:
                        if (panel.Cassettes.Count > 0 && panel.ConnectorType == (int)ConnectorType.LC)
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Cassette_LC.ToString(), ""));
                    case ObnoLix.BoxType.Cassette_MPO:
                        throw new NotSupportedException();
                    case ObnoLix.BoxType.Cassette_Mixed:
                        throw new NotSupportedException();
                    case ObnoLix.BoxType.Standard_LC:
                        if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.LC)
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Standard_LC.ToString(), ""));
                    case ObnoLix.BoxType.Standard_SC:
                        if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.SC)
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Standard_SC.ToString(), ""));
                    case ObnoLix.BoxType.Standard_MPO:
                        if (panel.Cassettes.Count == 0 && panel.ConnectorType == (int)ConnectorType.MPO)
                            break;
                        throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_CannotAttachInvalidTypes, ObnoLix.BoxType.Standard_MPO.ToString(), ""));
                    case ObnoLix.BoxType.Undefined:
                        break;
                    default:
                        break;
                }
        }

        /// <summary>
        /// True only for the four copper categories CAT3, CAT5e, CAT6 and CAT6A, each compared by
        /// its byte value.
        /// </summary>
        private bool IsCopperConnectorType(int type)
        {
            if (type == ((byte)ConnectorType.CAT3) || type == ((byte)ConnectorType.CAT5e) ||
                (type == ((byte)ConnectorType.CAT6)) || (type == ((byte)ConnectorType.CAT6A)))
                return true;
            return false;
        }
    }
}
