/*
 * Holds the site licence data in a hand-built typed DataSet. The generic Table<TRow> turns
 * name/type pairs into columns and makes NewRow return instances of TRow, and each row class reads
 * and writes its columns through typed properties. The constructor registers the seven tables and
 * uses four relations to link Server and Scanner Ids to their ServerToScanner, ScannerPort and
 * AuthorizedPanel children. Because of those relations, child rows must be added after the parent
 * rows they point to.
 */
using System;
using System.Data;

namespace SiteLicenseServer
{
    // The site licence store: licence, servers, scanners, scanner ports, offline panels and users.
    public class SiteLicenseDataSet : DataSet
    {
        /// <summary>
        /// The tables are created by field initializers, which run before the constructor body, so
        /// they already exist when the constructor adds them to Tables and builds relations on
        /// their columns.
        /// </summary>
        public SiteLicenseDataTable SiteLicense = new SiteLicenseDataTable();
        public ServerDataTable Server = new ServerDataTable();
        public ScannerDataTable Scanner = new ScannerDataTable();
        public ServerToScannerDataTable ServerToScanner = new ServerToScannerDataTable();
        public ScannerPortDataTable ScannerPort = new ScannerPortDataTable();
        public AuthorizedPanelDataTable AuthorizedPanel = new AuthorizedPanelDataTable();
        public UserDataTable User = new UserDataTable();

        /// <summary>
        /// DataSetName names the root element when the set is written as XML.
        /// </summary>
        public SiteLicenseDataSet()
        {
            DataSetName = "SiteLicenseDataSet";
            Tables.AddRange(new DataTable[] { SiteLicense, Server, Scanner, ServerToScanner, ScannerPort, AuthorizedPanel, User });
            // Relations.Add with a name and two columns also creates constraints: a unique
            // constraint on the parent Id and a foreign key on the child column. A child row whose
            // key matches no parent row is therefore rejected, and removing a parent row also
            // removes its child rows under the default cascade rule.
            Relations.Add("FK_Server_ServerToScanner", Server.Columns["Id"], ServerToScanner.Columns["ServerId"]);
            Relations.Add("FK_Scanner_ServerToScanner", Scanner.Columns["Id"], ServerToScanner.Columns["ScannerId"]);
            Relations.Add("FK_Scanner_ScannerPort", Scanner.Columns["Id"], ScannerPort.Columns["ScannerId"]);
            Relations.Add("FK_Server_AuthorizedPanel", Server.Columns["Id"], AuthorizedPanel.Columns["ServerId"]);
        }

        /// <summary>
        /// Base for every table here; TRow must have a public constructor taking a DataRowBuilder,
        /// which each row class below provides.
        /// </summary>
        public class Table<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// columns alternates names and types, e.g. ("Id", typeof(int), "Name", typeof(string))
            /// adds two columns; an odd count makes columns[i + 1] run past the end, and a
            /// misplaced value fails the cast.
            /// </summary>
            internal Table(string name, params object[] columns)
            {
                TableName = name;
                for (int i = 0; i < columns.Length; i += 2)
                {
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }
            }

