using System;
using System.Linq;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Represents a transaction for accessing and modifying the CEM elements within <see cref="Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements.IModelRoot"/>.<backslash/>
    /// "Commits" the changes if <see cref="ICemModelTransaction.Commit"/> is called, otherwise "rolls back" the changes.
    /// </summary>
    /// <comparison>
    /// This transaction can be compared to a <see cref="Siemens.Welrator.Lang.KnowHow.DOLInternal.Context.EditContext"/>.
    /// </comparison>
    public interface ICemModelTransaction : IDisposable
    {
        /// <summary>
        /// Commits the changes in the transaction/model.
        /// </summary>
        void Commit();
    }

    /// <summary>
    /// Creates new transactions and allows to execute an action in a new transaction/model.<backslash/>
    /// The first transaction started operates on the "main" model for a program. Following transactions operate on a copy (sub-model) of the main model.
    /// </summary>
    public interface ICemModelTransactionManager
    {
        /// <summary>
        /// Creates a new transaction. Must either be "Committed" or "Disposed".<backslash/>
        /// The first transaction started operates on the "main" model for a program. Following transactions operate on a copy (sub-model) of the main model.
        /// </summary>
        /// <returns>A newly created transaction.</returns>
        ICemModelTransaction OpenTransaction();
        /// <summary>
        /// Executes an action in a newly created transaction. The transaction is "committed" on normal return, otherwise "rolled back" on exception.<backslash/>
        /// The first transaction started operates on the "main" model for a program. Following transactions operate on a copy (sub-model) of the main model.
        /// </summary>
        /// <param name="action">The action to execute in the new transaction.</param>
        void DoInModelTransaction(Action action);
        /// <summary>
        /// Executes an action (and provides a return value) in a newly created transaction. The transaction is "committed" on normal return, otherwise "rolled back" on exception.<backslash/>
        /// The first transaction started operates on the "main" model for a program. Following transactions operate on a copy (sub-model) of the main model.
        /// </summary>
        /// <typeparam name="T">The type of the return vlaue from the executed action.</typeparam>
        /// <param name="action">The action to execute in the new transaction.</param>
        /// <returns>The result/return value from the executed action.</returns>
        T DoInModelTransaction<T>(Func<T> action);
        /// <summary>
        /// Indicated whether there is currently (at least) one transaction open.
        /// </summary>
        bool HasOpenTransactions { get; }
    }
}
