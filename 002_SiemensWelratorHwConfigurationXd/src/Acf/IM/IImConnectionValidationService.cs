using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im 
{
    /// <summary>
    /// Validates IM connections against rules.
    /// </summary>
    internal interface IImConnectionValidationService
    {
        /// <summary>
        /// Apply rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <returns>
        /// Returns true, if at least one rules passes.
        /// </returns>
        bool Validate(IList<IRule> rules);

        /// <summary>
        /// Gets the connect rules.
        /// </summary>
        /// <param name="partner">the object</param>
        /// <returns>
        /// IList of rules.
        /// </returns>
        IList<IRule> GetConnectRules(IConfigBase partner);

        /// <summary>
        /// Gets the disconnect rules.
        /// </summary>
        /// <param name="partner">the object</param>
        /// <returns>
        /// IList of rules.
        /// </returns>
        IList<IRule> GetDisconnectRules(IConfigBase partner);
    }
}
