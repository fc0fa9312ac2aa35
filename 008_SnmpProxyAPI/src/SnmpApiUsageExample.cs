/*
 * Shows the API end to end: Main opens a connection to a proxy on localhost port 2243, registers
 * an SNMP agent answering for seven MIB-II system group OIDs, waits, then sends an SNMP set that
 * changes one of them. MyApiListener implements the listener callbacks by printing what it
 * receives, so results appear on the console as responses are processed.
 */
using System;
using System.Threading;

namespace SnmpProxyAPI
{
	class SnmpApiUsageExample
	{
		static void Main(string[] args)
		{
			SnmpApi api = new SnmpApi(new MyApiListener());
			// Open returns 0 on success, 1 on an exception and 255 when the first connect fails;
			// the example ignores the result.
			api.Open("localhost", 2243);

			/// *****  Work with Agent ******//
			SnmpVarBind[] varBinds = new SnmpVarBind[]{new SnmpVarBind("1.3.6.1.2.1.1.1.0", MessageConstants.SnmpType.STRING, "Desc: SNMP Agent"),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.2.0", MessageConstants.SnmpType.STRING, "1.3.6.1.4.1.1078"),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.3.0", MessageConstants.SnmpType.INTEGER, 0),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.4.0", MessageConstants.SnmpType.STRING, "Contact: Jane Doe"),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.5.0", MessageConstants.SnmpType.STRING, "Name: RenleVio"),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.6.0", MessageConstants.SnmpType.STRING, "Location: Springfield"),
                                                       new SnmpVarBind("1.3.6.1.2.1.1.7.0", MessageConstants.SnmpType.INTEGER, 7)};
			// The address and port are passed to the agent request as given; 161 is the standard
			// SNMP agent port, with public as read and private as write community.
			api.OpenSnmpAgent("0.0.0.0", 161, "public", "private", varBinds);
            // Requests leave the queue in FIFO order, so the agent request is sent before the set
            // regardless; the pause only gives it time to be handled.
            Thread.Sleep(2000);

            // Replaces the location value that the agent was given above under the same OID.
            SnmpVarBind[] varBinds2 = new SnmpVarBind[] { new SnmpVarBind("1.3.6.1.2.1.1.6.0", MessageConstants.SnmpType.STRING, "Springfield111") };
			// Targets the local agent with the write community, a 1000 ms timeout and one retry;
			// 8200000 is the request id that OnSnmpCommand gets back. Main then returns, but the
			// client's threads are foreground threads, so the process keeps running.
			api.SendSnmpCommand("127.0.0.1", "private", 1000, 1, varBinds2, 8200000);
		}
	}

	/// <summary>
	/// Every callback only writes to the console and keeps no state.
	/// </summary>
	internal class MyApiListener : SnmpApiListener
	{
        public void OnIcmpDiscovery(string[] ips, string[] macs, int requestId)
        {
            System.Console.WriteLine("OnIcmpDiscovery");
            System.Console.WriteLine("requestId: " + requestId);
            System.Console.WriteLine("Found Address: ");
            foreach(string ip in ips)
                System.Console.WriteLine(ip);

            // Only macs is null-checked here; ips is iterated directly and must not be null.
            if(macs != null)
            {
                System.Console.WriteLine("Found MACS: ");
                foreach(string mac in macs)
                    System.Console.WriteLine(mac);
            }
            
            System.Console.WriteLine("End Of OnIcmpDiscovery");
        }
        public void OnSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId)
        {
            // ips, macs and varbinds are read as parallel arrays: varbinds[i] and macs[i] belong
            // to ips[i].
            for(int i = 0; i < ips.Length; i++)
            {
                System.Console.WriteLine("IP: {0}", ips[i]);

                if(macs != null)
                    System.Console.WriteLine("MAC: {0}", macs[i]);

                SnmpVarBind[] varBinds = varbinds[i];
                System.Console.WriteLine("VarBinds:");
                for (int j = 0; j < varBinds.Length; j++)
                    System.Console.WriteLine(varBinds[j]);

                System.Console.WriteLine();
            }
        }
        /// <summary>
        /// Same layout as OnSnmpDiscovery, but macs is not printed.
        /// </summary>
        public void OnFullSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId)
        {
            for(int i = 0; i < ips.Length; i++)
            {
                System.Console.WriteLine("IP {0}", ips[i]);
                SnmpVarBind[] varBinds = varbinds[i];
                System.Console.WriteLine("VarBinds:");
                for(int j=0; j<varBinds.Length; j++)
                    System.Console.WriteLine(varBinds[j]);

                System.Console.WriteLine();
            }
        }
        /// <summary>
        /// errorCode is not printed; only the address and bindings are shown.
        /// </summary>
        public void OnSnmpGet(string ip, SnmpVarBind[] varbinds, int errorCode, int requestId)
        {
           System.Console.WriteLine("IP {0}", ip);
           System.Console.WriteLine("VarBinds:");
           for(int i=0; i<varbinds.Length; i++)
              System.Console.WriteLine(varbinds[i]);

           System.Console.WriteLine();
        }
        /// <summary>
        /// Each outer element is one table row, printed as its own group.
        /// </summary>
        public void OnSnmpTableGet(string ip, SnmpVarBind[][] varbinds, int errorCode, int requestId)
        {
           System.Console.WriteLine("IP {0}", ip);
           System.Console.WriteLine("VarBinds:");
           for (int i = 0; i < varbinds.Length; i++)
           {
               System.Console.WriteLine("Row VarBinds:");
               SnmpVarBind[] row = varbinds[i];
               foreach (SnmpVarBind vb in row)
                  System.Console.WriteLine(vb);
           }
           System.Console.WriteLine();
        }
        public void OnSnmpCommand(string ip, int errorCode, int requestId)
        {
            System.Console.WriteLine("IP {0}", ip);
            System.Console.WriteLine("Error Code {0}", errorCode);
        }
        /// <summary>
        /// switchsData[i] holds the port data for ips[i].
        /// </summary>
        public void OnSpecificPbDiscovery(string[] ips, SwitchPortData[][] switchsData, int requestId)
        {
            for (int i = 0; i < ips.Length; i++)
            {
                System.Console.WriteLine("IP {0}", ips[i]);
                SwitchPortData[] switchData = switchsData[i];
                System.Console.WriteLine("Switch ports data:");
                for (int j = 0; j < switchData.Length; j++)
                    System.Console.WriteLine(switchData[j]);

                System.Console.WriteLine();
            }
        }
        /// <summary>
        /// Only the source and receive time are printed; the trap parameters are not.
        /// </summary>
        public void OnSnmpTrap(string source, long timeReceived, SnmpVarBind[] parameters)
        {
            System.Console.WriteLine("Trap received from " + source + ", time: " + timeReceived);
        }
        public void OnAgentChange(SnmpVarBind[] varbinds)
        {
            System.Console.WriteLine("************  SNMP Agent changed  *****************************");
        }
	}
}
