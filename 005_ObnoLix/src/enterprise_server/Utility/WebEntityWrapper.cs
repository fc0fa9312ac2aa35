using System;
using System.Runtime.Serialization;
using CommonServersLib;

namespace ObnoLix
{
    /// <summary>
    /// Provides WebEntityContext 
    /// </summary>
    public class WebEntityWrapper : IDisposable
    {
        /// <summary>
        /// A ThreadStatic initializer runs only on the first thread that touches the type. On every
        /// other thread this starts as null, and the constructor creates the context there.
        /// </summary>
        [ThreadStatic]
        private static WebEntities m_entityContext = new WebEntities(ConfigurationManager.Instance.LoadConfiguration());

        /// <summary>
        /// Counts the live wrappers on this thread. Nested usings on one thread share one context,
        /// and the last Dispose releases it.
        /// </summary>
        [ThreadStatic]
        private static int m_instanceCounter = 0;

        private static object m_Locker = new object();


        /// <summary>
        /// If the context cannot be created, the exception is logged and swallowed, and Context may
        /// then return null.
        /// </summary>
        public WebEntityWrapper()
        {
            if (m_Locker == null)
                m_Locker = new object();

            try
            {
                lock (m_Locker)
                {
                    if (m_entityContext == null)
                    {
                        // An empty connection string means configuration has not been loaded yet
                        // on this process.
                        if (ConfigurationManager.Instance.EntityConnectionString == "")
                            ConfigurationManager.Instance.LoadConfiguration();

                        m_entityContext = new WebEntities(ConfigurationManager.Instance.EntityConnectionString);
                        m_instanceCounter = 0;
                    }
                    m_instanceCounter++;
                }
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
            }
        }

        public void Dispose()
        {
            lock (m_Locker)
            {
                m_instanceCounter--;
                // The context is disposed only when the count returns to zero, so an inner
                // wrapper's Dispose leaves the outer one's context open.
                if (m_instanceCounter == 0)
                {
                    if (m_entityContext != null)
                    {
                        m_entityContext.Dispose();
                        m_entityContext = null;
                    }
                }
            }
        }

        public WebEntities Context
        {
            get
            {
                return m_entityContext;
            }
        }
    }

    /// <summary>
    /// This class describes how to monitor service objects
    /// </summary>
    [DataContract]
    public class MonitoredObject
    {
        [DataMember]
        public string EntityTypeName;
        [DataMember]
        public int ID;
        [DataMember]
        public DateTime TimeStamp;

        /// <summary>
        /// Type of entities to observe
        /// </summary>
        [DataMember]
        public MonitoringType ObjectsToMonitor;
       
        /// <summary>
        /// Defines if preload a list of changes for selected entity right after a request processing
        /// </summary>
        [DataMember]
        public bool PreloadChanges;

        /// <summary>
        /// An id allocated by client side to map elements of the lists
        /// </summary>
        public int TempId;
    }
}
