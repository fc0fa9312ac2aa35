/*
 * Writes a command's enabled flag onto a fiber panel port in the database. Execute finds the
 * scanner port by number, type and scanner ID, then the fiber port of that port's base panel, sets
 * its EnablePortUse and saves. If any lookup returns null, nothing is changed or saved.
 */
#define PROD

using System;
using System.IO.Ports;
using System.Data.SqlClient;
using System.Data.Objects;
using System.Data.Objects.SqlClient;
using System.Net.Sockets;
using System.Web;
using System.ServiceModel.Security;
using SnmpProxy;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using CrystalDecisions.CrystalReports.Engine;

using CommonServersLib;

namespace ObnoLix
{
    #region EnabledFiberPortCommand

    [Serializable()]
    public class EnabledFiberPortCommand : PanelPortCommand
    {
        /// <summary>
        /// Copied into the fiber port's EnablePortUse when Execute runs.
        /// </summary>
        public bool m_isEnabled;

        internal override void Execute(int scannerID)
        {
            using (WebEntityWrapper dataWrapper = new WebEntityWrapper())
            {
                WebEntities dc = dataWrapper.Context;
                ScannerPort scanPort = ScannerPort.GetScannerPort((int)m_scannerPortNum, (int)m_scannerPortType, scannerID, dc);
                if (null != scanPort && null != scanPort.BasePanel)
                {
                    FiberPort fP = SmartPanelPort.GetFiberPanelPort(scanPort.BasePanel.EquipID, dc );
                    if (fP != null)
                    {
                        fP.EnablePortUse = m_isEnabled;
                        // Saves inside the using block, before the wrapper and its context are
                        // disposed.
                        dc.SaveChanges();
                    }
                }
            }
        }
    }
    #endregion
}
