/*
 * Supplies the send byte count from the module's output length with fail-safe data, adding one
 * byte except when F_CRC_Seed is 1.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using Compiler.BlockSupply;

    using Interface;
    using Interface.Compiler.Common;
    using Interface.FOM;
    using Interface.KnowHow;
    using FailsafeLibraryPlusBlockParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibraryPlusBlockParamType;

    /// <summary>
    /// Module Wiring value supplier for send data lengths.
    /// </summary>
    internal class NumByteHostSendCrcValueSupplier : ModuleValueSupplierBase
    {
        /// <inheritdoc />
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm =>
            FailsafeLibraryPlusBlockParamType.NumByteHostSendCrc;

        /// <inheritdoc />
        protected override long GetValue()
        {
            var fModule = this.Module;
            // Only the exact value 1 skips the extra byte; for a length of 10, seed 1 gives 10 and
            // any other seed gives 11.
            if (fModule.ModuleInformationExtension.F_CRC_Seed == 1)
            {
                return fModule.DataStructure.LengthByteOutWithFailsafe;
            }

            return fModule.DataStructure.LengthByteOutWithFailsafe + 1;
        }
    }
}
