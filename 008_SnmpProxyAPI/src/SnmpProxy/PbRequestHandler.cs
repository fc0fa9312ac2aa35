/*
 * Turns a queued element into its outgoing request by returning the element's MessageString
 * unchanged.
 */
using System;

namespace SnmpProxyAPI
{
    class PbRequestHandler : SnmpProxy.RequestHandler
    {

        public String HandleRequest(SnmpProxy.QueueElement element)
        {
            return element.MessageString;
        }
    }
}
