/*
 * Lets work that finishes in any order write its results in the order it was started: each item
 * takes a ticket when it starts, and a completed item's write runs (through runWrite) only once
 * every earlier ticket has completed. Errors of a write go to onError.
 */
using System;
using System.Collections.Generic;

namespace FileAuthorityDesigner.Lib
{
    internal sealed class OrderedCompletion
    {
        public sealed class Ticket
        {
            internal bool Done;
            internal Action Write;
        }

        private readonly Action<Action> m_runWrite;
        private readonly Action<Exception> m_onError;
        private readonly Queue<Ticket> m_tickets = new Queue<Ticket>();
        private readonly object m_lock = new object();
        private bool m_writing;

        public OrderedCompletion(Action<Action> runWrite, Action<Exception> onError)
        {
            m_runWrite = runWrite;
            m_onError = onError;
        }

        public Ticket Begin()
        {
            Ticket ticket = new Ticket();
            lock (m_lock) { m_tickets.Enqueue(ticket); }
            return ticket;
        }

        /// <summary>
        /// Marks the ticket done with its write (null: nothing to write) and runs every write that
        /// is now due. The writes run outside the lock, one thread at a time.
        /// </summary>
        public void Complete(Ticket ticket, Action write)
        {
            lock (m_lock)
            {
                ticket.Write = write;
                ticket.Done = true;
                if (m_writing) { return; }
                m_writing = true;
            }
            while (true)
            {
                Action due;
                lock (m_lock)
                {
                    if (m_tickets.Count == 0 || !m_tickets.Peek().Done)
                    {
                        m_writing = false;
                        return;
                    }
                    due = m_tickets.Dequeue().Write;
                }
                if (due == null) { continue; }
                try
                {
                    m_runWrite(due);
                }
                catch (Exception ex)
                {
                    m_onError(ex);
                }
            }
        }
    }
}
