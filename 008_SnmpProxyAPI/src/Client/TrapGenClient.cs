using System;
using System.Collections.Generic;
using System.Threading;

using SnmpProxyAPI;

namespace SnmpProxy
{
    /// <summary>
    /// This class is resposible for all communication with the C++ Side of the SNMP DLL.
    /// It has a queue  of request messages and a single thread which handles the queued messages and processes them 
    /// </summary>
    internal class TrapGenClient
    {
        /// <summary>
        /// Default max queue size
        /// </summary>
        public const int DEFAULT_MAX_MESSAGE_QUEUE_SIZE = 100;

        /// <summary>
        /// Holds the CommClient Instance
        /// </summary>
        private CommClient commClientImpl = null;

        /// <summary>
        /// The request message queue's max size
        /// </summary>
        private int maxQueueSize;

        /// <summary>
        /// The messages which need to be sent
        /// </summary>
        private Queue<QueueElement> messageQueue;

        /// <summary>
        /// The Message handler which handles the messages
        /// </summary>
        private Thread messageQueueHandler;

        /// <summary>
        /// The thread which polls the snmp agent
        /// </summary>
        private Thread agentPoller = null;

        /// <summary>
        /// Instance of the request builder
        /// </summary>
        private RequestHandler requestBuilderImpl = null;

        /// <summary>
        /// The instance of the response processor
        /// </summary>
        private ResponseProcessor responseProcessorImpl = null;

        /// <summary>
        /// Sets the communication client implementation
        /// </summary>
        public CommClient CommClientImpl
        { set { this.commClientImpl = value; } }

        /// <summary>
        /// Attempts to set and get the Queue size
        /// </summary>
        public int MaxQueueSize
        {
            get { return this.maxQueueSize; }
            set { this.maxQueueSize = value; }
        }

        /// <summary>
        /// Sets the Request builder implementation
        /// </summary>
        public RequestHandler RequestBuilderImpl
        { set { this.requestBuilderImpl = value; } }

        /// <summary>
        /// Sets the Response processor implementation
        /// </summary>
        public ResponseProcessor ResponseProcessorImpl
        { set { this.responseProcessorImpl = value; } }

        /// <summary>
        /// milliseconds to wait to reconnect
        /// </summary>
        private int timeToWaitToReconnect = 1000;

