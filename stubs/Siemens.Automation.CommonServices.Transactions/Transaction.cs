// Stands in for the host framework's Siemens.Automation.CommonServices.Transactions class Transaction: a transaction
// on the project persistence, open from its begin until Commit.
using System;

namespace Siemens.Automation.CommonServices.Transactions
{
    public class Transaction
    {
        readonly Action m_OnEnd;

        public Transaction(Action onEnd)
        {
            m_OnEnd = onEnd;
        }

        public bool IsCommitted { get; private set; }

        /// <summary>Ends the transaction; the changes made in it stay (the context in memory has applied them already).</summary>
        public void Commit()
        {
            if (IsCommitted)
                return;
            IsCommitted = true;
            m_OnEnd?.Invoke();
        }
    }
}
