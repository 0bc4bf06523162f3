/*
 * Internal contract reporting whether a transaction is currently active.
 */
namespace Siemens.Welrator.Lang.Platform.DOL
{
    internal interface ITransactionTracker
    {
        bool IsTransactionActive { get; }
    }
}
