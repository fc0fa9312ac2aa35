/*
 * Tests SnmpApi against a loopback TcpListener that plays the proxy. Serve runs one background
 * thread that reads NUL-ended requests, records them in a list and answers each. Run wires the
 * pieces in order: start the server, serve, open the API on the server's port, make the call, wait
 * up to 30 seconds for the listener's Done event, then close the API and stop the server. Only the
 * ICMP discovery and SNMP get callbacks record data and set Done; the rest ignore their input.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SnmpProxyAPI;
using Xunit;

namespace ObnoLix.Tests
{
    // SnmpApi's requests go over TcpCommClient to a loopback socket that plays the SNMP proxy; its replies reach the listener.
    public class SnmpApiTests
    {
        class Listener : SnmpApiListener
        {
            /// <summary>
            /// Set from the API's callback; the test reads the fields below only after waiting on
            /// it.
            /// </summary>
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public string[] Ips;
            public SnmpVarBind[] VarBinds;
            public int RequestId;
            public void OnIcmpDiscovery(string[] ips, string[] macs, int requestId) { Ips = ips; RequestId = requestId; Done.Set(); }
            public void OnSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId) { }
            public void OnFullSnmpDiscovery(string[] ips, string[] macs, SnmpVarBind[][] varbinds, int requestId) { }
            /// <summary>
            /// The single IP is wrapped in an array so Ips serves both callbacks.
            /// </summary>
            public void OnSnmpGet(string ip, SnmpVarBind[] varbinds, int errorCode, int requestId) { Ips = new[] { ip }; VarBinds = varbinds; RequestId = requestId; Done.Set(); }
            public void OnSnmpTableGet(string ip, SnmpVarBind[][] varbinds, int errorCode, int requestId) { }
            public void OnSnmpCommand(string ip, int errorCode, int requestId) { }
            public void OnSpecificPbDiscovery(string[] ips, SwitchPortData[][] switchsData, int requestId) { }
            public void OnSnmpTrap(string source, long timeReceived, SnmpVarBind[] parameters) { }
            public void OnAgentChange(SnmpVarBind[] varbinds) { }
        }

        // Answers each '\0'-ended request: the one containing 'match' with 'reply', the polls with an empty message.
        static List<string> Serve(TcpListener server, string match, string reply)
        {
            // Shared between the serving thread and the test, so every access locks on the list.
            List<string> requests = new List<string>();
            new Thread(() =>
            {
                // Accepts only one client; a second connection would go unanswered.
                using (TcpClient client = server.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    StringBuilder sb = new StringBuilder();
                    int b;
                    // ReadByte returns -1 when the client closes, which ends the loop; each other
                    // byte becomes one char.
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (b != 0) { sb.Append((char)b); continue; }
                        string request = sb.ToString();
                        sb.Clear();
                        lock (requests) requests.Add(request);
                        // With match "SNMP_GET", a request holding it gets reply + "\0"; any other
                        // request gets a lone "\0".
                        byte[] answer = Encoding.ASCII.GetBytes((request.Contains(match) ? reply : "") + "\0");
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }) { IsBackground = true }.Start();
            return requests;
        }

        static Listener Run(string match, string reply, Func<SnmpApi, int> call, out List<string> requests)
        {
            // Port 0 lets the OS pick a free port, read back from LocalEndpoint once started.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            requests = Serve(server, match, reply);
            Listener listener = new Listener();
            SnmpApi api = new SnmpApi(listener);
            // Open and the call both report success as 0.
            Assert.Equal(0, api.Open("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port));
            Assert.Equal(0, call(api));
            // Fails with "no callback" if no reply reaches the listener within 30 seconds.
            Assert.True(listener.Done.WaitOne(30000), "no callback");
            api.Close();
            server.Stop();
            return listener;
        }

        [Fact]
        public void IcmpDiscoveryReplyReachesListener()
        {
            List<string> requests;
            Listener listener = Run("ICMP_DISCOVERY",
                "<Response><MessageType>ICMP_DISCOVERY</MessageType><IpList><ListSize>2</ListSize><IP>10.0.0.5</IP><IP>10.0.0.9</IP></IpList><RequestId>42</RequestId></Response>",
                api => api.StartIcmpDiscovery("10.0.0.1", "10.0.0.20", 100, 1, 42), out requests);
            Assert.Equal(new[] { "10.0.0.5", "10.0.0.9" }, listener.Ips);
            Assert.Equal(42, listener.RequestId);
            // Locked because the serving thread may still be adding requests.
            lock (requests) Assert.Contains(requests, r => r.Contains("<FirstIp>10.0.0.1</FirstIp>") && r.Contains("<LastIp>10.0.0.20</LastIp>"));
        }

        [Fact]
        public void SnmpGetReplyIsParsedByVarType()
        {
            List<string> requests;
            Listener listener = Run("SNMP_GET",
                "<Response><MessageType>SNMP_GET</MessageType><IP>10.0.0.5</IP><IsTable>false</IsTable><SnmpErrorCode>0</SnmpErrorCode>" +
                "<VarBindList><ListSize>2</ListSize><VarBind><Oid>1.3.6.1.2.1.1.5.0</Oid><VarType>STRING</VarType><VarValue>115,119,49</VarValue></VarBind>" +
                "<VarBind><Oid>1.3.6.1.2.1.2.1.0</Oid><VarType>INTEGER</VarType><VarValue>24</VarValue></VarBind></VarBindList><RequestId>7</RequestId></Response>",
                api => api.SendSnmpQuery("10.0.0.5", 100, 1, "public", new[] { "1.3.6.1.2.1.1.5.0", "1.3.6.1.2.1.2.1.0" }, false, 0, 7), out requests);
            Assert.Equal(7, listener.RequestId);
            // The STRING value arrives as a comma-separated list and must come out as this text,
            // while the INTEGER value must come out as 24 with type INTEGER.
            Assert.Equal("sw1", listener.VarBinds[0].Value);
            Assert.Equal(24, listener.VarBinds[1].Value);
            Assert.Equal(MessageConstants.SnmpType.INTEGER, listener.VarBinds[1].Type);
        }
    }
}
