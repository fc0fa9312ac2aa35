/*
 * Checks the northbound SNMP agent and trap forwarding by sending XML requests to the SNMP proxy
 * port and reading its replies with the Ask, Encode and WaitFor helpers from DiscoveryTests. Agent
 * settings are checked both ways: saved through the service, then read from the proxy, and set
 * through the proxy, then read from the service. Trap clients are added with type filters, and
 * TrapsTo counts the traps the northbound interface reports per target IP. Checks on data that
 * arrives asynchronously are passed to WaitFor as lambdas, so the query can run again rather than
 * test a single snapshot.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ObnoLix.Utility;
using ObnoLix.WebServices;
using Xunit;
using static ObnoLix.Tests.DiscoveryTests;

namespace ObnoLix.Tests
{
    // The northbound SNMP agent and the trap clients, against the SNMP proxy stand-in (stubs/SnmpProxy).
    [Collection("Database")]
    public class TrapTests
    {
        /// <summary>
        /// Builds a filter whose TrapTypes list holds the given type names in order.
        /// </summary>
        private static TrapClientFilter Filter(params string[] trapTypes)
        {
            TrapClientFilter filter = new TrapClientFilter();
            filter.TrapTypes.AddRange(trapTypes);
            return filter;
        }

        // the traps the northbound interface has sent to a target, each as its message text
        private static string[] TrapsTo(string ip)
        {
            string reply = Ask("NorthboundPort", "<Request><MessageType>GET_TRAPS</MessageType></Request>");
            return reply.Split(new[] { "<Trap>" }, System.StringSplitOptions.None).Skip(1).Where(t => t.StartsWith("<IP>" + ip + "</IP>")).ToArray();
        }

        [Fact]
        public void AgentSettingsReachTheProxyAsSnmpSet()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // as the UI sends it back: a copy of what GetSnmpAgent gave
            DataContractSerializer serializer = new DataContractSerializer(typeof(SnmpAgent));
            MemoryStream stream = new MemoryStream();
            // Writing and then reading through the serializer gives an agent that is not the
            // object GetSnmpAgent returned, so the update has to work from a copy.
            serializer.WriteObject(stream, service.GetSnmpAgent());
            stream.Position = 0;
            SnmpAgent agent = (SnmpAgent)serializer.ReadObject(stream);
            agent.SysLocation = "Server room 7";

            service.UpdateSnmpAgent(agent);
            Assert.Equal("Server room 7", service.GetSnmpAgent().SysLocation);
            // 1.3.6.1.2.1.1.6.0 is the standard MIB-II sysLocation.0 object, read with the
            // configured read community.
            string get = "<Request><MessageType>SNMP_GET</MessageType><IP>127.0.0.1</IP><Timeout>100</Timeout>"
                + "<ReadCommunity>" + ConfigWrapper.Instance.Read("SnmpReadCommunity") + "</ReadCommunity>"
                + "<OidList><ListSize>1</ListSize><Oid>1.3.6.1.2.1.1.6.0</Oid></OidList><IsTable>False</IsTable><RequestId>1</RequestId></Request>";
            WaitFor(() => Ask("SnmpProxyPort", get).Contains("<VarValue>" + Encode("Server room 7") + "</VarValue>"));
        }

        [Fact]
        public void AgentValuesSetFromOutsideReachTheSettings()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.GetSnmpAgent();
            // 1.3.6.1.2.1.1.4.0 is the standard MIB-II sysContact.0. The configured write
            // community is sent in the ReadCommunity element of this SET request.
            string set = "<Request><MessageType>SNMP_SET</MessageType><IP>127.0.0.1</IP>"
                + "<ReadCommunity>" + ConfigWrapper.Instance.Read("SnmpWriteCommunity") + "</ReadCommunity><Timeout>100</Timeout>"
                + "<Retries>0</Retries><VarBindList><ListSize>1</ListSize><VarBind><Oid>1.3.6.1.2.1.1.4.0</Oid><VarType>STRING</VarType><VarValue>"
                + Encode("Night desk") + "</VarValue></VarBind></VarBindList><RequestId>3</RequestId></Request>";
            // the agent answers with this site's communities once GetSnmpAgent's opening of it has reached the proxy
            WaitFor(() => Ask("SnmpProxyPort", set).Contains("<SnmpErrorCode>0</SnmpErrorCode>"));
            // The value set over SNMP reaches the stored settings asynchronously, so the
            // SysContact check is repeated until it matches.
            WaitFor(() => service.GetSnmpAgent().SysContact == "Night desk");
        }

        [Fact]
        public void AlarmIsSentToEachTrapClientWhoseFilterTakesIt()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // The first client's filter includes Licensing and the second's does not, so only the
            // first should receive the licensing alarm.
            TrapClient taking = service.AddTrapClient(new TrapClient { Ip = "127.0.0.5", IsEnabled = true }, Filter("Licensing", "Scanner"));
            TrapClient dropping = service.AddTrapClient(new TrapClient { Ip = "127.0.0.6", IsEnabled = true }, Filter("Scanner"));
            // The count is taken first because earlier tests may already have sent traps to this
            // address; only traps beyond this count are new.
            int sent = TrapsTo("127.0.0.5").Length;

            service.ValidateLicense();
            // ValidateLicense is expected to raise a licensing alarm, whose message the trap must
            // carry.
            Alarm alarm = service.GetAlarms(0, 100).Alarms.First(a => a.CategoryID == (int)AlarmsCategory.Licensing);
            WaitFor(() => TrapsTo("127.0.0.5").Length > sent);
            Assert.Contains(Encode(alarm.Message), TrapsTo("127.0.0.5").Last());
            Assert.Contains(Encode("1.3.6.1.4.1.1078.1.8"), TrapsTo("127.0.0.5").Last());
            Assert.Empty(TrapsTo("127.0.0.6"));

            // the dropping client now takes licensing alarms at another address; the taking one is gone
            dropping.Ip = "127.0.0.7";
            service.UpdateTrapClient(dropping, Filter("Licensing"));
            service.RemoveTrapClient(taking.Id);
            // Only addresses under 127.0.0. are kept, so trap clients from other tests do not
            // affect the check.
            Assert.Equal(new[] { "127.0.0.7" }, service.GetTrapClients().Where(c => c.Ip.StartsWith("127.0.0.")).Select(c => c.Ip));
            sent = TrapsTo("127.0.0.5").Length;
            int moved = TrapsTo("127.0.0.7").Length;
            service.ValidateLicense();
            WaitFor(() => TrapsTo("127.0.0.7").Length > moved);
            Assert.Equal(sent, TrapsTo("127.0.0.5").Length);
            Assert.Empty(TrapsTo("127.0.0.6"));
        }
    }
}
