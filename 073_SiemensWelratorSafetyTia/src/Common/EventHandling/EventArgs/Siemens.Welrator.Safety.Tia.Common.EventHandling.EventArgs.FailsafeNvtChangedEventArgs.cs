using System;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implementation of the IFailsafeNvtChangedEventArgs interface.
    /// </summary>
    class FailsafeNvtChangedEventArgs : FailsafeObjectChangedEventArgs, IFailsafeNvtChangedEventArgs
    {
        /// <summary>
        /// The ChangedNamedValueTypesEventArgs that caused this event.
        /// </summary>
        public ChangedNamedValueTypesEventArgs ObjectChangeEventArgs { get; }

        /// <summary>
        /// Initializes a new instance of the FailsafeNvtChangedEventArgs class.
        /// </summary>
        public FailsafeNvtChangedEventArgs(Common.EventHandling.ChangedObjects.INvtChangedObject changedObject, ChangedNamedValueTypesEventArgs changedNamedValueTypesEventArgs) : base(changedObject)
        {
            // Stored without a null check.
            ObjectChangeEventArgs = changedNamedValueTypesEventArgs;
        }

        /// <summary>
        /// This override is needed so that the named value type overload of the handler is chosen.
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
