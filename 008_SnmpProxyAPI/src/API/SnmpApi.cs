using System;

namespace SnmpProxyAPI
{
    /// <summary>
    /// This is the API class users of this DLL should instantiate and maintain. 
    /// It exposes all the functionality provided by the DisocvererApp and hides all the communication protocol and underlyed classes used for this functionality
    /// </summary>
    public class SnmpApi
    {
        // ***** Private Fields ******
        private SnmpApiListener apiListener;
        /// <summary>
        /// commClient and snmpClient stay null until Open runs. Every request method below
        /// dereferences snmpClient, so Open must have been called on this instance first.
        /// </summary>
        private SnmpProxy.TcpCommClient commClient = null;
        private SnmpProxy.SnmpProxyClient snmpClient = null;
        private SnmpProxy.RequestHandler requestHandler;
        private SnmpProxy.ResponseProcessor processor;

        /// <summary>
        /// Constructor - recieves a listener, which is called when the snmp stream has results
        /// </summary>
        /// <param name="apiListener">Results listener</param>
        public SnmpApi(SnmpApiListener apiListener)
        {
	        // The request handler and response processor are created once per SnmpApi and reused
	        // by every client Open builds. Results after a reopen therefore still reach the same
	        // listener.
	        this.apiListener = apiListener;
            this.requestHandler = new PbRequestHandler();
            this.processor = new PbResponseProcessor(this.apiListener);
        }

        #region API Public Methods - Open / Close

