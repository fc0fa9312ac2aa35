/*
 * Takes a reader or writer lock in the constructor and releases it in Dispose, so the lock lasts
 * for the span of a using block. All waits are infinite, and the holding thread must be the one
 * that disposes.
 */
using System;
using System.Threading;

namespace ObnoLix
{
    /// <summary>
    /// Holds a reader or writer lock of a ReaderWriterLock for the scope of a using block.
    /// </summary>
    public class Locker : IDisposable
    {
        private ReaderWriterLock m_lock;
        private LockerType m_type;
        private LockCookie m_cookie;
        private bool m_upgraded;

        public Locker(ReaderWriterLock rwLock, LockerType type)
        {
            m_lock = rwLock;
            m_type = type;
            if (type == LockerType.Read)
            {
                m_lock.AcquireReaderLock(Timeout.Infinite);
            }
            else if (m_lock.IsReaderLockHeld)
            {
                m_cookie = m_lock.UpgradeToWriterLock(Timeout.Infinite);
                m_upgraded = true;
            }
            else
            {
                m_lock.AcquireWriterLock(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            if (m_type == LockerType.Read)
            {
                m_lock.ReleaseReaderLock();
            }
            else if (m_upgraded)
            {
                // Downgrading gives back the reader lock the thread held before. That reader lock
                // still belongs to its original holder to release.
                m_lock.DowngradeFromWriterLock(ref m_cookie);
            }
            else
            {
                m_lock.ReleaseWriterLock();
            }
        }
    }
}
