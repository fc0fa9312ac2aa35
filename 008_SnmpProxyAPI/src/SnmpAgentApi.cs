/*
 * Exposes only the agent part of the API: Open builds a TCP client and a TrapGenClient that shares
 * this object's request handler and response processor, connects, then starts its worker threads;
 * OpenSnmpAgent queues an agent request and Close stops the threads and disconnects. Results reach
 * the listener through the response processor, not through these return values.
 */
namespace SnmpProxyAPI
{
    public class SnmpAgentApi
    {
        // ***** Private Fields ******
        private SnmpApiListener apiListener;
        private SnmpProxy.TcpCommClient commClient = null;
        private SnmpProxy.TrapGenClient snmpClient = null;
        private SnmpProxy.RequestHandler requestHandler;
        private SnmpProxy.ResponseProcessor processor;

        public SnmpAgentApi(SnmpApiListener apiListener) 
        {	
	        this.apiListener = apiListener;
            this.requestHandler = new PbRequestHandler();
            this.processor = new PbResponseProcessor(this.apiListener);
        }

        /// <summary>
        /// Unlike SnmpApi.Open, no earlier client is stopped here; a repeat call only replaces the
        /// fields.
        /// </summary>
        public int Open(string ip, int tcpPort)
        {
            try
            {
                commClient = new SnmpProxy.TcpCommClient(ip, tcpPort);
                snmpClient = new SnmpProxy.TrapGenClient(commClient, requestHandler, processor, 100);
                
                // A failed first connect returns TIMEOUT (255) without starting the threads; an
                // exception while building or connecting returns FAIL (1).
                if (snmpClient.Connect() == false)
                    return (int)ReturnValues.TIMEOUT;

                snmpClient.Start();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;
        }
        public int Close()
        {
            try
            {
                if (snmpClient != null)
                    snmpClient.Stop();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;
        }

        public int OpenSnmpAgent(string ipAddress, int port, string readCommunity, string writeCommunity,
                                        SnmpVarBind[] varbinds)
        {
            // Open must have run first, since snmpClient stays null until then. The message is
            // queued before the connection check, so a TIMEOUT result can come back for a request
            // that is already queued.
            bool isSent = snmpClient.AddMessage(new SnmpProxy.QueueElement(MessageBuilder.BuildSnmpAgent(ipAddress, port, readCommunity, writeCommunity, varbinds)));
            if (snmpClient.IsConnected() == false)
                return (int)ReturnValues.TIMEOUT;

            if (!isSent)
                return (int)ReturnValues.FAIL;

            return (int)ReturnValues.SUCCESS;
        }

        private enum ReturnValues
        {
            SUCCESS = 0,
            FAIL = 1,
            TIMEOUT = 255
        }
    }
}
