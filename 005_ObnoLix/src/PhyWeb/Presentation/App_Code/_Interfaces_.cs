/*
 * Contracts for model entities: channels that hold MAC/IP pairs and return their attached terminal
 * equipment, ports that report connection and use as nullable flags, and terminal equipment with
 * address and SNMP text fields, plus an internal work-order execution contract.
 */
using System.Data.Objects.DataClasses;

namespace ObnoLix
{
    public interface IChannelScanned
    {
        EntityCollection<MacIp> MacIps { get; set; }

        bool IsMacIpExists(string ip, string mac);

        ITerminalEquip AttachedTermEquipment(bool isPreloaded = false);
    }

    internal interface IExecutableWo
    {
        void Execute(WebEntities context);

        void MakePastDue(WebEntities context);

        void AddToScanner();

        bool CanExecute();
    }

    public interface IScannedPort
    {
        /// <summary>
        /// Null is a third state apart from false, so check HasValue before reading it as a flag.
        /// </summary>
        bool? IsConnected { get; set; }

        bool? EnablePortUse { get; set; }
    }

    public interface ITerminalEquip
    {
        bool IsCompatible { get; set; }

        string MAC { get; set; }

        string IP { get; set; }

        string SnmpContact { get; set; }

        string SnmpDesc { get; set; }

        string SnmpLocation { get; set; }

        string SnmpName { get; set; }
    }
}
