/*
 * Passive panel entity whose capacity is 24 ports for HwType 0 and 48 for any other value, and
 * which creates its own port rows.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// Represents a passive (not scanned) patch panel.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ObnoLix", Name = "PassivePanel")]
    public class PassivePanel : BasePanel
    {
        public override int MaxNumOfPorts { get { return (HwType == 0) ? 24 : 48; } }

        internal override void AddPorts(WebEntities context)
        {
            // Ports are numbered from 1 to NumOfPorts, so with 0 ports the loop adds nothing. Each
            // port copies the panel's connector type, hardware type and architecture.
            NumOfPorts = CalculateNumOfPorts();
            for (int i = 1; i <= NumOfPorts; i++)
            {
                PassivePort port = new PassivePort();

                port.PortNum = i;
                port.RackEquipment = this;
                port.ConnectorType = this.ConnectorType;
                port.HwType = this.HwType;
                port.Architecture = this.Architecture;

                context.AddToPorts(port);
                // Each port is saved on its own, so a failure partway through leaves the earlier
                // ports stored.
                context.SaveChanges();
            }
        }
    }
}
