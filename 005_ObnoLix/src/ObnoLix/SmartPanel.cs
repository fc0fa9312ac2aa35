/*
 * Models a smart panel entity that holds up to 24 ports and supports patch cords. `AddPorts`
 * creates the panel's port rows, choosing the port class by hardware type and panel version. The
 * static helpers reset copper port channel state for a set of panels and fetch a panel with its
 * scanner port. Two instance methods turn LEDs off: one through `PanelManager` for a single lit
 * port, and one by clearing every lit port's flag in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using System.Web;

using System.ServiceModel;
using ObnoLix.Resources;

using PropertiesHelper;
using CommonServersLib;

namespace ObnoLix
{
    [DataContract(IsReference = true), Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "SmartPanel")]
    public class SmartPanel : BasePanel
    {
        #region Factory Method

        /// <summary>
        /// Create a new SmartPanel object.
        /// </summary>
        /// <param name="equipID">Initial value of the EquipID property.</param>
        /// <param name="equipType">Initial value of the EquipType property.</param>
        /// <param name="numOfPorts">Initial value of the NumOfPorts property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="panelType">Initial value of the PanelType property.</param>
        public static SmartPanel CreateSmartPanel(int equipID, int equipType, int numOfPorts, int hwType, int connectorType, int panelType)
        {
            // Sets only the listed properties; other panel fields, including `PanelVersion`, keep
            // their defaults.
            SmartPanel smartpanel = new SmartPanel();
            smartpanel.EquipID = equipID;
            smartpanel.EquipType = equipType;
            smartpanel.NumOfPorts = numOfPorts;
            smartpanel.HwType = hwType;
            smartpanel.ConnectorType = connectorType;
            smartpanel.PanelType = panelType;
            return smartpanel;
        }

        #endregion
        #region Members

        /// <summary>
        /// Fixed upper limit of 24 ports for this panel type.
        /// </summary>
        public override int MaxNumOfPorts
        {
            get { return 24; }
        }

        public override bool ManagedInSiteLicense
        {
            get { return true; }
        }

        /// <summary>
        /// Denotes if device supports patching up/down patch-cords.
        /// </summary>
        public override bool SupportsPatchCords
        {
            get { return true; }
        }

        #endregion Members

        #region Implemented Methods

        internal override void AddPorts(WebEntities context)
        {
            // The port number of ports that should be added
            int portNum = 1;

            // The count is recalculated before the loop, and ports are numbered from 1 upward. For
            // example, a count of 24 yields port numbers 1 through 24.
            NumOfPorts = CalculateNumOfPorts();
            for (int i = 0; i < NumOfPorts; ++i)
            {
                // Assuming here that Set Information is called, so we have all the valid information
                SmartPanelPort port = new CopperPort();

                // Fiber hardware always gets a `FiberPort`, whatever the panel version. Otherwise
                // a `G2Smart` version gets a `G2Port`, and anything else keeps the default
                // `CopperPort`.
                if (HwType == (byte)PanelHWType.FiberOptics)
                {
                    port = new FiberPort();
                    (port as FiberPort).IsConnected = false;
                    (port as FiberPort).EnablePortUse = true;
                }
                else if (this.PanelVersion.Value == (byte)ObnoLix.PanelVersion.G2Smart) // G2 Smart panel
                {
                    port = new G2Port();
                    (port as G2Port).IsConnected = false;
                    (port as G2Port).EnablePortUse = true;
                }
                // The post-increment gives this port the current number and advances the counter
                // for the next one.
                port.PortNum = portNum++;
                port.RackEquipment = this;
                port.Architecture = Architecture;
                port.ConnectorType = this.ConnectorType;
                // Only copper ports carry the channel-scan flag, and it starts enabled.
                if(port is CopperPort)
                    (port as CopperPort).EnableChannelScan = true;

                // Every new port starts with channel state `Undefined`.
                port.ChannelState = (int)OutletServerStatus.Undefined;
                // Saving inside the loop persists each port on its own, so a failure partway
                // leaves the earlier ports already stored.
                context.AddToPorts(port);
                context.SaveChanges();
            }
        }
        
        // We set the channel states also in PhyTest program
        internal static void ClearChannelStates(List<int> panelIds)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                // Selects copper ports whose panel id is in `panelIds`. Each one is marked
                // `Unused` with its scanner status cleared, and all changes are written with a
                // single save.
                var copperList = context.Ports.OfType<CopperPort>().Include("RackEquipment").Where(WebEntities.BuildContainsExpression<CopperPort, int>(p => p.RackEquipment.EquipID, panelIds));
                foreach (var copper in copperList)
                {
                    copper.ChannelState = (int)OutletServerStatus.Unused;
                    copper.ScannerStatus = null;
                }

                context.SaveChanges();
            }
        }

        internal static void ClearAttachedSwPorts(List<int> panelIds)
        {
        }

        /// <summary>
        /// Eagerly loads `ScannerPort`; returns null when no smart panel has the id.
        /// </summary>
        internal static SmartPanel GetPanel(int panelID, WebEntities context)
        {
            var panel = context.RackEquipment.OfType<SmartPanel>().Include("ScannerPort")
                .FirstOrDefault(p => p.EquipID == panelID);
            return panel;
        }

        internal void SetLedsToOff()
        {
            // Loads the port collection first, so the LED query runs against this panel's ports.
            if (!Ports.IsLoaded)
                Ports.Load();
            // Only the first lit port found is passed to `PanelManager`, so at most one port is
            // switched off per call.
            SmartPanelPort ledOnPort = Ports.OfType<SmartPanelPort>().FirstOrDefault(p => p.LedStatus == true);
            if (ledOnPort != null)
                PanelManager.Instance.SetPanelPortLed(ledOnPort.PortId, false);
        }

        internal void ClearPanelLeds()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                // Unlike `SetLedsToOff`, this works on the database rows in a new context. It
                // clears the flag on every lit port of this panel, marks each as changed, and
                // saves once; `PanelManager` is not called.
                List<SmartPanelPort> portsWithLedOn =
                    context.Ports.OfType<SmartPanelPort>().Include("RackEquipment").Where(p => p.LedStatus == true && p.RackEquipment.EquipID == this.EquipID).ToList();
                foreach (SmartPanelPort p in portsWithLedOn)
                {
                    p.LedStatus = false;
                    ChangeMonitor.Instance.SetChange(context, p, ChangeStatus.Update);
                }
                context.SaveChanges();
            }
        }
        #endregion
    }
}
