namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    /// <summary>
    /// A transaction opened while the main one is open: the manager only counts it.
    /// Disposing it before Commit or Cancel cancels it.
    /// </summary>
    internal class SplNestedTransaction : ISplTransaction
    {
        private readonly SplTransactionManager m_Manager;
        private bool m_Finished;

        internal SplNestedTransaction(SplTransactionManager manager)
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
