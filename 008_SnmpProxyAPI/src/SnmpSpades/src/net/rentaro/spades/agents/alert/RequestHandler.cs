/*
 * Defines a handler that turns one queued element into a string result.
 */
namespace SnmpProxy
{
    interface RequestHandler
    {
        string HandleRequest(QueueElement element);
    }
}
