namespace PropertiesHelper.Resources.Alarms {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AlarmsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AlarmsResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PropertiesHelper.Resources.Alarms.AlarmsResources", typeof(AlarmsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Adding user to Active Directory failed..
        /// </summary>
        public static string Aarm_ADAddUserFailure {
            get {
                return ResourceManager.GetString("Aarm_ADAddUserFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Removal of user from Active Directory failed..
        /// </summary>
        public static string Aarm_ADRemoveUserFailure {
            get {
                return ResourceManager.GetString("Aarm_ADRemoveUserFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Updating a user in Active Directory failed..
        /// </summary>
        public static string Aarm_ADUpdateUserFailure {
            get {
                return ResourceManager.GetString("Aarm_ADUpdateUserFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot connect to AD server..
        /// </summary>
        public static string Alarm_ADCannotConnectToAD {
            get {
                return ResourceManager.GetString("Alarm_ADCannotConnectToAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AD group not found..
        /// </summary>
        public static string Alarm_ADGroupNotFound {
            get {
                return ResourceManager.GetString("Alarm_ADGroupNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronization with Active Directory failed..
        /// </summary>
        public static string Alarm_ADSyncFailed {
            get {
                return ResourceManager.GetString("Alarm_ADSyncFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Backup failed..
        /// </summary>
        public static string Alarm_BackupFailed {
            get {
                return ResourceManager.GetString("Alarm_BackupFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cable connected to [Module ID]..
        /// </summary>
        public static string Alarm_CableConnectedToModule {
            get {
                return ResourceManager.GetString("Alarm_CableConnectedToModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cable disconnected from [Module ID]..
        /// </summary>
        public static string Alarm_CableDisconnectedFromModule {
            get {
                return ResourceManager.GetString("Alarm_CableDisconnectedFromModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IC powered up in network detected..
        /// </summary>
        public static string Alarm_CopperIcPcConnected {
            get {
                return ResourceManager.GetString("Alarm_CopperIcPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IC itself powered down or disconnected from network..
        /// </summary>
        public static string Alarm_CopperIcPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_CopperIcPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Designated copper computer is connected..
        /// </summary>
        public static string Alarm_CopperPcConnected {
            get {
                return ResourceManager.GetString("Alarm_CopperPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Designated copper computer is disconnected..
        /// </summary>
        public static string Alarm_CopperPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_CopperPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copper Panel [Display ID] connected..
        /// </summary>
        public static string Alarm_DesignedCopperPanelConnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedCopperPanelConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copper Panel [Display ID] disconnected..
        /// </summary>
        public static string Alarm_DesignedCopperPanelDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedCopperPanelDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copper Panel [PanelID] module [ModuleID] does not work..
        /// </summary>
        public static string Alarm_DesignedCopperPanelDisconnectedModule {
            get {
                return ResourceManager.GetString("Alarm_DesignedCopperPanelDisconnectedModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copper computer [Display ID] connected..
        /// </summary>
        public static string Alarm_DesignedCopperPcConnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedCopperPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copper computer [Display ID] disconnected..
        /// </summary>
        public static string Alarm_DesignedCopperPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedCopperPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber Panel [Display ID] connected..
        /// </summary>
        public static string Alarm_DesignedFiberPanelConnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedFiberPanelConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber Panel [Display ID] disconnected..
        /// </summary>
        public static string Alarm_DesignedFiberPanelDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedFiberPanelDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber Panel [PanelID] module [ModuleID] disconnected..
        /// </summary>
        public static string Alarm_DesignedFiberPanelDisconnectedModule {
            get {
                return ResourceManager.GetString("Alarm_DesignedFiberPanelDisconnectedModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber computer [Display ID] connected..
        /// </summary>
        public static string Alarm_DesignedFiberPcConnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedFiberPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber computer [Display ID] disconnected..
        /// </summary>
        public static string Alarm_DesignedFiberPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DesignedFiberPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The switching equipment is duplicated..
        /// </summary>
        public static string Alarm_Discovery_DuplicateSwitch {
            get {
                return ResourceManager.GetString("Alarm_Discovery_DuplicateSwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device is connected..
        /// </summary>
        public static string Alarm_DiscoveryEndDeviceConnected {
            get {
                return ResourceManager.GetString("Alarm_DiscoveryEndDeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device is disconnected..
        /// </summary>
        public static string Alarm_DiscoveryEndDeviceDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DiscoveryEndDeviceDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IP address [New Address] and MAC address [New Address] for device [Device Offset] have been added..
        /// </summary>
        public static string Alarm_DiscoveryEndDeviceIpMacAdded {
            get {
                return ResourceManager.GetString("Alarm_DiscoveryEndDeviceIpMacAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IP address changed from [Old IP] to [New IP] and MAC address changed from [Old MAC] to [New MAC] for device [Device Offset]..
        /// </summary>
        public static string Alarm_DiscoveryEndDeviceIpMacChanged {
            get {
                return ResourceManager.GetString("Alarm_DiscoveryEndDeviceIpMacChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IP address [Old Address] and MAC address [Old Address] for device [Device Offset] have been removed..
        /// </summary>
        public static string Alarm_DiscoveryEndDeviceIpMacDeleted {
            get {
                return ResourceManager.GetString("Alarm_DiscoveryEndDeviceIpMacDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Switch is connected..
        /// </summary>
        public static string Alarm_DiscoverySwitchConnected {
            get {
                return ResourceManager.GetString("Alarm_DiscoverySwitchConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Switch is disconnected..
        /// </summary>
        public static string Alarm_DiscoverySwitchDisconnected {
            get {
                return ResourceManager.GetString("Alarm_DiscoverySwitchDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IP address changed from [Old Address] to [New Address] for device [Device Offset]..
        /// </summary>
        public static string Alarm_DiscoverySwitchIp {
            get {
                return ResourceManager.GetString("Alarm_DiscoverySwitchIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MAC address changed from [Old Address] to [New Address] for device [Device Offset]..
        /// </summary>
        public static string Alarm_DiscoverySwitchMac {
            get {
                return ResourceManager.GetString("Alarm_DiscoverySwitchMac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Switch Offset to [Switch Offset] is identified..
        /// </summary>
        public static string Alarm_DiscoverySwitchOffset {
            get {
                return ResourceManager.GetString("Alarm_DiscoverySwitchOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IC powered up in network detected..
        /// </summary>
        public static string Alarm_FiberIcPcConnected {
            get {
                return ResourceManager.GetString("Alarm_FiberIcPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IC itself powered down or disconnected from network..
        /// </summary>
        public static string Alarm_FiberIcPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_FiberIcPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Designated fiber computer is connected..
        /// </summary>
        public static string Alarm_FiberPcConnected {
            get {
                return ResourceManager.GetString("Alarm_FiberPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Designated fiber computer is disconnected..
        /// </summary>
        public static string Alarm_FiberPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_FiberPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber port is connected...
        /// </summary>
        public static string Alarm_FiberPortConnected {
            get {
                return ResourceManager.GetString("Alarm_FiberPortConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fiber port is disconnected...
        /// </summary>
        public static string Alarm_FiberPortDisconnected {
            get {
                return ResourceManager.GetString("Alarm_FiberPortDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Power-over-Ethernet device is connected to [Connector Type] port...
        /// </summary>
        public static string Alarm_FullStatePort {
            get {
                return ResourceManager.GetString("Alarm_FullStatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Port [Module ID] in panel [Panel ID] is connected to Gigabit interface. Install a Gigabit cable on the Panel Inspection screen..
        /// </summary>
        public static string Alarm_G2PortConnected {
            get {
                return ResourceManager.GetString("Alarm_G2PortConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Port [Module ID] in panel [Panel ID] is not connecting at Gigabit speed. Remove the Gigabit cable and re-install the port template on the Panel Inspection screen..
        /// </summary>
        public static string Alarm_G2PortDisconnected {
            get {
                return ResourceManager.GetString("Alarm_G2PortDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License will expired within {0} days..
        /// </summary>
        public static string Alarm_License_WillExpire {
            get {
                return ResourceManager.GetString("Alarm_License_WillExpire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на System is operating temporarily with an expired license..
        /// </summary>
        public static string Alarm_LicenseError_Expired {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local corrupted license..
        /// </summary>
        public static string Alarm_LicenseError_LocalCorrupted {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_LocalCorrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No license..
        /// </summary>
        public static string Alarm_LicenseError_NoLicense {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_NoLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License not to exceed the limit of offline panels..
        /// </summary>
        public static string Alarm_LicenseError_OfflinePanelsLimit {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_OfflinePanelsLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License not to exceed the limit of panels..
        /// </summary>
        public static string Alarm_LicenseError_PanelsLimit {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_PanelsLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License not to exceed the limit of scanners..
        /// </summary>
        public static string Alarm_LicenseError_ScannersLimit {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_ScannersLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License not equal number of servers..
        /// </summary>
        public static string Alarm_LicenseError_ServerLimit {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_ServerLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Corrupted license..
        /// </summary>
        public static string Alarm_LicenseError_SiteCorrupted {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_SiteCorrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License not available..
        /// </summary>
        public static string Alarm_LicenseError_SiteUnavailable {
            get {
                return ResourceManager.GetString("Alarm_LicenseError_SiteUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на License is limited..
        /// </summary>
        public static string Alarm_LimitReached {
            get {
                return ResourceManager.GetString("Alarm_LimitReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New copper panel [DisplayID] connected..
        /// </summary>
        public static string Alarm_NewCopperPanelConnected {
            get {
                return ResourceManager.GetString("Alarm_NewCopperPanelConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New copper panel [DisplayID] disconnected..
        /// </summary>
        public static string Alarm_NewCopperPanelDisconnected {
            get {
                return ResourceManager.GetString("Alarm_NewCopperPanelDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New copper panel [PanelID] module [ModuleID] does not work..
        /// </summary>
        public static string Alarm_NewCopperPanelDisconnectedModule {
            get {
                return ResourceManager.GetString("Alarm_NewCopperPanelDisconnectedModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New fiber panel [DisplayID] connected..
        /// </summary>
        public static string Alarm_NewFiberPanelConnected {
            get {
                return ResourceManager.GetString("Alarm_NewFiberPanelConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New fiber panel [DisplayID] disconnected..
        /// </summary>
        public static string Alarm_NewFiberPanelDisconnected {
            get {
                return ResourceManager.GetString("Alarm_NewFiberPanelDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New fiber panel [PanelID] module [ModuleID] does not work..
        /// </summary>
        public static string Alarm_NewFiberPanelDisconnectedModule {
            get {
                return ResourceManager.GetString("Alarm_NewFiberPanelDisconnectedModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cable is connected..
        /// </summary>
        public static string Alarm_OfflineToOnlineTransition {
            get {
                return ResourceManager.GetString("Alarm_OfflineToOnlineTransition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Powered port is open..
        /// </summary>
        public static string Alarm_OpenStateSmartPort {
            get {
                return ResourceManager.GetString("Alarm_OpenStateSmartPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Permission not received from outlet to send alarms..
        /// </summary>
        public static string Alarm_OutletDisabled {
            get {
                return ResourceManager.GetString("Alarm_OutletDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Port is disconnected..
        /// </summary>
        public static string Alarm_OutletStatePort {
            get {
                return ResourceManager.GetString("Alarm_OutletStatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Part of ports had been disabled for panel [DisplayID]..
        /// </summary>
        public static string Alarm_PartialStatePort {
            get {
                return ResourceManager.GetString("Alarm_PartialStatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool not connected..
        /// </summary>
        public static string Alarm_PortDisabled {
            get {
                return ResourceManager.GetString("Alarm_PortDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attempt to connect to scanner with the invalid ID..
        /// </summary>
        public static string Alarm_ScannerConnectType {
            get {
                return ResourceManager.GetString("Alarm_ScannerConnectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attempt to connect to scanner with the invalid ID [Display ID]..
        /// </summary>
        public static string Alarm_ScannerConnectType_Inter {
            get {
                return ResourceManager.GetString("Alarm_ScannerConnectType_Inter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner in faulty state..
        /// </summary>
        public static string Alarm_ScannerFault {
            get {
                return ResourceManager.GetString("Alarm_ScannerFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner [Display ID] in faulty state..
        /// </summary>
        public static string Alarm_ScannerFault_Inter {
            get {
                return ResourceManager.GetString("Alarm_ScannerFault_Inter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to perform scanner operation..
        /// </summary>
        public static string Alarm_ScannerOperationFailed {
            get {
                return ResourceManager.GetString("Alarm_ScannerOperationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to perform operation on scanner [Display ID]..
        /// </summary>
        public static string Alarm_ScannerOperationFailed_Inter {
            get {
                return ResourceManager.GetString("Alarm_ScannerOperationFailed_Inter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner recovered from faulty state..
        /// </summary>
        public static string Alarm_ScannerRestored {
            get {
                return ResourceManager.GetString("Alarm_ScannerRestored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner [Display ID] recovered from faulty state..
        /// </summary>
        public static string Alarm_ScannerRestored_Inter {
            get {
                return ResourceManager.GetString("Alarm_ScannerRestored_Inter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server unreachable..
        /// </summary>
        public static string Alarm_ServerDown {
            get {
                return ResourceManager.GetString("Alarm_ServerDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server connected..
        /// </summary>
        public static string Alarm_ServerUp {
            get {
                return ResourceManager.GetString("Alarm_ServerUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to send eMail..
        /// </summary>
        public static string Alarm_SmtpFailure {
            get {
                return ResourceManager.GetString("Alarm_SmtpFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SMTP is not configured..
        /// </summary>
        public static string Alarm_SmtpNotConfigured {
            get {
                return ResourceManager.GetString("Alarm_SmtpNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An error detected while scanning panel..
        /// </summary>
        public static string Alarm_UndefinedStatePort {
            get {
                return ResourceManager.GetString("Alarm_UndefinedStatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown copper computer is connected..
        /// </summary>
        public static string Alarm_UnknownCopperPcConnected {
            get {
                return ResourceManager.GetString("Alarm_UnknownCopperPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown copper computer is disconnected..
        /// </summary>
        public static string Alarm_UnknownCopperPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_UnknownCopperPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown fiber computer is connected..
        /// </summary>
        public static string Alarm_UnknownFiberPcConnected {
            get {
                return ResourceManager.GetString("Alarm_UnknownFiberPcConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown fiber computer is disconnected..
        /// </summary>
        public static string Alarm_UnknownFiberPcDisconnected {
            get {
                return ResourceManager.GetString("Alarm_UnknownFiberPcDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Power-over-Ethernet device is not available or executing MAC address allocation. Ensure device is properly connected..
        /// </summary>
        public static string Alarm_UnstableStatePort {
            get {
                return ResourceManager.GetString("Alarm_UnstableStatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device connection closed..
        /// </summary>
        public static string Alarm_WoDeviceConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoDeviceConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device disconnection closed..
        /// </summary>
        public static string Alarm_WoDeviceDisconnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoDeviceDisconnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Outlet connection closed..
        /// </summary>
        public static string Alarm_WoOutletConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoOutletConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Outlet disconnection closed..
        /// </summary>
        public static string Alarm_WoOutletDisconnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoOutletDisconnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel end device connection closed..
        /// </summary>
        public static string Alarm_WoPanelEndDeviceConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPanelEndDeviceConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel end device connect work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoPanelEndDeviceConnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoPanelEndDeviceConnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel end device disconnection closed..
        /// </summary>
        public static string Alarm_WoPanelEndDeviceDisconnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPanelEndDeviceDisconnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel end device disconnection work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoPanelEndDeviceDisconnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoPanelEndDeviceDisconnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel passive connection closed..
        /// </summary>
        public static string Alarm_WoPanelPassiveConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPanelPassiveConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel passive disconnection closed..
        /// </summary>
        public static string Alarm_WoPanelPassiveDisonnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPanelPassiveDisonnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PC Connect Work Order completed..
        /// </summary>
        public static string Alarm_WoPcConnectedClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPcConnectedClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device connect work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoPcConnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoPcConnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PC Disconnection Work Order completed..
        /// </summary>
        public static string Alarm_WoPcDisconnectedClosed {
            get {
                return ResourceManager.GetString("Alarm_WoPcDisconnectedClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Device disconnection work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoPcDisconnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoPcDisconnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner port connection closed..
        /// </summary>
        public static string Alarm_WoScannerPortConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoScannerPortConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner port disconnection closed..
        /// </summary>
        public static string Alarm_WoScannerPortDisconnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoScannerPortDisconnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Smart panel end device connection closed..
        /// </summary>
        public static string Alarm_WoSmartPanelEndDeviceConnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoSmartPanelEndDeviceConnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Smart panel end device connect work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoSmartPanelEndDeviceConnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoSmartPanelEndDeviceConnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Smart panel end device disconnection closed..
        /// </summary>
        public static string Alarm_WoSmartPanelEndDeviceDisconnectClosed {
            get {
                return ResourceManager.GetString("Alarm_WoSmartPanelEndDeviceDisconnectClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Smart panel end device disconnection work order [WOID] Past Due..
        /// </summary>
        public static string Alarm_WoSmartPanelEndDeviceDisconnectPastDue {
            get {
                return ResourceManager.GetString("Alarm_WoSmartPanelEndDeviceDisconnectPastDue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cable is connected (Closed the link state from Open to Closed)..
        /// </summary>
        public static string AlarmDetails_OfflineToOnlineTransition {
            get {
                return ResourceManager.GetString("AlarmDetails_OfflineToOnlineTransition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete all alarms for selected panels? .
        /// </summary>
        public static string Alarms_CleanupByCategories {
            get {
                return ResourceManager.GetString("Alarms_CleanupByCategories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete all alarms for the scanner?.
        /// </summary>
        public static string Alarms_CleanupByScanner {
            get {
                return ResourceManager.GetString("Alarms_CleanupByScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Alarm.
        /// </summary>
        public static string Dashboard_Alarm {
            get {
                return ResourceManager.GetString("Dashboard_Alarm", resourceCulture);
            }
        }
    }
}
