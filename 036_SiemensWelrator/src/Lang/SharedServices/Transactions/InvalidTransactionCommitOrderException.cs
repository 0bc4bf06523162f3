using System;

namespace Siemens.Welrator.Lang.SharedServices.Transactions
{
    /// <summary>
    /// Thrown when a main transaction is committed while nested transactions of it are still open.
    /// </summary>
    [Serializable]
    public class InvalidTransactionCommitOrderException : InvalidOperationException
    {
        public InvalidTransactionCommitOrderException(string message) : base(message)
        {
        }
    }
}
