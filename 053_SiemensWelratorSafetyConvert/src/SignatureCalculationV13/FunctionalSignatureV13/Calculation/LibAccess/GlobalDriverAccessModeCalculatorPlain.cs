using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// Calculates driver access mode for plain data accesses (non-standard drivers)
    /// </summary>
    internal class GlobalDriverAccessModeCalculatorPlain : GlobalDriverAccessModeCalculatorBase
    {
        /// <summary>
        /// Gets the CrcSeed that can be supported
        /// </summary>
        /// <param name="identDataAccess">An instance of IGlobalDbMemberIdentDataAccess for which the CrcSeedSupportedValue is to be retrieved</param>
        /// <returns>0 if the access is not relevant or the module does not support a CRC seed, otherwise the fixed seed value.</returns>
        public override uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // Both conditions must hold; an irrelevant access returns 0 without querying the
            // module, so the module cast below is never reached for it.
            if (!IsRelevantAccess(identDataAccess) || !IsCrcSeedSupported(identDataAccess)) 
            {
                return 0;
            }

            // Fixed seed returned for every relevant access on a module that supports a CRC seed.
            return 223u;
        }

        private bool IsCrcSeedSupported(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // The cover module must implement IDriverConceptModule, otherwise the cast throws
            // InvalidCastException.
            return ((IDriverConceptModule)GetCoverModule(identDataAccess)).Module.ModuleInformationExtension.F_CRC_Seed_Supported;
        }
    }
}
