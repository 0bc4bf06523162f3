using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    /// <summary>
    /// Interface which give access to methods to check know how protection prerequisites
    /// </summary>
    internal interface IKnowHowProtectionSupportedCheck
    {
        /// <summary>
        /// Check if given blocks supports know how protection.
        /// </summary>
        /// <param name="feedbackContext">Feedback context</param>
        /// <param name="fBlocksToCheck">Blocks to check</param>
        /// <returns>True if knowhowprotection is suppoted</returns>
        bool BlocksSupportsKhp(IFeedbackContext feedbackContext, IEnumerable<IFBlock> fBlocksToCheck);
    }
}
