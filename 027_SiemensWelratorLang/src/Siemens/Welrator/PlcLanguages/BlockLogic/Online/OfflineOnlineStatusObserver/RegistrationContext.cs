using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver
{
    /// <summary>
    /// The registration context of the PLC languages (named by TargetCache): the offline target whose high priority
    /// blocks are registered, and its working context.
    /// </summary>
    public class RegistrationContext
    {
        public RegistrationContext(ICoreObject offlineTarget)
        {
            OfflineTarget = offlineTarget;
        }

        /// <summary>The offline target the blocks are registered for.</summary>
        public ICoreObject OfflineTarget { get; }

        /// <summary>The working context of the offline target.</summary>
        public IWorkingContext WorkingContext => OfflineTarget?.GetWorkingContext();
    }
}
