/*
 * Defines the TrapClient entity, which holds a client IP address, an enabled flag and a filter
 * kept as raw bytes in Filtering, keyed by Id. Filter exposes those bytes as a TrapClientFilter by
 * decoding them on every read through TrapClientFilter.DeserializeFilter. Timestamp is a
 * data-contract member only, with no database column; it is set to the current UTC time both on
 * construction and after deserialization. GetTrapClient looks a client up in a context supplied by
 * the caller.
 */
namespace ObnoLix
{
	using System;
	using System.Data.EntityClient;
	using System.Data.Objects;
	using System.Data.Objects.DataClasses;
	using System.Runtime.Serialization;
	using System.Linq;


	[Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "TrapClient")]
    [DataContract(IsReference = true)]
    public class TrapClient : EntityObject
    {

        #region Fields
        /// <summary>
        /// These fields are not mapped to the database; m_timestamp is exposed through the
        /// data-contract Timestamp property.
        /// </summary>
        DateTime m_timestamp;
        TrapClientFilter m_filter;
        #endregion

        #region Properties

        #region Scalar Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public string Ip
        {
            get
            {
                return _Ip;
            }
            set
            {
                this.ReportPropertyChanging("Ip");
                // The false flag makes Ip required; assigning null throws instead of storing it.
                this._Ip = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Ip");
            }
        }
        private string _Ip;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                this.ReportPropertyChanging("IsEnabled");
                this._IsEnabled = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsEnabled");
            }
        }
        private bool _IsEnabled;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public byte[] Filtering
        {
            get
            {
                // Filtering holds the serialized filter bytes that the Filter getter decodes; it
                // may be null.
                return StructuralObject.GetValidValue(_Filtering);
            }
            set
            {
                this.ReportPropertyChanging("Filtering");
                this._Filtering = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Filtering");
            }
        }
        private byte[] _Filtering;

		[DataMember()]
		public DateTime Timestamp
		{
			get { return m_timestamp; }
			set { m_timestamp = value; }
		}

		[DataMember()]
		public TrapClientFilter Filter
		{
			// Filter is rebuilt from Filtering on each read rather than taken from a stored field.
			get { return ObnoLix.TrapClientFilter.DeserializeFilter(Filtering); }
			set { m_filter = value; }
		}

		public TrapClient()
		{
			// The timestamp is recorded in UTC when the object is created.
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		[System.Runtime.Serialization.OnDeserialized()]
		void OnDeserialized(StreamingContext context)
		{
			// OnDeserialized runs after the data members are filled in, so it replaces any
			// Timestamp received with the time of deserialization, in UTC.
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		#endregion
		#endregion

		#region Methods

		#region static

		/// <summary>
		/// Create a new TrapClient object.
		/// </summary>
		/// <param name="id">Initial value of the Id property.</param>
		/// <param name="ip">Initial value of the Ip property.</param>
		/// <param name="isEnabled">Initial value of the IsEnabled property.</param>
		public static TrapClient CreateTrapClient(int id, string ip, bool isEnabled)
		{
			// Filtering is left null by this factory.
			TrapClient trapClient = new TrapClient();
			trapClient.Id = id;
			trapClient.Ip = ip;
			trapClient.IsEnabled = isEnabled;
			return trapClient;
		}

		internal static TrapClient GetTrapClient(int id, WebEntities context)
		{
			// Returns null when no client has the given id; a client that is found is tracked by
			// the caller's context.
			return context.TrapClients.FirstOrDefault(t => t.Id == id);
		}


		#endregion

		#endregion

	}
}
