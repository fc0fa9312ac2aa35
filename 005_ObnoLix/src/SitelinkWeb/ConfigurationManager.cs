/*
 * Keeps one shared instance that holds the server settings read through ConfigWrapper and the
 * connection strings built from them. LoadConfiguration must run before the string properties
 * return anything other than empty strings, and UpdateDatabaseName runs it again after the
 * database name changes. The other setting methods write straight through ConfigWrapper. The
 * database methods open short-lived SqlClient connections, either to master for create, drop and
 * listing, or to a named database for its DBVersion.
 */
using System;
using System.Collections.Generic;
using System.Data.EntityClient;
using System.Data.SqlClient;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using ObnoLix.Utility;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    /// <summary>
    /// Server settings (Configuration.xml through ConfigWrapper) and database administration.
    /// </summary>
    public class ConfigurationManager
    {
        #region Singleton
        /// <summary>
        /// Created eagerly by the static initializer; the private constructor leaves this as the
        /// only instance.
        /// </summary>
        private static ConfigurationManager m_Instanse = new ConfigurationManager();
        public static ConfigurationManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        private ConfigurationManager() { }
        #endregion

        /// <summary>
        /// Points the entity connection at the conceptual, storage and mapping model files embedded
        /// as resources in loaded assemblies.
        /// </summary>
        private const string ENTITY_METADATA = "res://*/WebEntities.csdl|res://*/WebEntities.ssdl|res://*/WebEntities.msl";
        private const string MASTER_DB = "master";

        private string m_connectionString = "";
        private string m_entityConnectionString = "";
        private string m_dbName = "";
        private string m_culture = "";
        private bool m_isDebugLogEnabled;

        public string ConnectionString { get { return m_connectionString; } }
        public string EntityConnectionString { get { return m_entityConnectionString; } }
        public string DbName { get { return m_dbName; } }
        public string CurrentCulture { get { return m_culture; } }
        public bool IsDebugLogEnabled { get { return m_isDebugLogEnabled; } }

        /// <summary>
        /// Reads the settings and builds the connection strings; returns the entity connection string.
        /// </summary>
        public string LoadConfiguration()
        {
            ConfigWrapper config = ConfigWrapper.Instance;
            m_dbName = config.Read(ConfigWrapper.DB_NAME);
            m_culture = config.Read(ConfigWrapper.CURRENT_CULTURE);
            // The ToLower comparison makes "True" and "TRUE" also enable debug logging; any other
            // value disables it.
            m_isDebugLogEnabled = config.Read(ConfigWrapper.DEBUG_LOG).ToLower() == "true";
            // This produces a string such as Data Source=srv;Initial Catalog=db;User
            // ID=u;Password=p;MultipleActiveResultSets=True. The builder then wraps it, with the
            // metadata and provider, as the provider connection string of the entity connection.
            m_connectionString = GetConnectionString(m_dbName);

            EntityConnectionStringBuilder entityBuilder = new EntityConnectionStringBuilder();
            entityBuilder.Metadata = ENTITY_METADATA;
            entityBuilder.Provider = "System.Data.SqlClient";
            entityBuilder.ProviderConnectionString = m_connectionString;
            m_entityConnectionString = entityBuilder.ToString();
            return m_entityConnectionString;
        }

        private string GetConnectionString(string dbName)
        {
            ConfigWrapper config = ConfigWrapper.Instance;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = config.Read(ConfigWrapper.DB_SERVER);
            builder.InitialCatalog = dbName;
            builder.UserID = config.Read(ConfigWrapper.DB_USER);
            builder.Password = config.Read(ConfigWrapper.DB_PASSWORD);
            // MARS lets several readers stay open on one connection at the same time.
            builder.MultipleActiveResultSets = true;
            return builder.ConnectionString;
        }

        #region Culture

        /// <summary>
        /// Does nothing while no culture is configured; an unknown culture name makes the
        /// CultureInfo constructor throw.
        /// </summary>
        public void SetCulture(Thread thread)
        {
            if (m_culture != "")
            {
                CultureInfo culture = new CultureInfo(m_culture);
                thread.CurrentCulture = culture;
                thread.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// The new culture is stored and cached, but it applies to a thread only when SetCulture is
        /// next called for it.
        /// </summary>
        public void ChangeCulture(string culture)
        {
            ConfigWrapper.Instance.Write(ConfigWrapper.CURRENT_CULTURE, culture);
            m_culture = culture;
        }

        #endregion

        #region Settings

        public Configuration GetConfiguration()
        {
            Dictionary<string, string> values = ConfigWrapper.Instance.Read(new string[] { ConfigWrapper.SYS_NAME, ConfigWrapper.SERVER_IP,
                ConfigWrapper.SERVER_VERSION, ConfigWrapper.SERVER_WAN_NAME, ConfigWrapper.SITE_IP, ConfigWrapper.DB_NAME });
            return new Configuration()
            {
                ServerName = values[ConfigWrapper.SYS_NAME],
                ServerIp = values[ConfigWrapper.SERVER_IP],
                ServerVersion = values[ConfigWrapper.SERVER_VERSION],
                ServerWanName = values[ConfigWrapper.SERVER_WAN_NAME],
                SiteLicenseIp = values[ConfigWrapper.SITE_IP],
                DbName = values[ConfigWrapper.DB_NAME]
            };
        }

        public void UpdateSiteLicenseIP(string ip)
        {
            ConfigWrapper.Instance.Write(ConfigWrapper.SITE_IP, ip);
        }

        public void UpdateServerWanName(string name)
        {
            ConfigWrapper.Instance.Write(ConfigWrapper.SERVER_WAN_NAME, name);
        }

        public string GetADGroup()
        {
            return ConfigWrapper.Instance.Read(ConfigWrapper.AD_GROUP);
        }

        public void SetADGroup(string groupName)
        {
            ConfigWrapper.Instance.Write(ConfigWrapper.AD_GROUP, groupName);
        }

        #endregion

        #region Databases

        /// <summary>
        /// The configuration is reloaded so the connection strings point at the new database;
        /// objects that already hold the old strings are not updated.
        /// </summary>
        public void UpdateDatabaseName(string dbName)
        {
            ConfigWrapper.Instance.Write(ConfigWrapper.DB_NAME, dbName);
            LoadConfiguration();
        }

        public void DeleteAllFromTable(string tableName)
        {
            // A closing bracket inside the name is doubled, so a table named a]b becomes [a]]b].
            ExecuteNonQuery(m_connectionString, "DELETE FROM [" + tableName.Replace("]", "]]") + "]");
        }

        public DbInfo CreateNewDatabase(string dbName)
        {
            // The connection goes to master, because the new database does not exist yet.
            ExecuteNonQuery(GetConnectionString(MASTER_DB), "CREATE DATABASE [" + dbName.Replace("]", "]]") + "]");
            return GetDbInfo(dbName);
        }

        /// <summary>
        /// Brings a database to the version of this server; older versions cannot be converted.
        /// </summary>
        public DbInfo ConvertDatabase(string dbName)
        {
            // No conversion is done here. A matching version returns the info unchanged, and any
            // other version, including a null one, throws.
            DbInfo info = GetDbInfo(dbName);
            if (info.Version != ConfigWrapper.Instance.Read(ConfigWrapper.SERVER_VERSION))
            {
                throw new InvalidOperationException(ExceptionsResources.DB_CannotConvertOldVersions);
            }
            return info;
        }

        public void DeleteDatabase(string dbName)
        {
            ExecuteNonQuery(GetConnectionString(MASTER_DB), "DROP DATABASE [" + dbName.Replace("]", "]]") + "]");
        }

        /// <summary>
        /// The databases of the server that hold this product's data (they have the General table).
        /// </summary>
        public List<DbInfo> GetDatabases()
        {
            List<string> names = new List<string>();
            using (SqlConnection connection = new SqlConnection(GetConnectionString(MASTER_DB)))
            {
                connection.Open();
                // Database IDs 1 to 4 are SQL Server's system databases, master, tempdb, model and
                // msdb, so they are skipped.
                SqlCommand command = new SqlCommand("SELECT name FROM sys.databases WHERE database_id > 4", connection);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                }
            }

            List<DbInfo> databases = new List<DbInfo>();
            foreach (string name in names)
            {
                try
                {
                    databases.Add(GetDbInfo(name));
                }
                catch (SqlException)
                {
                }
            }
            return databases;
        }

        private DbInfo GetDbInfo(string dbName)
        {
            using (SqlConnection connection = new SqlConnection(GetConnectionString(dbName)))
            {
                connection.Open();
                SqlCommand command = new SqlCommand("SELECT TOP 1 DBVersion FROM General", connection);
                // The as cast yields null when General has no rows or DBVersion is not a string.
                return new DbInfo() { Name = dbName, Version = command.ExecuteScalar() as string };
            }
        }

        /// <summary>
        /// Each statement opens its own connection and closes it on return.
        /// </summary>
        private static void ExecuteNonQuery(string connectionString, string sql)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        #endregion
    }

    /// <summary>
    /// The DataContract and DataMember attributes make the settings and database info serializable
    /// by DataContractSerializer.
    /// </summary>
    [DataContract]
    public class Configuration
    {
        [DataMember]
        public string ServerName { get; set; }
        [DataMember]
        public string ServerIp { get; set; }
        [DataMember]
        public string ServerVersion { get; set; }
        [DataMember]
        public string ServerWanName { get; set; }
        [DataMember]
        public string SiteLicenseIp { get; set; }
        [DataMember]
        public string DbName { get; set; }
    }

    [DataContract]
    public class DbInfo
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Version { get; set; }
    }
}
