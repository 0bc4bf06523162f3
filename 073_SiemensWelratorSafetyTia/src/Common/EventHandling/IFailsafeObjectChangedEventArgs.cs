using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    /// <summary>
    /// Base contract for change notifications; the object that caused the change can be swapped
    /// through ExchangeCausingObject.
    /// </summary>
    public interface IFailsafeObjectChangedEventArgs : IFailsafeObjectChangedHandable, IFailsafeObjectChangeObjectExchange
    {
        IChangedObject CausingObject { get; }
        /// <summary>
        /// Settable, so a classifier can mark the change as failsafe after the arguments are
        /// created.
        /// </summary>
        bool IsFailsafeClassified { get; set; }
        NotificationChangeType ChangedObjectType { get; }
    }

    /// <summary>
    /// Invalid and NotDeterminable come before the real change kinds, so
    /// default(NotificationChangeType) is Invalid.
    /// </summary>
    public enum NotificationChangeType
    {
        Invalid,
        NotDeterminable,
        Create,
        Change,
        Delete,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Add = 5,
        Changed = 6,
        Created = 7,
        Deleted = 8,
        NoOperation = 9,
        Remove = 10,
        Undefined = 11,
        Update = 12,
    }
}
