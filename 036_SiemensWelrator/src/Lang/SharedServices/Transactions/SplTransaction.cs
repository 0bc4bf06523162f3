namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    /// <summary>
    /// The main transaction: committing it runs the callbacks collected while it was open, cancelling it drops them.
    /// Disposing it before Commit or Cancel cancels it.
    /// </summary>
    internal class SplTransaction : ISplTransaction
    {
        private readonly SplTransactionManager m_Manager;
        private bool m_Finished;

        internal SplTransaction(SplTransactionManager manager)
        {
            m_Manager = manager;
        }

        public void Commit()
        {
            m_Finished = true;
            m_Manager.CommitTransaction(this);
        }

        public void Cancel()
        {
            m_Finished = true;
            m_Manager.CancelTransaction(this);
        }

        public void Dispose()
        {
            if (!m_Finished)
            {
                Cancel();
            }
        }
    }
}
