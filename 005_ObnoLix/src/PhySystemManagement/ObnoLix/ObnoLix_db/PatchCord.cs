using System;
using System.ComponentModel;
using ObnoLix.Security;
using PropertiesHelper;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;
using System.Data.Objects;
using CommonServersLib;

namespace ObnoLix
{
	using System.Data.EntityClient;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents a patch cord. A patch cord is a connection made with a passive patch corps with any passive connectors
	/// </summary>
	[DataContract(IsReference = true), Serializable, EdmEntityType(NamespaceName = "ObnoLix", Name = "PatchCord")]
	public class PatchCord : PortConnection
	{
		#region Factory Method

		/// <summary>
		/// Create a new PatchCord object.
		/// </summary>
		/// <param name="id">Initial value of the Id property.</param>
		/// <param name="port1Side">Initial value of the Port1Side property.</param>
		/// <param name="port2Side">Initial value of the Port2Side property.</param>
		/// <param name="status">Initial value of the Status property.</param>
		/// <param name="isConnected">Initial value of the IsConnected property.</param>
		/// <param name="isDesigned">Initial value of the IsDesigned property.</param>
		public static PatchCord CreatePatchCord(int id, int port1Side, int port2Side, int status, bool isConnected, bool isDesigned)
		{
			PatchCord patchCord = new PatchCord();
			patchCord.Id = id;
			patchCord.Port1Side = port1Side;
			patchCord.Port2Side = port2Side;
			patchCord.Status = status;
			patchCord.IsConnected = isConnected;
			patchCord.IsDesigned = isDesigned;
			return patchCord;
		}

		#endregion Factory Method

		#region Primitive Properties

		private bool _IsConnected;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public bool IsConnected
		{
			get
			{
				return _IsConnected;
			}
			set
			{
				this.ReportPropertyChanging("IsConnected");
				_IsConnected = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("IsConnected");
			}
		}

		private bool _IsDesigned;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public bool IsDesigned
		{
			get
			{
				return _IsDesigned;
			}
			set
			{
				this.ReportPropertyChanging("IsDesigned");
				_IsDesigned = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("IsDesigned");
			}
		}

		#endregion Primitive Properties

		#region Navigation Properties

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_PatchCord_Scanner", "Scanner")]
		public Scanner Scanner
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_PatchCord_Scanner", "Scanner").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_PatchCord_Scanner", "Scanner").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember, Browsable(false)]
		public EntityReference<Scanner> ScannerReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_PatchCord_Scanner", "Scanner");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_PatchCord_Scanner", "Scanner", value);
				}
			}
		}

		#endregion Navigation Properties

		/// <summary>
		/// The base class has no constructor that sets the timestamp, so it is set here for new
		/// patch cords.
		/// </summary>
		internal PatchCord()
		{
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		#region PP & CC

		/// <summary>
		/// Retrieves SmartPanel with panel type of PP.
		/// </summary>
		/// <returns> SmartPanelPort </returns>
		internal SmartPanelPort PortPP
		{
			get
			{
				if (Port1 == null)
					WebEntities.LoadReference(Port1Reference);

				if (Port2 == null)
					WebEntities.LoadReference(Port2Reference);

				// Both ends must be SmartPanelPorts with a loadable SmartPanel, because the cast
				// result is dereferenced directly. If both are PP, Port1 is returned.
				SmartPanelPort portPP = Port1 as SmartPanelPort;

				if (portPP.SmartPanel.PanelType == (int)ScannerPortType.PP)
					return portPP;

				portPP = Port2 as SmartPanelPort;

				if (portPP.SmartPanel.PanelType == (int)ScannerPortType.PP)
					return portPP;

				return null;
			}
		}

		/// <summary>
		/// Retrieves SmartPanel with panel type of CC.
		/// </summary>
		/// <returns> SmartPanelPort </returns>
		internal SmartPanelPort PortCC
		{
			get
			{
				if (Port1 == null)
					WebEntities.LoadReference(Port1Reference);

				if (Port2 == null)
					WebEntities.LoadReference(Port2Reference);

				// Same rule as PortPP. If both ends are CC, Port1 is returned.
				SmartPanelPort portCC = Port1 as SmartPanelPort;

				if (portCC.SmartPanel.PanelType == (int)ScannerPortType.CC)
					return portCC;

				portCC = Port2 as SmartPanelPort;

				if (portCC.SmartPanel.PanelType == (int)ScannerPortType.CC)
					return portCC;

				return null;
			}
		}

		#endregion PP & CC

		#region Methods

		/// <summary>
		/// Determines if the patchcord is in attach WO's
		/// </summary>
		internal bool Attached
		{
			get
			{
				return (this.Status == (int)ConnectionStatus.Attached   ||
						this.Status == (int)ConnectionStatus.DetachedWO); // Infront we have a connection so it counts as attached
			}
		}

		/// <summary>
		/// Determines whether cable is missing or not
		/// </summary>
		internal bool Missing
		{
			get
			{
				// Missing, Patched and Detected exclude one another. An attached cord with neither
				// IsConnected nor IsDesigned matches none of them.
				return Attached && !IsConnected && IsDesigned;
			}
		}

		/// <summary>
		/// Determines whether cable is connected as designed or not.
		/// </summary>
		internal bool Patched
		{
			get
			{
				return Attached && IsConnected && IsDesigned;
			}
		}

		/// <summary>
		/// Determines if the cable is connected and not designed.
		/// </summary>
		internal bool Detected
		{
			get
			{
				return Attached && IsConnected && !IsDesigned;
			}
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// The receiver's current UTC time replaces any deserialized timestamp.
			m_timestamp = DateTime.Now.ToUniversalTime();
		}
		#endregion Methods

		#region Commands

		/// <summary>
		/// Get patch cord.
		/// </summary>
		/// <param name="pcId"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		internal static PatchCord GetPatchCord(int pcId, WebEntities context)
		{
			return PortConnectionManager.GetPatchCord(pcId);
		}

		/// <summary>
		/// Design or Undesign the patchcord by isDesign(true/false)
		/// </summary>
		/// <param name="isDesign"></param>
		/// <param name="isScannerCommand"></param>
		internal void Design(bool isDesign, bool isScannerCommand)
		{
			// On the scanner path IsDesigned is not changed here. Only a command is queued.
			if (isScannerCommand)
			{
				WebEntities.LoadReference(Port1Reference);
				WebEntities.LoadReference(Port2Reference);
				WebEntities.LoadReference(Port1.RackEquipmentReference);
				WebEntities.LoadReference(Port2.RackEquipmentReference);

				// Nothing is sent unless both ends sit on rack equipment.
				if (Port1.RackEquipment != null && Port2.RackEquipment != null)
				{
					WebEntities.LoadReference(((Port1 as SmartPanelPort).SmartPanel.ScannerPortReference));
					WebEntities.LoadReference(((Port2 as SmartPanelPort).SmartPanel.ScannerPortReference));
					WebEntities.LoadReference(ScannerReference);

					// The argument order is PP scanner port, CC scanner port, PP port number, CC
					// port number.
					DesignPatchCordCommand cmd = new DesignPatchCordCommand(
						PortPP.SmartPanel.ScannerPort.PortNum,
						PortCC.SmartPanel.ScannerPort.PortNum,
						PortPP.PortNum,
						PortCC.PortNum,
						isDesign);

					// Without a related scanner the command is dropped silently.
					if (this.Scanner != null)
					{
						ScannerManager.Instance.AddCommand(cmd, this.Scanner.EquipID);
					}
				}
			}
			else
			{
				IsDesigned = isDesign;
			}
		}
		#endregion Commands
	}
}
