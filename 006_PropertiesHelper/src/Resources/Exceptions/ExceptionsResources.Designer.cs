namespace PropertiesHelper.Resources.Exceptions {
    using System;
    
    
    /// <summary>
    ///   מחלקת משאב מוקלדת עבור חיפוש לפי מחרוזות וכו'.
    /// </summary>
    // מחלקה זו נוצרה באופן אוטומטי על-ידי מחלקה StronglyTypedResorceBuilder
    // שנוצרה באופן אוטומטי על-ידי כלי כגון ResGen או Visual Studio.
    // כדי להוסיף או להסיר חבר, ערוך את הקובץ .ResX ואז הפעל שוב את ResGen
    // עם האפשרות /str או הפעל מחדש את Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ExceptionsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionsResources() {
        }
        
        /// <summary>
        ///   מחזיר את ResourceManager ממחלקה זאת במטמון.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PropertiesHelper.Resources.Exceptions.ExceptionsResources", typeof(ExceptionsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   עוקף את מאפיין שרשור-נוכחי של CurrentUICulture עבור כל
        ///   חיפושי משאבים באמצעות מחלקת משאב מוקלדת זאת.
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
        ///   Looks up a localized string similar to A TCP address item cannot be reused - that is it cannot be assigned to another equipment if it has been attached to an equipment previously and the page has not been refreshed..
        /// </summary>
        public static string Address_ExistingCannotBeAssigned {
            get {
                return ResourceManager.GetString("Address_ExistingCannotBeAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified address item because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Address_NotExists {
            get {
                return ResourceManager.GetString("Address_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Smart channels cannot be larger than capacity..
        /// </summary>
        public static string Channel_TooManySmart {
            get {
                return ResourceManager.GetString("Channel_TooManySmart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type of a connected port..
        /// </summary>
        public static string ContactPort_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("ContactPort_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access selected alarm: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_Alarm_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_Alarm_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database connection problem detected. Please try to refresh the page, if the problem persists, please contact your administrator or technical support with the following error message: &quot;{0}&quot;..
        /// </summary>
        public static string Dashboard_CriticalError {
            get {
                return ResourceManager.GetString("Dashboard_CriticalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected graph mentions non-existing server(s). A server was probably removed by another user..
        /// </summary>
        public static string Dashboard_Graph_HasNoServer {
            get {
                return ResourceManager.GetString("Dashboard_Graph_HasNoServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use specified license: a license with same name already exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_License_Exists {
            get {
                return ResourceManager.GetString("Dashboard_License_Exists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot load license &quot;{0}&quot;: this license isn&apos;t allowed for this version of Dashboard..
        /// </summary>
        public static string Dashboard_License_LoadingNotAllowed {
            get {
                return ResourceManager.GetString("Dashboard_License_LoadingNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find selected license: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_License_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_License_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot save key file: it no longer exists in database. Please refresh the page..
        /// </summary>
        public static string Dashboard_License_NotExistsInDB {
            get {
                return ResourceManager.GetString("Dashboard_License_NotExistsInDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map file format not supported..
        /// </summary>
        public static string Dashboard_Map_BadFileFormat {
            get {
                return ResourceManager.GetString("Dashboard_Map_BadFileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded snapshot exceeds map server limits..
        /// </summary>
        public static string Dashboard_Map_ExceedsLimit {
            get {
                return ResourceManager.GetString("Dashboard_Map_ExceedsLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map file format not supported (could not extract image from map)..
        /// </summary>
        public static string Dashboard_Map_ExtractFailed {
            get {
                return ResourceManager.GetString("Dashboard_Map_ExtractFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed: A snapshot file is already uploaded to map server..
        /// </summary>
        public static string Dashboard_Map_FileIsUploaded {
            get {
                return ResourceManager.GetString("Dashboard_Map_FileIsUploaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No DNS name to connect http server for map server..
        /// </summary>
        public static string Dashboard_Map_NoDNS {
            get {
                return ResourceManager.GetString("Dashboard_Map_NoDNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access selected dashboard: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object reference not set to an instance of an object. Object might be not loaded. Please re-open the page..
        /// </summary>
        public static string Dashboard_NullReference {
            get {
                return ResourceManager.GetString("Dashboard_NullReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation failed due to database error..
        /// </summary>
        public static string Dashboard_OperationFailed {
            get {
                return ResourceManager.GetString("Dashboard_OperationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access selected server: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_Server_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_Server_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot save file: it no longer exists in database. Please refresh the page..
        /// </summary>
        public static string Dashboard_Server_NotExistsInDB {
            get {
                return ResourceManager.GetString("Dashboard_Server_NotExistsInDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access selected site: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Dashboard_Site_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_Site_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create dashboard from snapshot: a dashboard with same name already exists..
        /// </summary>
        public static string Dashboard_Template_Exists {
            get {
                return ResourceManager.GetString("Dashboard_Template_Exists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot save dashboard file: it no longer exists in database. Please refresh the page..
        /// </summary>
        public static string Dashboard_Template_NotExistsInDB {
            get {
                return ResourceManager.GetString("Dashboard_Template_NotExistsInDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use specified url: it is already in use. Please refresh the page..
        /// </summary>
        public static string Dashboard_UrlExists {
            get {
                return ResourceManager.GetString("Dashboard_UrlExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use specified login name: a user with same login already exists..
        /// </summary>
        public static string Dashboard_User_Exists {
            get {
                return ResourceManager.GetString("Dashboard_User_Exists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access selected user: he/she doesn&apos;t exists anymore. Please refresh the page..
        /// </summary>
        public static string Dashboard_User_NotExists {
            get {
                return ResourceManager.GetString("Dashboard_User_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete last dashboard administrator..
        /// </summary>
        public static string Dashboard_UserCantDeleteLastAdmin {
            get {
                return ResourceManager.GetString("Dashboard_UserCantDeleteLastAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot log in: specified username or password is wrong..
        /// </summary>
        public static string Dashboard_UserInvalidLogin {
            get {
                return ResourceManager.GetString("Dashboard_UserInvalidLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot log out: this user is not logged in..
        /// </summary>
        public static string Dashboard_UserIsNotLoggedIn {
            get {
                return ResourceManager.GetString("Dashboard_UserIsNotLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conversion from old DB versions is not supported..
        /// </summary>
        public static string DB_CannotConvertOldVersions {
            get {
                return ResourceManager.GetString("DB_CannotConvertOldVersions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: one of this device&apos;s ports (patchcords) is already attached to another port..
        /// </summary>
        public static string Device_AttachedAlready {
            get {
                return ResourceManager.GetString("Device_AttachedAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified device because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Device_NotExists {
            get {
                return ResourceManager.GetString("Device_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete domains: some users are members of these domains..
        /// </summary>
        public static string Domain_Delete_User {
            get {
                return ResourceManager.GetString("Domain_Delete_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A domain with the same name already exists..
        /// </summary>
        public static string Domain_SameDomainExists {
            get {
                return ResourceManager.GetString("Domain_SameDomainExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete selected location: it contains sub-locations..
        /// </summary>
        public static string Location_CannotDeleteCompany {
            get {
                return ResourceManager.GetString("Location_CannotDeleteCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified location type is invalid for selected location..
        /// </summary>
        public static string Location_InvalidType {
            get {
                return ResourceManager.GetString("Location_InvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified location because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Location_NotExists {
            get {
                return ResourceManager.GetString("Location_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: one of this outlet&apos;s ports is already attached to another device..
        /// </summary>
        public static string Outlet_AttachedToDeviceAlready {
            get {
                return ResourceManager.GetString("Outlet_AttachedToDeviceAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process:  one of the outlet&apos;s ports is attached to another port..
        /// </summary>
        public static string Outlet_AttachedToPortAlready {
            get {
                return ResourceManager.GetString("Outlet_AttachedToPortAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified outlet because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Outlet_NotExists {
            get {
                return ResourceManager.GetString("Outlet_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: one or more panel&apos;s ports already attached to another port..
        /// </summary>
        public static string Panel_AttachedAlready {
            get {
                return ResourceManager.GetString("Panel_AttachedAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach panel ports of type CC to panel ports of type Inter.
        /// </summary>
        public static string Panel_CannotAttachCrossToInter {
            get {
                return ResourceManager.GetString("Panel_CannotAttachCrossToInter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach panel ports of type Inter or CC to panel ports of type CC.
        /// </summary>
        public static string Panel_CannotAttachInterCCtoCross {
            get {
                return ResourceManager.GetString("Panel_CannotAttachInterCCtoCross", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach panel ports of the specified types..
        /// </summary>
        public static string Panel_CannotAttachInvalidTypes {
            get {
                return ResourceManager.GetString("Panel_CannotAttachInvalidTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach panels with different number of ports.
        /// </summary>
        public static string Panel_CannotAttachWrongPortsNumber {
            get {
                return ResourceManager.GetString("Panel_CannotAttachWrongPortsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified panel because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Panel_NotExists {
            get {
                return ResourceManager.GetString("Panel_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type ({0}) of a panel while it has other port type ({1})..
        /// </summary>
        public static string Panel_UpdateFailed_CannotChangeHwType {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_CannotChangeHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel but its hardware type since there are connected WOs..
        /// </summary>
        public static string Panel_UpdateFailed_CannotChangePanelType {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_CannotChangePanelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel version once it&apos;s already connected (this is a CAT5/6).
        /// </summary>
        public static string Panel_UpdateFailed_CannotChangePanelVersion {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_CannotChangePanelVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel port number since it reduces capacity below already used capacity ({0}/{1})..
        /// </summary>
        public static string Panel_UpdateFailed_ChannelsLimit {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_ChannelsLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannon update {0} architecture panel to {1} architecture panel..
        /// </summary>
        public static string Panel_UpdateFailed_ContactPanelArchitecture {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_ContactPanelArchitecture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot detach panel ports from associated scanner..
        /// </summary>
        public static string Panel_UpdateFailed_DetachFromScanner {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_DetachFromScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel architecture: detach the outlets from the cross-connect panel ports first..
        /// </summary>
        public static string Panel_UpdateFailed_DetachOutletFromCC {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_DetachOutletFromCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot detach panel ports since they&apos;re online..
        /// </summary>
        public static string Panel_UpdateFailed_DetachPorts {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_DetachPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel architecture: detach the switch ports from the patch panel ports first..
        /// </summary>
        public static string Panel_UpdateFailed_DetachSwitchFromPP {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_DetachSwitchFromPP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel port number has been increased, and now WO cannot be connected. Please disconnect existing patchcords first..
        /// </summary>
        public static string Panel_UpdateFailed_DisconnectPatchCords {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_DisconnectPatchCords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot update panel since you exceed your license limits. Please contact us.
        /// </summary>
        public static string Panel_UpdateFailed_LicenseError {
            get {
                return ResourceManager.GetString("Panel_UpdateFailed_LicenseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A passive patch panel cannot be connected because its outlet already has a connection point..
        /// </summary>
        public static string PanelPort_AlreadyHasWO {
            get {
                return ResourceManager.GetString("PanelPort_AlreadyHasWO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: panel port {0} is already attached to another port..
        /// </summary>
        public static string PanelPort_AttachedAlready {
            get {
                return ResourceManager.GetString("PanelPort_AttachedAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach CC port to a panel port..
        /// </summary>
        public static string PanelPort_CannotAttachCcToPanel {
            get {
                return ResourceManager.GetString("PanelPort_CannotAttachCcToPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot attach CC panel port to outlet port..
        /// </summary>
        public static string PanelPort_CannotAttachCrossToOutlet {
            get {
                return ResourceManager.GetString("PanelPort_CannotAttachCrossToOutlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel from CC to Inter since it&apos;s already connected..
        /// </summary>
        public static string PanelPort_CannotChangeCcToInterInCross {
            get {
                return ResourceManager.GetString("PanelPort_CannotChangeCcToInterInCross", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel from Inter to CC since it&apos;s connected to another panel port..
        /// </summary>
        public static string PanelPort_CannotChangeToCrossInInter {
            get {
                return ResourceManager.GetString("PanelPort_CannotChangeToCrossInInter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WO is not connected to a panel port..
        /// </summary>
        public static string PanelPort_NotAttached {
            get {
                return ResourceManager.GetString("PanelPort_NotAttached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified panel port ({0}) because it no longer exists. Please refresh the page..
        /// </summary>
        public static string PanelPort_NotExists {
            get {
                return ResourceManager.GetString("PanelPort_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change panel port to InterPC since it&apos;s connected to WO..
        /// </summary>
        public static string PanelPort_UpdateFailed_InterWithPC {
            get {
                return ResourceManager.GetString("PanelPort_UpdateFailed_InterWithPC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use port map to update ports tree view since panel objects are not connected to scanner..
        /// </summary>
        public static string Panels_NotAttachedToScanner {
            get {
                return ResourceManager.GetString("Panels_NotAttachedToScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change the type of a passive panel..
        /// </summary>
        public static string PassivePanel_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("PassivePanel_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A passive patch panel outlet cannot be connected because its have a connection point..
        /// </summary>
        public static string PassivePort_AlreadyHasWO {
            get {
                return ResourceManager.GetString("PassivePort_AlreadyHasWO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change passive panel hw type to a non passive type..
        /// </summary>
        public static string PassivePort_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("PassivePort_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot import new panel: Will not attach ports to Scanner since its online..
        /// </summary>
        public static string PC_CreateFailed_AttachWhenOnline {
            get {
                return ResourceManager.GetString("PC_CreateFailed_AttachWhenOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When opening a map from database the user has to have read permissions only..
        /// </summary>
        public static string PC_CreateFailed_NoPanelPorts {
            get {
                return ResourceManager.GetString("PC_CreateFailed_NoPanelPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot import new panel: Only attaching ports to a scanner is supported..
        /// </summary>
        public static string PC_CreateFailed_PanelPortsNotAttached {
            get {
                return ResourceManager.GetString("PC_CreateFailed_PanelPortsNotAttached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign Panel Ports to Scanner in the connectivity dialog before going online..
        /// </summary>
        public static string PC_OnlineAttach {
            get {
                return ResourceManager.GetString("PC_OnlineAttach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified permission: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Perm_NotExists {
            get {
                return ResourceManager.GetString("Perm_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete deletion process: containing permission group has some users..
        /// </summary>
        public static string PermGroup_CannotDeleteWithUsers {
            get {
                return ResourceManager.GetString("PermGroup_CannotDeleteWithUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No permission group name is given..
        /// </summary>
        public static string PermGroup_NoName {
            get {
                return ResourceManager.GetString("PermGroup_NoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use selected permission group: it no longer exists..
        /// </summary>
        public static string PermGroup_NotExists {
            get {
                return ResourceManager.GetString("PermGroup_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A permission group with the same name already exists..
        /// </summary>
        public static string PermGroup_SameName {
            get {
                return ResourceManager.GetString("PermGroup_SameName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified picture because it has been assigned to floor(s). Please refresh the page..
        /// </summary>
        public static string Picture_AssignedToFloor {
            get {
                return ResourceManager.GetString("Picture_AssignedToFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified picture because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Picture_NotExists {
            get {
                return ResourceManager.GetString("Picture_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid switch type (must be correct PoE type or None)..
        /// </summary>
        public static string POE_InvalidSwitchPortType {
            get {
                return ResourceManager.GetString("POE_InvalidSwitchPortType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use specified PoE type..
        /// </summary>
        public static string Poe_InvalidType {
            get {
                return ResourceManager.GetString("Poe_InvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: some of panel&apos;s ports already attached to another port..
        /// </summary>
        public static string Port_AttachedAlready {
            get {
                return ResourceManager.GetString("Port_AttachedAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified port is not connected..
        /// </summary>
        public static string Port_NotAttached {
            get {
                return ResourceManager.GetString("Port_NotAttached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified port because it no longer exists. Please refresh the page..
        /// </summary>
        public static string Port_NotExists {
            get {
                return ResourceManager.GetString("Port_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port attachment cannot be performed: none of ports&apos; ports is an outlet..
        /// </summary>
        public static string PortConnections_InvalidPortAttachment {
            get {
                return ResourceManager.GetString("PortConnections_InvalidPortAttachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid number of &quot;U&quot; units..
        /// </summary>
        public static string Rack_InvalidNumOfU {
            get {
                return ResourceManager.GetString("Rack_InvalidNumOfU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cassettes cannot be inserted into cassette-based rack equipment ports..
        /// </summary>
        public static string RackEquip_CassetteNotSupported {
            get {
                return ResourceManager.GetString("RackEquip_CassetteNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified rack equipment because it no longer exists. Please refresh the page..
        /// </summary>
        public static string RackEquip_NotExists {
            get {
                return ResourceManager.GetString("RackEquip_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of cassettes cannot be such that it total cassette ports will be greater than 4 times the number of this rack equipment ports..
        /// </summary>
        public static string RackEquip_NumOfCassettes {
            get {
                return ResourceManager.GetString("RackEquip_NumOfCassettes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of rack equipment ports must be a positive number..
        /// </summary>
        public static string RackEquipment_InvalidNumOfPorts {
            get {
                return ResourceManager.GetString("RackEquipment_InvalidNumOfPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid rack equipment type..
        /// </summary>
        public static string RackEquipment_InvalidType {
            get {
                return ResourceManager.GetString("RackEquipment_InvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change orientation while ports are connected..
        /// </summary>
        public static string RackEquipment_MismatchOrientation {
            get {
                return ResourceManager.GetString("RackEquipment_MismatchOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified equipment because it no longer exists. Please refresh the page..
        /// </summary>
        public static string RackEquipment_NotExists {
            get {
                return ResourceManager.GetString("RackEquipment_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete selected template: It has dependent reports..
        /// </summary>
        public static string Report_CannotDeleteWithReports {
            get {
                return ResourceManager.GetString("Report_CannotDeleteWithReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected report is corrupted: the template of this report no longer exists..
        /// </summary>
        public static string Report_Corrupted {
            get {
                return ResourceManager.GetString("Report_Corrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use selected report: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Report_NotExists {
            get {
                return ResourceManager.GetString("Report_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified report template name because this name already exists. Please refresh the page..
        /// </summary>
        public static string Report_SameTemplateNameExists {
            get {
                return ResourceManager.GetString("Report_SameTemplateNameExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified report template because it has no name. Please refresh the page..
        /// </summary>
        public static string Report_TemplateNoName {
            get {
                return ResourceManager.GetString("Report_TemplateNoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use selected template: it no longer exists. Please refresh the page..
        /// </summary>
        public static string Report_TemplateNotExists {
            get {
                return ResourceManager.GetString("Report_TemplateNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report category is missing..
        /// </summary>
        public static string Reports_ReportCategoryIsMissing {
            get {
                return ResourceManager.GetString("Reports_ReportCategoryIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file format is not supported..
        /// </summary>
        public static string Reports_ReportFormatNotSupported {
            get {
                return ResourceManager.GetString("Reports_ReportFormatNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report name is missing..
        /// </summary>
        public static string Reports_ReportNameIsMissing {
            get {
                return ResourceManager.GetString("Reports_ReportNameIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No scanner hardware exists within the current license limits. Check your License in File-&gt;License..
        /// </summary>
        public static string ScannerLicense_Limit {
            get {
                return ResourceManager.GetString("ScannerLicense_Limit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No scanner hardware exists within the current license limits..
        /// </summary>
        public static string ScannerLicense_NotExists {
            get {
                return ResourceManager.GetString("ScannerLicense_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: cannot attach ports that are already attached..
        /// </summary>
        public static string ScannerPort_AttachedAlready {
            get {
                return ResourceManager.GetString("ScannerPort_AttachedAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: one or more disconnected panel ports are attached..
        /// </summary>
        public static string ScannerPort_CannotAttachDisconnected {
            get {
                return ResourceManager.GetString("ScannerPort_CannotAttachDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete attachment process: Scanner port cannot be attached to a passive panel..
        /// </summary>
        public static string ScannerPort_CannotAttachPassivePanel {
            get {
                return ResourceManager.GetString("ScannerPort_CannotAttachPassivePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create a Work Order with dynamic scan mode..
        /// </summary>
        public static string ScannerPort_CannotCreateWO {
            get {
                return ResourceManager.GetString("ScannerPort_CannotCreateWO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified scanner port because it no longer exists. Please refresh the page..
        /// </summary>
        public static string ScannerPort_NotExists {
            get {
                return ResourceManager.GetString("ScannerPort_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type of a server that is associated with any equipment..
        /// </summary>
        public static string Server_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("Server_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified server port because the it has already connected to WO. Please refresh the page..
        /// </summary>
        public static string ServerPort_AlreadyHasWO {
            get {
                return ResourceManager.GetString("ServerPort_AlreadyHasWO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only one Connection point is supported. Please detach the Work Order using the Patch Cords management page..
        /// </summary>
        public static string ServerPort_CannotAttach {
            get {
                return ResourceManager.GetString("ServerPort_CannotAttach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type of a server port that is associated with other equipment ports..
        /// </summary>
        public static string ServerPort_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("ServerPort_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database notification for &apos;{0}&apos;.
        /// </summary>
        public static string Smtp_Subject {
            get {
                return ResourceManager.GetString("Smtp_Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified switch port because it has already connected to another patchcord..
        /// </summary>
        public static string SwitchPort_AlreadyHasWO {
            get {
                return ResourceManager.GetString("SwitchPort_AlreadyHasWO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type of a switch port that is associated with other equipment ports..
        /// </summary>
        public static string SwitchPort_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("SwitchPort_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified switch port ({0}) because it no longer exists. Please refresh the page..
        /// </summary>
        public static string SwitchPort_NotExists {
            get {
                return ResourceManager.GetString("SwitchPort_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change hardware type of a switch that is associated with any equipment..
        /// </summary>
        public static string Swtich_CannotUpdateHwType {
            get {
                return ResourceManager.GetString("Swtich_CannotUpdateHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete permission group changing process: Cannot change group of your own user..
        /// </summary>
        public static string User_CannotChangePermGroup {
            get {
                return ResourceManager.GetString("User_CannotChangePermGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete deletion process: containing user has some work orders related to it..
        /// </summary>
        public static string User_Delete_WorkOrder {
            get {
                return ResourceManager.GetString("User_Delete_WorkOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete current process: user has insufficient privlidges..
        /// </summary>
        public static string User_InsufficientPrivileges {
            get {
                return ResourceManager.GetString("User_InsufficientPrivileges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login credentials are not correct..
        /// </summary>
        public static string User_InvalidLogin {
            get {
                return ResourceManager.GetString("User_InvalidLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User permissions list is corrupted. Cannot load permissions..
        /// </summary>
        public static string User_InvalidPermissions {
            get {
                return ResourceManager.GetString("User_InvalidPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete logout process: user was not logged in..
        /// </summary>
        public static string User_IsNotLoggedIn {
            get {
                return ResourceManager.GetString("User_IsNotLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot use the specified user because he/she no longer exists..
        /// </summary>
        public static string User_NotExists {
            get {
                return ResourceManager.GetString("User_NotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A user with same login already exists..
        /// </summary>
        public static string User_SameLoginExists {
            get {
                return ResourceManager.GetString("User_SameLoginExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A user with same mail address already exists..
        /// </summary>
        public static string User_SameMailExists {
            get {
                return ResourceManager.GetString("User_SameMailExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User isn&apos;t authenticated..
        /// </summary>
        public static string UserNotAuthenticated {
            get {
                return ResourceManager.GetString("UserNotAuthenticated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete work order deletion process: this is current work order of some ports..
        /// </summary>
        public static string WO_CannotDeleteCurrent {
            get {
                return ResourceManager.GetString("WO_CannotDeleteCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CC patchcords can&apos;t be connected to a panel..
        /// </summary>
        public static string WO_ContactPort_CreossConnectCC {
            get {
                return ResourceManager.GetString("WO_ContactPort_CreossConnectCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected end device ports are not valid (end device must have a single visible port)..
        /// </summary>
        public static string WO_EndDevicePort_CannotCreate {
            get {
                return ResourceManager.GetString("WO_EndDevicePort_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified work order type is invalid for selected ports..
        /// </summary>
        public static string WO_IncorrectType {
            get {
                return ResourceManager.GetString("WO_IncorrectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start date must not be later than end date..
        /// </summary>
        public static string WO_InvalidDates {
            get {
                return ResourceManager.GetString("WO_InvalidDates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outlets&apos; patchcords can&apos;t be CC..
        /// </summary>
        public static string WO_Outlet_CrossConnectCC {
            get {
                return ResourceManager.GetString("WO_Outlet_CrossConnectCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected outlet and device ports are not valid..
        /// </summary>
        public static string WO_OutletDevice_CannotCreate {
            get {
                return ResourceManager.GetString("WO_OutletDevice_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected outlet ports are not valid..
        /// </summary>
        public static string WO_OutletPort_CannotCreate {
            get {
                return ResourceManager.GetString("WO_OutletPort_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected patch panel  and device ports are not valid (device must have a single port)..
        /// </summary>
        public static string WO_PanelEndDevice_CannotCreate {
            get {
                return ResourceManager.GetString("WO_PanelEndDevice_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: patch panels ports are already connected..
        /// </summary>
        public static string WO_PanelPanel_CannotCreate {
            get {
                return ResourceManager.GetString("WO_PanelPanel_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CC can be connected between the panel ports, not patch cords (to change to inter)..
        /// </summary>
        public static string WO_PanelPanel_CrossConnectCC {
            get {
                return ResourceManager.GetString("WO_PanelPanel_CrossConnectCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected panel and passive ports are not valid (the panel must be attached to a scanner)..
        /// </summary>
        public static string WO_PassivePort_CannotCreate {
            get {
                return ResourceManager.GetString("WO_PassivePort_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Passive ports&apos; patchcords can&apos;t be CC..
        /// </summary>
        public static string WO_PassivePort_CrossConnectCC {
            get {
                return ResourceManager.GetString("WO_PassivePort_CrossConnectCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected passive and server ports are not valid (the passive port must be attached to a scanned panel)..
        /// </summary>
        public static string WO_PassiveServer_CannotCreate {
            get {
                return ResourceManager.GetString("WO_PassiveServer_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: an inter panel port cannot be created with other port type..
        /// </summary>
        public static string WO_PatchCord_CannotCreateWithInter {
            get {
                return ResourceManager.GetString("WO_PatchCord_CannotCreateWithInter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When creating a work order, at least one panel port must be involved..
        /// </summary>
        public static string WO_PatchCord_NoPanelPorts {
            get {
                return ResourceManager.GetString("WO_PatchCord_NoPanelPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create work order: selected switch and panel ports are not valid (the panel must be attached to a scanner)..
        /// </summary>
        public static string WO_SwitchPort_CannotCreate {
            get {
                return ResourceManager.GetString("WO_SwitchPort_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch ports&apos; patchcords can&apos;t be CC..
        /// </summary>
        public static string WO_SwitchPort_CrossConnectPP {
            get {
                return ResourceManager.GetString("WO_SwitchPort_CrossConnectPP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot complete work order update process: wrong number of ports, or ports not exists..
        /// </summary>
        public static string WO_UpdateFailed {
            get {
                return ResourceManager.GetString("WO_UpdateFailed", resourceCulture);
            }
        }
    }
}
