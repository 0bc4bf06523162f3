/*
 * Supplies the CRC seed value for a global driver access in plain mode: a fixed nonzero value when
 * the access is relevant and its cover module supports the CRC seed, and 0 otherwise.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    using Entities.Components;

    internal class GlobalDriverAccessModeCalculatorPlain : GlobalDriverAccessModeCalculatorBase
    {
        public override uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // The relevance check runs first, so the cover module is looked up only for relevant
            // accesses.
            if (!IsRelevantAccess(identDataAccess) || !IsCrcSeedSupported(identDataAccess))
            {
                return 0;
            }

            // The constant is returned unchanged; it is not derived from the access data.
            return 0xDF;
        }

        private bool IsCrcSeedSupported(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            return GetCoverModule(identDataAccess).Module.ModuleInformationExtension.F_CRC_Seed_Supported;
        }
    }
}
