/*
 * Adds panel-level behavior to the Panel entity: creating and removing the panel's fixed set of
 * ports, checking what those ports are linked to, and clearing scanner-related state on ports,
 * outlets, switch ports and LEDs. AddPorts and DeletePorts work in a context passed in by the
 * caller. The static Clear methods, GetAttachedSwPorts and ClearPanelLeds each open their own
 * context through WebEntityWrapper, and the Clear methods and ClearPanelLeds save before the
 * wrapper is disposed. The Are...Attached checks read the PanelPorts navigation collection as it
 * stands on this instance. SendPoeToScanner builds on GetAttachedSwPorts, and SetLedsToOff hands
 * the LED change to PanelManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using CommonServersLib;

namespace ObnoLix
{
    public partial class Panel : BasePanel
    {
        #region Constants

        /// <summary>
        /// AddPorts gives every panel exactly this many ports, numbered 1 through 24.
        /// </summary>
        public const int PANEL_NUM_OF_PORTS = 24;
        
        #endregion

        #region Public Members

        public bool ArePortsScanned
        {
            get
            {
                // True for fiber-and-copper hardware or a G2 panel version, the same two cases for
                // which AddPorts creates ports implementing IScannedPort.
                return HwType == TYPE_FIBER_AND_COPPER || PanelVersion == (int)PanelVersionType.g2version;
            }
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// Creates PANEL_NUM_OF_PORTS ports for this panel and calls SaveChanges after each one, so
        /// every port is saved as soon as it is added. The port class depends on the panel:
        /// fiber-and-copper hardware gives FiberPort, otherwise a G2 panel version gives G2Port,
        /// and any other panel gives CopperPort.
        /// </summary>
        internal void AddPorts(WebEntities context)
        {
            for (int i = 1; i <= PANEL_NUM_OF_PORTS; i++)
            {
                // CopperPort is the default and is replaced only in the two scanned cases below,
                // where the new port also starts with IsConnected false.
                PanelPort panelPort = new CopperPort();
                if (HwType == TYPE_FIBER_AND_COPPER) // fiber
                {
                    panelPort = new FiberPort();
                    (panelPort as IScannedPort).IsConnected = false;
                }
                else if ((PanelVersionType)PanelVersion.Value == PanelVersionType.g2version)
                {
                    panelPort = new G2Port();
                    (panelPort as IScannedPort).IsConnected = false;
                }
                
                // Each port gets its 1-based number, the owning panel and the panel's
                // Architecture; for example, the third pass creates the port with Num 3.
                panelPort.Num = i;
                panelPort.Panel = this;
                panelPort.Architecture = Architecture;
                context.AddToPanelPort(panelPort);
                context.SaveChanges();
            }
        }

        internal void DeletePorts(WebEntities context)
        {
            // The query runs against context.PanelPort by EquipID rather than the PanelPorts
            // collection, so ports not loaded on this instance are matched too.
            IEnumerable<PanelPort> ports = context.PanelPort.Where(p => p.Panel.EquipID == EquipID);
            foreach (PanelPort panelPort in ports)
            {
                context.DeleteObject(panelPort);
            }

            // One SaveChanges after the loop commits all the deletions together.
            context.SaveChanges();
        }

        /// <summary>
        /// A port counts as attached to a switch if it has a direct SwitchPort link or any
        /// SwitchPortWorkOrder in PPWorkOrders. The first match returns true, and a panel with no
        /// ports returns false.
        /// </summary>
        internal bool AreSwitchPortsAttached()
        {
            foreach (PanelPort pp in PanelPorts)
            {
                if (pp.SwitchPort != null || pp.PPWorkOrders.OfType<SwitchPortWorkOrder>().Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any port has an Outlet, and false if no port does or the panel
        /// has no ports.
        /// </summary>
        internal bool AreOutletsAttached()
        {
            foreach (PanelPort pp in PanelPorts)
            {
                if (pp.Outlet != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as AreOutletsAttached, looking at PassivePort instead.
        /// </summary>
        internal bool ArePassivePortsAttached()
        {
            foreach (PanelPort pp in PanelPorts)
            {
                if (pp.PassivePort != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets every outlet linked to a port of the listed panels to UNINSTALLED and clears its
        /// ScannerStatus, then saves once. An ID with no matching panel adds no ports.
        /// </summary>
        internal static void ClearAttachedOutlets(List<int> panelIds)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<Outlet> outlets = context.Location.OfType<Outlet>().ToList();
                // Include fetches PanelPorts together with the panels, so the Outlet filter below
                // walks ports that are already loaded.
                IEnumerable<Panel> panels = context.RackEquipment.OfType<Panel>().Include("PanelPorts").Where(WebEntities.BuildContainsExpression<Panel, int>(s => s.EquipID, panelIds));
                foreach (Panel panel in panels)
                {
                    IEnumerable<PanelPort> panelPorts = panel.PanelPorts.Where(p => p.Outlet != null);
                    foreach (PanelPort panelPort in panelPorts)
                    {
                        panelPort.Outlet.Status = UNINSTALLED;
                        panelPort.Outlet.ScannerStatus = null;
                    }
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Clears Status on each switch port linked to the listed panels' ports and registers each
        /// one with ChangeMonitor as an update before a single save.
        /// </summary>
        internal static void ClearAttachedSwPorts(List<int> panelIds)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<SwitchPort> switchPorts = context.SwitchPort.ToList();
                IEnumerable<Panel> panels = context.RackEquipment.OfType<Panel>().Include("PanelPorts").Where(WebEntities.BuildContainsExpression<Panel, int>(s => s.EquipID, panelIds));
                foreach (Panel panel in panels)
                {
                    IEnumerable<PanelPort> panelPorts = panel.PanelPorts.Where(p => p.SwitchPort != null);
                    foreach (PanelPort panelPort in panelPorts)
                    {
                        panelPort.SwitchPort.Status = null;
                        ChangeMonitor.Instance.SetChange(context, panelPort.SwitchPort, ChangeStatus.Update);
                    }
                }

                context.SaveChanges();
            }
        }

        internal static void ClearScannedConnections(List<int> panelIds)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                IEnumerable<Panel> panels = context.RackEquipment.OfType<Panel>().Include("PanelPorts").Where(WebEntities.BuildContainsExpression<Panel, int>(s => s.EquipID, panelIds));
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
                {
                    connection.Open();
                    SqlCommand cmd = connection.CreateCommand();
                    cmd.CommandText = "ClearScannedPorts";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param = new SqlParameter("@IDs", SqlDbType.Structured);
                    // The table has one Int32 column, Id, with one row for each panel found.
                    DataTable dataTable = new DataTable("DataType");
                    dataTable.Columns.Add("Id", typeof(Int32));
                    try
                    {
                        foreach (Panel panel in panels)
                        {
                            dataTable.Rows.Add(panel.EquipID);
                        }

                        param.Value = dataTable;
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, e);
                    }
                    finally
                    {
                        connection.Close();
                    }
                }

                context.SaveChanges();
            }
        }

        internal static Panel GetPanel(int panelID, WebEntities context)
        {
            // Returns null when no panel has that EquipID, and otherwise comes with its
            // ScannerPort reference loaded.
            return context.RackEquipment.OfType<Panel>().Include("ScannerPort").FirstOrDefault(p => p.EquipID == panelID);
        }


        /// <summary>
        /// Collects the switch ports linked to this panel's copper ports through a short-lived
        /// context. List.Contains skips repeats, so a switch port that two panel ports reach
        /// appears only once.
        /// </summary>
        internal List<SwitchPort> GetAttachedSwPorts()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                IEnumerable<CopperPort> pps = context.PanelPort.OfType<CopperPort>().Include("SwitchPort").Where(pp => pp.SwitchPort != null && pp.Panel.EquipID == EquipID);
                List<SwitchPort> swPorts = new List<SwitchPort>();
                foreach (CopperPort pp in pps)
                {
                    if (!swPorts.Contains(pp.SwitchPort))
                    {
                        swPorts.Add(pp.SwitchPort);
                    }
                }

                return swPorts;
            }
        }

        internal void SendPoeToScanner()
        {
            List<SwitchPort> swPorts = GetAttachedSwPorts();
            foreach (SwitchPort swPort in swPorts)
            {
                // Applies each attached switch port's own PoeType again through SetPoe with true,
                // casting the stored value through byte to PoeMode.
                swPort.SetPoe((PoeMode)(byte)swPort.PoeType, true);
            }
        }

        /// <summary>
        /// Loads PanelPorts if needed, then asks PanelManager to turn off only the first port found
        /// with LedStatus true. If no port is lit, nothing is sent.
        /// </summary>
        internal void SetLedsToOff()
        {
            if (PanelPorts.IsLoaded == false)
            {
                PanelPorts.Load();
            }

            PanelPort pp = PanelPorts.FirstOrDefault(p => p.LedStatus == true);
            if (pp != null)
            {
                PanelManager.SetPanelPortLed(pp.PanelPortID, false); 
            }
            
        }

        /// <summary>
        /// Unlike SetLedsToOff, this sets LedStatus false in the database on every lit port of the
        /// panel and registers each one with ChangeMonitor before one save.
        /// </summary>
        internal void ClearPanelLeds()
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                List<PanelPort> pps = (from p in context.PanelPort
                                      where p.LedStatus == true && p.Panel.EquipID == EquipID
                                      select p).ToList();
                foreach (PanelPort pp in pps)
                {
                    pp.LedStatus = false;
                    ChangeMonitor.Instance.SetChange(context, pp, ChangeStatus.Update);
                }

                context.SaveChanges();
            }

        }
        #endregion
    }
}
