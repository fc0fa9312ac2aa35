/*
 * Keeps this server's licence from a site licence service. Validate sends the machine name, the
 * version and the attached ports of licensed scanners, checks the signed answer locally, stores it
 * serialized in General.License and raises alarms for bad results. When the service cannot be
 * reached, the stored licence is reloaded and, if still valid, marked SiteUnavailable, which still
 * counts as online. A one-shot timer reruns Validate and reschedules itself from SmallPeriod or
 * General.RetryPeriod. The cached licence and the timer are guarded by m_locker, and the remaining
 * methods forward scanner, port and offline panel changes to the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using CommonServersLib;
using ObnoLix.Utility;
using PropertiesHelper.Resources.Alarms;

namespace ObnoLix.SiteLicenseService
{
    /// <summary>
    /// Client of the site licence server: asks it whether this server may run online (the answer is kept in
    /// General.License and checked again when the site cannot be reached) and tells it the scanners, scanner ports
    /// and offline panels this server uses.
    /// </summary>
    public class LicensingManager
    {
        /// <summary>
        /// Single shared instance created when the type loads; the private constructor prevents
        /// others.
        /// </summary>
        private static LicensingManager m_instance = new LicensingManager();
        public static LicensingManager Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Guards m_license, m_isLoaded and m_timer. Validate's service call runs outside this
        /// lock, while the first database load in GetOldLicense runs inside it.
        /// </summary>
        private object m_locker = new object();
        private ServerLicense m_license;
        /// <summary>
        /// Set once a licence has been loaded or validated, so a null m_license after that means no
        /// licence is stored.
        /// </summary>
        private bool m_isLoaded;
        private Timer m_timer;

        /// <summary>
        /// Raised from Validate, on the timer thread when validation is timer-driven, only when
        /// IsServerOnlineMode changes value.
        /// </summary>
        public event Action LicenseUpdated;

        private LicensingManager()
        {
        }

        private string ServerName
        {
            get { return Environment.MachineName; }
        }

        private string ServerVersion
        {
            get { return ConfigWrapper.Instance.Read(ConfigWrapper.SERVER_VERSION); }
        }

        #region Timer

        public void StartTimer()
        {
            lock (m_locker)
            {
                // A due time of 0 with an infinite period runs OnTimer at once and only once;
                // OnTimer schedules each later run itself.
                m_timer = new Timer(delegate { OnTimer(); }, null, 0, Timeout.Infinite);
            }
        }

        public void StopTimer()
        {
            lock (m_locker)
            {
                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }
            }
        }

        private void OnTimer()
        {
            // Fallback used when no licence period or RetryPeriod is available, or when validation
            // throws first.
            int hours = 1;
            try
            {
                Validate();
                ServerLicense license = GetOldLicense();
                // Example: SmallPeriod 6 gives a 6-hour wait. SmallPeriod 0 with RetryPeriod 12
                // gives 12, and no licence with a null RetryPeriod gives 1.
                hours = (license != null && license.SmallPeriod > 0) ? license.SmallPeriod : (GetGeneral().RetryPeriod ?? hours);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the timer is still rescheduled.
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
            lock (m_locker)
            {
                // A null timer means StopTimer ran in the meantime, so no further run is
                // scheduled.
                if (m_timer != null)
                {
                    m_timer.Change(TimeSpan.FromHours(hours), TimeSpan.FromMilliseconds(Timeout.Infinite));
                }
            }
        }

        #endregion

        #region License state

        /// <summary>
        /// Asks the site licence server for this server's licence, reporting the licensed scanners and their attached ports.
        /// When the site cannot be reached, the licence kept from the last answer is used while it is still valid.
        /// </summary>
        public void Validate()
        {
            ServerLicense license;
            try
            {
                // Exceptions other than communication and timeout failures pass to the caller.
                license = Call(client => client.Validate(ServerName, ServerVersion, GetScannersWithPorts(), null));
                // LocalResult is set on the fresh answer before saving; LoadLicense recomputes it
                // whenever the stored copy is read.
                license.LocalResult = GetLocalResult(license);
                SaveLicense(license);
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                NotifyManager.Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_SiteUnavailable);
                // LoadLicense returns null when nothing is stored. A Valid stored licence becomes
                // SiteUnavailable, while LocalExpired or LocalCorrupted stay as they are and count
                // as offline.
                license = LoadLicense();
                if (license != null && license.LocalResult == LicenseLocalResult.Valid)
                {
                    license.LocalResult = LicenseLocalResult.SiteUnavailable;
                }
            }

            // At most one alarm is raised here, local checks first, so a corrupted or expired
            // local result hides a non-Ack service result.
            if (license != null && license.LocalResult == LicenseLocalResult.LocalCorrupted)
            {
                NotifyManager.Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_LocalCorrupted);
            }
            else if (license != null && license.LocalResult == LicenseLocalResult.LocalExpired)
            {
                NotifyManager.Instance.RaiseLicensingAlarm(AlarmsResources.Alarm_LicenseError_Expired);
            }
            else if (license != null && license.Result != LicenseResponseResult.Ack)
            {
                NotifyManager.Instance.RaiseLicensingAlarm(license.Result);
            }

            // Reads the previous cached licence, loading it from the database on first use, before
            // the new one replaces it.
            bool wasOnline = IsServerOnlineMode();
            lock (m_locker)
            {
                m_license = license;
                m_isLoaded = true;
            }
            // The event fires only on a change in online mode, not after every validation. The
            // handler runs outside the lock.
            if (wasOnline != IsServerOnlineMode() && LicenseUpdated != null)
            {
                LicenseUpdated();
            }
        }

        public ServerLicense GetOldLicense()
        {
            lock (m_locker)
            {
                // Lazy first load, so callers get the stored licence even before any Validate has
                // run.
                if (!m_isLoaded)
                {
                    m_license = LoadLicense();
                    m_isLoaded = true;
                }
                return m_license;
            }
        }

        public bool IsServerOnlineMode()
        {
            ServerLicense license = GetOldLicense();
            // Online needs an Ack result and a local result of Valid or SiteUnavailable. No
            // licence, an expired licence or a corrupted licence means offline.
            return license != null && license.Result == LicenseResponseResult.Ack &&
                (license.LocalResult == LicenseLocalResult.Valid || license.LocalResult == LicenseLocalResult.SiteUnavailable);
        }

        public General GetGeneral()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // Uses the first General row; First throws when the table is empty.
                return General.GetGeneral(wrapper.Context.General.First().Id, wrapper.Context);
            }
        }

        public string GetDashboardKey()
        {
            ServerLicense license = GetOldLicense();
            return license == null ? null : license.DashboardKey;
        }

        public string GetDataCenterKey()
        {
            ServerLicense license = GetOldLicense();
            return license == null ? null : license.DataCenterKey;
        }

        #endregion

        #region Usage

        public void AddScannerLicense(int scannerId, string key)
        {
            ServerLicense license = Call(client => client.AddScanner(ServerName, ServerVersion, scannerId));
            // The service must answer Ack before ScannerManager records the key locally, so a
            // refusal throws LicensingException and skips the local step.
            if (license.Result != LicenseResponseResult.Ack)
            {
                throw new LicensingException(license.Result);
            }
            ScannerManager.Instance.AddScannerLicense(scannerId, key);
        }

        public void RemoveScannerLicense(int scannerId)
        {
            // The lambda returns true only to fit Call's Func signature; nothing is returned to
            // the caller.
            Call(client => { client.RemoveScanner(scannerId); return true; });
        }

        public LicenseResponseResult AddScannerPort(int scannerId, ScannerPortType type, byte portNum, int numOfPortsInPanel)
        {
            return Call(client => client.AddScannerPort(ServerName, ServerVersion, scannerId, type, portNum, numOfPortsInPanel)).Result;
        }

        public void RemoveScannerPort(int scannerId, ScannerPortType type, byte portNum)
        {
            Call(client => { client.RemoveScannerPort(ServerName, scannerId, type, portNum); return true; });
        }

        /// <summary>
        /// Adds (panelId 0) or updates an offline panel in the site licence; panelId gets the panel's id in the site licence.
        /// </summary>
        public LicenseResponseResult UpdatePanelInSiteLicense(ref int panelId, int equipId, int panelType, int architecture, int numOfPorts)
        {
            SiteLicenseManagerAuthorizedPanel panel = new SiteLicenseManagerAuthorizedPanel();
            // Id 0 selects AddOfflinePanel and any other id UpdateOfflinePanel.
            panel.Id = panelId;
            panel.PanelType = (ScannerPortType)panelType;
            panel.Architecture = (Architecture)architecture;
            panel.NumOfPorts = numOfPorts;
            ServerLicense license = Call(client => panel.Id == 0 ? client.AddOfflinePanel(ServerName, ServerVersion, panel)
                : client.UpdateOfflinePanel(ServerName, ServerVersion, panel));
            // panelId is written back only on Ack. Otherwise the caller's value stays and the
            // returned result tells why.
            if (license.Result == LicenseResponseResult.Ack)
            {
                panelId = license.PanelId;
            }
            return license.Result;
        }

        #endregion

        #region aux

        private T Call<T>(Func<LicenseService, T> call)
        {
            // A new client is created for every call, with a basic HTTP binding, at an address
            // built from the SITE_IP configuration value.
            LicenseServiceClient client = new LicenseServiceClient(new BasicHttpBinding(),
                new EndpointAddress("http://" + ConfigWrapper.Instance.Read(ConfigWrapper.SITE_IP) + "/LicenseService.svc"));
            try
            {
                return call(client);
            }
            finally
            {
                // Abort runs whether the call returns or throws, and it ends the channel without a
                // graceful close.
                client.Abort();
            }
        }

        private Dictionary<int, SiteLicenseManagerPort[]> GetScannersWithPorts()
        {
            Dictionary<int, SiteLicenseManagerPort[]> scanners = new Dictionary<int, SiteLicenseManagerPort[]>();
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                // The Include loads each licence's scanner and that scanner's ports in the same
                // query.
                foreach (ScannerLicense scannerLicense in wrapper.Context.ScannerLicenses.Include("Scanner.ScannerPorts").ToList())
                {
                    List<SiteLicenseManagerPort> ports = new List<SiteLicenseManagerPort>();
                    // A licence without a scanner is still reported, with an empty port array.
                    if (scannerLicense.Scanner != null)
                    {
                        // IsAttached is nullable, so only ports where it is true are sent.
                        foreach (ScannerPort port in scannerLicense.Scanner.ScannerPorts.Where(p => p.IsAttached == true))
                        {
                            ports.Add(new SiteLicenseManagerPort { Num = port.PortNum, Type = (ScannerPortType)(byte)port.Type });
                        }
                    }
                    // Dictionary.Add throws ArgumentException if two licences share a ScannerHWID.
                    scanners.Add(scannerLicense.ScannerHWID, ports.ToArray());
                }
            }
            return scanners;
        }

        private ServerLicense LoadLicense()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                General general = wrapper.Context.General.First();
                // A null License column means nothing was ever saved, so callers get null.
                if (general.License == null)
                {
                    return null;
                }
                using (MemoryStream ms = new MemoryStream(general.License))
                {
                    // LocalResult is recomputed on every load, so expiry is noticed even if the
                    // stored copy was valid when it was saved.
                    ServerLicense license = (ServerLicense)new DataContractSerializer(typeof(ServerLicense)).ReadObject(ms);
                    license.LocalResult = GetLocalResult(license);
                    return license;
                }
            }
        }

        private void SaveLicense(ServerLicense license)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                General general = wrapper.Context.General.First();
                using (MemoryStream ms = new MemoryStream())
                {
                    new DataContractSerializer(typeof(ServerLicense)).WriteObject(ms, license);
                    general.License = ms.ToArray();
                }
                // Registers the General update with ChangeMonitor before saving it.
                ChangeMonitor.Instance.SetChange(wrapper.Context, general, ChangeStatus.Update);
                wrapper.Context.SaveChanges();
            }
        }

        // The site signs the licence for this server's name and version (SiteLicenseServer.ServerLicense.Sign).
        private LicenseLocalResult GetLocalResult(ServerLicense license)
        {
            // Joins the lower-cased machine name, the version, the result code, the UTC ticks of
            // ValidTo, MaxPeriod, SmallPeriod and the UTC ticks of IssueDate with "|". Changing
            // any field, the order or the casing makes every stored licence read as
            // LocalCorrupted.
            string data = string.Join("|", ServerName.ToLower(), ServerVersion, (int)license.Result, license.ValidTo.ToUniversalTime().Ticks,
                license.MaxPeriod, license.SmallPeriod, license.IssueDate.ToUniversalTime().Ticks);
            byte[] signature = new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(data));
            // A missing signature counts as corrupted as well.
            if (license.Signature == null || !license.Signature.SequenceEqual(signature))
            {
                return LicenseLocalResult.LocalCorrupted;
            }
            // Only Ack licences can expire, and either limit passing is enough. Example: IssueDate
            // 10:00 with MaxPeriod 48 expires two days later at 10:00, even if ValidTo is later.
            if (license.Result == LicenseResponseResult.Ack &&
                (license.ValidTo < DateTime.Now || license.IssueDate.AddHours(license.MaxPeriod) < DateTime.Now))
            {
                return LicenseLocalResult.LocalExpired;
            }
            return LicenseLocalResult.Valid;
        }

        #endregion
    }
}
