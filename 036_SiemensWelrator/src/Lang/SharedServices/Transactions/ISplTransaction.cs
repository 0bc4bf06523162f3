using System;

namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    /// <summary>
    /// Call either Commit or Cancel before Dispose.
    /// </summary>
    public interface ISplTransaction : IDisposable
    {
        /// <summary>
        /// Commits the transaction, so that all changes are stored and no undo will be performed.
        /// </summary>
        void Commit();

        /// <summary>
        /// Cancels the transaction, so that all changes are discarded and a undo will be done. 
        /// </summary>
        void Cancel();
    }
}
