/*
 * Represents a work order that connects a server port to a passive panel port, or disconnects it.
 * The constructor checks that the passive port's panel has a scanner when the server is in online
 * mode, then records both ports and sets the order to Active. CanBeUpdated compares the ports'
 * current link state with IsConnect and rejects the update if another open order of this type uses
 * either port. Completion, found either by FindToComplete or by CheckToComplete, goes through
 * MakeDone, which attaches or detaches the ports, marks the order Complete and raises an alarm.
 * Execute moves the order forward one status per call.
 */
using System;
using System.Linq;


using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.Resources;
namespace ObnoLix
{
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "PassiveServerWorkOrder")]
    [Serializable()]
    public class PassiveServerWorkOrder : WorkOrder, IExecutableWo
    {
        #region Constructors
        internal PassiveServerWorkOrder()
        {

        }

        /// <summary>
        /// The base constructor stores the connect flag, users, details and context. Dates are set
        /// before Create, which can throw.
        /// </summary>
        internal PassiveServerWorkOrder(PassivePort passivePort, ServerPort serverPort, bool isConnect, DateTime start, DateTime end, int createdUser, int assignedUser,string details,WebEntities context) : 
            base(isConnect, createdUser, assignedUser, details,context)
        {
            this.StartDate = start;
            this.DueDate = end;
            this.Create(passivePort, serverPort);
        }

        #endregion

        #region Create/Update/Delete methods

        /// <summary>
        /// Scanner is cleared first so a leftover value cannot satisfy the check below. In offline
        /// mode the check is skipped and Scanner stays null.
        /// </summary>
        private void Create(PassivePort passivePort, ServerPort serverPort)
        {
            Scanner = null;

            if (SiteLicenseService.LicensingManager.Instance.IsServerOnlineMode())
            {
                this.WebEntities.LoadReference(passivePort.PanelPortReference);
                if (passivePort.PanelPort != null)
                {
                    // The query result is discarded. Running it loads the panel, its scanner port
                    // and the scanner into the context, which fills the navigation properties read
                    // on the next line.
                    passivePort.PanelPort.PanelReference.CreateSourceQuery().Include("ScannerPort.Scanner").FirstOrDefault();
                    if (passivePort.PanelPort.Panel.ScannerPort != null && passivePort.PanelPort.Panel.ScannerPort.Scanner != null)
                    {
                        Scanner = passivePort.PanelPort.Panel.ScannerPort.Scanner;
                    }
                }

                if (Scanner == null)
                {
                    // Online mode requires the passive port's panel to have a scanner port that
                    // has a scanner.
                    throw new InvalidOperationException(ExceptionsResources.WO_PassiveServer_CannotCreate);
                }
            }
            this.ServerPort = serverPort;
            this.PassivePort = passivePort;
            
            this.Status = Status_Active;
        }

        /// <summary>
        /// Both ports are loaded with their work orders and their cross links before any checks. A
        /// connect order needs both ports to be free. A disconnect order needs both ports to be
        /// linked, though not necessarily to each other.
        /// </summary>
        internal override bool CanBeUpdated()
        {
            PassivePortReference.CreateSourceQuery().Include("WorkOrder").Include("ServerPort").ToList();
            ServerPortReference.CreateSourceQuery().Include("WorkOrder").Include("PassivePort").ToList();


             if (IsConnect == true)
            {
                if (PassivePort.ServerPort != null || ServerPort.PassivePort != null)
                    return false;
            }
            else
            {
                if(this.PassivePort.ServerPort == null || this.ServerPort.PassivePort == null)
                return false;
            }

            // This order is excluded by WoID. For example, a different PassiveServerWorkOrder in
            // PastDue on the same passive port makes this method return false.
            WorkOrder pportWO = this.PassivePort.WorkOrder.FirstOrDefault(wo => wo.WoID != this.WoID && wo is PassiveServerWorkOrder && (wo.Status == Status_Active || wo.Status == Status_Current || wo.Status == Status_PastDue));
            if (pportWO != null) return false;
            WorkOrder sportWO = this.ServerPort.WorkOrder.FirstOrDefault(wo => wo.WoID != this.WoID && wo is PassiveServerWorkOrder && (wo.Status == Status_Active || wo.Status == Status_Current || wo.Status == Status_PastDue));
            if (sportWO != null) return false;

            return true;
        }

        /// <summary>
        /// cancelMixed is not used. The scanner status is reset to Passive and the completion date
        /// is cleared.
        /// </summary>
        internal override void MakeCancel(bool cancelMixed = false)
        {
            StatusInScanner = (int)Scanner.Status.Passive;
            this.Status = Status_Cancelled;
            CompletionDate = null;
        }

        /// <summary>
        /// Uses its own context and saves immediately. It matches only Active or Current orders on
        /// this passive port with the same IsConnect value, so PastDue orders are never completed
        /// here. When several orders match, only the first is completed.
        /// </summary>
        internal static void FindToComplete(PassivePort passivePanelPort,bool isConnected)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities ctx = wrapper.Context;
                PassiveServerWorkOrder workOrder = null;
                int current = WorkOrder.Status_Current;
                int prospective = WorkOrder.Status_Active;

                workOrder = ctx.WorkOrder.OfType<PassiveServerWorkOrder>().Include("PassivePort").Include("ServerPort").FirstOrDefault(
                (wo => wo.PassivePort.Id == passivePanelPort.Id && (wo.Status == prospective || wo.Status == current) && wo.IsConnect == isConnected));


                if (workOrder != null)
                {
                    workOrder.MakeDone();
                    workOrder.SetChanges(ctx);
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The order completes only when isConnected is true and the server port's current passive
        /// port reports BackLightReflection. Changes are not saved here.
        /// </summary>
        internal override void CheckToComplete(bool isConnected)
        {
            WebEntities.LoadReference(ServerPort.PassivePortReference);

            if(ServerPort.PassivePort != null)
            if (isConnected && ServerPort.PassivePort != null)
            {
                if(ServerPort.PassivePort.ScannerStatus == (int)Scanner.Status.BackLightReflection)
                {
                    MakeDone();
                }
            }
        }

        /// <summary>
        /// A reference is loaded only when it has an entity key, so an unset reference is left
        /// alone.
        /// </summary>
        internal override void MakeDone()
        {
            if (this.PassivePortReference.EntityKey != null)
                WebEntities.LoadReference(this.PassivePortReference);
            if (this.ServerPortReference.EntityKey != null)
                WebEntities.LoadReference(this.ServerPortReference);
            using (var wrapper = new WebEntityWrapper())
                {
            WebEntities ctx = wrapper.Context;
        
                    if (IsConnect == true)
                    {
                        ServerManager.AttachServerPortToPassivePanel(ServerPort, PassivePort, ctx);
                    }
                    else
                    {
                        // Disconnecting needs only the server port.
                        ServerManager.DisattachServerPortFromPassivePanel(ServerPort, ctx);
                    }
                    
                    this.Status = Status_Complete;
                    this.CompletionDate = DateTime.Now;
                    // The scanner id is parsed from the first key value of the scanner reference,
                    // so a key value of 42 gives 42. It is null when no scanner is set.
                    NotifyManager.Instance.RaiseWoAlarm(this.ScannerReference.EntityKey != null ? (int?)int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString()) : null, this, ctx);
                }
        }

        public void AddToScanner()
        {
        }

        #endregion


        #region IExecutableWo Members




        /// <summary>
        /// Each call advances at most one step: Active becomes Current, and Current becomes
        /// PastDue. Other statuses are left unchanged.
        /// </summary>
        public void Execute(WebEntities context)
        {
            switch (Status)
            {
                case Status_Active:
                    MakeCurrent();
                    break;
                case Status_Current:
                    MakePastDue(context);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// The server and the passive panel are loaded before the alarm is raised, so both are
        /// available to it.
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            if (this.ServerPortReference.EntityKey != null)
                this.ServerPortReference.CreateSourceQuery().Include("Server").FirstOrDefault();
            if (this.PassivePortReference.EntityKey != null)
                this.PassivePortReference.CreateSourceQuery().Include("PassivePanel").FirstOrDefault();
            this.Status = Status_PastDue;
            NotifyManager.Instance.RaiseWoAlarm(this.ScannerReference.EntityKey != null ? (int?)int.Parse(ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString()) : null, this, context);
        }

        public bool CanExecute()
        {
            return false;
        }

        /// <summary>
        /// Sets only the key, the status and the start date. Create is not called, so no ports or
        /// scanner are assigned and the scanner check does not run.
        /// </summary>
        public static global::ObnoLix.PassiveServerWorkOrder CreatePassiveServerWorkOrder(int woID, int status, global::System.DateTime startDate)
        {
            PassiveServerWorkOrder passiveServerWorkOrder = new PassiveServerWorkOrder();
            passiveServerWorkOrder.WoID = woID;
            passiveServerWorkOrder.Status = status;
            passiveServerWorkOrder.StartDate = startDate;
            return passiveServerWorkOrder;
        }
        #endregion

    }
}
