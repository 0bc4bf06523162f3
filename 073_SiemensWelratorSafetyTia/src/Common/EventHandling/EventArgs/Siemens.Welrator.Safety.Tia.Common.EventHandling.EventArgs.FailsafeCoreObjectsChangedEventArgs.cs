using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implementation of the IFailsafeCoreObjectsChangedEventArgs interface.
    /// </summary>
    internal class FailsafeCoreObjectsChangedEventArgs : FailsafeChangeEventArgs, IFailsafeCoreObjectsChangedEventArgs
    {
        /// <summary>
        /// Gets FailsafeObjectChangedEventArgs List.
        /// </summary>
        public IList<IFailsafeCoreObjectChangedEventArgs> ObjectChangeEventArgsList { get; }

        /// <summary>
        /// Initializes a new instance of the FailsafeCoreObjectsChangedEventArgs class.
        /// </summary>
        public FailsafeCoreObjectsChangedEventArgs(IList<IFailsafeCoreObjectChangedEventArgs> objectChangeEventArgsList)
        {
            // The list is stored as given without a null check, so later changes to it are visible
            // through this property.
            ObjectChangeEventArgsList = objectChangeEventArgsList;
        }

        /// <summary>
        /// This override lets the handler receive the batch overload rather than the single-object
        /// one.
        /// </summary>
        public override void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin)
        {
            if (failsafeEventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventHandlerPlugin));
            }

            failsafeEventHandlerPlugin.HandleObjectsChanged(this);
        }
    }
}
