/*
 * Collects end-of-transaction callbacks for one main transaction at a time and runs them after it
 * commits. OpenTransaction returns the main transaction on the first call and counts every later
 * open as a nested one. Nested commits and cancels only decrement that count, and the main commit
 * requires it to be zero. NotifyAtEndOfTransaction queues a handler while a main transaction is
 * open and calls it at once otherwise. On commit, the queued handlers move as one batch into a
 * buffer of batches, which is drained in commit order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    internal class SplTransactionManager : DlcBase, ISplTransactionManager
    {
        private struct CallbackTuple
        {
            public readonly OnTransactionFinished Handler;
            public readonly Object Data;
            public CallbackTuple(OnTransactionFinished handler, Object data)
            {
                Handler = handler;
                Data = data;
            }
        }

        /// <summary>
        /// Set only by OpenTransaction when no main transaction exists, and cleared by the main
        /// commit or cancel. Whether it is null decides if handlers are queued or run at once.
        /// </summary>
        private ISplTransaction m_MainTransaction;
        private int m_NestedTransactionCount;
        /// <summary>
        /// Handlers queued for the open main transaction. The main commit copies them out as one
        /// batch, and the main cancel drops them without running them.
        /// </summary>
        private readonly Queue<CallbackTuple> m_Callbacks = new Queue<CallbackTuple>();
        /// <summary>
        /// Batches of committed callbacks waiting to run, oldest first.
        /// </summary>
        private readonly Queue<Queue<CallbackTuple>> m_CallbackBuffer = new Queue<Queue<CallbackTuple>>();
        /// <summary>
        /// True while the buffer is being drained, so a commit made from inside a handler only
        /// appends its batch and the running loop picks it up. Example: committing [a1, a2], where
        /// a1 commits a new transaction with [b1], runs a1, a2 and then b1.
        /// </summary>
        private Boolean m_IsNotificationPhaseActive;


        /// <summary>
        /// Also resets the nested count to zero, so nested transactions still open are no longer
        /// counted. Batches already in the buffer stay and run after a later commit.
        /// </summary>
        internal void CancelTransaction(SplTransaction transaction)
        {
            m_MainTransaction = null;
            m_Callbacks.Clear();
            m_NestedTransactionCount = 0;
        }

        internal void CancelTransaction(SplNestedTransaction nestedTransaction)
        {
            if (m_NestedTransactionCount == 0)
            {
                throw new InvalidOperationException("NestedTransaction should be committed but transaction manager does not know transaction");
            }
            m_NestedTransactionCount--;
        }

        internal void CommitTransaction(SplTransaction transaction)
        {
            if (m_NestedTransactionCount != 0)
            {
                throw new InvalidTransactionCommitOrderException("Main Transaction was committed while there were uncommitted nested transactions");
            }
            // The batch is copied before the main transaction is cleared, so handlers run with no
            // transaction open and any NotifyAtEndOfTransaction call they make runs immediately.
            var callbacksToNotify = new Queue<CallbackTuple>(m_Callbacks);
            m_MainTransaction = null;
            m_Callbacks.Clear();
            if (!m_IsNotificationPhaseActive)
            {
                BufferCallbacks(callbacksToNotify);
                // If a handler throws, the notification flag is cleared and the remaining buffered
                // batches run after the next commit.
                NotifyCallbacks();
            }
            else
            {
                // do not change callback order, even when committing while callbacks
                BufferCallbacks(callbacksToNotify);
            }
        }

        internal void CommitTransaction(SplNestedTransaction transaction)
        {
            if (m_NestedTransactionCount == 0)
            {
                throw new InvalidOperationException("NestedTransaction should be committed but transaction manager does not know transaction");
            }
            m_NestedTransactionCount--;
        }

        private void NotifyCallbacks(Queue<CallbackTuple> callbacksToNotify)
        {
            while (callbacksToNotify.Count > 0)
            {
                var tuple = callbacksToNotify.Dequeue();
                tuple.Handler(tuple.Data);
            }
        }

        private void NotifyCallbacks()
        {
            m_IsNotificationPhaseActive = true;
            try
            {
                // The count is checked on every pass, so batches buffered by handlers during the
                // loop are drained in the same call.
                while (m_CallbackBuffer.Count > 0)
                {
                    NotifyCallbacks(m_CallbackBuffer.Dequeue());
                }
            }
            finally
            {
                m_IsNotificationPhaseActive = false;
            }
        }

        private void BufferCallbacks(Queue<CallbackTuple> callbacksToNotify)
        {
            m_CallbackBuffer.Enqueue(callbacksToNotify);
        }


        public void NotifyAtEndOfTransaction(OnTransactionFinished handler, Object data)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            if (m_MainTransaction == null)
            {
                // handle legacy code paths without transaction
                handler(data);
            }
            else
            {
                var tuple = new CallbackTuple(handler, data);
                m_Callbacks.Enqueue(tuple);
            }
        }

        public Boolean IsTransactionActive()
        {
            return m_MainTransaction != null;
        }

        public ISplTransaction OpenTransaction()
        {
            if (m_MainTransaction == null)
            {
                m_MainTransaction = new SplTransaction(this);
                return m_MainTransaction;
            }
            else
            {
                m_NestedTransactionCount++;
                return new SplNestedTransaction(this);
            }
        }
    }
}
