namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    /// <summary>
    /// data is the object that was passed to NotifyAtEndOfTransaction.
    /// </summary>
    public delegate void OnTransactionFinished(object data);

    /// <summary>
    /// Interface for a service that manages transactions in a given target
    /// </summary>
    public interface ISplTransactionManager
    {
        /// <summary>
        /// Opens a new transaction in target.
        /// </summary>
        ISplTransaction OpenTransaction();

        /// <summary>
        /// Notifies a handler, when the transaction is finished.
        /// </summary>
        /// <param name="handler">The handler, which will be called after the transaction is finished</param>
        /// <param name="data"> user argument, which will be given to the handler as a parameter. </param>
        void NotifyAtEndOfTransaction(OnTransactionFinished handler, object data = null);

        /// <summary>
        /// Check whether currently a transaction is active in AP.
        /// </summary>
        bool IsTransactionActive();
    }
}
