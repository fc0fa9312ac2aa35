using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Data;
using System.Data.Objects;

using CommonServersLib;
using ObnoLix.SiteLicenseService;

namespace ObnoLix.Managers
{
    /// <summary>
    /// Describes the general behavior of the panel managment.
    /// <remarks>Inherit from this class to derive concrete manager for various panels</remarks>
    /// </summary>
    public abstract class BasePanelManager
    {
        /// <summary>
        /// Returns panel current
        /// </summary>
        /// <param name="panelID">Panel ID</param>
        /// <param name="context">Database Entities</param>
        /// <returns>Panel fetched from database</returns>
        protected abstract BasePanel GetPanel(int panelID, WebEntities context);

        #region Virtual methods

        /// <summary>
        /// Allows inherited class to validate panel properties that need to be changed
        /// </summary>
        /// <param name="panelToUpdate">Panel with new data</param>
        /// <param name="attachedPanel">Panel with old data, before the changes</param>
        protected abstract void ValidatePanelProperties(BasePanel panelToUpdate, BasePanel attachedPanel);

        /// <summary>
        /// Allows inherited class to clear panel ports
        /// </summary>
        /// <param name="panel">Panel</param>
        /// <param name="context">Database context</param>
        protected abstract void ClearPanelPorts(BasePanel panel, WebEntities context);

        #endregion

        #region Internal permissions

        /// <summary>
        /// Update panel with data from <paramref name="panelToUpdate"/>
        /// </summary>
        /// <param name="panelToUpdate">Panel with changes</param>
        /// <param name="attachedPanel">Panel to apply changes for</param>
        /// <param name="context">Database Entity</param>
        /// <returns>Updated panel</returns>
        internal BasePanel UpdatePanel(BasePanel panelToUpdate, BasePanel attachedPanel, WebEntities context)
        {
            // The caller's panel is only used for its EquipID. The panel is fetched again through
            // this context, so validation and every later change act on the entity this context
            // tracks.
            attachedPanel = GetPanel(attachedPanel.EquipID, context);
            // Validation runs before any property is written, so a rejected change leaves the
            // fetched panel untouched.
            ValidatePanelProperties(panelToUpdate, attachedPanel);

            UpdatePanelProperties(panelToUpdate, attachedPanel, context);

            return attachedPanel;
        }

        /// <summary>
        /// Deletes Rack Equipment from database
        /// <remarks>If some ports are attached, ports will be unregistered also</remarks>
        /// </summary>
        /// <param name="panelID">ID of panel to delete</param>
        internal void DeletePanel(int panelID)
        {
            // Deletion runs in its own context, separate from any caller's context.
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                BasePanel panel = GetPanel(panelID, context);
                // work orders that may be deleted by another user
                List<WorkOrder> workOrderRemaining = new List<WorkOrder>();
                // A panel that is not found is not an error. The block is skipped and only the
                // final save below runs.
                if (panel != null)
                {
                    // unsubscribe all ports
                    ClearPanelPorts(panel, context);

                    // delete all patch cords connected with panel
                    RemovePatchCords(panel, context);
                    // delete all work orders associated with this equipment

                    workOrderRemaining =  WorkOrdersManager.Instance.DeleteWorkOrdersByRackEquipment(panel, context);

                    if (panel != null)
                    {
                        // The panel is recorded as updated and saved here. This commits the port
                        // clearing, cord removal and work order deletion before the scanner is
                        // detached and the ports are deleted.
                        ChangeMonitor.Instance.SetChange(context, panel, ChangeStatus.Update);
                        context.SaveChanges();
                    }
                    DetachFromScanner(context, panel);
                    panel.DeletePorts(context);
                }
                // The scanner detach and port deletion are committed by this save.
                try
                {
                    context.SaveChanges();
                }
                catch (OptimisticConcurrencyException)
                {
                   // If other users(work order automatic subscribe/unsubscribe) or manualy was deleted work order - refresh entity
                    foreach (var wo in workOrderRemaining)
                    {
                        // StoreWins overwrites the tracked values of each remaining work order
                        // with the database values, discarding local edits. The save is then
                        // retried once, and a second conflict propagates. With no panel, the list
                        // is empty and the retry only repeats the save.
                        context.Refresh(RefreshMode.StoreWins, wo);
                    }
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Attach panel to scanner port
        /// </summary>
        /// <param name="scannerPortID">Port to attach panel to</param>
        /// <param name="basePanelID">Panel being attached</param>
        /// <param name="createdUserId">User who attach the panel</param>
        /// <param name="assignedUserId">Attending User</param>
        /// <param name="details">Order details</param>
        /// <param name="isAttach">Is panel attached</param>
        /// <param name="isActive">Is panel working</param>
        /// <param name="isWorkOrder">Is action from work order</param>
        internal static void AttachBasePanelToScanner(int scannerPortID, int basePanelID, int createdUserId, int assignedUserId, string details,
                                            bool isAttach, bool isActive, bool isWorkOrder)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                // A missing port is rejected before the panel is looked up.
                ScannerPort scannerPort = ScannerPort.GetScannerPort(scannerPortID, context);
                if (scannerPort == null)
                    throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_NotExists, scannerPortID));

