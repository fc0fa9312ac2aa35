using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// A smart panel port that is also scanned through IScannedPort.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "FiberPort")]
    [DataContract(IsReference = true)]
    public class FiberPort : SmartPanelPort, IScannedPort
    {

        #region Factory Method

        /// <summary>
        /// Create a new FiberPort object.
        /// </summary>
        /// <param name="portId">Initial value of the PortId property.</param>
        /// <param name="hwType">Initial value of the HwType property.</param>
        /// <param name="connectorType">Initial value of the ConnectorType property.</param>
        /// <param name="portNum">Initial value of the PortNum property.</param>
        /// <param name="orientation">Initial value of the Orientation property.</param>
        public static FiberPort CreateFiberPort(int portId, int hwType, int connectorType, int portNum, int orientation)
        {
            FiberPort fiberPort = new FiberPort();
            fiberPort.PortId = portId;
            fiberPort.HwType = hwType;
            fiberPort.ConnectorType = connectorType;
            fiberPort.PortNum = portNum;
            fiberPort.Orientation = orientation;
            return fiberPort;
        }
        #endregion

        public FiberPort()
        {
            // Every new fiber port starts with HwType 1. CreateFiberPort then overwrites it with
            // its hwType argument, so the factory's value wins.
            HwType = 1;
        }
    }
}
