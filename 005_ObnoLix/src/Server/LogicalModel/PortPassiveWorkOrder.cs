/*
 * Models a work order that connects or disconnects a panel port, from either a PP or a CC panel,
 * with a passive port. The constructor hands the shared fields to WorkOrder, then Create loads
 * both panels, chooses PPPort or CCPort by panel type, requires a scanner in online mode and marks
 * the order Open. CanBeUpdated checks that the current link state fits the intended action and
 * that no other active passive-port order touches the same ports. FindToComplete and
 * CheckToComplete close orders from scanner readings. In offline mode FindToComplete closes a
 * matching connect order without a reading.
 */
using System;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Data.Objects;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.ExceptionHandling;
using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using PropertiesHelper.Resources.ServiceMessages;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "PortPassiveWorkOrder")]
    [DataContract(IsReference = true)]
    [Serializable()]
    public class PortPassiveWorkOrder : WorkOrder
    {
        #region Factory Method

        /// <summary>
        /// Sets only the required scalars; ports and scanner are left unset.
        /// </summary>
        public static PortPassiveWorkOrder CreatePortPassiveWorkOrder(int woID, int status, DateTime startDate)
        {
            return new PortPassiveWorkOrder
            {
                WoID = woID,
                Status = status,
                StartDate = startDate
            };
        }

        #endregion

        #region Primitive factory method

        internal PortPassiveWorkOrder()
        {
        }

        #endregion

        internal PortPassiveWorkOrder(PanelPort panelPort,
                                                            PassivePort passivePort,
                                                            bool isConnect,
                                                            int createdUser, 
                                                            int assignedUser,
                                                            String details,
                                                            WebEntities context) : base(isConnect, createdUser, assignedUser, details, context)
        {
                // The base constructor runs first; Create then throws InvalidOperationException
                // when a panel or the required scanner is missing.
                Create(panelPort, passivePort);
        }

        private void Create(PanelPort panelPort, PassivePort passivePort)
        {
            // Load all objects from database
            WebEntities.LoadReference(panelPort.PanelReference);
            // Loading both references lets the null check below see the stored panels.
            WebEntities.LoadReference(passivePort.PassivePanelReference);

            if (panelPort.Panel == null || passivePort.PassivePanel == null)
            {
                throw new InvalidOperationException(ExceptionsResources.WO_PassivePort_CannotCreate);
            }

            // Set corresponding panel's port
            if (panelPort.Panel.PanelType == (int)DialogResources.PanelType.PP)
            {
                // A PP panel fills PPPort, and any other panel type fills CCPort.
                PPPort = panelPort;
            }
            else
            {
                if (panelPort.Architecture == 0)
                {
                    // A non-PP panel port with Architecture 0 cannot take part in the order.
                    throw new InvalidOperationException(ExceptionsResources.WO_PassivePort_CrossConnectCC);
                }
                CCPort = panelPort;
            }

            // Load scanner
            Scanner = null;
            // A scanner is required only in online mode; offline, Scanner stays null.
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                WebEntities.LoadReference(panelPort.Panel.ScannerPortReference);
                if (panelPort.Panel.ScannerPort != null)
                {
                    WebEntities.LoadReference(panelPort.Panel.ScannerPort.ScannerReference);
                    if (panelPort.Panel.ScannerPort.Scanner != null)
                    {
                        Scanner = panelPort.Panel.ScannerPort.Scanner;
                    }
                }
                if (Scanner == null)
                {
                    // Online mode without a scanner reachable through the panel's scanner port
                    // rejects the order.
                    throw new InvalidOperationException(ExceptionsResources.WO_PassivePort_CannotCreate);
                }
            }

            // Set passive port
            PassivePort = passivePort;

            StartDate = DateTime.Now;
            Status = (int)DialogResources.WorkOrders.Open;
        }

        /// <summary>
        /// Returns false at the first conflict and true only when every check passes.
        /// </summary>
        internal override bool CanBeUpdated()
        {
            if (PPPortReference.EntityKey != null)
            {
                // The results are discarded; running the queries brings the related ports and work
                // orders into the context so the checks below can read them.
                var ports = PPPortReference.CreateSourceQuery().Include("PPWorkOrders").Include("PassivePort").ToList();
            }
            if (CCPortReference.EntityKey != null)
            {
                var ports = CCPortReference.CreateSourceQuery().Include("CCWorkOrders").Include("PassivePort").ToList();
            }
            if (PassivePortReference != null)
            {
                var ports = PassivePortReference.CreateSourceQuery().Include("WorkOrders").Include("PanelPort").ToList();
            }

            // Connect

            if (IsConnect == true)
            {
                // Connecting requires the passive port and the chosen panel port to be unlinked.
                if (PassivePort.PanelPort != null)
                {
                    return false;
                }

                if (PPPort!=null && PPPort.PassivePort != null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.PassivePort != null)
                {
                    return false;
                }

            }
            else
            {
                // Disconnecting requires the link to exist on both sides.
                if (PassivePort.PanelPort == null)
                {
                    return false;
                }

                if (PPPort != null && PPPort.PassivePort == null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.PassivePort == null)
                {
                    return false;
                }
            }

            if (PPPort != null)
            {
                // Any other passive-port order on the same PP port in Open, Unfinished or PastDue
                // status blocks this one; the order itself is excluded by WoID, and closed or
                // cancelled orders are ignored.
                if (PPPort.PPWorkOrders.FirstOrDefault(wo => (wo.WoID != WoID
                    && wo is PortPassiveWorkOrder
                    && (wo.Status == (int)DialogResources.WorkOrders.Open 
                        || wo.Status == (int)DialogResources.WorkOrders.Unfinished 
                        || wo.Status == (int)DialogResources.WorkOrders.PastDue))) != null)
                {
                    return false;
                }

            }


            if (CCPort != null)
            {
                if (CCPort.CCWorkOrders.FirstOrDefault(wo => (wo.WoID != WoID
                    && wo is PortPassiveWorkOrder
                    && (wo.Status == (int)DialogResources.WorkOrders.Open 
                        || wo.Status == (int)DialogResources.WorkOrders.Unfinished 
                        || wo.Status == (int)DialogResources.WorkOrders.PastDue))) != null)
                {
                    return false;
                }

            }

            // The same rule applies to the passive port's own orders.
            if (PassivePort.WorkOrders.FirstOrDefault(wo => (wo.WoID != WoID
                && wo is PortPassiveWorkOrder
                && (wo.Status == (int)DialogResources.WorkOrders.Open 
                    || wo.Status == (int)DialogResources.WorkOrders.Unfinished 
                    || wo.Status == (int)DialogResources.WorkOrders.PastDue))) != null)
            {
                return false;
            }

            return true;
        }

        internal override void MakeDone()
        {
            Status = (int)DialogResources.WorkOrders.Closed;
            // Records the close time; MakeCancel clears it instead.
            CompletionDate = DateTime.Now;
        }

        /// <summary>
        /// cancelMixed has no effect here.
        /// </summary>
        internal override void MakeCancel(Boolean cancelMixed=false)
        {
            Status = (int)DialogResources.WorkOrders.Cancel;
            CompletionDate = null;
        }

        /// <summary>
        /// Opens its own context through WebEntityWrapper and closes the first connect order found
        /// on the port in Open or Unfinished status, if the reading allows.
        /// </summary>
        internal static void FindToComplete(PanelPort panelPort, OutletStatus? status)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;
                PortPassiveWorkOrder wo = null;
                Boolean complete = false;
                int current = (int)DialogResources.WorkOrders.Open,
                    prospective = (int)DialogResources.WorkOrders.Unfinished;

                // The panel type decides whether orders are matched through PPPort or CCPort.
                panelPort.PanelReference.Load();
                if (panelPort.Panel.PanelType == (int)DialogResources.PanelType.PP)
                {
                    wo =
                        context.WorkOrder.OfType<PortPassiveWorkOrder>().Include("PPPort")
                            .FirstOrDefault(
                                o =>
                                o.PPPort.PanelPortID == panelPort.PanelPortID &&
                                (o.Status == prospective || o.Status == current) && o.IsConnect == true);
                }
                else
                {
                    wo =
                        context.WorkOrder.OfType<PortPassiveWorkOrder>().Include("CCPort")
                            .FirstOrDefault(
                                o =>
                                o.CCPort.PanelPortID == panelPort.PanelPortID &&
                                (o.Status == prospective || o.Status == current) && o.IsConnect == true);
                }

                if (wo != null)
                {
                    // In online mode only an Outlet or DeviceAndSwitch reading completes the
                    // order, and a null status never does.
                    if (LicensingManager.Instance.IsServerOnlineMode() && status != null &&
                        (status == OutletStatus.Outlet || status == OutletStatus.DeviceAndSwitch))
                    {
                        complete = true;
                    }

                    if (wo.IsConnect == true)
                    {
                        // For example, offline mode closes the order whatever the status, while
                        // online mode with an Open reading leaves it untouched.
                        if (complete || !LicensingManager.Instance.IsServerOnlineMode())
                        {
                            wo.MakeDone();
                            // Changes are saved within the wrapper's context before it is
                            // disposed.
                            wo.SetChanges(context);
                            context.SaveChanges();
                        }
                    }

                    
                }
            }
            
        }

        /// <summary>
        /// A connect order completes on an Outlet or DeviceAndSwitch reading and a disconnect order
        /// on any other reading, including a null ScannerStatus; nothing happens when PassivePort
        /// is null, and no changes are saved here.
        /// </summary>
        internal override void CheckToComplete(Boolean isConnected)
        {
            if ((isConnected && PassivePort != null
                && (PassivePort.ScannerStatus == (int)OutletStatus.Outlet || PassivePort.ScannerStatus == (int)OutletStatus.DeviceAndSwitch))
                || (!isConnected && PassivePort != null
                    && PassivePort.ScannerStatus != (int)OutletStatus.Outlet && PassivePort.ScannerStatus != (int)OutletStatus.DeviceAndSwitch))
            {
                MakeDone();
            }
        }

    }
}
