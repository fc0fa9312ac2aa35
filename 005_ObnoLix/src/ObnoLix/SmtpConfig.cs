/*
 * Stores one SMTP configuration as an Entity Framework entity: server address, account
 * credentials, optional port, SSL flag, and optional sender address and display name. Each mapped
 * property reports changes through `ReportPropertyChanging`/`ReportPropertyChanged` so the context
 * tracks edits. Each one stores its value via `StructuralObject.SetValidValue`, which rejects null
 * for strings mapped as non-nullable. `Timestamp` is an unmapped data member holding the UTC time
 * of construction or deserialization. `GetSmtpConfig` fetches a row by key from a caller-supplied
 * context.
 */
using System;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract(IsReference = true), Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "SmtpConfig")]
    public class SmtpConfig : EntityObject
    {
        /// <summary>
        /// Backing fields for the mapped properties. `_SmtpPort` is nullable, while the
        /// non-nullable string fields must not be assigned null through their setters.
        /// </summary>
        private int _Id;
        private string _ServerAddress;
        private string _AccountUsername;
        private string _AccountPassword;
        private Nullable<int> _SmtpPort;
        private bool _EnableSsl;
        private string _FromAddress;
        private string _FromDisplayName;

        /// <summary>
        /// UTC time of construction or deserialization; not mapped to a column.
        /// </summary>
        private DateTime m_timestamp;

        #region Factory Method

        /// <summary>
        /// Create a new SmtpConfig object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="serverAddress">Initial value of the ServerAddress property.</param>
        /// <param name="accountUsername">Initial value of the AccountUsername property.</param>
        /// <param name="accountPassword">Initial value of the AccountPassword property.</param>
        /// <param name="enableSsl">Initial value of the EnableSsl property.</param>
        public static SmtpConfig CreateSmtpConfig(int id, string serverAddress, string accountUsername, string accountPassword, bool enableSsl)
        {
            // Sets the required values only; `SmtpPort`, `FromAddress` and `FromDisplayName`
            // remain null until assigned.
            SmtpConfig smtpconfig = new SmtpConfig();
            smtpconfig.Id = id;
            smtpconfig.ServerAddress = serverAddress;
            smtpconfig.AccountUsername = accountUsername;
            smtpconfig.AccountPassword = accountPassword;
            smtpconfig.EnableSsl = enableSsl;
            return smtpconfig;
        }

        #endregion
        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // The equality guard means assigning the current id raises no change
                // notifications. This is the only setter here with such a guard.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string ServerAddress
        {
            get
            {
                return _ServerAddress;
            }
            set
            {
                // Passing `false` makes `SetValidValue` reject null, so a null address throws
                // instead of being stored.
                ReportPropertyChanging("ServerAddress");
                _ServerAddress = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ServerAddress");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string AccountUsername
        {
            get
            {
                return _AccountUsername;
            }
            set
            {
                // Null is rejected here as well, since the column is mapped non-nullable.
                ReportPropertyChanging("AccountUsername");
                _AccountUsername = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AccountUsername");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string AccountPassword
        {
            get
            {
                return _AccountPassword;
            }
            set
            {
                // Mapped non-nullable, so null is rejected. The value is held and serialized as
                // given, like the other data members.
                ReportPropertyChanging("AccountPassword");
                _AccountPassword = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AccountPassword");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<int> SmtpPort
        {
            get
            {
                return _SmtpPort;
            }
            set
            {
                ReportPropertyChanging("SmtpPort");
                // Nullable, so null is a valid stored value meaning no port was set.
                _SmtpPort = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SmtpPort");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public bool EnableSsl
        {
            get
            {
                return _EnableSsl;
            }
            set
            {
                ReportPropertyChanging("EnableSsl");
                // A plain boolean; every assignment raises change notifications even when the
                // value is unchanged.
                _EnableSsl = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EnableSsl");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string FromAddress
        {
            get
            {
                return _FromAddress;
            }
            set
            {
                ReportPropertyChanging("FromAddress");
                // `SetValidValue(value, true)` accepts null, matching the nullable column mapping.
                _FromAddress = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FromAddress");
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string FromDisplayName
        {
            get
            {
                return _FromDisplayName;
            }
            set
            {
                ReportPropertyChanging("FromDisplayName");
                // Nullable like `FromAddress`; null is stored as is.
                _FromDisplayName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FromDisplayName");
            }
        }

        #endregion

        /// <summary>
        /// Carries no `EdmScalarProperty` attribute, so it is serialized but not persisted.
        /// </summary>
        [DataMember()]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// Public parameterless constructor; it stamps the current UTC time.
        /// </summary>
        public SmtpConfig() { m_timestamp = DateTime.Now.ToUniversalTime(); }

        /// <summary>
        /// Replaces whatever `Timestamp` arrived in the payload with the time deserialization
        /// finished.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) { m_timestamp = DateTime.Now.ToUniversalTime(); }

        #region Static Methods
        /// <summary>
        /// Returns the configuration with the given id from the supplied context, or null when none
        /// exists.
        /// </summary>
        internal static SmtpConfig GetSmtpConfig(int id, WebEntities context)
        {
            return context.SmtpConfigs.FirstOrDefault(s => s.Id == id);
        }
        #endregion
    }
}
