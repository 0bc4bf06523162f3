/*
 * Supplies the dnCN_incrNr_64_1 parameter as the base class's 64-bit product, reinterpreted as a
 * signed long. It does so only when the module's F_CRC_Seed is 1. Any other seed value raises
 * FCompilerException, not only 0.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CNincrNr_64_1ValueSupplier : CNincrNr_64ValueSupplierBase
    {
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.dnCN_incrNr_64_1;

        protected override long GetValue()
        {
            if (Module.ModuleInformationExtension.F_CRC_Seed == 1)
            {
                // Products of 2^63 or more come out as negative longs, because the cast only
                // reinterprets the bits.
                return ((long)CalculateCN_incrNr_64());
            }
            throw new FCompilerException("No Complementary CNincrNr_64_1 if F_CRC_Seed == 0");
        }
    }
}
