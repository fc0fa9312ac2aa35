/*
 * Defines SwitchPort, a RackEndDevicePort that adds nullable PoE type, PoE option and VLAN values
 * and reaches its owning Switch through RackEquipment. Update treats the current instance as a
 * carrier of edited values: it reloads the stored port in a fresh context, checks PoE and
 * hardware-type changes, copies the edits across, saves, then handles a compatibility change by
 * refreshing outlet and channel state before logging. SetPoE and SetPoeInScanner send a PoE mode
 * to the scanner that serves a smart panel attached on the front side. AttachFrontPort and
 * DetachFrontPort check panel rules and PoE conflicts, connect or disconnect through
 * PortConnectionManager, and re-send the PoE mode to the scanner without changing the stored
 * PoeType.
 */
namespace ObnoLix
{
	using System;
	using System.Collections.Generic;
	using System.Data.EntityClient;
	using System.Data;
	using ObnoLix;
	using System.Data.Objects;
	using System.Data.Objects.DataClasses;
	using System.Runtime.Serialization;
	using System.Diagnostics;
	using PropertiesHelper;
	using ObnoLix.Security;
	using System.Linq;
	using PropertiesHelper.Resources.Exceptions;



    [Serializable()]
	[EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="SwitchPort")]
    [DataContract(IsReference = true)]
    public class SwitchPort : RackEndDevicePort
    {
        /// <summary>
        /// Null PoeType is treated as PoeMode.Default when a front port is attached.
        /// </summary>
        private Nullable<int> _PoeType;
        private Nullable<int> _PoeOption;
        private Nullable<int> _Vlan;

        public static SwitchPort CreateSwitchPort(int portId, int hwType, int connectorType, int portNum, int orientation, bool isCompatible)
        {
            // The object initializer goes through the property setters, so each value raises
            // change notifications like a normal assignment.
            return new SwitchPort() { PortId = portId, HwType = hwType, ConnectorType = connectorType, PortNum = portNum, Orientation = orientation, IsCompatible = isCompatible };
        }

        #region Scalar Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable=true)]
        [DataMember]
        public Nullable<int> PoeType
        {
            get
            {
                return _PoeType;
            }

            set
            {
                // Unlike a key setter, this reports a change even when the same value is assigned.
                this.ReportPropertyChanging("PoeType");
                _PoeType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PoeType");
            }

        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> PoeOption
        {
            get
            {
                return _PoeOption;
            }

            set
            {
                this.ReportPropertyChanging("PoeOption");
                _PoeOption = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PoeOption");
            }

        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> Vlan
        {
            get
            {
                return _Vlan;
            }

            set
            {
                this.ReportPropertyChanging("Vlan");
                _Vlan = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Vlan");
            }

        }        
        #endregion

        #region Navigation Properties

        public Switch Switch
        {
            get
            {
                try
                {
                    // RackEquipment is loaded on demand when it has not been loaded yet.
                    if (RackEquipment == null)
                    {
                        WebEntities.LoadReference(RackEquipmentReference);
                    }

                    var res = RackEquipment as Switch;

                    if (res == null)
                    {
                        // Equipment that is not a Switch is treated as an error.
                        throw new NullReferenceException("DB ERROR");
                    }

                    return res;
                }
                catch (Exception)
                {
                    // Every failure, including the exception thrown just above, is replaced by a
                    // NullReferenceException with the message "DB ERROR", and the original
                    // exception is not kept.
                    throw new NullReferenceException("DB ERROR");
                }
            }

            set
            {
                try
                {
                    // Any failure while assigning the equipment is also reported as a
                    // NullReferenceException with "DB ERROR".
                    RackEquipment = value;
                }
                catch (Exception)
                {
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

		#endregion

        #region Fields

        DateTime m_timestamp;

        [DataMember()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        // Not datamember to prevent auto syncronization
        public int DiscoveryPort { get; set; }

        internal SwitchPort()
        {
            // The constructor stamps the object with the current UTC time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        [System.Runtime.Serialization.OnDeserialized()]
        void OnDeserialized(StreamingContext context)
        {
            // Runs after the data members are read, so it overwrites a deserialized Timestamp with
            // the current UTC time.
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        #endregion

        #region Methods

        internal static SwitchPort GetSwitchPort(int portID)
        {
            // The context is disposed when this method returns; RackEquipment and MacIps are
            // eager-loaded by the overload so they can still be read afterwards.
            using (var context = new WebEntityWrapper())
            {
                var contextEntity = context.Context;
                return GetSwitchPort(portID, contextEntity);
            }
        }

        internal static SwitchPort GetSwitchPort(int portID, WebEntities context)
        {
            // OfType limits the search to switch ports, so this returns null both when the ID is
            // unknown and when it belongs to another kind of port.
            return context.Ports.OfType<SwitchPort>().Include("RackEquipment").Include("MacIps").FirstOrDefault(s => s.PortId == portID);
        }

        internal SwitchPort Update()
        {

            using (var context = new WebEntityWrapper())
            {                
                var c = context.Context;

                // sp is the stored, tracked copy that receives the changes; this instance only
                // supplies the new values.
                var sp = c.Ports.OfType<SwitchPort>().Include("RackEquipment").FirstOrDefault(s => s.PortId == PortId);

                if (sp == null)
                {
                    // A missing port is reported as ArgumentNullException using the Port_NotExists
                    // message.
                    throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, PortId));
                }

                // If the new PoeType differs from the stored one, it must have a value, because
                // .Value is read on the next lines.
                if (sp.PoeType != PoeType)
                {
                    // The mode is first checked against the switch, then sent to the scanner and
                    // stored on sp, since setInScannerOnly is false.
                    sp.CheckPoE((PoeMode)(byte)PoeType.Value);
                    sp.SetPoE((PoeMode)(byte)PoeType.Value, false);
                }

                if (sp.HwType != HwType)
                {
                    // The hardware type cannot change while another port is attached on the front
                    // side.
                    if (sp.GetAttachedPort(Port.Side.Front, false) != null)
                    {
                        throw new InvalidOperationException(string.Format(ExceptionsResources.SwitchPort_CannotUpdateHwType, ((PanelHWType)(byte)HwType)));
                    }

                    sp.HwType = HwType;
                }

                // These fields are copied every time, whether or not they changed.
                sp.Vlan = Vlan;
                sp.PoeOption = PoeOption;
                sp.ConnectorType = ConnectorType;
                sp.CableColor = CableColor;
                sp.CableType = CableType;
                sp.CableLength = CableLength;
                
               

                c.ApplyCurrentValues(sp.EntityKey.EntitySetName, sp);

                // The change is recorded and saved before compatibility is handled, so an error in
                // the compatibility step leaves the earlier edits saved.
                ChangeMonitor.Instance.SetChange(c, sp, ChangeStatus.Update);

                c.SaveChanges();

                // A compatibility change is saved in a second SaveChanges, after which the outlet
                // server status is updated for this port.
                if (sp.IsCompatible != IsCompatible)
                {
                    sp.IsCompatible = IsCompatible;
                    c.SaveChanges();
                    ChannelManager.Instance.SetOutletServerStatus(true, sp, false);

                    Channel ch = null;

                    List<Port> portsToUpdate = null;

                    try
                    {
                        // Any failure while finding the channel is swallowed; no channel means the
                        // outlet update is skipped, and ports with a PortId of 0 or less are left
                        // out.
                        ch = ChannelManager.Instance.GetChannel(sp.PortId, true, true);
                        portsToUpdate = ch.Ports.Where(cp => cp.Port.PortId > 0).Select(cp => cp.Port).ToList();
                    }
                    catch (Exception) { }

                    if (portsToUpdate != null)
                    {
                        ChannelManager.Instance.UpdateChannelOnOutlet(c, portsToUpdate);
                    }
                }

                // The log message combines PortNum from this instance with the ID, equipment and
                // PoE type from the stored port.
                LogManager.AddLog(Category.User, LogCategory.SwitchPort, string.Format(Resources.LogsResources.Log_SwitchPortUpdated, PortNum, sp.PortId, sp.RackEquipment.EquipName, sp.RackEquipment.EquipID, sp.PoeType), UserManager.GetCurrentUser(c), TraceEventType.Information);
                return sp;
            }
        }  

        internal void SetPoE(PoeMode mode, bool setInScannerOnly)
        {
            // The scanner is always told first; with setInScannerOnly true, the stored PoeType is
            // left unchanged, which is how attach and detach use it.
            SetPoeInScanner(mode);

            if (!setInScannerOnly)
            {
                this.PoeType = (int)mode;
            }
        }

        internal void SetPoeInScanner(PoeMode mode)
        {
             // A command is sent only when the front-attached port is a SmartPanelPort whose panel
             // has a scanner port with a Scanner; in every other case nothing is sent and no error
             // is raised.
             var attachedPort = GetAttachedPort(Port.Side.Front, false);

             if (attachedPort != null)
             {
                 if (attachedPort is SmartPanelPort)
                 {
                     var ap = attachedPort as SmartPanelPort;

                     if (ap.SmartPanel != null)
                     {
                         WebEntities.LoadReference(ap.SmartPanel.ScannerPortReference);
                         var sp = ap.SmartPanel.ScannerPort;

                         if (sp != null)
                         {
                             WebEntities.LoadReference(sp.ScannerReference);
                             if (sp.Scanner != null)
                             {                                 
                                 // The command carries the scanner port's number and type, the
                                 // panel port's number and the mode, and is queued for that
                                 // scanner's EquipID.
                                 var pmc = new PortPoeModeCommand(sp.PortNum, (ScannerPortType)(byte)sp.Type, ap.PortNum, mode);
                                 ScannerManager.Instance.AddCommand(pmc, sp.Scanner.EquipID);
                             }
                         }
                     }               
                     
                 }
             }
        }

        internal void CheckPoE(PoeMode mode)
        {
            // Goes through the Switch property, so a port without a Switch raises
            // NullReferenceException "DB ERROR" before any check.
            Switch.CheckPoE(mode, PortNum);
        }

        internal void CheckPanelPoE(CopperPort port,PoeMode switchPortPoe)
        {
            // Default mode skips the check entirely.
            if (switchPortPoe != PoeMode.Default)
            {
                // The loop rejects the attach if any switch port attached to the panel's ports
                // already uses the PoE mode that Switch.GetInvalidPoe returns for this mode.
                var mode = Switch.GetInvalidPoe(switchPortPoe);

                foreach (var bpp in port.RackEquipment.Ports.OfType<BasePanelPort>())
                {
                    var sp = bpp.GetAttachedSwitchPort(false);

                    if (sp != null)
                    {
                        if (sp.PoeType == (int)mode && sp.PoeType!=null)
                        {
                            throw new InvalidOperationException(ExceptionsResources.Poe_InvalidType);
                        }
                    }
                }
            }
        }

        #endregion

        #region MacIps methods

        public override bool IsMacIpExists(string ip, string mac)
        {
            // The IP must match exactly, while the MAC is compared case-insensitively; a null mac
            // argument or stored Mac throws NullReferenceException.
            if (MacIps.FirstOrDefault(mi => mi.IP == ip && mi.Mac.ToLower() == mac.ToLower()) != null)
            {
                return true;
            }

            return false;
        }

        public override void ClearMacIpOld()
        {
            using (var context = new WebEntityWrapper())
            {
                var webEntities = context.Context;
                // Every MacIp is loaded with its ports and filtered in memory; one linked to this
                // port is deleted even if it is also linked to other ports.
                var macIps = webEntities.MacIps.Include("Ports").ToList();
                foreach (var macIp in macIps)
                {
                    if (macIp.Ports.FirstOrDefault(p => p.PortId == PortId) != null)
                    {
                        webEntities.DeleteObject(macIp);                        
                        ChangeMonitor.Instance.SetChange(webEntities, macIp, ChangeStatus.Delete);
                    }
                }
                webEntities.SaveChanges();
            }
        }

        #endregion
        
        #region Utilities


        internal string GetSwitchPortTrapDetails()
        {
            // For example, EquipName "Core" and PortNum 12 give "Core, port12".
            return (Switch != null ? Switch.EquipName + ", " : "") + "port" + PortNum;
        }

        #endregion

        #region AttachDetach

        internal override void DetachFrontPort(WebEntities context, bool isWo,bool isPreloaded=false)
        {
            var pc = GetPortConnection(Side.Front,isPreloaded);


            if (pc != null)
            {
                
                // dependent is the port at the other end of the front connection.
                var dependent = (pc.Port1.PortId == PortId) ? pc.Port2 : pc.Port1;
                // When isWo is true, the detach goes ahead only if the other end is a
                // BasePanelPort with Architecture 0; when isWo is false, it always goes ahead.
                if (!isWo || (dependent != null && dependent is BasePanelPort && ((BasePanelPort)dependent).Architecture == 0))
                {
                    // PoE is reset to Default on the scanner only, the stored PoeType is kept, and
                    // the reset is saved before the ports are disconnected.
                    SetPoE(PoeMode.Default, true);
                    context.SaveChanges();
                    var dependentSide = (pc.Port1.PortId == PortId) ? (Port.Side)(byte)pc.Port2Side : (Port.Side)(byte)pc.Port1Side;

                    PortConnectionManager.DetachPorts(pc, context, isWo);
                    CompleteDataOnDetachFront(dependent, dependentSide, isWo, context,isPreloaded);
                }
            }
        }

        internal override void AttachFrontPort(Port port, Side portSide, WebEntities context, bool isWo,bool isPreloaded=false)
        {
            // pp is null when port is not a BasePanelPort, and the later pp.GetAttachedPort call
            // then throws NullReferenceException.
            var pp = port as BasePanelPort;


            if (GetAttachedPort(Port.Side.Front,isPreloaded) != null)
            {
                // A port already attached is reported as ArgumentNullException with the
                // Port_AttachedAlready message, for either end.
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, PortId));
            }

            if (pp.GetAttachedPort(portSide,isPreloaded) != null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, pp.PortId));
            }

            var p = pp.RackEquipmentReference.CreateSourceQuery().Include("Ports").ToList();

            // A cross-connect smart panel port with Architecture 0 cannot take a switch port.
            if (pp is SmartPanelPort && pp.Panel.PanelType == (int)ScannerPortType.CC)
            {
                if (pp.Architecture == 0)
                {
                    throw new InvalidOperationException("Cannot attach PP cross connect panel port to switch port");
                }
            }

            if (pp is SmartPanelPort && portSide == Side.Front)
            {
                // The front side of a smart panel port with Architecture 1 cannot take a switch
                // port.
                if (pp.Architecture == 1)
                {
                    throw new InvalidOperationException("Cannot attach switch port to requested panel side");
                }
            }
            if (pp is CopperPort) // PoE test without DB save 
            {
                // A null PoeType is passed as Default, which skips the PoE conflict check.
                CheckPanelPoE(pp as CopperPort, PoeType.HasValue ? (PoeMode)PoeType.Value : PoeMode.Default);
            }

            PortConnectionManager.AttachPorts(this, Side.Front, pp, portSide, isWo, false);

            if (!isWo || portSide == Side.Front) //defect 7,6003
            {
                // Extra data is completed only when isWo is false or the panel is attached on its
                // front side.
                CompleteDataOnAttachFront(pp, portSide, context, isPreloaded);
            }
            // After connecting, the current PoE mode is re-sent to the scanner without changing
            // the stored PoeType, and everything is saved in one SaveChanges.
            SetPoE(PoeType.HasValue ? (PoeMode)PoeType.Value : PoeMode.Default, true);

            context.SaveChanges();
        }

        #endregion
    }
}
