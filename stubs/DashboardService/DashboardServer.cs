// Stand-in for the maker's dashboard server (its WCF DashboardService, whose client is 005's DashboardService/Reference.cs),
// which cannot be had. It keeps what each back end sends it, one XML file per call in its data folder, authorizes a back
// end that brings a dashboard key, and hands out the graph configuration kept for a back end in <server>.config.xml.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using DashboardAlarm = ObnoLix.DashboardAlarm;
using ObnoLix.DashboardService;

namespace DashboardServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class DashboardServer : DashboardService
    {
        private readonly string m_folder;

        public DashboardServer(string folder)
        {
            m_folder = folder;
        }

        public void KeepAlive(string serverName, int liceseSiteId, ref DateTime timestamp, string connKey, ref ConnectionStatus status, ServerParams serverParams)
        {
            Keep(serverName, "KeepAlive", serverParams);
            string config = ConfigPath(serverName);
            DateTime changed = File.Exists(config) ? File.GetLastWriteTime(config) : DateTime.MinValue;
            if (String.IsNullOrEmpty(connKey))
            {
                status = ConnectionStatus.Unauthorized;
            }
            else if (changed > timestamp)
            {
                status = ConnectionStatus.ConfigUpdated;
                timestamp = changed;
            }
            else
            {
                status = ConnectionStatus.Connected;
            }
        }

        public ServerConfiguration[] GetConfiguration(string serverName)
        {
            string config = ConfigPath(serverName);
            if (!File.Exists(config))
            {
                return new ServerConfiguration[0];
            }
            using (FileStream stream = File.OpenRead(config))
            {
                return (ServerConfiguration[])new DataContractSerializer(typeof(ServerConfiguration[])).ReadObject(stream);
            }
        }

        public int[] AlarmUpdates(string serverName, DashboardAlarm[] serverAlarm)
        {
            Keep(serverName, "AlarmUpdates", serverAlarm);
            return serverAlarm.Select(a => a.Id).ToArray();
        }

        public bool DataUpdates(string serverName, CollectionSeries[] dataStatisticList)
        {
            Keep(serverName, "DataUpdates", dataStatisticList);
            return true;
        }

        private string ConfigPath(string serverName)
        {
            return Path.Combine(m_folder, serverName + ".config.xml");
        }

        private void Keep(string serverName, string operation, object data)
        {
            string file = Path.Combine(m_folder, String.Format("{0}.{1}.{2:yyyyMMddHHmmssfffffff}.xml", serverName, operation, DateTime.Now));
            using (FileStream stream = File.Create(file))
            {
                new DataContractSerializer(data.GetType()).WriteObject(stream, data);
            }
        }

        // DashboardService.exe FOLDER: serves the contract over basicHttpBinding at the "Url" setting until stopped
        static void Main(string[] args)
        {
            Directory.CreateDirectory(args[0]);
            using (ServiceHost host = new ServiceHost(new DashboardServer(args[0])))
            {
                host.AddServiceEndpoint(typeof(DashboardService), new BasicHttpBinding(), ConfigurationManager.AppSettings["Url"]);
                host.Open();
                Console.WriteLine("Dashboard server stand-in at " + ConfigurationManager.AppSettings["Url"]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
