namespace ObnoLix
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

    #region Entities
    #region BasePanels
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="BasePanel")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownType(typeof(PassivePanel))]
    [KnownType(typeof(SmartPanel))]
    [KnownType(typeof(ContactPanel))]
    public abstract class BasePanel : RackEquipment
    {
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int NumOfPorts
        {
            get
            {
                return _NumOfPorts;
            }
            set
            {
                this.ReportPropertyChanging("NumOfPorts");
                _NumOfPorts = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumOfPorts");
            }
        }
        private int _NumOfPorts;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int HwType
        {
            get
            {
                return _HwType;
            }
            set
            {
                this.ReportPropertyChanging("HwType");
                _HwType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("HwType");
            }
        }
        private int _HwType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> LedStatus
        {
            get
            {
                return _LedStatus;
            }
            set
            {
                this.ReportPropertyChanging("LedStatus");
                _LedStatus = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LedStatus");
            }
        }
        private Nullable<bool> _LedStatus;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelVersion
        {
            get
            {
                return _PanelVersion;
            }
            set
            {
                this.ReportPropertyChanging("PanelVersion");
                _PanelVersion = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelVersion");
            }
        }
        private Nullable<int> _PanelVersion;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ConnectorType
        {
            get
            {
                return _ConnectorType;
            }
            set
            {
                this.ReportPropertyChanging("ConnectorType");
                _ConnectorType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ConnectorType");
            }
        }
        private int _ConnectorType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> Architecture
        {
            get
            {
                return _Architecture;
            }
            set
            {
                OnArchitectureChanging(value);
                this.ReportPropertyChanging("Architecture");
                _Architecture = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Architecture");
                OnArchitectureChanged();
            }
        }
        private Nullable<int> _Architecture;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int PanelType
        {
            get
            {
                return _PanelType;
            }
            set
            {
                this.ReportPropertyChanging("PanelType");
                _PanelType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelType");
            }
        }
        private int _PanelType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> PanelIDInSiteLicense
        {
            get
            {
                return _PanelIDInSiteLicense;
            }
            set
            {
                this.ReportPropertyChanging("PanelIDInSiteLicense");
                _PanelIDInSiteLicense = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PanelIDInSiteLicense");
            }
        }
        private Nullable<int> _PanelIDInSiteLicense;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerPort_BasePanel", "ScannerPort")]
        public ScannerPort ScannerPort
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_ScannerPort_BasePanel", "ScannerPort").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_ScannerPort_BasePanel", "ScannerPort").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ScannerPort> ScannerPortReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScannerPort>("ObnoLix.FK_ScannerPort_BasePanel", "ScannerPort");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScannerPort>("ObnoLix.FK_ScannerPort_BasePanel", "ScannerPort", value);
                }
            }
        }

        #endregion

        #region helper methods

        public static bool IsPortUseSupported(PanelVersion panelVersion, PanelHWType panelHwType)
        {
            return !(panelVersion == ObnoLix.PanelVersion.G1Smart && panelHwType != PanelHWType.FiberOptics);
        }

        public static bool IsPatchCordSupported(PanelVersion panelVersion, PanelHWType panelHwType)
        {
            if ((panelVersion == ObnoLix.PanelVersion.G1Smart) || 
                (panelVersion == ObnoLix.PanelVersion.G2Smart))
            {
                return true;
            }
            return false;
        }

        public static bool IsOutletScanSupported(PanelVersion panelVersion, PanelHWType panelHwType)
        {
            return (panelVersion == ObnoLix.PanelVersion.G1Smart || panelVersion == ObnoLix.PanelVersion.G2Smart) &&
                   panelHwType == PanelHWType.Copper;
        }

        #endregion

        #region properties and methods
        /// <summary>
        /// Checks if panel version supports use of ports (white ports)
        /// </summary>
        public bool SupportsPortUse
        {
            get { return PanelVersion.HasValue && IsPortUseSupported((PanelVersion)PanelVersion.Value, (PanelHWType)HwType); }
        }

        /// <summary>
        /// returns true if panel is managed in the CMS as part of the license
        /// implemented by derived classes
        /// </summary>
        public virtual bool ManagedInSiteLicense 
        { 
            get 
            {
                throw new InvalidOperationException("ManagedInSiteLicense accessed in abstract class BasePanel");
            }
        }

        public virtual bool SupportsPatchCords
        {
            get { return PanelVersion.HasValue && IsPatchCordSupported((PanelVersion)PanelVersion.Value, (PanelHWType)HwType); }
        }

        public virtual bool SupportsOutletScan
        {
            get { return PanelVersion.HasValue && IsOutletScanSupported((PanelVersion)PanelVersion.Value, (PanelHWType)HwType); }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// This member is used at Architechture change event. It will keep information about
        /// previous selected architechture
        /// </summary>
        private int? _oldArchitecture = null;
        #endregion

        #region private methods

        /// <summary>
        /// Preventing change of architecture when needed
        /// </summary>       
        private void OnArchitectureChanging(int? value)
        {
            if (Architecture.HasValue && Architecture != value)
            {
                //need to verify that panel does not have attached patch cords that will
                //cause problem with new architecture selected
                VerifyPanelArchitectureChange(value);
            }
            _oldArchitecture = Architecture;
        }

        private void VerifyPanelArchitectureChange(int? newValue)
        {
            if (Architecture != newValue)
            {
                if (Architecture == (byte)ObnoLix.ConnectType.CrossConnect)
                {
                    List<Port> allAttachedPorts = Ports.CreateSourceQuery().ToList();
                    bool bFrontAttached = ArePortsAttached(Port.Side.Front);
                    bool bBackAttached = ArePortsAttached(Port.Side.Back);
                    if (bFrontAttached && bBackAttached)
                    {
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                    }
                    if (PanelType == (byte)ObnoLix.ScannerPortType.CC)
                    {
                        if (bBackAttached)
                        {
                            throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                        }
                    }
                    if (PanelType == (byte)ObnoLix.ScannerPortType.PP)
                    {
                        if (bFrontAttached)
                        {
                            throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DetachPorts);
                        }
                    }

                }
                else
                {
                    List<Port> allAttachedPorts = Ports.CreateSourceQuery().ToList();
                    bool bFrontAttached = ArePortsAttached(Port.Side.Front);
                    if (bFrontAttached)
                    {
                        throw new InvalidOperationException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Panel_UpdateFailed_DisconnectPatchCords);
                    }
                }
            }
        }

        private void OnArchitectureChanged()
        {
            if (_oldArchitecture != null)
            {
                //verify if Architecture actually changed
                int? newArchitecture = Architecture;
                if (_oldArchitecture != newArchitecture)
                {
                    //need to update architecture ports also.
                    using (WebEntityWrapper entWrapper = new WebEntityWrapper())
                    {
                        WebEntities context = entWrapper.Context;
                        foreach (BasePanelPort port in Ports)
                        {
                            if (port.Architecture != Architecture)
                            {
                                port.Architecture = null;
                                port.Architecture = Architecture;
                                ObnoLix.ChangeMonitor.Instance.SetChange(context, port, ChangeStatus.Update);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// this method checks if there are ports connected to the given side of the panel
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        internal bool ArePortsAttached(Port.Side side)
        {
            foreach (Port port in this.Ports)
            {
                if (port.GetAttachedPort(side,false) != null)
                    return true;
            }
            return false;
        }

        internal static void ClearScannedConnections(List<int> panelIds)
        {
            using (WebEntityWrapper entWrapper = new WebEntityWrapper())
            {
                IEnumerable<BasePanel> panels =
                    entWrapper.Context.RackEquipment.OfType<BasePanel>().Include("Ports").
                    Where(WebEntities.BuildContainsExpression<BasePanel, int>(s => s.EquipID, panelIds));

                using (SqlConnection conn = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
                {
                    conn.Open();
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "ClearScannedPorts";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter parm = new SqlParameter("@IDs", SqlDbType.Structured);
                    DataTable table = new DataTable("DataType");
                    table.Columns.Add("Id", typeof(int));
                    try
                    {
                        foreach (BasePanel panel in panels)
                        {
                            table.Rows.Add(panel.EquipID);
                        }

                        parm.Value = table;
                        cmd.Parameters.Add(parm);
                                  
                        cmd.ExecuteNonQuery();
                    }
                     catch (Exception exc)
                    {
                        CommonServersLib.LogDebug.Write(ObnoLix.ConfigurationManager.Instance.IsDebugLogEnabled, exc);
                        throw;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                entWrapper.Context.SaveChanges();
            }
        }
    }
    #endregion


    #endregion
    
}
