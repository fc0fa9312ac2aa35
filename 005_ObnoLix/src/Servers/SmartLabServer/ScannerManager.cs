using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using System.Threading;

namespace ObnoLix
{
    /// <summary>
    /// Manages Fiber Scanner instances.
    /// </summary>
    internal class ScannerManager
    {
        /// <summary>
        /// Keys are read as the license's entity key in LoadScanners and ReplaceFields, and as
        /// ScannerLicense.ScannerHWID in AddToDictionary and the lookups, so these two must hold
        /// the same value for lookups to find a scanner.
        /// </summary>
        internal Dictionary<int, Scanner> m_scanners;

        private ReaderWriterLock m_locker = new ReaderWriterLock();

        #region Properties

        /// <summary>
        /// Gets the number of online scanners.
        /// </summary>
        internal int OnlineNum
        {
            get
            {
                int numOfOnlineScanners;
                // Online and offline counts are taken under separate locks. Their sum can differ
                // from the dictionary size if it changes between the two reads.
                using (Locker l = new Locker(m_locker, LockerType.Read))
                {
                    // Any state other than Off counts as online.
                    numOfOnlineScanners = m_scanners.Count(s => s.Value.State != ScannerState.Off);
                }
                return numOfOnlineScanners;
            }
        }

        /// <summary>
        /// Gets the number of offline scanners.
        /// </summary>
        internal int OfflineNum
        {
            get
            {
                int numOfOfflineScanners;
                using (Locker l = new Locker(m_locker, LockerType.Read))
                {
                    numOfOfflineScanners = m_scanners.Count(s => s.Value.State == ScannerState.Off);
                }
                return numOfOfflineScanners;
            }
        }

        #endregion

        #region singleton

        /// <summary>
        /// Built by the static initializer, so the scanners are loaded from the DB on first use of
        /// the type. If that load throws, the type cannot be initialized and every later use fails.
        /// </summary>
        private static ScannerManager m_Instanse = new ScannerManager();

        // Properties
        /// <summary>
        /// Gets an instance of ScannerManager for public use.
        /// </summary>
        public static ScannerManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private ScannerManager()
        {
            Init();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Initializes the scanners dictionary and loads the scanners.
        /// </summary>
        private void Init()
        {
            m_scanners = new Dictionary<int, Scanner>();
            LoadScanners();
        }

        /// <summary>
        /// Replaces the scanner fields.
        /// </summary>
        /// <param name="scanner">The scanner.</param>
        internal void ReplaceFields(Scanner scanner)
        {
            // Throws if the license reference has no EntityKey. Only State and EstScanTime are
            // copied from the cached instance, so a scanner loaded from the DB shows live values.
            // Scanners not in the dictionary keep their entity values.
            int key = (int)scanner.ScannerLicenseReference.EntityKey.EntityKeyValues[0].Value;

            using (Locker l = new Locker(m_locker, LockerType.Read))
            {
                if (m_scanners.ContainsKey(key))
                {
                    scanner.State = m_scanners[key].State;
                    scanner.EstScanTime = m_scanners[key].EstScanTime;
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads from DB the scanners kept in <see cref="ScannerManager"/>.
        /// </summary>
        internal void LoadScanners()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;

                // Materialized before the dictionary is cleared, so a failing query leaves the
                // current entries in place.
                IEnumerable<Scanner> scannersList = context.RackEquipment.OfType<Scanner>().ToList();
                
                // Earlier entries are dropped so the dictionary matches the DB after a reload.
                m_scanners.Clear();

                foreach (Scanner s in scannersList)
                {
                    // The lock is taken per scanner, so readers can run between iterations and see
                    // a partly loaded set.
                    using (Locker l = new Locker(m_locker, LockerType.Write))
                    {
                        // load license
                        s.ScannerLicenseReference.Load();
                        int key = (int)s.ScannerLicenseReference.EntityKey.EntityKeyValues[0].Value;
                        // load commands
                        s.LoadCommands();
                        // set key
                        s.Key = s.ScannerLicense.ActivationKey;

                        // On a duplicate key the first scanner loaded wins. Later ones are still
                        // detached and may still be registered for auto-detection.
                        if (!m_scanners.ContainsKey(key))
                        {
                            m_scanners.Add(key, s);
                        }
                        // IsAutoDetect is nullable. Null is treated like false here.
                        if (s.IsAutoDetect == true)
                        {
                            Managers.AutoDetectionManager.Instance.AddScanner(s.EquipID);
                        }
                        // Detached so the cached instance outlives the context that is disposed at
                        // the end of the using block.
                        context.Detach(s);
                    }
                }
            }
        }

        #region Licences

        /// <summary>
        /// Adds a new scanner license to DB.
        /// </summary>
        /// <param name="scannerHwID">The scanner's hwID.</param>
        /// <param name="key">The licence key.</param>
        /// <returns><see cref="ScannerLicense"/> if succeeded, null if failed.</returns>
        internal ScannerLicense AddScannerLicense(int scannerHwID, string key)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // check if scanner exists
                ScannerLicense supposedScannerLicense = context.ScannerLicenses.FirstOrDefault(sl => sl.ScannerHWID == scannerHwID);
                // A duplicate HWID throws instead of returning null, and no license is created.
                if (supposedScannerLicense != null)
                {
                    throw new InvalidOperationException("Scanner " + scannerHwID + " license exists");
                }

                ScannerLicense scannerLicense = new ScannerLicense();
                scannerLicense.ScannerHWID = scannerHwID;
                scannerLicense.ActivationKey = key;
                context.AddToScannerLicenses(scannerLicense);
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, scannerLicense, ChangeStatus.Insert);

                LogManager.AddLog(Category.User, LogCategory.Scanner, string.Format(Resources.LogsResources.Log_ScannerAdded, scannerLicense.ScannerHWID),
                    Security.UserManager.GetCurrentUser(context), TraceEventType.Information);

                // A second save follows because SetChange and AddLog both receive this context
                // after the first save.
                context.SaveChanges();

                return scannerLicense;
            }
        }

