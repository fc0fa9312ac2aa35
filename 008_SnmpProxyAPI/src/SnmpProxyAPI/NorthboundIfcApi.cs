/*
 * Offers an integer-returning facade for driving a trap generator over TCP. Open builds the
 * TcpCommClient and a TrapGenClient on top of it, connects, and starts the trap client, and Close
 * stops it. Each trap call builds a request string with MessageBuilder, wraps it in a QueueElement
 * and queues it on the TrapGenClient, so Open must have run first. The ringingNow flag makes a
 * second start, or a stop with no running ringer, return FAIL without sending anything.
 */
using System;
using SnmpProxy;
using System.Net.Sockets;

namespace SnmpProxyAPI
{
    public class NorthboundIfcApi
    {
        /// <summary>
        /// Codes returned by every public method: 0 for success, 1 for failure, 255 when the
        /// connection is down.
        /// </summary>
        enum ReturnValues : int { SUCCESS = 0, FAIL = 1, TIMEOUT = 255 };

        private TcpCommClient commClient;
        private TrapGenClient trapClient;

        private RequestHandler requestHandler;

        private bool ringingNow;

        public NorthboundIfcApi()
        {
            requestHandler = new PbRequestHandler();
        }

        public int Open(string ip, int tcpPort)
        {
            try
            {

                commClient = new TcpCommClient(ip, tcpPort);
                trapClient = new TrapGenClient(commClient, requestHandler, null, 100);

                // A failed connect is reported as TIMEOUT, while an exception from construction or
                // Start is reported as FAIL.
                if (!trapClient.Connect())
                {
                    return (int)ReturnValues.TIMEOUT;
                }

                trapClient.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;

        }//Open

        public int Close()
        {
            try
            {
                if (trapClient != null)
                {
                    trapClient.Stop();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (int)ReturnValues.FAIL;
            }

            return (int)ReturnValues.SUCCESS;

        }//Close

        public int StartTrapRinger(string[] targetIps, string trapOid, SnmpVarBind[] varbinds, int tickTime)
        {

            if (ringingNow)
            {
                Console.WriteLine("The Trap Ringer is already running.");
                return (int)ReturnValues.FAIL;
            }

            String startTrapRingerRequest = MessageBuilder.BuildStartTrapRingerRequest(targetIps, trapOid, varbinds, tickTime);
            bool sent = trapClient.AddMessage(new QueueElement(startTrapRingerRequest));

            // The connection is checked after queuing, so a message can be queued while the call
            // still reports TIMEOUT and leaves ringingNow unchanged.
            if (!trapClient.IsConnected())
            {
                return (int) ReturnValues.TIMEOUT;
            }

            // ringingNow changes only when the message was queued and the client is still
            // connected.
            if (sent)
            {
                ringingNow = true;
            }

            return sent ? (int) ReturnValues.SUCCESS : (int) ReturnValues.FAIL;
        }//StartTrapRinger

        public int StopTrapRinger()
        {

            if (!ringingNow)
            {
                Console.WriteLine("The Trap Ringer is not running now.");
                return (int)ReturnValues.FAIL;
            }

            string stopTrapRingerRequest = MessageBuilder.BuildStopTrapRingerRequest();
            bool sent = trapClient.AddMessage(new QueueElement(stopTrapRingerRequest));

            if (!trapClient.IsConnected())
            {
                return (int)ReturnValues.TIMEOUT;
            }

            if (sent)
            {
                ringingNow = false;
            }

            return sent ? (int)ReturnValues.SUCCESS : (int)ReturnValues.FAIL;

        }//StopTrapRinger

        /// <summary>
        /// Unlike the ringer calls, a single trap neither reads nor changes ringingNow.
        /// </summary>
        public int SendSnmpTrap(string[] targetIps, string trapOid, SnmpVarBind[] varbinds)
        {
            String sendSnmpTrapRequest = MessageBuilder.BuildSendSnmpTrapRequest(targetIps, trapOid, varbinds);
            bool sent = trapClient.AddMessage(new QueueElement(sendSnmpTrapRequest));

            if (!trapClient.IsConnected())
            {
                return (int)ReturnValues.TIMEOUT;
            }

            return sent ? (int)ReturnValues.SUCCESS : (int)ReturnValues.FAIL;

        }//SendSnmpTrap

    }

}
