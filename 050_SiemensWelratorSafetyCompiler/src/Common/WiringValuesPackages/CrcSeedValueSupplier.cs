/*
 * Supplies the F_CRC_SeedCorr_ModuleA parameter. The value is the module CRC when F_CRC_Seed is 0
 * and the module's F_CRC_FPP for any other seed value.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CrcSeedValueSupplier : ModuleValueSupplierBase
    {
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.F_CRC_SeedCorr_ModuleA;

        protected override long GetValue()
        {
            var fModule = Module;
            var fModuleInformationExtension = fModule.ModuleInformationExtension;
            if (fModuleInformationExtension.F_CRC_Seed == 0)
            {
                return fModule.ModuleInformation.ModuleCRC;
            }

            return fModuleInformationExtension.F_CRC_FPP;
        }
    }
}
