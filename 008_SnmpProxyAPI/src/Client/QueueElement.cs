namespace SnmpProxy
{
    /// <summary>
    /// This class holds a message to be sent - holds only the string which is the message to be sent - but this might change in the future to hold more argumnets
    /// </summary>
    internal class QueueElement
    {
        /// <summary>
        /// String message to be sent
        /// </summary>
        private string message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The message to be sent</param>
        public QueueElement(string message)
        {
            // The instance itself is the key in SnmpProxyClient's scheduling tables, while
            // duplicate checks compare MessageString by value.
            this.message = message;
        }

        /// <summary>
        /// Gets/Sets the message string to be sent
        /// </summary>
        public string MessageString
        {
            get { return this.message; }
            set { this.message = value; }
        }
    }
}
