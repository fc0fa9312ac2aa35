namespace ObnoLix.SiteLicenseService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScannerPortType", Namespace="http://schemas.datacontract.org/2004/07/SiteLicenseServer")]
    public enum ScannerPortType : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PP = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CC = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SiteLicenseService.LicenseService")]
    public interface LicenseService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/SetNewLicense", ReplyAction="http://tempuri.org/LicenseService/SetNewLicenseResponse")]
        bool SetNewLicense(string licenseData);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/SetNewLicense", ReplyAction="http://tempuri.org/LicenseService/SetNewLicenseResponse")]
        System.IAsyncResult BeginSetNewLicense(string licenseData, System.AsyncCallback callback, object asyncState);
        
        bool EndSetNewLicense(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/Validate", ReplyAction="http://tempuri.org/LicenseService/ValidateResponse")]
        ServerLicense Validate(string serverName, string serverVersion, System.Collections.Generic.Dictionary<int, SiteLicenseManagerPort[]> scannersWithPorts, SiteLicenseManagerAuthorizedPanel[] panels);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/Validate", ReplyAction="http://tempuri.org/LicenseService/ValidateResponse")]
        System.IAsyncResult BeginValidate(string serverName, string serverVersion, System.Collections.Generic.Dictionary<int, SiteLicenseManagerPort[]> scannersWithPorts, SiteLicenseManagerAuthorizedPanel[] panels, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndValidate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/AddServer", ReplyAction="http://tempuri.org/LicenseService/AddServerResponse")]
        ServerLicense AddServer(string serverName, string serverVersion);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/AddServer", ReplyAction="http://tempuri.org/LicenseService/AddServerResponse")]
        System.IAsyncResult BeginAddServer(string serverName, string serverVersion, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndAddServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/AddScanner", ReplyAction="http://tempuri.org/LicenseService/AddScannerResponse")]
        ServerLicense AddScanner(string serverName, string serverVersion, int scannerId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/AddScanner", ReplyAction="http://tempuri.org/LicenseService/AddScannerResponse")]
        System.IAsyncResult BeginAddScanner(string serverName, string serverVersion, int scannerId, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndAddScanner(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/AddOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/AddOfflinePanelResponse")]
        ServerLicense AddOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/AddOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/AddOfflinePanelResponse")]
        System.IAsyncResult BeginAddOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndAddOfflinePanel(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/UpdateOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/UpdateOfflinePanelResponse")]
        ServerLicense UpdateOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/UpdateOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/UpdateOfflinePanelResponse")]
        System.IAsyncResult BeginUpdateOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndUpdateOfflinePanel(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/RemoveServer", ReplyAction="http://tempuri.org/LicenseService/RemoveServerResponse")]
        void RemoveServer(string serverName);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/RemoveServer", ReplyAction="http://tempuri.org/LicenseService/RemoveServerResponse")]
        System.IAsyncResult BeginRemoveServer(string serverName, System.AsyncCallback callback, object asyncState);
        
        void EndRemoveServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/RemoveScanner", ReplyAction="http://tempuri.org/LicenseService/RemoveScannerResponse")]
        void RemoveScanner(int scannerId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/RemoveScanner", ReplyAction="http://tempuri.org/LicenseService/RemoveScannerResponse")]
        System.IAsyncResult BeginRemoveScanner(int scannerId, System.AsyncCallback callback, object asyncState);
        
        void EndRemoveScanner(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/RemoveOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/RemoveOfflinePanelResponse")]
        void RemoveOfflinePanel(int panelId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/RemoveOfflinePanel", ReplyAction="http://tempuri.org/LicenseService/RemoveOfflinePanelResponse")]
        System.IAsyncResult BeginRemoveOfflinePanel(int panelId, System.AsyncCallback callback, object asyncState);
        
        void EndRemoveOfflinePanel(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/RemoveOfflinePanelsOfServer", ReplyAction="http://tempuri.org/LicenseService/RemoveOfflinePanelsOfServerResponse")]
        void RemoveOfflinePanelsOfServer(string serverName);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/RemoveOfflinePanelsOfServer", ReplyAction="http://tempuri.org/LicenseService/RemoveOfflinePanelsOfServerResponse")]
        System.IAsyncResult BeginRemoveOfflinePanelsOfServer(string serverName, System.AsyncCallback callback, object asyncState);
        
        void EndRemoveOfflinePanelsOfServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/AddScannerPort", ReplyAction="http://tempuri.org/LicenseService/AddScannerPortResponse")]
        ServerLicense AddScannerPort(string serverName, string serverVersion, int scannerId, ScannerPortType portType, int portNum, int numOfPortsInPanel);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/AddScannerPort", ReplyAction="http://tempuri.org/LicenseService/AddScannerPortResponse")]
        System.IAsyncResult BeginAddScannerPort(string serverName, string serverVersion, int scannerId, ScannerPortType portType, int portNum, int numOfPortsInPanel, System.AsyncCallback callback, object asyncState);
        
        ServerLicense EndAddScannerPort(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LicenseService/RemoveScannerPort", ReplyAction="http://tempuri.org/LicenseService/RemoveScannerPortResponse")]
        void RemoveScannerPort(string serverName, int scannerId, ScannerPortType portType, int portNum);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/LicenseService/RemoveScannerPort", ReplyAction="http://tempuri.org/LicenseService/RemoveScannerPortResponse")]
        System.IAsyncResult BeginRemoveScannerPort(string serverName, int scannerId, ScannerPortType portType, int portNum, System.AsyncCallback callback, object asyncState);
        
        void EndRemoveScannerPort(System.IAsyncResult result);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LicenseServiceClient : System.ServiceModel.ClientBase<ObnoLix.SiteLicenseService.LicenseService>, ObnoLix.SiteLicenseService.LicenseService {
        
        public LicenseServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool SetNewLicense(string licenseData) {
            return base.Channel.SetNewLicense(licenseData);
        }
        
        public System.IAsyncResult BeginSetNewLicense(string licenseData, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetNewLicense(licenseData, callback, asyncState);
        }
        
        public bool EndSetNewLicense(System.IAsyncResult result) {
            return base.Channel.EndSetNewLicense(result);
        }
        
        public ServerLicense Validate(string serverName, string serverVersion, System.Collections.Generic.Dictionary<int, SiteLicenseManagerPort[]> scannersWithPorts, SiteLicenseManagerAuthorizedPanel[] panels) {
            return base.Channel.Validate(serverName, serverVersion, scannersWithPorts, panels);
        }
        
        public System.IAsyncResult BeginValidate(string serverName, string serverVersion, System.Collections.Generic.Dictionary<int, SiteLicenseManagerPort[]> scannersWithPorts, SiteLicenseManagerAuthorizedPanel[] panels, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginValidate(serverName, serverVersion, scannersWithPorts, panels, callback, asyncState);
        }
        
        public ServerLicense EndValidate(System.IAsyncResult result) {
            return base.Channel.EndValidate(result);
        }
        
        public ServerLicense AddServer(string serverName, string serverVersion) {
            return base.Channel.AddServer(serverName, serverVersion);
        }
        
        public System.IAsyncResult BeginAddServer(string serverName, string serverVersion, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddServer(serverName, serverVersion, callback, asyncState);
        }
        
        public ServerLicense EndAddServer(System.IAsyncResult result) {
            return base.Channel.EndAddServer(result);
        }
        
        public ServerLicense AddScanner(string serverName, string serverVersion, int scannerId) {
            return base.Channel.AddScanner(serverName, serverVersion, scannerId);
        }
        
        public System.IAsyncResult BeginAddScanner(string serverName, string serverVersion, int scannerId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddScanner(serverName, serverVersion, scannerId, callback, asyncState);
        }
        
        public ServerLicense EndAddScanner(System.IAsyncResult result) {
            return base.Channel.EndAddScanner(result);
        }
        
        public ServerLicense AddOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel) {
            return base.Channel.AddOfflinePanel(serverName, serverVersion, panel);
        }
        
        public System.IAsyncResult BeginAddOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddOfflinePanel(serverName, serverVersion, panel, callback, asyncState);
        }
        
        public ServerLicense EndAddOfflinePanel(System.IAsyncResult result) {
            return base.Channel.EndAddOfflinePanel(result);
        }
        
        public ServerLicense UpdateOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel) {
            return base.Channel.UpdateOfflinePanel(serverName, serverVersion, panel);
        }
        
        public System.IAsyncResult BeginUpdateOfflinePanel(string serverName, string serverVersion, SiteLicenseManagerAuthorizedPanel panel, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateOfflinePanel(serverName, serverVersion, panel, callback, asyncState);
        }
        
        public ServerLicense EndUpdateOfflinePanel(System.IAsyncResult result) {
            return base.Channel.EndUpdateOfflinePanel(result);
        }
        
        public void RemoveServer(string serverName) {
            base.Channel.RemoveServer(serverName);
        }
        
        public System.IAsyncResult BeginRemoveServer(string serverName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveServer(serverName, callback, asyncState);
        }
        
        public void EndRemoveServer(System.IAsyncResult result) {
            base.Channel.EndRemoveServer(result);
        }
        
        public void RemoveScanner(int scannerId) {
            base.Channel.RemoveScanner(scannerId);
        }
        
        public System.IAsyncResult BeginRemoveScanner(int scannerId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveScanner(scannerId, callback, asyncState);
        }
        
        public void EndRemoveScanner(System.IAsyncResult result) {
            base.Channel.EndRemoveScanner(result);
        }
        
        public void RemoveOfflinePanel(int panelId) {
            base.Channel.RemoveOfflinePanel(panelId);
        }
        
        public System.IAsyncResult BeginRemoveOfflinePanel(int panelId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveOfflinePanel(panelId, callback, asyncState);
        }
        
        public void EndRemoveOfflinePanel(System.IAsyncResult result) {
            base.Channel.EndRemoveOfflinePanel(result);
        }
        
        public void RemoveOfflinePanelsOfServer(string serverName) {
            base.Channel.RemoveOfflinePanelsOfServer(serverName);
        }
        
        public System.IAsyncResult BeginRemoveOfflinePanelsOfServer(string serverName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveOfflinePanelsOfServer(serverName, callback, asyncState);
        }
        
        public void EndRemoveOfflinePanelsOfServer(System.IAsyncResult result) {
            base.Channel.EndRemoveOfflinePanelsOfServer(result);
        }
        
        public ServerLicense AddScannerPort(string serverName, string serverVersion, int scannerId, ScannerPortType portType, int portNum, int numOfPortsInPanel) {
            return base.Channel.AddScannerPort(serverName, serverVersion, scannerId, portType, portNum, numOfPortsInPanel);
        }
        
        public System.IAsyncResult BeginAddScannerPort(string serverName, string serverVersion, int scannerId, ScannerPortType portType, int portNum, int numOfPortsInPanel, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddScannerPort(serverName, serverVersion, scannerId, portType, portNum, numOfPortsInPanel, callback, asyncState);
        }
        
        public ServerLicense EndAddScannerPort(System.IAsyncResult result) {
            return base.Channel.EndAddScannerPort(result);
        }
        
        public void RemoveScannerPort(string serverName, int scannerId, ScannerPortType portType, int portNum) {
            base.Channel.RemoveScannerPort(serverName, scannerId, portType, portNum);
        }
        
        public System.IAsyncResult BeginRemoveScannerPort(string serverName, int scannerId, ScannerPortType portType, int portNum, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveScannerPort(serverName, scannerId, portType, portNum, callback, asyncState);
        }
        
        public void EndRemoveScannerPort(System.IAsyncResult result) {
            base.Channel.EndRemoveScannerPort(result);
        }
    }
}
