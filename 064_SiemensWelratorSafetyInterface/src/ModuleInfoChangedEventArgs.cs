using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Carries the F-module and whether it was added or removed.
    /// </summary>
    public class ModuleInfoChangedEventArgs : EventArgs
    {
        public IFModule FModule { get; }

        public ModuleChangeState ModuleChangeState { get; }

        /// <summary>
        /// Constructor to set the EventArgs object.
        /// </summary>
        /// <param name="fModule">The FailsafeModule.</param>
        /// <param name="moduleChangeState">Module Change State: New/Removed.</param>
        public ModuleInfoChangedEventArgs(IFModule fModule, ModuleChangeState moduleChangeState)
        {
            FModule = fModule;
            ModuleChangeState = moduleChangeState;
        }
    }
}
