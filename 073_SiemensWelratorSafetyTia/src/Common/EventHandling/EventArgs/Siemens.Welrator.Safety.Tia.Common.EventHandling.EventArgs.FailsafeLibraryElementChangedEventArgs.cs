using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implementation of the IFailsafeLibraryElementChangedEventArgs interface.
    /// </summary>
    class FailsafeLibraryElementChangedEventArgs : FailsafeObjectChangedEventArgs, IFailsafeLibraryElementChangedEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the FailsafeLibraryElementChangedEventArgs class.
        /// </summary>
        public FailsafeLibraryElementChangedEventArgs(IChangedObject changedObject, IEnumerable<Guid> guids) : base(changedObject)
        {
            // Stored as given. A lazy sequence is re-enumerated by each reader.
            Guids = guids;
        }

        /// <summary>
        /// The Guid of the cause of the change of the library element
        /// </summary>
        public IEnumerable<Guid> Guids { get; }

        /// <summary>
        /// This override is needed so that the library element overload of the handler is chosen.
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
