namespace SiteLicenseServer.CentralLicenseService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogCategory", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web.Managers")]
    public enum LogCategory : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Site = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        License = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scanner = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URL = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScannerStatus", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web.Managers")]
    public enum ScannerStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        New = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Matched = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Site Only")]
        SiteOnly = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Double Site")]
        DoubleSite = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AlarmStatus", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web.Managers")]
    public enum AlarmStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        New = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Open = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Closed = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SchedulingType", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public enum SchedulingType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hourly = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Daily = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekly = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yearly = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://zenmezo.com", ConfigurationName="CentralLicenseService.LicenseService")]
    public interface LicenseService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/AddUrl", ReplyAction="http://zenmezo.com/LicenseService/AddUrlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/AddUrlExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.LicenseUrl AddUrl(SiteLicenseServer.CentralLicenseService.LicenseUrl url);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/UpdateUrl", ReplyAction="http://zenmezo.com/LicenseService/UpdateUrlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/UpdateUrlExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.LicenseUrl UpdateUrl(SiteLicenseServer.CentralLicenseService.LicenseUrl url);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/DeleteUrl", ReplyAction="http://zenmezo.com/LicenseService/DeleteUrlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/DeleteUrlExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void DeleteUrl(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetUrl", ReplyAction="http://zenmezo.com/LicenseService/GetUrlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetUrlExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.LicenseUrl GetUrl(string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetAllUrls", ReplyAction="http://zenmezo.com/LicenseService/GetAllUrlsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetAllUrlsExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.LicenseUrl[] GetAllUrls();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/AddSite", ReplyAction="http://zenmezo.com/LicenseService/AddSiteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/AddSiteExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Site AddSite(string siteName, string siteServerName, string contactPersonName, string phone, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/UpdateSite", ReplyAction="http://zenmezo.com/LicenseService/UpdateSiteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/UpdateSiteExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void UpdateSite(SiteLicenseServer.CentralLicenseService.Site site);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetSites", ReplyAction="http://zenmezo.com/LicenseService/GetSitesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetSitesExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Site[] GetSites();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/CreateNewLicense", ReplyAction="http://zenmezo.com/LicenseService/CreateNewLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/CreateNewLicenseExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Site CreateNewLicense(SiteLicenseServer.CentralLicenseService.Site site, SiteLicenseServer.CentralLicenseService.License license);

        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetLicenseFile", ReplyAction="http://zenmezo.com/LicenseService/GetLicenseFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetLicenseFileExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        string GetLicenseFile(int siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/ImportRequestFile", ReplyAction="http://zenmezo.com/LicenseService/ImportRequestFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/ImportRequestFileExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Site ImportRequestFile(int siteId, string requestFile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/ReissueLicense", ReplyAction="http://zenmezo.com/LicenseService/ReissueLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/ReissueLicenseExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        string ReissueLicense(out string message, string licenseData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/AddUser", ReplyAction="http://zenmezo.com/LicenseService/AddUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/AddUserExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.User AddUser(SiteLicenseServer.CentralLicenseService.User user, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/UpdateUser", ReplyAction="http://zenmezo.com/LicenseService/UpdateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/UpdateUserExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.User UpdateUser(SiteLicenseServer.CentralLicenseService.User user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/DeleteUser", ReplyAction="http://zenmezo.com/LicenseService/DeleteUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/DeleteUserExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void DeleteUser(int userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetUser", ReplyAction="http://zenmezo.com/LicenseService/GetUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetUserExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.User GetUser(string username);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetCurrentUser", ReplyAction="http://zenmezo.com/LicenseService/GetCurrentUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetCurrentUserExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.User GetCurrentUser();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetAllUsers", ReplyAction="http://zenmezo.com/LicenseService/GetAllUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetAllUsersExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.User[] GetAllUsers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/CheckPassword", ReplyAction="http://zenmezo.com/LicenseService/CheckPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/CheckPasswordExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        bool CheckPassword(string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/ChangePassword", ReplyAction="http://zenmezo.com/LicenseService/ChangePasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/ChangePasswordExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        bool ChangePassword(string username, string oldPassword, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/ResetPassword", ReplyAction="http://zenmezo.com/LicenseService/ResetPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/ResetPasswordExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void ResetPassword(string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetAllGroups", ReplyAction="http://zenmezo.com/LicenseService/GetAllGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetAllGroupsExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.PermGroup[] GetAllGroups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetGroup", ReplyAction="http://zenmezo.com/LicenseService/GetGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetGroupExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.PermGroup GetGroup(int permGroupId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetAlarms", ReplyAction="http://zenmezo.com/LicenseService/GetAlarmsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetAlarmsExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Alarm[] GetAlarms();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/UpdateAlarm", ReplyAction="http://zenmezo.com/LicenseService/UpdateAlarmResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/UpdateAlarmExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void UpdateAlarm(int alarmId, SiteLicenseServer.CentralLicenseService.AlarmStatus status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/AddScanner", ReplyAction="http://zenmezo.com/LicenseService/AddScannerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/AddScannerExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void AddScanner(int scannerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/UpdateSchedulingBackup", ReplyAction="http://zenmezo.com/LicenseService/UpdateSchedulingBackupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/UpdateSchedulingBackupExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void UpdateSchedulingBackup(SiteLicenseServer.CentralLicenseService.SchedulingType type, int frequency, int monthInYear, System.DayOfWeek dayOfWeek, int dayInMonth, int hour);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetSchedulingBackup", ReplyAction="http://zenmezo.com/LicenseService/GetSchedulingBackupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetSchedulingBackupExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Schedule GetSchedulingBackup();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/BackupDatabase", ReplyAction="http://zenmezo.com/LicenseService/BackupDatabaseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/BackupDatabaseExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void BackupDatabase();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/GetLog", ReplyAction="http://zenmezo.com/LicenseService/GetLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/GetLogExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        SiteLicenseServer.CentralLicenseService.Log[] GetLog();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/ClearLog", ReplyAction="http://zenmezo.com/LicenseService/ClearLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/ClearLogExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void ClearLog();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/EnumStub", ReplyAction="http://zenmezo.com/LicenseService/EnumStubResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Exception), Action="http://zenmezo.com/LicenseService/EnumStubExceptionFault", Name="Exception", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void EnumStub(SiteLicenseServer.CentralLicenseService.LogCategory category);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://zenmezo.com/LicenseService/Stub", ReplyAction="http://zenmezo.com/LicenseService/StubResponse")]
        void Stub(SiteLicenseServer.CentralLicenseService.ScannerStatus scannerStatus);
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseUrl", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class LicenseUrl {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Site", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class Site {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class License {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="User", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class User {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PermGroup", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class PermGroup {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Alarm", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class Alarm {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class Schedule {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Log", Namespace="http://schemas.datacontract.org/2004/07/CentralLicenseManager.Web")]
    public partial class Log {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class LicenseServiceClient : System.ServiceModel.ClientBase<SiteLicenseServer.CentralLicenseService.LicenseService>, SiteLicenseServer.CentralLicenseService.LicenseService {
        
        public LicenseServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SiteLicenseServer.CentralLicenseService.LicenseUrl AddUrl(SiteLicenseServer.CentralLicenseService.LicenseUrl url) {
            return base.Channel.AddUrl(url);
        }
        
        public SiteLicenseServer.CentralLicenseService.LicenseUrl UpdateUrl(SiteLicenseServer.CentralLicenseService.LicenseUrl url) {
            return base.Channel.UpdateUrl(url);
        }
        
        public void DeleteUrl(int id) {
            base.Channel.DeleteUrl(id);
        }
        
        public SiteLicenseServer.CentralLicenseService.LicenseUrl GetUrl(string path) {
            return base.Channel.GetUrl(path);
        }
        
        public SiteLicenseServer.CentralLicenseService.LicenseUrl[] GetAllUrls() {
            return base.Channel.GetAllUrls();
        }
        
        public SiteLicenseServer.CentralLicenseService.Site AddSite(string siteName, string siteServerName, string contactPersonName, string phone, string email) {
            return base.Channel.AddSite(siteName, siteServerName, contactPersonName, phone, email);
        }
        
        public void UpdateSite(SiteLicenseServer.CentralLicenseService.Site site) {
            base.Channel.UpdateSite(site);
        }
        
        public SiteLicenseServer.CentralLicenseService.Site[] GetSites() {
            return base.Channel.GetSites();
        }
        
        public SiteLicenseServer.CentralLicenseService.Site CreateNewLicense(SiteLicenseServer.CentralLicenseService.Site site, SiteLicenseServer.CentralLicenseService.License license) {
            return base.Channel.CreateNewLicense(site, license);
        }
        
        public string GetLicenseFile(int siteId) {
            return base.Channel.GetLicenseFile(siteId);
        }
        
        public SiteLicenseServer.CentralLicenseService.Site ImportRequestFile(int siteId, string requestFile) {
            return base.Channel.ImportRequestFile(siteId, requestFile);
        }
        
        public string ReissueLicense(out string message, string licenseData) {
            return base.Channel.ReissueLicense(out message, licenseData);
        }
        
        public SiteLicenseServer.CentralLicenseService.User AddUser(SiteLicenseServer.CentralLicenseService.User user, string password) {
            return base.Channel.AddUser(user, password);
        }
        
        public SiteLicenseServer.CentralLicenseService.User UpdateUser(SiteLicenseServer.CentralLicenseService.User user) {
            return base.Channel.UpdateUser(user);
        }
        
        public void DeleteUser(int userId) {
            base.Channel.DeleteUser(userId);
        }
        
        public SiteLicenseServer.CentralLicenseService.User GetUser(string username) {
            return base.Channel.GetUser(username);
        }
        
        public SiteLicenseServer.CentralLicenseService.User GetCurrentUser() {
            return base.Channel.GetCurrentUser();
        }
        
        public SiteLicenseServer.CentralLicenseService.User[] GetAllUsers() {
            return base.Channel.GetAllUsers();
        }
        
        public bool CheckPassword(string username, string password) {
            return base.Channel.CheckPassword(username, password);
        }
        
        public bool ChangePassword(string username, string oldPassword, string newPassword) {
            return base.Channel.ChangePassword(username, oldPassword, newPassword);
        }
        
        public void ResetPassword(string username, string password) {
            base.Channel.ResetPassword(username, password);
        }
        
        public SiteLicenseServer.CentralLicenseService.PermGroup[] GetAllGroups() {
            return base.Channel.GetAllGroups();
        }
        
        public SiteLicenseServer.CentralLicenseService.PermGroup GetGroup(int permGroupId) {
            return base.Channel.GetGroup(permGroupId);
        }
        
        public SiteLicenseServer.CentralLicenseService.Alarm[] GetAlarms() {
            return base.Channel.GetAlarms();
        }
        
        public void UpdateAlarm(int alarmId, SiteLicenseServer.CentralLicenseService.AlarmStatus status) {
            base.Channel.UpdateAlarm(alarmId, status);
        }
        
        public void AddScanner(int scannerId) {
            base.Channel.AddScanner(scannerId);
        }
        
        public void UpdateSchedulingBackup(SiteLicenseServer.CentralLicenseService.SchedulingType type, int frequency, int monthInYear, System.DayOfWeek dayOfWeek, int dayInMonth, int hour) {
            base.Channel.UpdateSchedulingBackup(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
        }
        
        public SiteLicenseServer.CentralLicenseService.Schedule GetSchedulingBackup() {
            return base.Channel.GetSchedulingBackup();
        }
        
        public void BackupDatabase() {
            base.Channel.BackupDatabase();
        }
        
        public SiteLicenseServer.CentralLicenseService.Log[] GetLog() {
            return base.Channel.GetLog();
        }
        
        public void ClearLog() {
            base.Channel.ClearLog();
        }
        
        public void EnumStub(SiteLicenseServer.CentralLicenseService.LogCategory category) {
            base.Channel.EnumStub(category);
        }
        
        public void Stub(SiteLicenseServer.CentralLicenseService.ScannerStatus scannerStatus) {
            base.Channel.Stub(scannerStatus);
        }
    }
}
