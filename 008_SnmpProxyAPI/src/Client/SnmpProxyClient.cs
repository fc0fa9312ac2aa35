using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using SnmpProxyAPI;

namespace SnmpProxy
{
    /// <summary>
    /// This class is responsible for maitaining the message queue and for handling the communication with the SNMP CLient (C++).
    /// It uses the CommClient to comminicate with the C++ App through TCP sockets
    /// It uses the RequestBuilder to build requests from the messages to the C++ SNMP Client
    /// It uses the ResponseProcessor to process the data which was sent back from the C++ SNMP Client
    /// </summary>
    internal class SnmpProxyClient
    {
        /// <summary>
        /// Default maximum queue size
        /// </summary>
        public const int DEFAULT_MAX_MESSAGE_QUEUE_SIZE = 100;

        /// <summary>
        /// The message queue
        /// </summary>
        private Queue<QueueElement> messageQueue;

        /// <summary>
        /// The thread which handles the queue
        /// </summary>
        private Thread messageQueueHandler = null;
        
        /// <summary>
        /// Used to build request for the SNMP Traps Server
        /// </summary>
        private RequestHandler requestBuilderImpl = null;

        /// <summary>
        /// Sets the Request builder implementation
        /// </summary>
        public RequestHandler RequestBuilderImpl
        { set { this.requestBuilderImpl = value; } }

        /// <summary>
        /// Used to parse the response
        /// </summary>
        private ResponseProcessor responseProcessorImpl = null;

        /// <summary>
        /// Sets the Response processor implementation
        /// </summary>
        public ResponseProcessor ResponseProcessorImpl
        { set { this.responseProcessorImpl = value; } }

        /// <summary>
        /// Communication with the SNMP Traps Server
        /// </summary>
        private CommClient commClientImpl = null;

        /// <summary>
        /// Sets the CommClient implementation
        /// </summary>
        public CommClient CommClientImpl
        { set { this.commClientImpl = value; } }

        /// <summary>
        /// The maximum size of the message queue
        /// </summary>
        private int maxQueueSize;

        /// <summary>
        /// Sets/Gets the maxiumum size of the message queue
        /// </summary>
        public int MaxQueueSize
        {
            get { return this.maxQueueSize; }
            set { this.maxQueueSize = value; }
        }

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
        /// The thread which polls the snmp traps
        /// </summary>
        private Thread trapsPoller = null;
        /// <summary>
        /// The thread which polls the snmp agent
        /// </summary>
        private Thread agentPoller = null;
        /// <summary>
        /// The thread which polls the scheduled messages
        /// </summary>
        private Thread snmpPoller = null;
        /// <summary>
        /// A hashtable of the scheduled messages, <QueueElement, DateTime>
        /// </summary>
        private Hashtable scheduledMessageTable;
        /// <summary>
        /// A hashtable which holds the polling rate for all messages
        /// </summary>
        private Hashtable messagesPollingRateTable;

        /// <summary>
        /// Returns the size of the request queue
        /// </summary>
        public int QueueSize
        { get { return this.messageQueue.Count; } }