            /// <summary>
            /// Counts every row in Rows, including rows marked deleted but not yet accepted.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            /// <summary>
            /// Reporting TRow lets the framework create arrays of TRow for child-row lookups, which
            /// the cast in ScannerRow.GetScannerPortRows relies on.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            /// <summary>
            /// Called by NewRow; it builds the row through TRow's DataRowBuilder constructor, so
            /// the New...Row methods can cast its result.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return (DataRow)Activator.CreateInstance(typeof(TRow), builder);
            }
        }

        public class SiteLicenseDataTable : Table<SiteLicenseRow>
        {
            /// <summary>
            /// SiteLicense has no key column, so nothing in the table limits it to one row.
            /// </summary>
            public SiteLicenseDataTable()
                : base("SiteLicense", "SiteId", typeof(int), "ValidTo", typeof(DateTime), "IsOnline", typeof(bool), "LicenseServerURL", typeof(string),
                    "MaxScannerCount", typeof(int), "MaxServerCount", typeof(int), "MaxChannelsCount", typeof(int), "MaxPeriod", typeof(int),
                    "SmallPeriod", typeof(int), "SitePeriod", typeof(int), "Key", typeof(byte[]), "Siganture", typeof(byte[]), "PbMessage", typeof(string))
            {
            }
            /// <summary>
            /// The new row stays detached until AddSiteLicenseRow adds it to Rows.
            /// </summary>
            public SiteLicenseRow NewSiteLicenseRow() { return (SiteLicenseRow)NewRow(); }
            public void AddSiteLicenseRow(SiteLicenseRow row) { Rows.Add(row); }
        }

        public class ServerDataTable : Table<ServerRow>
        {
            public ServerDataTable()
                : base("Server", "Id", typeof(int), "ServerName", typeof(string), "LastSuccessTime", typeof(DateTime))
            {
                // New rows get Id 1, 2, 3 and so on from NewRow, so callers need not set it;
                // ServerToScanner and AuthorizedPanel rows refer to these values.
                Columns["Id"].AutoIncrement = true;
                Columns["Id"].AutoIncrementSeed = 1;
            }
            public ServerRow NewServerRow() { return (ServerRow)NewRow(); }
            public void AddServerRow(ServerRow row) { Rows.Add(row); }
            public void RemoveServerRow(ServerRow row) { Rows.Remove(row); }
        }

        public class ScannerDataTable : Table<ScannerRow>
        {
            /// <summary>
            /// Scanner Id is not auto-incremented, so the caller sets it before adding the row.
            /// </summary>
            public ScannerDataTable() : base("Scanner", "Id", typeof(int)) { }
            public ScannerRow NewScannerRow() { return (ScannerRow)NewRow(); }
            public void AddScannerRow(ScannerRow row) { Rows.Add(row); }
            public void RemoveScannerRow(ScannerRow row) { Rows.Remove(row); }
        }

        public class ServerToScannerDataTable : Table<ServerToScannerRow>
        {
            public ServerToScannerDataTable() : base("ServerToScanner", "ServerId", typeof(int), "ScannerId", typeof(int)) { }
            public ServerToScannerRow NewServerToScannerRow() { return (ServerToScannerRow)NewRow(); }
            public void AddServerToScannerRow(ServerToScannerRow row) { Rows.Add(row); }
        }

        public class ScannerPortDataTable : Table<ScannerPortRow>
        {
            /// <summary>
            /// ScannerPort has no key of its own, so one scanner may own many rows here.
            /// </summary>
            public ScannerPortDataTable() : base("ScannerPort", "ScannerId", typeof(int), "Num", typeof(int), "Type", typeof(byte)) { }
            public ScannerPortRow NewScannerPortRow() { return (ScannerPortRow)NewRow(); }
            public void AddScannerPortRow(ScannerPortRow row) { Rows.Add(row); }
            public void RemoveScannerPortRow(ScannerPortRow row) { Rows.Remove(row); }
        }

        public class AuthorizedPanelDataTable : Table<AuthorizedPanelRow>
        {
            public AuthorizedPanelDataTable()
                : base("AuthorizedPanel", "Id", typeof(int), "ServerId", typeof(int), "PanelType", typeof(byte), "Architecture", typeof(byte), "NumOfPorts", typeof(int))
            {
                // Ids start at 1 as in the Server table; ServerId must match an existing Server Id
                // because of FK_Server_AuthorizedPanel.
                Columns["Id"].AutoIncrement = true;
                Columns["Id"].AutoIncrementSeed = 1;
            }
            public AuthorizedPanelRow NewAuthorizedPanelRow() { return (AuthorizedPanelRow)NewRow(); }
            public void AddAuthorizedPanelRow(AuthorizedPanelRow row) { Rows.Add(row); }
            public void RemoveAuthorizedPanelRow(AuthorizedPanelRow row) { Rows.Remove(row); }
        }

        public class UserDataTable : Table<UserRow>
        {
            /// <summary>
            /// User has no key, so the table does not reject duplicate UserName values.
            /// </summary>
            public UserDataTable() : base("User", "UserName", typeof(string), "Password", typeof(byte[])) { }
            public UserRow NewUserRow() { return (UserRow)NewRow(); }
            public void AddUserRow(UserRow row) { Rows.Add(row); }
            public void RemoveUserRow(UserRow row) { Rows.Remove(row); }
        }

        public class SiteLicenseRow : DataRow
        {
            public SiteLicenseRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// These getters cast the stored value directly, so reading a column that holds DBNull
            /// throws InvalidCastException.
            /// </summary>
            public int SiteId { get { return (int)this["SiteId"]; } set { this["SiteId"] = value; } }
            public DateTime ValidTo { get { return (DateTime)this["ValidTo"]; } set { this["ValidTo"] = value; } }
            public bool IsOnline { get { return (bool)this["IsOnline"]; } set { this["IsOnline"] = value; } }
            public string LicenseServerURL { get { return (string)this["LicenseServerURL"]; } set { this["LicenseServerURL"] = value; } }
            public int MaxScannerCount { get { return (int)this["MaxScannerCount"]; } set { this["MaxScannerCount"] = value; } }
            public int MaxServerCount { get { return (int)this["MaxServerCount"]; } set { this["MaxServerCount"] = value; } }
            public int MaxChannelsCount { get { return (int)this["MaxChannelsCount"]; } set { this["MaxChannelsCount"] = value; } }
            public int MaxPeriod { get { return (int)this["MaxPeriod"]; } set { this["MaxPeriod"] = value; } }
            public int SmallPeriod { get { return (int)this["SmallPeriod"]; } set { this["SmallPeriod"] = value; } }
            public int SitePeriod { get { return (int)this["SitePeriod"]; } set { this["SitePeriod"] = value; } }
            public byte[] Key { get { return (byte[])this["Key"]; } set { this["Key"] = value; } }
            public byte[] Siganture { get { return (byte[])this["Siganture"]; } set { this["Siganture"] = value; } }
            /// <summary>
            /// The as cast turns DBNull into null, so PbMessage can be read when unset, unlike the
            /// other properties.
            /// </summary>
            public string PbMessage { get { return this["PbMessage"] as string; } set { this["PbMessage"] = value; } }
            /// <summary>
            /// Check this before reading LicenseServerURL, whose getter would fail on DBNull.
            /// </summary>
            public bool IsLicenseServerURLNull() { return IsNull("LicenseServerURL"); }
        }

        public class ServerRow : DataRow
        {
            public ServerRow(DataRowBuilder builder) : base(builder) { }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            public string ServerName { get { return (string)this["ServerName"]; } set { this["ServerName"] = value; } }
            public DateTime LastSuccessTime { get { return (DateTime)this["LastSuccessTime"]; } set { this["LastSuccessTime"] = value; } }
        }

        public class ScannerRow : DataRow
        {
            public ScannerRow(DataRowBuilder builder) : base(builder) { }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            /// <summary>
            /// Follows FK_Scanner_ScannerPort from this scanner's Id to the ScannerPort rows with
            /// that ScannerId; the array is empty when there are none.
            /// </summary>
            public ScannerPortRow[] GetScannerPortRows() { return (ScannerPortRow[])GetChildRows("FK_Scanner_ScannerPort"); }
        }

        public class ServerToScannerRow : DataRow
        {
            public ServerToScannerRow(DataRowBuilder builder) : base(builder) { }
            public int ServerId { get { return (int)this["ServerId"]; } set { this["ServerId"] = value; } }
            public int ScannerId { get { return (int)this["ScannerId"]; } set { this["ScannerId"] = value; } }
        }

        public class ScannerPortRow : DataRow
        {
            public ScannerPortRow(DataRowBuilder builder) : base(builder) { }
            public int ScannerId { get { return (int)this["ScannerId"]; } set { this["ScannerId"] = value; } }
            public int Num { get { return (int)this["Num"]; } set { this["Num"] = value; } }
            public byte Type { get { return (byte)this["Type"]; } set { this["Type"] = value; } }
        }

        public class AuthorizedPanelRow : DataRow
        {
            public AuthorizedPanelRow(DataRowBuilder builder) : base(builder) { }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            public int ServerId { get { return (int)this["ServerId"]; } set { this["ServerId"] = value; } }
            public byte PanelType { get { return (byte)this["PanelType"]; } set { this["PanelType"] = value; } }
            public byte Architecture { get { return (byte)this["Architecture"]; } set { this["Architecture"] = value; } }
            public int NumOfPorts { get { return (int)this["NumOfPorts"]; } set { this["NumOfPorts"] = value; } }
        }

        public class UserRow : DataRow
        {
            public UserRow(DataRowBuilder builder) : base(builder) { }
            public string UserName { get { return (string)this["UserName"]; } set { this["UserName"] = value; } }
            public byte[] Password { get { return (byte[])this["Password"]; } set { this["Password"] = value; } }
        }
    }
}
