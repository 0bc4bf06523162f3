using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    /// <summary>
    /// Interface that provides the ability to execute a set of checks concerning the fcommissioning flag in a runtimegroup.
    /// </summary>
    internal interface IFastCommissioningCheckService
    {
        /// <summary>
        /// Run the fast commissioning checks for the give tree enumeration and the given location/time
        /// </summary>
        /// <param name="cpu">the cpu, to get the information from</param>
        /// <param name="checkLocation">the location where the checks are performed</param>
        /// <param name="plainTreeEnumeration">the optional plain tree enumeration (may be null)</param>
        /// <returns>The ordered Set of all executed checks and their findings</returns>
        IEnumerable<IFeedbackEntry> RunChecks(IFCpu cpu, FastCommissioningCheckLocation checkLocation, ITreeEnumeration plainTreeEnumeration = null);
    }
}