        /// <summary>
        /// Deletes an existing scanner license in DB.
        /// </summary>
        /// <param name="scannerID">The scanner's license id.</param>
        internal void DeleteScannerLicense(int scannerID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Looked up by ScannerHWID, whatever the parameter name says.
                ScannerLicense sl = context.ScannerLicenses.Include("Scanner").FirstOrDefault(s => s.ScannerHWID == scannerID);
                if (sl == null)
                {
                    throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerLicense_NotExists, scannerID));
                }
                
                // delete scanner from DB if attached
                if (sl.Scanner != null)
                {
                    // DeleteScanner opens its own context, clears ports and connections, and
                    // removes the cache entry before this context deletes the scanner row.
                    DeleteScanner(sl.Scanner.EquipID, true);
                    // delete scanner record from DB
                    ChangeMonitor.Instance.SetChange(context, sl.Scanner, ChangeStatus.Delete);
                    context.DeleteObject(sl.Scanner);
                    // The scanner row is saved as deleted before the license, because the scanner
                    // refers to the license.
                    context.SaveChanges();
                }

                ChangeMonitor.Instance.SetChange(context, sl, ChangeStatus.Delete);
                context.DeleteObject(sl);
                context.SaveChanges();

                LogManager.AddLog(Category.User, LogCategory.Scanner, string.Format(Resources.LogsResources.Log_ScannerDeleted, scannerID),
                    Security.UserManager.GetCurrentUser(context), TraceEventType.Information);
            }
        }

        /// <summary>
        /// Gets all scanners licenses from DB
        /// </summary>
        /// <returns>List<ScannerLicense></returns>
        internal List<ScannerLicense> GetScannerLicenses()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<ScannerLicense> ReturnedScanners = context.ScannerLicenses.Include("Scanner").ToList();

                foreach (ScannerLicense license in ReturnedScanners)
                {
                    // A license without a scanner is returned as loaded. Others get the live State
                    // and EstScanTime overlaid.
                    if(license.Scanner != null)
                        ReplaceFields(license.Scanner);
                }

                return ReturnedScanners;
            }
        }

        /// <summary>
        /// Gets free scanners licenses from DB
        /// </summary>
        /// <returns>List<ScannerLicense></returns>
        internal List<ScannerLicense> GetFreeScannerLicenses()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // A free license is one with no scanner attached.
                return context.ScannerLicenses.Include("Scanner").Where(sl => sl.Scanner == null).ToList();
            }
        }

        #endregion

        #region Scanners Management

        /// <summary>
        /// Adds a new scanner to DB.
        /// </summary>
        /// <param name="scanner">The <see cref="Scanner"/> to add.</param>
        /// <returns><see cref="Scanner"/> if succeeded, null if failed</returns>
        internal Scanner AddScanner(Scanner scanner)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The license must already exist. The scanner itself is not saved here; it is only
                // cached and returned as the same instance.
                ScannerLicense scannerLicense = context.ScannerLicenses.FirstOrDefault(s => s.ScannerHWID == scanner.ScannerLicense.ScannerHWID);
                if (scannerLicense == null)
                {
                    throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerLicense_NotExists, scanner.ScannerLicense.ScannerHWID));
                }

                AddToDictionary(scanner.ScannerLicense, scanner, context);
                return scanner;
            }
        }

        /// <summary>
        /// Adds a scanner to the dictionary.
        /// </summary>
        /// <param name="scannerLicense">The scanner license.</param>
        /// <param name="scanner">The <see cref="Scanner"/> to add.</param>
        internal void AddToDictionary(ScannerLicense scannerLicense, Scanner scanner, WebEntities context)
        {
            // An HWID that is already present is a silent no-op. In that case Init is not called
            // and the Key is not replaced.
            if (!m_scanners.Keys.Contains(scannerLicense.ScannerHWID))
            {
                using (Locker l = new Locker(m_locker, LockerType.Write))
                {
                    // Init runs before the scanner is published to readers.
                    scanner.Init();
                    m_scanners.Add(scannerLicense.ScannerHWID, scanner);
                    // This activation key is what GetScanner compares against the key the scanner
                    // reports.
                    m_scanners[scannerLicense.ScannerHWID].Key = scannerLicense.ActivationKey;
                }
            }
        }

        /// <summary>
        /// Remove Scanner from Dictionary
        /// </summary>
        /// <param name="scannerID">The scanner HWID</param>
        internal void RemoveFromDictionary(int scannerID)
        {
            if (m_scanners.Keys.Contains(scannerID))
            {
                using (Locker l = new Locker(m_locker, LockerType.Write))
                {
                    m_scanners.Remove(scannerID);
                }
            }
        }

        /// <summary>
        /// Clears a Dictionary
        /// </summary>
        internal void ClearDictionary()
        {
            using (Locker l = new Locker(m_locker, LockerType.Write))
            {
                m_scanners.Clear();
            }
        }

        /// <summary>
        /// Gets a scanner by its scannerHwID and activation key.
        /// </summary>
        /// <param name="scannerID">The scanner's HwID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="scannerType">The scanner's reported properties.</param>
        /// <returns><see cref="Scanner"/> if found and key matches, otherwise null.</returns>
        internal Scanner GetScanner(int scannerID, string activationKey, ScannerProperties scannerType)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                Scanner scanner = null;
                if (m_scanners.Keys.Contains(scannerID))
                {
                    // A write lock is taken, not a read lock, because LastComm is changed on the
                    // cached instance.
                    using (Locker l = new Locker(m_locker, LockerType.Write))
                    {
                        if (m_scanners[scannerID] != null)
                        {
                            scanner = m_scanners[scannerID];
                            // A wrong activation key returns null without touching LastComm.
                            if (m_scanners[scannerID].Key == activationKey)
                            {
                                // LastComm is refreshed before the architecture and size checks. A
                                // scanner refused below still has its last-contact time updated.
                                m_scanners[scannerID].LastComm = DateTime.Now;
                            }
                            else return null;

                            // Bit 0 of the reported properties is compared with the stored
                            // Architecture. For example, a scanner that reports bit 0 set while
                            // Architecture is 0 raises a conflict alarm and is refused.
                            if (m_scanners[scannerID].Architecture != ((int)scannerType & 0x01))
                            {
                                NotifyManager.Instance.RaiseScannerConflictAlarm(m_scanners[scannerID].EquipID);
                                return null;
                            }
                            // A 48-port scanner must report no size bits, and an 8-port scanner
                            // must report exactly Size8. Any other port count passes without a
                            // size check.
                            if ((m_scanners[scannerID].NumOfPorts == 48 && (scannerType & ScannerProperties.SizeMask) != 0) || (m_scanners[scannerID].NumOfPorts == 8 && (scannerType & ScannerProperties.SizeMask) != ScannerProperties.Size8))
                            {
                                return null;
                            }
                            
                        }
                    }
                }
                // An HWID that is not in the dictionary returns null.
                return scanner;
            }
        }

        /// <summary>
        /// Gets a <see cref="Scanner"/> by its EquipID
        /// </summary>
        /// <param name="scannerEquipID">The EquipID of the scanner.</param>
        /// <param name="context">The <see cref="WebEntities"/> context.</param>
        /// <returns></returns>
        internal Scanner GetScanner(int scannerEquipID, WebEntities context)
        {
            Scanner scanner = context.RackEquipment.OfType<Scanner>().Include("ScannerLicense").FirstOrDefault(s => s.EquipID == scannerEquipID);
            if (scanner != null)
            {
                using (Locker l = new Locker(m_locker, LockerType.Read))
                {
                    // Throws KeyNotFoundException if the DB scanner has no cached entry. On
                    // success the cached instance is returned, not the DB entity.
                    scanner = m_scanners[scanner.ScannerLicense.ScannerHWID];
                }
                return scanner;
            }
            return null;
        }

        /// <summary>
        /// Gets a <see cref="Scanner"/> by its EquipID
        /// </summary>
        /// <param name="scannerEquipID">The EquipID of the scanner.</param>
        /// <returns></returns>
        internal Scanner GetScanner(int scannerEquipID)
        {
            Scanner scanner;
            using (Locker l = new Locker(m_locker, LockerType.Read))
            {
                // When nothing matches, the default pair yields a null Value.
                scanner = m_scanners.FirstOrDefault(s => s.Value.EquipID == scannerEquipID).Value;
            }

            return scanner;
        }

        /// <summary>
        /// Deletes a scanner from DB.
        /// </summary>
        /// <param name="scannerID">The scanner to delete</param>
        internal void DeleteScanner(int scannerID, bool isDeleteWithLicense)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // An unknown EquipID makes the whole call a no-op.
                Scanner scanner = context.RackEquipment.OfType<Scanner>().Include("ScannerLicense").FirstOrDefault(sc => sc.EquipID == scannerID);
                if (scanner != null)
                {
                    // clear scanner image (if exists)
                    scanner.ClearScannerImage(false);

                    // Ports are loaded first so that every connection can be detached before the
                    // ports are deleted.
                    scanner.Ports.Load();
                    PortConnectionManager.DetachAllConnections(scanner.Ports, context);
                    scanner.DeletePorts(context);

                    // A second pass deletes any port rows for this scanner still tracked by the
                    // store query.
                    var p = context.ScannerPorts.Where(sc => sc.Scanner.EquipID == scannerID);
                    foreach (var port in p)
                    {
                        context.DeleteObject(port);
                    }

                    ChangeMonitor.Instance.SetChange(context, scanner.ScannerLicense, ChangeStatus.Update);

                    // The cache entry is removed by HWID, so the license reference must be loaded,
                    // as the Include above does.
                    RemoveFromDictionary(scanner.ScannerLicense.ScannerHWID);
                }
            }
        }

        internal Scanner UpdateScanner(Scanner scanner, Scanner equipAttached, WebEntities context)
        {
            if (scanner.IsAutoDetect != equipAttached.IsAutoDetect)
            {
                WebEntities.LoadReference(equipAttached.ScannerLicenseReference);
                equipAttached.IsAutoDetect = scanner.IsAutoDetect;
                if (scanner.IsAutoDetect ?? false)
                {
                    Managers.AutoDetectionManager.Instance.AddScanner(scanner.EquipID);
                }
                else
                {
                    Managers.AutoDetectionManager.Instance.RemoveScanner(scanner.EquipID);
                }
            }
            if (scanner.Architecture != equipAttached.Architecture)
            {
                // The license reference is needed to find the HWID key of the cached instance.
                WebEntities.LoadReference(equipAttached.ScannerLicenseReference);
                int hwid = equipAttached.ScannerLicense.ScannerHWID;
                equipAttached.Architecture = scanner.Architecture;
                // Pushed to the cached instance so that GetScanner checks the new architecture at
                // the next contact.
                if (m_scanners.Keys.Contains(hwid))
                {
                    using (Locker l = new Locker(m_locker, LockerType.Write))
                    {
                        if (m_scanners[hwid] != null)
                        {
                            m_scanners[hwid].Architecture = equipAttached.Architecture;
                        }
                    }
                }
            }
            // The incoming scanner is returned, not equipAttached.
            return scanner;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Set scanner port led
        /// </summary>
        internal static void SetScannerPortLed(int ScannerPortId, bool isLedOn)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                ScannerPort scannerPort = context.ScannerPorts.Include("Scanner").FirstOrDefault(pp => pp.ScannerPortID == ScannerPortId);
                if (scannerPort == null)
                {
                    throw new ArgumentNullException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.ScannerPort_NotExists, ScannerPortId));
                }
                // create 'Set PP Led' Command
                if (scannerPort.LedStatus == isLedOn)
                {
                    throw new ArgumentNullException("Cannot set panel port " + ScannerPortId + " led to " + (isLedOn ? "On" : "Off"));
                }
                scannerPort.SendLedCommand(isLedOn);
            }
        }

        /// <summary>
        /// Add command to set scanner state
        /// </summary>
        /// <param name="scannerEquipID">Identification of scanner equipment for command</param>
        /// <param name="state">State to set</param>
        internal void SetScannerState(int scannerEquipID, ScannerState state)
        {
            SetScannerStateCommand command = new SetScannerStateCommand(state);
            AddCommand(command, scannerEquipID);
        }

        /// <summary>
        /// Add command to perform panel scan
        /// </summary>
        /// <param name="scannerEquipID">Identification of scanner equipment for command</param>
        internal void PanelScan(int scannerEquipID)
        {
            PanelScanCommand command = new PanelScanCommand();
            AddCommand(command, scannerEquipID);
        }

        /// <summary>
        /// Enables all panel ports that are inUse
        /// </summary>
        /// <param name="scannerEquipID">The scanner of the panels</param>
        internal void EnablePanelsPorts(int scannerEquipID)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // get all scanner ports that are attatched to a panel
                List<ScannerPort> ports = context.ScannerPorts.Where(p => p.Scanner.EquipID == scannerEquipID && p.IsAttached == true).ToList();
                foreach(ScannerPort port in ports)
                {
                    // Ports with no panel key are skipped.
                    if( port.BasePanelReference.EntityKey != null)
                    {
                        int panelID  = (int)port.BasePanelReference.EntityKey.EntityKeyValues[0].Value;
                        // pull the panel using the panel id
                        RackEquipment panel =  context.RackEquipment.FirstOrDefault(p => p.EquipID == panelID);
                        //check if this is a smart panel
                        if(panel is SmartPanel)
                        {
                            // get only SmartPanelPorts that are not enables
                            List<SmartPanelPort> panelPorts = context.Ports.OfType<SmartPanelPort>().Where(sp => sp.RackEquipment.EquipID == panel.EquipID && sp.EnablePortUse == false).ToList();
                            foreach(SmartPanelPort ptPort in panelPorts)
                            {
                                ptPort.enablePanelPort();
                            }
                        }   
                        // is this is a contact panel
                        else if(panel is ContactPanel)
                        {
                            // get only ContactPanelPorts that are not enables
                            List<ContactPanelPort> panelPorts =  context.Ports.OfType<ContactPanelPort>().Where(sp => sp.RackEquipment.EquipID == panel.EquipID && sp.EnablePortUse == false).ToList();
                            foreach(ContactPanelPort cpPort in panelPorts)
                            {
                                cpPort.enablePanelPort();
                            }
                        }
                                               
                    }
                    else continue;
                }
            }
        }

        /// <summary>
        /// Add command to perform patch cord scan
        /// </summary>
        /// <param name="scannerEquipID">Identification of scanner equipment for command</param>
        internal void PatchCordScan(int scannerEquipID)
        {
            PatchCordScanCommand command = new PatchCordScanCommand();
            AddCommand(command, scannerEquipID);
        }

        /// <summary>
        /// Add command to perform rescan of scanner patch cords
        /// </summary>
        /// <param name="scannerEquipID">Identification of scanner equipment for command</param>
        internal void RescanScannerPatchCords(int scannerEquipID)
        {
            // Design patch cords are removed before the rescan is queued, so the scan results
            // replace them.
            PortConnectionManager.RemoveScannerDesignPatchCords(scannerEquipID);

            RescanScannerPatchCordsCommand command = new RescanScannerPatchCordsCommand();
            AddCommand(command, scannerEquipID);
        }

        /// <summary>
        /// Add command to perform rescan of panel patch cords from specified port
        /// </summary>
        /// <param name="scannerEquipID">Identification of scanner equipment for command</param>
        /// <param name="portNum">Number of panel port to rescan</param>
        /// <param name="portType">Type of panel port to rescan</param>
        internal void RescanPanelPatchCords(int scannerEquipID, int portNum, ScannerPortType portType)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                ScannerPort panelPort = context.ScannerPorts.Include("BasePanel").Include("Scanner").FirstOrDefault(p => p.PortNum == portNum && p.Type == (int)portType && p.Scanner.EquipID == scannerEquipID);
                if (panelPort != null && panelPort.BasePanel != null)
                {
                    // Design patch cords are cleared only for a SmartPanel. The command below is
                    // queued even when the port or panel is not found.
                    if (panelPort.BasePanel is SmartPanel)
                    {
                        PortConnectionManager.RemovePanelDesignPatchCords(panelPort.BasePanel.EquipID);
                    }
                }
            }
            
            RescanPanelPatchCordsCommand command = new RescanPanelPatchCordsCommand(portNum, portType);
            AddCommand(command, scannerEquipID);
        }

        /// <summary>
        /// Add scanner command (command is kept of memomry and DB)
        /// </summary>
        /// <param name="command">The command to add.</param>
        /// <param name="scannerEquipId">The scanner equip ID.</param>
        internal void AddCommand(ScannerCommand command, int scannerEquipId)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                Scanner scanner = context.RackEquipment.OfType<Scanner>().FirstOrDefault(s => s.EquipID == scannerEquipId);
                if (scanner != null)
                {
                    // The command is saved to the DB first. If the scanner is not cached, it
                    // exists only in the DB. If the EquipID is not in the DB, nothing is queued.
                    scanner.AddCommandToDb(command, context);
                    using (Locker l = new Locker(m_locker, LockerType.Write))
                    {
                        Scanner s = m_scanners.Values.FirstOrDefault(sc => sc.EquipID == scannerEquipId);
                        if (s != null)
                        {
                            s.AddCommand(command);
                        }
                    }
                }
            }
        }

        #endregion

        #region Communication

        /// <summary>
        /// Checks scanners status and updates the scanners State accordingly
        /// </summary>
        internal void CheckScanners()
        {
            try
            {
                // An exception from any scanner ends the loop, so the remaining scanners are not
                // checked this round. Only the message is logged.
                foreach (Scanner scanner in m_scanners.Values)
                {
                    scanner.CheckState();
                }
            }
            catch (Exception e)
            {
                LogManager.AddLog(Category.General, LogCategory.RackEquipment, string.Format("{0}", e.Message), null, TraceEventType.Error);
            }
        }
        #endregion

    }

}
