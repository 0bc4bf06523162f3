using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GMFactory
{
    #region Classes

    /// <summary>
    /// This class is responsible for creating GM instances based on a IECPL GM definition.
    /// </summary>
    internal class IecplGMFactory
    {
        #region Methods

        #region Named-Internals
        /// <summary>
        /// Gets the generic method based on the generic method name.
        /// </summary>
        /// <param name="name">Name of the generic method.</param>
        /// <returns>
        /// IIecplGenericMethod instance.
        /// </returns>
        internal IIecplGenericMethod GetGenericMethod(string name)
        {
            // Matching is exact and case-sensitive. Each call creates a fresh instance, so
            // separate requests never share a GM object.
            switch (name)
            {
                case "GetPossAppCycle": return new GetPossAppCycleGM();
                case "GetAppCycleTime": return new GetAppCycleTimeGM();
                case "CalcCACF": return new CalcCACFGM();
                case "GetIoSystemCarrierData": return new GetIoSystemCarrierDataGM();
                case "GetIsoTcaValid": return new GetIsoTcaValidGM();
                case "SetTcaStart": return new SetTcaStartGM();
                case "GetIsoDelayLimits": return new GetIsoDelayLimitsGM();
                case "PnIsoCheck": return new PnIsoCheckGM();
            }

            // Unknown or null names yield null rather than an exception, so callers must check the
            // result before executing it.
            return null;
        }
        #endregion  // Named-Internals
        #endregion  // Methods
    }
    #endregion  // Classes
}
