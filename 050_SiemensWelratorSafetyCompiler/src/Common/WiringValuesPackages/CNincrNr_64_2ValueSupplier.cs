/*
 * Supplies the dnCN_incrNr_64_2 parameter when the module's F_CRC_Seed is 1. It takes the base
 * class's 64-bit product, swaps its 32-bit halves, multiplies the result by a second fixed
 * constant and adds 1. Any other seed value raises FCompilerException.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CNincrNr_64_2ValueSupplier : CNincrNr_64ValueSupplierBase
    {
        private const ulong CN_incrNr_64_2MultiplicatorFromProfisafeNorm = 12328272447693586010;

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.dnCN_incrNr_64_2;

        protected override long GetValue()
        {
            if (Module.ModuleInformationExtension.F_CRC_Seed == 1)
            {
                ulong complementary_CNincrNr_64_1 = CalculateCN_incrNr_64();
                ulong complementary_CNincrNr_64_1_HL_Swapped =
                    SwapHL(complementary_CNincrNr_64_1);
                unchecked
                {
                    // The unchecked block lets the multiplication and the added 1 wrap modulo 2^64
                    // instead of throwing on overflow.
                    ulong result = CN_incrNr_64_2MultiplicatorFromProfisafeNorm*
                                   (complementary_CNincrNr_64_1_HL_Swapped) + 1;
                    return (long) result;

                }
            }
            else
            {
                throw new FCompilerException("No Complementary CNincrNr_64_2 if F_CRC_Seed == 0");
            }
        }

        /// <summary>
        /// Exchanges the high and low 32-bit halves of the value.
        /// </summary>
        private ulong SwapHL(ulong valueToSwap)
        {
#pragma warning disable S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'
            // Each shift clears the half it vacates, so the sum acts as an OR. For example,
            // 0x0000000100000002 becomes 0x0000000200000001.
            ulong result = (valueToSwap << 0x20) + (valueToSwap >> 0x20);
#pragma warning restore S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'
            return result;
        }
    }
}
