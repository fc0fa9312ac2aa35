/*
 * Defines a consumer of a string response paired with the queue element it answers.
 */
namespace SnmpProxy
{
    interface ResponseProcessor
    {
        void ProcessResponse(string response, QueueElement element);
    }
}
