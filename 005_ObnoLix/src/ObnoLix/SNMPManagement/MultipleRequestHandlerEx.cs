/*
 * Base for tracked requests that count finished subnet jobs and pending switch fetches against
 * totals set by callers.
 */
using System;
using System.Data.Linq;
using System.Net.NetworkInformation;
using System.Timers;
using ObnoLix.SiteLicenseService;
using CommonServersLib;

namespace ObnoLix
{
    abstract class Request
    {
        public Request()
        {
            // Ids come from one static Random shared by all requests and range from 10 to 9999999.
            // Two requests can receive the same id.
            RequestId = random.Next(10, 10000000);
        }
        private int m_requestId;
        public int RequestId
        {
            get { return m_requestId; }
            set { m_requestId = value; }
        }

        public bool IsFinished
        {
            // Count and SubnetsNum both start at 0, so a new request reads as finished until
            // SubnetsNum is set.
            get { return m_count == m_subnetsNum; }
        }

        public bool IsGetSwitchesFinished
        {
            get { return m_switchesGetCount == 0; }
        }
        /// <summary>
        /// Starting at -1 keeps IsGetSwitchesFinished false until a caller sets the count and it
        /// reaches 0.
        /// </summary>
        private int m_switchesGetCount = -1;

        public int Count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }

        public int SubnetsNum
        {
            get
            {
                return m_subnetsNum;
            }
            set
            {
                m_subnetsNum = value;
            }
        }

        public int GetSwitchesCount
        {
            get
            {
                return m_switchesGetCount;
            }
            set
            {
                m_switchesGetCount = value;
            }
        }

        private int m_count;
        private int m_subnetsNum;
        public virtual void Clear() { }

        private static Random random = new Random();
    }
}
