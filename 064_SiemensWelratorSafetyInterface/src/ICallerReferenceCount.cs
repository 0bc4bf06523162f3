using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// This interface provides mechanisms to count references by "callers" to the core object of a component.
    /// An object is uniquely identified by its persistent ID.
    /// As a reference caller use an object which has an identity among sessions (permanent CoreObject).
    /// </summary>
    public interface ICallerReferenceCount
    {
        /// <summary>
        /// Prolongs the determinating or removing of the core on any caller.
        /// </summary>
        /// <param name="caller">Object which is referencing to the core.</param>
        int IncrementRefCountFor(ObjectId caller);

        /// <summary>
        /// Decrements the amount of references on a caller.
        /// </summary>
        /// <param name="caller">Object which is referencing to the core.</param>
        int DecrementRefCountFor(ObjectId caller);

        /// <summary>
        /// Returns the number of references on a caller.
        /// </summary>
        /// <param name="caller">Object which is referencing to the core.</param>
        /// <returns>the number of references on a caller</returns>
        int GetReferenceCountFor(ObjectId caller);

        /// <summary>
        /// Returns true if the caller is allowed to decrement the ref count.
        /// </summary>
        /// <param name="caller">Object which is referencing to the core.</param>
        bool CanRemoveMarkFor(ObjectId caller);
    }
}
