/*
 * Wraps a Port for data-contract serialization, together with an error code and copies of the
 * port's front and back states taken at construction. IsCompatible and PortUse are computed from
 * the wrapped port each time they are read. A PortId of 0 counts as a placeholder port that is
 * always compatible and has no known use. Name carries no DataMember attribute, so it is not
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract]
    public class ChannelPort
    {
        [DataMember]
        public Port Port { get; set; }

        [DataMember]
        public ErrorCode Error { get; set; }

        [DataMember]
        public Port.BackState ChannelBack { get; set; }

        [DataMember]
        public Port.FrontState ChannelFront { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null is rejected because both computed properties dereference Port. The state copies
        /// start equal to the port's own states but can be set independently afterwards.
        /// </summary>
        public ChannelPort(Port port)
        {
            if (port == null)
            {
                throw new InvalidOperationException("ChannelPort Port cannot be null");
            }
            Port = port;
            Error = ErrorCode.OK;
            Name = String.Empty;
            ChannelFront = port.Front;
            ChannelBack = port.Back;
        }

        public bool IsCompatible
        {
            get
            {
                // A port that is neither of the two checked types reports false.
                if (Port.PortId == 0) return true;
                return (Port is RackEndDevicePort && (Port as RackEndDevicePort).IsCompatible) ||
                       (Port is DevicePort && (Port as DevicePort).IsCompatible);
            }
        }
        
        /// <summary>
        /// Null means unknown, either a placeholder port or one that does not implement
        /// IScannedPort; otherwise the scanned connection flag is returned.
        /// </summary>
        public bool? PortUse
        {
            get
            {
                if (Port.PortId == 0) return null;
                if (!(Port is IScannedPort)) return null;
                return (Port as IScannedPort).IsConnected;
            }
        }
    }
}
