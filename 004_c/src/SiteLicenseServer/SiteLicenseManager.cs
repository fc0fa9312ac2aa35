/*
 * Keeps one site license record and the servers, scanners, scanner ports, offline panels and users
 * counted against it, all in a dataset reached through DataContext. A license comes in as XML
 * holding a base64 binary block, which SetNewLicense unpacks. The private ValidateLicense then
 * checks it against an RSA signature before it replaces the stored record. GetServerLicense
 * answers each server's request by checking that record and the current counts, registering the
 * server, its scanners and its ports on the way through AddServer, AddScanner and AddScannerPort,
 * and returning a signed ServerLicense. GetLicenseRequest writes the stored license and present
 * usage back out as XML, and channels are counted throughout as scanner ports times
 * CHANNELS_IN_PANEL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;
using System.Data;
using System.Configuration;

namespace SiteLicenseServer
{
    public class SiteLicenseManager
    {
        /// <summary>
        /// Every channel total in this class is a port count multiplied by this value; for example,
        /// 3 scanner ports count as 72 channels.
        /// </summary>
        const int CHANNELS_IN_PANEL = 24;
        static SiteLicenseManager _instance;
        private SiteLicenseManager()
        {
        }

        /// <summary>
        /// Builds the single instance on first read and returns that same object on every later
        /// read; the constructor is private, so this is the only way to get one.
        /// </summary>
        public static SiteLicenseManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SiteLicenseManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Holds a user name set by callers; it starts empty and nothing in this class checks it.
        /// </summary>
        string _userName = "";
        public string CurrentUser
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// True when the SiteLicense table holds at least one row, whether or not that row would
        /// pass signature validation.
        /// </summary>
        public bool LicenseExists()
        {
            using (DataContext dbc = new DataContext())
            {
                return (dbc.DataSet.SiteLicense.Count > 0);
            }
        }

        /// <summary>
        /// Flat snapshot returned by GetLicenseData, putting the limits from the license row next
        /// to the current server, scanner and channel counts.
        /// </summary>
        public class LicenseData
        {
            public int SiteId;
            public int MaxServersCount;
            public int MaxScannersCount;
            public int MaxChannelsCount;
            public int ServersCount;
            public int ScannersCount;
            public int ChannelsCount;
            public DateTime ValidTo;
            public bool IsOnline;
            public string OnlineUrl;
            public int SiteRetryPeriod;
            public int RetryPeriod;
            public int RetryNumber;
            public string Message;
        }
        /// <summary>
        /// Reads the first license row. When none exists, the result keeps default values: zero
        /// counts, null strings, DateTime.MinValue and IsOnline false.
        /// </summary>
        public LicenseData GetLicenseData()
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet.SiteLicense.FirstOrDefault();
                LicenseData res = new LicenseData();
                if (data != null)
                {
                    res.SiteId = data.SiteId;
                    res.ValidTo = data.ValidTo;
                    res.IsOnline = data.IsOnline;
                    res.MaxScannersCount = data.MaxScannerCount;
                    res.MaxServersCount = data.MaxServerCount;
                    res.MaxChannelsCount = data.MaxChannelsCount;

                    // Current usage is counted from the registry tables, not taken from the
                    // license.
                    res.ScannersCount = dbc.DataSet.Scanner.Count;
                    res.ServersCount = dbc.DataSet.Server.Count;

                    res.SiteRetryPeriod = data.SitePeriod;

                    res.Message = data.PbMessage;


                    // Channels are derived from port rows, so 5 registered ports report 120
                    // channels.
                    res.ChannelsCount = dbc.DataSet.ScannerPort.Count * CHANNELS_IN_PANEL;
                    // The URL column may hold null, and reading it through the typed property
                    // would throw; the generated null test is checked first, and OnlineUrl stays
                    // null otherwise.
                    if (!data.IsLicenseServerURLNull())
                    {
                        res.OnlineUrl = data.LicenseServerURL;
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// Expects XML with a ValidTo element and a base64 LicenseData element. Returns false when
        /// ValidTo is missing or cannot be parsed, when the binary block ends early, or when the
        /// signature check fails. Malformed XML, a missing LicenseData element or invalid base64
        /// throw instead.
        /// </summary>
        public bool SetNewLicense(string licenseData)
        {
            StringReader sr = new StringReader(licenseData);
            XElement licenseXml = XElement.Load(sr);
            sr.Close();
            DateTime validTo;
            string strValidTo = (string)licenseXml.Element("ValidTo");
            if (strValidTo == null || !DateTime.TryParse(strValidTo, out validTo))
            {
                return false;
            }
            string licenseDataString = licenseXml.Element("LicenseData").Value;
            byte[] licenseDataBinary = Convert.FromBase64String(licenseDataString);
            // Scratch buffer as long as the whole block; each 4-byte field reuses its first four
            // bytes, and the URL is read into it too.
            byte[] num = new byte[licenseDataBinary.Length];
            int siteId, serverNumber, scannerNumber, channelNumber, smallPeriod, bigPeriod, sitePeriod;
            string licenseServerURL;
            byte[] signature;
            byte[] key;
            // Block layout, in BitConverter byte order: seven Int32 values (site id, server limit,
            // scanner limit, channel limit, small period, big period, site period), then a
            // length-prefixed UTF-8 URL, a length-prefixed signature and a length-prefixed key.
            // With a 20-byte URL, the signature length sits at offset 28 + 4 + 20 = 52.
            using (MemoryStream ms = new MemoryStream(licenseDataBinary))
            {
                // A MemoryStream returns fewer bytes than asked only at the end of its data, so
                // any short read means the block was cut off, and the license is rejected.
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                siteId = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                serverNumber = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                scannerNumber = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                channelNumber = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                smallPeriod = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                bigPeriod = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                sitePeriod = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                // The URL length comes from the data itself and must fit inside the scratch
                // buffer; a negative or oversized value makes Read throw rather than return false.
                int urlSize = BitConverter.ToInt32(num, 0);
                if (ms.Read(num, 0, urlSize) != urlSize)
                {
                    return false;
                }
                licenseServerURL = Encoding.UTF8.GetString(num, 0, urlSize);

                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                int signatureSize = BitConverter.ToInt32(num, 0);
                signature = new byte[signatureSize];
                if (ms.Read(signature, 0, signatureSize) != signatureSize)
                {
                    return false;
                }
                if (ms.Read(num, 0, 4) != 4)
                {
                    return false;
                }
                int keySize = BitConverter.ToInt32(num, 0);
                key = new byte[keySize];
                if (ms.Read(key, 0, keySize) != keySize)
                {
                    return false;
                }
            }

            // The row is filled in but not added to the table until it has passed validation, so a
            // rejected license leaves the stored one in place.
            using (DataContext dbc = new DataContext())
            {
                SiteLicenseDataSet.SiteLicenseRow row = dbc.DataSet.SiteLicense.NewSiteLicenseRow();
                row.SiteId = siteId;
                row.ValidTo = validTo;
                // A newly installed license always starts out marked online.
                row.IsOnline = true;
                row.LicenseServerURL = licenseServerURL;
                row.MaxScannerCount = scannerNumber;
                row.MaxServerCount = serverNumber;
                row.MaxChannelsCount = channelNumber;
                // Only the product of the two periods is stored; small 7 and big 4 give 28, and
                // GetLicenseRequest divides by SmallPeriod to get 4 back.
                row.MaxPeriod = smallPeriod * bigPeriod;
                row.SmallPeriod = smallPeriod;
                row.SitePeriod = sitePeriod;
                row.Key = key;
                row.Siganture = signature;

                // The signature must match this machine's name or the fixed fallback name checked
                // inside ValidateLicense.
                if (!ValidateLicense(row))
                {
                    return false;
                }

                // Only one license is kept: the existing first row is deleted before the new one
                // is added.
                var lic = dbc.DataSet.SiteLicense.FirstOrDefault();
                if (lic != null)
                {
                    lic.Delete();
                }
                dbc.DataSet.SiteLicense.AddSiteLicenseRow(row);
            }
            return true;
        }
        public void SetMessage(string message)
        {
            using (DataContext dbc = new DataContext())
            {
                SiteLicenseDataSet.SiteLicenseRow row = dbc.DataSet.SiteLicense.NewSiteLicenseRow();
                row.PbMessage = message;
            }
        }
        /// <summary>
        /// Checks the stored first row. With no license row, the private overload gets null and
        /// returns false.
        /// </summary>
        public bool ValidateLicense()
        {
            using (DataContext dbc = new DataContext())
            {
                SiteLicenseDataSet.SiteLicenseRow row = dbc.DataSet.SiteLicense.FirstOrDefault();
                return ValidateLicense(row);
            }
        }

        /// <summary>
        /// Checks are made in this order, and the first one that fails decides the result: no
        /// license, bad signature, expired (ValidTo earlier than local time), server limit, scanner
        /// limit, channel limit. Only after all of them pass are the reported scanners and ports
        /// registered. The result is signed whether it is Ack or a refusal.
        /// </summary>
        public ServerLicense GetServerLicense(string serverName, string serverVersion, Dictionary<int, List<Port>> scannersWithPorts)
        {
            using (DataContext dbc = new DataContext())
            {
                ServerLicense license = null;
                var siteLicense = dbc.DataSet.SiteLicense.FirstOrDefault();
                if (siteLicense == null)
                {
                    license = new ServerLicense(LicenseResponseResult.NAckNoLicense);
                }
                else if (!ValidateLicense())
                {
                    // This overload opens its own DataContext and reads the first row again,
                    // instead of using siteLicense.
                    license = new ServerLicense(LicenseResponseResult.NAckSiteLicenseCorrupted);
                }
                else if (siteLicense.ValidTo < DateTime.Now)
                {
                    license = new ServerLicense(LicenseResponseResult.NAckSiteLicenseExpired);
                }
                else if (dbc.DataSet.Server.Count > siteLicense.MaxServerCount || !AddServer(serverName, siteLicense.MaxServerCount))
                {
                    // Through short-circuit evaluation, AddServer runs only when the stored server
                    // count is within the limit. As a side effect it registers the server or
                    // refreshes its LastSuccessTime.
                    license = new ServerLicense(LicenseResponseResult.NAckServerLimit);
                }
                else if (dbc.DataSet.Scanner.Count > siteLicense.MaxScannerCount)
                {
                    license = new ServerLicense(LicenseResponseResult.NAckScannerLimit);
                }
                else if (dbc.DataSet.ScannerPort.Count * CHANNELS_IN_PANEL > siteLicense.MaxChannelsCount)
                {
                    license = new ServerLicense(LicenseResponseResult.NAckChannelLimit);
                }
                else if (scannersWithPorts != null)
                {
                    // Keys are scanner ids and values are their ports. A null map skips
                    // registration entirely, which is how UpdateOfflinePanel calls this.
                    foreach (var scannerInfo in scannersWithPorts)
                    {
                        // After a refusal the loop keeps going, so the remaining scanners and
                        // ports are still offered to the Add methods, and license holds whichever
                        // refusal came last.
                        if (!AddScanner(serverName, scannerInfo.Key, siteLicense.MaxScannerCount))
                        {
                            license = new ServerLicense(LicenseResponseResult.NAckScannerLimit);
                        }
                        if (scannerInfo.Value != null)
                        {
                            foreach (var portInfo in scannerInfo.Value)
                            {
                                // A new port is stored only when its scanner row exists;
                                // AddScannerPort returns true without storing anything otherwise.
                                if (!AddScannerPort(serverName, scannerInfo.Key, portInfo.Num, portInfo.Type, siteLicense.MaxChannelsCount))
                                {
                                    license = new ServerLicense(LicenseResponseResult.NAckChannelLimit);
                                }
                            }
                        }
                    }
                }
                if (license == null)
                {
                    // Only an Ack carries the expiry date and the two period values the server
                    // needs.
                    license = new ServerLicense(LicenseResponseResult.Ack, siteLicense.ValidTo, siteLicense.MaxPeriod, siteLicense.SmallPeriod);
                }
                // Refusals are signed too, so a server can check every response the same way.
                license.Sign(serverName, serverVersion);
                return license;
            }
        }
        /// <summary>
        /// Finds the server by lowercase name comparison. After removing it, deletes every scanner
        /// left with no ServerToScanner link, together with that scanner's ports.
        /// </summary>
        public void RemoveServer(string Key)
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;
                var server = data.Server.FirstOrDefault(lic => lic.ServerName.ToLower() == Key.ToLower());
                if (server != null)
                {
                    data.Server.RemoveServerRow(server);

                    // The ids are copied out first because scanner rows are deleted inside the
                    // loop, and changing the table while enumerating it would break the
                    // enumeration.
                    List<int> scannerIds = new List<int>(data.Scanner.Count);
                    foreach (SiteLicenseDataSet.ScannerRow sc in data.Scanner.Rows)
                    {
                        scannerIds.Add(sc.Id);
                    }

                    foreach (int scannerId in scannerIds)
                    {
                        // A scanner with no remaining link to any server is treated as orphaned.
                        if (data.ServerToScanner.Count(sts => sts.ScannerId == scannerId) == 0)
                        {
                            SiteLicenseDataSet.ScannerRow scanner = data.Scanner.First(sc => sc.Id == scannerId);
                            // Ports are deleted before their scanner, so none is left pointing at
                            // a deleted scanner row.
                            SiteLicenseDataSet.ScannerPortRow[] ports = scanner.GetScannerPortRows();
                            foreach (var port in ports)
                            {
                                port.Delete();
                            }
                            scanner.Delete();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes only the scanner row matching the id; this method does nothing to its ports or
        /// links.
        /// </summary>
        public void RemoveScanner(int scannerId)
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;
                var scanner = data.Scanner.FirstOrDefault(sc => sc.Id == scannerId);
                if (scanner != null)
                {
                    dbc.DataSet.Scanner.RemoveScannerRow(scanner);
                }
            }
        }
        /// <summary>
        /// A port is identified by number, type and scanner id together, and the type is compared
        /// in its stored byte form.
        /// </summary>
        public void RemoveScannerPort(int scannerId, int portNum, ScannerPortType type)
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;
                var port = data.ScannerPort.FirstOrDefault(sc => sc.Num == portNum && sc.Type == (byte)type && sc.ScannerId == scannerId);
                if (port != null)
                {
                    dbc.DataSet.ScannerPort.RemoveScannerPortRow(port);
                }
            }
        }
        /// <summary>
        /// Maps each server name to the channels of the scanners linked to it. A server linked to
        /// scanners with 2 and 3 ports gets (2 + 3) × 24 = 120.
        /// </summary>
        public Dictionary<string, int> GetServerChannels()
        {
            Dictionary<string, int> res = new Dictionary<string, int>();

            Dictionary<int, int> scannerPortsCount = new Dictionary<int, int>();
            using (DataContext dbc = new DataContext())
            {
                List<int> scannerIds = dbc.DataSet.Scanner.ToDictionary(s => s.Id).Keys.ToList<int>();
                foreach (int scannerId in scannerIds)
                {
                    if (!scannerPortsCount.ContainsKey(scannerId))
                    {
                        scannerPortsCount.Add(scannerId, dbc.DataSet.ScannerPort.Count(s => s.ScannerId == scannerId));
                    }
                }
                foreach (var server in dbc.DataSet.Server)
                {
                    EnumerableRowCollection<SiteLicenseDataSet.ServerToScannerRow> rows =
                        dbc.DataSet.ServerToScanner.Where(sts => sts.ServerId == server.Id);
                    int channels = 0;
                    // A scanner shared by two servers counts fully toward both of them.
                    foreach (var srvToScanner in rows)
                    {
                        channels += dbc.DataSet.ScannerPort.Count(s => s.ScannerId == srvToScanner.ScannerId);
                    }
                    channels *= CHANNELS_IN_PANEL;
                    // When two server rows share a name, the first one seen sets the value and
                    // later ones are skipped.
                    if (!res.ContainsKey(server.ServerName))
                    {
                        res.Add(server.ServerName, channels);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Maps each server name to the ids of its linked scanners. Dictionary.Add throws if two
        /// server rows share a name.
        /// </summary>
        public Dictionary<string, List<int>> GetServersAndScanners()
        {
            Dictionary<string, List<int>> res = new Dictionary<string, List<int>>();
            using (DataContext dbc = new DataContext())
            {
                foreach (var server in dbc.DataSet.Server)
                {
                    List<int> scanners = new List<int>();
                    EnumerableRowCollection<SiteLicenseDataSet.ServerToScannerRow> rows =
                        dbc.DataSet.ServerToScanner.Where(sts => sts.ServerId == server.Id);
                    foreach (var srvToScanner in rows)
                    {
                        scanners.Add(srvToScanner.ScannerId);
                    }
                    res.Add(server.ServerName, scanners);
                }
            }
            return res;
        }
        /// <summary>
        /// Builds a SiteLicense XML request. It holds the machine name; the stored license, when
        /// there is one; a ChannelsInfo block with the channel total; and a SiteInfo block listing
        /// servers and their scanners.
        /// </summary>
        public string GetLicenseRequest()
        {
            XElement xml = null;
            using (DataContext dbc = new DataContext())
            {
                xml = new XElement("SiteLicense");
                xml.Add(new XElement("ServerName", Environment.MachineName));
                SiteLicenseDataSet.SiteLicenseRow row = dbc.DataSet.SiteLicense.FirstOrDefault();
                if (row != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // LicenseData follows the same order as SetNewLicense's block but stops
                        // after the signature, with no key section.
                        byte[] b = Encoding.UTF8.GetBytes(row.LicenseServerURL);
                        ms.Write(BitConverter.GetBytes(row.SiteId), 0, 4);
                        ms.Write(BitConverter.GetBytes(row.MaxServerCount), 0, 4);
                        ms.Write(BitConverter.GetBytes(row.MaxScannerCount), 0, 4);
                        ms.Write(BitConverter.GetBytes(row.MaxChannelsCount), 0, 4);
                        ms.Write(BitConverter.GetBytes(row.SmallPeriod), 0, 4);
                        // Recovers the big period from the stored product, for example 28 / 7 = 4.
                        // A SmallPeriod of zero would make this division throw.
                        ms.Write(BitConverter.GetBytes(row.MaxPeriod / row.SmallPeriod), 0, 4);
                        ms.Write(BitConverter.GetBytes(row.SitePeriod), 0, 4);
                        ms.Write(BitConverter.GetBytes(b.Length), 0, 4);
                        ms.Write(b, 0, b.Length);
                        ms.Write(BitConverter.GetBytes(row.Siganture.Length), 0, 4);
                        ms.Write(row.Siganture, 0, row.Siganture.Length);
                        // ValidTo uses the round-trip "o" format, which keeps every tick. That
                        // matters because the signature covers ValidTo's exact tick count.
                        xml.Add(
                            new XElement("ValidTo", row.ValidTo.ToString("o")),
                            new XElement("LicenseData", Convert.ToBase64String(ms.ToArray()))
                            );
                    }
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // ChannelsInfo is a single Int32: the port count times 24.
                    int channels = dbc.DataSet.ScannerPort.Count() * CHANNELS_IN_PANEL;
                    ms.Write(BitConverter.GetBytes(channels), 0, 4);
                    xml.Add(new XElement("ChannelsInfo", Convert.ToBase64String(ms.ToArray())));
                }
                // SiteInfo layout: an Int32 server count, then for each server an Int32 name
                // length, the lowercase UTF-8 name, an Int32 scanner count and each scanner id as
                // an Int32. One server "ab" with scanners 5 and 9 takes 4 + 4 + 2 + 4 + 8 = 22
                // bytes.
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(BitConverter.GetBytes(dbc.DataSet.Server.Count()), 0, 4);
                    foreach (var server in dbc.DataSet.Server)
                    {
                        byte[] serverName = Encoding.UTF8.GetBytes(server.ServerName.ToLower());
                        ms.Write(BitConverter.GetBytes(serverName.Length), 0, 4);
                        ms.Write(serverName, 0, serverName.Length);
                        EnumerableRowCollection<SiteLicenseDataSet.ServerToScannerRow> rows =
                            dbc.DataSet.ServerToScanner.Where(sts => sts.ServerId == server.Id);
                        ms.Write(BitConverter.GetBytes(rows.Count()), 0, 4);
                        foreach (var srvToScanner in rows)
                        {
                            ms.Write(BitConverter.GetBytes(srvToScanner.ScannerId), 0, 4);
                        }
                    }
                    xml.Add(new XElement("SiteInfo", Convert.ToBase64String(ms.ToArray())));
                }
            }
            return xml.ToString();
        }

        /// <summary>
        /// Expects a license row to exist; FirstOrDefault returns null when there is none, and the
        /// assignment then throws.
        /// </summary>
        public void UpdateOnlineStatus(bool isOnline)
        {
            using (DataContext dbc = new DataContext())
            {
                SiteLicenseDataSet.SiteLicenseRow siteLicense = dbc.DataSet.SiteLicense.FirstOrDefault();
                siteLicense.IsOnline = isOnline;
            }
        }

        /// <summary>
        /// Returns every stored user name, sorted with the default string comparer.
        /// </summary>
        public List<string> GetUsers()
        {
            List<string> users = new List<string>();
            using (DataContext dbc = new DataContext())
            {
                foreach (SiteLicenseDataSet.UserRow user in dbc.DataSet.User)
                {
                    users.Add(user.UserName);
                }
                users.Sort();
                return users;
            }
        }

        /// <summary>
        /// Names are lowercased before lookup and storage, so names that differ only in case count
        /// as the same user. Stores the 20-byte SHA-1 hash of the password's UTF-8 bytes and
        /// returns false if the name already exists.
        /// </summary>
        public bool AddUser(string userName, string password)
        {
            using (DataContext dbc = new DataContext())
            {
                userName = userName.ToLower();
                SiteLicenseDataSet.UserRow user = dbc.DataSet.User.FirstOrDefault(u => u.UserName == userName);
                if (user == null)
                {
                    user = dbc.DataSet.User.NewUserRow();
                    user.UserName = userName;
                    byte[] passwordBin = Encoding.UTF8.GetBytes(password);
                    SHA1CryptoServiceProvider cryptoEngine = new SHA1CryptoServiceProvider();
                    user.Password = cryptoEngine.ComputeHash(passwordBin);
                    dbc.DataSet.User.AddUserRow(user);
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Hashes the given password the same way AddUser did and compares the bytes. An unknown
        /// user and a wrong password both return false.
        /// </summary>
        public bool ValidateUser(string userName, string password)
        {
            using (DataContext dbc = new DataContext())
            {
                userName = userName.ToLower();
                SiteLicenseDataSet.UserRow user = dbc.DataSet.User.FirstOrDefault(u => u.UserName == userName);
                if (user != null)
                {
                    byte[] passwordBin = Encoding.UTF8.GetBytes(password);
                    SHA1CryptoServiceProvider cryptoEngine = new SHA1CryptoServiceProvider();
                    if (CompareArrays(user.Password, cryptoEngine.ComputeHash(passwordBin)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The new password replaces the stored one only when the old password hashes to the stored
        /// value; otherwise nothing changes and the method returns false.
        /// </summary>
        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            using (DataContext dbc = new DataContext())
            {
                userName = userName.ToLower();
                SiteLicenseDataSet.UserRow user = dbc.DataSet.User.FirstOrDefault(u => u.UserName == userName);
                if (user != null)
                {
                    byte[] oldPasswordBin = Encoding.UTF8.GetBytes(oldPassword);
                    SHA1CryptoServiceProvider cryptoEngine = new SHA1CryptoServiceProvider();
                    if (CompareArrays(user.Password, cryptoEngine.ComputeHash(oldPasswordBin)))
                    {
                        byte[] newPasswordBin = Encoding.UTF8.GetBytes(newPassword);
                        user.Password = cryptoEngine.ComputeHash(newPasswordBin);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Looks the user up by lowercase name and returns whether a row was removed.
        /// </summary>
        public bool DeleteUser(string userName)
        {
            using (DataContext dbc = new DataContext())
            {
                userName = userName.ToLower();

                SiteLicenseDataSet.UserRow user = dbc.DataSet.User.FirstOrDefault(u => u.UserName == userName);
                if (user != null)
                {
                    dbc.DataSet.User.RemoveUserRow(user);
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Runs GetServerLicense first with no scanners, so the license checks apply and the server
        /// is registered or refreshed; a refusal from that step is returned unchanged. Then it
        /// checks channel capacity and adds the panel or updates it by id.
        /// </summary>
        public ServerLicense UpdateOfflinePanel(string serverName, string serverVersion, AuthorizedPanel panel)
        {
            ServerLicense license = GetServerLicense(serverName, serverVersion, null);
            if (license.Result != LicenseResponseResult.Ack)
            {
                return license;
            }
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;
                SiteLicenseDataSet.AuthorizedPanelRow row = data.AuthorizedPanel.FirstOrDefault(p => p.Id == panel.Id);
                // Total channels if the update goes ahead: ports × 24, plus NumOfPorts summed over
                // all authorized panels, minus this panel's old value, plus its new one. With 2
                // ports, panels totalling 10 and an existing panel at 4 going to 6: 48 + 10 - 4 +
                // 6 = 60. Panel ports are added as they are, not multiplied.
                int channels = data.ScannerPort.Count * CHANNELS_IN_PANEL + data.AuthorizedPanel.Sum(p => p.NumOfPorts)
                    - (row == null ? 0 : row.NumOfPorts) + panel.NumOfPorts;
                // A refusal here replaces the Ack from GetServerLicense, so it is signed again
                // before it is returned.
                if (channels > data.SiteLicense.FirstOrDefault().MaxChannelsCount)
                {
                    license = new ServerLicense(LicenseResponseResult.NAckChannelLimit);
                    license.Sign(serverName, serverVersion);
                    return license;
                }
                bool isNew = (row == null);
                if (isNew)
                {
                    row = data.AuthorizedPanel.NewAuthorizedPanelRow();
                    // Uses the server row registered by the GetServerLicense call above, found by
                    // lowercase name; First throws if no row matches.
                    row.ServerId = data.Server.First(s => s.ServerName == serverName.ToLower()).Id;
                }
                row.PanelType = (byte)panel.PanelType;
                row.Architecture = (byte)panel.Architecture;
                row.NumOfPorts = panel.NumOfPorts;
                if (isNew)
                {
                    data.AuthorizedPanel.AddAuthorizedPanelRow(row);
                }
                // A new row does not take panel.Id. Its id comes from the table once the row is
                // added, and the caller learns it through PanelId.
                license.PanelId = row.Id;
                return license;
            }
        }
        /// <summary>
        /// Removes the panel with the given id, and does nothing if there is none.
        /// </summary>
        public void RemoveOfflinePanel(int panelId)
        {
            using (DataContext dbc = new DataContext())
            {
                var panel = dbc.DataSet.AuthorizedPanel.FirstOrDefault(p => p.Id == panelId);
                if (panel != null)
                {
                    dbc.DataSet.AuthorizedPanel.RemoveAuthorizedPanelRow(panel);
                }
            }
        }
        /// <summary>
        /// Finds the server by lowercase name and removes every panel linked to it; ToList takes a
        /// copy first, so removing rows does not disturb the enumeration.
        /// </summary>
        public void RemoveOfflinePanelsOfServer(string serverName)
        {
            using (DataContext dbc = new DataContext())
            {
                var server = dbc.DataSet.Server.FirstOrDefault(s => s.ServerName == serverName.ToLower());
                if (server != null)
                {
                    foreach (var panel in dbc.DataSet.AuthorizedPanel.Where(p => p.ServerId == server.Id).ToList())
                    {
                        dbc.DataSet.AuthorizedPanel.RemoveAuthorizedPanelRow(panel);
                    }
                }
            }
        }

        #region aux
        /// <summary>
        /// Compares the "brand" app setting, lowercased, against one fixed name. A missing setting
        /// gives null, and calling ToLower on it throws.
        /// </summary>
        public bool BrandIsZenmezo()
        {
            if (ConfigurationManager.AppSettings["brand"].ToLower() == "zenmezo")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Rebuilds the signed message from the row's fields: the uppercase UTF-8 machine name,
        /// four Int32 values, ValidTo ticks as 8 bytes, the UTF-8 URL and three more Int32 values.
        /// The message is then verified with SHA-1 and the RSA public key stored in the row. If
        /// that fails, the same message is tried again with a fixed name in place of the machine
        /// name, so a license signed for either name is accepted.
        /// </summary>
        private bool ValidateLicense(SiteLicenseDataSet.SiteLicenseRow siteLicense)
        {
            if (siteLicense == null)
            {
                return false;
            }

            MemoryStream data = new MemoryStream();

            byte[] computerName = Encoding.UTF8.GetBytes(Environment.MachineName.ToUpper());
            data.Write(computerName, 0, computerName.Length);
            data.Write(BitConverter.GetBytes(siteLicense.SiteId), 0, 4);
            data.Write(BitConverter.GetBytes(siteLicense.MaxServerCount), 0, 4);
            data.Write(BitConverter.GetBytes(siteLicense.MaxScannerCount), 0, 4);
            data.Write(BitConverter.GetBytes(siteLicense.MaxChannelsCount), 0, 4);
            // ValidTo is outside SetNewLicense's binary block but is covered here by its tick
            // count, so the XML date must parse to exactly the instant that was signed.
            data.Write(BitConverter.GetBytes(siteLicense.ValidTo.Ticks), 0, 8);
            // Unlike the binary block, the URL has no length prefix in the signed message.
            data.Write(Encoding.UTF8.GetBytes(siteLicense.LicenseServerURL), 0, Encoding.UTF8.GetBytes(siteLicense.LicenseServerURL).Length);
            data.Write(BitConverter.GetBytes(siteLicense.MaxPeriod), 0, 4);
            data.Write(BitConverter.GetBytes(siteLicense.SmallPeriod), 0, 4);
            data.Write(BitConverter.GetBytes(siteLicense.SitePeriod), 0, 4);
            byte[] buffer = data.ToArray();
            data.Close();

            // The stored key bytes are read as an ASCII RSA key in XML form; FromXmlString throws
            // if the key is malformed.
            string key = Encoding.ASCII.GetString(siteLicense.Key);

            RSACryptoServiceProvider publicKey = new RSACryptoServiceProvider();
            publicKey.FromXmlString(key);
            // Fallback: the message is rebuilt with the fixed name in place of the machine name
            // and checked a second time.
            if (!publicKey.VerifyData(buffer, new SHA1CryptoServiceProvider(), siteLicense.Siganture))
            {
                data = new MemoryStream();
                computerName = Encoding.UTF8.GetBytes("DEFAULT");
                data.Write(computerName, 0, computerName.Length);
                data.Write(BitConverter.GetBytes(siteLicense.SiteId), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.MaxServerCount), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.MaxScannerCount), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.MaxChannelsCount), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.ValidTo.Ticks), 0, 8);
                data.Write(Encoding.UTF8.GetBytes(siteLicense.LicenseServerURL), 0, Encoding.UTF8.GetBytes(siteLicense.LicenseServerURL).Length);
                data.Write(BitConverter.GetBytes(siteLicense.MaxPeriod), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.SmallPeriod), 0, 4);
                data.Write(BitConverter.GetBytes(siteLicense.SitePeriod), 0, 4);
                buffer = data.ToArray();
                data.Close();

                if (!publicKey.VerifyData(buffer, new SHA1CryptoServiceProvider(), siteLicense.Siganture))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Matches names case-insensitively. A known server just gets its LastSuccessTime
        /// refreshed. A new one is refused only when the table already holds more than
        /// maxServerCount rows; otherwise it is stored in lowercase with the current time.
        /// </summary>
        private bool AddServer(string serverName, int maxServerCount)
        {
            using (DataContext dbc = new DataContext())
            {
                SiteLicenseDataSet.ServerRow server
                    = dbc.DataSet.Server.FirstOrDefault(lic => lic.ServerName.ToLower() == serverName.ToLower());
                if (server == null)
                {
                    if (dbc.DataSet.Server.Count > maxServerCount)
                    {
                        return false;
                    }
                    server = dbc.DataSet.Server.NewServerRow();
                    server.ServerName = serverName.ToLower();
                    server.LastSuccessTime = DateTime.Now;
                    dbc.DataSet.Server.AddServerRow(server);
                }
                else
                {
                    server.LastSuccessTime = DateTime.Now;
                }
                return true;
            }
        }

        /// <summary>
        /// Adds an unknown scanner only while fewer than maxScannerCount exist: with a limit of 4
        /// and 4 rows, a new id is refused. Then links the server to the scanner once, reusing any
        /// existing link.
        /// </summary>
        private bool AddScanner(string serverName, int scannerId, int maxScannerCount)
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;

                SiteLicenseDataSet.ScannerRow scanner
                    = data.Scanner.FirstOrDefault(sc => sc.Id == scannerId);
                if (scanner == null)
                {
                    if (data.Scanner.Count >= maxScannerCount)
                    {
                        return false;
                    }
                    scanner = data.Scanner.NewScannerRow();
                    scanner.Id = scannerId;
                    data.Scanner.AddScannerRow(scanner);
                }
                // Relies on AddServer having already registered this name during GetServerLicense;
                // a missing server row would make server.Id throw.
                SiteLicenseDataSet.ServerRow server
                    = data.Server.FirstOrDefault(lic => lic.ServerName.ToLower() == serverName.ToLower());
                SiteLicenseDataSet.ServerToScannerRow rel
                    = data.ServerToScanner.FirstOrDefault(r => r.ServerId == server.Id && r.ScannerId == scanner.Id);
                if (rel == null)
                {
                    rel = data.ServerToScanner.NewServerToScannerRow();
                    rel.ServerId = server.Id;
                    rel.ScannerId = scanner.Id;
                    data.ServerToScanner.AddServerToScannerRow(rel);
                }
                return true;
            }
        }

        /// <summary>
        /// A port already registered under the same number, type and scanner returns true without a
        /// limit check. A new port is refused when current ports × 24 have reached the limit: with
        /// a limit of 48 and 2 ports, 48 ≥ 48 refuses it.
        /// </summary>
        private bool AddScannerPort(string serverName, int scannerId, int portNum, ScannerPortType type, int maxChannelsCount)
        {
            using (DataContext dbc = new DataContext())
            {
                var data = dbc.DataSet;
                SiteLicenseDataSet.ScannerPortRow scannerPort
                    = data.ScannerPort.FirstOrDefault(sc => sc.Num == portNum && sc.Type == (byte)type && sc.ScannerId == scannerId);
                if (scannerPort == null)
                {
                    if (data.ScannerPort.Count * CHANNELS_IN_PANEL >= maxChannelsCount)
                    {
                        return false;
                    }
                    SiteLicenseDataSet.ScannerRow scanner = data.Scanner.FirstOrDefault(sc => sc.Id == scannerId);
                    if (scanner != null)
                    {
                        scannerPort = data.ScannerPort.NewScannerPortRow();
                        scannerPort.Num = portNum;
                        scannerPort.Type = (byte)type;
                        scannerPort.ScannerId = scannerId;
                        data.ScannerPort.AddScannerPortRow(scannerPort);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns false when either array is null or the lengths differ, and stops at the first
        /// byte that does not match.
        /// </summary>
        private bool CompareArrays(byte[] array1, byte[] array2)
        {
            if (array1 == null || array2 == null || array1.Length != array2.Length)
            {
                return false;
            }
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion


        /// <summary>
        /// A caller's description of an offline panel, passed to UpdateOfflinePanel; NumOfPorts is
        /// added to channel totals as it is.
        /// </summary>
        [DataContract]
        public class AuthorizedPanel
        {
            [DataMember]
            public int Id;
            [DataMember]
            public ScannerPortType PanelType;
            [DataMember]
            public Architecture Architecture;
            [DataMember]
            public int NumOfPorts;
        }

        /// <summary>
        /// One scanner port in the map given to GetServerLicense, matched against stored ports by
        /// number and type.
        /// </summary>
        [DataContract]
        public class Port
        {
            [DataMember]
            public int Num;
            [DataMember]
            public ScannerPortType Type;

            public Port(int num, ScannerPortType type)
            {
                Num = num;
                Type = type;
            }
        }
    }
}
