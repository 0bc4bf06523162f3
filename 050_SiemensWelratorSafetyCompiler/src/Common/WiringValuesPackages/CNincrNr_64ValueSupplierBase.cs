/*
 * Derives a 64-bit value from a module's F-source and F-destination addresses for the CNincrNr
 * suppliers. The low 16 bits of the source address become bits 16–31, the low 16 bits of the
 * destination address become bits 0–15, and that 32-bit word is multiplied by a fixed 64-bit
 * constant.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal abstract class CNincrNr_64ValueSupplierBase : ModuleValueSupplierBase
    {
        private const ulong CN_incrNr_64MultiplicatorFromProfisafeNorm = 6364136223846793005;

        protected ulong CalculateCN_incrNr_64()
        {
            IFModuleInformationExtension infoExtension = Module.ModuleInformationExtension;

            int msbPartForFSrcAdd = infoExtension.ModuleFSrcAdd;
            int lsbPartForFDestAdd = infoExtension.ModuleFDestAdd;

            // Bits of the source address above bit 15 are shifted out or masked away. For example,
            // source 0x0001 gives 0x00010000.
            ulong msbPartValue = (uint)((msbPartForFSrcAdd << 16) & 0xFFFF0000);
#pragma warning disable S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'
            // Only the low 16 bits of the destination address are kept. For example, destination
            // 0x0002 gives 0x0002.
            ulong lsbPartValue = (uint)(lsbPartForFDestAdd & 0xFFFF);
#pragma warning restore S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'

            // The two parts never overlap, so this sum equals a bitwise OR. With the values above
            // it is 0x00010002.
            ulong complementary_CNincrNr_64_1 = (msbPartValue) + (lsbPartValue);

            return (CN_incrNr_64MultiplicatorFromProfisafeNorm) * (complementary_CNincrNr_64_1);
        }
    }
}
