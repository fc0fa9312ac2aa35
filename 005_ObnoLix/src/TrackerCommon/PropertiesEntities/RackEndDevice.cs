namespace ObnoLix {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// There are no comments for RackEndDevice in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="RackEndDevice")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(Switch))]
    [KnownTypeAttribute(typeof(Server))]
    public partial class RackEndDevice : RackEquipment {
        /// <summary>
        /// Create a new RackEndDevice object.
        /// </summary>
        /// <param name="equipID">Initial value of EquipID.</param>
        /// <param name="equipType">Initial value of EquipType.</param>
        /// <param name="numOfPorts">Initial value of NumOfPorts.</param>
        /// <param name="connectorType">Initial value of ConnectorType.</param>
        /// <param name="isCompatible">Initial value of IsCompatible.</param>
        /// <param name="hwType">Initial value of HwType.</param>
        public static RackEndDevice CreateRackEndDevice(global::System.Int32 equipID, global::System.Int32 equipType, global::System.Int32 numOfPorts, global::System.Int32 connectorType, global::System.Boolean isCompatible, global::System.Int32 hwType) {
            // Switch and Server are declared known types, so the data contract serializer can read
            // them where a RackEndDevice is expected. Only required values are set here, and
            // NumOfUplinkPorts stays null.
            RackEndDevice rackEndDevice = new RackEndDevice();
            rackEndDevice.EquipID = equipID;
            rackEndDevice.EquipType = equipType;
            rackEndDevice.NumOfPorts = numOfPorts;
            rackEndDevice.ConnectorType = connectorType;
            rackEndDevice.IsCompatible = isCompatible;
            rackEndDevice.HwType = hwType;
            return rackEndDevice;
        }
        /// <summary>
        /// There are no comments for Property NumOfPorts in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 NumOfPorts {
            get {
                return _NumOfPorts;
            }
            set {
                // Non-key setters have no equality check, so assigning the current value still
                // runs both partial hooks and both notifications.
                OnNumOfPortsChanging(value);
                ReportPropertyChanging("NumOfPorts");
                _NumOfPorts = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumOfPorts");
                OnNumOfPortsChanged();
            }
        }
        private global::System.Int32 _NumOfPorts;
        partial void OnNumOfPortsChanging(global::System.Int32 value);
        partial void OnNumOfPortsChanged();
        /// <summary>
        /// There are no comments for Property NumOfUplinkPorts in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> NumOfUplinkPorts {
            get {
                return _NumOfUplinkPorts;
            }
            set {
                OnNumOfUplinkPortsChanging(value);
                ReportPropertyChanging("NumOfUplinkPorts");
                // The nullable overload accepts null, matching IsNullable=true.
                _NumOfUplinkPorts = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumOfUplinkPorts");
                OnNumOfUplinkPortsChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _NumOfUplinkPorts;
        partial void OnNumOfUplinkPortsChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnNumOfUplinkPortsChanged();
        /// <summary>
        /// There are no comments for Property ConnectorType in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ConnectorType {
            get {
                return _ConnectorType;
            }
            set {
                OnConnectorTypeChanging(value);
                ReportPropertyChanging("ConnectorType");
                _ConnectorType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ConnectorType");
                OnConnectorTypeChanged();
            }
        }
        private global::System.Int32 _ConnectorType;
        partial void OnConnectorTypeChanging(global::System.Int32 value);
        partial void OnConnectorTypeChanged();
        /// <summary>
        /// There are no comments for Property IsCompatible in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsCompatible {
            get {
                return _IsCompatible;
            }
            set {
                OnIsCompatibleChanging(value);
                ReportPropertyChanging("IsCompatible");
                _IsCompatible = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsCompatible");
                OnIsCompatibleChanged();
            }
        }
        private global::System.Boolean _IsCompatible;
        partial void OnIsCompatibleChanging(global::System.Boolean value);
        partial void OnIsCompatibleChanged();
        /// <summary>
        /// There are no comments for Property HwType in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 HwType {
            get {
                return _HwType;
            }
            set {
                OnHwTypeChanging(value);
                ReportPropertyChanging("HwType");
                _HwType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("HwType");
                OnHwTypeChanged();
            }
        }
        private global::System.Int32 _HwType;
        partial void OnHwTypeChanging(global::System.Int32 value);
        partial void OnHwTypeChanged();
    }
}
