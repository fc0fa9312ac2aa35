/*
 * Handles a response by printing a marker line and then the raw response text to the console.
 */
using System;

namespace SnmpProxy
{
    class ExampleResponseProcessor : ResponseProcessor
    {

        public void ProcessResponse(string response, QueueElement element)
        {
            Console.WriteLine("In ResponseProcessor");
            Console.WriteLine("Response: " + response);
        }
    }
}