        /// <summary>
        /// No thread starts here; Start must be called before anything queued is sent. Both
        /// scheduling tables start empty.
        /// </summary>
        public SnmpProxyClient(CommClient commClient, RequestHandler requestHandler, ResponseProcessor processor, int maxQueueSize)
        {
            this.CommClientImpl = commClient;
            this.RequestBuilderImpl = requestHandler;
            this.ResponseProcessorImpl = processor;
            this.MaxQueueSize = maxQueueSize;
            this.messageQueue = new Queue<QueueElement>();
            this.scheduledMessageTable = new Hashtable();
            this.messagesPollingRateTable = new Hashtable();
        }
        /// <summary>
        /// The queue handler. Gets a message from the queue and sends it to the client.
        /// Waits if no message was found. After a message something, is sent the handler waits for the response.
        /// </summary>
        private void HandleQueue()
        {
            // Runs for the life of its thread. It handles one message at a time, in order:
            // dequeue, build, connect, send, then process. Each response is therefore processed
            // with the message that produced it.
            while (true)
            {
                // The polling interval reuses DEFAULT_MAX_MESSAGE_QUEUE_SIZE, so an idle queue is
                // checked every 100 ms.
                while(messageQueue.Count == 0)
                    Thread.Sleep(DEFAULT_MAX_MESSAGE_QUEUE_SIZE);

                try
                {
                    Console.WriteLine("messageQueue size: " + messageQueue.Count);
                    Console.WriteLine("Reading the next message in queue");
                    QueueElement currentMessage;
                    lock (messageQueue) { currentMessage = messageQueue.Dequeue(); }

                    Console.WriteLine("Building request from message...");
                    string request = requestBuilderImpl.HandleRequest(currentMessage);

                    // Blocks this thread until the connection returns, retrying every
                    // TimeToWaitToReconnect ms (default 1000). Meanwhile the dequeued message is
                    // held here and later messages wait.
                    while(!commClientImpl.IsConnected())
                    {
                        Console.WriteLine("CommClient is not connected to server. Will try now...");
                        if(!commClientImpl.Connect())
                        {
                            Console.WriteLine("Connection to server failed will try again in " + TimeToWaitToReconnect + " millis");
                            Thread.Sleep(TimeToWaitToReconnect);
                        }
                    }
                    Console.WriteLine("Sending request and waiting for response...");
                    // Send returns the reply, so the next message is not sent until this one is
                    // answered.
                    string response = commClientImpl.Send(request);

                    Console.WriteLine("Processing response...");
                    responseProcessorImpl.ProcessResponse(response, currentMessage);
                }
                catch (Exception e)
                {
                    // An exception drops only the current message. The loop continues with the
                    // next one.
                    Console.WriteLine("Error occurred in messageQueueThread: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Adds an element to the message queue
        /// </summary>
        public bool AddMessage(QueueElement element)
        {
            // The check is Count greater than the cap, so with a cap of 100 the 101st message is
            // still accepted and the 102nd is rejected.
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
        /// Adds an element to the message queue and schedules it to be resent in a certain polling rate
        /// </summary>
        /// <param name="element">The message to be added</param>  
        /// <param name="pollingRate">Polling rate in seconds</param>   
        public bool AddMessage(QueueElement element, int pollingRate)
        {
            // The element is queued once right away. It is scheduled whether or not that first
            // enqueue succeeded.
            bool result = this.AddMessage(element);
            if (pollingRate > 0)
            {
                lock (scheduledMessageTable)
                {
                    // Hashtable.Add throws on a key already present, so one QueueElement instance
                    // can be scheduled only once. Both tables must stay keyed by the same
                    // instances.
                    messagesPollingRateTable.Add(element, pollingRate);
                    scheduledMessageTable.Add(element, System.DateTime.Now.Add(new TimeSpan(0,0,pollingRate)));
                }
            }
            return result;
        }
        /// <summary>
        /// Polls the scheduled message table. Every second it re-queues the messages whose scheduled time has passed
        /// </summary>
        private void Poll()
        {
            while (true)
            {
                ArrayList messageList;
                // The keys are copied under the lock so the loop can walk them while other threads
                // add schedules.
                lock (scheduledMessageTable) { messageList = new ArrayList(this.scheduledMessageTable.Keys); }
                for (int i = 0; i < messageList.Count; i++)
                {
                    QueueElement message = (QueueElement)messageList[i];
                    DateTime targetTime = (DateTime)scheduledMessageTable[messageList[i]];
                    int compareRes = DateTime.Now.CompareTo(targetTime);
                    // A due message is re-queued only if no queued message has the same text, so a
                    // backed-up queue never holds two copies of one poll.
                    if (compareRes >= 0 && !MessageQueueContainsMessage(message.MessageString))
                    {
                        this.AddMessage(message);
                        // The next due time counts from now, not from the previous due time. With
                        // the 1 s sleep, a 10 s rate repeats about every 10 to 11 s. A rejected
                        // enqueue still moves the due time forward, so that cycle is skipped.
                        lock (scheduledMessageTable) { this.scheduledMessageTable[message] = System.DateTime.Now.AddSeconds((int)messagesPollingRateTable[message]); }
                    }
                }

                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Starts to handle the requests queue
        /// </summary>
        public void Start()
        {
            // start the queue handler 
            this.messageQueueHandler = new Thread(new ThreadStart(this.HandleQueue));
            // Threads created this way are foreground threads by default in .NET, so they keep the
            // process alive until Stop aborts them.
            this.messageQueueHandler.Start();

            /// Start traps queue polling threads
            trapsPoller = new Thread(new ThreadStart(this.PollTraps));
            trapsPoller.Start();

            /// Start scheduled messages polling threads
            this.snmpPoller = new System.Threading.Thread(new ThreadStart(this.Poll));
            this.snmpPoller.Start();

            /// Start agent change polling threads
            this.agentPoller = new System.Threading.Thread(new ThreadStart(this.PollAgent));
            this.agentPoller.Start();
        }
        /// <summary>
        /// Stops the object. Typically used when program exists
        /// </summary>
        public void Stop()
        {
            // Stop needs Start to have run, since all four thread fields are null before then. The
            // connection is dropped only after the threads are told to end.
            this.messageQueueHandler.Abort();
            this.trapsPoller.Abort();
            this.snmpPoller.Abort();
            this.agentPoller.Abort();
            this.commClientImpl.Disconnect();
        }

        /// <summary>
        /// Returns true if the Communication client is up and running, false otherwise
        /// </summary>
        public bool IsConnected()
        {
            return (this.commClientImpl != null && this.commClientImpl.IsConnected());
        }
        /// <summary>
        /// Attempts to connect to the send if not connected
        /// </summary>
        public bool Connect()
        {
            return this.commClientImpl.Connect();
        }

        /// <summary>
        /// Timered method for polling the traps queue. adds a get traps message to the message queue at configured intervals.
        /// </summary>
        private void PollTraps()
        {
            // Once a second a GET_TRAPS request is queued unless one is already waiting, so this
            // poller keeps at most one in the queue.
            while (true)
            {
                try
                {
                    if (!this.MessageQueueContainsPollTrapMessage())
                        this.AddMessage(new QueueElement(MessageBuilder.BuildGetTrapsRequest()));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error occured in PollTraps() loop: " + e.Message);
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Determines if the messgae queue contains a poll traps request
        /// </summary>
        private bool MessageQueueContainsPollTrapMessage()
        {
            bool found = false;
            foreach (QueueElement el in this.messageQueue)
            {
                // A message counts as a traps request when the enum name text appears past the
                // first character of its string.
                if (el.MessageString.IndexOf(MessageConstants.MessageType.GET_TRAPS.ToString()) > 0)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Determines if the request queue contains the message sent in the argument
        /// </summary>
        private bool MessageQueueContainsMessage(String messageString)
        {
            bool found = false;
            lock (messageQueue)
            {
                foreach (QueueElement el in this.messageQueue)
                {
                    if (el.MessageString.Equals(messageString))
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Timered method for polling the snmp agent change queue. adds a agent change message to the message queue at configured intervals.
        /// </summary>
        private void PollAgent()
        {
            // Works like PollTraps for SNMP_AGENT_CHANGE: at most one waiting, checked once a
            // second.
            while (true)
            {
                try
                {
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
                // Matched as text by enum name, so renaming SNMP_AGENT_CHANGE changes which
                // messages are recognised.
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