        /// <summary>
        /// This method must be called before any other method before method Open the TCP socket to the SNMP server
        /// Should be called once on every api instance
        /// Additional calls will close the socket and open it again.
        /// </summary>
        /// <param name="ip">Ip address to which to connect</param>
        /// <param name="tcpPort">tcp port to which to connect</param>
        /// <returns>0 for success, other numbers turn on an error. see documentation for error codes</returns>
        public int Open(string ip, int tcpPort)
        {
            // No exception leaves Open. Any failure while building or starting the client is
            // printed and returned as FAIL (1).
            try
            {
                // if commClient already exists, will close it
                if (commClient != null)
                    this.Close();

                // A fresh TcpCommClient and SnmpProxyClient are built on every call. The queue cap
                // of 100 is passed here; since AddMessage rejects only when Count exceeds the cap,
                // up to 101 messages can wait.
                commClient = new SnmpProxy.TcpCommClient(ip, tcpPort);
                snmpClient = new SnmpProxy.SnmpProxyClient(commClient, requestHandler, processor, 100);
                
                // A failed connect is reported as TIMEOUT (255). Start is then never reached, so
                // no worker threads run and queued requests are not sent.
                if (snmpClient.Connect() == false)
                    return (int)ReturnValues.TIMEOUT;

                // Start launches the queue handler plus the traps, schedule and agent pollers.
                // Messages are only sent once this has run.
                snmpClient.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// This method closes the TCP socket to the snmp server
        /// </summary>
        public int Close()
        {
            // Close stops the client but does not clear commClient or snmpClient. A later Open
            // still sees commClient non-null and calls Close again before rebuilding.
            try
            {
                if (snmpClient != null)
                    snmpClient.Stop();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;
        }
        #endregion


        #region Discovery Public Methods

        /// <summary>
        /// The Icmp Discovery method. Broadcast an Icmp Echo to all the ips in range.
        /// </summary>
        /// <param name="firstIp">The first address in the range of addresses to scan</param>
        /// <param name="lastIp">The last address in the range</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpDiscovery callback</returns>
        public int StartIcmpDiscovery(string firstIp, string lastIp, int timeout, int retries, int requestId)
        {
            // The message is queued before the connection is checked, so a TIMEOUT result can
            // still leave it queued. The handler sends it after reconnecting. The precedence is
            // TIMEOUT, then FAIL, then SUCCESS. SUCCESS only means queued; the result arrives
            // through the listener.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildIcmpDiscoveryRequest(firstIp, lastIp, timeout, retries, requestId)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Performs Snmp Discovery on all ips in range given.
        /// </summary>
        /// <param name="firstIp">The first address in the range of addresses to scan</param>
        /// <param name="lastIp">The last address in the range</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="community">The snmp community</param>
        /// <param name="oids">The Snmp oids</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpDiscovery callback</returns>
        public int StartSnmpDiscovery(string firstIp, string lastIp, int timeout, int retries, string community,  
                                      string[] oids, int requestId)
        {
            // The final false selects regular SNMP discovery; StartFullSnmpDiscovery uses the same
            // builder with true.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpDiscoveryRequest(firstIp, lastIp, timeout, retries, community, oids, requestId, false)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Performs Full Snmp Discovery on all ips in range given. Full snmp discovery returns all available oids in each device instead of only specific required oids
        /// </summary>
        /// <param name="firstIp">The first address in the range of addresses to scan</param>
        /// <param name="lastIp">The last address in the range</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="community">The snmp community</param>
        /// <param name="oids">The Snmp oids</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpDiscovery callback</returns>
        public int StartFullSnmpDiscovery(string firstIp, string lastIp, int timeout, int retries, string community, 
                                            string[] oids, int requestId)
        {
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpDiscoveryRequest(firstIp, lastIp, timeout, retries, community, oids, requestId, true)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Scans a specific ip which is known to be a switch in RenleVio. 
        /// This is a heuristic discovery which tries to bypass the typical discovery process which consists of the System Name and of 
        /// the FDB table oids - so need to work with less data extraction
        /// </summary>
        /// <param name="firstIp">The first address in the range of addresses to scan</param>
        /// <param name="lastIp">The last address in the range</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="community">The snmp community</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpDiscovery callback</returns>
        public int StartSpecificPbDiscovery(string firstIp, string lastIp, int timeout, int retries, string community, int requestId)
        {
            // Passing null for the system names is what separates this overload from the one that
            // takes switchSysNames.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildLordaliaDiscoveryRequest(firstIp, lastIp, timeout, retries,community, null, requestId)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Scans a specific ip which is known to be a switch in RenleVio. 
        /// This is a heuristic discovery which tries to bypass the typical discovery process which consists of the System Name and of 
        /// the FDB table oids - so need to work with less data extraction
        /// </summary>
        /// <param name="firstIp">The first address in the range of addresses to scan</param>
        /// <param name="lastIp">The last address in the range</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="community">The snmp community</param>
        /// <param name="switchSysNames">All the system name of switches possibly located in that range. Used to heuristically determine what kind of OIDs to look for</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpDiscovery callback</returns>
        public int StartSpecificPbDiscovery(string firstIp, string lastIp, int timeout, int retries, string community, string[] switchSysNames, int requestId)
        {
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildLordaliaDiscoveryRequest(firstIp, lastIp, timeout, retries, community, switchSysNames, requestId)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Loads the last discovery result from whithin the C++ dll and calls the messageQueue listeners
        /// </summary>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener Listeners</returns>
        public int LoadStoredDiscoveryData()
        {
            // This follows the same queue-then-check order as the discovery calls, so TIMEOUT does
            // not mean the request was dropped.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildLoadDiscoveryRequest()));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }
        #endregion

        #region Snmp API Public Methods
        /// <summary>
        /// Sends a query for some OIDs - or all OIDs in a MIB - and sends to the listener a collection of the VarBinds found where isTable is false, or an array of rows of varBinds if isTable is true.
        /// </summary>
        /// <param name="ip">The IP address in question</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="community">The snmp community</param>
        /// <param name="oids">The oids or mibs to query for</param>
        /// <param name="isTable">Is this a request for a whole MIB or just a single table - if true each row of the returned varbind will correpspond to a single mib row</param>
        /// <param name="pollingRate">A rate in seconds in which to repeatedly ask for this get command. If 0 will be taken as no repeat. If not specified, will be taken as no repeat</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpGet callback</returns>
        public int SendSnmpQuery(string ip, int timeout, int retries, string community, string[] oids, bool isTable, int pollingRate, int requestId)
        {
            // The element is built once. With a positive pollingRate this same instance is
            // re-queued later, so its message string stays fixed across repeats.
            SnmpProxy.QueueElement element = new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpGetRequest(ip, timeout, retries, community, oids, isTable, requestId));
            bool isSent = false;
            // Below zero, the plain AddMessage is used. Zero goes through the scheduling overload,
            // which schedules only when the rate is above zero, so it also runs once. A rate of 30
            // queues the query now and again roughly every 30 seconds.
            if (pollingRate >= 0)
            {            
                isSent = snmpClient.AddMessage(element, pollingRate);
            }
            else
                isSent = snmpClient.AddMessage(element);

            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        /// <summary>
        /// Sends a command in the SNMP protocol. Currently only the Snmp Set command is supported.
        /// The result of the command will be given to the callback of commands, OnSnmpCommand
        /// </summary>
        /// <param name="ip">The IP address in question</param>
        /// <param name="community">The snmp community</param>
        /// <param name="timeout">The amount of time in millis to wait for an icmp response</param>
        /// <param name="retries">The number of times to retry an item in the range</param>
        /// <param name="snmpVarBind">The oids to send as command</param>
        /// <param name="requestId">The request id that will be returned with the discovery result</param>
        /// <returns>The return value is the of the messageQueue handler success or failure ONLY. The result is sent to the IApiListener.OnSnmpCommand callback</returns>
        public int SendSnmpCommand(string ip, string community, int timeout, int retries, SnmpVarBind[] snmpVarBind, int requestId)
        {
            // The Set result reaches the listener's OnSnmpCommand. The return value here covers
            // only queuing and the connection state.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpSetRequest(ip, community, timeout, retries, snmpVarBind, requestId)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        #endregion

        #region Agent Methods

        /// <summary>
        /// This method opens an SNMP agent to receieve SNMP gets. This will not work for multiple calls to this method - who ever calls it again
        /// will overwrite the values of the former call unless the stop method has been called
        /// </summary>
        /// <param name="ipAddress">The address to open on</param>
        /// <param name="port">The port to open on</param>
        /// <param name="readCommunity">The read community</param>
        /// <param name="writeCommunity">The write communcity</param>
        /// <param name="varbinds">VarBinds that will be replied when someone gets any of the VarBinds</param>
        public int OpenSnmpAgent(string ipAddress, int port, string readCommunity, string writeCommunity,
                                        SnmpVarBind[] varbinds)
        {
            // The agent request is queued like any other message. Repeated calls each queue a new
            // agent request.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpAgent(ipAddress, port, readCommunity, writeCommunity, varbinds)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }
        #endregion

        /// <summary>
        /// These numbers are the public return codes: 0 success, 1 failure or rejected by a full
        /// queue, 255 no connection.
        /// </summary>
        private enum ReturnValues
        {
            SUCCESS = 0,
            FAIL = 1,
            TIMEOUT = 255
        }
    }
}
