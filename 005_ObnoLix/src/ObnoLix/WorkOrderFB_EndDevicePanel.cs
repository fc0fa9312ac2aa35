/*
 * Represents a work order that connects or disconnects a panel port and an end device port.
 * Construction checks the port types and the scanner reachable from the panel port. It then
 * requires the two ports to be already attached on the front side, binds their PortConnection and
 * marks the order current. Completion starts from FindToComplete, which may swap a smart patch
 * port for its patch cord end before delegating to the base search. CheckToComplete then completes
 * connect orders when the outlet reports device and switch or the panel's channel is online and
 * full, calling MakeDone and saving. MakeCancel resets scanner status and completion date and
 * records the update.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;
using ObnoLix;
namespace ObnoLix
{
	[Serializable,
	DataContract(IsReference=true)]
	[EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="WorkOrderFB_EndDevicePanel")]
	public class WorkOrderFB_EndDevicePanel : WorkOrder
	{
		/// <summary>
		/// Sets only the key, status and start date; PortConnection and Scanner are not assigned
		/// here.
		/// </summary>
		public static WorkOrderFB_EndDevicePanel CreateWorkOrderFB_EndDevicePanel(global::System.Int32 woID, global::System.Int32 status, global::System.DateTime startDate)
		{
			return new WorkOrderFB_EndDevicePanel
			{
				WoID = woID,
				Status = status,
				StartDate = startDate				
			};
		}

		#region Primitive Properties

        /// <summary>
        /// Finds which end of this order's port connection is the end device port, checking Port1
        /// before Port2.
        /// </summary>
        public RackEndDevicePort EndDevicePort
        {
            get 
            {
                // Any failure, including a connection that still cannot be resolved after loading
                // or one with no end device port at either end, surfaces as
                // NullReferenceException("DB ERROR").
                try
                {
                    if (PortConnection == null)
                    {
                        // Running the reference's source query with Port1 and Port2 included
                        // brings the connection and both ports into the same context, where
                        // relationship fix-up fills PortConnection before it is read below.
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    if(PortConnection.Port1 is RackEndDevicePort)
                    {
                        return PortConnection.Port1 as RackEndDevicePort;
                    }
                    else if (PortConnection.Port2 is RackEndDevicePort)
                    {
                        return PortConnection.Port2 as RackEndDevicePort;
                    }
                    else
                    {
                        // something for something unknown, but System will notify DB problem
                        throw new NullReferenceException("DB ERROR");
                    }
                }
                catch (Exception)
                {
                    // something for something unknown, but System will notify DB problem
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }

        /// <summary>
        /// Mirror of EndDevicePort for the panel side: returns whichever end of the connection is a
        /// BasePanelPort, Port1 first, with the same loading and "DB ERROR" behaviour.
        /// </summary>
        public BasePanelPort PanelPort
        {
            get 
            {
                try
                {
                    if (PortConnection == null)
                    {
                        PortConnectionReference.CreateSourceQuery().Include("Port1").Include("Port2").ToList();
                    }
                    if (PortConnection.Port1 is BasePanelPort)
                    {
                        return PortConnection.Port1 as BasePanelPort;
                    }
                    else if (PortConnection.Port2 is BasePanelPort)
                    {
                        return PortConnection.Port2 as BasePanelPort;
                    }
                    else
                    {
                        // something for something unknown, but System will notify DB problem
                        throw new NullReferenceException("DB ERROR");
                    }
                }
                catch (Exception)
                {
                    // something for something unknown, but System will notify DB problem
                    throw new NullReferenceException("DB ERROR");
                }
            }
        }
		#endregion

        internal WorkOrderFB_EndDevicePanel()
            : base() { }

        /// <summary>
        /// The base constructor receives the connect flag, users, details and context. StartDate is
        /// set before Create, which may throw and abort construction.
        /// </summary>
        internal WorkOrderFB_EndDevicePanel(BasePanelPort panelPort, RackEndDevicePort endDevicePort, bool isConnect,
            DateTime start, DateTime end, int createdUser, int assignedUser, string details, WebEntities context)
            : base(isConnect, createdUser, assignedUser, details, context, false)
        {
            StartDate = start;
            Create(panelPort, endDevicePort);
        }

        /// <summary>
        /// In server online mode, the panel port must lead to a scanner, first as an attached
        /// scanner and otherwise through its channel, or the order is refused. The scanner found is
        /// returned through the ref parameter, and assignScanner is passed to both lookups. Outside
        /// online mode no check runs and scanner keeps its incoming value.
        /// </summary>
        internal static void ValidateScannerConnection(BasePanelPort panelPort, RackEndDevicePort endDevicePort, ref Scanner scanner, bool assignScanner)
        {
            if (ObnoLix.SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                if (!panelPort.GetOrTestAttachedScanner(ref scanner, assignScanner) &&
                    !panelPort.GetOrTestConnectedScannerFromChannel(ref scanner, assignScanner))
                {
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_EndDevicePort_CannotCreate);
                }
            }
        }

        private void Create(BasePanelPort panelPort, RackEndDevicePort endDevicePort) 
        {
            // Loads the panel port's rack equipment first; when the port has none, no validation
            // runs and Scanner, PortConnection and status all stay unset.
            WebEntities.LoadReference(panelPort.RackEquipmentReference);
            if (panelPort.RackEquipment != null)
            {
                // A switch end device may not be tied to a smart panel port that is a PP panel
                // with Architecture 0, or one with Architecture 1.
                if ((endDevicePort is SwitchPort) && (panelPort is SmartPanelPort))
                {
                    if ((panelPort.Panel.PanelType == (byte)ScannerPortType.PP) && (panelPort.Architecture == 0))
                    {
                        // cross connect Endport and SmartPatch not allowed
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.WO_SwitchPort_CrossConnectPP);
                    }
                    if (panelPort.Architecture == 1)
                    {
                        // connection ArchitecturePassThroughConnected ModularPanelPort  <=> EndDevicePort not allowed
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.PortConnections_InvalidPortAttachment);
                    }
                }
                Scanner relatedScanner = null;
                // True asks the lookup to assign the scanner it finds, and the result becomes this
                // order's Scanner.
                ValidateScannerConnection(panelPort, endDevicePort, ref relatedScanner, true);
                // end validation
                Scanner = relatedScanner;

                // The end device port's front side must already be attached to exactly this panel
                // port; otherwise there is no connection to bind and a bare
                // InvalidOperationException is thrown.
                if (endDevicePort.GetAttachedPort(Port.Side.Front, false) != panelPort)
                {
                    throw new InvalidOperationException();
                }
                PortConnection = endDevicePort.GetPortConnection(Port.Side.Front, false);
                // The order becomes current only after the connection has been bound.
                SetStatus(WoStatus.Current);
            }
        }

        internal override bool CanBeUpdated(WebEntities context)
        {
            return this.CanUpdatePortToPortWorkOrder();            
        }

        internal override void MakeCancel(WebEntities context, bool cancelMixed = false)
        {
            // Cancelling clears the scanner-side status and any completion date, then records the
            // entity as updated in the context.
            this.StatusInScanner = 0;
            this.SetStatus(WoStatus.Cancelled);
            this.CompletionDate = null;
            this.SetChanges(context, ChangeStatus.Update);
        }

        /// <summary>
        /// Hides the base static method under the same name. It opens its own entity wrapper,
        /// disposed at the end, and restricts the base search to this work order type.
        /// </summary>
        static internal new void FindToComplete(Port port, bool isConnect, OutletStatus? status, bool discoveryTrigger, bool isPreloaded=false)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                if (port is SmartPanelPort)
                {
                    // For a smart panel port in cross-connect mode on a PP panel, the order is
                    // matched through the port at the other end of the connected patch cord. If no
                    // patch cord is connected, there is nothing to complete and the method
                    // returns.
                    if (((SmartPanelPort)port).Architecture == (byte)ConnectType.CrossConnect)
                    {
                        // WoFB EndDevice/PP in case WoLog connects PatchPanelPort on SmartPatch in crossConnect mode
                        // WoEDP must become completed when patchcord is connected to the EndDevicePort
                        // find a patch cord for further operations
                        if (((SmartPanelPort)port).SmartPanel.PanelType == (byte)ScannerPortType.PP)
                        {
                            port = ((SmartPanelPort)port).GetConnectedPatchCordPort(isPreloaded);
                            if (port == null)
                            {
                                return;
                            }
                        }
                    }
                }
                WorkOrder.FindToComplete(port, typeof(WorkOrderFB_EndDevicePanel), isConnect, status, discoveryTrigger);
            }
        }


        internal override void CheckToComplete(OutletStatus? status, WebEntities context, bool isNew)
        {
            bool completionTestResult = false;
            // Only connect orders complete here; disconnect orders and a null IsConnect return at
            // once.
            if ((IsConnect == null) || (!(bool)IsConnect))
            {
                return;
            }
            if (status != null)
            {
                // An outlet status of DeviceAndSwitch is enough on its own; any other status, or
                // none, falls through to the channel check.
                if (status.Value == OutletStatus.DeviceAndSwitch)
                {
                    completionTestResult = true;
                }
            }
            if (!completionTestResult)
            {
                // Reading PanelPort can throw NullReferenceException("DB ERROR") when the
                // connection cannot be resolved. The channel must exist, be online and be in the
                // FullChannel state to count as complete.
                Channel channel = ChannelManager.Instance.GetChannel(PanelPort.PortId, true, false);
                if ((channel != null) && channel.OnlineChannel && (channel.ChannelState == OutletServerStatus.FullChannel))
                {
                    completionTestResult = true;
                }
            }

            if (completionTestResult)
            {
                MakeDone(context, isNew);
                // Completion is saved at once, so a success here is written to the store inside
                // this call.
                context.SaveChanges();
            }
        }

        internal override void MakeDone(WebEntities context, bool isNew)
        {
            this.SetStatus(WoStatus.Done);
            this.StatusInScanner = 0;
            // CompletionDate uses local time, not UTC.
            this.CompletionDate = DateTime.Now;
            // New orders are not passed to SetChanges; only existing ones are recorded as updated.
            if (!isNew)
            {
                this.SetChanges(context, ChangeStatus.Update);
            }
        }
    }
}
