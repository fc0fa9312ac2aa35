/*
 * Sends text requests to a server over TCP and reads back each reply. The constructor only stores
 * the address and port. Connect opens the socket, and Send reconnects on its own whenever
 * IsConnected reports false, throwing InvalidOperationException if that attempt fails. Each
 * request is ASCII-encoded with a trailing NUL, and the reply is read in 1024-byte chunks until a
 * chunk ends in NUL or the peer closes the stream.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace SnmpProxy
{
    public class TcpCommClient : CommClient
    {
        /// <summary>
        /// NUL terminator appended to every outgoing request and looked for as the last byte of
        /// each received chunk.
        /// </summary>
        public const char END_OF_MESSAGE = '\0';

        private TcpClient socket;
        private string snmpServerAddress;
        private int snmpServerPort;

        public TcpCommClient(string proxyServerAddress, int proxyServerPort)
        {
            this.snmpServerAddress = proxyServerAddress;
            this.snmpServerPort = proxyServerPort;
        }

        /// <summary>
        /// Returns null instead of throwing when the connection fails, so Connect and Send both
        /// test the result for null.
        /// </summary>
        private TcpClient CreateAndConnectSocket(string address, int port)
        {
            Console.WriteLine("Trying to connect to " + address + ":" + port + "...");
            TcpClient tcpClient = null;

            try
            {
                tcpClient =  new TcpClient(address, port);
                Console.WriteLine("Successfully connected to " + address + ":" + port);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to connect to " + address + ":" + port);
                Console.WriteLine("Error: " + e.Message);
            }
            return tcpClient;
        }

        public bool Connect()
        {
            socket = CreateAndConnectSocket(snmpServerAddress, snmpServerPort);
            if (socket == null)
            {
                return false;
            }

            return true;
        }

        public bool Disconnect()
        {
            Console.WriteLine("Disconnecting from server...");

            if (IsConnected())
            {
                try
                {
                    socket.Close();
                    Console.WriteLine("Successfully disconnected from server");
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error occured while diconnecting from server: " + e.Message);
                    return false;
                }
            }
            else
            {
                Console.WriteLine("Socket is not connected");              
            }

            return true;
        }

        public string Send(string request)
        {
            if(!IsConnected())
            {
                socket = CreateAndConnectSocket(snmpServerAddress, snmpServerPort);
                if (socket == null)
                {
                    throw new InvalidOperationException("Unable to connect to " + snmpServerAddress + ":" + snmpServerPort);
                }
            }

            // The NUL marks the end of the request for the server, and ASCII encoding turns any
            // non-ASCII character into '?'.
            byte[] reqInBytes = Encoding.ASCII.GetBytes(request + END_OF_MESSAGE);

            socket.GetStream().Write(reqInBytes, 0, reqInBytes.Length);

            int bytes = 0;
            byte[] buff = new byte[1024];
            StringBuilder sb = new StringBuilder();

            // Read returns 0 once the peer closes the connection, which also ends the loop with
            // whatever text has been gathered so far.
            while ((bytes = socket.GetStream().Read(buff, 0, buff.Length)) > 0)
            {
                sb.Append(Encoding.ASCII.GetString(buff, 0, bytes));

                // Stops when a chunk ends with the terminator, and the terminator stays in the
                // returned string.
                if (buff[bytes-1] == END_OF_MESSAGE)
                {
                    break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// TcpClient.Connected reflects the state at the last socket operation, so this can still
        /// be true after the peer has gone away.
        /// </summary>
        public bool IsConnected()
        {
            return (socket != null) && (socket.Connected);
        }
    }
}
