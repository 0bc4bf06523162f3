using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Creates the checks for openness to determine if an export or import is allowed.
    /// </summary>
    public interface IOpennessFactory
    {
        /// <summary>
        /// Create the safety failsafe license checks
        /// </summary>
        /// <param name="fObject">Example: Cpu object</param>
        /// <returns>Checks</returns>
        IEnumerable<IOpnsDataExchangeCheck> CheckForValidSafetyLicense(IFObject fObject);

        /// <summary>
        /// Create the safety import checks
        /// </summary>
        /// <param name="fObject">Example: Cpu object</param>
        /// <returns>Checks</returns>
        IEnumerable<IOpnsDataExchangeCheck> CreateImportChecks(IFObject fObject);

        /// <summary>
        /// Create the safety export checks
        /// </summary>
        /// <param name="fObject">Example: Cpu object</param>
        /// <returns>Checks</returns>
        IEnumerable<IOpnsDataExchangeCheck> CreateExportChecks(IFObject fObject);

        /// <summary>
        /// Create the safety updates
        /// </summary>
        /// <param name="fObject">Example: Cpu object</param>
        /// <returns>List of actions</returns>
        IEnumerable<IOpnsUpdateAction> CreateUpdateActions(IFObject fObject);
    }
}
