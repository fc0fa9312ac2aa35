/*
 * Represents a device as a kind of Location persisted through the Entity Framework, adding device
 * columns such as port count, manufacturer details, cable data and an asset tag. Each setter wraps
 * its assignment in ReportPropertyChanging and ReportPropertyChanged so the object context tracks
 * the edit. After deserialization, a device with no LocationID yet is given the Device location
 * type. Port exposes the first entry of the inherited Ports collection as a DevicePort.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "Device")]
    [DataContract(IsReference = true)]
    public class Device : Location
    {
        #region Factory Method

        /// <summary>
        /// Create a new Device object.
        /// </summary>
        /// <param name="locationID">Initial value of the LocationID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="sequentialNum">Initial value of the SequentialNum property.</param>
        /// <param name="deviceType">Initial value of the DeviceType property.</param>
        public static Device CreateDevice(int locationID, string name, int type, int sequentialNum, int deviceType)
        {
            // Sets only the non-nullable columns. Every nullable property, such as NumOfPorts or
            // Manufacturer, stays null until it is assigned.
            Device device = new Device();
            device.LocationID = locationID;
            device.Name = name;
            device.Type = type;
            device.SequentialNum = sequentialNum;
            device.DeviceType = deviceType;
            return device;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// Required column kept apart from the inherited Type. Type holds the location kind, while
        /// DeviceType is filled by CreateDevice from its own argument.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int DeviceType
        {
            get { return _DeviceType; }
            set
            {
                ReportPropertyChanging("DeviceType");
                // For a non-nullable int, SetValidValue passes the value through. The surrounding
                // change reports are what mark the entity as modified.
                _DeviceType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DeviceType");
            }
        }
        private int _DeviceType;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? NumOfPorts
        {
            get { return _NumOfPorts; }
            set
            {
                ReportPropertyChanging("NumOfPorts");
                _NumOfPorts = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumOfPorts");
            }
        }
        private int? _NumOfPorts;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                ReportPropertyChanging("Manufacturer");
                // The second argument, true, lets null through, which matches IsNullable = true.
                // ModelNumber, SerialNumber and AssetTag follow the same rule.
                _Manufacturer = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Manufacturer");
            }
        }
        private string _Manufacturer;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string ModelNumber
        {
            get { return _ModelNumber; }
            set
            {
                ReportPropertyChanging("ModelNumber");
                _ModelNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ModelNumber");
            }
        }
        private string _ModelNumber;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                ReportPropertyChanging("SerialNumber");
                _SerialNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SerialNumber");
            }
        }
        private string _SerialNumber;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? CableColor
        {
            get { return _CableColor; }
            set
            {
                ReportPropertyChanging("CableColor");
                _CableColor = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableColor");
            }
        }
        private int? _CableColor;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public int? CableType
        {
            get { return _CableType; }
            set
            {
                ReportPropertyChanging("CableType");
                _CableType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableType");
            }
        }
        private int? _CableType;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public double? CableLength
        {
            get { return _CableLength; }
            set
            {
                ReportPropertyChanging("CableLength");
                _CableLength = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CableLength");
            }
        }
        private double? _CableLength;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string AssetTag
        {
            get { return _AssetTag; }
            set
            {
                ReportPropertyChanging("AssetTag");
                _AssetTag = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AssetTag");
            }
        }
        private string _AssetTag;

        #endregion

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A LocationID of 0 marks a device that has not been stored yet, such as one built on
            // a client. Such a device gets Type set to the Device location kind, so the sender
            // need not supply it. Devices that are already stored keep the Type they arrived with.
            if (LocationID == 0)
            {
                this.Type = (int)LocationType.Device;
            }
        }

        internal string GetDeviceTrapDetails()
        {
            // Trap details consist of the device name alone.
            return Name;
        }

        public DevicePort Port
        {
            get
            { 
                // Takes the first entry in Ports. The result is null when the collection is empty
                // or when that first entry is not a DevicePort. For example, a device whose Ports
                // holds one DevicePort returns that port.
                return this.Ports.FirstOrDefault() as DevicePort; 
            }
        }
    }
}
