/*
 * Handles contact panels for the shared panel-management base through a single eager instance. It
 * loads a panel together with its scanner port and ports. It rejects updates that change the panel
 * version or hardware type, and in online licensing mode it rejects type or architecture changes
 * for panels still attached to a scanner port. Clearing a panel resets each port's attached
 * equipment, reservation and LED before detaching all connections. A LED request is refused when
 * the port already shows that state.
 */
using System;
using System.Data.Linq;
using System.Linq;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.SiteLicenseService;
using ObnoLix.Managers;
namespace ObnoLix
{
    public class ContactPanelManager : BasePanelManager
    {
        #region Singleton implementation

        private static ContactPanelManager m_Instance = new ContactPanelManager();
        public static ContactPanelManager Instance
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
            var panel = context.RackEquipment.OfType<ContactPanel>().Include("ScannerPort").FirstOrDefault(p => p.EquipID == panelID);

            if (panel == null)
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.Panel_NotExists, panelID));
            }

            // Runs the query over the panel's ports so they are loaded into the context before the
            // panel goes back to callers that walk Ports.
            panel.Ports.CreateSourceQuery().ToList();

            return panel;

        }

        internal override void UpdatePanelVersion(BasePanel panelToUpdate, BasePanel attachedPanel, WebEntities context)
        {
            if (attachedPanel.PanelVersion != panelToUpdate.PanelVersion)
            {
                throw new InvalidOperationException(ExceptionsResources.Panel_UpdateFailed_CannotChangePanelVersion);
            }
        }

        protected override void ValidatePanelProperties(BasePanel panelToUpdate, BasePanel attachedPanel)
        {
            if (attachedPanel.HwType != panelToUpdate.HwType)
            {
                throw new InvalidOperationException(ExceptionsResources.Panel_UpdateFailed_CannotChangeHwType);
            }

            // This check covers only panels wired to a scanner port while the server is in online
            // mode; on an offline server, or for an unattached panel, type and architecture may
            // change.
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
            foreach (ContactPanelPort contactPanelPort in panel.Ports)
            {
                var port = contactPanelPort.AttachedTermEquipment(false) as Port;
                if (port != null)
                {
                    port.ClearMacIpOld();
                }

                // If the port is reserved - unreserve it
                if (contactPanelPort != null && contactPanelPort.IsConnected == true)
                {
                    context.PanelPortUpdatePortUse(contactPanelPort.PortId, contactPanelPort.EnablePortUse, false);
                }
                contactPanelPort.LedStatus = false;
            }
            // Saving here commits the MAC/IP, reservation and LED changes before the connection
            // detach runs over the same ports.
            context.SaveChanges();
            PortConnectionManager.DetachAllConnections(panel.Ports, context);
        }

        protected override void SetPortLed(int contactPanelPortId, bool isLedOn, WebEntities context)
        {
            var port = context.Ports.OfType<ContactPanelPort>().FirstOrDefault(cp => cp.PortId == contactPanelPortId);

            if (port == null)
            {
                throw new ArgumentNullException(string.Format(ExceptionsResources.Port_NotExists, contactPanelPortId));
            }

            // A request for the state the LED already has throws. For example, port 7 already on
            // with isLedOn true gives the message Cannot set panel port 7 led to On.
            if (port.LedStatus == isLedOn)
            {
                throw new ArgumentNullException("Cannot set panel port " + contactPanelPortId + " led to " + (isLedOn ? "On" : "Off"));
            }

            port.SendLedCommand(isLedOn, false);
        }
        #endregion
    }
}
