/*
 * Builds a DataSet for one scanner. It holds a Scanner table with the scanner's id and a
 * ScannerPort table filled from the entity context. After that, each ScannerReport in array order
 * is handed the same set and the same context, and the set is returned once the context is
 * disposed.
 */
using System.Data;
using System.Linq;

namespace ObnoLix.ScannerSync
{
    // Builds the data set a scanner reloads its state from (ResetScannerFromServer)
    public static class ScannerSync
    {
        public static DataSet GenerateDataSet(int scannerId)
        {
            DataSet ds = new DataSet("ScannerSync");
            DataTable scannerTable = ds.Tables.Add("Scanner");
            scannerTable.Columns.Add("EquipID", typeof(int));
            scannerTable.Rows.Add(scannerId);

            // The reports run in this array order, and they all share the one data set and one
            // context.
            ScannerReport[] reports = { new ScannerPortReport(), new ScannerConnectTypeReport(), new PatchcordReport(),
                                        new OutletReport(), new LedStateReport(), new PortConnectionReport(), new LedScannerPortReport() };
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                DataTable portTable = ds.Tables.Add("ScannerPort");
                portTable.Columns.Add("Type", typeof(byte));
                portTable.Columns.Add("Number", typeof(byte));
                portTable.Columns.Add("IsAttached", typeof(bool));
                portTable.Columns.Add("IsActive", typeof(bool));
                portTable.Columns.Add("PanelHWID", typeof(int));
                portTable.Columns.Add("NumOfPorts", typeof(int));
                // ToList runs the query first, so rows are added from already loaded entities.
                foreach (ScannerPort sp in wrapper.Context.ScannerPorts.Where(p => p.Scanner.EquipID == scannerId).ToList())
                {
                    // Null IsAttached and IsActive become false, and null panel values become 0.
                    // Type and PortNum are cast to byte to match the column types.
                    portTable.Rows.Add((byte)sp.Type, (byte)sp.PortNum, sp.IsAttached ?? false, sp.IsActive ?? false, sp.PanelHWID ?? 0, sp.PanelNumOfPort ?? 0);
                }
                foreach (ScannerReport report in reports)
                {
                    report.SyncToScanner(ds, wrapper.Context);
                }
            }
            return ds;
        }
    }
}
