/*
 * Allows a data exchange for a fail-safe block only when the license service grants a license for
 * the core object of the block's CPU, asked anew on every read of IsAllowed.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness.DataExchangeChecks
{
    /// <summary>
    /// This class is used to check a license.
    /// </summary>
    internal class LicenseCheck: IOpnsDataExchangeCheck
    {
        #region members
        private readonly IFBlock m_FBlock;
        private readonly Siemens.Welrator.Safety.Interface.IFailsafeLicenseService m_FailsafeLicenseService;
        #endregion

        #region interface implementation
        
        /// <summary>
        /// The block must implement IHasUnspecificCpu and its CPU IFObject, or the casts throw
        /// InvalidCastException.
        /// </summary>
        public bool IsAllowed => Interface.LicensingResult.Granted == m_FailsafeLicenseService.GrantLicense(((IFObject)((IHasUnspecificCpu)m_FBlock).Cpu).ExtractEncapsulatedCoreObject());

        #endregion
        #region constructor

        public LicenseCheck(IFBlock fBlock, Interface.IFailsafeLicenseService failsafeLicenseService)
        {
            m_FBlock = fBlock;
            m_FailsafeLicenseService = failsafeLicenseService;
        }
        #endregion
    }
}
