/*
 * Maps a row of the General entity set, holding a database version, a retry period and a stored
 * license blob, as an Entity Framework entity that is also sent over WCF. It also carries state
 * that the store does not hold. The site and local license results are filled in by GetGeneral
 * from the licensing manager. Three flags are read live from that manager on each get. A timestamp
 * is reset to the current UTC time whenever an instance is built or deserialized. License state is
 * only filled in when the entity is loaded through GetGeneral; a plain query on the context leaves
 * the defaults.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Linq;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using ObnoLix.SiteLicenseService;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "General")]
    public class General : EntityObject
    {
        private int _Id;
        private string _DBVersion;
        private int? _RetryPeriod;
        private byte[] _License;
        private DateTime m_timestamp;
        private LicenseLocalResult m_localState;
        /// <summary>
        /// Starts at NAckNoLicense, so an instance not loaded through GetGeneral reports no site
        /// license. This field and the others without an Edm attribute are not mapped to the store
        /// and travel only in the data contract.
        /// </summary>
        private LicenseResponseResult m_siteState = LicenseResponseResult.NAckNoLicense;

        public static General CreateGeneral(int id)
        {
            return new General() { Id = id };
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // The key setter reports a change only when the value really differs; the other
                // setters here report a change even when the same value is assigned.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string DBVersion
        {
            get { return _DBVersion; }
            set
            {
                ReportPropertyChanging("DBVersion");
                // The true argument lets null through, matching IsNullable = true on the column.
                _DBVersion = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("DBVersion");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? RetryPeriod
        {
            get { return _RetryPeriod; }
            set
            {
                ReportPropertyChanging("RetryPeriod");
                _RetryPeriod = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RetryPeriod");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public byte[] License
        {
            get { return StructuralObject.GetValidValue(_License); }
            set
            {
                ReportPropertyChanging("License");
                _License = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("License");
            }
        }

        [DataMember]
        public LicenseResponseResult SiteState
        {
            get { return m_siteState; }
            set
            {
                m_siteState = value;
            }
        }

        [DataMember]
        public LicenseLocalResult LocalState
        {
            get { return m_localState; }
            set
            {
                m_localState = value;
            }
        }

        [DataMember]
        public bool IsDashboardEnabled
        {
            get
            {
                // True only when the dashboard key is neither null nor empty; the key is read from
                // the licensing manager on every get and nothing is cached here.
                return   LicensingManager.Instance.GetDashboardKey() != null && LicensingManager.Instance.GetDashboardKey() != "";
            }

            // The empty setter keeps the property writable for the data contract serializer, which
            // needs both accessors on a DataMember property; any value sent by the other side is
            // dropped.
            set
            {
                // computed from the license; the value is ignored
            }
        }

        [DataMember]
        public bool IsDataCenterEnabled
        {
            get
            {
                return   LicensingManager.Instance.GetDataCenterKey() != null && LicensingManager.Instance.GetDataCenterKey() != "";
            }

            set
            {
                // computed from the license; the value is ignored
            }
        }

        [DataMember]
        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set 
            {
                m_timestamp = value;
            }
        }

        [DataMember]
        public bool IsServerOnlineMode
        {
            get
            {
                return LicensingManager.Instance.IsServerOnlineMode();
            }

            set
            {
                // computed from the license; the value is ignored
            }

        }

        public General()
        {
            //Timestamp equals DateTime.Now converted to UTC
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Constructors do not run during data contract deserialization, so the timestamp is set
        /// here; it overwrites whatever Timestamp arrived with the receiver's own current UTC time.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            //Timestamp equals DateTime.Now converted to UTC
            m_timestamp = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// Loads the General row with the given id from the context, then overlays the current
        /// license results, which the store does not hold.
        /// </summary>
        internal static General GetGeneral(int id, WebEntities context)
        {
            General general = context.General.FirstOrDefault(x => x.Id == id);

            ServerLicense license = LicensingManager.Instance.GetOldLicense();
            // With no license both states fall back to their no-license values; otherwise they are
            // copied from the license's Result and LocalResult.
            if (license == null)
            {
                general.SiteState = LicenseResponseResult.NAckNoLicense;
                general.LocalState = LicenseLocalResult.NoLicense;
            }
            else
            {
                general.SiteState = license.Result;
                general.LocalState = license.LocalResult;
            }
            

            return general;
        }

        

    }
}