        /// <summary>
        /// time to wait to reconnect
        /// </summary>
        public int TimeToWaitToReconnect
        {
            get { return this.timeToWaitToReconnect; }
            set { this.timeToWaitToReconnect = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commClient">CommClient to be used</param>
        /// <param name="requestHandler">RequestHandler to be used</param>
        /// <param name="processor">ResponseHandler to be used</param>
        /// <param name="maxQueueSize">Max Queue Size for the request queue</param>
        public TrapGenClient(CommClient commClient, RequestHandler requestHandler, ResponseProcessor processor, int maxQueueSize)
        {
            // Unlike SnmpProxyClient, this client has no traps poller and no scheduled-message
            // table. After Start, only the queue handler and the agent-change poller run.
            this.CommClientImpl = commClient;
            this.RequestBuilderImpl = requestHandler;
            this.ResponseProcessorImpl = processor;
            this.MaxQueueSize = maxQueueSize;
            this.messageQueue = new Queue<QueueElement>();
        }

        /// <summary>
        /// Connects / Reconnects to communication server
        /// </summary>
        public bool Connect()
        {
            return this.commClientImpl.Connect();
        }
        /// <summary>
        /// Returns true if communication is connected and running
        /// </summary>
        public bool IsConnected()
        {
            return (this.commClientImpl != null && this.commClientImpl.IsConnected());
        }

        /// <summary>
        /// Starts to handle the requests queue
        /// </summary>
        public void Start()
        {
            // start the queue handler 
            this.messageQueueHandler = new Thread(new ThreadStart(this.HandleQueue));
            // Both threads are foreground threads, so they keep the process alive until Stop
            // aborts them.
            this.messageQueueHandler.Start();

            /// Start agent change polling threads
            this.agentPoller = new System.Threading.Thread(new ThreadStart(this.PollAgent));
            this.agentPoller.Start();
        }
        /// <summary>
        /// Stops the object. Typically used when program exists
        /// </summary>
        public void Stop()
        {
            // Requires Start to have run, as both thread fields are null before it.
            this.messageQueueHandler.Abort();
            this.agentPoller.Abort();
            this.commClientImpl.Disconnect();
        }

        /// <summary>
        /// Adds an element to the queue.
        /// </summary>
        /// <param name="element">element to be added</param>
        /// <returns>True if enqueueing successfull. False otherwise</returns>
        public bool AddMessage(QueueElement element)
        {
            // Rejects only when Count exceeds the cap, so a cap of 100 still admits a 101st
            // message.
            if (this.messageQueue.Count > this.MaxQueueSize)
            {
                Console.WriteLine("Queue is full. Element is rejected.");
                return false;
            }
            lock (messageQueue) { messageQueue.Enqueue(element); }
            Console.WriteLine("New message added to queue");

            return true;
        }
        /// <summary>
        /// The queue handler. Gets a message from the queue and sends it to the client.
        /// Waits if no message was found. After a message something, is sent the handler waits for the response.
        /// </summary>
        private void HandleQueue()
        {
            while (true)
            {
                // The idle check interval is DEFAULT_MAX_MESSAGE_QUEUE_SIZE, which is 100 ms.
                while (messageQueue.Count == 0)
                    Thread.Sleep(DEFAULT_MAX_MESSAGE_QUEUE_SIZE);

                Console.WriteLine("messageQueue size: " + messageQueue.Count);
                try
                {
                    Console.WriteLine("Reading the next message in queue");
                    QueueElement currentMessage;
                    lock (messageQueue) { currentMessage = messageQueue.Dequeue(); }

                    Console.WriteLine("Building request from message...");
                    string request = requestBuilderImpl.HandleRequest(currentMessage);

                    // Holds the dequeued message and retries every TimeToWaitToReconnect ms until
                    // connected, so nothing behind it is sent meanwhile.
                    while (!commClientImpl.IsConnected())
                    {
                        Console.WriteLine("CommClient is not connected to server. Will try now...");
                        if (!commClientImpl.Connect())
                        {
                            Console.WriteLine("Connection to server failed will try again in " + TimeToWaitToReconnect + " millis");
                            Thread.Sleep(TimeToWaitToReconnect);
                        }
                    }
                    Console.WriteLine("Sending request and waiting for response...");
                    string response = commClientImpl.Send(request);

                    // With no response processor, replies are still read, which keeps requests and
                    // replies in step, and then discarded.
                    if (responseProcessorImpl != null)
                    {
                        Console.WriteLine("Processing response...");
                        responseProcessorImpl.ProcessResponse(response, currentMessage);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error occurred in messageQueueThread: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Timered method for polling the snmp agent change queue. adds a agent change message to the message queue at configured intervals.
        /// </summary>
        private void PollAgent()
        {
            while (true)
            {
                try
                {
                    // Queues at most one agent-change request at a time, checked once a second.
                    if (!this.MessageQueueContainsPollAgentMessage())
                        this.AddMessage(new QueueElement(MessageBuilder.BuildSnmpAgentChange()));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error occured in PollAgent() loop: " + e.Message);
                }
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Determines if the request queue contains a agent change poll request
        /// </summary>
        /// <returns>true if yes, false otherwise</returns>
        private bool MessageQueueContainsPollAgentMessage()
        {
            bool found = false;
            foreach (QueueElement el in this.messageQueue)
            {
                // Recognised by the SNMP_AGENT_CHANGE name text appearing past the first character
                // of the message string.
                if (el.MessageString.IndexOf(MessageConstants.MessageType.SNMP_AGENT_CHANGE.ToString()) > 0)
                {
                    found = true;
                    break;
                }
            }
            return found;

        }
    }
}
