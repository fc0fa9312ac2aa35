/*
 * Defines G2Port as a copper port entity that also implements IScannedPort, mapped under the
 * G2Port EDM type.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "G2Port")]
    [DataContract(IsReference = true)]
    public class G2Port : CopperPort, IScannedPort
    {
        public static G2Port CreateG2Port(int portId, int hwType, int connectorType, int portNum, int orientation, bool enableChannelScan)
        {
            // Builds the port with an object initializer. Besides the usual port columns, it sets
            // EnableChannelScan, a member inherited from CopperPort or one of its bases.
            return new G2Port
            {
                PortId = portId,
                HwType = hwType,
                ConnectorType = connectorType,
                PortNum = portNum,
                Orientation = orientation,
                EnableChannelScan = enableChannelScan
            };
        }
    }
}
