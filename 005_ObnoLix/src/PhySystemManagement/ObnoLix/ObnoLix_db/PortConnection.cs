using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using PropertiesHelper;

namespace ObnoLix
{
	using System.Data.EntityClient;
	using System.Runtime.Serialization;
	using SiteLicenseService;

	/// <summary>
	/// Represents a cable connection that is made from two passive connectors.
	/// </summary>
	[DataContract(IsReference = true), Serializable, EdmEntityType(NamespaceName = "ObnoLix", Name = "PortConnection")]
	[KnownType(typeof(PatchCord))]
	public partial class PortConnection : EntityObject
	{
		#region Factory Methods

		/// <summary>
		/// Create a new PortConnection object.
		/// </summary>
		/// <param name="id">Initial value of the Id property.</param>
		/// <param name="port1Side">Initial value of the Port1Side property.</param>
		/// <param name="port2Side">Initial value of the Port2Side property.</param>
		/// <param name="status">Initial value of the Status property.</param>
		public static PortConnection CreatePortConnection(int id, int port1Side, int port2Side, int status)
		{
			PortConnection portConnection = new PortConnection();
			portConnection.Id = id;
			portConnection.Port1Side = port1Side;
			portConnection.Port2Side = port2Side;
			portConnection.Status = status;
			return portConnection;
		}

		#endregion Factory Methods

		#region Primitive Properties