                // A missing panel is not an error. basePanel stays null, no attach or detach
                // happens, yet a work order is still created when isWorkOrder is set.
                BasePanel basePanel = context.RackEquipment.OfType<BasePanel>().FirstOrDefault(bp => bp.EquipID == basePanelID) as BasePanel;

                // Passive panels can never be attached or detached here. The type test is false
                // for null, so a missing panel gets past it.
                if (basePanel is PassivePanel)
                    throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_CannotAttachPassivePanel);

                // update panel status
                if (isAttach)
                {
                    if (basePanel != null)
                        scannerPort.AttachBasePanel(basePanelID, isWorkOrder, isActive, context);
                }
                else
                {
                    // The detach call depends on the panel subtype. Any other subtype leaves the
                    // port unchanged.
                    if (basePanel != null && basePanel is SmartPanel)
                        scannerPort.DisattachPanel(isWorkOrder, context);
                    else if (basePanel != null && basePanel is ContactPanel)
                        scannerPort.DisattachContactPanel(isWorkOrder, context);
                }
            }

            // The work order is written through a separate context, opened after the attach/detach
            // context has been disposed.
            if (isWorkOrder)
            {
                CreateWorkOrderScannerBasePanel(scannerPortID, createdUserId, assignedUserId, details, isAttach);
            }
        }

        /// <summary>
        /// Creates work order
        /// </summary>
        /// <param name="scannerPortID">Scanner port id</param>
        /// <param name="createdUserId">User id who creates the work order</param>
        /// <param name="assignedUserId">Assigned user id</param>
        /// <param name="details">Order details</param>
        /// <param name="isAttach">Is attached action</param>
        private static void CreateWorkOrderScannerBasePanel(int scannerPortID, int createdUserId, int assignedUserId, string details, bool isAttach)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                ScannerPortPanelWorkOrder order =
                    new ScannerPortPanelWorkOrder(scannerPortID, isAttach, createdUserId, assignedUserId, details, context);

                context.AddToWorkOrders(order);
                // The first save inserts the order so the change record is made for a stored
                // entity. The second save writes that change record.
                context.SaveChanges();

                order.SetChanges(context, ChangeStatus.Insert);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Activates or deactivate panel attached to scanner port
        /// </summary>
        /// <param name="scannerPortID">Port panel is attached to</param>
        /// <param name="isActive">Flag tells if panel should be activated</param>
        internal virtual void ActivatePanel(int scannerPortID, bool isActive)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                ScannerPort scannerPort = context.ScannerPorts.FirstOrDefault(s => s.ScannerPortID == scannerPortID);
                if (scannerPort == null)
                    throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_NotExists, scannerPortID));

                scannerPort.ActivatePanel(isActive);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Detach panel from scanner port
        /// </summary>
        /// <param name="context">Database Context</param>
        /// <param name="panel">Panel currently attached to scanner port</param>
        protected virtual void DetachFromScanner(WebEntities context, BasePanel panel)
        {
            // Panels without a scanner port are left as they are.
            if (panel.ScannerPort != null)           
                panel.ScannerPort.DisattachPanelFromScanner(false, context);
        }

        /// <summary>
        /// Sets led for base panel indicator by base panel Id.
        /// </summary>
        /// <param name="panelId">Base panel Id</param>
        internal void SetPanelLed(int panelId, bool isLedOn)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;

                BasePanel panel = GetPanel(panelId, context);

                if (panel.ScannerPort != null)
                {
                    ScannerPort scanPort = panel.ScannerPort;
                    // The scanner reference is loaded before Scanner is read, so the check below
                    // sees the stored scanner.
                    WebEntities.LoadReference(scanPort.ScannerReference);

                    if (scanPort.Scanner != null)
                    {
                        // The LED command is only queued for the scanner's EquipID. Nothing is
                        // saved to the database in this method.
                        PanelLedCommand command = new PanelLedCommand(scanPort.PortNum, (ScannerPortType)scanPort.Type, isLedOn);

                        ScannerManager.Instance.AddCommand(command, scanPort.Scanner.EquipID);
                    }
                }
            }
        }

        /// <summary>
        /// Sets led for base panel port indicator by panel port Id.
        /// </summary>
        /// <param name="panelPortId">Panel port Id</param>
        internal virtual void SetPanelPortLed(int panelPortId, bool isLedOn)
        {
            using (WebEntityWrapper entityWrapper = new WebEntityWrapper())
            {
                WebEntities context = entityWrapper.Context;
                // The base SetPortLed does nothing, so derived managers must override it to light
                // port LEDs.
                SetPortLed(panelPortId, isLedOn, context);
            }
        }
        #endregion

        #region Panel Updates

        protected virtual void UpdatePanelProperties(BasePanel panelToUpdate, BasePanel attachedPanel, WebEntities context)
        {
            if (panelToUpdate == null || attachedPanel == null)
                throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_NotExists, panelToUpdate.EquipID));

            // The version update runs before the license and architecture checks, so it is already
            // applied if one of them throws. The base implementation is empty.
            UpdatePanelVersion(panelToUpdate, attachedPanel, context);

            //update license data only if not in online mode
            if (!LicensingManager.Instance.IsServerOnlineMode())
            {
                //update site license panel count
                int panelIDInLicense = (attachedPanel.PanelIDInSiteLicense != null ? attachedPanel.PanelIDInSiteLicense.Value : 0);
                // A panel without a license ID passes 0. The service may change the ID through the
                // ref argument. panelToUpdate.Architecture must have a value, because Value is
                // read here.
                string error = GetLicenseErrorMsg(LicensingManager.Instance.UpdatePanelInSiteLicense(ref panelIDInLicense,
                     panelToUpdate.EquipID, panelToUpdate.PanelType, panelToUpdate.Architecture.Value, panelToUpdate.NumOfPorts));
                // Any result other than Ack stops the update before architecture, type or
                // connector changes are applied.
                if (!string.IsNullOrEmpty(error)) throw new InvalidOperationException(error);

                // The ID is written when it changed or was null. For example, null with a returned
                // 7 stores 7, and null with a returned 0 stores 0 instead of leaving null.
                if (attachedPanel.PanelIDInSiteLicense != panelIDInLicense || attachedPanel.PanelIDInSiteLicense == null)
                {
                    attachedPanel.PanelIDInSiteLicense = panelIDInLicense;
                }
            }

            // Architecture is handled before type because UpdatePanelType tests
            // attachedPanel.Architecture, which may already hold the new value at that point.
            UpdateArchitecture(panelToUpdate, attachedPanel, context);
            UpdatePanelType(panelToUpdate, attachedPanel);
            // Every port takes the panel's new connector type and is recorded as updated.
            if (attachedPanel.ConnectorType != panelToUpdate.ConnectorType)
            {
                foreach (BasePanelPort port in attachedPanel.Ports)
                {
                    if (attachedPanel.ConnectorType != panelToUpdate.ConnectorType)
                    {
                        port.ConnectorType = panelToUpdate.ConnectorType;
                    }
                    ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                }

                attachedPanel.ConnectorType = panelToUpdate.ConnectorType;
            }
            // An UpdateException is not rethrown. Duplicate change records are deleted instead,
            // and no second save is made here.
            try
            {
                context.SaveChanges();
            }
            catch (UpdateException)
            {
                ChangeMonitor.Instance.DeleteDuplicateChanges(context);
            }
            // PanelType and ModelNumber are assigned after the save, so only a later save of this
            // context stores them.
            attachedPanel.PanelType = panelToUpdate.PanelType;
            attachedPanel.ModelNumber = panelToUpdate.ModelNumber;
        }

        /// <summary>
        /// When Architecture is 0, a type change is refused while any back-side port is attached.
        /// </summary>
        internal virtual void UpdatePanelType(BasePanel panelToUpdate, BasePanel attachedPanel)
        {
            if (attachedPanel.PanelType != panelToUpdate.PanelType)
            {
                //ports must not be attached on the back side
                if (attachedPanel.Architecture == 0)
                {
                    attachedPanel.Ports.CreateSourceQuery().Include("Location").ToList(); //loads all port locations
                    if (attachedPanel.ArePortsAttached(BasePanelPort.Side.Back)) throw new
                        InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                }
            }
        }

        internal virtual void UpdateArchitecture(BasePanel panelToUpdate, BasePanel attachedPanel, WebEntities context)
        {
            // When leaving Architecture 1, the change is refused only if ports are attached on
            // both sides. When leaving any other value, including null, it is refused if a port
            // has a patch cord or the panel has a WorkOrderFF_PanelPanel work order.
            if (attachedPanel.Architecture != panelToUpdate.Architecture)
            {
                //ports must not be attached on both sides
                if (attachedPanel.Architecture == 1)
                {
                    attachedPanel.Ports.CreateSourceQuery().Include("Location").ToList(); //loads all port locations
                    if (attachedPanel.ArePortsAttached(BasePanelPort.Side.Front) && attachedPanel.ArePortsAttached(BasePanelPort.Side.Back))
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                }
                else
                {
                    attachedPanel.Ports.CreateSourceQuery().ToList(); //loads all ports
                    var conections = attachedPanel.Ports.FirstOrDefault(p => p.GetPatchCord(false) != null);
                    if (conections != null)
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DisconnectPatchCords);
                    if (WorkOrdersManager.Instance.GetWorkOrdersByRackEquipment(attachedPanel.EquipID, context).OfType<WorkOrderFF_PanelPanel>().Count() > 0)
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DisconnectPatchCords);
                }
                attachedPanel.Architecture = panelToUpdate.Architecture;
            }
        }

        internal virtual void UpdatePanelVersion(BasePanel panelToUpdate, BasePanel attachedPanel, WebEntities context)
        {
        }

        /// <summary>
        /// Ack maps to null, meaning no error. A channel limit gets its own message, and every
        /// other result gets the generic license error.
        /// </summary>
        internal string GetLicenseErrorMsg(LicenseResponseResult res)
        {
            if (res == LicenseResponseResult.Ack) return null;
            if (res == LicenseResponseResult.NAckChannelLimit)
                return PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_ChannelsLimit;
            return PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_LicenseError;
        }


        #region Virtual Helpers

        /// <summary>
        /// The base manager has no patch cords to remove. Derived managers override this.
        /// </summary>
        protected virtual void RemovePatchCords(BasePanel panel, WebEntities context)
        {
        }

        protected virtual void SetPortLed(int panelPortId, bool isLedOn, WebEntities context)
        {
        }
        #endregion

        #endregion
    }
}
