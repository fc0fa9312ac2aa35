/*
 * Defines a client that connects, disconnects, reports its connection state and sends string
 * requests that return strings.
 */
using System;
namespace SnmpProxy
{
    interface CommClient
    {
        string Send(String request);
        bool IsConnected();
        bool Connect();
        bool Disconnect();
    }
}
