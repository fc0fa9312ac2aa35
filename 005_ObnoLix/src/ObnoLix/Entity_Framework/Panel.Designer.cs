namespace ObnoLix
{
    using System;
    using System.ComponentModel;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// There are no comments for ObnoLix.Panel in the schema.
    /// </summary>
    /// <KeyProperties>
    /// None
    /// </KeyProperties>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Panel")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Panel : BasePanel
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Panel object.
        /// </summary>
        /// <param name="equipID">Initial value of the EquipID property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="numOfPorts">Initial value of the NumOfPorts property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="panelType">Initial value of the PanelType property.</param>
        /// <param name="architecture">Initial value of the Architecture property.</param>
        public static Panel CreatePanel(global::System.Int32 equipID, global::System.Int32 type, global::System.Int32 numOfPorts, global::System.Int32 hwType, global::System.Int32 panelType, global::System.Int32 architecture)
        {
            Panel panel = new Panel();
            panel.EquipID = equipID;
            panel.Type = type;
            panel.NumOfPorts = numOfPorts;
            panel.HwType = hwType;
            panel.PanelType = panelType;
            panel.Architecture = architecture;
            return panel;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// There are no comments for PanelType in the schema.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public int PanelType
        {
            get
            {
                return _PanelType;
            }
            set
            {
                OnPanelTypeChanging(value);
                ReportPropertyChanging("PanelType");
                _PanelType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PanelType");
                OnPanelTypeChanged();
            }
        }
        private int _PanelType;
        partial void OnPanelTypeChanging(int value);
        partial void OnPanelTypeChanged();
    
        /// <summary>
        /// There are no comments for Architecture in the schema.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public int Architecture
        {
            get
            {
                return _Architecture;
            }
            set
            {
                OnArchitectureChanging(value);
                ReportPropertyChanging("Architecture");
                _Architecture = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Architecture");
                OnArchitectureChanged();
            }
        }
        private int _Architecture;
        partial void OnArchitectureChanging(int value);
        partial void OnArchitectureChanged();
    
        /// <summary>
        /// There are no comments for PanelIDInSiteLicense in the schema.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<int> PanelIDInSiteLicense
        {
            get
            {
                return _PanelIDInSiteLicense;
            }
            set
            {
                OnPanelIDInSiteLicenseChanging(value);
                ReportPropertyChanging("PanelIDInSiteLicense");
                _PanelIDInSiteLicense = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PanelIDInSiteLicense");
                OnPanelIDInSiteLicenseChanged();
            }
        }
        private Nullable<int> _PanelIDInSiteLicense;
        partial void OnPanelIDInSiteLicenseChanging(Nullable<int> value);
        partial void OnPanelIDInSiteLicenseChanged();

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// There are no comments for ObnoLix.FK_ScannerPort_Panel in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerPort_Panel", "ScannerPort")]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public ObnoLix.ScannerPort ScannerPort
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_ScannerPort_Panel", "ScannerPort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_ScannerPort_Panel", "ScannerPort").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ObnoLix.ScannerPort> ScannerPortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_ScannerPort_Panel", "ScannerPort");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ObnoLix.ScannerPort>("ObnoLix.FK_ScannerPort_Panel", "ScannerPort", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for ObnoLix.FK_tblPanelPort_tblPanel in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_tblPanelPort_tblPanel", "PanelPort")]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<ObnoLix.PanelPort> PanelPorts
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ObnoLix.PanelPort>("ObnoLix.FK_tblPanelPort_tblPanel", "PanelPort");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ObnoLix.PanelPort>("ObnoLix.FK_tblPanelPort_tblPanel", "PanelPort", value);
                }
            }
        }

        #endregion
    }
}