		/// <summary>
		/// This is the entity key. Its setter raises change events only when the value actually
		/// changes.
		/// </summary>
		private int _Id;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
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
					_Id = StructuralObject.SetValidValue(value);
					this.ReportPropertyChanged("Id");
				}
			}
		}

		private int _Port1Side;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public int Port1Side
		{
			get
			{
				return _Port1Side;
			}
			set
			{
				this.ReportPropertyChanging("Port1Side");
				_Port1Side = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("Port1Side");
			}
		}

		private int _Port2Side;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public int Port2Side
		{
			get
			{
				return _Port2Side;
			}
			set
			{
				this.ReportPropertyChanging("Port2Side");
				_Port2Side = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("Port2Side");
			}
		}

		private int _Status;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public int Status
		{
			get
			{
				return _Status;
			}
			set
			{
				this.ReportPropertyChanging("Status");
				_Status = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("Status");
			}
		}

		private Nullable<int> _CableType;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<int> CableType
		{
			get
			{
				return _CableType;
			}
			set
			{
				this.ReportPropertyChanging("CableType");
				_CableType = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("CableType");
			}
		}

		private Nullable<int> _CableColor;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<int> CableColor
		{
			get
			{
				return _CableColor;
			}
			set
			{
				this.ReportPropertyChanging("CableColor");
				_CableColor = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("CableColor");
			}
		}

		private Nullable<int> _CableLength;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<int> CableLength
		{
			get
			{
				return _CableLength;
			}
			set
			{
				this.ReportPropertyChanging("CableLength");
				_CableLength = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("CableLength");
			}
		}

		/// <summary>
		/// This is nullable. Readers treat null the same as false.
		/// </summary>
		private Nullable<bool> _IsWoPastDue;
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<bool> IsWoPastDue
		{
			get
			{
				return _IsWoPastDue;
			}
			set
			{
				this.ReportPropertyChanging("IsWoPastDue");
				_IsWoPastDue = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("IsWoPastDue");
			}
		}

		#endregion Primitive Properties

		#region Navigation Properties

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_PortConnection1_Port", "Port")]
		public Port Port1
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection1_Port", "Port").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection1_Port", "Port").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember, Browsable(false)]
		public EntityReference<Port> Port1Reference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection1_Port", "Port");
			}
			set
			{
				// Assigning null is ignored and leaves the current reference in place.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Port>("ObnoLix.FK_PortConnection1_Port", "Port", value);
				}
			}
		}

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_PortConnection2_Port", "Port")]
		public Port Port2
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection2_Port", "Port").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection2_Port", "Port").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember, Browsable(false)]
		public EntityReference<Port> Port2Reference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Port>("ObnoLix.FK_PortConnection2_Port", "Port");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Port>("ObnoLix.FK_PortConnection2_Port", "Port", value);
				}
			}
		}

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_WorkOrder_PortConnection", "WorkOrder")]
		public EntityCollection<WorkOrder> WorkOrders
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PortConnection", "WorkOrder");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<WorkOrder>("ObnoLix.FK_WorkOrder_PortConnection", "WorkOrder", value);
				}
			}
		}

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_Alarm_PortConnection", "Alarm")]
		public EntityCollection<Alarm> Alarms
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Alarm>("ObnoLix.FK_Alarm_PortConnection", "Alarm");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Alarm>("ObnoLix.FK_Alarm_PortConnection", "Alarm", value);
				}
			}
		}

		#endregion Navigation Properties

		#region Timestamp

		/// <summary>
		/// Protected so that PatchCord can set it in its constructor. A plain PortConnection gets a
		/// value only on deserialization and otherwise keeps default(DateTime).
		/// </summary>
		protected DateTime m_timestamp;
		[DataMember]
		public DateTime Timestamp
		{
			get { return m_timestamp; }
			set { m_timestamp = value; }
		}

		/// <summary>
		/// PatchCord declares its own handler for the same field.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		#endregion Timestamp

		#region Methods

		/// <summary>
		/// Loads the PortConnection's ports.
		/// </summary>
		internal void LoadPorts()
		{
			// Load failures are swallowed, so Port1 or Port2 may still be null afterwards.
			try
			{
				if (!Port1Reference.IsLoaded)
				{
					Port1Reference.Load();
				}
				if (!Port2Reference.IsLoaded)
				{
					Port2Reference.Load();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// builds details string, used for sending traps
		/// </summary>
		/// <returns></returns>
		internal virtual string GetPcTrapDetails()
		{
			// Either side equal to 0 yields an empty string before any port is loaded.
			if (this.Port1Side == 0 || this.Port2Side == 0)
			{
				return string.Empty;
			}

			LoadPorts();

			// Panel-to-panel cords are ordered PP first, then CC. Every other combination keeps
			// the Port1 - Port2 order.
			if (this.Port1 is BasePanelPort && this.Port2 is BasePanelPort)
			{
				return GetPanelPcTrapDetails();
			}

			return GetIcPcTrapDetails();
		}

		/// <summary>
		/// details of a patch cord between two panels: the patch panel port first, then the commutation panel port
		/// </summary>
		private string GetPanelPcTrapDetails()
		{
			BasePanelPort ccPort, ppPort;
			GetPanelPatchCordPorts(out ccPort, out ppPort);
			// This falls back when the ends are not one CC and one PP, for example both CC, or
			// either end a SmartPanelPort.
			if (ccPort == null || ppPort == null)
			{
				return GetIcPcTrapDetails();
			}
			// Each end is formatted as "ParentName, PortLabel", so the result reads "PP parent, PP
			// label - CC parent, CC label".
			return GetPortTrapDetails(ppPort) + " - " + GetPortTrapDetails(ccPort);
		}

		/// <summary>
		/// details of a patch cord from a panel port to another port
		/// </summary>
		private string GetIcPcTrapDetails()
		{
			return GetPortTrapDetails(Port1) + " - " + GetPortTrapDetails(Port2);
		}

		internal static string GetPortTrapDetails(Port port)
		{
			return port.ParentName + ", " + port.PortLabel;
		}

		/// <summary>
		/// Tells for a given patchcord connection, which of the two panels is installed on a commutation cabinet, 
		/// and which one is a patch panel.
		/// </summary>
		/// <param name="ccPort">Reference to a port which its panel is installed on a commutation cabinet</param>
		/// <param name="ppPort">Reference to a port which its panel is a patch panel</param>
		/// <remarks>If none of the panels is empty, the ccPort will be null</remarks>
		private void GetPanelPatchCordPorts(out BasePanelPort ccPort, out BasePanelPort ppPort)
		{
			// SmartPanelPorts are skipped and leave their slot null. When both ends have the same
			// panel type, Port2 overwrites Port1.
			ccPort = null;
			ppPort = null;

			if (Port1 is BasePanelPort && !(Port1 is SmartPanelPort))
			{
				// The parent must be loaded before Panel is read.
				Port1.LoadParent();
				if ((Port1 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.CC)
				{
					ccPort = Port1 as BasePanelPort;
				}
				else
				{
					ppPort = Port1 as BasePanelPort;
				}
			}

			if (Port2 is BasePanelPort && !(Port2 is SmartPanelPort))
			{
				Port2.LoadParent();
				if ((Port2 as BasePanelPort).Panel.PanelType == (int)ScannerPortType.CC)
				{
					ccPort = Port2 as BasePanelPort;
				}
				else
				{
					ppPort = Port2 as BasePanelPort;
				}
			}
		}

		#endregion Methods

		/// <summary>
		/// These values are stored as ints in Status: Attached=0, Detached=1, AttachedWO=2,
		/// DetachedWO=3, ProspectiveConnect=4, ProspectiveDisconnect=5. Reordering them changes the
		/// meaning of stored rows.
		/// </summary>
		public enum ConnectionStatus
		{
			Attached,
			Detached,
			AttachedWO,
			DetachedWO,
			ProspectiveConnect,
			ProspectiveDisconnect
		}
	}
}
