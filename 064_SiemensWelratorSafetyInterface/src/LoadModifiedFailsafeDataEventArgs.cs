using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Carries the offline controller target, which may be null.
    /// </summary>
    public class LoadModifiedFailsafeDataEventArgs : EventArgs
    {
        public ICoreObject OfflineControllerTarget { get; }

        public bool HasValidOfflineControllerTarget => OfflineControllerTarget != null;

        /// <summary>
        /// Constructor to set the EventArgs object.
        /// </summary>
        /// <param name="offlineControllerTarget">The controller target for the FOfflineProxy.</param>
        public LoadModifiedFailsafeDataEventArgs(ICoreObject offlineControllerTarget)
        {
            OfflineControllerTarget = offlineControllerTarget;
        }
    }
}
