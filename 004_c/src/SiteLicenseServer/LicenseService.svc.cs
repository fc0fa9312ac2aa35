/*
 * Each WCF operation hands its call to the SiteLicenseManager singleton, which holds the licence
 * state. Validate and the Add calls all obtain a licence through GetServerLicense. When only one
 * scanner or port is added, the call wraps it in a one-entry scanner dictionary. Validate then
 * applies each reported offline panel through UpdateOfflinePanel. The Remove calls return nothing.
 * ASP.NET compatibility mode is allowed but not required.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace SiteLicenseServer
{
    // The site licence service that the local servers (ObnoLix) call to be licensed and to count their usage.
    [ServiceContract]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class LicenseService
    {
        [OperationContract]
        public bool SetNewLicense(string licenseData)
        {
            return SiteLicenseManager.Instance.SetNewLicense(licenseData);
        }

        [OperationContract]
        public ServerLicense Validate(string serverName, string serverVersion, Dictionary<int, List<SiteLicenseManager.Port>> scannersWithPorts, SiteLicenseManager.AuthorizedPanel[] panels)
        {
            // The server and its scanners are checked first; panels are looked at only after this
            // result.
            ServerLicense license = SiteLicenseManager.Instance.GetServerLicense(serverName, serverVersion, scannersWithPorts);
            if (panels != null)
            {
                foreach (SiteLicenseManager.AuthorizedPanel panel in panels)
                {
                    // A panel is applied only while the latest result is Ack. Once one panel gets
                    // a different result, the remaining panels are skipped and that result is
                    // returned.
                    if (license.Result == LicenseResponseResult.Ack)
                    {
                        // Each returned licence replaces the previous one, so a granted Validate
                        // with panels returns the licence from the last panel update.
                        license = SiteLicenseManager.Instance.UpdateOfflinePanel(serverName, serverVersion, panel);
                    }
                }
            }
            return license;
        }

        [OperationContract]
        public ServerLicense AddServer(string serverName, string serverVersion)
        {
            // No scanner dictionary is passed, so only the server name and version are given to
            // the manager.
            return SiteLicenseManager.Instance.GetServerLicense(serverName, serverVersion, null);
        }

        [OperationContract]
        public ServerLicense AddScanner(string serverName, string serverVersion, int scannerId)
        {
            Dictionary<int, List<SiteLicenseManager.Port>> scanners = new Dictionary<int, List<SiteLicenseManager.Port>>();
            // Wraps the single scanner in the dictionary form that GetServerLicense takes, with no
            // port list.
            scanners.Add(scannerId, null);
            return SiteLicenseManager.Instance.GetServerLicense(serverName, serverVersion, scanners);
        }

        /// <summary>
        /// AddOfflinePanel and UpdateOfflinePanel call the same manager method, so adding a panel
        /// and updating one behave the same.
        /// </summary>
        [OperationContract]
        public ServerLicense AddOfflinePanel(string serverName, string serverVersion, SiteLicenseManager.AuthorizedPanel panel)
        {
            return SiteLicenseManager.Instance.UpdateOfflinePanel(serverName, serverVersion, panel);
        }

        [OperationContract]
        public ServerLicense UpdateOfflinePanel(string serverName, string serverVersion, SiteLicenseManager.AuthorizedPanel panel)
        {
            return SiteLicenseManager.Instance.UpdateOfflinePanel(serverName, serverVersion, panel);
        }

        [OperationContract]
        public void RemoveServer(string serverName)
        {
            SiteLicenseManager.Instance.RemoveServer(serverName);
        }

        [OperationContract]
        public void RemoveScanner(int scannerId)
        {
            SiteLicenseManager.Instance.RemoveScanner(scannerId);
        }

        [OperationContract]
        public void RemoveOfflinePanel(int panelId)
        {
            SiteLicenseManager.Instance.RemoveOfflinePanel(panelId);
        }

        [OperationContract]
        public void RemoveOfflinePanelsOfServer(string serverName)
        {
            SiteLicenseManager.Instance.RemoveOfflinePanelsOfServer(serverName);
        }

        [OperationContract]
        public ServerLicense AddScannerPort(string serverName, string serverVersion, int scannerId, ScannerPortType portType, int portNum, int numOfPortsInPanel)
        {
            Dictionary<int, List<SiteLicenseManager.Port>> scanners = new Dictionary<int, List<SiteLicenseManager.Port>>();
            // Builds a request for one scanner with one port, so the port is licensed through the
            // same path as Validate.
            scanners.Add(scannerId, new List<SiteLicenseManager.Port> { new SiteLicenseManager.Port(portNum, portType) });
            return SiteLicenseManager.Instance.GetServerLicense(serverName, serverVersion, scanners);
        }

        [OperationContract]
        public void RemoveScannerPort(string serverName, int scannerId, ScannerPortType portType, int portNum)
        {
            // Removal is looked up by scanner id, port number and port type.
            SiteLicenseManager.Instance.RemoveScannerPort(scannerId, portNum, portType);
        }
    }
}
