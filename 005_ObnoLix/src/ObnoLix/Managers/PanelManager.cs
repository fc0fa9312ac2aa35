/*
 * Smart panel version of the BasePanelManager hooks. It loads panels with their ports, blocks
 * hardware changes of scanner-attached panels in online mode, clears port LEDs and connections,
 * deletes patch cords and sends LED commands. It also enables a panel's disabled smart and contact
 * panel ports, and passes port updates to the port itself. Instance is the single shared object.
 */
using System;
using System.Linq;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.SiteLicenseService;
using ObnoLix.Managers;

namespace ObnoLix
{
    public class PanelManager : BasePanelManager
    {
        #region Singleton implementation

        private static PanelManager m_Instance = new PanelManager();
        public static PanelManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
        #endregion

        #region BasePanelManager Overriden
        protected override BasePanel GetPanel(int panelID, WebEntities context)
        {
            var panel = SmartPanel.GetPanel(panelID, context);

            if (panel == null)
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.Panel_NotExists, panelID));
            }

            // Materializing the port source query loads the panel's ports into the context before
            // the panel is returned.
            panel.Ports.CreateSourceQuery().ToList();

            return panel;
        }

        protected override void ValidatePanelProperties(BasePanel panelToUpdate, BasePanel attachedPanel)
        {
            // Only online mode with a scanner-attached panel is checked. In that case a change of
            // panel type, hardware type or architecture is refused until the panel is detached
            // from its scanner.
            if (LicensingManager.Instance.IsServerOnlineMode() && attachedPanel.ScannerPort != null)
            {
                if (attachedPanel.PanelType != panelToUpdate.PanelType ||
                    attachedPanel.HwType != panelToUpdate.HwType ||
                    attachedPanel.Architecture != panelToUpdate.Architecture)
                {
                    throw new InvalidOperationException(ExceptionsResources.Panel_UpdateFailed_DetachFromScanner);
                }
            }
        }

        protected override void ClearPanelPorts(BasePanel panel, WebEntities context)
        {
            foreach (SmartPanelPort panelPort in panel.Ports.OfType<SmartPanelPort>())
            {
                panelPort.LedStatus = false;
            }
            // The LED flags of the smart ports are saved before the connections of all ports are
            // detached.
            context.SaveChanges();
            PortConnectionManager.DetachAllConnections(panel.Ports, context);
        }

        protected override void RemovePatchCords(BasePanel panel, WebEntities context)
        {
            PortConnectionManager.DeletePanelPatchCords(panel.EquipID);
        }

        protected override void SetPortLed(int panelPortId, bool isLedOn, WebEntities context)
        {
            var port = context.Ports.OfType<SmartPanelPort>().Include("RackEquipment").FirstOrDefault(p => p.PortId == panelPortId);

            if (port == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, panelPortId));
            }

            // Asking for the state the LED already has throws, so no command is sent for it.
            if (port.LedStatus == isLedOn)
            {
                throw new ArgumentNullException("Cannot set panel port " + panelPortId + " led to " + (isLedOn ? "On" : "Off"));
            }

            port.SendLedCommand(isLedOn);
        }
        #endregion

        /// <summary>
        /// Enables the disabled ports of a panel
        /// </summary>
        internal void EnablePanelPorts(int panelId)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Each query is run to a list before the loop, so enablePanelPort works on loaded
                // ports rather than during the open query. Only ports with EnablePortUse false are
                // picked.
                foreach (SmartPanelPort port in context.Ports.OfType<SmartPanelPort>().Where(p => p.RackEquipment.EquipID == panelId && p.EnablePortUse == false).ToList())
                {
                    port.enablePanelPort();
                }
                foreach (ContactPanelPort port in context.Ports.OfType<ContactPanelPort>().Where(p => p.RackEquipment.EquipID == panelId && p.EnablePortUse == false).ToList())
                {
                    port.enablePanelPort();
                }
            }
        }

        internal SmartPanelPort UpdatePanelPort(SmartPanelPort panelPort)
        {
            return panelPort.Update();
        }
    }
}
