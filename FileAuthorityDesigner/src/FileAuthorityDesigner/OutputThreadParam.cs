/*
 * What an output thread shares with the lookups it queues on the thread pool: how many are still
 * running and whether the output was cancelled. Pool threads and the UI thread both use it.
 */
using System.Threading;

namespace FileAuthorityDesigner
{
    public class OutputThreadParam
    {
        public ThreadPoolParam m_ThreadPoolParam;
    }

    public class ThreadPoolParam
    {
        private int m_counter;
        private volatile bool m_isCancel;

        public void AddCounter() { Interlocked.Increment(ref m_counter); }
        public void SubtractCounter() { Interlocked.Decrement(ref m_counter); }
        public int GetCounter() { return Volatile.Read(ref m_counter); }
        public void SetIsCancel() { m_isCancel = true; }
        public bool GetIsCancel() { return m_isCancel; }
    }
}
