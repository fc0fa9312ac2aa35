namespace PropertiesHelper.Resources.Captions {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CaptionsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public CaptionsResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PropertiesHelper.Resources.Captions.CaptionsResources", typeof(CaptionsResources).Assembly);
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
        
        public static string ABOUT {
            get {
                return ResourceManager.GetString("ABOUT", resourceCulture);
            }
        }
        
        public static string ABOUTSYSTEM {
            get {
                return ResourceManager.GetString("ABOUTSYSTEM", resourceCulture);
            }
        }
        
        public static string ABSOLUTE {
            get {
                return ResourceManager.GetString("ABSOLUTE", resourceCulture);
            }
        }
        
        public static string ACCOUNT {
            get {
                return ResourceManager.GetString("ACCOUNT", resourceCulture);
            }
        }
        
        public static string ACTION {
            get {
                return ResourceManager.GetString("ACTION", resourceCulture);
            }
        }
        
        public static string ACTIVATE {
            get {
                return ResourceManager.GetString("ACTIVATE", resourceCulture);
            }
        }
        
        public static string ACTIVATIONKEY {
            get {
                return ResourceManager.GetString("ACTIVATIONKEY", resourceCulture);
            }
        }
        
        public static string ACTIVE {
            get {
                return ResourceManager.GetString("ACTIVE", resourceCulture);
            }
        }
        
        public static string ACTIVEDIRECTORY {
            get {
                return ResourceManager.GetString("ACTIVEDIRECTORY", resourceCulture);
            }
        }
        
        public static string ADD {
            get {
                return ResourceManager.GetString("ADD", resourceCulture);
            }
        }
        
        public static string ADD_TO_DESIGN {
            get {
                return ResourceManager.GetString("ADD_TO_DESIGN", resourceCulture);
            }
        }
        
        public static string ADDLICENSE {
            get {
                return ResourceManager.GetString("ADDLICENSE", resourceCulture);
            }
        }
        
        public static string ADDSITE {
            get {
                return ResourceManager.GetString("ADDSITE", resourceCulture);
            }
        }
        
        public static string ADGROUPNAME {
            get {
                return ResourceManager.GetString("ADGROUPNAME", resourceCulture);
            }
        }
        
        public static string ADMINISTRATION {
            get {
                return ResourceManager.GetString("ADMINISTRATION", resourceCulture);
            }
        }
        
        public static string ADSYNC {
            get {
                return ResourceManager.GetString("ADSYNC", resourceCulture);
            }
        }
        
        public static string ADSYNCINTERVAL {
            get {
                return ResourceManager.GetString("ADSYNCINTERVAL", resourceCulture);
            }
        }
        
        public static string ADVANCEDSEARCH {
            get {
                return ResourceManager.GetString("ADVANCEDSEARCH", resourceCulture);
            }
        }
        
        public static string ALARM {
            get {
                return ResourceManager.GetString("ALARM", resourceCulture);
            }
        }
        
        public static string ALARMS {
            get {
                return ResourceManager.GetString("ALARMS", resourceCulture);
            }
        }
        
        public static string ALARMSCOUNT {
            get {
                return ResourceManager.GetString("ALARMSCOUNT", resourceCulture);
            }
        }
        
        public static string ALARMSENTRIES {
            get {
                return ResourceManager.GetString("ALARMSENTRIES", resourceCulture);
            }
        }
        
        public static string ALARMSREPORT {
            get {
                return ResourceManager.GetString("ALARMSREPORT", resourceCulture);
            }
        }
        
        public static string ALARMSSTATISTICS {
            get {
                return ResourceManager.GetString("ALARMSSTATISTICS", resourceCulture);
            }
        }
        
        public static string ALL {
            get {
                return ResourceManager.GetString("ALL", resourceCulture);
            }
        }
        
        public static string ALTERNATIVE_URL {
            get {
                return ResourceManager.GetString("ALTERNATIVE_URL", resourceCulture);
            }
        }
        
        public static string APPLICATION {
            get {
                return ResourceManager.GetString("APPLICATION", resourceCulture);
            }
        }
        
        public static string APPLYTEMPLATE {
            get {
                return ResourceManager.GetString("APPLYTEMPLATE", resourceCulture);
            }
        }
        
        public static string APPLYTEMPLATEONSERVER {
            get {
                return ResourceManager.GetString("APPLYTEMPLATEONSERVER", resourceCulture);
            }
        }
        
        public static string ARCHIVE {
            get {
                return ResourceManager.GetString("ARCHIVE", resourceCulture);
            }
        }
        
        public static string ASSETTYPE {
            get {
                return ResourceManager.GetString("ASSETTYPE", resourceCulture);
            }
        }
        
        public static string ASSIGNEDTO {
            get {
                return ResourceManager.GetString("ASSIGNEDTO", resourceCulture);
            }
        }
        
        public static string ASSIGNMAP {
            get {
                return ResourceManager.GetString("ASSIGNMAP", resourceCulture);
            }
        }
        
        public static string ATTACHEDTO {
            get {
                return ResourceManager.GetString("ATTACHEDTO", resourceCulture);
            }
        }
        
        public static string AUTHORIZED {
            get {
                return ResourceManager.GetString("AUTHORIZED", resourceCulture);
            }
        }
        
        public static string AUTODETECT {
            get {
                return ResourceManager.GetString("AUTODETECT", resourceCulture);
            }
        }
        
        public static string BACK {
            get {
                return ResourceManager.GetString("BACK", resourceCulture);
            }
        }
        
        public static string BACKTOCURRENT {
            get {
                return ResourceManager.GetString("BACKTOCURRENT", resourceCulture);
            }
        }
        
        public static string BACKUP {
            get {
                return ResourceManager.GetString("BACKUP", resourceCulture);
            }
        }
        
        public static string BACKUPDAILY {
            get {
                return ResourceManager.GetString("BACKUPDAILY", resourceCulture);
            }
        }
        
        public static string BACKUPMONTHLY {
            get {
                return ResourceManager.GetString("BACKUPMONTHLY", resourceCulture);
            }
        }
        
        public static string BACKUPNONE {
            get {
                return ResourceManager.GetString("BACKUPNONE", resourceCulture);
            }
        }
        
        public static string BACKUPWEEKLY {
            get {
                return ResourceManager.GetString("BACKUPWEEKLY", resourceCulture);
            }
        }
        
        public static string BAR {
            get {
                return ResourceManager.GetString("BAR", resourceCulture);
            }
        }
        
        public static string BOTH {
            get {
                return ResourceManager.GetString("BOTH", resourceCulture);
            }
        }
        
        public static string BROWSE {
            get {
                return ResourceManager.GetString("BROWSE", resourceCulture);
            }
        }
        
        public static string BUILDING {
            get {
                return ResourceManager.GetString("BUILDING", resourceCulture);
            }
        }
        
        public static string BUILDINGS {
            get {
                return ResourceManager.GetString("BUILDINGS", resourceCulture);
            }
        }
        
        public static string BUILDINGSINSITE {
            get {
                return ResourceManager.GetString("BUILDINGSINSITE", resourceCulture);
            }
        }
        
        public static string CABLECOLOR {
            get {
                return ResourceManager.GetString("CABLECOLOR", resourceCulture);
            }
        }
        
        public static string CABLELENGTH {
            get {
                return ResourceManager.GetString("CABLELENGTH", resourceCulture);
            }
        }
        
        public static string CABLETYPE {
            get {
                return ResourceManager.GetString("CABLETYPE", resourceCulture);
            }
        }
        
        public static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        public static string CANCEL_PC_WO {
            get {
                return ResourceManager.GetString("CANCEL_PC_WO", resourceCulture);
            }
        }
        
        public static string CANCEL_SCANNER_PORT_WO {
            get {
                return ResourceManager.GetString("CANCEL_SCANNER_PORT_WO", resourceCulture);
            }
        }
        
        public static string CANCEL_WO {
            get {
                return ResourceManager.GetString("CANCEL_WO", resourceCulture);
            }
        }
        
        public static string CATEGORY {
            get {
                return ResourceManager.GetString("CATEGORY", resourceCulture);
            }
        }
        
        public static string CATEGORY1 {
            get {
                return ResourceManager.GetString("CATEGORY1", resourceCulture);
            }
        }
        
        public static string CATEGORY2 {
            get {
                return ResourceManager.GetString("CATEGORY2", resourceCulture);
            }
        }
        
        public static string CCPANEL {
            get {
                return ResourceManager.GetString("CCPANEL", resourceCulture);
            }
        }
        
        public static string CCPANELBACK {
            get {
                return ResourceManager.GetString("CCPANELBACK", resourceCulture);
            }
        }
        
        public static string CCPANELFRONT {
            get {
                return ResourceManager.GetString("CCPANELFRONT", resourceCulture);
            }
        }
        
        public static string CCTOOUTLET {
            get {
                return ResourceManager.GetString("CCTOOUTLET", resourceCulture);
            }
        }
        
        public static string CCTOSWITCHPORT {
            get {
                return ResourceManager.GetString("CCTOSWITCHPORT", resourceCulture);
            }
        }
        
        public static string CHANGEPOS {
            get {
                return ResourceManager.GetString("CHANGEPOS", resourceCulture);
            }
        }
        
        public static string CHANGEPWD {
            get {
                return ResourceManager.GetString("CHANGEPWD", resourceCulture);
            }
        }
        
        public static string CHANNEL {
            get {
                return ResourceManager.GetString("CHANNEL", resourceCulture);
            }
        }
        
        public static string ChannelConnectType {
            get {
                return ResourceManager.GetString("ChannelConnectType", resourceCulture);
            }
        }
        
        public static string CHANNELS {
            get {
                return ResourceManager.GetString("CHANNELS", resourceCulture);
            }
        }
        
        public static string CHANNELSENTRIES {
            get {
                return ResourceManager.GetString("CHANNELSENTRIES", resourceCulture);
            }
        }
        
        public static string CHANNELSREPORT {
            get {
                return ResourceManager.GetString("CHANNELSREPORT", resourceCulture);
            }
        }
        
        public static string CHANNELSSTATISTICS {
            get {
                return ResourceManager.GetString("CHANNELSSTATISTICS", resourceCulture);
            }
        }
        
        public static string CHANNELSTATUS {
            get {
                return ResourceManager.GetString("CHANNELSTATUS", resourceCulture);
            }
        }
        
        public static string CHANNELVIEW {
            get {
                return ResourceManager.GetString("CHANNELVIEW", resourceCulture);
            }
        }
        
        public static string Chart_AlarmsByOpenDate {
            get {
                return ResourceManager.GetString("Chart_AlarmsByOpenDate", resourceCulture);
            }
        }
        
        public static string Chart_CountByBuildingsStatus {
            get {
                return ResourceManager.GetString("Chart_CountByBuildingsStatus", resourceCulture);
            }
        }
        
        public static string Chart_CountByBuildingTypes {
            get {
                return ResourceManager.GetString("Chart_CountByBuildingTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountByFloorsStatus {
            get {
                return ResourceManager.GetString("Chart_CountByFloorsStatus", resourceCulture);
            }
        }
        
        public static string Chart_CountByFloorsTypes {
            get {
                return ResourceManager.GetString("Chart_CountByFloorsTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountByRacksTypes {
            get {
                return ResourceManager.GetString("Chart_CountByRacksTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountByRoomsStatus {
            get {
                return ResourceManager.GetString("Chart_CountByRoomsStatus", resourceCulture);
            }
        }
        
        public static string Chart_CountByRoomsTypes {
            get {
                return ResourceManager.GetString("Chart_CountByRoomsTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountBySitesStatus {
            get {
                return ResourceManager.GetString("Chart_CountBySitesStatus", resourceCulture);
            }
        }
        
        public static string Chart_CountBySitesTypes {
            get {
                return ResourceManager.GetString("Chart_CountBySitesTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountByStatus {
            get {
                return ResourceManager.GetString("Chart_CountByStatus", resourceCulture);
            }
        }
        
        public static string Chart_CountByTypes {
            get {
                return ResourceManager.GetString("Chart_CountByTypes", resourceCulture);
            }
        }
        
        public static string Chart_CountByTypesConnectionStatus {
            get {
                return ResourceManager.GetString("Chart_CountByTypesConnectionStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributioBySitesTypes {
            get {
                return ResourceManager.GetString("Chart_DistributioBySitesTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByBuildingsStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionByBuildingsStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByBuildingsTypes {
            get {
                return ResourceManager.GetString("Chart_DistributionByBuildingsTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByFloorsStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionByFloorsStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByFloorsTypes {
            get {
                return ResourceManager.GetString("Chart_DistributionByFloorsTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByRacksTypes {
            get {
                return ResourceManager.GetString("Chart_DistributionByRacksTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByRoomsStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionByRoomsStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByRoomsTypes {
            get {
                return ResourceManager.GetString("Chart_DistributionByRoomsTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionBySitesStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionBySitesStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionByStatus", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByTypes {
            get {
                return ResourceManager.GetString("Chart_DistributionByTypes", resourceCulture);
            }
        }
        
        public static string Chart_DistributionByTypesConnectionStatus {
            get {
                return ResourceManager.GetString("Chart_DistributionByTypesConnectionStatus", resourceCulture);
            }
        }
        
        public static string Chart_NumberAlarmsByAssignedUsers {
            get {
                return ResourceManager.GetString("Chart_NumberAlarmsByAssignedUsers", resourceCulture);
            }
        }
        
        public static string Chart_NumberAlarmsByCategory {
            get {
                return ResourceManager.GetString("Chart_NumberAlarmsByCategory", resourceCulture);
            }
        }
        
        public static string Chart_NumberAlarmsByScanners {
            get {
                return ResourceManager.GetString("Chart_NumberAlarmsByScanners", resourceCulture);
            }
        }
        
        public static string Chart_NumberAlarmsByStatus {
            get {
                return ResourceManager.GetString("Chart_NumberAlarmsByStatus", resourceCulture);
            }
        }
        
        public static string Chart_NumberChannelsByScanners {
            get {
                return ResourceManager.GetString("Chart_NumberChannelsByScanners", resourceCulture);
            }
        }
        
        public static string Chart_NumberChannelsByStatus {
            get {
                return ResourceManager.GetString("Chart_NumberChannelsByStatus", resourceCulture);
            }
        }
        
        public static string Chart_NumberLogEntriesByCategories {
            get {
                return ResourceManager.GetString("Chart_NumberLogEntriesByCategories", resourceCulture);
            }
        }
        
        public static string Chart_NumberLogEntriesByUsers {
            get {
                return ResourceManager.GetString("Chart_NumberLogEntriesByUsers", resourceCulture);
            }
        }
        
        public static string Chart_NumberLogsByDates {
            get {
                return ResourceManager.GetString("Chart_NumberLogsByDates", resourceCulture);
            }
        }
        
        public static string Chart_NumberWorkOrdersByAssignedUsers {
            get {
                return ResourceManager.GetString("Chart_NumberWorkOrdersByAssignedUsers", resourceCulture);
            }
        }
        
        public static string Chart_NumberWorkOrdersByCreatingUsers {
            get {
                return ResourceManager.GetString("Chart_NumberWorkOrdersByCreatingUsers", resourceCulture);
            }
        }
        
        public static string Chart_NumberWorkOrdersByScanners {
            get {
                return ResourceManager.GetString("Chart_NumberWorkOrdersByScanners", resourceCulture);
            }
        }
        
        public static string Chart_NumberWorkOrdersByStatus {
            get {
                return ResourceManager.GetString("Chart_NumberWorkOrdersByStatus", resourceCulture);
            }
        }
        
        public static string Chart_NumberWorkOrdersByWOType {
            get {
                return ResourceManager.GetString("Chart_NumberWorkOrdersByWOType", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberAlarmsByAssignedUsers {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberAlarmsByAssignedUsers", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberAlarmsByCategory {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberAlarmsByCategory", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberAlarmsByScanners {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberAlarmsByScanners", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberAlarmsByStatus {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberAlarmsByStatus", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberChannelsByScanners {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberChannelsByScanners", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberChannelsByStatus {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberChannelsByStatus", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberLogEntriesByCategories {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberLogEntriesByCategories", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberLogEntriesByUsers {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberLogEntriesByUsers", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberWorkOrdersByAssignedUsers {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberWorkOrdersByAssignedUsers", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberWorkOrdersByCreatingUsers {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberWorkOrdersByCreatingUsers", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberWorkOrdersByScanners {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberWorkOrdersByScanners", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberWorkOrdersByStatus {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberWorkOrdersByStatus", resourceCulture);
            }
        }
        
        public static string Chart_RelativeNumberWorkOrdersByWOType {
            get {
                return ResourceManager.GetString("Chart_RelativeNumberWorkOrdersByWOType", resourceCulture);
            }
        }
        
        public static string Chart_WorkOrdersByStartDate {
            get {
                return ResourceManager.GetString("Chart_WorkOrdersByStartDate", resourceCulture);
            }
        }
        
        public static string CHARTS {
            get {
                return ResourceManager.GetString("CHARTS", resourceCulture);
            }
        }
        
        public static string CHARTTYPE {
            get {
                return ResourceManager.GetString("CHARTTYPE", resourceCulture);
            }
        }
        
        public static string CLEAR {
            get {
                return ResourceManager.GetString("CLEAR", resourceCulture);
            }
        }
        
        public static string CLEARALL {
            get {
                return ResourceManager.GetString("CLEARALL", resourceCulture);
            }
        }
        
        public static string CLEARDATAHISTORY {
            get {
                return ResourceManager.GetString("CLEARDATAHISTORY", resourceCulture);
            }
        }
        
        public static string CLEARFILTER {
            get {
                return ResourceManager.GetString("CLEARFILTER", resourceCulture);
            }
        }
        
        public static string CLEARSEARCH {
            get {
                return ResourceManager.GetString("CLEARSEARCH", resourceCulture);
            }
        }
        
        public static string CLOSE {
            get {
                return ResourceManager.GetString("CLOSE", resourceCulture);
            }
        }
        
        public static string CLOSED {
            get {
                return ResourceManager.GetString("CLOSED", resourceCulture);
            }
        }
        
        public static string CLOSEDALARMS {
            get {
                return ResourceManager.GetString("CLOSEDALARMS", resourceCulture);
            }
        }
        
        public static string CLUSTERLIST {
            get {
                return ResourceManager.GetString("CLUSTERLIST", resourceCulture);
            }
        }
        
        public static string CLUSTERMEMBERS {
            get {
                return ResourceManager.GetString("CLUSTERMEMBERS", resourceCulture);
            }
        }
        
        public static string CLUSTERNAME {
            get {
                return ResourceManager.GetString("CLUSTERNAME", resourceCulture);
            }
        }
        
        public static string CLUSTERS {
            get {
                return ResourceManager.GetString("CLUSTERS", resourceCulture);
            }
        }
        
        public static string CMD_GOTO {
            get {
                return ResourceManager.GetString("CMD_GOTO", resourceCulture);
            }
        }
        
        public static string CMD_SHOW {
            get {
                return ResourceManager.GetString("CMD_SHOW", resourceCulture);
            }
        }
        
        public static string COMMUNITY {
            get {
                return ResourceManager.GetString("COMMUNITY", resourceCulture);
            }
        }
        
        public static string COMPANY {
            get {
                return ResourceManager.GetString("COMPANY", resourceCulture);
            }
        }
        
        public static string COMPATIBLE {
            get {
                return ResourceManager.GetString("COMPATIBLE", resourceCulture);
            }
        }
        
        public static string COMPLETE_PC_WO {
            get {
                return ResourceManager.GetString("COMPLETE_PC_WO", resourceCulture);
            }
        }
        
        public static string COMPLETE_WORKORDER {
            get {
                return ResourceManager.GetString("COMPLETE_WORKORDER", resourceCulture);
            }
        }
        
        public static string COMPLETIONDATE {
            get {
                return ResourceManager.GetString("COMPLETIONDATE", resourceCulture);
            }
        }
        
        public static string COMPLETIONDATEFROM {
            get {
                return ResourceManager.GetString("COMPLETIONDATEFROM", resourceCulture);
            }
        }
        
        public static string CONFIGURATION {
            get {
                return ResourceManager.GetString("CONFIGURATION", resourceCulture);
            }
        }
        
        public static string CONFIRMPPCORDS {
            get {
                return ResourceManager.GetString("CONFIRMPPCORDS", resourceCulture);
            }
        }
        
        public static string CONFIRMSCANNERPATCHCORDS {
            get {
                return ResourceManager.GetString("CONFIRMSCANNERPATCHCORDS", resourceCulture);
            }
        }
        
        public static string CONFPWD {
            get {
                return ResourceManager.GetString("CONFPWD", resourceCulture);
            }
        }
        
        public static string CONNECT {
            get {
                return ResourceManager.GetString("CONNECT", resourceCulture);
            }
        }
        
        public static string CONNECTED {
            get {
                return ResourceManager.GetString("CONNECTED", resourceCulture);
            }
        }
        
        public static string CONNECTION {
            get {
                return ResourceManager.GetString("CONNECTION", resourceCulture);
            }
        }
        
        public static string CONNECTIONSTATE {
            get {
                return ResourceManager.GetString("CONNECTIONSTATE", resourceCulture);
            }
        }
        
        public static string CONNECTIONTYPE {
            get {
                return ResourceManager.GetString("CONNECTIONTYPE", resourceCulture);
            }
        }
        
        public static string ConnectorType_Default {
            get {
                return ResourceManager.GetString("ConnectorType_Default", resourceCulture);
            }
        }
        
        public static string ConnectType {
            get {
                return ResourceManager.GetString("ConnectType", resourceCulture);
            }
        }
        
        public static string CONTACT {
            get {
                return ResourceManager.GetString("CONTACT", resourceCulture);
            }
        }
        
        public static string CONTACTLCLC {
            get {
                return ResourceManager.GetString("CONTACTLCLC", resourceCulture);
            }
        }
        
        public static string CONTACTLCMPO {
            get {
                return ResourceManager.GetString("CONTACTLCMPO", resourceCulture);
            }
        }
        
        public static string CONTACTMPOMPO {
            get {
                return ResourceManager.GetString("CONTACTMPOMPO", resourceCulture);
            }
        }
        
        public static string CONTACTPANEL {
            get {
                return ResourceManager.GetString("CONTACTPANEL", resourceCulture);
            }
        }
        
        public static string CONTACTPANELBACK {
            get {
                return ResourceManager.GetString("CONTACTPANELBACK", resourceCulture);
            }
        }
        
        public static string CONTACTPANELFRONT {
            get {
                return ResourceManager.GetString("CONTACTPANELFRONT", resourceCulture);
            }
        }
        
        public static string CONTACTPORT {
            get {
                return ResourceManager.GetString("CONTACTPORT", resourceCulture);
            }
        }
        
        public static string CONTACTSCMPO {
            get {
                return ResourceManager.GetString("CONTACTSCMPO", resourceCulture);
            }
        }
        
        public static string CONVERT {
            get {
                return ResourceManager.GetString("CONVERT", resourceCulture);
            }
        }
        
        public static string COPPER {
            get {
                return ResourceManager.GetString("COPPER", resourceCulture);
            }
        }
        
        public static string CREATE {
            get {
                return ResourceManager.GetString("CREATE", resourceCulture);
            }
        }
        
        public static string CREATEDB {
            get {
                return ResourceManager.GetString("CREATEDB", resourceCulture);
            }
        }
        
        public static string CREATEDBY {
            get {
                return ResourceManager.GetString("CREATEDBY", resourceCulture);
            }
        }
        
        public static string CREATEREPORTTEMPLATE {
            get {
                return ResourceManager.GetString("CREATEREPORTTEMPLATE", resourceCulture);
            }
        }
        
        public static string CREATEWO {
            get {
                return ResourceManager.GetString("CREATEWO", resourceCulture);
            }
        }
        
        public static string CREATIONDATE {
            get {
                return ResourceManager.GetString("CREATIONDATE", resourceCulture);
            }
        }
        
        public static string CURRENTWO {
            get {
                return ResourceManager.GetString("CURRENTWO", resourceCulture);
            }
        }
        
        public static string DASHBOARD {
            get {
                return ResourceManager.GetString("DASHBOARD", resourceCulture);
            }
        }
        
        public static string DASHBOARD_GOTO_SERVER {
            get {
                return ResourceManager.GetString("DASHBOARD_GOTO_SERVER", resourceCulture);
            }
        }
        
        public static string DASHBOARD_OPENSERVERLAN {
            get {
                return ResourceManager.GetString("DASHBOARD_OPENSERVERLAN", resourceCulture);
            }
        }
        
        public static string DASHBOARD_OPENSERVERWAN {
            get {
                return ResourceManager.GetString("DASHBOARD_OPENSERVERWAN", resourceCulture);
            }
        }
        
        public static string DASHBOARD_TITLE {
            get {
                return ResourceManager.GetString("DASHBOARD_TITLE", resourceCulture);
            }
        }
        
        public static string DASHBOARDDETAILS {
            get {
                return ResourceManager.GetString("DASHBOARDDETAILS", resourceCulture);
            }
        }
        
        public static string DASHBOARDENABLE {
            get {
                return ResourceManager.GetString("DASHBOARDENABLE", resourceCulture);
            }
        }
        
        public static string DASHBOARDSLIST {
            get {
                return ResourceManager.GetString("DASHBOARDSLIST", resourceCulture);
            }
        }
        
        public static string DATABASE {
            get {
                return ResourceManager.GetString("DATABASE", resourceCulture);
            }
        }
        
        public static string DATACENTERROOM {
            get {
                return ResourceManager.GetString("DATACENTERROOM", resourceCulture);
            }
        }
        
        public static string DATE {
            get {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }
        
        public static string DAY {
            get {
                return ResourceManager.GetString("DAY", resourceCulture);
            }
        }
        
        public static string DAYS {
            get {
                return ResourceManager.GetString("DAYS", resourceCulture);
            }
        }
        
        public static string DBLIST {
            get {
                return ResourceManager.GetString("DBLIST", resourceCulture);
            }
        }
        
        public static string DBMANAGEMENT {
            get {
                return ResourceManager.GetString("DBMANAGEMENT", resourceCulture);
            }
        }
        
        public static string DBNAME {
            get {
                return ResourceManager.GetString("DBNAME", resourceCulture);
            }
        }
        
        public static string DBVERSION {
            get {
                return ResourceManager.GetString("DBVERSION", resourceCulture);
            }
        }
        
        public static string DEACTIVATE {
            get {
                return ResourceManager.GetString("DEACTIVATE", resourceCulture);
            }
        }
        
        public static string DEFAULT_LANGUAGE {
            get {
                return ResourceManager.GetString("DEFAULT_LANGUAGE", resourceCulture);
            }
        }
        
        public static string DEFAULTICON {
            get {
                return ResourceManager.GetString("DEFAULTICON", resourceCulture);
            }
        }
        
        public static string DEFAULTZOOMLEVEL {
            get {
                return ResourceManager.GetString("DEFAULTZOOMLEVEL", resourceCulture);
            }
        }
        
        public static string DELETE {
            get {
                return ResourceManager.GetString("DELETE", resourceCulture);
            }
        }
        
        public static string DELETETEMPLATE {
            get {
                return ResourceManager.GetString("DELETETEMPLATE", resourceCulture);
            }
        }
        
        public static string DESCRIPTION {
            get {
                return ResourceManager.GetString("DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DETACHAUTODETECT {
            get {
                return ResourceManager.GetString("DETACHAUTODETECT", resourceCulture);
            }
        }
        
        public static string DETACHBACKPORT {
            get {
                return ResourceManager.GetString("DETACHBACKPORT", resourceCulture);
            }
        }
        
        public static string DETACHBACKPORTS {
            get {
                return ResourceManager.GetString("DETACHBACKPORTS", resourceCulture);
            }
        }
        
        public static string DETACHDEVICE {
            get {
                return ResourceManager.GetString("DETACHDEVICE", resourceCulture);
            }
        }
        
        public static string DETACHFRONTPORT {
            get {
                return ResourceManager.GetString("DETACHFRONTPORT", resourceCulture);
            }
        }
        
        public static string DETACHFRONTPORTS {
            get {
                return ResourceManager.GetString("DETACHFRONTPORTS", resourceCulture);
            }
        }
        
        public static string DETACHMISSING {
            get {
                return ResourceManager.GetString("DETACHMISSING", resourceCulture);
            }
        }
        
        public static string DETACHOUTLET {
            get {
                return ResourceManager.GetString("DETACHOUTLET", resourceCulture);
            }
        }
        
        public static string DETACHOUTLETS {
            get {
                return ResourceManager.GetString("DETACHOUTLETS", resourceCulture);
            }
        }
        
        public static string DETACHPASSIVEPORTS {
            get {
                return ResourceManager.GetString("DETACHPASSIVEPORTS", resourceCulture);
            }
        }
        
        public static string DETACHPP {
            get {
                return ResourceManager.GetString("DETACHPP", resourceCulture);
            }
        }
        
        public static string DETACHPPS {
            get {
                return ResourceManager.GetString("DETACHPPS", resourceCulture);
            }
        }
        
        public static string DETACHSCANNERPORT {
            get {
                return ResourceManager.GetString("DETACHSCANNERPORT", resourceCulture);
            }
        }
        
        public static string DETACHSERVERPORTS {
            get {
                return ResourceManager.GetString("DETACHSERVERPORTS", resourceCulture);
            }
        }
        
        public static string DETACHSWITCHPORTS {
            get {
                return ResourceManager.GetString("DETACHSWITCHPORTS", resourceCulture);
            }
        }
        
        public static string DETAILS {
            get {
                return ResourceManager.GetString("DETAILS", resourceCulture);
            }
        }
        
        public static string DETECTED {
            get {
                return ResourceManager.GetString("DETECTED", resourceCulture);
            }
        }
        
        public static string DEVICE {
            get {
                return ResourceManager.GetString("DEVICE", resourceCulture);
            }
        }
        
        public static string DEVICES {
            get {
                return ResourceManager.GetString("DEVICES", resourceCulture);
            }
        }
        
        public static string DEVICESDISTRIBUTION {
            get {
                return ResourceManager.GetString("DEVICESDISTRIBUTION", resourceCulture);
            }
        }
        
        public static string DEVICESENTRIES {
            get {
                return ResourceManager.GetString("DEVICESENTRIES", resourceCulture);
            }
        }
        
        public static string DEVICESREPORT {
            get {
                return ResourceManager.GetString("DEVICESREPORT", resourceCulture);
            }
        }
        
        public static string DEVICESSTATISTICS {
            get {
                return ResourceManager.GetString("DEVICESSTATISTICS", resourceCulture);
            }
        }
        
        public static string DEVICETYPES {
            get {
                return ResourceManager.GetString("DEVICETYPES", resourceCulture);
            }
        }
        
        public static string DIMENSIONS {
            get {
                return ResourceManager.GetString("DIMENSIONS", resourceCulture);
            }
        }
        
        public static string DISABLE {
            get {
                return ResourceManager.GetString("DISABLE", resourceCulture);
            }
        }
        
        public static string DISABLEAUTODETECT {
            get {
                return ResourceManager.GetString("DISABLEAUTODETECT", resourceCulture);
            }
        }
        
        public static string DISABLESCAN {
            get {
                return ResourceManager.GetString("DISABLESCAN", resourceCulture);
            }
        }
        
        public static string DISABLETOGGLE {
            get {
                return ResourceManager.GetString("DISABLETOGGLE", resourceCulture);
            }
        }
        
        public static string DISATTACH_FROM_PANEL {
            get {
                return ResourceManager.GetString("DISATTACH_FROM_PANEL", resourceCulture);
            }
        }
        
        public static string DISATTACH_FROM_SCANNER {
            get {
                return ResourceManager.GetString("DISATTACH_FROM_SCANNER", resourceCulture);
            }
        }
        
        public static string DISATTACH_PC {
            get {
                return ResourceManager.GetString("DISATTACH_PC", resourceCulture);
            }
        }
        
        public static string DISCOGLOBAL {
            get {
                return ResourceManager.GetString("DISCOGLOBAL", resourceCulture);
            }
        }
        
        public static string DISCOLIST {
            get {
                return ResourceManager.GetString("DISCOLIST", resourceCulture);
            }
        }
        
        public static string DISCONNECT_PC_WO {
            get {
                return ResourceManager.GetString("DISCONNECT_PC_WO", resourceCulture);
            }
        }
        
        public static string DISCONNECTION {
            get {
                return ResourceManager.GetString("DISCONNECTION", resourceCulture);
            }
        }
        
        public static string DISCOSCHEDULED {
            get {
                return ResourceManager.GetString("DISCOSCHEDULED", resourceCulture);
            }
        }
        
        public static string DISCOVERY {
            get {
                return ResourceManager.GetString("DISCOVERY", resourceCulture);
            }
        }
        
        public static string DISPLAYTYPE {
            get {
                return ResourceManager.GetString("DISPLAYTYPE", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYASSIGNEDUSER {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYASSIGNEDUSER", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYCATEGORY {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYCATEGORY", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYCREATEDUSER {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYCREATEDUSER", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYSCANNERID {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYSCANNERID", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYSTATUS {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYSTATUS", resourceCulture);
            }
        }
        
        public static string DISTRIBUTEBYTYPE {
            get {
                return ResourceManager.GetString("DISTRIBUTEBYTYPE", resourceCulture);
            }
        }
        
        public static string DOMAIN {
            get {
                return ResourceManager.GetString("DOMAIN", resourceCulture);
            }
        }
        
        public static string DOMAINNAME {
            get {
                return ResourceManager.GetString("DOMAINNAME", resourceCulture);
            }
        }
        
        public static string DOMAINS {
            get {
                return ResourceManager.GetString("DOMAINS", resourceCulture);
            }
        }
        
        public static string DOMAINURL {
            get {
                return ResourceManager.GetString("DOMAINURL", resourceCulture);
            }
        }
        
        public static string DONE {
            get {
                return ResourceManager.GetString("DONE", resourceCulture);
            }
        }
        
        public static string DOUBLEVIEW {
            get {
                return ResourceManager.GetString("DOUBLEVIEW", resourceCulture);
            }
        }
        
        public static string DUEDATE {
            get {
                return ResourceManager.GetString("DUEDATE", resourceCulture);
            }
        }
        
        public static string EDIT {
            get {
                return ResourceManager.GetString("EDIT", resourceCulture);
            }
        }
        
        public static string EDITALARMS {
            get {
                return ResourceManager.GetString("EDITALARMS", resourceCulture);
            }
        }
        
        public static string EDITCLUSTER {
            get {
                return ResourceManager.GetString("EDITCLUSTER", resourceCulture);
            }
        }
        
        public static string EDITCONFIGURATION {
            get {
                return ResourceManager.GetString("EDITCONFIGURATION", resourceCulture);
            }
        }
        
        public static string EDITDASHBOARD {
            get {
                return ResourceManager.GetString("EDITDASHBOARD", resourceCulture);
            }
        }
        
        public static string EDITDATABASECONFIGURATION {
            get {
                return ResourceManager.GetString("EDITDATABASECONFIGURATION", resourceCulture);
            }
        }
        
        public static string EDITDISCOVERY {
            get {
                return ResourceManager.GetString("EDITDISCOVERY", resourceCulture);
            }
        }
        
        public static string EDITLICENSING {
            get {
                return ResourceManager.GetString("EDITLICENSING", resourceCulture);
            }
        }
        
        public static string EDITLOG {
            get {
                return ResourceManager.GetString("EDITLOG", resourceCulture);
            }
        }
        
        public static string EDITMAPS {
            get {
                return ResourceManager.GetString("EDITMAPS", resourceCulture);
            }
        }
        
        public static string EDITPERMISSIONS {
            get {
                return ResourceManager.GetString("EDITPERMISSIONS", resourceCulture);
            }
        }
        
        public static string EDITREPORTS {
            get {
                return ResourceManager.GetString("EDITREPORTS", resourceCulture);
            }
        }
        
        public static string EDITSCANNERS {
            get {
                return ResourceManager.GetString("EDITSCANNERS", resourceCulture);
            }
        }
        
        public static string EDITSERVERCONFIGURATION {
            get {
                return ResourceManager.GetString("EDITSERVERCONFIGURATION", resourceCulture);
            }
        }
        
        public static string EDITSMTP {
            get {
                return ResourceManager.GetString("EDITSMTP", resourceCulture);
            }
        }
        
        public static string EDITSNMP {
            get {
                return ResourceManager.GetString("EDITSNMP", resourceCulture);
            }
        }
        
        public static string EDITUSERS {
            get {
                return ResourceManager.GetString("EDITUSERS", resourceCulture);
            }
        }
        
        public static string EDITWORKAREA {
            get {
                return ResourceManager.GetString("EDITWORKAREA", resourceCulture);
            }
        }
        
        public static string EDITWORKORDERS {
            get {
                return ResourceManager.GetString("EDITWORKORDERS", resourceCulture);
            }
        }
        
        public static string EMAIL {
            get {
                return ResourceManager.GetString("EMAIL", resourceCulture);
            }
        }
        
        public static string EMAILOPTIONS {
            get {
                return ResourceManager.GetString("EMAILOPTIONS", resourceCulture);
            }
        }
        
        public static string ENABLE {
            get {
                return ResourceManager.GetString("ENABLE", resourceCulture);
            }
        }
        
        public static string ENABLEAUTODETECT {
            get {
                return ResourceManager.GetString("ENABLEAUTODETECT", resourceCulture);
            }
        }
        
        public static string ENABLED {
            get {
                return ResourceManager.GetString("ENABLED", resourceCulture);
            }
        }
        
        public static string ENABLEPANELPORTS {
            get {
                return ResourceManager.GetString("ENABLEPANELPORTS", resourceCulture);
            }
        }
        
        public static string ENABLEPANELSPORTS {
            get {
                return ResourceManager.GetString("ENABLEPANELSPORTS", resourceCulture);
            }
        }
        
        public static string ENABLESCAN {
            get {
                return ResourceManager.GetString("ENABLESCAN", resourceCulture);
            }
        }
        
        public static string ENABLETOGGLE {
            get {
                return ResourceManager.GetString("ENABLETOGGLE", resourceCulture);
            }
        }
        
        public static string ENDDATE {
            get {
                return ResourceManager.GetString("ENDDATE", resourceCulture);
            }
        }
        
        public static string ENDDATETIME {
            get {
                return ResourceManager.GetString("ENDDATETIME", resourceCulture);
            }
        }
        
        public static string ENDDEVICE {
            get {
                return ResourceManager.GetString("ENDDEVICE", resourceCulture);
            }
        }
        
        public static string EQUIPMENT {
            get {
                return ResourceManager.GetString("EQUIPMENT", resourceCulture);
            }
        }
        
        public static string EVERY {
            get {
                return ResourceManager.GetString("EVERY", resourceCulture);
            }
        }
        
        public static string EVERYDAYWEEK {
            get {
                return ResourceManager.GetString("EVERYDAYWEEK", resourceCulture);
            }
        }
        
        public static string EXCELEXPORT {
            get {
                return ResourceManager.GetString("EXCELEXPORT", resourceCulture);
            }
        }
        
        public static string EXCELIMPORT {
            get {
                return ResourceManager.GetString("EXCELIMPORT", resourceCulture);
            }
        }
        
        public static string EXPORT {
            get {
                return ResourceManager.GetString("EXPORT", resourceCulture);
            }
        }
        
        public static string EXPORTIMPORT {
            get {
                return ResourceManager.GetString("EXPORTIMPORT", resourceCulture);
            }
        }
        
        public static string FACTORYSTATE {
            get {
                return ResourceManager.GetString("FACTORYSTATE", resourceCulture);
            }
        }
        
        public static string FIBER {
            get {
                return ResourceManager.GetString("FIBER", resourceCulture);
            }
        }
        
        public static string FILE {
            get {
                return ResourceManager.GetString("FILE", resourceCulture);
            }
        }
        
        public static string FILTERING {
            get {
                return ResourceManager.GetString("FILTERING", resourceCulture);
            }
        }
        
        public static string FILTERWO {
            get {
                return ResourceManager.GetString("FILTERWO", resourceCulture);
            }
        }
        
        public static string FIND {
            get {
                return ResourceManager.GetString("FIND", resourceCulture);
            }
        }
        
        public static string FIRSTIP {
            get {
                return ResourceManager.GetString("FIRSTIP", resourceCulture);
            }
        }
        
        public static string FIRSTNAME {
            get {
                return ResourceManager.GetString("FIRSTNAME", resourceCulture);
            }
        }
        
        public static string FLOOR {
            get {
                return ResourceManager.GetString("FLOOR", resourceCulture);
            }
        }
        
        public static string FLOORINBUILDING {
            get {
                return ResourceManager.GetString("FLOORINBUILDING", resourceCulture);
            }
        }
        
        public static string FLOORS {
            get {
                return ResourceManager.GetString("FLOORS", resourceCulture);
            }
        }
        
        public static string FRIDAY {
            get {
                return ResourceManager.GetString("FRIDAY", resourceCulture);
            }
        }
        
        public static string FROM {
            get {
                return ResourceManager.GetString("FROM", resourceCulture);
            }
        }
        
        public static string FROMADDRESS {
            get {
                return ResourceManager.GetString("FROMADDRESS", resourceCulture);
            }
        }
        
        public static string FROMNAME {
            get {
                return ResourceManager.GetString("FROMNAME", resourceCulture);
            }
        }
        
        public static string FRONT {
            get {
                return ResourceManager.GetString("FRONT", resourceCulture);
            }
        }
        
        public static string FULL {
            get {
                return ResourceManager.GetString("FULL", resourceCulture);
            }
        }
        
        public static string FULLCHANNEL {
            get {
                return ResourceManager.GetString("FULLCHANNEL", resourceCulture);
            }
        }
        
        public static string FULLNAME {
            get {
                return ResourceManager.GetString("FULLNAME", resourceCulture);
            }
        }
        
        public static string FWVERSION {
            get {
                return ResourceManager.GetString("FWVERSION", resourceCulture);
            }
        }
        
        public static string GENERAL {
            get {
                return ResourceManager.GetString("GENERAL", resourceCulture);
            }
        }
        
        public static string GENERATEDREPORTS {
            get {
                return ResourceManager.GetString("GENERATEDREPORTS", resourceCulture);
            }
        }
        
        public static string GENERATEREPORT {
            get {
                return ResourceManager.GetString("GENERATEREPORT", resourceCulture);
            }
        }
        
        public static string GEOSITE {
            get {
                return ResourceManager.GetString("GEOSITE", resourceCulture);
            }
        }
        
        public static string GO_TO_ATTACHED_BACK_PORT {
            get {
                return ResourceManager.GetString("GO_TO_ATTACHED_BACK_PORT", resourceCulture);
            }
        }
        
        public static string GO_TO_ATTACHED_FRONT_PORT {
            get {
                return ResourceManager.GetString("GO_TO_ATTACHED_FRONT_PORT", resourceCulture);
            }
        }
        
        public static string GO_TO_DESIGNED_PORT {
            get {
                return ResourceManager.GetString("GO_TO_DESIGNED_PORT", resourceCulture);
            }
        }
        
        public static string GO_TO_PANEL {
            get {
                return ResourceManager.GetString("GO_TO_PANEL", resourceCulture);
            }
        }
        
        public static string GO_TO_PATCH_PORT {
            get {
                return ResourceManager.GetString("GO_TO_PATCH_PORT", resourceCulture);
            }
        }
        
        public static string GO_TO_WO_CONNECT {
            get {
                return ResourceManager.GetString("GO_TO_WO_CONNECT", resourceCulture);
            }
        }
        
        public static string GO_TO_WO_DISCONNECT {
            get {
                return ResourceManager.GetString("GO_TO_WO_DISCONNECT", resourceCulture);
            }
        }
        
        public static string GO_TO_WO_PORT {
            get {
                return ResourceManager.GetString("GO_TO_WO_PORT", resourceCulture);
            }
        }
        
        public static string GOTO {
            get {
                return ResourceManager.GetString("GOTO", resourceCulture);
            }
        }
        
        public static string GOTODEVICE {
            get {
                return ResourceManager.GetString("GOTODEVICE", resourceCulture);
            }
        }
        
        public static string GOTOOUTLET {
            get {
                return ResourceManager.GetString("GOTOOUTLET", resourceCulture);
            }
        }
        
        public static string GOTOPP {
            get {
                return ResourceManager.GetString("GOTOPP", resourceCulture);
            }
        }
        
        public static string GOTOSCANNERPORT {
            get {
                return ResourceManager.GetString("GOTOSCANNERPORT", resourceCulture);
            }
        }
        
        public static string GRAPHS {
            get {
                return ResourceManager.GetString("GRAPHS", resourceCulture);
            }
        }
        
        public static string GRAPHSTABLE {
            get {
                return ResourceManager.GetString("GRAPHSTABLE", resourceCulture);
            }
        }
        
        public static string GROUPDETAILS {
            get {
                return ResourceManager.GetString("GROUPDETAILS", resourceCulture);
            }
        }
        
        public static string GROUPNAME {
            get {
                return ResourceManager.GetString("GROUPNAME", resourceCulture);
            }
        }
        
        public static string GROUPS {
            get {
                return ResourceManager.GetString("GROUPS", resourceCulture);
            }
        }
        
        public static string GROUPSLIST {
            get {
                return ResourceManager.GetString("GROUPSLIST", resourceCulture);
            }
        }
        
        public static string HELLO {
            get {
                return ResourceManager.GetString("HELLO", resourceCulture);
            }
        }
        
        public static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }
        
        public static string HOUR {
            get {
                return ResourceManager.GetString("HOUR", resourceCulture);
            }
        }
        
        public static string HWTYPE {
            get {
                return ResourceManager.GetString("HWTYPE", resourceCulture);
            }
        }
        
        public static string HWVERSION {
            get {
                return ResourceManager.GetString("HWVERSION", resourceCulture);
            }
        }
        
        public static string ID {
            get {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }
        
        public static string IMPORT {
            get {
                return ResourceManager.GetString("IMPORT", resourceCulture);
            }
        }
        
        public static string INDEX {
            get {
                return ResourceManager.GetString("INDEX", resourceCulture);
            }
        }
        
        public static string INFRASTRUCTUREACTIONS {
            get {
                return ResourceManager.GetString("INFRASTRUCTUREACTIONS", resourceCulture);
            }
        }
        
        public static string INTERVAL {
            get {
                return ResourceManager.GetString("INTERVAL", resourceCulture);
            }
        }
        
        public static string INUSE {
            get {
                return ResourceManager.GetString("INUSE", resourceCulture);
            }
        }
        
        public static string LAN {
            get {
                return ResourceManager.GetString("LAN", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string LANSUBNET {
            get {
                return ResourceManager.GetString("LANSUBNET", resourceCulture);
            }
        }
        
        public static string LASTIP {
            get {
                return ResourceManager.GetString("LASTIP", resourceCulture);
            }
        }
        
        public static string LASTNAME {
            get {
                return ResourceManager.GetString("LASTNAME", resourceCulture);
            }
        }
        
        public static string LATITUDE {
            get {
                return ResourceManager.GetString("LATITUDE", resourceCulture);
            }
        }
        
        public static string LAYOUT {
            get {
                return ResourceManager.GetString("LAYOUT", resourceCulture);
            }
        }
        
        public static string LEGEND {
            get {
                return ResourceManager.GetString("LEGEND", resourceCulture);
            }
        }
        
        public static string LICENSE {
            get {
                return ResourceManager.GetString("LICENSE", resourceCulture);
            }
        }
        
        public static string LICENSING {
            get {
                return ResourceManager.GetString("LICENSING", resourceCulture);
            }
        }
        
        public static string LICSERVERIP {
            get {
                return ResourceManager.GetString("LICSERVERIP", resourceCulture);
            }
        }
        
        public static string LINE {
            get {
                return ResourceManager.GetString("LINE", resourceCulture);
            }
        }
        
        public static string LOCALSERVER {
            get {
                return ResourceManager.GetString("LOCALSERVER", resourceCulture);
            }
        }
        
        public static string LOCALSERVERTILES {
            get {
                return ResourceManager.GetString("LOCALSERVERTILES", resourceCulture);
            }
        }
        
        public static string LOCATEINTREE {
            get {
                return ResourceManager.GetString("LOCATEINTREE", resourceCulture);
            }
        }
        
        public static string LOCATEONMAP {
            get {
                return ResourceManager.GetString("LOCATEONMAP", resourceCulture);
            }
        }
        
        public static string LOCATION {
            get {
                return ResourceManager.GetString("LOCATION", resourceCulture);
            }
        }
        
        public static string LOG {
            get {
                return ResourceManager.GetString("LOG", resourceCulture);
            }
        }
        
        public static string LOGCOUNT {
            get {
                return ResourceManager.GetString("LOGCOUNT", resourceCulture);
            }
        }
        
        public static string LOGENTRIES {
            get {
                return ResourceManager.GetString("LOGENTRIES", resourceCulture);
            }
        }
        
        public static string LOGERROR {
            get {
                return ResourceManager.GetString("LOGERROR", resourceCulture);
            }
        }
        
        public static string LOGGEDIN {
            get {
                return ResourceManager.GetString("LOGGEDIN", resourceCulture);
            }
        }
        
        public static string LOGIN {
            get {
                return ResourceManager.GetString("LOGIN", resourceCulture);
            }
        }
        
        public static string LOGINFO {
            get {
                return ResourceManager.GetString("LOGINFO", resourceCulture);
            }
        }
        
        public static string LOGINNAME {
            get {
                return ResourceManager.GetString("LOGINNAME", resourceCulture);
            }
        }
        
        public static string LOGOUT {
            get {
                return ResourceManager.GetString("LOGOUT", resourceCulture);
            }
        }
        
        public static string LOGREPORT {
            get {
                return ResourceManager.GetString("LOGREPORT", resourceCulture);
            }
        }
        
        public static string LOGSTATISTICS {
            get {
                return ResourceManager.GetString("LOGSTATISTICS", resourceCulture);
            }
        }
        
        public static string LONGTITUDE {
            get {
                return ResourceManager.GetString("LONGTITUDE", resourceCulture);
            }
        }
        
        public static string MANAGESWITCHSUBNETS {
            get {
                return ResourceManager.GetString("MANAGESWITCHSUBNETS", resourceCulture);
            }
        }
        
        public static string MAP {
            get {
                return ResourceManager.GetString("MAP", resourceCulture);
            }
        }
        
        public static string MAPDETAILS {
            get {
                return ResourceManager.GetString("MAPDETAILS", resourceCulture);
            }
        }
        
        public static string MAPICON {
            get {
                return ResourceManager.GetString("MAPICON", resourceCulture);
            }
        }
        
        public static string MAPLIST {
            get {
                return ResourceManager.GetString("MAPLIST", resourceCulture);
            }
        }
        
        public static string MAPMANAGEMENT {
            get {
                return ResourceManager.GetString("MAPMANAGEMENT", resourceCulture);
            }
        }
        
        public static string MAPPREVIEW {
            get {
                return ResourceManager.GetString("MAPPREVIEW", resourceCulture);
            }
        }
        
        public static string MAPSOURCE {
            get {
                return ResourceManager.GetString("MAPSOURCE", resourceCulture);
            }
        }
        
        public static string MAPVIEW {
            get {
                return ResourceManager.GetString("MAPVIEW", resourceCulture);
            }
        }
        
        public static string MARKEDNUMBER {
            get {
                return ResourceManager.GetString("MARKEDNUMBER", resourceCulture);
            }
        }
        
        public static string MASTER {
            get {
                return ResourceManager.GetString("MASTER", resourceCulture);
            }
        }
        
        public static string MAX {
            get {
                return ResourceManager.GetString("MAX", resourceCulture);
            }
        }
        
        public static string MEMBER {
            get {
                return ResourceManager.GetString("MEMBER", resourceCulture);
            }
        }
        
        public static string MESSAGE {
            get {
                return ResourceManager.GetString("MESSAGE", resourceCulture);
            }
        }
        
        public static string MINIMAP {
            get {
                return ResourceManager.GetString("MINIMAP", resourceCulture);
            }
        }
        
        public static string MISSING {
            get {
                return ResourceManager.GetString("MISSING", resourceCulture);
            }
        }
        
        public static string MIXED {
            get {
                return ResourceManager.GetString("MIXED", resourceCulture);
            }
        }
        
        public static string MODELNUMBER {
            get {
                return ResourceManager.GetString("MODELNUMBER", resourceCulture);
            }
        }
        
        public static string MONDAY {
            get {
                return ResourceManager.GetString("MONDAY", resourceCulture);
            }
        }
        
        public static string MONTHS {
            get {
                return ResourceManager.GetString("MONTHS", resourceCulture);
            }
        }
        
        public static string MPO {
            get {
                return ResourceManager.GetString("MPO", resourceCulture);
            }
        }
        
        public static string MULTIBINDING {
            get {
                return ResourceManager.GetString("MULTIBINDING", resourceCulture);
            }
        }
        
        public static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        public static string NETWORKROOM {
            get {
                return ResourceManager.GetString("NETWORKROOM", resourceCulture);
            }
        }
        
        public static string NEW {
            get {
                return ResourceManager.GetString("NEW", resourceCulture);
            }
        }
        
        public static string NEWALARMS {
            get {
                return ResourceManager.GetString("NEWALARMS", resourceCulture);
            }
        }
        
        public static string NEWCLUSTER {
            get {
                return ResourceManager.GetString("NEWCLUSTER", resourceCulture);
            }
        }
        
        public static string NEWGEOSITE {
            get {
                return ResourceManager.GetString("NEWGEOSITE", resourceCulture);
            }
        }
        
        public static string NEWINSTALLATION {
            get {
                return ResourceManager.GetString("NEWINSTALLATION", resourceCulture);
            }
        }
        
        public static string NEWINSTALLATIONTIME {
            get {
                return ResourceManager.GetString("NEWINSTALLATIONTIME", resourceCulture);
            }
        }
        
        public static string NEWPWD {
            get {
                return ResourceManager.GetString("NEWPWD", resourceCulture);
            }
        }
        
        public static string NO {
            get {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }
        
        public static string NOIMAGE {
            get {
                return ResourceManager.GetString("NOIMAGE", resourceCulture);
            }
        }
        
        public static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        public static string NOTCONNECTED {
            get {
                return ResourceManager.GetString("NOTCONNECTED", resourceCulture);
            }
        }
        
        public static string NUMOFBUILDINGS {
            get {
                return ResourceManager.GetString("NUMOFBUILDINGS", resourceCulture);
            }
        }
        
        public static string NUMOFFLOORS {
            get {
                return ResourceManager.GetString("NUMOFFLOORS", resourceCulture);
            }
        }
        
        public static string NUMOFOBJECTS {
            get {
                return ResourceManager.GetString("NUMOFOBJECTS", resourceCulture);
            }
        }
        
        public static string NUMOFROOMS {
            get {
                return ResourceManager.GetString("NUMOFROOMS", resourceCulture);
            }
        }
        
        public static string NUMPORTS {
            get {
                return ResourceManager.GetString("NUMPORTS", resourceCulture);
            }
        }
        
        public static string OFEVERY {
            get {
                return ResourceManager.GetString("OFEVERY", resourceCulture);
            }
        }
        
        public static string OFF {
            get {
                return ResourceManager.GetString("OFF", resourceCulture);
            }
        }
        
        public static string OFFLINE {
            get {
                return ResourceManager.GetString("OFFLINE", resourceCulture);
            }
        }
        
        public static string OFFLINEMODE {
            get {
                return ResourceManager.GetString("OFFLINEMODE", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OLDETECTED {
            get {
                return ResourceManager.GetString("OLDETECTED", resourceCulture);
            }
        }
        
        public static string OLDPWD {
            get {
                return ResourceManager.GetString("OLDPWD", resourceCulture);
            }
        }
        
        public static string ONLINE {
            get {
                return ResourceManager.GetString("ONLINE", resourceCulture);
            }
        }
        
        public static string OPEN_CONSOLE {
            get {
                return ResourceManager.GetString("OPEN_CONSOLE", resourceCulture);
            }
        }
        
        public static string OPENDATE {
            get {
                return ResourceManager.GetString("OPENDATE", resourceCulture);
            }
        }
        
        public static string OPENSTREETMAPCOMTRIBUTORS {
            get {
                return ResourceManager.GetString("OPENSTREETMAPCOMTRIBUTORS", resourceCulture);
            }
        }
        
        public static string OPENSTREETMAPLINK {
            get {
                return ResourceManager.GetString("OPENSTREETMAPLINK", resourceCulture);
            }
        }
        
        public static string OUTLET {
            get {
                return ResourceManager.GetString("OUTLET", resourceCulture);
            }
        }
        
        public static string OUTLETDISTRIBUTION {
            get {
                return ResourceManager.GetString("OUTLETDISTRIBUTION", resourceCulture);
            }
        }
        
        public static string OUTLETLOCATION {
            get {
                return ResourceManager.GetString("OUTLETLOCATION", resourceCulture);
            }
        }
        
        public static string OUTLETS {
            get {
                return ResourceManager.GetString("OUTLETS", resourceCulture);
            }
        }
        
        public static string OUTLETSENTRIES {
            get {
                return ResourceManager.GetString("OUTLETSENTRIES", resourceCulture);
            }
        }
        
        public static string OUTLETSREPORT {
            get {
                return ResourceManager.GetString("OUTLETSREPORT", resourceCulture);
            }
        }
        
        public static string OUTLETSSTATISTICS {
            get {
                return ResourceManager.GetString("OUTLETSSTATISTICS", resourceCulture);
            }
        }
        
        public static string OUTLETSTATUS {
            get {
                return ResourceManager.GetString("OUTLETSTATUS", resourceCulture);
            }
        }
        
        public static string OUTOF {
            get {
                return ResourceManager.GetString("OUTOF", resourceCulture);
            }
        }
        
        public static string PANEL {
            get {
                return ResourceManager.GetString("PANEL", resourceCulture);
            }
        }
        
        public static string PANELHWTYPE {
            get {
                return ResourceManager.GetString("PANELHWTYPE", resourceCulture);
            }
        }
        
        public static string PANELORWAO {
            get {
                return ResourceManager.GetString("PANELORWAO", resourceCulture);
            }
        }
        
        public static string PANELPORT {
            get {
                return ResourceManager.GetString("PANELPORT", resourceCulture);
            }
        }
        
        public static string PANELS {
            get {
                return ResourceManager.GetString("PANELS", resourceCulture);
            }
        }
        
        public static string PANELSCAN {
            get {
                return ResourceManager.GetString("PANELSCAN", resourceCulture);
            }
        }
        
        public static string PANELSCANTIME {
            get {
                return ResourceManager.GetString("PANELSCANTIME", resourceCulture);
            }
        }
        
        public static string PANELTYPE {
            get {
                return ResourceManager.GetString("PANELTYPE", resourceCulture);
            }
        }
        
        public static string PARTIAL {
            get {
                return ResourceManager.GetString("PARTIAL", resourceCulture);
            }
        }
        
        public static string PARTIALCHANNEL {
            get {
                return ResourceManager.GetString("PARTIALCHANNEL", resourceCulture);
            }
        }
        
        public static string PARTIALFULL {
            get {
                return ResourceManager.GetString("PARTIALFULL", resourceCulture);
            }
        }
        
        public static string PASSIVE {
            get {
                return ResourceManager.GetString("PASSIVE", resourceCulture);
            }
        }
        
        public static string PASSIVELCLC {
            get {
                return ResourceManager.GetString("PASSIVELCLC", resourceCulture);
            }
        }
        
        public static string PASSIVELCMPO {
            get {
                return ResourceManager.GetString("PASSIVELCMPO", resourceCulture);
            }
        }
        
        public static string PASSIVEMPOMPO {
            get {
                return ResourceManager.GetString("PASSIVEMPOMPO", resourceCulture);
            }
        }
        
        public static string PASSIVEORWAO_DCDISABLED {
            get {
                return ResourceManager.GetString("PASSIVEORWAO_DCDISABLED", resourceCulture);
            }
        }
        
        public static string PASSIVEPANEL {
            get {
                return ResourceManager.GetString("PASSIVEPANEL", resourceCulture);
            }
        }
        
        public static string PASSIVEPANELBACK {
            get {
                return ResourceManager.GetString("PASSIVEPANELBACK", resourceCulture);
            }
        }
        
        public static string PASSIVEPANELFRONT {
            get {
                return ResourceManager.GetString("PASSIVEPANELFRONT", resourceCulture);
            }
        }
        
        public static string PASSIVEPORT {
            get {
                return ResourceManager.GetString("PASSIVEPORT", resourceCulture);
            }
        }
        
        public static string PASSIVESCMPO {
            get {
                return ResourceManager.GetString("PASSIVESCMPO", resourceCulture);
            }
        }
        
        public static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        public static string PASTDUE {
            get {
                return ResourceManager.GetString("PASTDUE", resourceCulture);
            }
        }
        
        public static string PASTDUEWO {
            get {
                return ResourceManager.GetString("PASTDUEWO", resourceCulture);
            }
        }
        
        public static string PATCHCORD {
            get {
                return ResourceManager.GetString("PATCHCORD", resourceCulture);
            }
        }
        
        public static string PATCHCORDSCAN {
            get {
                return ResourceManager.GetString("PATCHCORDSCAN", resourceCulture);
            }
        }
        
        public static string PATCHCORDSCANTIME {
            get {
                return ResourceManager.GetString("PATCHCORDSCANTIME", resourceCulture);
            }
        }
        
        public static string PATCHED {
            get {
                return ResourceManager.GetString("PATCHED", resourceCulture);
            }
        }
        
        public static string PERMISSIONGROUP {
            get {
                return ResourceManager.GetString("PERMISSIONGROUP", resourceCulture);
            }
        }
        
        public static string PERMISSIONS {
            get {
                return ResourceManager.GetString("PERMISSIONS", resourceCulture);
            }
        }
        
        public static string PHONE {
            get {
                return ResourceManager.GetString("PHONE", resourceCulture);
            }
        }
        
        public static string PIE {
            get {
                return ResourceManager.GetString("PIE", resourceCulture);
            }
        }
        
        public static string POEMODE {
            get {
                return ResourceManager.GetString("POEMODE", resourceCulture);
            }
        }
        
        public static string PORT {
            get {
                return ResourceManager.GetString("PORT", resourceCulture);
            }
        }
        
        public static string PORTNUMBER {
            get {
                return ResourceManager.GetString("PORTNUMBER", resourceCulture);
            }
        }
        
        public static string PORTSOFBACK {
            get {
                return ResourceManager.GetString("PORTSOFBACK", resourceCulture);
            }
        }
        
        public static string PORTSOFCC {
            get {
                return ResourceManager.GetString("PORTSOFCC", resourceCulture);
            }
        }
        
        public static string PORTSOFFRONT {
            get {
                return ResourceManager.GetString("PORTSOFFRONT", resourceCulture);
            }
        }
        
        public static string PORTSOFPP {
            get {
                return ResourceManager.GetString("PORTSOFPP", resourceCulture);
            }
        }
        
        public static string PORTSTATE {
            get {
                return ResourceManager.GetString("PORTSTATE", resourceCulture);
            }
        }
        
        public static string PORTTYPE {
            get {
                return ResourceManager.GetString("PORTTYPE", resourceCulture);
            }
        }
        
        public static string PORTUSAGE {
            get {
                return ResourceManager.GetString("PORTUSAGE", resourceCulture);
            }
        }
        
        public static string POSITION {
            get {
                return ResourceManager.GetString("POSITION", resourceCulture);
            }
        }
        
        public static string PPPANEL {
            get {
                return ResourceManager.GetString("PPPANEL", resourceCulture);
            }
        }
        
        public static string PPPANELBACK {
            get {
                return ResourceManager.GetString("PPPANELBACK", resourceCulture);
            }
        }
        
        public static string PPPANELFRONT {
            get {
                return ResourceManager.GetString("PPPANELFRONT", resourceCulture);
            }
        }
        
        public static string PPTOOUTLET {
            get {
                return ResourceManager.GetString("PPTOOUTLET", resourceCulture);
            }
        }
        
        public static string PROPERTIES {
            get {
                return ResourceManager.GetString("PROPERTIES", resourceCulture);
            }
        }
        
        public static string QUICKINSTALLATION {
            get {
                return ResourceManager.GetString("QUICKINSTALLATION", resourceCulture);
            }
        }
        
        public static string QUICKINSTALLATIONTIME {
            get {
                return ResourceManager.GetString("QUICKINSTALLATIONTIME", resourceCulture);
            }
        }
        
        public static string RACK {
            get {
                return ResourceManager.GetString("RACK", resourceCulture);
            }
        }
        
        public static string RACKENDDEVICE {
            get {
                return ResourceManager.GetString("RACKENDDEVICE", resourceCulture);
            }
        }
        
        public static string RACKEQTYPE {
            get {
                return ResourceManager.GetString("RACKEQTYPE", resourceCulture);
            }
        }
        
        public static string RACKEQUIPMENT {
            get {
                return ResourceManager.GetString("RACKEQUIPMENT", resourceCulture);
            }
        }
        
        public static string RACKEQUIPMENTDISTRIBUTION {
            get {
                return ResourceManager.GetString("RACKEQUIPMENTDISTRIBUTION", resourceCulture);
            }
        }
        
        public static string RACKEQUIPMENTENTRIES {
            get {
                return ResourceManager.GetString("RACKEQUIPMENTENTRIES", resourceCulture);
            }
        }
        
        public static string RACKEQUIPMENTREPORT {
            get {
                return ResourceManager.GetString("RACKEQUIPMENTREPORT", resourceCulture);
            }
        }
        
        public static string RACKEQUIPMENTSTATISTICS {
            get {
                return ResourceManager.GetString("RACKEQUIPMENTSTATISTICS", resourceCulture);
            }
        }
        
        public static string RACKNAMES {
            get {
                return ResourceManager.GetString("RACKNAMES", resourceCulture);
            }
        }
        
        public static string RACKPANELPORT {
            get {
                return ResourceManager.GetString("RACKPANELPORT", resourceCulture);
            }
        }
        
        public static string RACKSINROOM {
            get {
                return ResourceManager.GetString("RACKSINROOM", resourceCulture);
            }
        }
        
        public static string REAR {
            get {
                return ResourceManager.GetString("REAR", resourceCulture);
            }
        }
        
        public static string RECUREEVERY {
            get {
                return ResourceManager.GetString("RECUREEVERY", resourceCulture);
            }
        }
        
        public static string REFRESHING {
            get {
                return ResourceManager.GetString("REFRESHING", resourceCulture);
            }
        }
        
        public static string RELATIVE {
            get {
                return ResourceManager.GetString("RELATIVE", resourceCulture);
            }
        }
        
        public static string REMARKS {
            get {
                return ResourceManager.GetString("REMARKS", resourceCulture);
            }
        }
        
        public static string REMOVE_FROM_DESIGN {
            get {
                return ResourceManager.GetString("REMOVE_FROM_DESIGN", resourceCulture);
            }
        }
        
        public static string REPORT {
            get {
                return ResourceManager.GetString("REPORT", resourceCulture);
            }
        }
        
        public static string REPORTS {
            get {
                return ResourceManager.GetString("REPORTS", resourceCulture);
            }
        }
        
        public static string REPORTTEMPDEFINITION {
            get {
                return ResourceManager.GetString("REPORTTEMPDEFINITION", resourceCulture);
            }
        }
        
        public static string REPORTTEMPMANAGER {
            get {
                return ResourceManager.GetString("REPORTTEMPMANAGER", resourceCulture);
            }
        }
        
        public static string RESCAN_OUTLET {
            get {
                return ResourceManager.GetString("RESCAN_OUTLET", resourceCulture);
            }
        }
        
        public static string RESCANPANELPATCHCORDS {
            get {
                return ResourceManager.GetString("RESCANPANELPATCHCORDS", resourceCulture);
            }
        }
        
        public static string RESCANSCANNERPATCHCORDS {
            get {
                return ResourceManager.GetString("RESCANSCANNERPATCHCORDS", resourceCulture);
            }
        }
        
        public static string RESETPASSWORD {
            get {
                return ResourceManager.GetString("RESETPASSWORD", resourceCulture);
            }
        }
        
        public static string RESTOREMAPS {
            get {
                return ResourceManager.GetString("RESTOREMAPS", resourceCulture);
            }
        }
        
        public static string RESUMEFROMSERVER {
            get {
                return ResourceManager.GetString("RESUMEFROMSERVER", resourceCulture);
            }
        }
        
        public static string ROOM {
            get {
                return ResourceManager.GetString("ROOM", resourceCulture);
            }
        }
        
        public static string ROOMS {
            get {
                return ResourceManager.GetString("ROOMS", resourceCulture);
            }
        }
        
        public static string ROOMSINFLOOR {
            get {
                return ResourceManager.GetString("ROOMSINFLOOR", resourceCulture);
            }
        }
        
        public static string SATURDAY {
            get {
                return ResourceManager.GetString("SATURDAY", resourceCulture);
            }
        }
        
        public static string SAVE {
            get {
                return ResourceManager.GetString("SAVE", resourceCulture);
            }
        }
        
        public static string SAVETEMPLATE {
            get {
                return ResourceManager.GetString("SAVETEMPLATE", resourceCulture);
            }
        }
        
        public static string SAVETOFILE {
            get {
                return ResourceManager.GetString("SAVETOFILE", resourceCulture);
            }
        }
        
        public static string SCANNER {
            get {
                return ResourceManager.GetString("SCANNER", resourceCulture);
            }
        }
        
        public static string SCANNER_576 {
            get {
                return ResourceManager.GetString("SCANNER_576", resourceCulture);
            }
        }
        
        public static string SCANNER_96 {
            get {
                return ResourceManager.GetString("SCANNER_96", resourceCulture);
            }
        }
        
        public static string SCANNERCC {
            get {
                return ResourceManager.GetString("SCANNERCC", resourceCulture);
            }
        }
        
        public static string SCANNERCCCONTACT {
            get {
                return ResourceManager.GetString("SCANNERCCCONTACT", resourceCulture);
            }
        }
        
        public static string SCANNERID {
            get {
                return ResourceManager.GetString("SCANNERID", resourceCulture);
            }
        }
        
        public static string SCANNERIP {
            get {
                return ResourceManager.GetString("SCANNERIP", resourceCulture);
            }
        }
        
        public static string SCANNERLIC {
            get {
                return ResourceManager.GetString("SCANNERLIC", resourceCulture);
            }
        }
        
        public static string SCANNERPORT {
            get {
                return ResourceManager.GetString("SCANNERPORT", resourceCulture);
            }
        }
        
        public static string SCANNERPP {
            get {
                return ResourceManager.GetString("SCANNERPP", resourceCulture);
            }
        }
        
        public static string SCANNERPPCONTACT {
            get {
                return ResourceManager.GetString("SCANNERPPCONTACT", resourceCulture);
            }
        }
        
        public static string SCANNERS {
            get {
                return ResourceManager.GetString("SCANNERS", resourceCulture);
            }
        }
        
        public static string SCANNERSLIST {
            get {
                return ResourceManager.GetString("SCANNERSLIST", resourceCulture);
            }
        }
        
        public static string SCHEDULEDBACKUPS {
            get {
                return ResourceManager.GetString("SCHEDULEDBACKUPS", resourceCulture);
            }
        }
        
        public static string SCHEDULING {
            get {
                return ResourceManager.GetString("SCHEDULING", resourceCulture);
            }
        }
        
        public static string SEARCH {
            get {
                return ResourceManager.GetString("SEARCH", resourceCulture);
            }
        }
        
        public static string SECURITYLEVEL {
            get {
                return ResourceManager.GetString("SECURITYLEVEL", resourceCulture);
            }
        }
        
        public static string SELECTALL {
            get {
                return ResourceManager.GetString("SELECTALL", resourceCulture);
            }
        }
        
        public static string SELECTED {
            get {
                return ResourceManager.GetString("SELECTED", resourceCulture);
            }
        }
        
        public static string SENDINTERVAL {
            get {
                return ResourceManager.GetString("SENDINTERVAL", resourceCulture);
            }
        }
        
        public static string SERVER {
            get {
                return ResourceManager.GetString("SERVER", resourceCulture);
            }
        }
        
        public static string SERVER_OFFLINE {
            get {
                return ResourceManager.GetString("SERVER_OFFLINE", resourceCulture);
            }
        }
        
        public static string SERVERADDRESS {
            get {
                return ResourceManager.GetString("SERVERADDRESS", resourceCulture);
            }
        }
        
        public static string SERVERCONFIG {
            get {
                return ResourceManager.GetString("SERVERCONFIG", resourceCulture);
            }
        }
        
        public static string SERVERCULTURE {
            get {
                return ResourceManager.GetString("SERVERCULTURE", resourceCulture);
            }
        }
        
        public static string SERVERDATETIME {
            get {
                return ResourceManager.GetString("SERVERDATETIME", resourceCulture);
            }
        }
        
        public static string SERVERIP {
            get {
                return ResourceManager.GetString("SERVERIP", resourceCulture);
            }
        }
        
        public static string SERVERNAME {
            get {
                return ResourceManager.GetString("SERVERNAME", resourceCulture);
            }
        }
        
        public static string SERVERORDEVICE {
            get {
                return ResourceManager.GetString("SERVERORDEVICE", resourceCulture);
            }
        }
        
        public static string SERVERORDEVICE_DCDISABLED {
            get {
                return ResourceManager.GetString("SERVERORDEVICE_DCDISABLED", resourceCulture);
            }
        }
        
        public static string SERVERPORT {
            get {
                return ResourceManager.GetString("SERVERPORT", resourceCulture);
            }
        }
        
        public static string SERVERS {
            get {
                return ResourceManager.GetString("SERVERS", resourceCulture);
            }
        }
        
        public static string SERVERVERSION {
            get {
                return ResourceManager.GetString("SERVERVERSION", resourceCulture);
            }
        }
        
        public static string SERVERWANNAME {
            get {
                return ResourceManager.GetString("SERVERWANNAME", resourceCulture);
            }
        }
        
        public static string SET {
            get {
                return ResourceManager.GetString("SET", resourceCulture);
            }
        }
        
        public static string SET_LED_OFF {
            get {
                return ResourceManager.GetString("SET_LED_OFF", resourceCulture);
            }
        }
        
        public static string SET_LED_ON {
            get {
                return ResourceManager.GetString("SET_LED_ON", resourceCulture);
            }
        }
        
        public static string SHOW {
            get {
                return ResourceManager.GetString("SHOW", resourceCulture);
            }
        }
        
        public static string SHOW_BACK_PORT {
            get {
                return ResourceManager.GetString("SHOW_BACK_PORT", resourceCulture);
            }
        }
        
        public static string SHOW_FRONT_PORT {
            get {
                return ResourceManager.GetString("SHOW_FRONT_PORT", resourceCulture);
            }
        }
        
        public static string SHOWCHANNELSTATE {
            get {
                return ResourceManager.GetString("SHOWCHANNELSTATE", resourceCulture);
            }
        }
        
        public static string SHOWCONNECTIONSTATE {
            get {
                return ResourceManager.GetString("SHOWCONNECTIONSTATE", resourceCulture);
            }
        }
        
        public static string SHOWFIRST {
            get {
                return ResourceManager.GetString("SHOWFIRST", resourceCulture);
            }
        }
        
        public static string SHOWONLEFT {
            get {
                return ResourceManager.GetString("SHOWONLEFT", resourceCulture);
            }
        }
        
        public static string SHOWONRIGHT {
            get {
                return ResourceManager.GetString("SHOWONRIGHT", resourceCulture);
            }
        }
        
        public static string SINGLEDOUBLEVIEW {
            get {
                return ResourceManager.GetString("SINGLEDOUBLEVIEW", resourceCulture);
            }
        }
        
        public static string SINGLEVIEW {
            get {
                return ResourceManager.GetString("SINGLEVIEW", resourceCulture);
            }
        }
        
        public static string SITE {
            get {
                return ResourceManager.GetString("SITE", resourceCulture);
            }
        }
        
        public static string SITENAME {
            get {
                return ResourceManager.GetString("SITENAME", resourceCulture);
            }
        }
        
        public static string SITEOFCOMPANY {
            get {
                return ResourceManager.GetString("SITEOFCOMPANY", resourceCulture);
            }
        }
        
        public static string SITES {
            get {
                return ResourceManager.GetString("SITES", resourceCulture);
            }
        }
        
        public static string SIZE {
            get {
                return ResourceManager.GetString("SIZE", resourceCulture);
            }
        }
        
        public static string SMART {
            get {
                return ResourceManager.GetString("SMART", resourceCulture);
            }
        }
        
        public static string SMARTPANEL {
            get {
                return ResourceManager.GetString("SMARTPANEL", resourceCulture);
            }
        }
        
        public static string SMTP {
            get {
                return ResourceManager.GetString("SMTP", resourceCulture);
            }
        }
        
        public static string SMTPAUTHENTICATION {
            get {
                return ResourceManager.GetString("SMTPAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string SMTPORT {
            get {
                return ResourceManager.GetString("SMTPORT", resourceCulture);
            }
        }
        
        public static string SMTPSERVERCFG {
            get {
                return ResourceManager.GetString("SMTPSERVERCFG", resourceCulture);
            }
        }
        
        public static string SNMPAGENTCFG {
            get {
                return ResourceManager.GetString("SNMPAGENTCFG", resourceCulture);
            }
        }
        
        public static string SNMPDETAILS {
            get {
                return ResourceManager.GetString("SNMPDETAILS", resourceCulture);
            }
        }
        
        public static string SPACER {
            get {
                return ResourceManager.GetString("SPACER", resourceCulture);
            }
        }
        
        public static string SSLENABLE {
            get {
                return ResourceManager.GetString("SSLENABLE", resourceCulture);
            }
        }
        
        public static string STARTDATE {
            get {
                return ResourceManager.GetString("STARTDATE", resourceCulture);
            }
        }
        
        public static string STARTDATEFROM {
            get {
                return ResourceManager.GetString("STARTDATEFROM", resourceCulture);
            }
        }
        
        public static string STARTDATETIME {
            get {
                return ResourceManager.GetString("STARTDATETIME", resourceCulture);
            }
        }
        
        public static string STARTDISCOVERY {
            get {
                return ResourceManager.GetString("STARTDISCOVERY", resourceCulture);
            }
        }
        
        public static string STARTINGINDEX {
            get {
                return ResourceManager.GetString("STARTINGINDEX", resourceCulture);
            }
        }
        
        public static string STARTUPMODE {
            get {
                return ResourceManager.GetString("STARTUPMODE", resourceCulture);
            }
        }
        
        public static string STATUS {
            get {
                return ResourceManager.GetString("STATUS", resourceCulture);
            }
        }
        
        public static string STATUSES {
            get {
                return ResourceManager.GetString("STATUSES", resourceCulture);
            }
        }
        
        public static string SUBMIT {
            get {
                return ResourceManager.GetString("SUBMIT", resourceCulture);
            }
        }
        
        public static string SUNDAY {
            get {
                return ResourceManager.GetString("SUNDAY", resourceCulture);
            }
        }
        
        public static string SWITCH {
            get {
                return ResourceManager.GetString("SWITCH", resourceCulture);
            }
        }
        
        public static string SWITCHES {
            get {
                return ResourceManager.GetString("SWITCHES", resourceCulture);
            }
        }
        
        public static string SWITCHLIST {
            get {
                return ResourceManager.GetString("SWITCHLIST", resourceCulture);
            }
        }
        
        public static string SWITCHMEMBER {
            get {
                return ResourceManager.GetString("SWITCHMEMBER", resourceCulture);
            }
        }
        
        public static string SWITCHPORT {
            get {
                return ResourceManager.GetString("SWITCHPORT", resourceCulture);
            }
        }
        
        public static string SWITCHPORTLIST {
            get {
                return ResourceManager.GetString("SWITCHPORTLIST", resourceCulture);
            }
        }
        
        public static string SWVERSION {
            get {
                return ResourceManager.GetString("SWVERSION", resourceCulture);
            }
        }
        
        public static string SYNC {
            get {
                return ResourceManager.GetString("SYNC", resourceCulture);
            }
        }
        
        public static string SYSTEM {
            get {
                return ResourceManager.GetString("SYSTEM", resourceCulture);
            }
        }
        
        public static string SYSTEMCONTACT {
            get {
                return ResourceManager.GetString("SYSTEMCONTACT", resourceCulture);
            }
        }
        
        public static string SYSTEMDESC {
            get {
                return ResourceManager.GetString("SYSTEMDESC", resourceCulture);
            }
        }
        
        public static string SYSTEMLOC {
            get {
                return ResourceManager.GetString("SYSTEMLOC", resourceCulture);
            }
        }
        
        public static string SYSTEMNAME {
            get {
                return ResourceManager.GetString("SYSTEMNAME", resourceCulture);
            }
        }
        
        public static string SYSTEMSERVS {
            get {
                return ResourceManager.GetString("SYSTEMSERVS", resourceCulture);
            }
        }
        
        public static string TEMPLATES {
            get {
                return ResourceManager.GetString("TEMPLATES", resourceCulture);
            }
        }
        
        public static string TEST {
            get {
                return ResourceManager.GetString("TEST", resourceCulture);
            }
        }
        
        public static string THRESHOLD {
            get {
                return ResourceManager.GetString("THRESHOLD", resourceCulture);
            }
        }
        
        public static string THURSDAY {
            get {
                return ResourceManager.GetString("THURSDAY", resourceCulture);
            }
        }
        
        public static string TIMESTAMP {
            get {
                return ResourceManager.GetString("TIMESTAMP", resourceCulture);
            }
        }
        
        public static string TO {
            get {
                return ResourceManager.GetString("TO", resourceCulture);
            }
        }
        
        public static string TOGGLINGTIME {
            get {
                return ResourceManager.GetString("TOGGLINGTIME", resourceCulture);
            }
        }
        
        public static string TRANSITIONENABLED {
            get {
                return ResourceManager.GetString("TRANSITIONENABLED", resourceCulture);
            }
        }
        
        public static string TRAPCLIENTDETAILS {
            get {
                return ResourceManager.GetString("TRAPCLIENTDETAILS", resourceCulture);
            }
        }
        
        public static string TRAPCLIENTSLIST {
            get {
                return ResourceManager.GetString("TRAPCLIENTSLIST", resourceCulture);
            }
        }
        
        public static string TREE {
            get {
                return ResourceManager.GetString("TREE", resourceCulture);
            }
        }
        
        public static string TUESDAY {
            get {
                return ResourceManager.GetString("TUESDAY", resourceCulture);
            }
        }
        
        public static string TYPE {
            get {
                return ResourceManager.GetString("TYPE", resourceCulture);
            }
        }
        
        public static string TYPES {
            get {
                return ResourceManager.GetString("TYPES", resourceCulture);
            }
        }
        
        public static string TYPICALSTATE {
            get {
                return ResourceManager.GetString("TYPICALSTATE", resourceCulture);
            }
        }
        
        public static string UNDETECTED {
            get {
                return ResourceManager.GetString("UNDETECTED", resourceCulture);
            }
        }
        
        public static string UNSCANNED {
            get {
                return ResourceManager.GetString("UNSCANNED", resourceCulture);
            }
        }
        
        public static string UNSELECTALL {
            get {
                return ResourceManager.GetString("UNSELECTALL", resourceCulture);
            }
        }
        
        public static string UNSTABLE {
            get {
                return ResourceManager.GetString("UNSTABLE", resourceCulture);
            }
        }
        
        public static string UNUSED {
            get {
                return ResourceManager.GetString("UNUSED", resourceCulture);
            }
        }
        
        public static string UNUSEDPORTS {
            get {
                return ResourceManager.GetString("UNUSEDPORTS", resourceCulture);
            }
        }
        
        public static string UPLINKPORT {
            get {
                return ResourceManager.GetString("UPLINKPORT", resourceCulture);
            }
        }
        
        public static string UPLOADFILE {
            get {
                return ResourceManager.GetString("UPLOADFILE", resourceCulture);
            }
        }
        
        public static string UPOSITION {
            get {
                return ResourceManager.GetString("UPOSITION", resourceCulture);
            }
        }
        
        public static string URL {
            get {
                return ResourceManager.GetString("URL", resourceCulture);
            }
        }
        
        public static string USED {
            get {
                return ResourceManager.GetString("USED", resourceCulture);
            }
        }
        
        public static string USEDPORTS {
            get {
                return ResourceManager.GetString("USEDPORTS", resourceCulture);
            }
        }
        
        public static string USER {
            get {
                return ResourceManager.GetString("USER", resourceCulture);
            }
        }
        
        public static string USERDETAILS {
            get {
                return ResourceManager.GetString("USERDETAILS", resourceCulture);
            }
        }
        
        public static string USERNAME {
            get {
                return ResourceManager.GetString("USERNAME", resourceCulture);
            }
        }
        
        public static string USERS {
            get {
                return ResourceManager.GetString("USERS", resourceCulture);
            }
        }
        
        public static string USERSLIST {
            get {
                return ResourceManager.GetString("USERSLIST", resourceCulture);
            }
        }
        
        public static string USIZE {
            get {
                return ResourceManager.GetString("USIZE", resourceCulture);
            }
        }
        
        public static string VALID {
            get {
                return ResourceManager.GetString("VALID", resourceCulture);
            }
        }
        
        public static string VALIDATE {
            get {
                return ResourceManager.GetString("VALIDATE", resourceCulture);
            }
        }
        
        public static string VALUES {
            get {
                return ResourceManager.GetString("VALUES", resourceCulture);
            }
        }
        
        public static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }
        
        public static string VIEW {
            get {
                return ResourceManager.GetString("VIEW", resourceCulture);
            }
        }
        
        public static string VIEWALARMS {
            get {
                return ResourceManager.GetString("VIEWALARMS", resourceCulture);
            }
        }
        
        public static string VIEWCONFIGURATION {
            get {
                return ResourceManager.GetString("VIEWCONFIGURATION", resourceCulture);
            }
        }
        
        public static string VIEWDASHBOARD {
            get {
                return ResourceManager.GetString("VIEWDASHBOARD", resourceCulture);
            }
        }
        
        public static string VIEWDATABASECONFIGURATION {
            get {
                return ResourceManager.GetString("VIEWDATABASECONFIGURATION", resourceCulture);
            }
        }
        
        public static string VIEWDISCOVERY {
            get {
                return ResourceManager.GetString("VIEWDISCOVERY", resourceCulture);
            }
        }
        
        public static string VIEWFORMAT {
            get {
                return ResourceManager.GetString("VIEWFORMAT", resourceCulture);
            }
        }
        
        public static string VIEWIMMEDIATEREPORT {
            get {
                return ResourceManager.GetString("VIEWIMMEDIATEREPORT", resourceCulture);
            }
        }
        
        public static string VIEWLICENSING {
            get {
                return ResourceManager.GetString("VIEWLICENSING", resourceCulture);
            }
        }
        
        public static string VIEWLOG {
            get {
                return ResourceManager.GetString("VIEWLOG", resourceCulture);
            }
        }
        
        public static string VIEWMAPS {
            get {
                return ResourceManager.GetString("VIEWMAPS", resourceCulture);
            }
        }
        
        public static string VIEWPERMISSIONS {
            get {
                return ResourceManager.GetString("VIEWPERMISSIONS", resourceCulture);
            }
        }
        
        public static string VIEWREPORTS {
            get {
                return ResourceManager.GetString("VIEWREPORTS", resourceCulture);
            }
        }
        
        public static string VIEWSCANNERS {
            get {
                return ResourceManager.GetString("VIEWSCANNERS", resourceCulture);
            }
        }
        
        public static string VIEWSERVERCONFIGURATION {
            get {
                return ResourceManager.GetString("VIEWSERVERCONFIGURATION", resourceCulture);
            }
        }
        
        public static string VIEWSMTP {
            get {
                return ResourceManager.GetString("VIEWSMTP", resourceCulture);
            }
        }
        
        public static string VIEWSNMP {
            get {
                return ResourceManager.GetString("VIEWSNMP", resourceCulture);
            }
        }
        
        public static string VIEWUSERS {
            get {
                return ResourceManager.GetString("VIEWUSERS", resourceCulture);
            }
        }
        
        public static string VIEWWORKAREA {
            get {
                return ResourceManager.GetString("VIEWWORKAREA", resourceCulture);
            }
        }
        
        public static string VIEWWORKORDERS {
            get {
                return ResourceManager.GetString("VIEWWORKORDERS", resourceCulture);
            }
        }
        
        public static string VIRTUALPATH {
            get {
                return ResourceManager.GetString("VIRTUALPATH", resourceCulture);
            }
        }
        
        public static string VISIBLE {
            get {
                return ResourceManager.GetString("VISIBLE", resourceCulture);
            }
        }
        
        public static string WAO {
            get {
                return ResourceManager.GetString("WAO", resourceCulture);
            }
        }
        
        public static string WEDNESDAY {
            get {
                return ResourceManager.GetString("WEDNESDAY", resourceCulture);
            }
        }
        
        public static string WEEKS {
            get {
                return ResourceManager.GetString("WEEKS", resourceCulture);
            }
        }
        
        public static string WIREMANAGER {
            get {
                return ResourceManager.GetString("WIREMANAGER", resourceCulture);
            }
        }
        
        public static string WOCOUNT {
            get {
                return ResourceManager.GetString("WOCOUNT", resourceCulture);
            }
        }
        
        public static string WOENTRIES {
            get {
                return ResourceManager.GetString("WOENTRIES", resourceCulture);
            }
        }
        
        public static string WOREPORT {
            get {
                return ResourceManager.GetString("WOREPORT", resourceCulture);
            }
        }
        
        public static string WORKAREA {
            get {
                return ResourceManager.GetString("WORKAREA", resourceCulture);
            }
        }
        
        public static string WORKORDER {
            get {
                return ResourceManager.GetString("WORKORDER", resourceCulture);
            }
        }
        
        public static string WORKORDERS {
            get {
                return ResourceManager.GetString("WORKORDERS", resourceCulture);
            }
        }
        
        public static string WOSTATISTICS {
            get {
                return ResourceManager.GetString("WOSTATISTICS", resourceCulture);
            }
        }
        
        public static string WOSTATUS {
            get {
                return ResourceManager.GetString("WOSTATUS", resourceCulture);
            }
        }
        
        public static string WOTYPE {
            get {
                return ResourceManager.GetString("WOTYPE", resourceCulture);
            }
        }
        
        public static string YES {
            get {
                return ResourceManager.GetString("YES", resourceCulture);
            }
        }
    }
}
