using System;
using System.Linq;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.SiteLicenseService;


namespace ObnoLix
{
    /// <summary>
    /// Потомок заказа наряда, имеет ссылки на 2 порта шкафа 
    /// и на порт свитча
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(InterSwitchPortWorkOrder))]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "SwitchPortWorkOrder")]
    [Serializable()]
    public class SwitchPortWorkOrder : WorkOrder
    {
        /// <summary>
        /// default ctor required for data contructs
        /// </summary>
        internal SwitchPortWorkOrder() : base() {}

        /// <summary>
        /// Инициализирует конструктор, содержащий данные 
        /// о связи порта свитча с портом шкафа
        /// </summary>
        /// <param name="portID">Порт шкафа</param>
        /// <param name="switchPortId">Порт свитча</param>
        /// <param name="isConnect">True если нужно подключить хомута</param>
        /// <param name="start">Дата начала выполнения заказа-наряда</param>
        /// <param name="end">Дата конца</param>
        /// <param name="createdUser">ID создателя заказа-наряда</param>
        /// <param name="assignedUser">ID ответственного за выполнения заказа-наряд</param>
        /// <param name="details">Комментарии</param>
        /// <param name="context">Контекст БД</param>
        internal SwitchPortWorkOrder(int portID, int switchPortId, bool isConnect, 
            DateTime start, DateTime end, 
            int createdUser, int assignedUser, string details, WebEntities context) :
            base(isConnect, createdUser, assignedUser, details, context)
        { //model-ctor
            // Validation happens before any property is set, so a missing switch port or panel
            // port aborts construction with nothing assigned.
            SwitchPort switchPort = SwitchPort.GetSwitchPort(switchPortId, context);
            if (switchPort == null)
            {
                throw new ArgumentNullException(string.
                   Format(ExceptionsResources.SwitchPort_NotExists, switchPortId));
            }
            // Only CopperPort rows are searched, so a panel port of any other type with this id is
            // reported as not existing. The Include loads Panel.ScannerPort.Scanner, which Create
            // reads.
            PanelPort panelPort = context.PanelPort
                .OfType<CopperPort>()
                .Include("Panel.ScannerPort.Scanner")
                .FirstOrDefault(p => p.PanelPortID == portID);
            if (panelPort == null)
            {
                throw new ArgumentNullException(string.
                   Format(ExceptionsResources.PanelPort_NotExists, portID));
            }
            StartDate = start;
            // DueDate is set only when Architecture equals 1, the case marked o-o. Otherwise the
            // end argument is ignored.
            if (panelPort.Architecture != null && panelPort.Architecture.Value == 1)
            {//o-o
                DueDate = end;
            }
            Create(panelPort, switchPort);
        }

        /// <summary>
        /// Создаёт заказ-наряд на связь порта шкафа с портом свитча
        /// </summary>
        /// <param name="panelPort">Порт шкафа</param>
        /// <param name="switchPort">Порт свитча</param>
        /// <param name="isConnect">True если нужно подключить хомут</param>
        /// <param name="start">Дата начала выполнения заказа-наряда</param>
        /// <param name="end">Дата конца</param>
        /// <param name="createdUser">ID создателя заказа-наряда</param>
        /// <param name="assignedUser">ID ответственного за выполнения заказа-наряд</param>
        /// <param name="details">Комментарии</param>
        /// <param name="context">Контекст БД</param>
        internal SwitchPortWorkOrder(PanelPort panelPort, SwitchPort switchPort, bool isConnect,
            DateTime start, DateTime end,
            int createdUser, int assignedUser, string details, WebEntities context) :
            base(isConnect, createdUser, assignedUser, details, context)
        { //model-ctor
            // This constructor does no lookup and no null check. The caller must pass non-null
            // ports, and panelPort.Panel should be loadable for Create.
            StartDate = start;
            if (panelPort.Architecture != null && panelPort.Architecture.Value == 1)
            {//o-o
                DueDate = end;
            }
            Create(panelPort, switchPort);
        }

        /// <summary>
        /// Создает новый заказ-наряд на связывание 2-х портов и сканера
        /// </summary>
        /// <param name="panelPort">Порт шкафа</param>
        /// <param name="switchPort">Порт свитча</param>
        private void Create(PanelPort panelPort, SwitchPort switchPort)
        {
            // This query is run only for its side effect. Materialising it attaches Panel with its
            // ScannerPort and Scanner to the context, so the panelPort.Panel navigation read below
            // is populated. The list itself is never used.
            var panels = panelPort.PanelReference.CreateSourceQuery()
                .Include("ScannerPort.Scanner")
                .ToList();

            // If the port has no Panel, Create sets nothing: no PPPort or CCPort, no SwitchPort,
            // and the status is left as the base constructor set it.
            if (panelPort.Panel != null)
            {
                // A PP panel puts the port into PPPort and any other panel type puts it into
                // CCPort, so at most one of the two is ever set. Later code picks PPPort first and
                // falls back to CCPort.
                if (panelPort.Panel.PanelType == (int)eChannelType.PP)
                {
                    if (panelPort.Architecture == (int)eArchitecture.CC)
                    {
                        throw new InvalidOperationException(ExceptionsResources.WO_SwitchPort_CrossConnectPP);
                    }
                    PPPort = panelPort;
                }
                else
                {
                    CCPort = panelPort;
                }

                // Only in online mode must the panel have a scanner port; without one the order
                // cannot be created. A scanner port with no Scanner leaves Scanner unset without
                // error. Offline mode skips the whole check.
                if (LicensingManager.Instance.IsServerOnlineMode())
                {
                    //если шкаф с сканером, то подключить всплывающий хомут сканера
                    if (panelPort.Panel.ScannerPort != null)
                    {
                        if (panelPort.Panel.ScannerPort.Scanner != null)
                        {
                            Scanner = panelPort.Panel.ScannerPort.Scanner;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(ExceptionsResources.WO_SwitchPort_CannotCreate);
                    }
                }
                SwitchPort = switchPort;
                // A CC-architecture order starts as Current. Every other architecture starts as
                // Prospective and waits for Execute to advance it.
                if (panelPort.Architecture == (int)eArchitecture.CC)
                    Status = (int)eWorkOrderStatus.Current;
                else
                    Status = (int)eWorkOrderStatus.Prospective;

            }            
        }

     
        /// <summary>
        /// Проверяем, можно ли обновлять этот заказ-наряд, если свитч на переключении
        /// и не подключен ни к какому шкафу.
        /// Если свитч свободен и можно подключить, то прверяем подключен ли
        /// каждый порт шкафа.
        /// </summary>
        /// <returns>true если можно обновлять, иначе - false</returns>
        internal override bool CanBeUpdated()
        {
            #region включить связанные сущности

            // Preloads the collections and references that the checks below read. A null EntityKey
            // means no reference exists, so no query is made.
            if (PPPortReference.EntityKey != null)
            {
                PPPortReference.CreateSourceQuery()
                    .Include("PPWorkOrders")
                    .Include("Outlet")
                    .ToList();
            }

            if (CCPortReference.EntityKey != null)
            {
                CCPortReference.CreateSourceQuery()
                    .Include("CCWorkOrders")
                    .Include("Outlet")
                    .ToList();            
            }

            if (SwitchPortReference.EntityKey != null)
            {
                SwitchPortReference.CreateSourceQuery()
                    .Include("WorkOrder")
                    .Include("PanelPort")
                    .ToList();
            }
                        
            #endregion

            //нельзя подключить, если свитч или порт шкафа уже подключены
            if (IsConnect == true)
            {
                // Connecting requires the switch port and every referenced panel port to be free.
                // Disconnecting requires all of them to be attached.
                if (SwitchPort.PanelPort != null)
                {
                    return false;
                }

                if (PPPort != null && PPPort.SwitchPort != null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.SwitchPort != null)
                {
                    return false;
                }                
            }
            else //для отключения свитч и порт шкафа должны быть подключены
            {
                if (SwitchPort.PanelPort == null)
                {
                    return false;
                }
                
                if (PPPort != null  &&  PPPort.SwitchPort == null)
                {
                    return false;
                }

                if (CCPort != null && CCPort.SwitchPort == null)
                {
                    return false;
                }                
            }

            // Another SwitchPortWorkOrder, including InterSwitchPortWorkOrder, that is Current,
            // Prospective or PastDue on the same port blocks the update. Done and Cancelled orders
            // do not block it. This order's own WoID is excluded so that rechecking an existing
            // order does not block itself.
            if (PPPort != null)
            {
                //нельзя связать, если на порту уже есть другой заказ-наряд на свитч
                if (PPPort.PPWorkOrders.FirstOrDefault(wo => wo.WoID != this.WoID 
                    && wo is SwitchPortWorkOrder && (wo.Status == (int)eWorkOrderStatus.Current ||
                    wo.Status == (int)eWorkOrderStatus.Prospective || wo.Status == (int)eWorkOrderStatus.PastDue))
                    != null)
                        return false;
            }

            if (CCPort != null)
            {
                if (CCPort.CCWorkOrders.FirstOrDefault(wo => wo.WoID != this.WoID
                    && wo is SwitchPortWorkOrder && (wo.Status == (int)eWorkOrderStatus.Current ||
                    wo.Status == (int)eWorkOrderStatus.Prospective || wo.Status == (int)eWorkOrderStatus.PastDue))
                    != null)
                    return false;
            }

            if (SwitchPort != null)
            {
                if (SwitchPort.WorkOrder.FirstOrDefault(wo => wo.WoID != this.WoID
                    && wo is SwitchPortWorkOrder && (wo.Status == (int)eWorkOrderStatus.Current ||
                    wo.Status == (int)eWorkOrderStatus.Prospective || wo.Status == (int)eWorkOrderStatus.PastDue))
                    != null)
                    return false;
            }

            return true;
        }

        #region Статусы
        /// <summary>
        /// Проверяем, отменилось ли выполнение заказа-наряда. Если заказч-наряд
        /// отменен, и в БД сканера и если заказ-наряд отменен и есть в бд, он не 
        /// потрачен, и не сохранен, то не выполнен
        /// </summary>
        /// <param name="cancelMixed">Для отмены всех потерянных заказов-нарядов
        /// неважно, что порт потрачен</param>
        internal override void MakeCancel(bool cancelMixed = false)
        {
            //если сервер в онлайн режиме
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;

                    CopperPort panelPort = null;

                    // PPPort is preferred over CCPort, matching how Create fills at most one of
                    // them.
                    if (PPPort != null) panelPort = PPPort as CopperPort;
                    else
                        if (CCPort != null) panelPort = (CCPort as CopperPort);


                    // Only a blinking LED is sent the off command. The LED state and status below
                    // are reset in both online and offline modes.
                    if (StatusInScanner == (int)eLedState.Blinking)
                    {
                        panelPort.SendLedCommand(false);
                    }
                }
            }
            StatusInScanner = (int)eLedState.LedsOff;
            Status = (int)eWorkOrderStatus.Cancelled;
            // A cancelled order carries no completion date.
            CompletionDate = null;
        }


        /// <summary>
        /// Проверяет на выполненность заказ-наряд для указанного порта свитча. Если
        /// заказ-наряд создан, ответственный таккже создал заказ-наряд, то
        /// заказ-наряд является выполненным
        /// </summary>
        /// <param name="switchPort">Порт свитча</param>
        internal static void FindToComplete(SwitchPort switchPort, bool isConnected)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                SwitchPortWorkOrder workOrder = null;
                // Local constants are inlined as literals, so the LINQ to Entities query compares
                // against fixed values.
                const int current = (int)eWorkOrderStatus.Current;
                const int prospective = (int)eWorkOrderStatus.Prospective;
                // Takes the first Prospective or Current order on this switch port whose IsConnect
                // matches. At most one order is completed per call, and it is saved in this
                // method's own context.
                workOrder = context.WorkOrder
                    .OfType<SwitchPortWorkOrder>()
                    .Include("PPPort")
                    .Include("CCPort")
                    .Include("SwitchPort")
                    .FirstOrDefault(wo => wo.SwitchPort.SwPortID == switchPort.SwPortID && (wo.Status == prospective || wo.Status == current)
                         && wo.IsConnect == isConnected);

                if (workOrder !=  null)
                {
                    // MakeDone does not persist anything itself. The changes are recorded with
                    // SetChanges and then saved here.
                    workOrder.MakeDone();
                    workOrder.SetChanges(context);                    
                    context.SaveChanges();
                }
            }            
        }

        /// <summary>
        /// Проверяет на выполненность заказ-наряд для указанного порта шкафа. Если
        /// заказ-наряд создан, ответственный таккже создал заказ-наряд, то
        /// заказ-наряд является выполненным
        /// </summary>
        /// <param name="panelPort">Порт шкафа</param>
        internal static void FindToComplete(PanelPort panelPort, bool isConnected)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                SwitchPortWorkOrder workOrder = null;
                const int current = (int)eWorkOrderStatus.Current;
                const int prospective = (int)eWorkOrderStatus.Prospective;

                // Create rejects a CC-architecture port on a PP panel, so an order never
                // references one. For such a port the order must be looked up through the
                // connected port. If nothing is connected, there is no order to complete.
                if (panelPort.Architecture == (int)eArchitecture.CC)
                {
                    if (panelPort.Panel.PanelType == (int)eChannelType.PP)
                    {
                        panelPort = panelPort.GetConnectedPort();
                        if (panelPort == null) return;
                    }
                }

                // The port may be referenced from either side, PPPort or CCPort, so both are
                // matched.
                workOrder = context.WorkOrder
                    .OfType<SwitchPortWorkOrder>()
                    .Include("PPPort")
                    .Include("CCPort")
                    .Include("SwitchPort")
                    .FirstOrDefault(wo => (wo.PPPort.PanelPortID == panelPort.PanelPortID || 
                        wo.CCPort.PanelPortID == panelPort.PanelPortID) &&
                            (wo.Status == prospective || wo.Status == current)
                         && wo.IsConnect == isConnected);

                if (workOrder != null)
                {
                    workOrder.MakeDone();
                    workOrder.SetChanges(context);
                    context.SaveChanges();
                }
            }            
        }

        /// <summary>
        /// Проверяем выполнение заказ-наряда. Если заказ-наряд выполнен в плане подключения
        /// и хомут у свитча подключен, то меняем статус заказ-наряда - ВЫПОЛНЕН. 
        /// </summary>
        /// <param name="isConnected">True, если нужно проверить выполнен ли запрос
        /// на подключение. В противном случае - издали</param>
        internal override void CheckToComplete(bool isConnected)
        {
            // PanelPortReference is loaded first so that the null check sees the stored link
            // rather than an unloaded reference.
            WebEntities.LoadReference(this.SwitchPort.PanelPortReference);
            if (this.SwitchPort.PanelPort != null)
            {
                Outlet attachedOutlet = this.SwitchPort.PanelPort.GetAttachedOutlet(false);

                // Only the connect case can complete an order here, and only after the outlet
                // reports AttachedSuccessfuly. Calls with isConnected false never change the
                // status.
                if (isConnected && attachedOutlet != null)
                {
                    if (attachedOutlet.ScannerStatus == (int)eEquipmentAttachingResult.AttachedSuccessfuly)
                        MakeDone();
                }
            }
        }


        /// <summary>
        /// Выполняет заказ-наряд
        /// Если заказ-наряд с выполненным дальнейшим - мы должны:
        /// 1. Сделать текущий линк-порт, свободным                         -
        /// 
        /// 2. Отметить, что заказ-наряд выполнен                           -
        /// </summary>
        internal override void MakeDone()
        {
            //загружаем порты шкафа
            if (PPPortReference.EntityKey != null)
            {
                 WebEntities.LoadReference(PPPortReference);                
            }

            if (CCPortReference.EntityKey != null)
            {
                WebEntities.LoadReference(CCPortReference);
            }

            PanelPort panelPort = null;

            bool isServerInOnlineMode = LicensingManager.Instance.
                IsServerOnlineMode();

            if (PPPort != null)
               panelPort = PPPort;
            else
                if (CCPort != null) panelPort = CCPort;

            // For OO architecture the port's LED is turned off before attaching or detaching, and
            // only in online mode.
            if (panelPort.Architecture == (int)eArchitecture.OO)
            {
                if (isServerInOnlineMode)
                {
                    panelPort.SendLedCommand(false);
                }
            }


            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                if (IsConnect == true)
                {
                    //если установили подключение
                    if (panelPort.Architecture == (int)eArchitecture.OO)
                    {                        
                       // Attaching or detaching in SwitchManager happens only for OO ports. For CC
                       // ports only scanning is toggled, and only in online mode.
                       SwitchManager.AttachPortToSwitch(panelPort as CopperPort, this.SwitchPort, context);                       
                    }

                    if (isServerInOnlineMode)
                    {
                        panelPort.EnableScanning();
                    }
                }
                else
                {
                    //производим дисатачмент от свитча
                    if (panelPort.Architecture == (int)eArchitecture.OO)
                    {
                       SwitchManager.DisattachPortFromSwitch(panelPort as CopperPort, context);
                    }

                    if (isServerInOnlineMode)
                    {
                        panelPort.DisableScanning();
                    }
                }
                // Done and a local-time CompletionDate are set for every architecture.
                Status = (int)eWorkOrderStatus.Done;
                CompletionDate = DateTime.Now;

                // Only OO orders reset the LED state and raise an alarm. A missing Scanner passes
                // a null equipment id.
                if (panelPort.Architecture == (int)eArchitecture.OO)
                {
                    StatusInScanner = (int)eLedState.LedsOff;
                    NotifyManager.Instance.RaiseWoAlarm(Scanner == null ? null as int? : Scanner.EquipID, this, context);
                }
            }
            
        }
        #endregion


        /// <summary>
        /// Создает заказ-наряд [SwitchPortWorkOrder]
        /// </summary>
        /// <param name="woID">Id WorkOrder</param>
        /// <param name="status">Статус заказ-наряда
        /// ВНИМАНИЕ!!!! - НЕ НАДО ВОЗВРАЩАТЬ ОБЪЕКТ ЭТОЙ ПУБЛИЧНОЙ ФУНКЦИИ В КЛИЕНТ</param>
        /// <param name="startDate">Дата начала выполнения заказ-наряда</param>
        public static SwitchPortWorkOrder CreateSwitchPortWorkOrder(int woID, int status, DateTime startDate)
        {
            // Uses the parameterless constructor, so no ports are set, no lookup or validation is
            // done, and the base constructor's logic is skipped.
            SwitchPortWorkOrder switchPortWorkOrder = new SwitchPortWorkOrder();
            switchPortWorkOrder.WoID = woID;
            switchPortWorkOrder.Status = status;
            switchPortWorkOrder.StartDate = startDate;
            return switchPortWorkOrder;
        }

    }


    /// <summary>
    /// Межпортовый миллнк
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable()]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "InterSwitchPortWorkOrder")]
    public class InterSwitchPortWorkOrder : SwitchPortWorkOrder, IExecutableWo
    {
        /// <summary>
        /// Ctor required for data contracts
        /// </summary>
        internal  InterSwitchPortWorkOrder() :base()
        {
        }

        /// <summary>
        /// Иниуиализирует конструктор, содержит данные о связи
        /// портов шкафа с портом свитча
        /// </summary>
        /// <param name="panelPort">Порт шкафа</param>
        /// <param name="switchPort">Порт свитча</param>
        /// <param name="isConnect">True, если это подключение, иначе - False</param>
        /// <param name="start">Дата начала выполнения заказа-наряда</param>
        /// <param name="end">Дата окончания выполнения заказа-наряда</param>
        /// <param name="createdUser">Создатель заказа-наряда</param>
        /// <param name="assignedUser">Исполнитель заказа-наряда</param>
        /// <param name="details">Детали заказа-наряда</param>
        /// <param name="context">Контекст БД</param>
        internal InterSwitchPortWorkOrder(PanelPort panelPort, SwitchPort switchPort, bool isConnect,
           DateTime start, DateTime end,
           int createdUser, int assignedUser, string details, WebEntities context) :
            base(panelPort, switchPort, isConnect, start, end, createdUser, assignedUser, details, context)
        { //model-ctor            
        }


        /// <summary>
        /// Добавляет заказ-наряд в очередь планировщика
        /// </summary>
        public void AddToScanner()
        {
            if (PPPortReference.EntityKey != null)
            {
                WebEntities.LoadReference(PPPortReference);
            }

            if (CCPortReference.EntityKey != null)
            {
                WebEntities.LoadReference(CCPortReference);
            }

            //если это порт шкафа на переключении
            if (PPPort != null)
            {
                // PPPort wins: once a PP port with OO architecture is handled, the method returns
                // so that CCPort is not also lit. Ports with CC architecture get no LED command at
                // all.
                if (PPPort.Architecture == (int)eArchitecture.OO)
                {                  
                    WebEntities.LoadReference(PPPort.PanelReference);
                    // All LEDs of the panel are turned off first, so only this port blinks.
                    PPPort.Panel.SetLedsToOff();                    
                    // StatusInScanner becomes Blinking only if the command succeeds. On failure
                    // the previous state is kept.
                    if (PPPort.SendLedCommand(true))
                    {
                        StatusInScanner = (int)eLedState.Blinking;
                    }
                    return;
                }                
            }

            //если это коммутационный порт на переключении
            if (CCPort != null)
            {
                if (CCPort.Architecture == (int)eArchitecture.OO)
                {
                    WebEntities.LoadReference(CCPort.PanelReference);
                    CCPort.Panel.SetLedsToOff();
                    if (CCPort.SendLedCommand(true))
                    {
                        StatusInScanner = (int)eLedState.Blinking;
                    }                
                }                
            }            
        }

        
        /// <summary>
        /// Выполняет логику заказа-наряда
        /// </summary>
        public void Execute(WebEntities context)
        {
            // Preloads Panel and Switch, which the status transitions below may read.
            if (PPPortReference.EntityKey != null)
            {
                PPPortReference.CreateSourceQuery()
                    .Include("Panel")
                    .FirstOrDefault();
            }

            if (CCPortReference.EntityKey != null)
            {
                CCPortReference.CreateSourceQuery()
                    .Include("Panel")
                    .FirstOrDefault();
            }

            if (SwitchPortReference.EntityKey != null)
            {
                SwitchPortReference.CreateSourceQuery()
                    .Include("Switch")
                    .FirstOrDefault();
            }

            // Each call advances at most one step, from Prospective to Current or from Current to
            // PastDue. Any other status is left unchanged.
            switch (Status)
            {
                case (int)eWorkOrderStatus.Prospective: 
                    MakeCurrent();                                       
                    break;

                case (int)eWorkOrderStatus.Current:
                    MakePastDue(context);
                    break;
            }
        }


        /// <summary>
        /// Делает заказ-наряд просроченным: гасит индикатор порта
        /// и сигнализирует о просрочке
        /// </summary>
        public void MakePastDue(WebEntities context)
        {
            //если сервер в автономном режиме - ничего не делаем, просто меняем статус
            if (LicensingManager.Instance.IsServerOnlineMode())
            {
                // The off command is sent only if the LED is blinking. PPPort is checked before
                // CCPort, and only OO ports are addressed.
                if (StatusInScanner == (int)eLedState.Blinking)
                {
                    if (PPPort != null && PPPort.Architecture == (int)eArchitecture.OO)
                    {
                        PPPort.SendLedCommand(false);
                    }
                    else
                        if (CCPort != null && CCPort.Architecture == (int)eArchitecture.OO)
                        {
                            CCPort.SendLedCommand(false);
                        }
                }
                Status = (int)eWorkOrderStatus.PastDue;
                StatusInScanner = (int)eLedState.LedsOff;

                if ((PPPort != null && PPPort.Architecture == (int)eArchitecture.OO) ||
                    (CCPort != null && CCPort.Architecture == (int)eArchitecture.OO))
                {//o-o
                    // ScannerReference is loaded before Scanner is read, because the alarm needs
                    // its equipment id.
                    WebEntities.LoadReference(ScannerReference);
                    NotifyManager.Instance.RaiseWoAlarm(Scanner == null ? null as int? : Scanner.EquipID, this, context);                    
                }
                return;
            }
            // In offline mode only the status changes. StatusInScanner keeps its value and no
            // alarm is raised.
            Status = (int)eWorkOrderStatus.PastDue;

        }

        /// <summary>
        /// Проверяет, можно ли выполнять заказ-наряд
        /// </summary>
        /// <returns>Всегда True</returns>
        public bool CanExecute()
        {
            // There is no precondition here. Execute itself ignores statuses other than
            // Prospective and Current.
            return true;
        }

        /// <summary>
        /// Создает заказ-наряд [InterSwitchPortWorkOrder]
        /// </summary>
        /// <param name="woID">Id WorkOrder</param>
        /// <param name="status">Статус заказ-наряда
        /// ВНИМАНИЕ!!!! - НЕ НАДО ВОЗВРАЩАТЬ ОБЪЕКТ ЭТОЙ ПУБЛИЧНОЙ ФУНКЦИИ В КЛИЕНТ</param>
        /// <param name="startDate">Дата начала выполнения заказ-наряда</param>
        public static InterSwitchPortWorkOrder CreateInterSwitchPortWorkOrder(int woID, int status, DateTime startDate)
        {
            // Same as CreateSwitchPortWorkOrder: no ports are set and no validation is done.
            InterSwitchPortWorkOrder interSwitchPortWorkOrder = new InterSwitchPortWorkOrder();
            interSwitchPortWorkOrder.WoID = woID;
            interSwitchPortWorkOrder.Status = status;
            interSwitchPortWorkOrder.StartDate = startDate;
            return interSwitchPortWorkOrder;
        }

    }
}
