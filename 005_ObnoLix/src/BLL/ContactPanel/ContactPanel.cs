/*
 * Defines a rack panel entity whose ports are created in the store along with it and whose port
 * LEDs can all be switched off in one pass. The factory fills only the six identifying and
 * hardware fields. AddPorts later builds one ContactPanelPort per port number.
 * ClearContactPanelLeds works through a fresh context and marks every lit port of this panel as
 * changed before a single save.
 */
using System;
using System.Collections.Generic;
using ObnoLix.Security;
using System.Linq;
using System.Data.Objects.DataClasses;

namespace ObnoLix
{
    /// <summary>
    /// Represents a contact panel.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "ContactPanel")]
    public class ContactPanel : BasePanel
    {

        #region Factory Method

        public static ContactPanel CreateContactPanel(int equipID, int equipType, int numOfPorts, int hwType, int connectorType, int panelType)
        {
            return new ContactPanel()
            {
                EquipID = equipID,
                EquipType = equipType,
                NumOfPorts = numOfPorts,
                HwType = hwType,
                ConnectorType = connectorType,
                PanelType = panelType
            };
        }

        #endregion

        #region CONST Valuse

        /// <summary>
        /// HwType 0 allows 24 ports; any other hardware type allows 48.
        /// </summary>
        public override int MaxNumOfPorts { get { return (HwType == 0) ? 24 : 48; } }
        /// <summary>
        /// Only panel version 4 takes cassettes, up to 4; every other version reports 0.
        /// </summary>
        public override int MaxNumOfCassettes { get { return (PanelVersion == 4) ? 4 : 0; } }
        public override bool ManagedInSiteLicense { get { return true; } }
        public override bool SupportsPatchCords { get { return false; } }

        #endregion


        #region Methods

        internal override void AddPorts(WebEntities context)
        {
            // The count is recomputed before the loop, so any NumOfPorts set earlier is
            // overwritten, and a result of zero or less creates no ports. Ports are numbered from
            // 1, e.g. 24 gives ports 1 to 24, each copying this panel's connector type, hardware
            // type and architecture.
            NumOfPorts = CalculateNumOfPorts();
            for (int i = 1; i <= NumOfPorts; i++)
            {

                ContactPanelPort port = new ContactPanelPort();

                port.PortNum = i;
                port.RackEquipment = this;
                port.ConnectorType = this.ConnectorType;
                port.HwType = this.HwType;
                port.LedStatus = false;
                port.IsConnected = false;
                port.EnablePortUse = true;
                port.Architecture = this.Architecture;

                context.AddToPorts(port);
                context.SaveChanges();
            }
        }

        internal void ClearContactPanelLeds()
        {
            using (WebEntityWrapper ew = new WebEntityWrapper())
            {
                WebEntities db = ew.Context;
                // Matching on EquipID selects this panel's stored ports with the LED on; ToList
                // runs the query before the loop changes them.
                List<ContactPanelPort> ports = db.Ports.OfType<ContactPanelPort>().Where(p => p.LedStatus == true && p.RackEquipment.EquipID == this.EquipID).ToList();

                foreach (ContactPanelPort port in ports)
                {
                    port.LedStatus = false;
                    // Each port is reported to ChangeMonitor so its LED change is recorded as an
                    // update in the same context.
                    ChangeMonitor.Instance.SetChange(db, port, ChangeStatus.Update);
                }
                db.SaveChanges();
            }
        }

        #endregion
    }
}
