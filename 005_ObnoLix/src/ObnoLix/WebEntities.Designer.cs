namespace ObnoLix {

using System;
using System.Linq;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

#region Entities

/// <summary>
/// No Metadata Documentation available.
/// </summary>
[EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="ScannerLicense")]
[Serializable()]
[DataContractAttribute(IsReference=true)]
public class ScannerLicense : EntityObject
{
	#region Factory Method

	/// <summary>
	/// Create a new ScannerLicense object.
	/// </summary>
	/// <param name="scannerHWID">Initial value of ScannerHWID.</param>
	public static ScannerLicense CreateScannerLicense(global::System.Int32 scannerHWID)
	{
		ScannerLicense scannerLicense = new ScannerLicense();
		scannerLicense.ScannerHWID = scannerHWID;
		return scannerLicense;
	}
	#endregion

	#region Primitive Properties

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
	[DataMemberAttribute()]
	public global::System.Int32 ScannerHWID
	{
		get
		{
			return _ScannerHWID;
		}
		set
		{
			if (_ScannerHWID != value)
			{
				ReportPropertyChanging("ScannerHWID");
				_ScannerHWID = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("ScannerHWID");
			}
		}
	}
	private global::System.Int32 _ScannerHWID;

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
	[DataMemberAttribute()]
	public global::System.String ActivationKey
	{
		get
		{
			return _ActivationKey;
		}
		set
		{
			ReportPropertyChanging("ActivationKey");
			_ActivationKey = StructuralObject.SetValidValue(value, true);
			ReportPropertyChanged("ActivationKey");
		}
	}
	private global::System.String _ActivationKey;
	#endregion


	#region Navigation Properties

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[XmlIgnoreAttribute()]
	[SoapIgnoreAttribute()]
	[DataMemberAttribute()]
	[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Scanner_ScannerLicense", "Scanner")]
	public Scanner Scanner
	{
		get
		{
			return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Scanner_ScannerLicense", "Scanner").Value;
		}
		set
		{
			((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Scanner_ScannerLicense", "Scanner").Value = value;
		}
	}

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[BrowsableAttribute(false)]
	[DataMemberAttribute()]
	public EntityReference<Scanner> ScannerReference
	{
		get
		{
			return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_Scanner_ScannerLicense", "Scanner");
		}
		set
		{
			if ((value != null))
			{
				((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_Scanner_ScannerLicense", "Scanner", value);
			}
		}
	}

    #endregion

    [DataMemberAttribute()]
    public DateTime Timestamp
    {
        get { return m_timestamp; }
        set { m_timestamp = value; }
    } private DateTime m_timestamp;


    public ScannerLicense()
    {
        m_timestamp = DateTime.Now.ToUniversalTime();
    }

    public static ScannerLicense GetScannerLicense(int scannerHwId, WebEntities context)
    {
        return context.ScannerLicenses.Include("Scanner").FirstOrDefault(sl => sl.ScannerHWID == scannerHwId);
    }

}

#endregion

}
