using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ObnoLix.DashboardService
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AlarmStatus", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web")]
    public enum AlarmStatus
    {
        [EnumMember]
        New,
        [EnumMember]
        Open,
        [EnumMember]
        Done
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AlarmType", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public enum AlarmType
    {
        [EnumMember]
        System,
        [EnumMember]
        Dashboard
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ConnectionStatus", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public enum ConnectionStatus
    {
        [EnumMember]
        New,
        [EnumMember]
        Unauthorized,
        [EnumMember]
        Authorized,
        [EnumMember]
        Connected,
        [EnumMember]
        ConfigUpdated
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "DashboardService.DashboardService")]
    public interface DashboardService
    {
        [OperationContract(Action = "http://tempuri.org/DashboardService/KeepAlive", ReplyAction = "http://tempuri.org/DashboardService/KeepAliveResponse")]
        void KeepAlive(string serverName, int liceseSiteId, ref DateTime timestamp, string connKey, ref ConnectionStatus status, ServerParams serverParams);

        [OperationContract(Action = "http://tempuri.org/DashboardService/GetConfiguration", ReplyAction = "http://tempuri.org/DashboardService/GetConfigurationResponse")]
        ServerConfiguration[] GetConfiguration(string serverName);

        [OperationContract(Action = "http://tempuri.org/DashboardService/AlarmUpdates", ReplyAction = "http://tempuri.org/DashboardService/AlarmUpdatesResponse")]
        int[] AlarmUpdates(string serverName, DashboardAlarm[] serverAlarm);

        [OperationContract(Action = "http://tempuri.org/DashboardService/DataUpdates", ReplyAction = "http://tempuri.org/DashboardService/DataUpdatesResponse")]
        bool DataUpdates(string serverName, CollectionSeries[] dataStatisticList);
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "GraphCategory", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public enum GraphCategory
    {
        [EnumMember]
        PanelSide,
        [EnumMember]
        ScannerPortType,
        [EnumMember]
        ConnectType,
        [EnumMember]
        None
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "GraphValue", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public enum GraphValue
    {
        [EnumMember]
        AlarmState,
        [EnumMember]
        ScannerStatus,
        [EnumMember]
        ScannerPortStatus,
        [EnumMember]
        SmartPortStatus,
        [EnumMember]
        WoStatus,
        [EnumMember]
        ChannelStatus,
        [EnumMember]
        DeviceType,
        [EnumMember]
        SwitchPortStatus,
        [EnumMember]
        PassivePortStatus,
        [EnumMember]
        ContactPortStatus,
        [EnumMember]
        ServerPortStatus
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HistoryType", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web")]
    public enum HistoryType
    {
        [EnumMember]
        None,
        [EnumMember]
        Hour,
        [EnumMember]
        Day,
        [EnumMember]
        Week,
        [EnumMember]
        Month
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "TemplateType", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web")]
    public enum TemplateType
    {
        [EnumMember]
        Alarm,
        [EnumMember]
        WO,
        [EnumMember]
        Device,
        [EnumMember]
        SmartPort,
        [EnumMember]
        Channel,
        [EnumMember]
        Scanner,
        [EnumMember]
        ScannerPort,
        [EnumMember]
        SwitchPort,
        [EnumMember]
        PassivePort,
        [EnumMember]
        ContactPort,
        [EnumMember]
        ServerPort
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ServerParams", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public class ServerParams
    {
        [DataMember]
        public int OnlineScanners { get; set; }

        [DataMember]
        public int OfflineScanners { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ServerConfiguration", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public class ServerConfiguration
    {
        [DataMember]
        public int GraphId { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public TemplateType Template { get; set; }

        [DataMember]
        public HistoryType Periodicity { get; set; }

        [DataMember]
        public string Param1 { get; set; }

        [DataMember]
        public string Param2 { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CollectionSeries", Namespace = "http://schemas.datacontract.org/2004/07/DashboardServer.Web.DataObjects")]
    public class CollectionSeries
    {
        [DataMember]
        public int GraphId { get; set; }

        [DataMember]
        public string ObjectType { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Category1 { get; set; }

        [DataMember]
        public string Category2 { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int Value { get; set; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class DashboardServiceClient : ClientBase<DashboardService>, DashboardService
    {
        public DashboardServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public void KeepAlive(string serverName, int liceseSiteId, ref DateTime timestamp, string connKey, ref ConnectionStatus status, ServerParams serverParams)
        {
            Channel.KeepAlive(serverName, liceseSiteId, ref timestamp, connKey, ref status, serverParams);
        }

        public ServerConfiguration[] GetConfiguration(string serverName)
        {
            return Channel.GetConfiguration(serverName);
        }

        public int[] AlarmUpdates(string serverName, DashboardAlarm[] serverAlarm)
        {
            return Channel.AlarmUpdates(serverName, serverAlarm);
        }

        public bool DataUpdates(string serverName, CollectionSeries[] dataStatisticList)
        {
            return Channel.DataUpdates(serverName, dataStatisticList);
        }
    }
}
