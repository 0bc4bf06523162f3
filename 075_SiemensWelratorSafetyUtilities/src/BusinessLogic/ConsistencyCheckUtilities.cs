using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    /// <summary>
    /// Static service class containing frequently used helper functions.
    /// </summary>
    public static class ConsistencyCheckUtilities
    {
        /// <summary>
        /// Resumes the listener.
        /// </summary>
        /// <param name="consistencyCheckService">The consistency check service.</param>
        /// <param name="fCpu">The f cpu.</param>
        public static void ResumeListener(IConsistencyCheckService consistencyCheckService, IFCpu fCpu)
        {
            ((IOverallSignatureEvent)consistencyCheckService).ResumeConsistencyChangedEvent(fCpu);
        }

        /// <summary>
        /// Suspends the listener.
        /// </summary>
        /// <param name="consistencyCheckService">The consistency check service.</param>
        /// <param name="fCpu">The f cpu.</param>
        public static void SuspendListener(IConsistencyCheckService consistencyCheckService, IFCpu fCpu)
        {
            ((IOverallSignatureEvent)consistencyCheckService).SuspendConsistencyChangedEvent(fCpu);
        }
    }
}
